/*
 * Shows a one-shot visual effect for a given sprite and, unless noAutoDelete is true, flags itself
 * for deletion when the sprite's animation finishes.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class EffectObject : GameObjectBase
    {
        public EffectObject(Vector2 position, Sprite sprite, bool noAutoDelete = false) : base(position)
        {
            this.sprite = sprite;

            if(noAutoDelete == false)
            {
                this.sprite.SetActionOnFinished(Finished);
            }
        }


        private void Finished()
        {
            delete = true;
        }
    }
}
