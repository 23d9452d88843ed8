/*
 * An invisible trigger area. On every update in which the player's hit box overlaps it, it tells
 * the current map screen to apply its stored border setting for its transition direction. The call
 * repeats each frame the overlap lasts and is skipped when no player exists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using QuariNia.Screens;
using QuariNia.MapData;

namespace QuariNia.GameObjects
{
    public class SetBorderObject : GameObjectBase
    {
        private MapScreen.ScreenTransitionDirection direction;

        private ScreenArea.BorderProperty border;

        public SetBorderObject(Vector2 position, int width, int height, MapScreen.ScreenTransitionDirection direction, ScreenArea.BorderProperty border)
            : base(position)
        {
            hitBox = new Rectangle(0, 0, width, height);
            this.direction = direction;
            this.border = border;
        }

        public override void Update(float deltaTime)
        {
            if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
            {
                if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Intersects(this.MovedHitBox))
                {
                    GameManager.Instance.CurrentMapScreen.SetBorder(direction, border);
                }
            }
        }
    }
}
