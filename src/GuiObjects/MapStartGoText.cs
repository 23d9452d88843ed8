/*
 * Shows the text GO!! at a fixed screen point for one second of accumulated Update time, then
 * marks itself for deletion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//------------------------------------------------------------------------------------------------------------------------

namespace QuariNia.GuiObjects
{
    /// <summary>
    /// This text appears at the beginning of a level to resume the pause after a boss battle.
    /// </summary>
    public class MapStartGoText : GameObjectBase
    {
        /// <summary>
        /// Seconds accumulated since creation.
        /// </summary>
        private float timeStep;

        //------------------------------------------------------------------------------------------------------------------------
        #region --- CONSTRUCTOR ---

        public MapStartGoText(Vector2 position)
            : base(position)
        {

        }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- DRAW ---

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The position given to the constructor is not used here; the text is always placed at
            // (80, 84).
            spriteBatch.DrawString(GameManager.Instance.GameFont, "GO!!", new Vector2(80, 84), Color.White);
        }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- UPDATE *** METHODE ---

        /// <summary>
        /// Updates the specified delta time.
        /// </summary>
        /// <param name="deltaTime">The delta time.</param>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            timeStep += deltaTime;
            // Once timeStep reaches 1 second, every later Update sets delete again and nothing
            // else changes.
            if (timeStep >= 1.0f)
            {
                this.delete = true;
            }
        }

        #endregion
    }
}
