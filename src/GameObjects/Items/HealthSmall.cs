/*
 * A small health pickup that falls under gravity, rests on solids and platforms, and is checked
 * for collection after every base update. When the player's moved hit box overlaps it, it flags
 * itself for deletion and reports a non-negative id. It refills 2 health only when PlayerHealth is
 * below 20.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Items
{
    public class HealthSmall : GameObjectBase
    {
        private int id;

        public HealthSmall(Vector2 position, int id = -1) : base(position)
        {
            this.id = id;
            sprite = new Sprite("Sprites\\items", 16, 16);
            sprite.AddFrame(new Point(0, 16), 0.1f);
            sprite.AddFrame(new Point(16, 16), 0.1f);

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
            // Deletion and id reporting happen whether or not any health is restored.
            delete = true;
            if (id > -1)
            {
                GameManager.Instance.CollectedLevelItem(id);
            }

            if (GameManager.Instance.CurrentMapScreen.PlayerHealth < 20)
            {
                GameManager.Instance.CurrentMapScreen.HealthRefill(2);
            }
        }
    }
}
