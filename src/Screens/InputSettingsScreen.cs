/*
 * Runs the input-settings menu. A top menu picks keyboard or gamepad configuration, and it accepts
 * only the one that matches whether a gamepad is connected; DONE leaves the screen. Each
 * configuration page lists six actions plus SET DEFAULT and DONE. Update advances the cursor
 * animations and then hands control to one handler per State value: the selection handlers move
 * cursorPosition on edge-triggered presses, and the InputDecide methods switch State. Choosing an
 * action row opens a capture window whose own InputWindowState runs through Opening, WaitInput
 * (with an optional ErrorMessage detour) and Closing before returning to the page. Accepted keys
 * or buttons are written straight into GameManager.Instance.GameSettings, and RefreshBindingsNames
 * rebuilds the short labels that DrawGUI shows.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace QuariNia.Screens
{
    /// <summary>
    /// Every per-frame decision depends on the pair state and inputWindowState; the second one
    /// matters only while state is KeyboardWaitInput or GamePadWaitInput.
    /// </summary>
    public class InputSettingsScreen : GameScreenBase
    {
        //Members
        State state = State.Selection;
        /// <summary>
        /// Sub-state of the capture window. InputDecideKeyboard and InputDecideGamePad set it back
        /// to Opening each time an action row is chosen.
        /// </summary>
        InputWindowState inputWindowState = InputWindowState.Opening;
        /// <summary>
        /// settingsTexture supplies the page art drawn whole at the origin and also the sub-regions
        /// used for the tiled background and the pulsing DONE highlight; windowTexture is stretched
        /// to form the capture window.
        /// </summary>
        Texture2D settingsTexture;
        Texture2D windowTexture;

        /// <summary>
        /// Shared by every state. On the top menu it runs 0 to 2 (keyboard, gamepad, DONE). On a
        /// configuration page it runs 0 to 7: rows 0 to 5 are the actions, 6 is SET DEFAULT and 7
        /// is DONE. While capturing, it still names the action being rebound.
        /// </summary>
        int cursorPosition = 0;
        /// <summary>
        /// Animation frame of the arrow cursor, 0 to 2; each frame picks a 10-unit-wide source
        /// cell, so frame 2 reads from x = 60.
        /// </summary>
        int cursorFrame = 0;
        /// <summary>
        /// Seconds accumulated toward the next cursor frame.
        /// </summary>
        float cursorStep = 0;
        /// <summary>
        /// True while cursorAlpha rises, false while it falls.
        /// </summary>
        bool cursorDir = true;
        /// <summary>
        /// Edge-trigger flags. An action fires only on a frame where its input is down and its flag
        /// is true, and the flag becomes true again only on a frame where that input is up. They
        /// start false, so an input still held when the screen opens must be released before it
        /// counts. They are shared by all three menu handlers.
        /// </summary>
        bool downReleased = false;
        bool upReleased = false;
        bool leftReleased = false;
        bool rightReleased = false;
        bool action1Released = false;
        bool startReleased = false;
        /// <summary>
        /// Opacity of the DONE highlight; Update keeps it between 0 and 1.
        /// </summary>
        float cursorAlpha = 0.0f;

        /// <summary>
        /// Seconds shown in the capture window; set to 10 when the window finishes opening and
        /// lowered by one on each 0.8 s tick.
        /// </summary>
        int inputCountdown = 10;
        /// <summary>
        /// How far the capture window is open, from 0 (closed) to 1 (fully open); DrawInputWindow
        /// scales the window height by it.
        /// </summary>
        float inputWindowStep = 0.0f;
        /// <summary>
        /// Time toward the next countdown tick; only a tick sets it back to 0.
        /// </summary>
        float inputCountdownStep = 0.0f;
        /// <summary>
        /// Seconds the error message has been shown; at 1 the window returns to WaitInput.
        /// </summary>
        float errorStep = 0;

        /// <summary>
        /// Becomes true once no key (or, in gamepad mode, no button) is held after the window
        /// opened or after the last read press. Capture reads input only while it is true, so the
        /// confirm press that opened the window is not taken as the new binding.
        /// </summary>
        bool allKeysRel = false;
        /// <summary>
        /// Written by CanUsePressedKey and CanUsePressedButton as a side effect; drawn while
        /// inputWindowState is ErrorMessage.
        /// </summary>
        string errorMessage = "";

        /// <summary>
        /// Display labels for the keyboard bindings, filled by RefreshBindingsNames and at most
        /// eight characters long.
        /// </summary>
        string name_key_action1 = "";
        string name_key_action2 = "";
        string name_key_shoulderL = "";
        string name_key_shoulderR = "";
        string name_key_start = "";
        string name_key_select = "";

        /// <summary>
        /// Display labels for the gamepad bindings, built and shortened the same way as the
        /// keyboard ones.
        /// </summary>
        string name_but_action1 = "";
        string name_but_action2 = "";
        string name_but_shoulderL = "";
        string name_but_shoulderR = "";
        string name_but_start = "";
        string name_but_select = "";

        /// <summary>
        /// Screen-level mode. FadeOut has no handler in Update, so once it is set only the cursor
        /// animations keep running.
        /// </summary>
        public enum State
        {
            Selection,KeyboardSelection,GamePadSelection,KeyboardWaitInput,GamePadWaitInput,FadeOut
        }

        /// <summary>
        /// Opening grows the window; WaitInput counts down and reads input; ErrorMessage pauses the
        /// countdown for one second; Closing shrinks the window and then sets state back to the
        /// matching configuration page.
        /// </summary>
        public enum InputWindowState
        {
            Opening,WaitInput,ErrorMessage,Closing
        }

        /// <summary>
        /// Loads both textures through the shared content manager, then builds the label strings so
        /// the first DrawGUI call already has binding names to show.
        /// </summary>
        public InputSettingsScreen()
            : base()
        {
            settingsTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\keybindings");
            windowTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\titlescreen_box");

            RefreshBindingsNames();
        }

        /// <summary>
        /// Both the world and the GUI use the same uniform scale, so all coordinates in DrawGUI are
        /// in unscaled screen units.
        /// </summary>
        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        /// <summary>
        /// Draws the background, then the content for the page that state names. The wait states
        /// reuse their page's layout and add the capture window on top.
        /// </summary>
        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            /*
             * Draws the Background
             */
            spriteBatch.Draw(settingsTexture, new Vector2(0, 0), new Rectangle(124, 176, 64, 64), Color.White);
            // Together with the draw above, this repeats one 64x64 region of settingsTexture in a
            // 3x3 grid that covers 192x192 units.
            spriteBatch.Draw(settingsTexture, new Vector2(64, 0), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 0), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(0, 64), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(64, 64), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 64), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(0, 128), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(64, 128), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 128), new Rectangle(124, 176, 64, 64), Color.White);
            // Drawn after the tiles, so the full texture covers them wherever it is opaque.
            spriteBatch.Draw(settingsTexture, new Vector2(0, 0), Color.White);

            if (state == State.Selection || state == State.FadeOut)
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "INPUT SETTINGS", new Vector2(39, 3), Color.White);
                // Only one configuration row is white: the keyboard row when no gamepad is
                // connected, the gamepad row when one is. This matches what InputDecideSelection
                // accepts.
                if (InputManager.GamePadConnected())
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIG. KEYBOARD", new Vector2(32, 32), Color.DarkGray);
                }
                else
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIG. KEYBOARD", new Vector2(32, 32), Color.White);
                }
                if (InputManager.GamePadConnected())
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIG. GAMEPAD", new Vector2(32, 48), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIG. GAMEPAD", new Vector2(32, 48), Color.DarkGray);
                }

                // Positions 0 and 1 get the animated arrow at y = 31 + 16 * position; position 1
                // gives 47, one unit above the gamepad row at 48. Position 2 shows the fading
                // highlight around DONE instead.
                if (cursorPosition <= 1)
                {
                    spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(20, 31 + (cursorPosition * 16)), new Rectangle(40 + (cursorFrame * 10), 50, 10, 10), Color.White);
                }
                else
                {
                    // Multiplying Color.White by cursorAlpha scales all four channels, which fades
                    // the highlight in and out; the same region and position are used on every
                    // page.
                    spriteBatch.Draw(settingsTexture, new Vector2(59, 149), new Rectangle(2, 180, 119, 23), Color.White * cursorAlpha);
                }
            }
            else if (state == State.KeyboardSelection || state == State.KeyboardWaitInput)
            {
                // Rows sit 16 units apart starting at y = 32: the six actions (positions 0 to 5),
                // then SET DEFAULT (6), with DONE below as 7. Binding names go in a second column
                // at x = 112.
                spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIGURE KEYBOARD", new Vector2(24, 3), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "JUMP", new Vector2(32, 32), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_action1, new Vector2(112, 32), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SHOOT", new Vector2(32, 48), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_action2, new Vector2(112, 48), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SWITCH L", new Vector2(32, 64), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_shoulderL, new Vector2(112, 64), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SWITCH R", new Vector2(32, 80), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_shoulderR, new Vector2(112, 80), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "START", new Vector2(32, 96), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_start, new Vector2(112, 96), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SELECT", new Vector2(32, 112), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_key_select, new Vector2(112, 112), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SET DEFAULT", new Vector2(32, 128), Color.White);

                // Rows 0 to 6 get the arrow; position 7 selects DONE and shows the pulsing
                // highlight instead.
                if (cursorPosition <= 6)
                {
                    spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(20, 31 + (cursorPosition * 16)), new Rectangle(40 + (cursorFrame * 10), 50, 10, 10), Color.White);
                }
                else
                {
                    spriteBatch.Draw(settingsTexture, new Vector2(59, 149), new Rectangle(2, 180, 119, 23), Color.White*cursorAlpha);
                }
                // Drawn in both KeyboardSelection and KeyboardWaitInput. With inputWindowStep at 0
                // the window has zero height, so nothing shows on the plain page.
                DrawInputWindow(spriteBatch);
            }
            else if (state == State.GamePadSelection || state == State.GamePadWaitInput)
            {
                // Same layout as the keyboard page, filled from the gamepad label fields.
                spriteBatch.DrawString(GameManager.Instance.GameFont, "CONFIGURE GAMEPAD", new Vector2(28, 3), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "JUMP", new Vector2(32, 32), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_action1, new Vector2(112, 32), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SHOOT", new Vector2(32, 48), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_action2, new Vector2(112, 48), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SWITCH L", new Vector2(32, 64), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_shoulderL, new Vector2(112, 64), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SWITCH R", new Vector2(32, 80), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_shoulderR, new Vector2(112, 80), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "START", new Vector2(32, 96), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_start, new Vector2(112, 96), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SELECT", new Vector2(32, 112), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, name_but_select, new Vector2(112, 112), Color.CornflowerBlue);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SET DEFAULT", new Vector2(32, 128), Color.White);
                if (cursorPosition <= 6)
                {
                    spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(20, 31 + (cursorPosition * 16)), new Rectangle(40 + (cursorFrame * 10), 50, 10, 10), Color.White);
                }
                else
                {
                    spriteBatch.Draw(settingsTexture, new Vector2(59, 149), new Rectangle(2, 180, 119, 23), Color.White * cursorAlpha);
                }
                DrawInputWindow(spriteBatch);
            }

            // This draw is outside every branch, so DONE appears in every state, including
            // FadeOut.
            spriteBatch.DrawString(GameManager.Instance.GameFont, "DONE!", new Vector2(102, 157), Color.White);
        }

        /// <summary>
        /// Draws the capture window stretched vertically by inputWindowStep; for example, 0.5 gives
        /// a height of (int)(58 * 0.5) = 29. Its text appears only when fully open (WaitInput) or
        /// while an error is shown.
        /// </summary>
        private void DrawInputWindow(SpriteBatch batch)
        {
            batch.Draw(windowTexture, new Rectangle(8, 24, 177, (int)(58 * inputWindowStep)), Color.White);
            if (inputWindowState == InputWindowState.WaitInput)
            {
                // The label follows cursorPosition in the same order as the rows and the binding
                // setters; 0, and any value not matched below, stays JUMP.
                string actionName = "JUMP";
                if (cursorPosition == 1)
                {
                    actionName = "SHOOT";
                }
                else if (cursorPosition == 2)
                {
                    actionName = "SWITCH L";
                }
                else if (cursorPosition == 3)
                {
                    actionName = "SWITCH R";
                }
                else if (cursorPosition == 4)
                {
                    actionName = "START";
                }
                else if (cursorPosition == 5)
                {
                    actionName = "SELECT";
                }
                // The prompt wording and the x position of the label differ by device; the
                // countdown sits at the same spot in both.
                if (state == State.KeyboardWaitInput)
                {
                    batch.DrawString(GameManager.Instance.GameFont, "Press a", new Vector2(16, 32), Color.White);
                    batch.DrawString(GameManager.Instance.GameFont, "key for:", new Vector2(16, 48), Color.White);
                    batch.DrawString(GameManager.Instance.GameFont, actionName, new Vector2(88, 48), Color.Yellow);
                    batch.DrawString(GameManager.Instance.GameFont, inputCountdown.ToString(), new Vector2(88, 64), Color.CornflowerBlue);
                    return;
                }
                else if (state == State.GamePadWaitInput)
                {
                    batch.DrawString(GameManager.Instance.GameFont, "Press a button", new Vector2(16, 32), Color.White);
                    batch.DrawString(GameManager.Instance.GameFont, "for:", new Vector2(16, 48), Color.White);
                    batch.DrawString(GameManager.Instance.GameFont, actionName, new Vector2(56, 48), Color.Yellow);
                    batch.DrawString(GameManager.Instance.GameFont, inputCountdown.ToString(), new Vector2(88, 64), Color.CornflowerBlue);
                    return;
                }
            }
            else if (inputWindowState == InputWindowState.ErrorMessage)
            {
                // Shows the message that CanUsePressedKey or CanUsePressedButton stored; the \n
                // splits it over two lines.
                batch.DrawString(GameManager.Instance.GameFont,errorMessage, new Vector2(16, 48), Color.OrangeRed);
            }
        }

        /// <summary>
        /// Runs the cursor animations every frame in every state, then calls at most one handler
        /// for the current state; FadeOut matches none.
        /// </summary>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // The frame advances once per 0.1 s, cycling 0, 1, 2, 0. The step is reset to 0 rather
            // than reduced by 0.1, so any time past 0.1 in that frame is dropped.
            cursorStep += deltaTime;
            if (cursorStep >= 0.1f)
            {
                cursorStep = 0;
                cursorFrame++;
                if (cursorFrame > 2)
                {
                    cursorFrame = 0;
                }
            }

            // Alpha moves 2.5 per second, so a full rise from 0 to 1 takes 0.4 s and one
            // bright-to-dark pulse about 0.8 s. It is clamped at each end before the direction
            // flips.
            if (cursorDir)
            {
                cursorAlpha += deltaTime * 2.5f;
                if (cursorAlpha >= 1)
                {
                    cursorAlpha = 1;
                    cursorDir = false;
                }
            }
            else
            {
                cursorAlpha -= deltaTime * 2.5f;
                if (cursorAlpha <= 0)
                {
                    cursorAlpha = 0;
                    cursorDir = true;
                }
            }

            if (state == State.Selection)
            {
                UpdateInput_Selection(deltaTime);
                return;
            }
            else if (state == State.KeyboardSelection)
            {
                UpdateInput_Keyboard(deltaTime);
                return;
            }
            else if (state == State.GamePadSelection)
            {
                UpdateInput_GamePad(deltaTime);
                return;
            }
            else if (state == State.KeyboardWaitInput)
            {
                UpdateKeyboardWaitInput(deltaTime);
                return;
            }
            else if (state == State.GamePadWaitInput)
            {
                UpdateGamepadWaitInput(deltaTime);
                return;
            }
        }

        /// <summary>
        /// Drives the keyboard capture window through its sub-states. If a gamepad becomes
        /// connected, it goes straight to the top menu with the error sound and leaves
        /// inputWindowState and inputWindowStep as they were.
        /// </summary>
        private void UpdateKeyboardWaitInput(float deltaTime)
        {
            if (InputManager.GamePadConnected())
            {
                AudioPlayer.PlaySound("wrong_input");
                state = State.Selection;
                return;
            }

            if (inputWindowState == InputWindowState.Opening)
            {
                // Opens at 4 units per second, so the window is full after about 0.25 s. Reaching
                // 1 clamps the step, restarts the countdown at 10 and requires a full release
                // before any key is read.
                inputWindowStep += deltaTime * 4.0f;
                if (inputWindowStep >= 1.0f)
                {
                    inputCountdown = 10;
                    inputWindowStep = 1;
                    allKeysRel = false;
                    inputWindowState = InputWindowState.WaitInput;
                }
            }
            else if (inputWindowState == InputWindowState.WaitInput)
            {
                // One countdown tick per 0.8 s. Starting from 10, the window closes on the tenth
                // tick, about 8 s later, without changing any binding.
                inputCountdownStep += deltaTime;
                if (inputCountdownStep >= 0.8f)
                {
                    inputCountdownStep = 0;
                    inputCountdown--;
                    if (inputCountdown <= 0)
                    {
                        inputWindowState = InputWindowState.Closing;
                        return;
                    }
                }

                // While a key from an earlier press is still held, this branch only waits for the
                // keyboard to be fully idle.
                if (allKeysRel == false)
                {
                    if (AllKeysReleased())
                    {
                        allKeysRel = true;
                    }
                }
                else
                {
                    // This local KeyboardState named state hides the field of the same name inside
                    // this block.
                    KeyboardState state = Keyboard.GetState();
                    Keys[] pressed = state.GetPressedKeys();
                    if (pressed.Length > 0)
                    {
                        // Cleared before validation, so both an accepted and a rejected key must
                        // be released before another key is read.
                        allKeysRel = false;

                        // Only the first entry of the pressed array is considered when several
                        // keys are down at once.
                        Keys key = pressed[0];
                        if (CanUsePressedKey(key))
                        {
                            // cursorPosition picks the setting in row order: 0 ActionButton1, 1
                            // ActionButton2, 2 ShoulderL, 3 ShoulderR, 4 Start, 5 Select.
                            if (cursorPosition == 0)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_ActionButton1 = key;
                            }
                            else if (cursorPosition == 1)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_ActionButton2 = key;
                            }
                            else if (cursorPosition == 2)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_ShoulderL = key;
                            }
                            else if (cursorPosition == 3)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_ShoulderR = key;
                            }
                            else if (cursorPosition == 4)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_Start = key;
                            }
                            else if (cursorPosition == 5)
                            {
                                GameManager.Instance.GameSettings.KeyboardBinding_Select = key;
                            }

                            AudioPlayer.PlaySound("decide1");
                            inputWindowState = InputWindowState.Closing;
                            // Labels are rebuilt at once, so the page behind the closing window
                            // already shows the new key.
                            RefreshBindingsNames();

                            return;
                        }
                        else
                        {
                            // errorStep restarts so each rejection shows its message for a full
                            // second. The countdown does not tick meanwhile, because it runs only
                            // in WaitInput.
                            errorStep = 0;
                            AudioPlayer.PlaySound("wrong_input");
                            inputWindowState = InputWindowState.ErrorMessage;
                        }
                    }
                }             
            }
            else if (inputWindowState == InputWindowState.Closing)
            {
                // Shrinks at the same rate it opened. At 0 the page becomes KeyboardSelection
                // again, with cursorPosition still on the row just handled.
                inputWindowStep -= deltaTime * 4.0f;
                if (inputWindowStep <= 0)
                {
                    inputWindowStep = 0;
                    state = State.KeyboardSelection;
                }
            }
            else if (inputWindowState == InputWindowState.ErrorMessage)
            {
                errorStep += deltaTime;
                // After one second it returns to WaitInput. allKeysRel is still false from the
                // rejected press, so that key must be let go before another is read.
                if (errorStep >= 1.0f)
                {
                    inputWindowState = InputWindowState.WaitInput;
                }
            }
        }

        /// <summary>
        /// Converts every binding in GameSettings to its enum name. Any name over seven characters
        /// is cut to its first seven plus a dot; for example, LeftShift (9 characters) becomes
        /// LeftShi. so it fits the column at x = 112. It must run after any change to the bindings,
        /// because the draw code reads only these cached strings.
        /// </summary>
        private void RefreshBindingsNames()
        {
            name_key_action1 = GameManager.Instance.GameSettings.KeyboardBinding_ActionButton1.ToString();
            name_key_action2 = GameManager.Instance.GameSettings.KeyboardBinding_ActionButton2.ToString();
            name_key_shoulderL = GameManager.Instance.GameSettings.KeyboardBinding_ShoulderL.ToString();
            name_key_shoulderR = GameManager.Instance.GameSettings.KeyboardBinding_ShoulderR.ToString();
            name_key_start = GameManager.Instance.GameSettings.KeyboardBinding_Start.ToString();
            name_key_select = GameManager.Instance.GameSettings.KeyboardBinding_Select.ToString();

            name_but_action1 = GameManager.Instance.GameSettings.GamePad_ActionButton1.ToString();
            name_but_action2 = GameManager.Instance.GameSettings.GamePad_ActionButton2.ToString();
            name_but_shoulderL = GameManager.Instance.GameSettings.GamePad_ShoulderL.ToString();
            name_but_shoulderR = GameManager.Instance.GameSettings.GamePad_ShoulderR.ToString();
            name_but_start = GameManager.Instance.GameSettings.GamePad_Start.ToString();
            name_but_select = GameManager.Instance.GameSettings.GamePad_Select.ToString();

            if (name_key_action1.Length > 7)
            {
                name_key_action1 = name_key_action1.Substring(0, 7) + ".";
            }
            if (name_key_action2.Length > 7)
            {
                name_key_action2 = name_key_action2.Substring(0, 7) + ".";
            }
            if (name_key_shoulderL.Length > 7)
            {
                name_key_shoulderL = name_key_shoulderL.Substring(0, 7) + ".";
            }
            if (name_key_shoulderR.Length > 7)
            {
                name_key_shoulderR = name_key_shoulderR.Substring(0, 7) + ".";
            }
            if (name_key_start.Length > 7)
            {
                name_key_start = name_key_start.Substring(0, 7) + ".";
            }
            if (name_key_select.Length > 7)
            {
                name_key_select = name_key_select.Substring(0, 7) + ".";
            }

            if (name_but_action1.Length > 7)
            {
                name_but_action1 = name_but_action1.Substring(0, 7) + ".";
            }
            if (name_but_action2.Length > 7)
            {
                name_but_action2 = name_but_action2.Substring(0, 7) + ".";
            }
            if (name_but_shoulderL.Length > 7)
            {
                name_but_shoulderL = name_but_shoulderL.Substring(0, 7) + ".";
            }
            if (name_but_shoulderR.Length > 7)
            {
                name_but_shoulderR = name_but_shoulderR.Substring(0, 7) + ".";
            }
            if (name_but_start.Length > 7)
            {
                name_but_start = name_but_start.Substring(0, 7) + ".";
            }
            if (name_but_select.Length > 7)
            {
                name_but_select = name_but_select.Substring(0, 7) + ".";
            }
        }

        /// <summary>
        /// True only when the keyboard reports no key down at all, including keys not bound to any
        /// action.
        /// </summary>
        private bool AllKeysReleased()
        {
            KeyboardState state = Keyboard.GetState();
            Keys[] pressed = state.GetPressedKeys();
            return pressed.Length == 0;
        }

        /// <summary>
        /// Rejects the four arrow keys, then any key already bound to one of the six keyboard
        /// actions. That includes the action being rebound, so pressing its current key shows the
        /// "already used" message. Each rejection leaves its text in errorMessage.
        /// </summary>
        private bool CanUsePressedKey(Keys key)
        {
            if (key == Keys.Down || key == Keys.Up || key == Keys.Right || key == Keys.Left)
            {
                errorMessage = "Arrow keys are\nreserved!";
                return false;
            }

            // Set before the checks so every false return below shares this text. On a true return
            // it is left here too, but it is drawn only after a rejection.
            errorMessage = "That key is already\nused!";

            if (GameManager.Instance.GameSettings.KeyboardBinding_ActionButton1 == key)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.KeyboardBinding_ActionButton2 == key)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.KeyboardBinding_ShoulderL == key)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.KeyboardBinding_ShoulderR == key)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.KeyboardBinding_Start == key)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.KeyboardBinding_Select == key)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors UpdateKeyboardWaitInput for player one's gamepad and leaves to the top menu if
        /// the gamepad disconnects. Timings, countdown and error handling match the keyboard
        /// version; only the input source, the reserved set and the settings written differ.
        /// </summary>
        private void UpdateGamepadWaitInput(float deltaTime)
        {
            if (!InputManager.GamePadConnected())
            {
                AudioPlayer.PlaySound("wrong_input");
                state = State.Selection;
                return;
            }

            if (inputWindowState == InputWindowState.Opening)
            {
                inputWindowStep += deltaTime * 4.0f;
                if (inputWindowStep >= 1.0f)
                {
                    inputCountdown = 10;
                    inputWindowStep = 1;
                    allKeysRel = false;
                    inputWindowState = InputWindowState.WaitInput;
                }
            }
            else if (inputWindowState == InputWindowState.WaitInput)
            {
                inputCountdownStep += deltaTime;
                if (inputCountdownStep >= 0.8f)
                {
                    inputCountdownStep = 0;
                    inputCountdown--;
                    if (inputCountdown <= 0)
                    {
                        inputWindowState = InputWindowState.Closing;
                        return;
                    }
                }

                // Here the release check sits in the else branch: once GetPressedGamepadButton
                // finds nothing down, the following frames may capture a press.
                if (allKeysRel == true)
                {
                    // Buttons.A is only an initial value; the out argument is overwritten whether
                    // or not a button is found.
                    Buttons button = Buttons.A;
                    if (GetPressedGamepadButton(out button))
                    {
                        allKeysRel = false;
                        if (CanUsePressedButton(button))
                        {
                            // Same row order as the keyboard setters, written to the GamePad_
                            // settings.
                            if (cursorPosition == 0)
                            {
                                GameManager.Instance.GameSettings.GamePad_ActionButton1 = button;
                            }
                            else if (cursorPosition == 1)
                            {
                                GameManager.Instance.GameSettings.GamePad_ActionButton2 = button;
                            }
                            else if (cursorPosition == 2)
                            {
                                GameManager.Instance.GameSettings.GamePad_ShoulderL = button;
                            }
                            else if (cursorPosition == 3)
                            {
                                GameManager.Instance.GameSettings.GamePad_ShoulderR = button;
                            }
                            else if (cursorPosition == 4)
                            {
                                GameManager.Instance.GameSettings.GamePad_Start = button;
                            }
                            else if (cursorPosition == 5)
                            {
                                GameManager.Instance.GameSettings.GamePad_Select = button;
                            }

                            AudioPlayer.PlaySound("decide1");
                            inputWindowState = InputWindowState.Closing;
                            RefreshBindingsNames();

                            return;
                        }
                        else
                        {
                            errorStep = 0;
                            AudioPlayer.PlaySound("wrong_input");
                            inputWindowState = InputWindowState.ErrorMessage;
                        }
                    }
                }
                else
                {
                    // Any button held, bound or not, keeps this wait going.
                    if (!GetPressedGamepadButton(out Buttons button))
                    {
                        allKeysRel = true;
                    }
                }
            }
            else if (inputWindowState == InputWindowState.Closing)
            {
                inputWindowStep -= deltaTime * 4.0f;
                if (inputWindowStep <= 0)
                {
                    inputWindowStep = 0;
                    state = State.GamePadSelection;
                }
            }
            else if (inputWindowState == InputWindowState.ErrorMessage)
            {
                errorStep += deltaTime;
                if (errorStep >= 1.0f)
                {
                    inputWindowState = InputWindowState.WaitInput;
                }
            }
        }

        /// <summary>
        /// Same rules as CanUsePressedKey, with the four DPad directions reserved and the six
        /// gamepad bindings checked.
        /// </summary>
        private bool CanUsePressedButton(Buttons button)
        {
            if (button == Buttons.DPadDown || button == Buttons.DPadUp || button == Buttons.DPadRight || button == Buttons.DPadLeft)
            {
                errorMessage = "DPad buttons are\nreserved!";
                return false;
            }

            errorMessage = "That button is\nalready used!";

            if (GameManager.Instance.GameSettings.GamePad_ActionButton1 == button)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.GamePad_ActionButton2 == button)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.GamePad_ShoulderL == button)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.GamePad_ShoulderR == button)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.GamePad_Start == button)
            {
                return false;
            }
            if (GameManager.Instance.GameSettings.GamePad_Select == button)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls player one's gamepad and tests each value of the Buttons enum in the order
        /// Enum.GetValues returns them, reporting the first one held; when several are down, the
        /// earliest value in that order wins. Thumbstick-direction and trigger entries of the enum
        /// are tested like any other. With nothing held, button is set to Buttons.BigButton and
        /// false is returned, so callers must rely on the return value.
        /// </summary>
        private bool GetPressedGamepadButton(out Buttons button)
        {
            GamePadState state = GamePad.GetState(PlayerIndex.One);

            Array buttons = Enum.GetValues(typeof(Buttons));
            foreach (Buttons b in buttons)
            {
                if (state.IsButtonDown(b))
                {
                    button = b;
                    return true;
                }
            }

            button = Buttons.BigButton;
            return false;
        }

        /// <summary>
        /// Handles the keyboard page. It leaves to the top menu if a gamepad appears, confirms with
        /// Action1 or Start through InputDecideKeyboard, and moves the cursor over positions 0 to
        /// 7, one step per press.
        /// </summary>
        private void UpdateInput_Keyboard(float deltaTime)
        {
            if (InputManager.GamePadConnected())
            {
                AudioPlayer.PlaySound("wrong_input");
                state = State.Selection;
                return;
            }

            // A confirm returns at once, so direction input is not processed in that frame.
            if (InputManager.IsKeyDown_Action1())
            {
                if (action1Released)
                {
                    action1Released = false;
                    InputDecideKeyboard();
                    return;
                }
            }
            else
            {
                action1Released = true;
            }

            if (InputManager.IsKeyDown_Start())
            {
                if (startReleased)
                {
                    startReleased = false;
                    InputDecideKeyboard();
                    return;
                }
            }
            else
            {
                startReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (downReleased)
                {
                    downReleased = false;
                    // Movement stops at 7 (DONE) and at 0; it does not wrap around.
                    if (cursorPosition < 7)
                    {
                        cursorPosition++;
                        AudioPlayer.PlaySound("cursor1");
                    }
                }
            }
            else
            {
                downReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (upReleased)
                {
                    upReleased = false;
                    if (cursorPosition > 0)
                    {
                        cursorPosition--;
                        AudioPlayer.PlaySound("cursor1");
                    }

                }
            }
            else
            {
                upReleased = true;
            }
        }

        /// <summary>
        /// Same as UpdateInput_Keyboard, but it requires the gamepad to stay connected and confirms
        /// through InputDecideGamePad.
        /// </summary>
        private void UpdateInput_GamePad(float deltaTime)
        {
            if (!InputManager.GamePadConnected())
            {
                AudioPlayer.PlaySound("wrong_input");
                state = State.Selection;
                return;
            }

            if (InputManager.IsKeyDown_Action1())
            {
                if (action1Released)
                {
                    action1Released = false;
                    InputDecideGamePad();
                    return;
                }
            }
            else
            {
                action1Released = true;
            }

            if (InputManager.IsKeyDown_Start())
            {
                if (startReleased)
                {
                    startReleased = false;
                    InputDecideGamePad();
                    return;
                }
            }
            else
            {
                startReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (downReleased)
                {
                    downReleased = false;
                    if (cursorPosition < 7)
                    {
                        cursorPosition++;
                        AudioPlayer.PlaySound("cursor1");
                    }
                }
            }
            else
            {
                downReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (upReleased)
                {
                    upReleased = false;
                    if (cursorPosition > 0)
                    {
                        cursorPosition--;
                        AudioPlayer.PlaySound("cursor1");
                    }
                }
            }
            else
            {
                upReleased = true;
            }
        }

        /// <summary>
        /// Top-menu input: the cursor runs 0 to 2 (keyboard, gamepad, DONE), and Action1 or Start
        /// confirms through InputDecideSelection.
        /// </summary>
        private void UpdateInput_Selection(float deltaTime)
        {
            if (InputManager.IsKeyDown_Action1())
            {
                if (action1Released)
                {
                    action1Released = false;
                    InputDecideSelection();
                    return;
                }
            }
            else
            {
                action1Released = true;
            }

            if (InputManager.IsKeyDown_Start())
            {
                if (startReleased)
                {
                    startReleased = false;
                    InputDecideSelection();
                    return;
                }
            }
            else
            {
                startReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (downReleased)
                {
                    downReleased = false;
                    if (cursorPosition < 2)
                    {
                        cursorPosition++;
                        AudioPlayer.PlaySound("cursor1");
                    }
                }
            }
            else
            {
                downReleased = true;
            }

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (upReleased)
                {
                    upReleased = false;
                    if (cursorPosition > 0)
                    {
                        cursorPosition--;
                        AudioPlayer.PlaySound("cursor1");
                    }
                }
            }
            else
            {
                upReleased = true;
            }
        }

        /// <summary>
        /// Acts on the gamepad page's cursor. Position 7 goes back to the top menu with the cursor
        /// reset to 0; 6 restores the default buttons and refreshes the labels; 0 to 5 open the
        /// capture window. The confirm sound plays in every case.
        /// </summary>
        private void InputDecideGamePad()
        {
            AudioPlayer.PlaySound("decide1");

            if (cursorPosition == 7)
            {
                cursorPosition = 0;
                state = State.Selection;
                return;
            }
            else if (cursorPosition == 6)
            {
                GameManager.Instance.GameSettings.DefaultButtonInput();
                RefreshBindingsNames();
            }
            else
            {
                // Starting from 0 makes the window grow from nothing; the wait handler for the new
                // state runs from the next Update.
                inputWindowStep = 0;
                inputWindowState = InputWindowState.Opening;
                state = State.GamePadWaitInput;
            }
        }

        /// <summary>
        /// Keyboard counterpart of InputDecideGamePad: it restores defaults with DefaultKeyInput
        /// and opens KeyboardWaitInput.
        /// </summary>
        private void InputDecideKeyboard()
        {
            AudioPlayer.PlaySound("decide1");

            if (cursorPosition == 7)
            {
                cursorPosition = 0;
                state = State.Selection;
                return;
            }
            else if (cursorPosition == 6)
            {
                GameManager.Instance.GameSettings.DefaultKeyInput();
                RefreshBindingsNames();
            }
            else
            {
                inputWindowStep = 0;
                inputWindowState = InputWindowState.Opening;
                state = State.KeyboardWaitInput;
            }
        }

        /// <summary>
        /// Enters the keyboard page only when no gamepad is connected and the gamepad page only
        /// when one is; otherwise it plays the error sound. Either page starts with the cursor at
        /// 0. DONE sets FadeOut, which stops all menu handlers, and asks GameManager to fade to a
        /// new SettingsScreen.
        /// </summary>
        private void InputDecideSelection()
        {
            if (state == State.Selection)
            {
                if (cursorPosition == 0)
                {
                    if (InputManager.GamePadConnected() == false)
                    {
                        AudioPlayer.PlaySound("decide1");
                        state = State.KeyboardSelection;
                        cursorPosition = 0;
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                    }
                }
                else if (cursorPosition == 1)
                {
                    if (InputManager.GamePadConnected())
                    {
                        AudioPlayer.PlaySound("decide1");
                        state = State.GamePadSelection;
                        cursorPosition = 0;
                    }
                    else
                    {
                        AudioPlayer.PlaySound("wrong_input");
                    }
                }
                else if (cursorPosition == 2)
                {
                    state = State.FadeOut;
                    AudioPlayer.PlaySound("decide1");
                    GameManager.Instance.FadeToScreen(new SettingsScreen(4));
                }
            }
        }
    }
}
