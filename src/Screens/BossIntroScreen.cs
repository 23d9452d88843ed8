/*
 * Plays a boss intro sequence over a star field. After a short pause a horizontal tunnel opens
 * across the middle of the screen, the chosen boss is spawned and drops in, and its name slides
 * in. The screen then fades to that boss's stage map. The constructor builds the background and
 * the star objects, Initialize starts the music, and Update advances a State machine each frame
 * while Draw renders whatever the current state has created. The final step asks
 * Utils.GetStageStartData for the map, start tile and music before it builds the MapScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GameObjects.Bosses;
using QuariNia.GuiObjects;

namespace QuariNia.Screens
{
	public class BossIntroScreen : GameScreenBase
    {
        /// <summary>
        /// Steps of the intro in the order Update moves through them. BossNameTextSlide has no
        /// Update branch and is left only through the TextSlideFinished callback. Done has no
        /// branch either, so the sequence stops there.
        /// </summary>
        public enum State
        {
            Wait,
            TunnelAppear,
            BossFallDown,
            BossPose,
            BossNameTextSlide,
            Wait2,
            Done
        }

        /// <summary>
        /// Chooses both the boss shown here and, through Utils.GetStageStartData, the stage that
        /// loads afterwards.
        /// </summary>
        public enum Boss
        {
            ThunderHeadroid,
            GarbageHeadroid,
            FlameHeadroid,
            DarkHeadroid,
            AcidHeadroid,
            FreezeHeadroid,
            BrickHeadroid,
            PlasmaHeadroid,
            LEAK1,
            LEAK2,
            LEAK3
        }

        /// <summary>
        /// Starts as Wait, because Wait is the enum's default value.
        /// </summary>
        State state;
        Boss boss;
        Texture2D texture;

        /// <summary>
        /// Null until the tunnel has fully opened, so Draw and Update check it before use.
        /// </summary>
        BossBase bossObject;
        GameObjectManager manager;

        /// <summary>
        /// Seconds accumulated in Wait, BossPose and Wait2. It is cleared only when Wait ends, so
        /// Wait2 starts at about 1 and reaches its 2.6 threshold roughly 1.6 seconds later.
        /// </summary>
        float timeStep;
        /// <summary>
        /// Default height, kept unless SpawnBoss assigns a taller value for the chosen boss.
        /// </summary>
        float bossHeight = 24;

        /// <summary>
        /// Growth of the tunnel in pixels per second. At 120 it reaches its full 64-pixel height in
        /// about 0.53 seconds.
        /// </summary>
        const float TUNNEL_APPEAR_SPEED = 120;
        /// <summary>
        /// Height of the tunnel's middle band in pixels, rising from 0 and clamped at 64.
        /// </summary>
        float tunnelHeight;

        /// <summary>
        /// Null until ShowBossNameText creates it after the pose.
        /// </summary>
        QuariNia.GuiObjects.TextSlide text;

        public BossIntroScreen(Boss boss)
        {
            this.boss = boss;
            manager = new GameObjectManager();
            // A single sheet supplies the background, the tunnel pieces and the star frames, each
            // drawn through its own source rectangle.
            texture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\boss_intro_screen");

            MakeStars();
        }

        private void MakeStars()
        {
            #region sprite creation
            // Each star size is one 16x16 frame from column 16 of the intro sheet, at rows 0, 16,
            // 32 and 48.
            Sprite smallStar = new Sprite(@"Sprites\boss_intro_screen", 16, 16);
            smallStar.AddFrame(new Point(16, 0), 0.1f);

            Sprite mediumStar = new Sprite(@"Sprites\boss_intro_screen", 16, 16);
            mediumStar.AddFrame(new Point(16, 16), 0.1f);

            Sprite largeStar = new Sprite(@"Sprites\boss_intro_screen", 16, 16);
            largeStar.AddFrame(new Point(16, 32), 0.1f);

            Sprite massiveStar = new Sprite(@"Sprites\boss_intro_screen", 16, 16);
            massiveStar.AddFrame(new Point(16, 48), 0.1f);
            #endregion

            #region add stars
            // Places one star per cell of a 6x6 grid of 32-pixel cells. Each star lands somewhere
            // in a 32-pixel window shifted 8 pixels up and left of its cell, so stars can straddle
            // cell edges; cell (1,2), for example, allows x 24..56 and y 56..88.
            for (int gridX = 0; gridX < 6; gridX++)
            {
                for (int gridY = 0; gridY < 6; gridY++)
                {
                    Vector2 pos = RandomUtils.GetVector2(gridX * 32 - 8, gridX * 32 + 24, gridY * 32 - 8, gridY * 32 + 24);
                    // Next(4) returns 0 to 3, so 0 and 1 both select the small star (half of all
                    // stars), while 2 and 3 select medium and large.
                    int size = RandomUtils.RNG.Next(4);

                    if (size <= 1)
                    {
                        GetWeaponScreen.BGStar star = new GetWeaponScreen.BGStar(pos, smallStar.Copy);
                        manager.AddGameObject(star);
                    }
                    else if (size <= 2)
                    {
                        GetWeaponScreen.BGStar star = new GetWeaponScreen.BGStar(pos, mediumStar.Copy);
                        manager.AddGameObject(star);
                    }
                    else if (size <= 3)
                    {
                        GetWeaponScreen.BGStar star = new GetWeaponScreen.BGStar(pos, largeStar.Copy);
                        manager.AddGameObject(star);
                    }
                    else
                    {
                        GetWeaponScreen.BGStar star = new GetWeaponScreen.BGStar(pos, massiveStar.Copy);
                        manager.AddGameObject(star);
                    }
                }
            }
            #endregion

        }

        public override void Initialize()
        {
            // Kept out of the constructor, so the music starts when the screen is initialized
            // rather than when it is built.
            AudioPlayer.PlayMusic("boss_intro", false);
        }

        /// <summary>
        /// Creates the boss matching the enum value at a fixed spawn point and, for most bosses,
        /// sets a taller bossHeight. AcidHeadroid starts higher (y 58) and has height 60.
        /// AffectedByGravity is set after Initialize, so it overrides any value Initialize assigns.
        /// </summary>
        private void SpawnBoss()
        {
            if (boss == BossIntroScreen.Boss.ThunderHeadroid)
            {
                bossObject = new ThunderHeadroid(new Vector2(80, 76), true);
            }
            else if (boss == BossIntroScreen.Boss.GarbageHeadroid)
            {
                bossObject = new GarbageHeadroid(new Vector2(86, 76), true);
            }
            else if (boss == BossIntroScreen.Boss.AcidHeadroid)
            {
                bossObject = new AcidHeadroid(new Vector2(76, 58), true);
                bossHeight = 60;
            }
            else if (boss == BossIntroScreen.Boss.DarkHeadroid)
            {
                bossObject = new DarkHeadroid(new Vector2(76, 74), true);
                bossHeight = 40;
            }
            else if (boss == BossIntroScreen.Boss.BrickHeadroid)
            {
                bossObject = new BrickHeadroid(new Vector2(76, 74), true);
                bossHeight = 40;
            }
            else if (boss == BossIntroScreen.Boss.FlameHeadroid)
            {
                bossObject = new FlameHeadroid(new Vector2(76, 74), true);
                bossHeight = 40;
            }
            else if (boss == BossIntroScreen.Boss.FreezeHeadroid)
            {
                bossObject = new FreezeHeadroid(new Vector2(76, 74), true);
                bossHeight = 40;
            }
            else if (boss == BossIntroScreen.Boss.PlasmaHeadroid)
            {
                bossObject = new PlasmaHeadroid(new Vector2(76, 74), true);
                bossHeight = 40;
            }

            bossObject.Initialize();
            bossObject.AffectedByGravity = false;
        }

        /// <summary>
        /// Draws back to front: stretched background, stars, tunnel, boss, then name text. The
        /// tunnel band starts at 88 - tunnelHeight/2 and is tunnelHeight + 2 tall, with 16-pixel
        /// edge strips above and below it. At full height 64 the band covers rows 56-121, the top
        /// strip rows 41-56 and the bottom strip rows 119-134.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Background (nebula)
            spriteBatch.Draw(texture,
                new Rectangle(0, 0, 192, 176),
                new Rectangle(1, 1, 14, 14),
                Color.White);

            manager.Draw(spriteBatch);

            //Vertical part of tunnel
            spriteBatch.Draw(texture,
                new Rectangle(0, (int)(88 - tunnelHeight / 2), 192, (int)tunnelHeight + 2),
                new Rectangle(32, 0, 16, 64),
                Color.White);

            //Top-line of tunnel
            spriteBatch.Draw(texture,
                new Rectangle(0, (int)(88 - tunnelHeight / 2) - 15, 192, 16),
                new Rectangle(0, 48, 16, 16),
                Color.White);

            //Bottom-line of tunnel
            spriteBatch.Draw(texture,
                new Rectangle(0, (int)(88 + tunnelHeight / 2) - 1, 192, 16),
                new Rectangle(0, 48, 16, 16),
                Color.White);

            if (bossObject != null)
                bossObject.Draw(spriteBatch);

            if (text != null)
                text.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            // Objects are updated before the state machine runs, so a boss spawned this frame gets
            // its first update on the next frame.
            manager.Update(deltaTime);

            if (text != null)
                text.Update(deltaTime);

            if (bossObject != null)
                bossObject.Update(deltaTime);

            if (state == State.Wait)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.8f)
                {
                    timeStep = 0;
                    state = State.TunnelAppear;
                }
            }
            else if (state == State.TunnelAppear)
            {
                // Grows with elapsed time, so the opening speed does not depend on frame rate.
                tunnelHeight += deltaTime * TUNNEL_APPEAR_SPEED;

                if (tunnelHeight >= 64)
                {
                    // Clamped to exactly 64 so the last frame's overshoot never reaches Draw.
                    tunnelHeight = 64;

                    state = State.BossFallDown;

                    // Runs once, on the frame the tunnel finishes opening.
                    SpawnBoss();
                }
            }
            else if (state == State.BossFallDown)
            {
                if (bossObject != null)
                {
                    // Waits until the boss's moved hitbox bottom reaches y 96. The boss's own
                    // Update moves it, and nothing in this screen repositions it.
                    if (bossObject.MovedHitBox.Bottom >= 96)
                    {
                        state = State.BossPose;
                    }
                }
            }
            else if (state == State.BossPose)
            {
                timeStep += deltaTime;
                if (timeStep >= 1)
                {
                    // The text is created here, and its finish callback later switches the state
                    // to Wait2.
                    ShowBossNameText();

                    state = State.BossNameTextSlide;
                }
            }
            else if (state == State.Wait2)
            {
                timeStep += deltaTime;
                if (timeStep >= 2.6f)
                {
                    // Done is set before the load, so LoadLevelScreen runs only once even if
                    // Update keeps being called during the fade.
                    state = State.Done;
                    LoadLevelScreen();
                }
            }
        }

        private void LoadLevelScreen()
        {
            // Placeholders only; the out parameters overwrite both.
            string mapFile = "";
            string music = "";
            Point startPoint;

            Utils.GetStageStartData(boss, out mapFile, out startPoint, out music);

            // The start point is stored on GameManager before the MapScreen is constructed.
            GameManager.Instance.SetLevelStartPoint(mapFile, startPoint);

            MapScreen screen = new MapScreen(mapFile, music);
            GameManager.Instance.FadeToScreen(screen);
        }

        private void ShowBossNameText()
        {
            string name = "";

            if (boss == Boss.GarbageHeadroid)
            {
                name = "GARBAGE HEADROID";
            }
            else if (boss == Boss.AcidHeadroid)
            {
                name = "ACID HEADROID";
            }
            else if (boss == Boss.DarkHeadroid)
            {
                name = "DARK HEADROID";
            }
            else if (boss == Boss.BrickHeadroid)
            {
                name = "BRICK HEADROID";
            }
            else if (boss == Boss.ThunderHeadroid)
            {
                name = "THUNDER HEADROID";
            }
            else if (boss == Boss.FlameHeadroid)
            {
                name = "FLAME HEADROID";
            }
            else if (boss == Boss.FreezeHeadroid)
            {
                name = "FREEZE HEADROID";
            }
            else if (boss == Boss.PlasmaHeadroid)
            {
                name = "PLASMA HEADROID";
            }

            // Centres the name assuming 8.5 pixels per character. For "ACID HEADROID" (13
            // characters), x is half the virtual width minus 55.25. TextSlideFinished is passed as
            // the callback that moves the state on.
            text = new TextSlide(new Vector2(GameManager.VIRTUAL_SCREEN_WIDTH / 2 - 8.5f * name.Length / 2, 123),
                name,
                4.2f,
                Color.White,
                TextSlideFinished);
        }

        private void TextSlideFinished()
        {
            state = State.Wait2;
        }

        /// <summary>
        /// World and GUI drawing use the same plain scale, so the fixed 192x176 layout used in Draw
        /// is scaled by ScreenScale as a whole.
        /// </summary>
        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }
	}
}
