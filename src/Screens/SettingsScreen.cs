/*
 * Lets the player change music and sound-effect volume, camera mode and screen mode through four
 * ArrowSelect controls, then open the input settings, restore defaults, or save and return to the
 * title. The constructor builds each control and selects its item from the current GameSettings.
 * Each control's callback writes the chosen item straight back into GameSettings as the player
 * changes it. Update animates the cursor and, while in Selection, turns key presses into cursor
 * moves, control changes or InputDecide. DrawGUI draws the background, labels and controls, plus a
 * cursor whose look depends on the entry it is on.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuariNia.GuiObjects;

namespace QuariNia.Screens
{
    public class SettingsScreen : GameScreenBase
    {
        #region Enums

        /// <summary>
        /// Selection accepts input; FadeOut is set when leaving the screen, and Update then reads
        /// no more input while the fade runs.
        /// </summary>
        public enum State
        {
            Selection,
            FadeOut
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts as Selection, the enum's default value.
        /// </summary>
        private State state;
        private Texture2D settingsTexture;

        /// <summary>
        /// Cursor positions 0 to 3 map to music, SFX, camera and screen, which is their
        /// top-to-bottom order on screen (y 32, 48, 64, 80). That is not the order the fields are
        /// declared in.
        /// </summary>
        private ArrowSelect arrowSelect_DynamicCamera;
        private ArrowSelect arrowSelect_MusicVolume;
        private ArrowSelect arrowSelect_SFXVolume;
        private ArrowSelect arrowSelect_ScreenMode;

        /// <summary>
        /// Ranges over 0 to 6: 0-3 are the four controls, 4 is INPUT SETTINGS, 5 is SET DEFAULT and
        /// 6 is SAVE &amp; DONE!.
        /// </summary>
        private int cursorPosition = 0;
        /// <summary>
        /// Cycles 0, 1, 2 and picks one 10-pixel-wide animation frame of the arrow cursor.
        /// </summary>
        private int cursorFrame = 0;
        /// <summary>
        /// Seconds gathered since the last cursor frame change.
        /// </summary>
        private float cursorStep = 0;
        /// <summary>
        /// Each release flag turns true once its key is seen up. A press only acts while the flag
        /// is true, and acting clears it, so holding a key fires once. The flags start false, so a
        /// key already held when the screen opens must be released first.
        /// </summary>
        private bool downReleased;
        private bool upReleased;
        private bool leftReleased;
        private bool rightReleased;
        private bool action1Released;
        private bool startReleased;
        /// <summary>
        /// Alpha of the highlight bar at position 6; it rises while cursorDir is true and falls
        /// while it is false.
        /// </summary>
        private float cursorAlpha = 0f;
        private bool cursorDir = true;
        #endregion

        #region Constructors

        /// <summary>
        /// cursorStart lets the caller reopen the screen with a chosen entry already under the
        /// cursor.
        /// </summary>
        public SettingsScreen(int cursorStart = 0) : base()
        {
            cursorPosition = cursorStart;

            // Holds both the background tile and frame and the highlight bar drawn behind SAVE &
            // DONE!.
            settingsTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\keybindings");

            // The callback is called with the new index and text when the selection changes.
            arrowSelect_MusicVolume = new ArrowSelect(new Vector2(32f, 32f), "BGM Volume", 83f, 58f, SelectMusicVolume);
            arrowSelect_MusicVolume.AddItem("OFF");
            arrowSelect_MusicVolume.AddItem("10 %");
            arrowSelect_MusicVolume.AddItem("20 %");
            arrowSelect_MusicVolume.AddItem("30 %");
            arrowSelect_MusicVolume.AddItem("40 %");
            arrowSelect_MusicVolume.AddItem("50 %");
            arrowSelect_MusicVolume.AddItem("60 %");
            arrowSelect_MusicVolume.AddItem("70 %");
            arrowSelect_MusicVolume.AddItem("80 %");
            arrowSelect_MusicVolume.AddItem("90 %");
            arrowSelect_MusicVolume.AddItem("100 %");
            // The item index is the stored volume divided by ten, so a VolumeMusic of 70 selects
            // index 7, "70 %". This matches SelectMusicVolume, which multiplies by ten.
            arrowSelect_MusicVolume.Select(GameManager.Instance.GameSettings.VolumeMusic / 10);

            arrowSelect_SFXVolume = new ArrowSelect(new Vector2(32f, 48f), "SFX Volume", 83f, 58f, SelectSFXVolume);
            arrowSelect_SFXVolume.AddItem("OFF");
            arrowSelect_SFXVolume.AddItem("10 %");
            arrowSelect_SFXVolume.AddItem("20 %");
            arrowSelect_SFXVolume.AddItem("30 %");
            arrowSelect_SFXVolume.AddItem("40 %");
            arrowSelect_SFXVolume.AddItem("50 %");
            arrowSelect_SFXVolume.AddItem("60 %");
            arrowSelect_SFXVolume.AddItem("70 %");
            arrowSelect_SFXVolume.AddItem("80 %");
            arrowSelect_SFXVolume.AddItem("90 %");
            arrowSelect_SFXVolume.AddItem("100 %");
            arrowSelect_SFXVolume.Select(GameManager.Instance.GameSettings.VolumeSFX / 10);

            // Item 0 ("Dynamic") stands for DynamicCamera true and item 1 ("Center") for false;
            // SelectCamera uses the same mapping.
            arrowSelect_DynamicCamera = new ArrowSelect(new Vector2(32f, 64f), "Camera", 65f, 76f, SelectCamera);
            arrowSelect_DynamicCamera.AddItem("Dynamic");
            arrowSelect_DynamicCamera.AddItem("Center");
            if (GameManager.Instance.GameSettings.DynamicCamera)
            {
                arrowSelect_DynamicCamera.Select(0);
            }
            else
            {
                arrowSelect_DynamicCamera.Select(1);
            }

            // Items are cast to and from Settings.ScreenMode by index, so their order must match
            // that enum's values, for example index 4 for full screen.
            arrowSelect_ScreenMode = new ArrowSelect(new Vector2(32f, 80f), "Screen", 49f, 92f, SelectScreenMode);
            arrowSelect_ScreenMode.AddItem("Window x1");
            arrowSelect_ScreenMode.AddItem("Window x2");
            arrowSelect_ScreenMode.AddItem("Window x3");
            arrowSelect_ScreenMode.AddItem("Window x4");
            arrowSelect_ScreenMode.AddItem("Fullscrn.");
            arrowSelect_ScreenMode.Select((int)GameManager.Instance.GameSettings.Screenmode);
        }

        #endregion

        #region GameScreenBase implementation

        public override Matrix GetTransformationMatrix()
        {
            // Both matrices scale by ScreenScale, so the screen draws in unscaled pixel
            // coordinates.
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        #endregion

        #region DrawAndUpdate implementation

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            // Tiles the 64x64 region at (124,176) in a 3x3 grid to cover a 192x192 area. The whole
            // texture is then drawn over it at the origin.
            spriteBatch.Draw(settingsTexture, new Vector2(0, 0), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(64, 0), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 0), new Rectangle(124, 176, 64, 64), Color.White);

            spriteBatch.Draw(settingsTexture, new Vector2(0, 64), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(64, 64), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 64), new Rectangle(124, 176, 64, 64), Color.White);

            spriteBatch.Draw(settingsTexture, new Vector2(0, 128), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(64, 128), new Rectangle(124, 176, 64, 64), Color.White);
            spriteBatch.Draw(settingsTexture, new Vector2(128, 128), new Rectangle(124, 176, 64, 64), Color.White);

            spriteBatch.Draw(settingsTexture, Vector2.Zero, Color.White);


            spriteBatch.DrawString(GameManager.Instance.GameFont, "GAME SETTINGS", new Vector2(44, 3), Color.White);
            arrowSelect_MusicVolume.Draw(spriteBatch);
            arrowSelect_SFXVolume.Draw(spriteBatch);
            arrowSelect_DynamicCamera.Draw(spriteBatch);
            arrowSelect_ScreenMode.Draw(spriteBatch);

            // Positions 4 and 5 point at these two labels at y 96 and 120.
            spriteBatch.DrawString(GameManager.Instance.GameFont, "INPUT SETTINGS", new Vector2(32, 96), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "SET DEFAULT", new Vector2(32, 120), Color.White);

            spriteBatch.DrawString(GameManager.Instance.GameFont, "SAVE & DONE!", new Vector2(72, 157), Color.White);




            // For 0-4 the arrow goes at y = 31 + 16 * position, so 0 gives 31 beside the music
            // control at 32, and 4 gives 95 beside INPUT SETTINGS at 96. SET DEFAULT sits at 120,
            // not 111, so position 5 uses its own y. Position 6 draws the highlight bar instead of
            // an arrow. Because it comes after the text, it blends over it with the pulsing alpha.
            if (cursorPosition <= 4)
            {
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(20, 31 + cursorPosition * 16), new Rectangle(40 + cursorFrame * 10, 50, 10, 10), Color.White);
            }
            else if (cursorPosition == 5)
            {
                spriteBatch.Draw(GameManager.Instance.GUITexture, new Vector2(20, 119), new Rectangle(40 + cursorFrame * 10, 50, 10, 10), Color.White);
            }
            else if (cursorPosition == 6)
            {
                spriteBatch.Draw(settingsTexture, new Vector2(59, 149), new Rectangle(2, 180, 119, 23), Color.White * cursorAlpha);
            }
        }



        #region Update

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Handle cursor pulsing and frames
            cursorStep += deltaTime;
            // The step is reset to zero rather than reduced by 0.1, so leftover time is dropped,
            // and the frame advances at most once per call.
            if (cursorStep >= 0.1f)
            {
                cursorStep = 0f;
                cursorFrame++;
                if (cursorFrame > 2)
                {
                    cursorFrame = 0;
                }
            }
            if (cursorDir)
            {
                // At 2.5 per second one sweep from 0 to 1 takes 0.4 s, and a full pulse takes 0.8
                // s.
                cursorAlpha += deltaTime * 2.5f;
                if (cursorAlpha >= 1f)
                {
                    cursorAlpha = 1f;
                    cursorDir = false;
                }
            }
            else
            {
                cursorAlpha -= deltaTime * 2.5f;
                if (cursorAlpha <= 0f)
                {
                    cursorAlpha = 0f;
                    cursorDir = true;
                }
            }

            // In FadeOut no keys are read and the release flags keep their values.
            if (state == State.Selection)
            {
                // Action1 and Start both call InputDecide, then return, so no other key is handled
                // that frame, and later release flags are not updated until the next call.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (action1Released)
                    {
                        action1Released = false;
                        InputDecide();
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
                        InputDecide();
                        return;
                    }
                }
                else
                {
                    startReleased = true;
                }
                if (InputManager.IsKeyDown_DirectionRight())
                {
                    if (rightReleased)
                    {
                        rightReleased = false;
                        // Returns only when a control took the press. At positions 4-6 InputRight
                        // returns false, and down and up are still checked in the same frame.
                        if (InputRight())
                        {
                            return;
                        }
                    }
                }
                else
                {
                    rightReleased = true;
                }
                if (InputManager.IsKeyDown_DirectionLeft())
                {
                    if (leftReleased)
                    {
                        leftReleased = false;
                        if (InputLeft())
                        {
                            return;
                        }
                    }
                }
                else
                {
                    leftReleased = true;
                }
                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (downReleased)
                    {
                        downReleased = false;
                        InputDown();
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
                        InputUp();
                    }
                }
                else
                {
                    upReleased = true;
                }
            }
        }

        /// <summary>
        /// Sends the press to the control under the cursor at 0-3 and reports whether one took it;
        /// InputLeft does the same for the left arrow.
        /// </summary>
        private bool InputRight()
        {
            if (cursorPosition == 0) 
            {
                arrowSelect_MusicVolume.SelectRight();
                return true;
            }
            else if (cursorPosition == 1) 
            {
                arrowSelect_SFXVolume.SelectRight();
                return true;
            }
            else if (cursorPosition == 2)
            {
                arrowSelect_DynamicCamera.SelectRight();
                return true;
            }
            else if (cursorPosition == 3)
            {
                arrowSelect_ScreenMode.SelectRight();
                return true;
            }
            return false;
        }

        private bool InputLeft()
        {
            if (cursorPosition == 0) 
            {
                arrowSelect_MusicVolume.SelectLeft();
                return true;
            }
            else if (cursorPosition == 1) 
            {
                arrowSelect_SFXVolume.SelectLeft();
                return true;
            }
            else if (cursorPosition == 2)
            {
                arrowSelect_DynamicCamera.SelectLeft();
                return true;
            }
            else if (cursorPosition == 3)
            {
                arrowSelect_ScreenMode.SelectLeft();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Positions 0-3 do nothing here. Setting FadeOut at 4 and 6 stops Update from reading
        /// input, so a second press cannot start another fade. Position 5 stays in Selection.
        /// </summary>
        private void InputDecide()
        {
            if (cursorPosition == 4)
            {
                AudioPlayer.PlaySound("decide1");
                state = State.FadeOut;
                GameManager.Instance.FadeToScreen(new InputSettingsScreen());
            }
            else if (cursorPosition == 5)
            {
                AudioPlayer.PlaySound("decide1");
                ResetToDefault();
            }
            else if (cursorPosition == 6)
            {
                state = State.FadeOut;
                AudioPlayer.PlaySound("decide1");
                // Changes were already applied to GameSettings by the callbacks; this writes them
                // to "settings.hhb" before fading to the title.
                GameManager.Instance.GameSettings.Save("settings.hhb");
                GameManager.Instance.FadeToScreen(new TitleScreen());
            }
        }

        /// <summary>
        /// Resets GameSettings, then reselects each control from the new values so the shown items
        /// match. It refreshes music volume and screen mode itself rather than relying on the
        /// controls' callbacks.
        /// </summary>
        private void ResetToDefault()
        {
            GameManager.Instance.GameSettings.SetDefault();

            arrowSelect_MusicVolume.Select(GameManager.Instance.GameSettings.VolumeMusic / 10);
            arrowSelect_SFXVolume.Select(GameManager.Instance.GameSettings.VolumeSFX / 10);
            if (GameManager.Instance.GameSettings.DynamicCamera)
            {
                arrowSelect_DynamicCamera.Select(0);
            }
            else
            {
                arrowSelect_DynamicCamera.Select(1);
            }
            arrowSelect_ScreenMode.Select((int)GameManager.Instance.GameSettings.Screenmode);

            AudioPlayer.RefreshMusicVolume();
            GameManager.Instance.RefreshScreenMode();
        }

        private void InputDown()
        {
            // Stops at 6 with no wrap-around; the cursor sound plays only when the cursor actually
            // moves.
            if (cursorPosition < 6) 
            {
                cursorPosition++;
                AudioPlayer.PlaySound("cursor1");
            }
        }

        private void InputUp()
        {
            if (cursorPosition > 0) 
            {
                cursorPosition--;
                AudioPlayer.PlaySound("cursor1");
            }
        }

        #endregion

        #endregion

        #region Private functions

        private void SelectScreenMode(int selectedIndex, string selectedText)
        {
            // Depends on the item order set up in the constructor, where index 0 is "Window x1".
            GameManager.Instance.GameSettings.Screenmode = (Settings.ScreenMode)selectedIndex;
            // Set new screenmode immediately
            GameManager.Instance.RefreshScreenMode();
        }
        private void SelectCamera(int selectedIndex, string selectedText)
        {
            // Index 0 ("Dynamic") gives true; any other index gives false.
            GameManager.Instance.GameSettings.DynamicCamera = (selectedIndex == 0);
        }
        private void SelectSFXVolume(int selectedIndex, string selectedText)
        {
            // Index 5 stores 50. No refresh call follows here, unlike the music callback.
            GameManager.Instance.GameSettings.VolumeSFX = selectedIndex * 10;
        }
        private void SelectMusicVolume(int selectedIndex, string selectedText)
        {
            // Index 3 stores 30, then the refresh makes the music volume change take effect at
            // once.
            GameManager.Instance.GameSettings.VolumeMusic = selectedIndex * 10;
            AudioPlayer.RefreshMusicVolume();
        }

        #endregion
    }
}
