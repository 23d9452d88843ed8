/*
 * An energy tank pickup with a two-frame animation that falls and rests on solids and platforms.
 * After the base update it checks each frame whether the player's moved hit box overlaps its own.
 * On a hit it flags itself for deletion, plays the "one_up" sound, and reports a non-negative id
 * to CollectedLevelItem. It then adds one to PlayerETanks.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Items
{
    public class ETank : GameObjectBase
    {
        private int id;

        public ETank(Vector2 position, int id = -1) : base(position)
        {
            this.id = id;
            sprite = new Sprite("Sprites\\items", 16, 16);
            sprite.AddFrame(new Point(0, 96), 0.1f);
            sprite.AddFrame(new Point(16, 96), 0.1f);

            // Inset 1 pixel on each side and 2 from the top of the 16x16 sprite.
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
            AudioPlayer.PlaySound("one_up");
            if (id > -1)
            {
                GameManager.Instance.CollectedLevelItem(id);
            }
            GameManager.Instance.Gamedata.PlayerETanks++;

            // The tank count is capped at 9: a tenth tank raises it to 10, which is set back to 9.
            if (GameManager.Instance.Gamedata.PlayerETanks > 9)
            {
                GameManager.Instance.Gamedata.PlayerETanks = 9;
            }
        }
    }
}
