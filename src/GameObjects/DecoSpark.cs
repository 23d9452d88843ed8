/*
 * Draws a decorative spark as a vertical column of tilesLength copies of a 32x16 animated sprite,
 * with optional blinking. The interval string is split into durations in seconds; each time the
 * current one runs out, Update flips visibility and moves to the next one, wrapping around at the
 * end. Subclasses change the look through SetSprite and react to reappearing through
 * OnTurnVisible. The sprite is built in Initialize, so Draw draws nothing until then.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QuariNia.GameObjects
{
    public class DecoSpark : GameObjectBase
    {
        protected int tilesLength;
        protected List<float> intervals;

        protected int currentIntervalIndex;
        protected float timeStep;

        public DecoSpark(Vector2 position, int tilesHeight, string intervalStr) : base(position)
        {
            // The number of 16-pixel tiles the spark spans.
            tilesLength = tilesHeight;
            // An empty string leaves intervals null, so the spark never blinks.
            if (intervalStr != string.Empty)
            {
                intervals = new List<float>();
                string[] interArray = intervalStr.Split(',');
                foreach (var s in interArray)
                {
                    // The invariant culture makes "0.5,1" parse with a dot as the decimal point in
                    // any locale; an entry that isn't a number throws.
                    float f = Convert.ToSingle(s, CultureInfo.InvariantCulture);
                    intervals.Add(f);
                }
            }
        }

        public override void Initialize()
        {
            SetSprite();
        }

        protected virtual void SetSprite()
        {
            sprite = new Sprite("Sprites\\electric_spark", 32, 16);
            sprite.AddFrame(new Point(0, 0), 0.05f);
            sprite.AddFrame(new Point(0, 16), 0.05f);
            sprite.AddFrame(new Point(0, 32), 0.05f);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (invisible == false && sprite != null)
            {
                for (int i = 0; i < tilesLength; i++)
                {
                    sprite.Draw(spriteBatch, new Vector2(position.X, position.Y + (i * 16)), flipMode);
                }
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (intervals != null)
            {
                timeStep += deltaTime;
                // Example: for "1,0.5", visibility flips after 1 second and again 0.5 seconds
                // later, and then the cycle repeats; which phase comes first depends on the
                // starting value of invisible.
                if (timeStep >= intervals[currentIntervalIndex])
                {
                    // The overshoot past the interval is dropped, not carried into the next one.
                    timeStep = 0;
                    currentIntervalIndex += 1;
                    if (currentIntervalIndex >= intervals.Count)
                    {
                        currentIntervalIndex = 0;
                    }

                    invisible = !invisible;
                    if (invisible == false)
                    {
                        // The hook runs only on the flip to visible, not on the flip to hidden.
                        OnTurnVisible();
                    }
                }
            }
        }

        protected virtual void OnTurnVisible()
        {

        }
    }
}
