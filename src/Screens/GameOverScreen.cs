/*
 * Runs the game-over sequence and its four-entry menu. The constructor refills lives and weapon
 * energy at once. Update then steps through a state machine: the red title fades in, a
 * three-second pause follows, the title and menu slide up together, and the screen waits for
 * input. Draw reads the same position, alpha and cursor fields that Update changes. Confirming an
 * entry calls Decide, which fades to the chosen screen and leaves the state at Decided, so Update
 * ignores all further input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class GameOverScreen : GameScreenBase
    {
        #region Enums
        /// <summary>
        /// Update moves through these states in declaration order. The constructor can skip
        /// directly to InMenue, and Decided ends the sequence because no Update branch handles it.
        /// </summary>
        public enum State
        {
            FadeInGameoverText,
            Wait1,
            SlideInMenue,
            InMenue,
            Decided
        }
        #endregion

        private State state = State.FadeInGameoverText;
        /// <summary>
        /// The title slides up from this start position, and the menu starts at Y 178 before rising
        /// to 88.
        /// </summary>
        private Vector2 gameOverTextPosition = new Vector2(56, 80);
        private float gameOverTextAlpha = 0f;
        private Vector2 menuePosition = new Vector2(48, 178);
        private float timeStep = 0;
        private int cursorPosition = 0;
        private Sprite sprCursor;
        /// <summary>
        /// Both release flags start false, so a direction key held when the menu opens does nothing
        /// until it is let go and pressed again.
        /// </summary>
        private bool keyDownReleased = false;
        private bool keyUpReleased = false;
        private BossIntroScreen.Boss retryStage;


        /// <summary>
        /// With slidedInAlready true, the fade and slide are skipped: the title and menu are placed
        /// at their end positions and the game-over music is not restarted.
        /// </summary>
        public GameOverScreen(BossIntroScreen.Boss retryStage, bool slidedInAlready = false)
        {
            this.retryStage = retryStage;
            sprCursor = new Sprite("Sprites\\titlescreen", 10, 10);
            sprCursor.AddFrame(new Point(0, 0), 0.1f);
            sprCursor.AddFrame(new Point(10, 0), 0.1f);
            sprCursor.AddFrame(new Point(20, 0), 0.1f);
            sprCursor.AddFrame(new Point(10, 0), 0.1f);

            // Sets lives to 2 and every weapon's energy to 20 as soon as the screen is built,
            // whichever menu entry is chosen later.
            GameManager.Instance.Gamedata.PlayerLives = 2;
            GameManager.Instance.Gamedata.PlayerWeapon_Acid = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Brick = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Dark = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Flame = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Freeze = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Garbage = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Plasma = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Thunder = 20;
            MapScreen.ResetRefights();

            if (!slidedInAlready)
            {
                AudioPlayer.PlayMusic("game_over", true);
                state = State.FadeInGameoverText;
            }
            else
            {
                menuePosition = new Vector2(48, 88);
                gameOverTextAlpha = 1f;
                this.gameOverTextPosition = new Vector2(56, 40);
                state = State.InMenue;
            }
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        /// <summary>
        /// The four entries are 12 pixels apart, starting at menuePosition. The cursor sits 12
        /// pixels to the left and 1 pixel higher, stepping 12 pixels per index: index 2 with the
        /// menu at Y 88 puts it at (36, 111).
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(GameManager.Instance.GameFont, "GAME OVER", gameOverTextPosition, Color.Red * gameOverTextAlpha);

            spriteBatch.DrawString(GameManager.Instance.GameFont, "RETRY STAGE", menuePosition, Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "SAVE GAME", new Vector2(menuePosition.X, menuePosition.Y + 12), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "STAGE SELECT", new Vector2(menuePosition.X, menuePosition.Y + 24), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "TITLE SCREEN", new Vector2(menuePosition.X, menuePosition.Y + 36), Color.White);
            
            sprCursor.Draw(spriteBatch, new Vector2(menuePosition.X - 12, menuePosition.Y - 1 + cursorPosition * 12), SpriteEffects.None);
        }

        public override void Update(float deltaTime)
        {
            // Only one state runs per frame. Each transition takes effect on the following Update.
            if (state == State.FadeInGameoverText)
            {
                if (gameOverTextAlpha < 1)
                {
                    // The alpha rises by deltaTime each frame, so it reaches full opacity after
                    // about one second. It is clamped to 1 on the frame that changes the state.
                    gameOverTextAlpha += deltaTime;                   
                }
                else
                {
                    gameOverTextAlpha = 1f;
                    state = State.Wait1;
                }
            }
            else if (state == State.Wait1)
            {
                timeStep += deltaTime;
                // The title stays still for just over three seconds of accumulated deltaTime
                // before the slide starts.
                if (timeStep > 3)
                {
                    timeStep = 0;
                    state = State.SlideInMenue;
                }
            }
            else if (state == State.SlideInMenue)
            {
                if (menuePosition.Y > 88)
                {
                    // The menu rises at 80 units per unit of deltaTime and the title at half that
                    // rate, so both keep moving while the menu is above 88. Moving the 90-unit
                    // distance from 178 takes about 1.125 seconds. Only the menu is snapped to its
                    // end value, so the title's final height depends on frame timing.
                    menuePosition.Y -= deltaTime * 5 * 16;
                    gameOverTextPosition.Y -= deltaTime * 2.5f * 16;
                }
                else
                {
                    menuePosition.Y = 88;
                    state = State.InMenue;
                }
                sprCursor.Update(deltaTime);
            }
            else if (state == State.InMenue)
            {
                // The cursor moves only on a press that follows a release. It wraps around: moving
                // down from 3 goes to 0, and moving up from 0 goes to 3.
                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (keyDownReleased)
                    {
                        keyDownReleased = false;
                        AudioPlayer.PlaySound("cursor1");
                        cursorPosition++;
                        if (cursorPosition > 3)
                            cursorPosition = 0;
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
                        AudioPlayer.PlaySound("cursor1");
                        cursorPosition--;
                        if (cursorPosition < 0)
                            cursorPosition = 3;
                    }
                }
                else
                {
                    keyUpReleased = true;
                }
                sprCursor.Update(deltaTime);

                // These keys are not edge-checked. Decide still runs only once, because it changes
                // the state away from InMenue.
                if (InputManager.IsKeyDown_Action1() || InputManager.IsKeyDown_Start())
                {
                    Decide();
                }
            }
        }

        /// <summary>
        /// The cursor index selects the destination: 0 retries the stored stage, 1 opens saving, 2
        /// opens stage select and 3 opens the title screen.
        /// </summary>
        private void Decide()
        {
            state = State.Decided;
            AudioPlayer.PlaySound("decide1");
            if (cursorPosition == 0)
            {
                //Retry Stage
                Point startPos;
                string startSceneSeriesNr;
                string detailsNr;
                // Looks up the scene series, start position and details value for the stage.
                // Registering that start point before building the MapScreen lets the retry begin
                // at the stage's start.
                Utils.GetStageStartData(retryStage, out startSceneSeriesNr, out startPos, out detailsNr);
                GameManager.Instance.SetLevelStartPoint(startSceneSeriesNr, startPos);
                GameManager.Instance.FadeToScreen(new MapScreen(startSceneSeriesNr, detailsNr));
            }
            else if(cursorPosition == 1)
            {
                GameManager.Instance.FadeToScreen(new SaveLoadScreen(SaveLoadScreen.Mode.Save, SaveLoadScreen.ComeFromScreen.GameOverScreen));
            }
            else if (cursorPosition == 2)
            {
                GameManager.Instance.FadeToScreen(new StageSelectScreen());
            }
            else if (cursorPosition == 3)
            {
                GameManager.Instance.FadeToScreen(new TitleScreen());
            }
        }
    }
}
