/*
 * Runs a boss fight in which the boss itself is never damaged directly; its health only drops as
 * the amoebas it releases are destroyed. The intro slides the pipe sprite 16 pixels left into
 * place, then fills the boss bar one point at a time while the boss drives the player's movement.
 * After that it spawns amoeba 0. Each destroyed amoeba calls back into the boss, which takes 5 of
 * its 20 health and spawns the next one, so the fourth kill starts the defeat sequence. While
 * amoebas fight, the boss drops torpedoes from alternating fixed points, and these come faster as
 * more amoebas have spawned.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GuiObjects;
using QuariNia.Screens;

namespace QuariNia.GameObjects.Bosses
{
    public class FortressBoss_Amoeba : EnemyBase
    {
        public enum IntroState { AppearPipe, FillEnergy, Done }
        public enum State { AmoebaFighting, GetDefeated }

        /// <summary>
        /// Starts at AppearPipe as the enum default, so every new boss plays the intro before
        /// Update reaches the fight logic.
        /// </summary>
        IntroState introState;

        Sprite sprPipe;

        /// <summary>
        /// Horizontal draw offset of the pipe, reduced to 0 during AppearPipe; at 6 pixels per
        /// second the slide takes about 2.7 seconds.
        /// </summary>
        float pipeOffset = 16;
        float barFillStep = 0;
        /// <summary>
        /// Counts amoebas spawned so far and doubles as the next amoeba's index (0 to 3), which
        /// selects its sprite column and speeds.
        /// </summary>
        int nrOfAmoeba = 0;
        State state;

        /// <summary>
        /// Seconds until the next torpedo; the first one comes 2 seconds into the fight, and later
        /// intervals come from 6 - nrOfAmoeba.
        /// </summary>
        float torpedoTimeStep = 2;
        bool leftTorpedo = true;


        /// <summary>
        /// Counts explosion pairs in the defeat sequence; it also shortens the gap between them and
        /// triggers the flash and deletion.
        /// </summary>
        int explodes = 0;
        float timeStep = 0;

        public FortressBoss_Amoeba(Vector2 position) : base(position)
        {
            // Matches the four amoeba kills at 5 damage each in AmoebaDefeated, and the bar fill
            // that stops once BossHealth exceeds 19.
            health = 20;
            // The boss body cannot be hurt; all damage reaches it through the AmoebaDefeated
            // callback.
            invulnerable = true;

            CreateSprites();
        }

        void CreateSprites()
        {
            sprPipe = new Sprite("Sprites\\boss_amoeba", 16, 32);
            sprPipe.AddFrame(new Point(128, 0), 0.1f);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // The early return keeps torpedoes and defeat logic from running until the bar has
            // finished filling.
            if (introState != IntroState.Done)
            {
                UpdateIntroState(deltaTime);
                return;
            }

            UpdateStates(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible)
            {
                // Only the pipe is drawn, shifted right by pipeOffset, so it appears to slide out
                // from the right.
                sprPipe.Draw(spriteBatch, new Vector2(X + pipeOffset, Y), SpriteEffects.None);
            }
        }

        void UpdateIntroState(float deltaTime)
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                // During the intro the boss advances only the player's movement each frame;
                // control is handed back by SetState once the bar is full.
                player.UpdateOnlyMovement(deltaTime);
            }

            if (introState == IntroState.AppearPipe)
            {
                if (pipeOffset > 0)
                {
                    pipeOffset -= deltaTime * 6f;
                }
                else
                {
                    pipeOffset = 0;

                    // The boss bar is created only when the pipe reaches its resting place, so the
                    // fill phase starts from the state this call sets.
                    GameManager.Instance.CurrentMapScreen.SetBossBar(new Point(0, 28));
                    introState = IntroState.FillEnergy;
                }
            }
            else if (introState == IntroState.FillEnergy)
            {
                barFillStep += deltaTime;
                // Adds one bar point every 0.07 seconds, so 20 points take about 1.4 seconds.
                if (barFillStep >= 0.07f)
                {
                    barFillStep = 0;
                    AudioPlayer.PlaySound("health");

                    GameManager.Instance.CurrentMapScreen.BossHealth += 1;
                    if (GameManager.Instance.CurrentMapScreen.BossHealth > 19)
                    {
                        if (player != null)
                        {
                            player.SetState(Player.State.Controllable);
                        }

                        introState = IntroState.Done;
                        // Entering the fight and spawning amoeba 0 happen in the same frame that
                        // control returns to the player.
                        state = State.AmoebaFighting;
                        StartSpawnAmoeba();
                    }
                }
            }
        }

        void StartSpawnAmoeba()
        {
            Amoeba amoeba = new Amoeba(new Vector2(X, Y), nrOfAmoeba, AmoebaDefeated);
            // Presumably puts the amoeba before other objects so it draws behind the pipe, which
            // is added later by the boss itself.
            amoeba.AddToStartOfObjects = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(amoeba);
            // Incremented after construction, so the first amoeba gets index 0 and the count
            // reaches 4 after the last spawn.
            nrOfAmoeba++;
        }

        void AmoebaDefeated()
        {
            // Health goes 20, 15, 10, 5, 0; the first three kills spawn amoebas 1 to 3, and the
            // fourth enters the defeat state.
            health -= 5;
            GameManager.Instance.CurrentMapScreen.BossHealth = health;

            if (health > 0)
            {
                StartSpawnAmoeba();
            }
            else
            {
                EnterDefeatState();
            }
        }

        void EnterDefeatState()
        {
            // Leaving AmoebaFighting stops torpedo spawns at once; torpedoes already launched keep
            // running.
            state = State.GetDefeated;

            Player player = Utils.GetPlayer();
            if (player != null)
            {
                player.SetState(Player.State.Cutscene);
                player.MovementX = 0;
                player.ResetMoveInput();
                player.Invisible = false;
            }

            AudioPlayer.StopMusic();
        }

        void UpdateStates(float deltaTime)
        {
            if (state == State.AmoebaFighting)
            {
                torpedoTimeStep -= deltaTime;
                if (torpedoTimeStep <= 0)
                {
                    // The count has already been incremented at the first spawn, so intervals run
                    // from 5 seconds with one amoeba down to 2 seconds with four.
                    torpedoTimeStep = 6f - nrOfAmoeba;

                    // The left drop point (X - 144) uses a flipped torpedo, which later
                    // accelerates right; the right point (X - 32) uses an unflipped one that
                    // accelerates left.
                    if (leftTorpedo)
                    {
                        Torpedo torpedo = new Torpedo(new Vector2(X - 144, Y - 80), SpriteEffects.FlipHorizontally);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(torpedo);
                        leftTorpedo = false;
                    }
                    else
                    {
                        Torpedo torpedo = new Torpedo(new Vector2(X - 32, Y - 80), SpriteEffects.None);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(torpedo);
                        leftTorpedo = true;
                    }
                }
            }
            else if (state == State.GetDefeated)
            {
                UpdateState_GetDefeated(deltaTime);
            }
        }

        float waitDefStep = 0;

        void UpdateState_GetDefeated(float deltaTime)
        {
            waitDefStep += deltaTime;
            // Waits 3 seconds after the last kill before any explosion starts.
            if (waitDefStep > 3f)
            {
                timeStep += deltaTime;
                // The gap shrinks as explodes rises: 0 gives 30/6*0.07 = 0.35 s, 13 gives about
                // 0.2 s, and 30 gives 0, so the last pair fires on the next frame.
                if (timeStep >= ((30 - explodes) / 6f) * 0.07f)
                {
                    timeStep = 0;

                    // Both explosions land at random points in a 176 by 160 area left of the boss
                    // position.
                    StandardExplode(RandomUtils.GetVector2(position.X - 176, position.X, position.Y - 80, position.Y + 80), false);
                    StandardExplode2(RandomUtils.GetVector2(position.X - 176, position.X, position.Y - 80, position.Y + 80), false);
                    explodes++;

                    // Checked after the increment, so the flash and clear cutscene start with the
                    // 13th pair while the explosions go on.
                    if (explodes == 13)
                    {
                        // Flash all
                        ScreenFlash flash = new ScreenFlash(0.0f, 1.0f, 0.4f, 1, Color.White, DefeatFlashDone, null);
                        GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(flash);

                        ClearFortressBossCutScene cutScene = new ClearFortressBossCutScene(new Vector2(), 9f, BossIntroScreen.Boss.LEAK3);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(cutScene);
                    }
                    // The boss is deleted after the 31st pair, when explodes becomes 31.
                    if (explodes > 30)
                    {
                        delete = true;
                    }
                }
            }

            // Runs every frame of the defeat state, including the 3-second wait, because the
            // player is held in the Cutscene state.
            Player player = Utils.GetPlayer();
            if (player != null)
            {
                player.UpdateOnlyMovement(deltaTime);
            }
        }

        /// <summary>
        /// Callback given to the ScreenFlash; the victory music starts only when the flash ends.
        /// </summary>
        void DefeatFlashDone()
        {
            AudioPlayer.PlayMusic("victory", false);
        }

        /// <summary>
        /// Starts inside the pipe and moves left 32 pixels while reflecting hits and ignoring
        /// solids. It then bounces around the arena at fixed speeds and reports its destruction to
        /// the owner through actionOnDefeat.
        /// </summary>
        public class Amoeba : EnemyBase
        {
            Sprite sprBubble;
            System.Action actionOnDefeat;

            /// <summary>
            /// Distance moved left so far; emerging at 12 pixels per second takes about 2.7
            /// seconds.
            /// </summary>
            float comeOutDistance = 0;

            bool moving = false;
            int amoebaNr;

            float speedX = 0;
            float speedY = 0;

            public Amoeba(Vector2 position, int nr, System.Action actionOnDefeat) : base(position)
            {
                amoebaNr = nr;
                this.actionOnDefeat = actionOnDefeat;

                // With difficulty cast to int, each difficulty step adds 2 health and 1 contact
                // damage.
                health = 10 + (int)GameManager.Instance.Gamedata.Difficulty * 2;
                iFramesNumber = 2;
                damage = 3 + (int)GameManager.Instance.Gamedata.Difficulty;

                hitBox = new Rectangle(4, 4, 24, 24);

                sprite = new Sprite("Sprites\\boss_amoeba", 32, 32);
                // The sprite column comes from the index, so amoeba n uses x = n * 32 with a
                // two-frame animation from rows 32 and 64.
                sprite.AddFrame(new Point(nr * 32, 32), 0.1f);
                sprite.AddFrame(new Point(nr * 32, 64), 0.1f);

                sprBubble = new Sprite("Sprites\\boss_amoeba", 32, 32);
                sprBubble.AddFrame(new Point(0, 0), 0.1f);
                sprBubble.AddFrame(new Point(32, 0), 0.1f);
                sprBubble.AddFrame(new Point(64, 0), 0.1f);
                sprBubble.AddFrame(new Point(96, 0), 0.1f);

                // Each index gets its own bounce speeds. The boss only creates indices 0 to 3; any
                // other index would keep both speeds at 0.
                if (amoebaNr == 0)
                {
                    speedX = 60;
                    speedY = 60;
                }
                else if (amoebaNr == 1)
                {
                    speedX = 80;
                    speedY = 80;
                }
                else if (amoebaNr == 2)
                {
                    speedX = 70;
                    speedY = 100;
                }
                else if (amoebaNr == 3)
                {
                    speedX = 120;
                    speedY = 80;
                }
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                base.Draw(spriteBatch);


                if (sprBubble != null)
                {
                    sprBubble.Draw(spriteBatch, position, SpriteEffects.None);
                }
            }

            public override void Update(float deltaTime)
            {
                // The bubble overlay keeps animating after the amoeba starts moving; only the
                // emerge movement stops.
                base.Update(deltaTime);

                if (!moving)
                {
                    if (comeOutDistance < 32)
                    {
                        float moveStep = deltaTime * 12f;

                        X -= moveStep;
                        comeOutDistance += moveStep;
                        if (comeOutDistance >= 32)
                        {
                            StartMovement();
                        }
                    }
                }

                if (sprBubble != null)
                {
                    sprBubble.Update(deltaTime, animationSpeed);
                }
            }

            public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
            {
                // While emerging, hits are sent back through GetReflected and return false, so the
                // amoeba cannot be hurt until it starts moving.
                if (!moving)
                {
                    if (hittingObject != null)
                    {
                        hittingObject.GetReflected();
                    }

                    return false;
                }

                return base.GetHitByPlayer(damage, weaponID, hittingObject);
            }

            void StartMovement()
            {
                // Solid collision is turned on only here, so the amoeba can slide out of the pipe
                // without hitting walls.
                applySolidCollision = true;

                // Amoebas 0 and 3 start heading down-left, and amoebas 1 and 2 start heading
                // up-left.
                if (amoebaNr == 0)
                {
                    currentMovement = new Vector2(-speedX, speedY);
                }
                else if (amoebaNr == 1)
                {
                    currentMovement = new Vector2(-speedX, -speedY);
                }
                else if (amoebaNr == 2)
                {
                    currentMovement = new Vector2(-speedX, -speedY);
                }
                else if (amoebaNr == 3)
                {
                    currentMovement = new Vector2(-speedX, speedY);
                }

                moving = true;
            }

            /// <summary>
            /// Landing, ceiling and wall hits only flip the sign of one axis, so the amoeba keeps
            /// bouncing at constant speed.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                currentMovement.Y = -speedY;
            }

            protected override void OnHitCeiling(Rectangle hitSolid)
            {
                currentMovement.Y = speedY;
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                // Picks the new horizontal direction from the side the wall is on, not by negating
                // the current speed, so an amoeba already moving away from the wall keeps going
                // the same way.
                if (hitSolid.Center.X < this.MovedHitBox.Center.X)
                {
                    currentMovement.X = speedX;
                }
                else
                {
                    currentMovement.X = -speedX;
                }
            }

            protected override void GetDestroyed()
            {
                delete = true;

                AudioPlayer.PlaySound("enemy_hit");
                // The defeat effect gets a copy of the sprite, so its animation runs on its own
                // after this amoeba is deleted.
                AmoebaDefeatObject sparkExplode = new AmoebaDefeatObject(position, sprite.Copy);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(sparkExplode);

                if (actionOnDefeat != null)
                {
                    // Called last, after this amoeba is marked deleted and its effect is added, so
                    // the boss sees the kill before it spawns the next amoeba.
                    actionOnDefeat();
                }
            }
        }

        /// <summary>
        /// Falls under water gravity with solid collision and sends small explosions every 0.1
        /// seconds from the top-left 16 by 16 area of its position.
        /// </summary>
        public class AmoebaDefeatObject : GameObjectBase
        {
            float timeStep = 0;
            float blinkStep = 0;
            int blinks;

            public AmoebaDefeatObject(Vector2 position, Sprite spr) : base(position)
            {
                sprite = spr;
                hitBox = new Rectangle(10, 10, 12, 12);

                applySolidCollision = true;
                affectedByGravity = true;
                affectedByWaterGravity = true;
                inWater = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                timeStep += deltaTime;
                if (timeStep >= .1f)
                {
                    timeStep = 0;

                    StandardExplode2(RandomUtils.GetVector2(position.X, position.X + 16, position.Y, position.Y + 16), false);
                }

                blinkStep += deltaTime;
                // Each toggle comes sooner: the first after 0.5 s and the tenth after 0.302 s,
                // about 4 seconds in all; the object is deleted on the tenth toggle.
                if (blinkStep >= (.5f - (blinks * 0.022f)))
                {
                    blinkStep = 0;
                    blinks++;

                    invisible = !invisible;

                    if (blinks >= 10)
                    {
                        delete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sinks under water gravity until it reaches the player's height. It then turns into a
        /// level, homing projectile that speeds up horizontally and is destroyed when it hits a
        /// wall.
        /// </summary>
        public class Torpedo : EnemyBase
        {
            bool fallingDown = true;

            public Torpedo(Vector2 position, SpriteEffects flipMode) : base(position)
            {
                health = 3 + (int)GameManager.Instance.Gamedata.Difficulty;
                iFramesNumber = 2;
                damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;

                sprite = new Sprite("Sprites\\boss_amoeba", 16, 16);
                sprite.AddFrame(new Point(128, 32), 0.1f);

                this.flipMode = flipMode;
                // The hitbox is moved 4 pixels by the flip, so it covers the same body of the
                // 16-pixel sprite in either direction.
                if (flipMode == SpriteEffects.None)
                {
                    hitBox = new Rectangle(0, 3, 12, 10);
                }
                else
                {
                    hitBox = new Rectangle(4, 3, 12, 10);
                }

                affectedByGravity = true;
                affectedByWaterGravity = true;
                inWater = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (fallingDown)
                {
                    Player player = Utils.GetPlayer();
                    if (player != null)
                    {
                        // Compares the top Y values, so the switch happens when the torpedo
                        // reaches the player's Y, not their centre.
                        if (Y >= player.Y)
                        {
                            // Turning off gravity and zeroing MovementY makes the torpedo stop
                            // sinking; solid collision starts only now, so it can fall through
                            // geometry on the way down.
                            affectedByGravity = false;
                            MovementY = 0;

                            applySolidCollision = true;

                            sprite = new Sprite("Sprites\\boss_amoeba", 16, 16);
                            sprite.AddFrame(new Point(128, 48), 0.1f);
                            sprite.AddFrame(new Point(128, 64), 0.1f);
                            sprite.AddFrame(new Point(128, 80), 0.1f);
                            fallingDown = false;

                            AudioPlayer.PlaySound("fist_shot");
                        }
                    }
                }
                else
                {
                    if (flipMode == SpriteEffects.None)
                    {
                        // Speed changes by 6 on every Update, not per second; starting from 0 it
                        // reaches exactly ±180 after 30 updates and stays there.
                        if (MovementX > -180)
                        {
                            MovementX -= 6;
                        }
                    }
                    else
                    {
                        if (MovementX < 180)
                        {
                            MovementX += 6;
                        }
                    }

                    Player player = Utils.GetPlayer();
                    if (player != null)
                    {
                        // Vertical steering changes MovementY by 1 per update toward the player's
                        // hitbox centre and has no cap.
                        if (player.MovedHitBox.Center.Y < this.MovedHitBox.Center.Y)
                        {
                            MovementY -= 1;
                        }
                        else
                        {
                            MovementY += 1;
                        }
                    }
                }
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                // Any wall contact destroys the torpedo, including the first wall it meets after
                // solid collision is turned on.
                GetDestroyed();
            }
        }
    }
}
