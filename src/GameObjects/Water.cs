/*
 * A water area sets the player's InWater flag on every frame their hitboxes overlap. It only ever
 * sets the flag to true and never clears it.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class Water: GameObjectBase
    {
        public Water(Vector2 position, int width, int height): base(position)
        {
            this.hitBox = new Rectangle(0, 0, width, height);
        }
        public override void Update(float deltaTime)
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                if (player.MovedHitBox.Intersects(this.MovedHitBox))
                {
                    player.InWater = true;
                }
            }
        }
    }
}
