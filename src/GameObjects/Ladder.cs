/*
 * Switches a ladder between solid and passable on each update, by comparing the player's bottom
 * edge with the ladder's top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class Ladder : GameObjectBase
    {
# region Constructors
        public Ladder(Vector2 position, int heightInTiles)
            :base(position)
        {
            // The ladder is one tile wide and heightInTiles tiles tall, at 16 px per tile.
            hitBox = new Rectangle(0, 0, 16, heightInTiles * 16);
        }
        #endregion

        #region Methods
        public override void Update(float deltaTime)
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

            if (player != null)
            {
                // The bottom edge is Position.Y + HitBox.Y + HitBox.Height, and the ladder is
                // solid only while that edge is above its top + 8. With the top at 100, a bottom
                // edge at 107 makes it solid and one at 108 does not.
                if ((player.Position.Y + player.HitBox.Height + player.HitBox.Y) < position.Y + 8f)
                {
                    this.isSolid = true;
                }
                else
                {
                    this.isSolid = false;
                }
            }
        }
        #endregion
    }
}
