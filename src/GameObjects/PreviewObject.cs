/*
 * A game object for preview screens that advances its animation and then its movement on each
 * update, with no other per-frame logic.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class PreviewObject : GameObjectBase
    {
        public PreviewObject(Vector2 position)
            : base(position)
        {
        }

        public override void Update(float deltaTime)
        {
            if (sprite != null)
            {
                sprite.Update(deltaTime, animationSpeed);
            }

            UpdateMovement(deltaTime);
        }
    }
}
