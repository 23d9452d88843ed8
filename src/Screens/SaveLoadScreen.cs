/*
 * Shows three save slots and lets the player either write the current game data into one or load
 * one and continue, then returns to whichever screen opened it. Initialize reads each slot file
 * into its own GameData and keeps a success flag per slot, and DrawGUI uses those flags to show
 * either the slot preview or NO DATA. Update runs a small state machine: in Input it moves the
 * cursor and calls Decide on confirm, and Decide saves, loads or leaves. A save result goes
 * through ShowMessage, which opens a popup that grows, waits for a confirm key, shrinks and then
 * hands control back to Input.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using QuariNia.GuiObjects;

namespace QuariNia.Screens
{
    public class SaveLoadScreen : GameScreenBase
    {
        /// <summary>
        /// Never assigned before the first Update, so it starts at Input, the first enum member
        /// (value 0).
        /// </summary>
        private State state;

        /// <summary>
        /// Chooses which screen the DONE entry fades back to.
        /// </summary>
        public enum ComeFromScreen { GameOverScreen, TitleScreen, StageSelectScreen }
        private ComeFromScreen comeFromScreen;

        public enum Mode { Save, Load }
        private Mode mode;

        /// <summary>
        /// Header text, fixed in the constructor from the mode.
        /// </summary>
        private string upperBoxText;

        /// <summary>
        /// Values 0 to 2 select FILE1 to FILE3 and 3 selects DONE. Update keeps it in that range,
        /// and Decide and DrawGUI treat any value above 2 as DONE.
        /// </summary>
        private int cursorPosition;

        /// <summary>
        /// Pulses between 0 and 1 at 2 units per second, so each fade in or out takes half a
        /// second.
        /// </summary>
        private float cursorAlpha = 1.0f;

        /// <summary>
        /// True while cursorAlpha is rising and false while it is falling. It flips at each end of
        /// the range.
        /// </summary>
        private bool cursorDir = false;

        /// <summary>
        /// Each key flag makes its key act once per press: the key must be seen up before a press
        /// counts again. All four start false, so a key still held when the screen opens does
        /// nothing until it is released.
        /// </summary>
        private bool keyDownReleased;

        private bool keyUpReleased;

        private bool keyActionReleased;

        private bool keyStartReleased;

        private Texture2D texture;

        private Texture2D itemTexture;

        /// <summary>
        /// One GameData per slot, used both for the on-screen preview and as the object handed to
        /// GameManager on load.
        /// </summary>
        private GameData saveFile1, saveFile2, saveFile3;

        /// <summary>
        /// True when the last read of that slot's file worked. DrawGUI uses it to pick the preview,
        /// and Decide requires it before loading.
        /// </summary>
        private bool saveFile1LoadSuccess, saveFile2LoadSuccess, saveFile3LoadSuccess;

        public SaveLoadScreen(Mode mode, ComeFromScreen comeFromScreen)
        {
            this.mode = mode;
            this.comeFromScreen = comeFromScreen;
            if (mode == Mode.Save)
            {
                upperBoxText = "SAVE GAME";
            }
            else
            {
                upperBoxText = "LOAD GAME";
            }

            // Both sheets are loaded once here, so they are ready before the first DrawGUI.
            texture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\save_load_screen");
            itemTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\items");
        }

        public override void Initialize()
        {
            // Each slot is read into a fresh GameData. A false result leaves the slot marked
            // empty, so it shows NO DATA and refuses to load.
            saveFile1 = new GameData();
            saveFile1LoadSuccess = saveFile1.LoadFile("file1.hhb");

            saveFile2 = new GameData();
            saveFile2LoadSuccess = saveFile2.LoadFile("file2.hhb");

            saveFile3 = new GameData();
            saveFile3LoadSuccess = saveFile3.LoadFile("file3.hhb");
        }

        public override Matrix GetTransformationMatrix()
        {
            // The world and GUI passes use the same uniform scale, so every coordinate in DrawGUI
            // is in unscaled screen pixels.
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            // background
            spriteBatch.Draw(texture, new Vector2(0, 0), new Rectangle(104, 208, 80, 32), Color.White);
            // Together with the draw above and those below, this tiles one 80x32 source region in
            // a 3-column, 6-row grid, covering 240x192 pixels behind the menu.
            spriteBatch.Draw(texture, new Vector2(80, 0), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 0), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(0, 32), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(80, 32), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 32), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(0, 64), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(80, 64), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 64), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(0, 96), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(80, 96), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 96), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(0, 128), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(80, 128), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 128), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(0, 160), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(80, 160), new Rectangle(104, 208, 80, 32), Color.White);
            spriteBatch.Draw(texture, new Vector2(160, 160), new Rectangle(104, 208, 80, 32), Color.White);

            // menu
            spriteBatch.Draw(texture, new Vector2(0, 0), new Rectangle(0, 0, 192, 176), Color.White);

            // message
            spriteBatch.DrawString(GameManager.Instance.GameFont, upperBoxText, new Vector2(60, 12), Color.White);
            // The labels sit 37 pixels apart (47, 84, 121). The slot previews, NO DATA texts and
            // cursor positions below use the same spacing.
            spriteBatch.DrawString(GameManager.Instance.GameFont, "FILE1", new Vector2(26, 47), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "FILE2", new Vector2(26, 84), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "FILE3", new Vector2(26, 121), Color.White);
            // The null check also covers a draw that runs before Initialize has created the slot
            // objects. In that case the slot shows NO DATA.
            if (saveFile1LoadSuccess && saveFile1 != null)
            {
                saveFile1.DrawFileSlot(spriteBatch, new Vector2(78, 42), itemTexture);
            }
            else
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NO DATA", new Vector2(87, 47), Color.White);
            }
            if (saveFile2LoadSuccess && saveFile2 != null)
            {
                saveFile2.DrawFileSlot(spriteBatch, new Vector2(78, 79), itemTexture);
            }
            else
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NO DATA", new Vector2(87, 84), Color.White);
            }
            if (saveFile3LoadSuccess && saveFile3 != null)
            {
                saveFile3.DrawFileSlot(spriteBatch, new Vector2(78, 116), itemTexture);
            }
            else
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NO DATA", new Vector2(87, 121), Color.White);
            }
            spriteBatch.DrawString(GameManager.Instance.GameFont, "DONE!", new Vector2(105, 157), Color.White);

            // cursor
            if (cursorPosition == 0)
            {
                // All three slot highlights use the same 157x29 source region at y 36, 73 and 110,
                // and the alpha multiply makes it pulse.
                spriteBatch.Draw(texture, new Vector2(18, 36), new Rectangle(0, 178, 157, 29), Color.White * cursorAlpha);
            }
            else if (cursorPosition == 1)
            {
                spriteBatch.Draw(texture, new Vector2(18, 73), new Rectangle(0, 178, 157, 29), Color.White * cursorAlpha);
            }
            else if (cursorPosition == 2)
            {
                spriteBatch.Draw(texture, new Vector2(18, 110), new Rectangle(0, 178, 157, 29), Color.White * cursorAlpha);
            }
            else
            {
                // Any position other than 0 to 2 draws the smaller DONE highlight under the DONE!
                // text.
                spriteBatch.Draw(texture, new Vector2(72, 147), new Rectangle(0, 211, 103, 27), Color.White * cursorAlpha);
            }

            // message frame
            if (state == State.MessagePopup || state == State.MessagePopdown || state == State.MessageInput)
            {
                // The frame is drawn during all three message states, but the text appears only in
                // MessageInput, so the box opens and closes empty.
                Frame.Draw(spriteBatch, new Point(24, 49), messageRect);
                if (state == State.MessageInput)
                {
                    // Centering assumes 8 pixels per character. For "GAME SAVED!" (11 characters),
                    // 88/2 = 44, so the text starts at 96 - 44 = 52. It is drawn 4 pixels above
                    // the box centre of 88.
                    spriteBatch.DrawString(GameManager.Instance.GameFont, message, new Vector2(messageRect.Center.X - ((message.Length * 8) / 2), messageRect.Center.Y - 4), Color.White);
                }
            }
        }

        /// <summary>
        /// The cursor pulse runs in every state. After that, exactly one state branch handles input
        /// or animation for this frame, and Returning and FadeOut have no branch, so input stops
        /// during a fade.
        /// </summary>
        public override void Update(float deltaTime)
        {
            // cursorAlpha
            if (cursorDir)
            {
                cursorAlpha += deltaTime * 2.0f;
                if (cursorAlpha >= 1.0f)
                {
                    cursorAlpha = 1.0f;
                    cursorDir = false;
                }
            }
            else
            {
                cursorAlpha -= deltaTime * 2.0f;
                if (cursorAlpha <= 0)
                {
                    cursorAlpha = 0.0f;
                    cursorDir = true;
                }
            }

            if (state == State.Input)
            {
                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (keyDownReleased)
                    {
                        keyDownReleased = false;
                        // Stops at DONE. Pressing down there is consumed silently with no sound.
                        if (cursorPosition < 3)
                        {
                            AudioPlayer.PlaySound("cursor2");
                            cursorPosition += 1;
                        }
                    }
                }
                else
                {
                    keyDownReleased = true;
                }

                if (InputManager.IsKeyDown_DirectionUp())
                {
                    if (keyUpReleased)
                    {
                        keyUpReleased = false;
                        // Stops at FILE1, mirroring the downward limit.
                        if (cursorPosition > 0)
                        {
                            AudioPlayer.PlaySound("cursor2");
                            cursorPosition -= 1;
                        }
                    }
                }
                else
                {
                    keyUpReleased = true;
                }

                if (InputManager.IsKeyDown_Action1())
                {
                    if (keyActionReleased)
                    {
                        keyActionReleased = false;
                        // The return skips the Start check, so pressing Action and Start in the
                        // same frame cannot run Decide twice.
                        Decide();
                        return;
                    }
                }
                else
                {
                    keyActionReleased = true;
                }

                if (InputManager.IsKeyDown_Start())
                {
                    if (keyStartReleased)
                    {
                        keyStartReleased = false;
                        // Start confirms just like Action, using its own release flag.
                        Decide();
                    }
                }
                else
                {
                    keyStartReleased = true;
                }
            }
            else if (state == State.MessagePopup)
            {
                if (messageRect.Height < 24)
                {
                    // The box grows by at least 1 pixel per frame, the truncated deltaTime*200. At
                    // 60 frames per second that is 3 pixels: 1, 4, 7 … 22, 25. On the next frame
                    // the else branch snaps it back to 24. Y is recomputed each time to keep the
                    // box centred on 88.
                    messageRect.Height += (int)Math.Max(1, (deltaTime * 200));
                    messageRect.Y = 88 - (messageRect.Height / 2);
                }
                else
                {
                    messageRect.Height = 24;
                    state = State.MessageInput;
                }
            }
            else if (state == State.MessageInput)
            {
                // keyActionReleased is shared with the Input state. The press that triggered the
                // save left it false, so that same held press cannot also dismiss the message.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (keyActionReleased)
                    {
                        keyActionReleased = false;
                        AudioPlayer.PlaySound("decide1");
                        state = State.MessagePopdown;
                        return;
                    }
                }
                else
                {
                    keyActionReleased = true;
                }

                if (InputManager.IsKeyDown_Start())
                {
                    if (keyStartReleased)
                    {
                        keyStartReleased = false;
                        AudioPlayer.PlaySound("decide1");
                        state = State.MessagePopdown;
                    }
                }
                else
                {
                    keyStartReleased = true;
                }
            }
            else if (state == State.MessagePopdown)
            {
                if (messageRect.Height > 1)
                {
                    // The box shrinks by the same step. At 3 pixels per frame it goes 24, 21 … 3,
                    // 0, and then the else branch sets it to 1 and returns to Input.
                    messageRect.Height -= (int)Math.Max(1, (deltaTime * 200));
                    messageRect.Y = 88 - (messageRect.Height / 2);
                }
                else
                {
                    messageRect.Height = 1;
                    state = State.Input;
                }
            }
        }


        /// <summary>
        /// Dispatches on cursorPosition and mode. Slots 0 to 2 run identical save or load logic
        /// with their own file name and fields, and any other position leaves the screen.
        /// </summary>
        private void Decide()
        {

            if (cursorPosition == 0)
            {
                if (mode == Mode.Save)
                {
                    // SaveFile writes the active game data. On success the slot is read back from
                    // that file so its preview shows what was just written.
                    if (GameManager.Instance.Gamedata.SaveFile("file1.hhb"))
                    {
                        AudioPlayer.PlaySound("decide1");
                        saveFile1.LoadFile("file1.hhb");
                        saveFile1LoadSuccess = true;
                        ShowMessage("GAME SAVED!");
                    }
                    else
                    {
                        // A failed save still opens the popup, with the error text, after playing
                        // the error sound.
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("ERROR... GAME NOT SAVED!");
                    }
                }
                else
                {
                    // Loading an empty or unreadable slot only plays the error sound. There is no
                    // popup and the state stays Input.
                    if (saveFile1LoadSuccess == true)
                    {
                        // Setting FadeOut first means Update ignores further input while the fade
                        // to stage select runs.
                        state = State.FadeOut;
                        AudioPlayer.PlaySound("decide1");
                        // The slot's own GameData object becomes the active game data, with no
                        // separate copy made here.
                        GameManager.Instance.Gamedata = saveFile1;
                        GameManager.Instance.FadeToScreen(new StageSelectScreen());
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                    }
                }
            }
            else if (cursorPosition == 1)
            {
                if (mode == Mode.Save)
                {
                    if (GameManager.Instance.Gamedata.SaveFile("file2.hhb"))
                    {
                        AudioPlayer.PlaySound("decide1");
                        saveFile2.LoadFile("file2.hhb");
                        saveFile2LoadSuccess = true;
                        ShowMessage("GAME SAVED!");
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("ERROR... GAME NOT SAVED!");
                    }
                }
                else
                {
                    if (saveFile2LoadSuccess == true)
                    {
                        state = State.FadeOut;
                        AudioPlayer.PlaySound("decide1");
                        GameManager.Instance.Gamedata = saveFile2;
                        GameManager.Instance.FadeToScreen(new StageSelectScreen());
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                    }
                }
            }
            else if (cursorPosition == 2)
            {
                if (mode == Mode.Save)
                {
                    if (GameManager.Instance.Gamedata.SaveFile("file3.hhb"))
                    {
                        AudioPlayer.PlaySound("decide1");
                        saveFile3.LoadFile("file3.hhb");
                        saveFile3LoadSuccess = true;
                        ShowMessage("GAME SAVED!");
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("ERROR... GAME NOT SAVED!");
                    }
                }
                else
                {
                    if (saveFile3LoadSuccess == true)
                    {
                        state = State.FadeOut;
                        AudioPlayer.PlaySound("decide1");
                        GameManager.Instance.Gamedata = saveFile3;
                        GameManager.Instance.FadeToScreen(new StageSelectScreen());
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                    }
                }
            }
            else
            {
                // Returning, like FadeOut, has no Update branch, so the cursor freezes during the
                // fade back.
                state = State.Returning;
                AudioPlayer.PlaySound("decide1");
                if (comeFromScreen == ComeFromScreen.TitleScreen)
                {
                    GameManager.Instance.FadeToScreen(new TitleScreen());
                }
                else if (comeFromScreen == ComeFromScreen.StageSelectScreen)
                {
                    GameManager.Instance.FadeToScreen(new StageSelectScreen());
                }
                else if (comeFromScreen == ComeFromScreen.GameOverScreen)
                {
                    // GameOverScreen receives the stored CurrentStageMaster and true.
                    GameManager.Instance.FadeToScreen(new GameOverScreen(GameManager.Instance.CurrentStageMaster, true));
                }
            }
        }

        private string message = "";
        /// <summary>
        /// Animated by Update in the message states. It is only meaningful after ShowMessage has
        /// set it.
        /// </summary>
        private Rectangle messageRect;

        private void ShowMessage(string msg)
        {
            // The box starts 1 pixel tall at y 88, with x 16 and width 160, so it is centred on x
            // 96. The popup state then grows it to 24.
            messageRect = new Rectangle(16, 88, 160, 1);
            message = msg;
            state = State.MessagePopup;
        }

        /// <summary>
        /// Input waits for menu keys, and the three Message states open, wait on and close the
        /// popup. Returning and FadeOut mark a fade in progress.
        /// </summary>
        public enum State
        {
            Input,
            MessagePopup,
            MessageInput,
            MessagePopdown,
            Returning,
            FadeOut
        }
    }
}
