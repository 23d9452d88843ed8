/*
 * A damage zone of a given size. On each update while the player's hit box overlaps it, it calls
 * GetHitByEnemy(20) on the player.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class Spikes : GameObjectBase
    {
        public Spikes(Vector2 position, int width, int height)
            : base(position)
        {
            hitBox = new Rectangle(0, 0, width, height);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                if (player.MovedHitBox.Intersects(this.MovedHitBox))
                {
                    player.GetHitByEnemy(20);
                }
            }
        }
    }
}
