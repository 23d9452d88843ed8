/*
 * Runs the stage select screen as a state machine over a 3x3 grid of stage tiles plus a bottom row
 * of three menu entries. Each frame, Update advances the state field. In Selection it reads
 * edge-triggered input to move the cursor and calls DecideButton, which starts a screen flash,
 * opens a message box, or fades to another screen. The flash's callback FlashFinished starts the
 * door animation, then the player sprite flies up and the stage for the cursor cell is loaded.
 * Draw reads the same fields (state, cursor cell, door frame, box height) to decide what to
 * render, so both methods depend on the same set of states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using QuariNia.Screens;


namespace QuariNia.GuiObjects
{
    /// <summary>
    /// Display the stage select grid
    /// </summary>
    public class StageSelect : GameObjectBase
    {
        /// <summary>
        /// Loaded once in the constructor through the shared content manager; the face sheets are
        /// cut into 28x28 cells by source rectangles in Draw.
        /// </summary>
        Texture2D backTexture;
        Texture2D foreTexture;
        Texture2D cursorTexture;
        Texture2D hhbFaceTexture;
        Texture2D bossFaceTexture;
        Texture2D bossFaceTextureDefeated;
        Texture2D doorTexture;
        Texture2D guiTexture;
        Texture2D playerTexture;
        Texture2D questionTexture;
        Texture2D stageBrokenTexture;

        /// <summary>
        /// Cursor cell. X runs 0 to 2 and Y runs 0 to 3: rows 0 to 2 are the stage grid and row 3
        /// is the menu row (shop, save, title). Starting at (1,1) puts the cursor on the center
        /// tile.
        /// </summary>
        int cursorPositionX = 1;
        int cursorPositionY = 1;

        /// <summary>
        /// Blink alpha for the cursor, swept by Update between 0.2 and 1.0 at 2 units per second in
        /// the direction given by cursorAlphaDirection.
        /// </summary>
        float cursorAlpha = 1.0f;
        bool cursorAlphaDirection = false; // false = going down, true = going up

        /// <summary>
        /// Current step of the state machine; Update branches on it and Draw uses it to choose
        /// which layers to render.
        /// </summary>
        State state;
        
        /// <summary>
        /// Edge-trigger flags. Each is set true while its input is up and cleared when a press is
        /// consumed, so a held button acts once. They start false, so an input already held when
        /// the screen opens does nothing until it is released.
        /// </summary>
        bool downReleased;
        bool upReleased;
        bool rightReleased;
        bool leftReleased;
        bool actionButtonReleased;
        bool startButtonReleased;

        /// <summary>
        /// Caption at the top. UpdateText replaces it when the cursor moves, and the launch
        /// sequence replaces it with its own message; textPosition.X is recomputed each time to
        /// center the new text.
        /// </summary>
        string text = "STAGE SELECT";
        Color textColor = Color.White;
        Vector2 textPosition;
        /// <summary>
        /// Door animation frame, 0 to 4, which picks a 28-pixel-tall row of doorTexture.
        /// doorTimeStep accumulates seconds between frames and also times the pauses.
        /// </summary>
        int doorFrame;
        float doorTimeStep;
        /// <summary>
        /// Player sprite position and source rectangle. Both are set when the door starts opening
        /// and change during the fly-away.
        /// </summary>
        Vector2 playerPosition;
        Rectangle playerFrameRect;
        /// <summary>
        /// Fly-away timers. playerFrameStep toggles playerFrame every 0.1 seconds to swap between
        /// two sprite frames, and playerSoundStep replays the jetpack sound every 0.28 seconds.
        /// </summary>
        float playerFrameStep;
        float playerSoundStep;
        bool playerFrame;
        /// <summary>
        /// Height factor from 0 to 1 shared by the title question box and the full version message
        /// box; the box is drawn 58 times this value tall.
        /// </summary>
        float titleScreenQuestionStep;
        bool titleQuestionCursor; // true = yes, false = no
        /// <summary>
        /// Frame (0 to 2) and timer for the animated arrow beside YES or NO.
        /// </summary>
        int cursorFrame;
        float cursorStep;
        /// <summary>
        /// Animated overlay drawn over tiles that cannot be entered.
        /// </summary>
        Sprite sprStageClosed;
        float leakStep;
        int stagesBroken;

        public StageSelect()
            : base(Vector2.Zero)
        {
          
            // Load up textures
            backTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_bg");
            // Every texture comes from the "Sprites" content folder; Draw uses each one by the
            // field it is stored in.
            foreTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select2");
            cursorTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_cursor2");
            hhbFaceTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_hhb_face2");
            bossFaceTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_boss_faces2");
            bossFaceTextureDefeated = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_boss_faces_defeated2");
            doorTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_door2");
            guiTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\gui");
            playerTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\playerBot");
            questionTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\titlescreen_box");
            stageBrokenTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\stage_select_broken");

            // Fixed position for the initial caption; UpdateText recenters every later caption.
            this.textPosition = new Vector2(52.0f, 3.0f);
            
            state = State.Selection;

            // Closed-stage animation uses three 28x28 frames laid side by side on one sheet, each
            // shown for 0.1 seconds.
            sprStageClosed = new Sprite("Sprites\\stage_not_available", 28, 28);
            sprStageClosed.AddFrame(new Point(0, 0), 0.1f);
            sprStageClosed.AddFrame(new Point(28, 0), 0.1f);
            sprStageClosed.AddFrame(new Point(56, 0), 0.1f);
        }

        // Draw the current screen of game play
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Layers are drawn back to front: background, frame, stage tiles, center face, cursor,
            // caption, player, door, then any message box. Each later draw covers the earlier
            // ones.
            spriteBatch.Draw(backTexture, Vector2.Zero, Color.White);
            spriteBatch.Draw(foreTexture, Vector2.Zero, Color.White);

            //Check for broken Boss stages.
            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(19.0f, 29.0f), new Rectangle(0, 0, 28, 28), Color.Gray * 0.5f);
            // Tiles sit on a 63-pixel column pitch and a 45-pixel row pitch (x 19, 82, 145; y 29,
            // 74, 119). Each source cell is taken from the face sheet at the same column and row.
            // Multiplying a Color by 0.5 scales all four channels, so these faces are drawn dimmed
            // and half transparent.
            sprStageClosed.Draw(spriteBatch, new Vector2(19.0f, 29.0f));

            // Only the top-middle tile changes with saved progress. It shows a full-color face
            // until that boss is marked down and the dimmed face afterwards, and it never gets the
            // closed overlay.
            if (GameManager.Instance.Gamedata.BossDown_GarbageHeadroid == false)
            {
                spriteBatch.Draw(bossFaceTexture, new Vector2(82.0f, 29.0f), new Rectangle(28, 0, 28, 28), Color.White);
            }
            else
            {
                spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(82.0f, 29.0f), new Rectangle(28, 0, 28, 28), Color.Gray * 0.5f);
            }

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(145.0f, 29.0f), new Rectangle(56, 0, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(145.0f, 29.0f));            

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(19.0f, 74.0f), new Rectangle(0, 28, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(19.0f, 74.0f));

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(145.0f, 74.0f), new Rectangle(56, 28, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(145.0f, 74.0f));

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(19.0f, 119.0f), new Rectangle(0, 56, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(19.0f, 119.0f));

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(82.0f, 119.0f), new Rectangle(28, 56, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(82.0f, 119.0f));

            spriteBatch.Draw(bossFaceTextureDefeated, new Vector2(145.0f, 119.0f), new Rectangle(56, 56, 28, 28), Color.Gray * 0.5f);
            sprStageClosed.Draw(spriteBatch, new Vector2(145.0f, 119.0f));
            
            // The center face shows in Selection, Flash and DoorClose, where the closing door is
            // drawn over it. From DoorWait onward it is left out, so the opening door reveals the
            // player instead.
            if(state == State.Selection || state == State.DoorClose || state == State.Flash || state == State.FadeToOtherScreen || state == State.LeakCutScene)
            {
                if (cursorPositionY <= 2)
                {
                    // The face's source cell mirrors the cursor cell; for example, cursor (2,0)
                    // takes the cell at (56,0). The menu row has no matching cell, so the center
                    // cell (28,28) is used there.
                    spriteBatch.Draw(hhbFaceTexture, new Vector2(82.0f, 74.0f), new Rectangle(cursorPositionX * 28, cursorPositionY * 28, 28, 28), Color.White);
                }
                else
                {
                    spriteBatch.Draw(hhbFaceTexture, new Vector2(82.0f, 74.0f), new Rectangle(28, 28, 28, 28), Color.White);
                }
            }

            if (cursorPositionY <= 2)
            {
                // The grid cursor follows the tile pitch. Cursor (2,1) draws at (12+126, 22+45) =
                // (138,67), which is 7 pixels up and left of its tile at (145,74).
                spriteBatch.Draw(cursorTexture, new Vector2(12 + cursorPositionX * 63, 22 + cursorPositionY * 45), Color.White * cursorAlpha);
            }
            else
            {
                // On the menu row a 20x20 marker is drawn instead, at x = 23 + 63X on a fixed y of
                // 156. For example, the title entry (X = 2) puts it at x 149.
                spriteBatch.Draw(guiTexture, new Vector2(23 + (cursorPositionX * 63), 156.0f), new Rectangle(64, 122, 20, 20), Color.White * cursorAlpha);
            }            

            // Draw top string
            spriteBatch.DrawString(GameManager.Instance.GameFont, text, textPosition, textColor);           

            // Draw player
            if(state == State.DoorOpen || state == State.HHBFlyAway)
            {
                // The player is drawn only from DoorOpen onward; its frame and position are set
                // when DoorWait ends.
                spriteBatch.Draw(playerTexture, playerPosition, playerFrameRect, Color.White);
            }

            // Draw door
            if(state == State.DoorOpen || state == State.DoorWait || state == State.DoorClose)
            {
                // doorFrame selects a 28-pixel-tall row of the door sheet, so frame 3 reads from y
                // 84.
                spriteBatch.Draw(doorTexture, new Vector2(82.0f, 74.0f), new Rectangle(0, doorFrame * 28, 28, 28), Color.White);
            }
            
            if (state == State.ShowTitleScreenQuestion || state == State.TitleScreenQuestion || state == State.HideTitleScreenQuestion)
            {
                // The box grows downward from the fixed top-left corner (6,50); with
                // titleScreenQuestionStep at 0.5 it is 29 pixels tall. Its text appears only once
                // the box is fully open.
                spriteBatch.Draw(questionTexture, new Rectangle(6, 50, 177, (int)(58 * this.titleScreenQuestionStep)), Color.White);

                if (state == State.TitleScreenQuestion)
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "GO BACK TO\n" + "TITLE SCREEN?", new Vector2(16.0f, 60.0f), Color.White);

                    spriteBatch.DrawString(GameManager.Instance.GameFont, "YES", new Vector2(26.0f, 88.0f), Color.White);
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "NO", new Vector2(76.0f, 88.0f), Color.White);

                    if (titleQuestionCursor == true)
                    {
                        // The arrow sits 11 pixels left of the chosen answer, and its source x
                        // steps through 40, 50 and 60 as cursorFrame cycles.
                        spriteBatch.Draw(guiTexture, new Vector2(15.0f, 86.0f), new Rectangle(40 + cursorFrame * 10, 50, 10, 10), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(guiTexture, new Vector2(65.0f, 86.0f), new Rectangle(40 + cursorFrame * 10, 50, 10, 10), Color.White);
                    }
                }
            }

            if (state == State.ShowFullVersionMessage || state == State.HideFullVersionMessage || state == State.FullVersionMessage)
            {
                // Uses the same box as the title question and the same titleScreenQuestionStep for
                // its opening and closing animation.
                spriteBatch.Draw(questionTexture, new Rectangle(6, 50, 177, (int)(58 * this.titleScreenQuestionStep)), Color.White);

                if (state == State.FullVersionMessage)
                {
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "THIS LEVEL WILL BE\n" + "AVAILABLE IN THE\n" + "FULL VERSION.", new Vector2(16.0f, 60.0f), Color.White);
                    spriteBatch.DrawString(GameManager.Instance.GameFont, "COMING SOON!", new Vector2(80.0f, 90.0f), Color.Orange);
                }
            }
        }

        // Update the logic based off on the game time that has passed
        public override void Update(float deltaTime)
        {
            // Ping-pong blink. With deltaTime 0.1 the alpha changes by 0.2 per frame, so going
            // from 1.0 down to the 0.2 floor takes 0.4 seconds before the direction flips.
            if (this.cursorAlphaDirection)
            {
                this.cursorAlpha += deltaTime * 2.0f;
                if(this.cursorAlpha >= 1.0f)
                {
                    this.cursorAlpha = 1.0f;
                    this.cursorAlphaDirection = false;
                }
            }
            else
            {
                this.cursorAlpha -= deltaTime * 2.0f;
                if (this.cursorAlpha <= 0.2f)
                {
                    this.cursorAlpha = 0.2f;
                    this.cursorAlphaDirection = true;
                }
            }

            // The closed-stage overlay animates in every state, so it keeps moving behind the
            // message boxes and during the launch.
            sprStageClosed.Update(deltaTime, 1.0f);
                        
            // Only Selection reads grid input. Every other state is a timed animation or its own
            // dialog, so the cursor cell stays fixed from the decision until the stage is
            // launched.
            if (state == State.Selection)
            {                
                // Action and Start both call DecideButton. Returning right afterwards keeps a
                // direction press in the same frame from moving the cursor once a choice has
                // changed the state.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (this.actionButtonReleased)
                    {
                        this.actionButtonReleased = false;
                        DecideButton();
                        return;
                    }
                }
                else
                {
                    this.actionButtonReleased = true;
                }

                if (InputManager.IsKeyDown_Start())
                {
                    if (this.startButtonReleased)
                    {
                        this.startButtonReleased = false;
                        DecideButton();
                        return;
                    }
                }
                else
                {
                    this.startButtonReleased = true;
                }

                // Each direction is edge-triggered on its own and clamped to the grid. cursorMoved
                // lets several moves in one frame play a single sound.
                bool cursorMoved = false;

                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (this.downReleased)
                    {
                        this.downReleased = false;
                        // Y may reach 3, the menu row, while X stays within 0 to 2 in every row.
                        if (cursorPositionY < 3)
                        {
                            cursorMoved = true;
                            cursorPositionY++;
                            UpdateText();                            
                        }
                    }
                }
                else
                {
                    this.downReleased = true;
                }

                if (InputManager.IsKeyDown_DirectionUp())
                {
                    if (this.upReleased)
                    {
                        this.upReleased = false;
                        if (cursorPositionY > 0)
                        {
                            cursorMoved = true;
                            cursorPositionY--;
                            UpdateText();
                        }
                    }
                }
                else
                {
                    this.upReleased = true;
                }

                if (InputManager.IsKeyDown_DirectionRight())
                {
                    if (this.rightReleased)
                    {
                        this.rightReleased = false;
                        if (cursorPositionX < 2)
                        {
                            cursorMoved = true;
                            cursorPositionX++;
                            UpdateText();
                        }
                    }
                }
                else
                {
                    this.rightReleased = true;
                }

                if (InputManager.IsKeyDown_DirectionLeft())
                {
                    if (this.leftReleased)
                    {
                        this.leftReleased = false;
                        if (cursorPositionX > 0)
                        {
                            cursorMoved = true;
                            cursorPositionX--;
                            UpdateText();
                        }
                    }
                }
                else
                {
                    this.leftReleased = true;
                }

                // Some sound stuff
                if (cursorMoved)
                {
                    AudioPlayer.PlaySound("cursor2");
                }
            }
            else if (state == State.DoorClose)
            {
                // The door closes one frame every 0.15 seconds with a sound per frame, so four
                // frames take 0.6 seconds. The timer is reset before each frame step, so DoorWait
                // times its pause from zero.
                this.doorTimeStep += deltaTime;
                if(this.doorTimeStep >= 0.15f)
                {
                    this.doorTimeStep = 0.0f;
                    this.doorFrame++;
                    AudioPlayer.PlaySound("door");
                    if (this.doorFrame >= 4)
                    {                        
                        state = State.DoorWait;
                    }
                }
            }
            else if(state == State.DoorWait)
            {
                // After a 0.4 second pause the player is placed inside the door tile. The timer is
                // left above 0.15 here, so the first opening step happens on the next frame.
                this.doorTimeStep += deltaTime;
                if (this.doorTimeStep >= 0.4f)
                {
                    this.playerFrameRect = new Rectangle(0, 0, 16, 20);
                    this.playerPosition = new Vector2(88.0f, 80.0f);
                    state = State.DoorOpen;
                }
            }
            else if (state == State.DoorOpen)
            {
                // The door opens by counting doorFrame back down to 0 at the same 0.15 second
                // pace.
                this.doorTimeStep += deltaTime;
                if (this.doorTimeStep >= 0.15f)
                {
                    this.doorTimeStep = 0.0f;
                    this.doorFrame--;
                    AudioPlayer.PlaySound("door");
                    if (this.doorFrame <= 0)
                    {
                        // The launch caption is centered with the same rule as UpdateText. Its 11
                        // characters, including the leading space, give 88 / 2 = 44 pixels left of
                        // center.
                        this.text = " LET'S GO!!";
                        this.textPosition.X = GameManager.VIRTUAL_SCREEN_WIDTH / 2 - (text.Length * 8) / 2;
                        this.textColor = Color.SteelBlue;
                        state = State.HHBFlyAway;                        
                    }
                }
            }
            else if (state == State.HHBFlyAway)
            {
                // doorTimeStep continues from its last reset in DoorOpen, so the player idles for
                // 0.5 seconds before rising.
                this.doorTimeStep += deltaTime;
                if (this.doorTimeStep > 0.5f)
                {
                    // At 140 pixels per second, the climb from y 80 to the -100 cutoff takes about
                    // 1.3 seconds.
                    this.playerPosition.Y -= 140.0f * deltaTime;

                    // Frames
                    playerFrameStep += deltaTime;
                    if (playerFrameStep >= 0.1f)
                    {
                        playerFrameStep = 0.0f;
                        playerFrame = !playerFrame;
                        if (playerFrame)
                            playerFrameRect = new Rectangle(96, 20, 16, 20);
                        else
                            playerFrameRect = new Rectangle(80, 20, 16, 20);
                    }
                    playerSoundStep += deltaTime;
                    if (playerSoundStep >= 0.28f)
                    {
                        playerSoundStep = 0.0f;
                        AudioPlayer.PlaySound("jetpack");
                    }

                    if (this.playerPosition.Y <= -100.0f)
                    {
                        // Switching to Done stops every branch of Update, so the stage launch
                        // below runs once.
                        state = State.Done;
                        
                        // Jump to map screen.
                        BossIntroScreen.Boss boss = BossIntroScreen.Boss.AcidHeadroid;

                        string start_map = "";
                        string end_map = "";

                        Point playerStart;

                        bool showIntro = true;
                        // The cursor cell picks the boss. showIntro turns off when that boss is
                        // already recorded as down, so a cleared stage goes straight to the map;
                        // the center cell never shows the intro.
                        if (cursorPositionX == 0 && cursorPositionY == 0)
                        {
                            boss = BossIntroScreen.Boss.ThunderHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_ThunderHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 1 && cursorPositionY == 0)
                        {
                            boss = BossIntroScreen.Boss.GarbageHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_GarbageHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 2 && cursorPositionY == 0)
                        {
                            boss = BossIntroScreen.Boss.FlameHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_FlameHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 2 && cursorPositionY == 1)
                        {
                            boss = BossIntroScreen.Boss.AcidHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_AcidHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 0 && cursorPositionY == 1)
                        {
                            boss = BossIntroScreen.Boss.DarkHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_DarkHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 1 && cursorPositionY == 1)
                        {
                            boss = BossIntroScreen.Boss.LEAK3;
                            showIntro = false;
                        }
                        else if (cursorPositionX == 0 && cursorPositionY == 2)
                        {
                            boss = BossIntroScreen.Boss.FreezeHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_FreezeHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 1 && cursorPositionY == 2)
                        {
                            boss = BossIntroScreen.Boss.BrickHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_BrickHeadroid) showIntro = false;
                        }
                        else if (cursorPositionX == 2 && cursorPositionY == 2)
                        {
                            boss = BossIntroScreen.Boss.PlasmaHeadroid;
                            if (GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid) showIntro = false;
                        }
                        
                        // Fills the start map, the player start point and the end map for the
                        // chosen boss through out parameters.
                        Utils.GetStageStartData(boss, out start_map, out playerStart, out end_map);

                        // Setting the level starting info.
                        GameManager.Instance.CurrentStageMaster = boss;
                        // The stage master and the start point are stored on the game manager
                        // before the screen changes.
                        GameManager.Instance.SetLevelStartPoint(start_map, playerStart);

                        // Set all the player's current Weapons to the same power.
                        SetPlayerWeaponsReady();

                        // The map path uses start_map and end_map directly, while the intro path
                        // receives only the boss.
                        if (!showIntro)
                        {                                                        
                            MapScreen mapScreen = new MapScreen(start_map, end_map);
                            GameManager.Instance.FadeToScreen(mapScreen);
                        }
                        else
                        {
                            BossIntroScreen mapScreen = new BossIntroScreen(boss);
                            GameManager.Instance.FadeToScreen(mapScreen);
                        }
                    }
                }
            }
            else if (state == State.ShowTitleScreenQuestion)
            {
                // The box opens at 2.5 per second and reaches full height in 0.4 seconds. On
                // arrival both button flags are cleared, so the press that opened the box must be
                // released before it can answer.
                this.titleScreenQuestionStep += deltaTime * 2.5f;

                if (this.titleScreenQuestionStep >= 1.0f)
                {
                    this.actionButtonReleased = false;
                    this.startButtonReleased = false;
                    this.titleScreenQuestionStep = 1.0f;
                    state = State.TitleScreenQuestion;
                }
            }
            else if(state == State.TitleScreenQuestion)
            {
                // Arrow frames cycle 0, 1, 2 every 0.1 seconds while the question waits.
                this.cursorStep += deltaTime;
                if (this.cursorStep >= 0.1f)
                {
                    this.cursorStep = 0.0f;
                    this.cursorFrame++;
                    if (this.cursorFrame > 2)
                    {
                        this.cursorFrame = 0;
                    }
                }

                // Action and Start act the same way. NO closes the box; YES stops the music and
                // fades to the title screen. The return skips the left/right check for that frame.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (this.actionButtonReleased)
                    {
                        // Trigger
                        AudioPlayer.PlaySound("cursor2");
                        if (this.titleQuestionCursor == false)
                        {
                            state = State.HideTitleScreenQuestion;
                        }
                        else
                        {
                            state = State.FadeToOtherScreen;
                            AudioPlayer.StopMusic();
                            GameManager.Instance.FadeToScreen(new TitleScreen());
                        }
                        return;
                    }
                }
                else
                {
                    this.actionButtonReleased = true;
                }

                if (InputManager.IsKeyDown_Start())
                {
                    if (this.startButtonReleased)
                    {
                        // Trigger
                        AudioPlayer.PlaySound("cursor2");
                        if (this.titleQuestionCursor == false)
                        {
                            state = State.HideTitleScreenQuestion;
                        }
                        else
                        {
                            state = State.FadeToOtherScreen;
                            AudioPlayer.StopMusic();
                            GameManager.Instance.FadeToScreen(new TitleScreen());
                        }
                        return;
                    }
                }
                else
                {
                    this.startButtonReleased = true;
                }

                // Left and right are read as held rather than edge-triggered. Comparing with the
                // current value means only an actual change plays the sound, and left wins if both
                // are held.
                if (InputManager.IsKeyDown_DirectionLeft())
                {
                    if (this.titleQuestionCursor == false)
                    {
                        this.titleQuestionCursor = true;
                        AudioPlayer.PlaySound("cursor2");
                    }
                }
                else if (InputManager.IsKeyDown_DirectionRight())
                {
                    if (this.titleQuestionCursor == true)
                    {
                        this.titleQuestionCursor = false;
                        AudioPlayer.PlaySound("cursor2");
                    }
                }
            }
            
            else if(state == State.HideTitleScreenQuestion)
            {
                // The box closes faster than it opens (3.5 per second, about 0.29 seconds). The
                // button flags are then cleared before Selection, so the closing press cannot
                // reach DecideButton.
                this.titleScreenQuestionStep -= deltaTime * 3.5f;
                if (this.titleScreenQuestionStep <= 0.0f)
                {
                    this.titleScreenQuestionStep = 0.0f;
                    this.actionButtonReleased = false;
                    this.startButtonReleased = false;
                    state = State.Selection;
                }
            }

            else if (state == State.ShowFullVersionMessage)
            {
                // Opens the message box exactly as the title question does, clearing the button
                // flags on arrival for the same reason.
                this.titleScreenQuestionStep += deltaTime * 2.5f;

                if (this.titleScreenQuestionStep >= 1.0f)
                {
                    this.actionButtonReleased = false;
                    this.startButtonReleased = false;
                    this.titleScreenQuestionStep = 1.0f;
                    state = State.FullVersionMessage;
                }
            }
            else if (state == State.FullVersionMessage)
            {                
                // Either button starts closing the message; no choice is offered.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (this.actionButtonReleased)
                    {
                        // Trigger
                        AudioPlayer.PlaySound("cursor2");
                        state = State.HideFullVersionMessage;
                        return;
                    }
                }
                else
                {
                    this.actionButtonReleased = true;
                }

                if (InputManager.IsKeyDown_Start())
                {
                    if (this.startButtonReleased)
                    {
                        // Trigger
                        AudioPlayer.PlaySound("cursor2");
                        state = State.HideFullVersionMessage;
                    }
                }
                else
                {
                    this.startButtonReleased = true;
                }                
            }
            else if (state == State.HideFullVersionMessage)
            {
                // Closes the message box and returns to Selection, with the flags cleared as when
                // the title question closes.
                this.titleScreenQuestionStep -= deltaTime * 3.5f;
                if (this.titleScreenQuestionStep <= 0.0f)
                {
                    this.titleScreenQuestionStep = 0.0f;
                    this.actionButtonReleased = false;
                    this.startButtonReleased = false;
                    state = State.Selection;
                }
            }
        }

        /// <summary>
        /// Acts on the cursor cell when Action or Start is pressed in Selection. The center tile
        /// does nothing. The top-middle stage starts a flash whose callback begins the door
        /// sequence, and every other stage opens the full version message. On the menu row, X
        /// chooses the shop, the save screen or the title question.
        /// </summary>
        private void DecideButton()
        {
            if (cursorPositionX == 1 && cursorPositionY == 1)
            {
                // Center tile: nothing to select.
            }
            else
            {
                if (cursorPositionY <= 2)
                {
                    // Stages

                    if (cursorPositionX == 1 && cursorPositionY == 0)
                    {
                        // The flash is added to the stage select screen's object manager, which
                        // runs it, with FlashFinished passed as a callback. Update has no Flash
                        // branch, so the state stays idle until that callback fires.
                        ScreenFlash startTransition = new ScreenFlash(0.2f, 0.8f, 5.0f, 0.02f, Color.White, FlashFinished, null);
                        GameManager.Instance.CurrentStageSelectScreen.GUIObjectManager.AddGameObject(startTransition);
                        AudioPlayer.PlaySound("decide1");
                        state = State.Flash;
                    }
                    else
                    {
                        AudioPlayer.PlaySound("decide1");
                        state = State.ShowFullVersionMessage;
                    }
                }
                else
                {
                    if (cursorPositionX == 0)
                    {
                        AudioPlayer.PlaySound("decide1");
                        // Shop
                        state = State.FadeToOtherScreen;
                        // FadeToOtherScreen matches no Update branch, so input stops while the
                        // game manager fades to the new screen.
                        GameManager.Instance.FadeToScreen(new ShopScreen());
                    }
                    else if (cursorPositionX == 1)
                    {
                        AudioPlayer.PlaySound("decide1");
                        // Save screen
                        state = State.FadeToOtherScreen;
                        GameManager.Instance.FadeToScreen(new SaveLoadScreen(SaveLoadScreen.Mode.Save, SaveLoadScreen.ComeFromScreen.StageSelectScreen));
                    }
                    else if (cursorPositionX == 2)
                    {
                        AudioPlayer.PlaySound("decide1");
                        // Title Screen
                        this.titleScreenQuestionStep = 0.0f;
                        state = State.ShowTitleScreenQuestion;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the caption for the cursor cell, with X choosing the column and Y the row; row 3
        /// names the menu entries and the center cell restores the screen title.
        /// </summary>
        private void UpdateText()
        {
            if (cursorPositionX == 0)
            {
                if (cursorPositionY == 0)
                {
                    text = "THUNDER HEADROID";
                }
                else if (cursorPositionY == 1)
                {
                    text = "DARK HEADROID";
                }
                else if (cursorPositionY == 2)
                {
                    text = "FREEZE HEADROID";
                }
                else if (cursorPositionY == 3)
                {
                    text = "BOLT SHOP";
                }
            }
            else if (cursorPositionX == 1)
            {
                if (cursorPositionY == 0)
                {
                    text = "GARBAGE HEADROID";
                }
                else if (cursorPositionY == 1)
                {
                    text = "STAGE SELECT";
                }
                else if (cursorPositionY == 2)
                {
                    text = "BRICK HEADROID";
                }
                else if (cursorPositionY == 3)
                {
                    text = "SAVE GAME";
                }
            }
            else if (cursorPositionX == 2)
            {
                if (cursorPositionY == 0)
                {
                    text = "FLAME HEADROID";
                }
                else if (cursorPositionY == 1)
                {
                    text = "ACID HEADROID";
                }
                else if (cursorPositionY == 2)
                {
                    text = "PLASMA HEADROID";
                }
                else if (cursorPositionY == 3)
                {
                    text = "TITLE SCREEN";
                }
            }

            // Centers the text at 8 pixels per character. "BOLT SHOP" has 9 characters, so it sits
            // 72 / 2 = 36 pixels left of the screen's middle.
            this.textPosition.X = GameManager.VIRTUAL_SCREEN_WIDTH / 2 - (text.Length * 8) / 2;
        }

        /// <summary>
        /// Sets all eight weapon values to 20 before each stage launch.
        /// </summary>
        private void SetPlayerWeaponsReady()
        {
            GameManager.Instance.Gamedata.PlayerWeapon_Acid = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Brick = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Dark = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Flame = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Freeze = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Garbage = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Plasma = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Thunder = 20;
        }

        /// <summary>
        /// The launch sequence walks Selection, Flash, DoorClose, DoorWait, DoorOpen, HHBFlyAway
        /// and Done in order. Each Show/Hide pair animates the message box around its waiting
        /// state, and FadeToOtherScreen parks the screen while the game manager fades.
        /// </summary>
        public enum State
        {
            Selection,
            Flash,
            DoorClose,
            DoorWait,
            DoorOpen,
            HHBFlyAway,
            ShowTitleScreenQuestion,
            TitleScreenQuestion,
            HideTitleScreenQuestion,
            LeakCutScene,
            FadeToOtherScreen,
            ShowFullVersionMessage,
            FullVersionMessage, // Wait for press key or button.
            HideFullVersionMessage,
            Done,
        }

        //WARNING: We're assuming we will only have one flash at a time.
        private void FlashFinished()
        {
            // Resets the door to frame 0 so DoorClose counts up from an open door.
            this.doorFrame = 0;
            state = State.DoorClose;
        }
    }
}
