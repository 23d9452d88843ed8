/*
 * Base for game screens, with empty virtual lifecycle hooks for subclasses to override: set-up,
 * update, late update, world and GUI drawing, and teardown. Both transformation matrices default
 * to identity, applying no scaling or offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia
{
    public class GameScreenBase
    {
        public virtual void Initialize()
        {

        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {

        }

        public virtual void DrawGUI(SpriteBatch spriteBatch)
        {

        }

        public virtual void Update(float deltaTime)
        {

        }

        public virtual void LateUpdate(float deltaTime)
        {

        }

        public virtual void Destroy()
        {

        }

        public virtual Matrix GetTransformationMatrix()
        {
            return Matrix.Identity;
        }


        public virtual Matrix GetGUITransformationMatrix()
        {
            return Matrix.Identity;
        }
    }
}
