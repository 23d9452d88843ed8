/*
 * Runs the title sequence and its two menus as a state machine: Update dispatches on state, and
 * DrawGUI reads the same fields (state, logo position, flash alpha, cursor indices, cursor frame)
 * so drawing follows the latest update. The intro waits, drops the logo in, flashes three times
 * and then opens the main menu. Both menus share edge-triggered key flags. A chosen entry either
 * switches menu, starts a fade that ends the program, or hands off to another screen through
 * FadeToScreen. A hand-off parks the screen in a state Update has no case for, so it stops reading
 * input.
 */
using QuariNia.MapData;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace QuariNia.Screens
{
    public class TitleScreen : GameScreenBase
    {
        /// <summary>
        /// The load, settings, new-game and debug states have no Update case, so they only keep
        /// this screen idle while another screen takes over; the cursor animation still runs.
        /// </summary>
        public enum State
        {
            Intro,
            MainMenue,
            LoadFileMenue,
            NewGameMenue,
            FadeToNewGame,
            FadeToQuit,
            FadeToSettings,
            FadeToDebug
        }
        /// <summary>
        /// Steps run in declared order; Done is set together with the switch to the main menu, so
        /// UpdateIntro never acts on it.
        /// </summary>
        public enum IntroState
        {
            Wait1,
            FlyInIntro,
            FlashScreen,
            FadeHHB,
            Done
        }

        private State state;
        private IntroState introState;
        private float timeStep;
        private Texture2D texture;
        private int mainMenueCursorPosition;
        private int newGameMenueCursorPosition;
        /// <summary>
        /// Released flags start false, so a key already held when a menu opens must be let go
        /// before it acts; both menus share them, so the press that leaves one menu is not read
        /// again by the other.
        /// </summary>
        private bool keyDownReleased;
        private bool keyUpReleased;
        private bool keyEnterReleased;
        private bool keyAction1Released;

        private float hhbAlpha;

        //indro
        private Vector2 logoPosition = new Vector2(12, -88);
        /// <summary>
        /// Shared by the intro flash and the quit fade; it is back at 0 when the intro ends, so the
        /// quit fade starts from transparent.
        /// </summary>
        private float flashAlpha;
        private bool flashDir = true;
        private int flashes;

        /// <summary>
        /// Checked once at construction, so a save written while this screen exists does not enable
        /// LOAD GAME.
        /// </summary>
        private bool loadEnabled;

        public TitleScreen() : base()
        {
            texture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\titlescreen");
            loadEnabled = Utils.AtLeastOneSaveFileExists();

        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            // A 4x4 texel patch is stretched over the 193x177 GUI area and tinted by flashAlpha to
            // make the intro flash. It is drawn before the logo so the logo stays on top, and it
            // is skipped while quitting, when the other patch below takes over.
            if (state != State.FadeToQuit)
                spriteBatch.Draw(texture, new Rectangle(0, 0, 193, 177), new Rectangle(32, 1, 4, 4), Color.White * flashAlpha);
            spriteBatch.Draw(texture, logoPosition, new Rectangle(0, 62, 167, 88), Color.White);
            if (state == State.MainMenue)
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "DEMO VERSION 1.0", new Vector2(36, 108), Color.OrangeRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NEW GAME", new Vector2(64, 128), Color.White);
                if (loadEnabled)
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "LOAD GAME", new Vector2(64, 140), Color.White);
                else
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "LOAD GAME", new Vector2(64, 140), Color.DarkGray);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "SETTINGS", new Vector2(64, 152), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "QUIT", new Vector2(64, 164), Color.White);
                // Cursor rows sit one pixel above each item at 127 + index * 12, so index 2 lands
                // at 151 beside SETTINGS at 152; cursorFrame picks one of three 10-pixel frames
                // from the texture's top row.
                spriteBatch.Draw(texture, new Vector2(50, 127 + mainMenueCursorPosition * 12), new Rectangle(cursorFrame * 10, 0, 10, 10), Color.White);
            }
            else if (state == State.NewGameMenue)
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "EASY MODE", new Vector2(64, 116), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NORMAL MODE", new Vector2(64, 128), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "HARD MODE", new Vector2(64, 140), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "GIGA MODE", new Vector2(64, 152), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "CANCEL", new Vector2(64, 164), Color.White);
                // Same layout starting a row higher: index 4 gives 115 + 48 = 163, beside CANCEL
                // at 164.
                spriteBatch.Draw(texture, new Vector2(50, 115 + newGameMenueCursorPosition * 12), new Rectangle(cursorFrame * 10, 0, 10, 10), Color.White);
            }


            // Drawn last so the quit fade covers the logo and menu; its opacity climbs with
            // flashAlpha until the program exits.
            if(state == State.FadeToQuit)
                spriteBatch.Draw(texture, new Rectangle(0, 0, 193, 177), new Rectangle(41, 1, 4, 4), Color.White * flashAlpha);
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            switch (state)
            {
                case State.Intro:
                    UpdateIntro(deltaTime);
                    break;
                case State.MainMenue:
                    UpdateMainMenue(deltaTime);
                    break;
                case State.NewGameMenue:
                    UpdateNewGameMenue(deltaTime);
                    break;
                case State.FadeToQuit:
                    UpdateFadeToQuit(deltaTime);
                    break;
            }
            // The cursor animates in every state, including the intro and the idle hand-off
            // states.
            UpdateCursor(deltaTime);
        }

        //cursor
        private int cursorFrame;
        private float cursorStep;
        /// <summary>
        /// cursorFrame cycles 0, 1, 2, 0, advancing once per 0.1 s of accumulated time; resetting
        /// cursorStep to 0 instead of subtracting drops the overshoot, so steps come slightly later
        /// than every 0.1 s.
        /// </summary>
        private void UpdateCursor(float deltaTime)
        {
            cursorStep += deltaTime;
            if(cursorStep >= 0.1f)
            {
                cursorStep = 0;
                cursorFrame++;
                if (cursorFrame > 2)
                    cursorFrame = 0;
            }
        }

        private void UpdateFadeToQuit(float deltaTime)
        {
            // Alpha grows by deltaTime each update, so starting from 0 the overlay turns opaque
            // after about one second, and then Exit is called.
            flashAlpha += deltaTime;
            if(flashAlpha >= 1.0f)
            {
                flashAlpha = 1.0f;
                GameManager.Instance.Exit();
            }
        }

        private void UpdateIntro(float deltaTime)
        {
            switch (introState)
            {
                // Holds a blank screen for one second before the logo moves.
                case IntroState.Wait1:
                    timeStep += deltaTime;
                    if (timeStep >= 1.0f)
                    {
                        timeStep = 0;
                        introState = IntroState.FlyInIntro;
                    }
                    break;
                case IntroState.FlyInIntro:
                    // The check comes before the move, so the update after the logo lands only
                    // switches to the flash.
                    if (logoPosition.Y >= 16)
                    {
                        introState = IntroState.FlashScreen;
                        return;
                    }
                    // At 240 px/s from Y = -88, the logo covers 104 pixels in roughly 0.43 s; the
                    // overshoot is clamped to 16 and the flash sound starts on that same update.
                    logoPosition.Y += 240.0f * deltaTime;
                    if (logoPosition.Y >= 16)
                    {
                        logoPosition.Y = 16;
                        AudioPlayer.PlaySound("intro_flash");
                    }
                    break;
                case IntroState.FlashScreen:
                    // One flash is a rise at 8 per second to 0.65 (about 0.08 s) and a fall at 9
                    // per second back to 0 (about 0.07 s); flashDir picks the phase.
                    if (flashDir)
                    {
                        flashAlpha += 8.0f * deltaTime;
                        if (flashAlpha >= 0.65f)
                        {
                            flashAlpha = 0.65f;
                            flashDir = false;
                        }
                    }
                    else
                    {
                        flashAlpha -= 9.0f * deltaTime;
                        if (flashAlpha <= 0)
                        {
                            flashAlpha = 0;
                            flashes++;
                            flashDir = true;
                            // flashes counts finished pulses, so the menu opens once the third
                            // pulse returns to 0.
                            if (flashes > 2)
                            {
                                introState = IntroState.Done;
                                // The title music is started only if it is not already playing.
                                if (!AudioPlayer.IsSongPlaying("title_screen"))
                                    AudioPlayer.PlayMusic("title_screen", true);
                                state = State.MainMenue;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Each key fires once per press: it acts only on an update where it is down and its
        /// released flag is set, and the flag stays false until an update sees the key up. The two
        /// select keys are checked first and return at once, so a choice is never combined with a
        /// cursor move in the same update.
        /// </summary>
        private void UpdateMainMenue(float deltaTime)
        {
            //let select
            if (InputManager.IsKeyDown_Action1())
            {
                if (keyAction1Released)
                {
                    keyAction1Released = false;
                    DecideMainMenue();
                    return;
                }
            }
            else
                keyAction1Released = true;

            if (InputManager.IsKeyDown_Start())
            {
                if (keyEnterReleased)
                {
                    keyEnterReleased = false;
                    DecideMainMenue();
                    return;
                }
            }
            else
                keyEnterReleased = true;

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (keyDownReleased)
                {
                    keyDownReleased = false;
                    AudioPlayer.PlaySound("cursor1");
                    // The cursor wraps within 0 to 3, the four main items; down from QUIT goes to
                    // NEW GAME.
                    mainMenueCursorPosition++;
                    if (mainMenueCursorPosition > 3)
                        mainMenueCursorPosition = 0;
                }
            }
            else
                keyDownReleased = true;

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (keyUpReleased)
                {
                    keyUpReleased = false;
                    AudioPlayer.PlaySound("cursor1");
                    // Up from NEW GAME wraps to QUIT at 3.
                    mainMenueCursorPosition--;
                    if (mainMenueCursorPosition < 0)
                        mainMenueCursorPosition = 3;
                }
            }
            else
                keyUpReleased = true;
        }

        /// <summary>
        /// Acts on the highlighted item; screen changes go through FadeToScreen and then set a
        /// state Update ignores, so no more input is taken here.
        /// </summary>
        private void DecideMainMenue()
        {
            if (mainMenueCursorPosition == 0)
            {
                AudioPlayer.PlaySound("decide1");
                // The difficulty menu always opens on EASY MODE.
                newGameMenueCursorPosition = 0;
                state = State.NewGameMenue;
            }
            else if (mainMenueCursorPosition == 1)
            {
                // With no save file, LOAD GAME only plays the error sound and the menu stays open.
                if (loadEnabled)
                {
                    AudioPlayer.PlaySound("decide1");
                    GameManager.Instance.FadeToScreen(new SaveLoadScreen(SaveLoadScreen.Mode.Load, SaveLoadScreen.ComeFromScreen.TitleScreen));
                    state = State.LoadFileMenue;
                }
                else
                    AudioPlayer.PlaySound("wrong_input");
            }
            else if (mainMenueCursorPosition == 2)
            {
                AudioPlayer.PlaySound("decide1");
                GameManager.Instance.FadeToScreen(new SettingsScreen(0));
                state = State.FadeToSettings;
            }
            else if (mainMenueCursorPosition == 3)
            {
                timeStep = 0;
                AudioPlayer.PlaySound("decide1");
                state = State.FadeToQuit;
            }
            else if (mainMenueCursorPosition == 4)
            {
                AudioPlayer.PlaySound("decide1");
                GameManager.Instance.FadeToScreen(new DebugScreen());
                state = State.FadeToDebug;
            }
        }

        /// <summary>
        /// Same edge-triggered key handling as the main menu, over five rows 0 to 4, where 4 is
        /// CANCEL.
        /// </summary>
        private void UpdateNewGameMenue(float deltaTime)
        {
            //let select
            if (InputManager.IsKeyDown_Action1())
            {
                if (keyAction1Released)
                {
                    keyAction1Released = false;
                    DecideNewGameMenue();
                    return;
                }
            }
            else
                keyAction1Released = true;

            if (InputManager.IsKeyDown_Start())
            {
                if (keyEnterReleased)
                {
                    keyEnterReleased = false;
                    DecideNewGameMenue();
                    return;
                }
            }
            else
                keyEnterReleased = true;

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (keyDownReleased)
                {
                    keyDownReleased = false;
                    AudioPlayer.PlaySound("cursor1");
                    newGameMenueCursorPosition++;
                    // Down from CANCEL wraps back to EASY MODE at 0.
                    if (newGameMenueCursorPosition > 4)
                        newGameMenueCursorPosition = 0;
                }
            }
            else
                keyDownReleased = true;

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (keyUpReleased)
                {
                    keyUpReleased = false;
                    AudioPlayer.PlaySound("cursor1");
                    newGameMenueCursorPosition--;
                    if (newGameMenueCursorPosition < 0)
                        newGameMenueCursorPosition = 4;
                }
            }
            else
                keyUpReleased = true;
        }

        private void DecideNewGameMenue()
        {
            // Rows 0 to 3 start a game. A new GameData replaces the current one, and the row
            // index, parsed as a numeric string, becomes the DifficultyMode with that underlying
            // value; row 1 gives the member with value 1, so the row order must match the enum's
            // values.
            if (newGameMenueCursorPosition < 4)
            {
                GameManager.Instance.Gamedata = new GameData();
                GameManager.Instance.Gamedata.Difficulty = (GameData.DifficultyMode) Enum.Parse(typeof(GameData.DifficultyMode), newGameMenueCursorPosition.ToString());
                AudioPlayer.PlaySound("decide1");
                state = State.FadeToNewGame;
                GameManager.Instance.FadeToScreen(new StageSelectScreen());
            }
            else
            {
                // CANCEL returns to the main menu with its cursor unchanged, still on NEW GAME.
                AudioPlayer.PlaySound("decide1");
                state = State.MainMenue;
            }
        }
    }
}
