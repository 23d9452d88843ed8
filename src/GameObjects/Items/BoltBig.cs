/*
 * A large bolt pickup that falls under gravity and rests on solids and platforms. Each Update runs
 * the base update first, then checks for collection unless the delete flag is already set.
 * Collection happens when the player's moved hit box overlaps this one. The pickup is then flagged
 * for deletion, plays a sound, reports a non-negative id to CollectedLevelItem, and adds 10 bolts.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Items
{
    public class BoltBig : GameObjectBase
    {
        private int id;

        public BoltBig(Vector2 position, int id = -1) : base(position)
        {
            this.id = id;
            sprite = new Sprite("Sprites\\items", 16, 16);
            sprite.AddFrame(new Point(0, 80), 0.1f);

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
            delete = true;
            AudioPlayer.PlaySound("get_bolt_big");
            if (id > -1)
            {
                GameManager.Instance.CollectedLevelItem(id);
            }
            GameManager.Instance.Gamedata.PlayerBolts += 10;

            // Bolts are capped at 999: with 995 held, 995 + 10 = 1005 is cut back to 999.
            if (GameManager.Instance.Gamedata.PlayerBolts > 999)
            {
                GameManager.Instance.Gamedata.PlayerBolts = 999;
            }
        }
    }
}
