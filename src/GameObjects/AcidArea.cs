/*
 * An invisible rectangular hazard: on each update in which the current map's acid state is
 * AcidActive and the player's moved hit box overlaps its own, it calls the player's GetHitByEnemy
 * with 5.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class AcidArea : GameObjectBase
    {
        /// <summary>
        /// Width and height only size the hit box, which starts at the object's origin; no sprite
        /// is set, so nothing is drawn.
        /// </summary>
        public AcidArea(Vector2 position, int width, int height) : base(position)
        {
            this.hitBox = new Rectangle(0, 0, width, height);
        }


        public override void Update(float deltaTime)
        {
            // The check runs on every update, so GetHitByEnemy is called again on each frame the
            // player stays inside while acid is active.
            if (GameManager.Instance.CurrentMapScreen.Acidstate == MapScreen.AcidState.AcidActive)
            {
                CheckPlayerGetDamaged();
            }
        }

        void CheckPlayerGetDamaged()
        {
            if (GameManager.Instance.CurrentMapScreen != null)
            {
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                if (player != null)
                {
                    if (player.MovedHitBox.Intersects(this.MovedHitBox))
                    {
                        player.GetHitByEnemy(5);
                    }
                }

            }
        }
    }
}
