using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//------------------------------------------------------------------------------------------------------------------------

namespace QuariNia.GuiObjects
{
    /// <summary>
    /// This class describes a transparent whole screen color overlay, which might be used for damage effects or warp effects.
    /// </summary>
    public class ScreenFlash : GameObjectBase
    {
        /// <summary>
        /// State of the screen flash (its duration)
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Fade in until endAlpha, hold for durationMax seconds, fade out to startAlpha, then
            /// delete.
            /// </summary>
            Increase,
            StayAtMax,
            Decrease,
            Done
        }

        private State state;

        private float startAlpha;
        private float endAlpha;
        private float speed;
        /// <summary>
        /// Decremented during StayAtMax, so one instance cannot be restarted.
        /// </summary>
        private float durationMax;
        private Color color;

        // events
        private Action actionOnFinished;
        /// <summary>
        /// Called once when fading in reaches endAlpha, e.g. to swap maps under a fully covered
        /// screen.
        /// </summary>
        private Action actionOnMax;

        // runtime var
        private float currentAlpha;

        // drawing
        private Texture2D texture;

        //------------------------------------------------------------------------------------------------------------------------
        #region --- CONSTRUCTOR ---
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFlash"/> class.
        /// </summary>
        /// <param name="startAlpha">The start alpha.</param>
        /// <param name="endAlpha">The end alpha.</param>
        /// <param name="speed">The speed.</param>
        /// <param name="durationMax">The duration max.</param>
        /// <param name="color">The color.</param>
        public ScreenFlash(float startAlpha, float endAlpha, float speed, float durationMax, Color color, Action actionOnFinished = null, Action actionOnMax = null)
            : base (new Vector2(0,0))
        {
            this.startAlpha = startAlpha;
            this.endAlpha = endAlpha;
            this.speed = speed;
            this.durationMax = durationMax;
            this.color = color;
            this.actionOnFinished = actionOnFinished;
            this.actionOnMax = actionOnMax;

            // Starting from startAlpha makes endAlpha the peak; endAlpha below startAlpha still
            // jumps to the hold on the first update.
            this.currentAlpha = startAlpha;
            this.texture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\gui");
        }

        #endregion

        #region --- DRAW ---

        /// <summary>
        /// Draws this instance.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // A 4x4 sheet patch stretched over the 192x176 screen, tinted by the colour scaled by
            // alpha.
            spriteBatch.Draw(texture, new Rectangle(0, 0, 192, 176), new Rectangle(4, 24, 4, 4), color * currentAlpha);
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
            if (state == State.Increase)
            {
                // Alpha rate is speed per second, e.g. speed 2 from 0 to 1 takes half a second.
                currentAlpha += deltaTime * speed;
                if (currentAlpha >= endAlpha)
                {
                    currentAlpha = endAlpha;
                    this.state = State.StayAtMax;

                    // The hold phase starts in the same update the callback runs.
                    if (this.actionOnMax != null)
                        this.actionOnMax();
                }
                    
            }
            else if (this.state == State.StayAtMax)
            {
                durationMax -= deltaTime;
                if (durationMax <= 0)
                {
                    this.state = State.Decrease;
                }
            }
            else if (this.state == State.Decrease)
            {
                currentAlpha -= deltaTime * speed;
                // Fade out ends on startAlpha, not zero, so a nonzero start leaves the last frame
                // partly tinted.
                if (currentAlpha <= startAlpha)
                {
                    currentAlpha = startAlpha;
                    this.state = State.Done;

                    if (this.actionOnFinished != null)
                        this.actionOnFinished();
                    // The finished callback runs before deletion is flagged.
                    this.delete = true;
                }
                    
            }
        }

        #endregion
    }
}
