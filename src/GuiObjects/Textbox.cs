/*
 * A dialogue box shown at a fixed upper or lower screen rectangle, with an optional 28x28 face.
 * Update steps through State: the box grows open over 0.25 s, then text flows in at one character
 * per 0.05 s with a random letter sound every 0.1 s. A '#' in the text ends a page, and the box
 * waits for Action1, Action2 or Start before clearing and continuing after it. After the last page
 * a key press shrinks the box closed over 0.25 s. It then enters Done, calls the optional callback
 * and marks itself for deletion.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GuiObjects
{
    public class Textbox : GameObjectBase
    {
        public enum State
        {
            OpenWindow,
            TextFlow,
            WaitForInput,
            CloseWindow,
            Done
        }

        public enum BoxPosition
        {
            Upper,
            Lower
        }

        public enum Face
        {
            None,
            TelvoVel,
            LEAK,
            Officer,
            LeakStar
        }

        Face face;
        string text;
        string currentText = string.Empty;
        Color textColor;
        Action actionOnFinished;
        State state;
        Sprite sprFace;
        float windowStep;
        
        BoxPosition boxPosition;
        Rectangle boxRectangle;
        Vector2 textPosition;

        int letterIndex;
        float letterStep;
        float soundStep;
        

        /// <summary>
        /// The base position is zero; drawing uses the fixed rectangle and text position chosen
        /// below.
        /// </summary>
        public Textbox(string text, Face face, Color textColor, BoxPosition boxPosition = BoxPosition.Lower, Action actionOnFinished = null) : base(new Vector2())
        {
            this.face = face;
            this.text = text;
            this.textColor = textColor;
            this.actionOnFinished = actionOnFinished;
            this.boxPosition = boxPosition;

            // Face.None leaves sprFace null, so Draw skips the face.
            if (face == Face.LEAK)
            {
                sprFace = new Sprite("Sprites\\stage_select_boss_faces2", 28, 28);
                sprFace.AddFrame(new Point(28, 28), 0.1f);
            }
            else if (face == Face.TelvoVel)
            {
                sprFace = new Sprite("Sprites\\stage_select_hhb_face2", 28, 28);
                sprFace.AddFrame(new Point(28, 28), 0.1f);
            }
            else if (face == Face.Officer)
            {
                sprFace = new Sprite("Sprites\\ending_faces", 28, 28);
                sprFace.AddFrame(new Point(0, 0), 0.1f);
            }
            else if (face == Face.LeakStar)
            {
                sprFace = new Sprite("Sprites\\ending_faces", 28, 28);
                sprFace.AddFrame(new Point(28, 0), 0.1f);
            }

            if (boxPosition == BoxPosition.Upper)
            {
                // Text starts 40 pixels right of the box edge, leaving room for the face drawn at
                // box +8.
                boxRectangle = new Rectangle(16, 16, 160, 48);
                textPosition = new Vector2(56, 20);
            }
            else
            {
                boxRectangle = new Rectangle(16, 112, 160, 48);
                textPosition = new Vector2(56, 116);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (state != State.Done)
            {
                // A 2x2 patch of GUITexture, tinted black, is stretched over the box; its height
                // follows windowStep, so 0.5 draws 24 of the 48 pixels.
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Rectangle(boxRectangle.X, boxRectangle.Y, boxRectangle.Width, (int)(boxRectangle.Height * windowStep)), new Rectangle(1, 25, 2, 2), Color.Black);

                if (state == State.TextFlow || state == State.WaitForInput)
                {
                    if (sprFace != null)
                        sprFace.Draw(spriteBatch, new Vector2(boxRectangle.X + 8, boxRectangle.Y + 8), SpriteEffects.None);

                    spriteBatch.DrawString(GameManager.Instance.GameFont, currentText, textPosition, textColor);
                }

                if (state == State.WaitForInput)
                {
                    // A 10x9 prompt icon in the bottom-right corner, shown only while waiting for
                    // input.
                    spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(boxRectangle.Right - 10, boxRectangle.Bottom - 9), new Rectangle(74, 143, 10, 9), Color.White);
                }
            }
        }

        public override void Update(float deltaTime)
        {
            switch (state)
            {
                case State.OpenWindow:
                    // At 4 per second the box is fully open after 0.25 s.
                    windowStep += deltaTime * 4f;
                    if (windowStep >= 1f)
                    {
                        windowStep = 1f;
                        state = State.TextFlow;
                    }
                    break;

                case State.TextFlow:

                    if (letterIndex < text.Length)
                    {
                        letterStep += deltaTime;

                        // Holding a key forces letterStep past the 0.05 threshold, so one
                        // character appears per update; soundStep gets extra time too, so letter
                        // sounds come faster.
                        if (InputManager.IsKeyDown_Action1() || InputManager.IsKeyDown_Action2() || InputManager.IsKeyDown_Start())
                        {
                            letterStep = 1;
                            soundStep += deltaTime;
                        }

                        if (letterStep >= 0.05f)
                        {
                            letterStep = 0;
                            char c = text[letterIndex];
                            // '#' is consumed but never shown, and it pauses the flow. For
                            // "Hi#There", the box shows "Hi", then after a key press clears and
                            // shows "There".
                            if (c == '#')
                            {
                                letterIndex += 1;
                                state = State.WaitForInput;
                            }
                            else
                            {
                                currentText += c;
                                letterIndex += 1;
                            }
                        }

                        soundStep += deltaTime;

                        // While text is still flowing, one of three letter sounds is picked at
                        // random every 0.1 s.
                        if (soundStep >= 0.1f)
                        {
                            soundStep = 0;
                            int rnd = RandomUtils.RNG.Next(3);
                            if (rnd == 0)
                                AudioPlayer.PlaySound("tb_letter1");
                            else if (rnd == 1)
                                AudioPlayer.PlaySound("tb_letter2");
                            else
                                AudioPlayer.PlaySound("tb_letter3");
                        }

                    }
                    else
                    {
                        // Reached on the update after the last character is added, so the box
                        // waits for input even when the text does not end with '#'.
                        state = State.WaitForInput;
                    }
                    break;

                case State.WaitForInput:
                    if (InputManager.IsKeyDown_Action1() || InputManager.IsKeyDown_Action2() || InputManager.IsKeyDown_Start())
                    {
                        AudioPlayer.PlaySound("cursor2");

                        // If characters remain after a '#' page break, the page is cleared and
                        // flow resumes; otherwise the box starts closing.
                        if (letterIndex < text.Length)
                        {
                            currentText = "";
                            state = State.TextFlow;
                        }
                        else
                        {
                            state = State.CloseWindow;
                        }
                    }
                    break;

                case State.CloseWindow:
                    // Closing runs at the same rate as opening, taking 0.25 s.
                    windowStep -= deltaTime * 4f;
                    if (windowStep <= 0f)
                    {
                        windowStep = 0f;
                        state = State.Done;

                        // The callback runs once, on the switch to Done, before the box marks
                        // itself for deletion.
                        if (actionOnFinished != null)
                            actionOnFinished();

                        delete = true;
                    }
                    break;
            }
        }
    }
}
