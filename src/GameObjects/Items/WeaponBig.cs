/*
 * A large weapon energy pickup that falls, rests on solids and platforms, and is collected when
 * the player's moved hit box overlaps its own. Collecting sets the delete flag and reports a
 * non-negative id. It asks the current map screen to refill 5 weapon energy, but only when
 * CanRestoreWeaponEnergy returns true.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Items
{
    public class WeaponBig : GameObjectBase
    {
        private int id;

        public WeaponBig(Vector2 position, int id = -1) : base(position)
        {
            this.id = id;
            sprite = new Sprite("Sprites\\items", 16, 16);
            sprite.AddFrame(new Point(0, 32), 0.1f);
            sprite.AddFrame(new Point(16, 32), 0.1f);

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
            if (id > -1)
            {
                GameManager.Instance.CollectedLevelItem(id);
            }
            // If energy cannot be restored the pickup is still used up and its id still reported.
            if (GameManager.Instance.CurrentMapScreen.CanRestoreWeaponEnergy())
            {
                GameManager.Instance.CurrentMapScreen.WeaponRefill(5);
            }
        }
    }
}
