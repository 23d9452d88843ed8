/*
 * A small bolt pickup that falls and rests on solids and platforms. After the base update it
 * checks, each Update, whether the player's moved hit box overlaps its own. On a hit it flags
 * itself for deletion, plays a sound, and reports its id unless the id is the default -1. It then
 * adds one bolt.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Items
{
    public class BoltSmall : GameObjectBase
    {
        private int id;

        public BoltSmall(Vector2 position, int id = -1) : base(position)
        {
            this.id = id;
            sprite = new Sprite("Sprites\\items", 16, 16);
            sprite.AddFrame(new Point(16, 80), 0.1f);

            hitBox = new Rectangle(1, 2, 14, 14);

            affectedByGravity = true;
            applySolidCollision = true;
            affectedByPlatforms = true;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (!delete)
            {
                CheckGetCollected();
            }
        }

        private void CheckGetCollected()
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

            if (player != null)
            {
                if (player.MovedHitBox.Intersects(this.MovedHitBox))
                {
                    GetCollected();
                }
            }
        }

        private void GetCollected()
        {
            // The delete flag is set first, so a later Update on this object skips the collection
            // check.
            delete = true;
            AudioPlayer.PlaySound("get_bolt_small");
            if (id > -1)
            {
                GameManager.Instance.CollectedLevelItem(id);
            }
            GameManager.Instance.Gamedata.PlayerBolts += 1;

            // The total stops at 999, so collecting with 999 held gives 1000, which is reset to
            // 999.
            if (GameManager.Instance.Gamedata.PlayerBolts > 999)
            {
                GameManager.Instance.Gamedata.PlayerBolts = 999;
            }
        }
    }
}
