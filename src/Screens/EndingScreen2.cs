/*
 * Plays a scripted ending cutscene on a fixed scene drawn from one sprite sheet, with timers
 * advanced each frame in Update. After a short wait the screen drops a falling object. It lands,
 * shakes the ground, cracks open and frees a star creature. A hovering bot then arrests the star
 * while textboxes play, a player character lands, and the bot flies off before the game fades to
 * the credits. The nested object classes reach back to the screen through
 * GameManager.Instance.CurrentEndingScreen2 to spawn objects, start the shake or show textboxes,
 * so that reference must point at this screen. Textbox-finished callbacks and the capture ball's
 * hit callback move the bot's state machine forward.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using QuariNia.GuiObjects;

namespace QuariNia.Screens
{
    public class EndingScreen2 : GameScreenBase
    {
        /// <summary>
        /// Screen-level phases: Wait1 counts down to the drop, and LeakFallingOnGround is a resting
        /// state once the falling object exists, since Update only acts on Wait1.
        /// </summary>
        public enum State
        {
            Wait1,
            LeakFallingOnGround,
        }
        private State state;

        private GameObjectManager gameObjectManager;
        public GameObjectManager GameObjectManager
        {
            get
            {
                return gameObjectManager;
            }
        }

        /// <summary>
        /// Separate manager for overlay objects such as textboxes, so they are drawn in DrawGUI
        /// rather than with the scene.
        /// </summary>
        private GameObjectManager guiObjectManager;
        public GameObjectManager GUIObjectManager
        {
            get
            {
                return guiObjectManager;
            }
        }

        private Texture2D endingTexture;

        /// <summary>
        /// Shared by the Wait1 countdown and UpdateScreenShake. It is not reset when Wait1 ends, so
        /// it is still at least 1.4 when shaking starts, and the first shake offset is applied on
        /// the first shaking frame.
        /// </summary>
        private float timeStep;

        /// <summary>
        /// Horizontal offset added only to the ground and mountain layers; the background and stars
        /// stay fixed, so only the ground appears to shake.
        /// </summary>
        private Vector2 screenShake;
        private bool doScreenShake;
        /// <summary>
        /// Remaining shake steps; the parity picks the direction in UpdateScreenShake.
        /// </summary>
        private int shakes;

        public EndingScreen2()
        {
            // Loaded in the constructor rather than in Initialize, so the texture is ready before
            // the first Draw.
            endingTexture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\ending");

            gameObjectManager = new GameObjectManager();
            guiObjectManager = new GameObjectManager();
        }

        /// <summary>
        /// The world and GUI matrices apply the same uniform scale, so scene and textbox
        /// coordinates share one unscaled pixel space.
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
        /// The constructor leaves timeStep at its default of zero, so the 1.4 s countdown starts
        /// from this call.
        /// </summary>
        public override void Initialize()
        {
            state = State.Wait1;

            AudioPlayer.PlaySound("long_fall");
        }

        /// <summary>
        /// Restarts the shake with a new step count even if one is already running. Each step lasts
        /// about 0.04 s, so ScreenShake(8) runs for roughly a third of a second.
        /// </summary>
        public void ScreenShake(int shakes)
        {
            this.shakes = shakes;
            doScreenShake = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Black Background
            spriteBatch.Draw(endingTexture, new Rectangle(0, 0, 193, 177), new Rectangle(37, 1, 6, 6), Color.White);

            // Big Stars
            spriteBatch.Draw(endingTexture, new Vector2(20, 40), new Rectangle(36, 9, 32, 16), Color.White);
            // The same 32x16 source region is reused for every big star; only the destination
            // positions differ.
            spriteBatch.Draw(endingTexture, new Vector2(78, 90), new Rectangle(36, 9, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(37, 112), new Rectangle(36, 9, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(112, 55), new Rectangle(36, 9, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(130, 16), new Rectangle(36, 9, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(142, 100), new Rectangle(36, 9, 32, 16), Color.White);

            // Small Stars
            spriteBatch.Draw(endingTexture, new Vector2(4, 77), new Rectangle(68, 9, 16, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(130, 140), new Rectangle(68, 9, 16, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(66, 10), new Rectangle(68, 9, 16, 16), Color.White);

            // The shake offset is added from here on, so only the ground layers move.
            spriteBatch.Draw(endingTexture, new Vector2(0, 144) + screenShake, new Rectangle(16, 32, 32, 32), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(160, 144) + screenShake, new Rectangle(0, 32, 32, 32), Color.White);

            // Mountains
            spriteBatch.Draw(endingTexture, new Vector2(32, 160) + screenShake, new Rectangle(0, 32, 16, 16), Color.White);
            // This call uses a destination rectangle so the 16x16 ground tile is stretched to 96
            // pixels wide. Because of that the float shake offset has to be cast to int here,
            // while the neighbouring calls add it as a Vector2.
            spriteBatch.Draw(endingTexture, new Rectangle(48 + (int)screenShake.X, 160 + (int)screenShake.Y, 96, 16), new Rectangle(16, 32, 16, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(144, 160) + screenShake, new Rectangle(32, 32, 16, 16), Color.White);

            spriteBatch.Draw(endingTexture, new Vector2(0, 128) + screenShake, new Rectangle(49, 32, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(48, 144) + screenShake, new Rectangle(49, 32, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(96, 144) + screenShake, new Rectangle(49, 32, 32, 16), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(32, 112) + screenShake, new Rectangle(82, 32, 16, 48), Color.White);
            spriteBatch.Draw(endingTexture, new Vector2(144, 112) + screenShake, new Rectangle(82, 32, 16, 48), Color.White);

            // Game objects are drawn after the scenery, so the falling object, star, bot and ball
            // appear in front of the mountains.
            gameObjectManager.Draw(spriteBatch);
        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            guiObjectManager.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            // Both managers are updated before this screen's own timers. An object spawned below
            // is added after its manager's update for this frame has already run.
            base.Update(deltaTime);

            gameObjectManager.Update(deltaTime);
            gameObjectManager.LateUpdate(deltaTime);

            guiObjectManager.Update(deltaTime);
            guiObjectManager.LateUpdate(deltaTime);

            if (doScreenShake)
            {
                UpdateScreenShake(deltaTime);
            }

            // The drop happens once: leaving Wait1 stops this branch, and nothing later returns
            // the state to Wait1.
            if (state == State.Wait1)
            {
                timeStep += deltaTime;
                if (timeStep >= 1.4f)
                {
                    // The start Y of -31 equals the negative sprite height, so the 26x31 sprite
                    // begins just above the top edge.
                    LeakFalling leakFalling = new LeakFalling(new Vector2(96, -31));
                    gameObjectManager.AddGameObject(leakFalling);
                    state = State.LeakFallingOnGround;
                }
            }
        }

        /// <summary>
        /// Flips the offset between -1 and +1 every 0.04 s. For shakes = 8, the even count gives
        /// -1, then 7 gives +1, and so on. At shakes = 1 the offset is set to +1, the count drops
        /// to 0, and the offset is cleared in the same call, so that last +1 is never drawn.
        /// </summary>
        private void UpdateScreenShake(float deltaTime)
        {
            timeStep += deltaTime;
            if (timeStep >= 0.04f)
            {
                timeStep = 0;

                if (shakes % 2 == 0)
                {
                    screenShake = new Vector2(-1, 0);
                }
                else
                {
                    screenShake = new Vector2(1, 0);
                }
                shakes--;

                if (shakes <= 0)
                {
                    doScreenShake = false;
                    screenShake = new Vector2();
                }
            }
        }

        /// <summary>
        /// Falling object that spins as it drops until Y passes 130. It then replaces itself with
        /// the cracking-open object, plays the impact sound and triggers an 8-step screen shake.
        /// </summary>
        public class LeakFalling : GameObjectBase
        {
            private float rotation;
            public LeakFalling(Vector2 position) : base(position)
            {
                sprite = new Sprite(@"Sprites\ending", 26, 31);
                sprite.AddFrame(new Point(0, 0), 0.1f);

                // Downward movement value passed to the base class, which handles movement in its
                // Update.
                MovementY = 120;
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprite != null)
                {
                    // The origin (13, 15) is about the centre of the 26x31 frame, so the object
                    // spins around its middle and position refers to that centre.
                    sprite.Draw(spriteBatch, position, flipMode, 1f, rotation : rotation, origin : new Vector2(13, 15));
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Checked after base.Update has moved the object. Deleting it in the same step as
                // the spawn keeps only one of the two objects alive.
                if (Y > 130)
                {
                    rotation = 0;
                    MovementY = 0;
                    delete = true;

                    // Subtracting 13 undoes the centre origin used by this object's Draw. The
                    // cracking object is drawn without an origin, so its left edge then lines up
                    // with the falling sprite's centre minus half its width.
                    LeakBreakingOpen l = new LeakBreakingOpen(new Vector2(position.X - 13, position.Y));

                    GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(l);

                    AudioPlayer.PlaySound("leak_smack");
                    GameManager.Instance.CurrentEndingScreen2.ScreenShake(8);
                }
                else
                {
                    // Spins about 7 radians per second while falling; the rotation is reset to
                    // zero when it lands.
                    rotation += 7 * deltaTime;
                }
            }
        }

        /// <summary>
        /// Two-stage animation that chains through sprite finish callbacks: a short wait, then the
        /// crack-open sequence, and finally it spawns the star and two shell halves.
        /// </summary>
        public class LeakBreakingOpen : GameObjectBase
        {
            private Sprite sprShortWait, sprCrackOpen;

            public LeakBreakingOpen(Vector2 position) : base(position)
            {
                CreateSprites();
            }

            /// <summary>
            /// Each sequence's frames last 0.1 + 0.1 + 1 s, so each stage takes about 1.2 s before
            /// its finish action fires.
            /// </summary>
            private void CreateSprites()
            {
                sprShortWait = new Sprite(@"Sprites\ending", 26, 29);
                sprShortWait.AddFrame(new Point(0, 65), 0.1f);
                sprShortWait.AddFrame(new Point(27, 65), 0.1f);
                sprShortWait.AddFrame(new Point(54, 65), 1f);
                sprShortWait.SetActionOnFinished(StartCrackOpen);

                sprCrackOpen = new Sprite(@"Sprites\ending", 26, 29);
                sprCrackOpen.AddFrame(new Point(0, 95), 0.1f);
                sprCrackOpen.AddFrame(new Point(27, 95), 0.1f);
                sprCrackOpen.AddFrame(new Point(54, 95), 1f);
                sprCrackOpen.SetActionOnFinished(Cracked);

                sprite = sprShortWait;
            }

            /// <summary>
            /// Resets the second sequence before switching to it, so it starts from its first frame
            /// even if it was advanced before.
            /// </summary>
            private void StartCrackOpen()
            {
                sprCrackOpen.Reset();
                sprite = sprCrackOpen;
                AudioPlayer.PlaySound("crack_open");
            }

            /// <summary>
            /// The spawn offsets are relative to this object's top-left corner. The star goes
            /// roughly into the middle. Each shell is placed at X + 13, Y + 29, which equals its
            /// draw origin (13, 29), so an unrotated shell covers exactly this object's area and
            /// pivots at its bottom centre.
            /// </summary>
            private void Cracked()
            {
                delete = true;

                LeakStar leakStar = new LeakStar(new Vector2(position.X + 5, position.Y + 14));
                LeakShell leakShell1 = new LeakShell(new Vector2(position.X + 13, position.Y + 29), true);
                LeakShell leakShell2 = new LeakShell(new Vector2(position.X + 13, position.Y + 29), false);

                GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(leakStar);
                GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(leakShell1);
                GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(leakShell2);
            }
        }

        /// <summary>
        /// One half of the broken shell. It tips sideways around its bottom centre until it passes
        /// a 45-degree angle, then blinks and removes itself.
        /// </summary>
        public class LeakShell : GameObjectBase
        {
            bool left;

            private float rotation;

            private Vector2 origin = new Vector2(13, 29);

            private bool vanish;
            /// <summary>
            /// Six visibility toggles at 0.1 s each, so blinking lasts about 0.6 s. Because the
            /// count is even, the shell is visible again when it is deleted.
            /// </summary>
            private int blinks = 6;
            private float blinkStep;

            public LeakShell(Vector2 position, bool left) : base(position)
            {
                this.left = left;

                if (left)
                {
                    sprite = new Sprite(@"Sprites\ending", 26, 29);
                    sprite.AddFrame(new Point(81, 95), 0.1f);

                    // The left half drifts left and the right half drifts right, each at 10
                    // through the base movement.
                    MovementX = -10;
                }
                else
                {
                    sprite = new Sprite(@"Sprites\ending", 26, 29);
                    sprite.AddFrame(new Point(101, 65), 0.1f);

                    MovementX = 10;
                }
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprite != null && !invisible)
                {
                    sprite.Draw(spriteBatch, position, flipMode, 1f, rotation : rotation, origin : origin);
                }
            }

            public override void Update(float deltaTime)
            {
                if (!vanish)
                {
                    // base.Update runs only while tipping, so whatever the base update does,
                    // including any movement, stops once blinking begins.
                    base.Update(deltaTime);

                    if (left)
                    {
                        // Turning at 3 radians per second, it passes π/4 (about 0.785) after
                        // roughly 0.26 s. Overshoot past π/4 is left as is, because the check only
                        // switches to blinking.
                        if (rotation > -MathHelper.PiOver4)
                        {
                            rotation -= 3 * deltaTime;
                        }
                        else
                        {
                            vanish = true;
                        }
                    }
                    else
                    {
                        if (rotation < MathHelper.PiOver4)
                        {
                            rotation += 3 * deltaTime;
                        }
                        else
                        {
                            vanish = true;
                        }
                    }
                }
                else
                {
                    blinkStep += deltaTime;
                    if (blinkStep >= 0.1f)
                    {
                        blinkStep = 0;
                        invisible = !invisible;
                        blinks--;
                        if (blinks <= 0)
                        {
                            delete = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The freed star creature. A timed state machine has it lie still, flip upright, pause,
        /// look left and right, and walk. It then spawns the police bot and waits until the bot
        /// captures it, after which it follows the bot.
        /// </summary>
        public class LeakStar : GameObjectBase
        {
            public enum State
            {
                Lying,
                TurnAround,
                Wait,
                LookAround,
                Walk,
                /// <summary>
                /// NoticePolice has no branch in Update: the star only stands still until
                /// SetCaptured is called.
                /// </summary>
                NoticePolice,
            }
            private State state;

            private Sprite sprKnocked, sprStand, sprLook, sprWalk, sprCage;

            private float rotation;
            private float timeStep;
            private int looks;

            private bool captured;
            PoliceBot policeBot;

            /// <summary>
            /// Centre of the 16x16 frame, used as the rotation pivot in Draw.
            /// </summary>
            private Vector2 origin = new Vector2(8, 8);

            public LeakStar(Vector2 position) : base(position)
            {
                CreateSprites();
            }

            private void CreateSprites()
            {
                sprKnocked = new Sprite(@"Sprites\ending", 16, 16);
                sprKnocked.AddFrame(new Point(95, 0), 0.1f);

                sprStand = new Sprite(@"Sprites\ending", 16, 16);
                sprStand.AddFrame(new Point(112, 0), 0.1f);

                sprLook = new Sprite(@"Sprites\ending", 16, 16);
                sprLook.AddFrame(new Point(112, 16), 0.1f);

                sprWalk = new Sprite(@"Sprites\ending", 16, 16);
                sprWalk.AddFrame(new Point(112, 16), 0.1f);
                sprWalk.AddFrame(new Point(112, 32), 0.1f);

                // Drawn over the star only after capture, at 75% opacity.
                sprCage = new Sprite(@"Sprites\ending", 16, 16);
                sprCage.AddFrame(new Point(112, 95), 0.1f);
                sprCage.AddFrame(new Point(112, 111), 0.1f);

                sprite = sprKnocked;
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprite != null)
                {
                    // Adding the origin to the position puts the sprite's top-left at position
                    // when unrotated, while the flip in TurnAround turns around the sprite's
                    // centre.
                    sprite.Draw(spriteBatch, position + origin, flipMode, 1f, rotation: rotation, origin: origin);
                }
                if (captured)
                {
                    // The cage is drawn without an origin at the plain position, so it lines up
                    // with the unrotated star sprite.
                    sprCage.Draw(spriteBatch, position, SpriteEffects.None, alpha : 0.75f);
                }
            }

            /// <summary>
            /// Called by the bot's OnCaptured. Storing the bot switches Update to the follow
            /// branch, and the star shows its standing sprite from then on.
            /// </summary>
            public void SetCaptured(PoliceBot policeBot)
            {
                this.policeBot = policeBot;

                captured = true;
                sprite = sprStand;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (!captured)
                {
                    if (state == State.Lying)
                    {
                        timeStep += deltaTime;
                        // After 1 s of lying, the jump sound plays and the flip starts. timeStep
                        // is zeroed at each timed transition, so every phase measures from zero.
                        if (timeStep >= 1)
                        {
                            timeStep = 0;
                            AudioPlayer.PlaySound("leak_jump");
                            state = State.TurnAround;
                        }
                    }
                    else if (state == State.TurnAround)
                    {
                        // At 8 radians per second, reaching π takes about 0.39 s. The rotation is
                        // then reset to zero because the standing sprite replaces the flipped one.
                        rotation += deltaTime * 8;
                        if (rotation >= MathHelper.Pi)
                        {
                            sprite = sprStand;
                            rotation = 0;
                            state = State.Wait;
                        }
                    }
                    else if (state == State.Wait)
                    {
                        timeStep += deltaTime;
                        if (timeStep >= 1)
                        {
                            timeStep = 0;
                            state = State.LookAround;
                            sprite = sprLook;
                        }
                    }
                    else if (state == State.LookAround)
                    {
                        timeStep += deltaTime;
                        if (timeStep >= 0.8f)
                        {
                            timeStep = 0;
                            // Every 0.8 s the facing toggles. After five toggles (about 4 s) the
                            // star ends up flipped horizontally and starts walking right at 10.
                            if (flipMode == SpriteEffects.None)
                            {
                                flipMode = SpriteEffects.FlipHorizontally;
                            }
                            else
                            {
                                flipMode = SpriteEffects.None;
                            }
                            looks++;

                            if (looks >= 5)
                            {
                                state = State.Walk;
                                sprite = sprWalk;
                                MovementX = 10;
                            }
                        }
                    }
                    else if (state == State.Walk)
                    {
                        // Plays the step sound only when it is not already playing, so the sound
                        // repeats for the whole 2 s walk instead of restarting every frame.
                        AudioPlayer.PlaySoundWhenNotPlaying("leak_jump");

                        timeStep += deltaTime;
                        if (timeStep >= 2)
                        {
                            sprite = sprStand;
                            state = State.NoticePolice;

                            MovementX = 0;

                            // The bot starts off-screen to the left at X = -80 and receives this
                            // star as its capture target.
                            PoliceBot policeBot = new PoliceBot(new Vector2(-80, 108), this);
                            GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(policeBot);
                        }
                    }
                }
                else
                {
                    // Moves half the remaining distance toward a point 25 pixels below the bot
                    // each frame, including the bot's hover offset, so the star trails the bot and
                    // bobs with it. The step is per frame, not scaled by deltaTime.
                    position = Vector2.SmoothStep(position, new Vector2(policeBot.X, policeBot.Y + 25 + policeBot.VOff), 0.5f);
                }
            }
        }

        /// <summary>
        /// Scripted police bot. A state machine, moved forward partly by timers in Update and
        /// partly by textbox and capture-ball callbacks, flies it in, runs the arrest dialogue,
        /// fires the capture ball, and flies away. In the end it starts the credits.
        /// </summary>
        public class PoliceBot : GameObjectBase
        {
            public enum State
            {
                FlyIn,
                ShortWait,
                /// <summary>
                /// States named Textbox* and CapturedTextbox, together with WaitForCaptureBall and
                /// Done, have no branch in Update. The bot idles in them until a callback or, for
                /// Done, nothing moves it on.
                /// </summary>
                Textbox1,
                TB1Wait,
                Textbox2,
                Capture1,
                Capture2,
                WaitForCaptureBall,
                CapturedTextbox,
                TB3Wait,
                Textbox4,
                PoliceFlyAway1,
                HHBAppear,
                PoliceFlyAway2,
                FinalWait,
                Done,
                Textbox5,
            }
            private State state;

            private Sprite sprBody, sprHoverBoard;
            private LeakStar leakStarObject;

            private float timeStep;

            /// <summary>
            /// Oscillates between -1 and 1 at 3 units per second, so a full up-and-down cycle takes
            /// about 1.33 s.
            /// </summary>
            private float hoverStep;
            private bool hoverDirection = true;

            private float cStartX, cEndX;

            /// <summary>
            /// Vertical hover offset in pixels, from -2 to +2. The captured star reads it so it
            /// bobs in step with the bot's body.
            /// </summary>
            public float VOff
            {
                get
                {
                    return hoverStep * 2;
                }
            }

            public PoliceBot(Vector2 position, LeakStar leakStarObject) : base(position)
            {
                this.leakStarObject = leakStarObject;

                sprBody = new Sprite(@"Sprites\ending", 16, 20);
                sprBody.AddFrame(new Point(0, 132), 0.1f);
                sprBody.AddFrame(new Point(16, 132), 0.1f);
                sprBody.AddFrame(new Point(32, 132), 0.1f);
                sprBody.AddFrame(new Point(48, 132), 0.1f);
                sprBody.AddFrame(new Point(64, 132), 0.1f);
                sprBody.AddFrame(new Point(80, 132), 0.1f);

                sprHoverBoard = new Sprite(@"Sprites\ending", 20, 8);
                sprHoverBoard.AddFrame(new Point(96, 128), 0.1f);
                sprHoverBoard.AddFrame(new Point(96, 136), 0.1f);
                sprHoverBoard.AddFrame(new Point(96, 144), 0.1f);

                // Flies in from X = -80 at 100 per second and stops once X reaches 80 in the FlyIn
                // branch.
                MovementX = 100;
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprBody != null && sprHoverBoard != null)
                {
                    // The body and hoverboard share the same bob offset. The board is drawn 2
                    // pixels further left because it is 20 pixels wide against the 16-pixel body,
                    // and 19 pixels lower so it sits under the 20-pixel-tall body.
                    float f = hoverStep * 2;
                    sprBody.Draw(spriteBatch, new Vector2(position.X, position.Y + f), flipMode);
                    sprHoverBoard.Draw(spriteBatch, new Vector2(position.X - 2, position.Y + 19 + f), flipMode);
                }
            }

            public override void Update(float deltaTime)
            {
                // The hover and sprite animations below run in every state, so the bot keeps
                // bobbing and animating while it waits for textboxes.
                base.Update(deltaTime);

                if (hoverDirection)
                {
                    hoverStep += deltaTime * 3;
                    if (hoverStep >= 1)
                    {
                        hoverStep = 1;
                        hoverDirection = false;
                    }
                }
                else
                {
                    hoverStep -= deltaTime * 3;
                    if (hoverStep <= -1)
                    {
                        hoverStep = -1;
                        hoverDirection = true;
                    }
                }

                sprBody.Update(deltaTime, animationSpeed);
                sprHoverBoard.Update(deltaTime, animationSpeed);

                if (state == State.FlyIn)
                {
                    if (X >= 80)
                    {
                        MovementX = 0;
                        state = State.ShortWait;
                    }
                }
                else if (state == State.ShortWait)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 1)
                    {
                        timeStep = 0;

                        // The callback is passed to the textbox, which calls it when finished. The
                        // state is set to Textbox1 here, and that state has no branch, so the bot
                        // waits for the callback.
                        Textbox t = new Textbox(
                            "Suspicious\nstaroid sighted\nin district 4.\nAny reportings?\nOver.",
                            Textbox.Face.Officer,
                            Color.CornflowerBlue,
                            Textbox.BoxPosition.Upper,
                            Textbox1Finished
                            );

                        GameManager.Instance.CurrentEndingScreen2.GUIObjectManager.AddGameObject(t);

                        state = State.Textbox1;
                    }
                }
                else if (state == State.TB1Wait)
                {
                    timeStep += deltaTime;
                    // timeStep was zeroed before Textbox1 and does not advance in Textbox1, so
                    // this measures a 2 s pause after the first textbox closes.
                    if (timeStep >= 2)
                    {
                        Textbox t = new Textbox(
                            "Gotcha, 12-40.\nStarting cap-\nture routine.\nOver and out!",
                            Textbox.Face.Officer,
                            Color.CornflowerBlue,
                            Textbox.BoxPosition.Upper,
                            Textbox2Finished
                        );

                        GameManager.Instance.CurrentEndingScreen2.GUIObjectManager.AddGameObject(t);

                        state = State.Textbox2;
                    }
                }
                else if (state == State.Capture1)
                {
                    // Doubling the rate makes the slide last 0.5 s. Clamping to 1 before
                    // SmoothStep leaves the bot exactly on cEndX for the following state.
                    timeStep += deltaTime * 2;
                    if (timeStep >= 1)
                    {
                        timeStep = 1;
                        state = State.Capture2;
                    }

                    X = MathHelper.SmoothStep(cStartX, cEndX, timeStep);
                }
                else if (state == State.Capture2)
                {
                    // Runs for a single frame: the ball is spawned from just below the bot toward
                    // the star's position at that moment, and the state changes at once so only
                    // one ball is fired.
                    CaptureBall c = new CaptureBall(new Vector2(position.X, position.Y + 24), new Vector2(leakStarObject.X + 4, leakStarObject.Y), OnCaptured);
                    GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(c);

                    AudioPlayer.PlaySound("plasma_shot");

                    state = State.WaitForCaptureBall;
                }
                else if (state == State.TB3Wait)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 1)
                    {
                        Textbox t = new Textbox(
                            "Crap...",
                            Textbox.Face.LeakStar,
                            Color.Purple,
                            Textbox.BoxPosition.Upper,
                            Textbox4Finished
                        );
                        GameManager.Instance.CurrentEndingScreen2.GUIObjectManager.AddGameObject(t);

                        state = State.Textbox4;
                    }
                }
                else if (state == State.PoliceFlyAway1)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 1)
                    {
                        timeStep = 0;

                        // Stops the diagonal drift started in Textbox4Finished after 1 s of
                        // flight.
                        currentMovement = Vector2.Zero;

                        state = State.HHBAppear;
                    }
                }
                else if (state == State.HHBAppear)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 1.5f)
                    {
                        // This dialogue is shown with the officer face and blue colour, and ends
                        // in Textbox5Finished.
                        Textbox t = new Textbox(
                            "TelvoVel!\nIn the name of\nall headroids,\nI must\nthank you!#You brought\ndown L.E.A.K\nand restored\nthe peace\nto our city!#Thank you!",
                            Textbox.Face.Officer,
                            Color.CornflowerBlue,
                            Textbox.BoxPosition.Upper,
                            Textbox5Finished);
                        GameManager.Instance.CurrentEndingScreen2.GUIObjectManager.AddGameObject(t);

                        state = State.Textbox5;
                    }
                }
                else if (state == State.PoliceFlyAway2)
                {
                    // The speed grows by 4 per frame, not per second, until it passes -140.
                    // Starting from 0, it reaches exactly -140 after 35 frames.
                    if (MovementX > -140)
                    {
                        MovementX -= 4;
                    }

                    // X below -48 puts the bot off the left edge before the credits music starts.
                    if (X < -48)
                    {
                        timeStep = 0;
                        state = State.FinalWait;

                        AudioPlayer.PlayMusic("credits", true);
                    }
                }
                else if (state == State.FinalWait)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 2.5f)
                    {
                        // The state changes to Done in the same step, so the fade to the credits
                        // screen is requested only once.
                        GameManager.Instance.FadeToScreen(new CreditsScreen());
                        state = State.Done;
                    }
                }
            }

            private void Textbox1Finished()
            {
                state = State.TB1Wait;
            }

            private void Textbox2Finished()
            {
                // Captures the slide endpoints at the moment the second textbox closes. The target
                // is 4 pixels right of the star so the bot ends up centred above the 8-pixel-wide
                // ball's path.
                cStartX = position.X;
                cEndX = leakStarObject.X + 4;

                timeStep = 0;

                state = State.Capture1;
            }

            /// <summary>
            /// Invoked by the capture ball when it reaches the star. It attaches the star, then
            /// shows the arrest textbox, which leads to TB3Wait.
            /// </summary>
            private void OnCaptured()
            {
                leakStarObject.SetCaptured(this);

                Textbox t = new Textbox("12-40, subject\nwas arrested\nsuccessfully!\nOver and Out.", Textbox.Face.Officer, Color.CornflowerBlue, Textbox.BoxPosition.Upper, Textbox3Finished);
                GameManager.Instance.CurrentEndingScreen2.GUIObjectManager.AddGameObject(t);

                state = State.CapturedTextbox;
            }

            private void Textbox3Finished()
            {
                timeStep = 0;
                state = State.TB3Wait;
            }

            /// <summary>
            /// Faces the bot left and starts a drift up and to the left through the base movement
            /// vector. It also drops the player character in from above the screen.
            /// </summary>
            private void Textbox4Finished()
            {
                flipMode = SpriteEffects.FlipHorizontally;
                timeStep = 0;
                currentMovement = new Vector2(-20, -30);

                state = State.PoliceFlyAway1;

                TelvoVel telvoVel = new TelvoVel(new Vector2(64, -20));
                GameManager.Instance.CurrentEndingScreen2.GameObjectManager.AddGameObject(telvoVel);
            }

            private void Textbox5Finished()
            {
                state = State.PoliceFlyAway2;
            }
        }

        /// <summary>
        /// Player character that descends on its jetpack at a steady speed to Y = 80, then falls
        /// under the game's gravity until it lands at Y = 140.
        /// </summary>
        public class TelvoVel : GameObjectBase
        {
            public enum State
            {
                FlyingIn,
                Falling,
                Standing,
            }
            private State state;

            private Sprite sprJetPack, sprFalling, sprStand;

            public TelvoVel(Vector2 position) : base(position)
            {
                sprStand = new Sprite(@"Sprites\playerBot", 16, 20);
                sprStand.AddFrame(new Point(0, 0), 0.1f);

                sprJetPack = new Sprite(@"Sprites\playerBot", 16, 20);
                sprJetPack.AddFrame(new Point(80, 20), 0.1f);
                sprJetPack.AddFrame(new Point(96, 20), 0.1f);

                sprFalling = new Sprite(@"Sprites\playerBot", 16, 20);
                sprFalling.AddFrame(new Point(80, 0), 0.1f);

                sprite = sprJetPack;

                MovementY = 40;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.FlyingIn)
                {
                    AudioPlayer.PlaySoundWhenNotPlaying("jetpack");
                    // Once it passes Y = 80, the speed is zeroed so the fall starts from rest and
                    // gravity takes over.
                    if (Y > 80)
                    {
                        sprite = sprFalling;

                        state = State.Falling;

                        MovementY = 0;
                    }
                }
                else if (state == State.Falling)
                {
                    // Gravity is added once per frame, not scaled by deltaTime. Y is clamped to
                    // 140 on landing because the last frame can step past it.
                    MovementY += GameManager.Instance.GravityForce;
                    if (Y >= 140)
                    {
                        Y = 140;
                        MovementY = 0;
                        state = State.Standing;

                        AudioPlayer.PlaySound("landing");

                        sprite = sprStand;
                    }
                }
            }
        }

        /// <summary>
        /// Projectile that eases from its start to a fixed target over 1 s. On arrival it calls its
        /// callback, plays the hit sound and marks itself for deletion.
        /// </summary>
        public class CaptureBall : GameObjectBase
        {
            private Vector2 startPosition;
            private Vector2 targetPosition;

            private float moveStep;

            /// <summary>
            /// May be null; the hit is then only heard and the ball removed.
            /// </summary>
            private Action actionHitTarget;

            public CaptureBall(Vector2 position, Vector2 targetPosition, Action actionHitTarget) : base(position)
            {
                sprite = new Sprite(@"Sprites\ending", 8, 8);
                sprite.AddFrame(new Point(120, 128), 0.1f);
                sprite.AddFrame(new Point(120, 136), 0.1f);

                startPosition = position;
                this.targetPosition = targetPosition;

                this.actionHitTarget = actionHitTarget;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                moveStep += deltaTime;
                // The step is clamped to 1 so the final SmoothStep below puts the ball exactly on
                // the target on the frame it hits.
                if (moveStep >= 1)
                {
                    moveStep = 1;

                    if (actionHitTarget != null)
                    {
                        actionHitTarget();
                    }

                    AudioPlayer.PlaySound("armor_ring");

                    delete = true;
                }

                // Assigned after base.Update, so this eased path overrides any movement from the
                // base update. SmoothStep eases both ends; for example, at moveStep 0.5 the ball
                // is exactly halfway.
                position = Vector2.SmoothStep(startPosition, targetPosition, moveStep);
            }
        }
    }
}
