/*
 * Reveals a string one character at a time into currentText, playing a "letter" sound for each
 * character. It calls the optional callback once, on the update that adds the last character. Draw
 * always shows only what has been revealed so far.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GuiObjects
{
    public class TextSlide : GameObjectBase
    {
        string currentText = "";
        string text;
        float speed;
        Color color;
        Action actionOnFinished;
        float timeStep;
        /// <summary>
        /// Index of the next character of text to reveal.
        /// </summary>
        int index;
        
        public TextSlide(Vector2 position, string text, float speed, Color color, Action actionOnFinished = null) :base(position)
        {
            this.text = text;
            this.speed = speed;
            this.color = color;
            this.actionOnFinished = actionOnFinished;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(GameManager.Instance.GameFont, currentText, position, color);
        }

        public override void Update(float deltaTime)
        {
            if (index < text.Length)
            {
                // Speed scales the clock: a character appears each time the scaled time reaches
                // 0.4, so speed 8 gives about one every 0.05 s. Time beyond 0.4 is dropped by the
                // reset.
                timeStep += deltaTime * speed;

                if (timeStep >= 0.4f)
                {
                    timeStep = 0;

                    currentText += text[index];
                    index += 1;

                    AudioPlayer.PlaySound("letter");
                    // Fires on the same update as the last character; with an empty text this code
                    // is never reached, so the callback never runs.
                    if (index >= text.Length && actionOnFinished != null)
                        actionOnFinished();
                }
            }
        }
    }
}
