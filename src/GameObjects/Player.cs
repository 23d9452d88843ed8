/*
 * Drives the player character one frame at a time through a state machine. Update picks the
 * per-state routine for the current State: input, ladder, garbage spin, dark piercer dash,
 * knockback or dying. It then runs the shared steps: base movement, the brick orbit, the screen
 * transition check, sprite choice and underwater bubbles. Health, jet power and the level restart
 * live on GameManager.Instance.CurrentMapScreen, while ammo, lives and unlocked weapons live on
 * GameManager.Instance.Gamedata. Buttons act on a fresh press, tracked by the key*Released flags.
 * The teleport runs as a chain of callbacks from sprite-finished actions and a ScreenFlash.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GameObjects.PlayerWeapons;
using QuariNia.GuiObjects;

namespace QuariNia.GameObjects
{
    /// <summary>
    /// The player
    /// </summary>
    public class Player : GameObjectBase
    {
        /// <summary>
        /// Sprites
        /// </summary>
        protected Sprite sprStand, sprWalk, sprJump, sprJetPack, sprHit, sprHitSpark, sprLadder, sprSpin, sprDieExplosion, sprUnderWaterBubble, sprDash, sprDarkPiercer,
            sprTeleportOut, sprTeleportIn;

        /// <summary>
        /// Jump power
        /// </summary>
        protected const float JUMP_POWER = 250;

        /// <summary>
        /// Movement input
        /// </summary>
        protected bool movementInput;

        /// <summary>
        /// Spezial weapon
        /// </summary>
        public enum Weapon
        {
            /// <summary>
            /// QuickSwitchWeapon casts these values to int and cycles only 0 through PlasmaCannon
            /// (8), so the order here is the switching order. GarbageSpinnerBody and
            /// ChargedHyperShot are never reached by switching.
            /// </summary>
            HyperHeadBuster,
            ThunderBolt,
            GarbageSpinner,
            FlameBurner,
            DarkPiercer,
            AcidSplash,
            FreezeBullet,
            BrickOrbit,
            PlasmaCannon,
            GarbageSpinnerBody,
            ChargedHyperShot
        };

        /// <summary>
        /// Player states
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Update has a branch for Dieing, Controllable, ControllableLadder, GarbageSpinner,
            /// DarkPiercer and BeingHit. Cutscene skips Update entirely. Died and Teleporting only
            /// get the shared steps after the branches.
            /// </summary>
            Controllable,
            ControllableLadder,
            GarbageSpinner,
            DarkPiercer,
            BeingHit,
            Dieing,
            Died,
            Cutscene,
            Teleporting
        }

        /// <summary>
        /// State
        /// </summary>
        protected State state;

        /// <summary>
        /// Time that the player is hit backwards
        /// </summary>
        protected const float hitBackTime = 0.4f;

        /// <summary>
        /// Current IFrames
        /// </summary>
        protected int currentIFrames;

        /// <summary>
        /// Step for IFrames
        /// </summary>
        protected float iFrameStep;

        /// <summary>
        /// Hitback time step
        /// </summary>
        protected float hitBackTimeStep;

        /// <summary>
        /// Jet pack time stuff
        /// </summary>
        protected bool jetActive;
        /// <summary>
        /// Three separate timers for the jet pack. Each collects deltaTime and resets at its
        /// threshold in UpdateJetPack: 0.28 s for the sound, 0.1 s per unit of power used, and 0.1
        /// s per unit recharged.
        /// </summary>
        protected float jetPackSoundStep;
        protected float jetPackConsumeStep;
        protected float jetRechargeStep;

        /// <summary>
        /// Die step
        /// </summary>
        protected float dieStep;

        /// <summary>
        /// Equipped weapon
        /// </summary>
        protected Weapon equippedWeapon;

        /// <summary>
        /// Garbage spinner time steps
        /// </summary>
        protected float garbageSpinStep;
        /// <summary>
        /// garbageSpinStep measures the whole spin, which ends after 0.6 s. This second timer
        /// spawns a garbage piece every 0.15 s. Both are zeroed in ShootBullet before the state
        /// switches.
        /// </summary>
        protected float garbageSpinStep2;

        /// <summary>
        /// On moving conveyor
        /// </summary>
        protected bool onConveyor;

        /// <summary>
        /// Under water bubbel step
        /// </summary>
        protected float waterBubblesStep;

        /// <summary>
        /// Time for dark piercer
        /// </summary>
        protected float darkPiercerStep;
        /// <summary>
        /// Holds +1 or -1. It is multiplied by 11 to shift both the drawn piercer sprite and its
        /// damage rectangle to the side the player faces.
        /// </summary>
        protected int darkPiercerDirection;

        /// <summary>
        /// Is making a power shot
        /// </summary>
        protected bool isCharging;
        /// <summary>
        /// Goes up by one every 0.08 s while the shoot button is held. It falls into three bands
        /// that decide the flash pattern, the sound and the shot fired on release: 6 to 14, 15 to
        /// 24, and 25 or more. Levels 0 to 5 produce no charged shot.
        /// </summary>
        protected int chargeLevel;
        /// <summary>
        /// Reset to -0.05 on each fresh press, so the first level arrives after 0.13 s of holding,
        /// not 0.08 s.
        /// </summary>
        protected float chargeColorStep;
        /// <summary>
        /// Separate timer that plays the charge sound of the current band every 0.2 s.
        /// </summary>
        protected float chargeSoundStep;

        /// <summary>
        /// Color textures
        /// </summary>
        protected Texture2D textureCharge1, textureCharge2, textureCharge3;

        /// <summary>
        /// Read-only view of the current weapon. It is written only through ChangeWeapon, which
        /// also swaps the body textures.
        /// </summary>
        public Weapon EquippedWeapon
        {
            get
            {
                return equippedWeapon;
            }
        }

        /// <summary>
        /// Is invulnerable because boss is defeated
        /// </summary>
        protected bool bossDefeatedInvulnerable;
        /// <summary>
        /// While true, GetHitByEnemy returns at once and the Start button no longer opens the menu.
        /// </summary>
        public void SetBossDefeatedInvulnerable(bool b)
        {
            bossDefeatedInvulnerable = b;
        }

        /// <summary>
        /// Key release
        /// </summary>
        protected bool keyJumpReleased = true;
        /// <summary>
        /// Each flag is true while its button is up. Actions fire only when a button goes down with
        /// the flag still true, which turns a held button into a single press.
        /// </summary>
        protected bool keyShootReleased = true;
        protected bool keyWeaponSwitchRReleased = true;
        protected bool keyWeaponSwitchLReleased = true;
        protected bool keyStartReleased = true;

        /// <summary>
        /// Number of IFrames after a hit
        /// </summary>
        protected int iFramesNumber = 30;

        /// <summary>
        /// Brick orbit state
        /// </summary>
        public enum BrickOrbitState
        {
            /// <summary>
            /// Off, then Appear while the radius grows, then Spinning at full radius. The state
            /// goes back to Off when all four bricks are gone or when BrickOrbitFly launches them.
            /// </summary>
            Off,
            Appear,
            Spinning
        }

        /// <summary>
        /// Orbit state
        /// </summary>
        protected BrickOrbitState brickOrbitState;

        /// <summary>
        /// Orbit stuff
        /// </summary>
        protected BrickOrbit brick1;
        /// <summary>
        /// Each brick field is set to null by its own destroy callback. UpdateBrickOrbit treats a
        /// null field as a destroyed brick.
        /// </summary>
        protected BrickOrbit brick2;
        protected BrickOrbit brick3;
        protected BrickOrbit brick4;
        /// <summary>
        /// Shared radius and base angle for the orbit. Each brick adds its own quarter-turn offset
        /// to the angle.
        /// </summary>
        protected float brickOrbitRadius;
        protected float brickOrbitAngle;

        /// <summary>
        /// Ice friction
        /// </summary>
        protected const float iceAcceleration = 2;
        /// <summary>
        /// Both ice values are applied per frame, not scaled by deltaTime. At 2 per frame the
        /// player goes from 0 to 100 in 50 frames. With no key held, 100 × 0.965ⁿ falls to 1 or
        /// less after about 130 frames, and UpdateInput then snaps it to 0.
        /// </summary>
        protected const float iceFriction = 0.965f;

        /// <summary>
        /// Teleport tile position
        /// </summary>
        protected Point teleportTilePosition;
        /// <summary>
        /// Stored by StartTeleport and read in TeleportInAnimDone. It decides between normal
        /// control and a boss cutscene once the player has arrived.
        /// </summary>
        private bool teleportInitbossFight;

        /// <summary>
        /// Names used by SetSprite to pick one of the sprite fields. Spin, hit spark and dark
        /// piercer have no entry.
        /// </summary>
        public enum SpriteIndex
        {
            Stand,
            Walk,
            Jump,
            JetPack,
            Dash,
            Ladder,
            GetHit,
            TeleportOut,
            TeleportIn
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="position"></param>
        public Player(Vector2 position)
            : base(position)
        {
            // The sprites must exist before anything else runs, since ChangeWeapon, Draw and
            // UpdateSprite use them without null checks.
            CreateSprites();
            // Hitbox relative to position. PreventFallThrough uses its own probe rectangle and
            // does not use this one.
            hitBox = new Rectangle(1, 6, 14, 14);
            maxFallSpeed = 180;
            affectedByGravity = true;
            affectedByWaterGravity = true;
            affectedByPlatforms = true;
            affectedByStorm = true;
            applySolidCollision = true;

            
            // IFrames count down one per 0.05 s in UpdateIFrames. The default 30 therefore gives
            // 1.5 s of protection after a hit, and 45 gives 2.25 s.
            if (GameManager.Instance.Gamedata.PlayerHasIEnhancer)
                iFramesNumber = 45;

            // The charge textures are loaded only with the power chip. The charging branches in
            // UpdateInput and UpdateInputLadder also test PlayerHasPowerChip before
            // ChargeTextureSwap uses them.
            if(GameManager.Instance.Gamedata.PlayerHasPowerChip)
            {
                textureCharge1 = GameManager.Instance.Content.Load<Texture2D>("Sprites\\playerBot_Charge1");
                textureCharge2 = GameManager.Instance.Content.Load<Texture2D>("Sprites\\playerBot_Charge2");
                textureCharge3 = GameManager.Instance.Content.Load<Texture2D>("Sprites\\playerBot_Charge3");
            }
        }

        /// <summary>
        /// Create sprites
        /// </summary>
        protected void CreateSprites()
        {
            // Every body sprite starts on the plain sheet with the same cell size. ChangeWeapon
            // and ChargeTextureSwap later swap only the texture, so the frame coordinates here
            // must match every weapon sheet.
            sprStand = new Sprite("Sprites\\playerBot", 16, 20);
            sprStand.AddFrame(new Point(0, 0), 0.1f);
            sprWalk = new Sprite("Sprites\\playerBot", 16, 20);
            sprWalk.AddFrame(new Point(16, 0), 0.1f);
            sprWalk.AddFrame(new Point(32, 0), 0.1f);
            sprWalk.AddFrame(new Point(48, 0), 0.1f);
            sprWalk.AddFrame(new Point(64, 0), 0.1f);
            sprJump = new Sprite("Sprites\\playerBot", 16, 20);
            sprJump.AddFrame(new Point(80, 0), 0.1f);
            sprLadder = new Sprite("Sprites\\playerBot", 16, 20);
            sprLadder.AddFrame(new Point(80, 40), 0.2f);
            sprLadder.AddFrame(new Point(96, 40), 0.2f);

            sprJetPack = new Sprite("Sprites\\playerBot", 16, 20);
            sprJetPack.AddFrame(new Point(80, 20), 0.1f);
            sprJetPack.AddFrame(new Point(96, 20), 0.1f);
            sprHit = new Sprite("Sprites\\playerBot", 16, 20);
            sprHit.AddFrame(new Point(96, 0), 0.1f);
            // Plays its three frames twice. UpdateBeingHit advances it, and Draw shows it only
            // while the state is BeingHit.
            sprHitSpark = new Sprite("Sprites\\playerBot", 16, 20);
            sprHitSpark.AddFrame(new Point(16, 20), 0.1f);
            sprHitSpark.AddFrame(new Point(32, 20), 0.1f);
            sprHitSpark.AddFrame(new Point(48, 20), 0.2f);
            sprHitSpark.AddFrame(new Point(16, 20), 0.1f);
            sprHitSpark.AddFrame(new Point(32, 20), 0.1f);
            sprHitSpark.AddFrame(new Point(48, 20), 0.2f);
            sprSpin = new Sprite("Sprites\\playerBot", 16, 20);
            sprSpin.AddFrame(new Point(0, 60), 0.1f);
            sprSpin.AddFrame(new Point(16, 60), 0.1f);
            sprSpin.AddFrame(new Point(32, 60), 0.1f);
            sprSpin.AddFrame(new Point(48, 60), 0.1f);
            sprDieExplosion = new Sprite("Sprites\\playerBot", 16, 20);
            sprDieExplosion.AddFrame(new Point(0, 40), 0.15f);
            sprDieExplosion.AddFrame(new Point(16, 40), 0.15f);
            sprDieExplosion.AddFrame(new Point(32, 40), 0.15f);
            sprDieExplosion.AddFrame(new Point(48, 40), 0.15f);
            // Loaded from a separate sheet. SpawnJetBubbles gives each bubble a copy, so each copy
            // animates on its own.
            sprUnderWaterBubble = new Sprite("Sprites\\water_stuff", 4, 4);
            sprUnderWaterBubble.AddFrame(new Point(85, 6), 0.1f);
            sprUnderWaterBubble.AddFrame(new Point(85, 6), hitBackTime);
            sprDash = new Sprite("Sprites\\playerBot", 16, 20);
            sprDash.AddFrame(new Point(64, 60), 0.1f);
            // Uses the dark sheet for the piercing effect drawn next to the body. ChangeWeapon
            // does not retexture it.
            sprDarkPiercer = new Sprite("Sprites\\playerBot_Dark", 15, 9);
            sprDarkPiercer.AddFrame(new Point(80, 60), 0.1f);
            sprDarkPiercer.AddFrame(new Point(94, 60), 0.1f);
            sprDarkPiercer.AddFrame(new Point(80, 70), 0.1f);
            sprDarkPiercer.AddFrame(new Point(94, 70), 0.1f);
            // Teleport-out frames get shorter toward the end (0.1 down to 0.02 s). Teleport-in
            // uses the same cells in reverse order with the reverse timings.
            sprTeleportOut = new Sprite("Sprites\\playerBot", 16, 20);
            sprTeleportOut.AddFrame(new Point(0, 96), 0.1f);
            sprTeleportOut.AddFrame(new Point(16, 96), 0.1f);
            sprTeleportOut.AddFrame(new Point(32, 96), 0.05f);
            sprTeleportOut.AddFrame(new Point(48, 96), 0.04f);
            sprTeleportOut.AddFrame(new Point(64, 96), 0.03f);
            sprTeleportOut.AddFrame(new Point(80, 96), 0.02f);
            sprTeleportIn = new Sprite("Sprites\\playerBot", 16, 20);
            sprTeleportIn.AddFrame(new Point(80, 96), 0.02f);
            sprTeleportIn.AddFrame(new Point(64, 96), 0.03f);
            sprTeleportIn.AddFrame(new Point(48, 96), 0.04f);
            sprTeleportIn.AddFrame(new Point(32, 96), 0.05f);
            sprTeleportIn.AddFrame(new Point(16, 96), 0.1f);
            sprTeleportIn.AddFrame(new Point(0, 96), 0.1f);
            
            // Standing is the starting sprite until UpdateSprite or SetSprite picks another.
            sprite = sprStand;
        }

        /// <summary>
        /// Change weapon
        /// </summary>
        /// <param name="weapon"></param>
        public void ChangeWeapon(Weapon weapon)
        {
            // Only the listed weapons have their own sheet. HyperHeadBuster, GarbageSpinnerBody
            // and ChargedHyperShot fall back to the plain sheet. ChargeTextureSwap(0) relies on
            // this to undo a charge flash.
            equippedWeapon = weapon;
            string spriteFile = "Sprites\\playerBot";
            if (weapon == Weapon.GarbageSpinner)
                spriteFile = "Sprites\\playerBot_Garbage";
            if (weapon == Weapon.AcidSplash)
                spriteFile = "Sprites\\playerBot_Acid";
            if (weapon == Weapon.DarkPiercer)
                spriteFile = "Sprites\\playerBot_Dark";
            if (weapon == Weapon.BrickOrbit)
                spriteFile = "Sprites\\playerBot_Brick";
            if (weapon == Weapon.ThunderBolt)
                spriteFile = "Sprites\\playerBot_Thunder";
            if (weapon == Weapon.FlameBurner)
                spriteFile = "Sprites\\playerBot_Flame";
            if (weapon == Weapon.FreezeBullet)
                spriteFile = "Sprites\\playerBot_Freeze";
            if (weapon == Weapon.PlasmaCannon)
                spriteFile = "Sprites\\playerBot_Plasma";

            // Eleven body sprites are retextured. sprHitSpark, sprDarkPiercer and
            // sprUnderWaterBubble keep their own sheets.
            sprStand.ChangeTexture(spriteFile);
            sprJump.ChangeTexture(spriteFile);
            sprJetPack.ChangeTexture(spriteFile);
            sprHit.ChangeTexture(spriteFile);
            sprLadder.ChangeTexture(spriteFile);
            sprWalk.ChangeTexture(spriteFile);
            sprSpin.ChangeTexture(spriteFile);
            sprDieExplosion.ChangeTexture(spriteFile);
            sprDash.ChangeTexture(spriteFile);
            sprTeleportIn.ChangeTexture(spriteFile);
            sprTeleportOut.ChangeTexture(spriteFile);

            //Stop jet power
            if (jetActive == true && equippedWeapon != Weapon.HyperHeadBuster)
                jetActive = false;

            // Any weapon change, including the reset inside ChargeTextureSwap(0) and re-picking
            // the same weapon, launches bricks that are still orbiting.
            if (brickOrbitState != BrickOrbitState.Off)
                BrickOrbitFly();
        }

        /// <summary>
        /// Draw a gameobject
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The body is drawn first, so the hit spark and piercer effect appear on top of it.
            base.Draw(spriteBatch);
            if (state == State.BeingHit)
            {
                sprHitSpark.Draw(spriteBatch, position);
            }

            if(state == State.DarkPiercer)
            {
                // The piercer sits 12 px right of position when facing right and 10 px left when
                // facing left. This is the same rectangle that UpdateDarkPiercer tests for enemy
                // hits.
                sprDarkPiercer.Draw(spriteBatch, new Vector2(position.X + 1 + darkPiercerDirection * 11, position.Y + 5), flipMode);
            }
        }

        /// <summary>
        /// Update a gameobject
        /// </summary>
        /// <param name="deltaTime"></param>
        public override void Update(float deltaTime)
        {
            // Cutscene skips everything, including base movement. Boss rush drives the player
            // through UpdateOnlyMovement during that time.
            if (state != State.Cutscene)
            {
                if (state == State.Dieing)
                {
                    // The early return skips base.Update and sprite updates, so the player freezes
                    // in place for the one-second death delay.
                    UpdateDying(deltaTime);
                    return;
                }
                else if (state == State.Controllable)
                {
                    // The order matters. Input sets the X speed, the jet pack changes power, the
                    // conveyor adds its push on top, and PreventFallThrough clamps downward motion
                    // before base.Update moves the player.
                    UpdateInput(deltaTime);
                    UpdateIFrames(deltaTime);
                    UpdateJetPack(deltaTime);
                    UpdateConveyorMovement(deltaTime);

                    //Prevent fall through
                    PreventFallThrough(deltaTime);
                }
                else if (state == State.ControllableLadder)
                {
                    UpdateInputLadder(deltaTime);
                    UpdateIFrames(deltaTime);
                }
                else if (state == State.GarbageSpinner)
                {
                    UpdateGarbageSpinner(deltaTime);
                    UpdateIFrames(deltaTime);
                    UpdateConveyorMovement(deltaTime);

                    //Prevent fall through
                    PreventFallThrough(deltaTime);
                }
                else if (state == State.DarkPiercer)
                {
                    UpdateDarkPiercer(deltaTime);
                    UpdateIFrames(deltaTime);
                    UpdateConveyorMovement(deltaTime);

                    //Prevent fall through
                    PreventFallThrough(deltaTime);
                }
                else if (state == State.BeingHit)
                {
                    UpdateBeingHit(deltaTime);
                    UpdateConveyorMovement(deltaTime);

                    //Prevent fall through
                    PreventFallThrough(deltaTime);
                }
                // Runs for every state except Cutscene and Dieing, including Died and Teleporting,
                // which have no branch above.
                base.Update(deltaTime);

                //Update brick orbit
                if(brickOrbitState != BrickOrbitState.Off)
                    UpdateBrickOrbit(deltaTime);

                //Check for screen transitions
                GameManager.Instance.CurrentMapScreen.CheckScreenTransition();
                // UpdateSprite picks the sprite only for Controllable, Cutscene, ladder and spin
                // states. Other states keep whatever sprite was set when they began.
                UpdateSprite(deltaTime);

                //Under water bubbles
                if(inWater)
                {
                    UpdateWaterBubbles(deltaTime);
                }
            }
        }

        /// <summary>
        /// Only acts while moving down. It tests a strip 12 px wide starting 13 px below position.
        /// If that strip touches a solid, it stops the fall and places position 20 px above the
        /// solid's top. Example: a solid at Y 160 gives position.Y 140, so the strip covers 153 to
        /// 158 and no longer overlaps.
        /// </summary>
        private void PreventFallThrough(float deltaTime)
        {
            if(MovementY > 0)
            {
                var moveRect = new Rectangle((int)position.X + 2, (int)position.Y + 13, 12, 6);
                CollisionResult resultSolids;
                if(GameManager.Instance.CurrentMapScreen.SolidCollision(moveRect, out resultSolids))
                {
                    MovementY = 0;
                    position.Y = resultSolids.HitRectangle.Y - 20;
                }
            }
        }

        /// <summary>
        /// Start the orbit
        /// </summary>
        public void StartBrickOrbit()
        {
            //Create bricks
            brick1 = new BrickOrbit(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8),
                new Action(Brick1Destroyed));
            // All four bricks start at the same point, centered on the player, and spread out as
            // the radius grows. Each gets its own callback so its field can be nulled when it is
            // destroyed.
            brick2 = new BrickOrbit(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8),
                new Action(Brick2Destroyed));
            brick3 = new BrickOrbit(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8),
                new Action(Brick3Destroyed));
            brick4 = new BrickOrbit(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8),
                new Action(Brick4Destroyed));
            GameManager.Instance.CurrentGameObjectManager.AddGameObject(brick1);
            GameManager.Instance.CurrentGameObjectManager.AddGameObject(brick2);
            GameManager.Instance.CurrentGameObjectManager.AddGameObject(brick3);
            GameManager.Instance.CurrentGameObjectManager.AddGameObject(brick4);

            // The orbit starts with a small radius and angle 0. The state is Appear, so
            // UpdateBrickOrbit grows the radius before spinning starts.
            brickOrbitRadius = 4;
            brickOrbitAngle = 0;

            AudioPlayer.PlaySound("brick_orbit_create");
            brickOrbitState = BrickOrbitState.Appear;
        }

        /// <summary>
        /// Calculate the orbit
        /// </summary>
        protected void UpdateBrickOrbit(float deltaTime)
        {
            // The radius grows at 34 px/s from 4 to 24, taking about 0.59 s. Only then does the
            // angle start turning.
            if(brickOrbitState == BrickOrbitState.Appear)
            {
                brickOrbitRadius += deltaTime * 34;
                if(brickOrbitRadius >= 24)
                {
                    brickOrbitRadius = 24;
                    brickOrbitState = BrickOrbitState.Spinning;
                }
            }
            else if(brickOrbitState == BrickOrbitState.Spinning)
            {
                // At 5.2 rad/s a full turn takes about 1.21 s.
                brickOrbitAngle += deltaTime * 5.2f;
            }


            // The bricks sit a quarter turn apart (0, π/2, π, 3π/2) on a circle around the hitbox
            // center. The -8 offsets center each brick's position on that point.
            int destroyedBricks = 0;
            if(brick1 != null) //Alive?
                brick1.Position = new Vector2(MovedHitBox.Center.X - 8 + (float)(Math.Cos(brickOrbitAngle) * brickOrbitRadius), MovedHitBox.Center.Y - 8 + (float)(Math.Sin(brickOrbitAngle) * brickOrbitRadius));
            else
                destroyedBricks++;
            if (brick2 != null)
                brick2.Position = new Vector2(MovedHitBox.Center.X - 8 + (float)(Math.Cos(brickOrbitAngle + Math.PI / 2) * brickOrbitRadius), MovedHitBox.Center.Y - 8 + (float)(Math.Sin(brickOrbitAngle + Math.PI / 2) * brickOrbitRadius));
            else
                destroyedBricks++;
            if (brick3 != null)
                brick3.Position = new Vector2(MovedHitBox.Center.X - 8 + (float)(Math.Cos(brickOrbitAngle + Math.PI) * brickOrbitRadius), MovedHitBox.Center.Y - 8 + (float)(Math.Sin(brickOrbitAngle + Math.PI) * brickOrbitRadius));
            else
                destroyedBricks++;
            if (brick4 != null)
                brick4.Position = new Vector2(MovedHitBox.Center.X - 8 + (float)(Math.Cos(brickOrbitAngle + Math.PI + Math.PI / 2) * brickOrbitRadius), MovedHitBox.Center.Y - 8 + (float)(Math.Sin(brickOrbitAngle + Math.PI + Math.PI / 2) * brickOrbitRadius));
            else
                destroyedBricks++;

            // More than 3 means all four fields are null. The orbit ends with no further action
            // here, because the destroy callbacks already cleared the fields.
            if (destroyedBricks > 3)
            {
                brickOrbitState = BrickOrbitState.Off;
                //Actions already done at destroy of brick
            }
        }
        /// <summary>
        /// Destroy callbacks passed to each BrickOrbit when it is created. Clearing the field stops
        /// UpdateBrickOrbit from moving that brick and counts it as destroyed.
        /// </summary>
        private void Brick1Destroyed()
        {
            brick1 = null;
        }
        private void Brick2Destroyed()
        {
            brick2 = null;
        }
        private void Brick3Destroyed()
        {
            brick3 = null;
        }
        private void Brick4Destroyed()
        {
            brick4 = null;
        }

        /// <summary>
        /// Bricks should fly
        /// </summary>
        public void BrickOrbitFly()
        {
            // Each remaining brick gets a speed of 200 pointing away from the player center. The
            // player-minus-brick vector is normalized, then multiplied by -200. The fields stay
            // set, but state Off stops UpdateBrickOrbit from repositioning the bricks.
            AudioPlayer.PlaySound("brick_orbit_fly");
            if (brick1 != null)
            {
                Vector2 brick1Move = MovedHitBox.Center.ToVector2() - brick1.MovedHitBox.Center.ToVector2();
                brick1Move.Normalize();
                brick1Move *= -200;
                brick1.CurrentMovement = brick1Move;
                brick1.FlyAway();
            }
            if (brick2 != null)
            {
                Vector2 brick2Move = MovedHitBox.Center.ToVector2() - brick2.MovedHitBox.Center.ToVector2();
                brick2Move.Normalize();
                brick2Move *= -200;
                brick2.CurrentMovement = brick2Move;
                brick2.FlyAway();
            }
            if (brick3 != null)
            {
                Vector2 brick3Move = MovedHitBox.Center.ToVector2() - brick3.MovedHitBox.Center.ToVector2();
                brick3Move.Normalize();
                brick3Move *= -200;
                brick3.CurrentMovement = brick3Move;
                brick3.FlyAway();
            }
            if (brick4 != null)
            {
                Vector2 brick4Move = MovedHitBox.Center.ToVector2() - brick4.MovedHitBox.Center.ToVector2();
                brick4Move.Normalize();
                brick4Move *= -200;
                brick4.CurrentMovement = brick4Move;
                brick4.FlyAway();
            }
            brickOrbitState = BrickOrbitState.Off;
        }

        /// <summary>
        /// Under water bubbles
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateWaterBubbles(float deltaTime)
        {
            // After each bubble the timer is reset to a random value between -0.4 and 0. The next
            // bubble therefore comes 1.4 to 1.8 s later instead of on a fixed beat.
            waterBubblesStep += deltaTime;
            if(waterBubblesStep >= 1.4f)
            {
                waterBubblesStep = RandomUtils.GetFloat(-.4f, 0);
                UnderWaterBubble bubble = new UnderWaterBubble(new Vector2(position.X + 6, position.Y));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bubble);
            }
        }

        /// <summary>
        /// Dark piercer
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateDarkPiercer(float deltaTime)
        {
            // The piercer animation is advanced here, not in base.Update, because it is a separate
            // sprite from the body.
            sprDarkPiercer.Update(deltaTime, animationSpeed);

            //Damage enemy and remove shot?
            CollisionResult resultGameObject = new CollisionResult();
            // The damage rectangle matches the piercer sprite drawn in Draw: the same offset and
            // its 15 by 9 size. Only the first colliding enemy is hit each frame.
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(new Rectangle((int)(position.X + 1 + darkPiercerDirection * 11), (int)position.Y + 5, 15, 9), typeof(EnemyBase), out resultGameObject))
                ((EnemyBase)resultGameObject.HitGameObject).GetHitByPlayer(3, 4, this);

            // For the first 0.4 s (hitBackTime) the dash speed is forced to 150 toward the facing
            // side. After that the speed decays by 10% per frame, or drops to 0 on a conveyor. At
            // 0.6 s control returns.
            darkPiercerStep += deltaTime;
            //Force
            if (darkPiercerStep > hitBackTime)
            {
                if (onConveyor == false)
                    MovementX *= 0.90f;
                else
                    MovementX = 0;
            }
            else
            {
                if (darkPiercerDirection == 1)
                    MovementX = 150;
                else
                    MovementX = -150;
            }
            // On exit the sprite is set by hand, because UpdateSprite only picks sprites once the
            // state is Controllable again.
            if(darkPiercerStep >= 0.6f)
            {
                if (isOnGround == true)
                    SetSprite(SpriteIndex.Stand);
                else
                    SetSprite(SpriteIndex.Jump);

                state = State.Controllable;
            }
        }

        /// <summary>
        /// Garbage spinner
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateGarbageSpinner(float deltaTime)
        {
            //Force
            if (InputManager.IsKeyDown_DirectionRight())
                MovementX = 120;
            else if (InputManager.IsKeyDown_DirectionLeft())
                MovementX = -120;
            else if (onConveyor == false)
                MovementX *= 0.90f;
            else
                MovementX = 0;

            //Spawn spinning garbage
            garbageSpinStep2 += deltaTime;
            // With both timers collecting the same deltaTime, about four pieces spawn: near 0.15,
            // 0.30, 0.45 and 0.60 s, before the spin ends.
            if (garbageSpinStep2 >= 0.15f)
            {
                garbageSpinStep2 = 0;
                SpawnGarbage();
            }

            //Damage enemy and remove shot?
            CollisionResult resultGameObject = new CollisionResult();
            // While spinning, the player's own hitbox damages the first enemy it overlaps, every
            // frame.
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(EnemyBase), out resultGameObject))
                ((EnemyBase)resultGameObject.HitGameObject).GetHitByPlayer(2, 9, this);

            // Once more than 0.6 s have passed, the state goes back to Controllable. The spin
            // sprite then gives way to the normal choice in UpdateSprite.
            garbageSpinStep += deltaTime;
            if (garbageSpinStep > 0.6f)
                state = State.Controllable;
        }

        /// <summary>
        /// For boss rush, during cutscene
        /// </summary>
        public void UpdateOnlyMovement(float deltaTime)
        {
            // Only physics and sprite choice run here. There is no input, no IFrames, no conveyor
            // push and no fall-through guard, so movement comes only from what callers set.
            UpdateMovementSolidCollision(deltaTime);
            UpdateSprite(deltaTime);
        }

        /// <summary>
        /// For boss rush
        /// </summary>
        public void ResetMoveInput()
        {
            // movementInput decides between walk and stand in UpdateSprite. Clearing it makes a
            // grounded player show the stand sprite.
            movementInput = false;
        }
        /// <summary>
        /// For boss rush
        /// </summary>
        public void SetMoveInput()
        {
            // Setting it shows the walk sprite while on the ground, even without real input. Boss
            // rush uses this for scripted walking.
            movementInput = true;
        }

        /// <summary>
        /// Update input
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateInputLadder(float deltaTime)
        {
            // Climbing up continues only while the hitbox overlaps a Ladder object. Leaving the
            // top drops the player back to normal control through CancelLadder.
            if (InputManager.IsKeyDown_DirectionUp())
            {
                CollisionResult result = new CollisionResult();
                Rectangle moveRect = MovedHitBox;
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(moveRect, typeof(Ladder), out result))
                {
                    if (result.HitGameObject != null)
                    {
                        // A fixed 80 px/s climb. Gravity is off while on the ladder, so this is
                        // the only vertical motion.
                        MovementY = -80;
                    }
                    else
                    {
                        //Not on top of a ladder, cancel
                        CancelLadder();
                    }
                }
                else
                {
                    //Not on top of a ladder, cancel
                    CancelLadder();
                }
            }
            else if (InputManager.IsKeyDown_DirectionDown())
            {
                // Down tests 2 px below the hitbox. Reaching a solid floor ends the climb before
                // the ladder check, so the player never climbs into the floor.
                CollisionResult result = new CollisionResult();
                Rectangle moveRect = MovedHitBox;
                moveRect.Y += 2;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(moveRect))
                {
                    CancelLadder();
                }
                else if(GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(moveRect, typeof(Ladder), out result))
                {
                    if (result.HitGameObject != null)
                    {
                        MovementY = 80;
                    }
                    else
                    {
                        //Not on top of a ladder, cancel
                        CancelLadder();
                    }
                }
                else
                {
                    //Not on top of a ladder, cancel
                    CancelLadder();
                }
            }
            else
            {
                // With no vertical key the player holds still on the ladder.
                MovementY = 0;
            }

            // Left and right only change which way the player faces while on the ladder. There is
            // no horizontal movement.
            if (InputManager.IsKeyDown_DirectionLeft())
            {
                flipMode = SpriteEffects.FlipHorizontally;
            }
            else if (InputManager.IsKeyDown_DirectionRight())
            {
                flipMode = SpriteEffects.None;
            }

            if (InputManager.IsKeyDown_ShoulderR())
            {
                if (keyWeaponSwitchRReleased == true)
                {
                    keyWeaponSwitchRReleased = false;

                    QuickSwitchWeapon(true);
                }
            }
            else if (InputManager.IsKeyDown_ShoulderL())
            {
                if (keyWeaponSwitchLReleased == true)
                {
                    keyWeaponSwitchLReleased = false;

                    QuickSwitchWeapon(false);
                }
            }

            // Jumping only leaves the ladder. keyJumpReleased stays false, so the next frame's
            // UpdateInput does not also start a jump until the button is released.
            if (InputManager.IsKeyDown_Action1())
            {
                if (keyJumpReleased == true)
                {
                    keyJumpReleased = false;
                    CancelLadder();
                }
            }
            else if (InputManager.IsKeyUp_Action1())
                keyJumpReleased = true;

            // Same fire and charge logic as UpdateInput, so the player can shoot and charge while
            // climbing.
            if (InputManager.IsKeyDown_Action2())
            {
                if (keyShootReleased == true)
                {
                    chargeLevel = 0;
                    chargeColorStep = -0.05f;
                    keyShootReleased = false;
                    ShootBullet();
                }
                else if (GameManager.Instance.Gamedata.PlayerHasPowerChip && equippedWeapon == Weapon.HyperHeadBuster)
                {
                    isCharging = true;
                    UpdateChargingShot(deltaTime);
                }
            }
            else
            {
                if(isCharging)
                {
                    ReleaseCharge();
                }
                keyShootReleased = true;
            }

            if (InputManager.IsKeyUp_ShoulderR())
                keyWeaponSwitchRReleased = true;
            if (InputManager.IsKeyUp_ShoulderL())
                keyWeaponSwitchLReleased = true;
        }
        /// <summary>
        /// Cancel a ladder
        /// </summary>
        protected void CancelLadder()
        {
            // Undoes what entering the ladder switched off, then hands control back to UpdateInput
            // from the next frame.
            affectedByGravity = true;
            affectedByStorm = true;
            state = State.Controllable;

            //On solid inside? Correct height
            CollisionResult result;
            // If the hitbox overlaps a Ladder counted as solid, the player is placed 20 px above
            // its top, standing on it instead of stuck inside.
            if(GameManager.Instance.CurrentMapScreen.SolidCollision(MovedHitBox, out result))
            {
                if(result.HitGameObject != null)
                {
                    if(result.HitGameObject.GetType().Equals(typeof(Ladder)))
                        position.Y = result.HitGameObject.MovedHitBox.Y - 20;
                }
            }
        }

        /// <summary>
        /// Gets killed
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateDying(float deltaTime)
        {
            // The player waits one second in the Dieing pose before the life is taken and the
            // explosion is spawned.
            dieStep += deltaTime;
            if(dieStep >= 1.0f)
            {
                // A life is taken once per death, because the state moves to Died and this method
                // is not called again.
                GameManager.Instance.Gamedata.PlayerLives--;

                state = State.Died;
                //Restore brick 
                if(brickOrbitState == BrickOrbitState.Spinning)
                    BrickOrbitFly();
                // Given a copy of the explosion sprite so it animates apart from the player
                // sprite, which is about to be deleted.
                Utils.BotDefeatExplosion(position, sprDieExplosion.Copy);
                 delete = true;

                // Level restart is handed to the map screen. Once the player is flagged for
                // deletion it no longer updates.
                GameManager.Instance.CurrentMapScreen.RestartLevelInTime(2);
            }
        }

        /// <summary>
        /// Update conveyor movement
        /// </summary>
        protected void UpdateConveyorMovement(float deltaTime)
        {
            // Ladders ignore conveyors, so a climbing player is not pushed sideways.
            if (state == State.ControllableLadder)
                return;
            //Moving platforms
            if (GameManager.Instance.CurrentMapScreen.HasConveyorBelts)
            {
                // Tests 1 px below the hitbox, so only a belt the player stands on counts.
                Rectangle moveRect = MovedHitBox;
                moveRect.Y++;
                //Platform movemnt on top
                float conveyorMovement = GameManager.Instance.CurrentMapScreen.GetConveyorSolidValue(moveRect);
                if (conveyorMovement != 0)
                {
                    //Add movement
                    onConveyor = true;
                    // The belt's push is added after UpdateInput has set the X speed for the
                    // frame. While on the belt, onConveyor makes the spin and piercer states zero
                    // X instead of decaying it.
                    currentMovement.X += conveyorMovement;
                }
                else
                    onConveyor = false;
            }
        }

        /// <summary>
        /// Update jet pack
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateJetPack(float deltaTime)
        {
            // Jet power is used only while active and recharges only on the ground when not
            // active. The two never happen in the same frame.
            if(jetActive == true)
            {
                //Play sound
                jetPackSoundStep += deltaTime;
                // The sound repeats every 0.28 s of jet use, with a different sound under water.
                if(jetPackSoundStep >= 0.28f)
                {
                    jetPackSoundStep = 0;
                    if(inWater == false)
                        AudioPlayer.PlaySound("jetpack");
                    else
                        AudioPlayer.PlaySound("jetpack_water");
                }

                //Consume?
                jetPackConsumeStep += deltaTime;
                // One unit is used every 0.1 s. A full 20 units last about 2 s of flight. At 0 the
                // jet switches off, and power is clamped so it never goes negative.
                if (jetPackConsumeStep >= 0.1f)
                {
                    if (inWater == true)
                        SpawnJetBubbles();
                    jetPackConsumeStep = 0;
                    GameManager.Instance.CurrentMapScreen.PlayerJetPower--;
                    if (GameManager.Instance.CurrentMapScreen.PlayerJetPower <= 0)
                    {
                        GameManager.Instance.CurrentMapScreen.PlayerJetPower = 0;
                        jetActive = false;
                    }
                }
            }

            //Recharge
            else if(isOnGround == true && GameManager.Instance.CurrentMapScreen.PlayerJetPower < 20)
            {
                // One unit per 0.1 s up to the cap of 20. From empty, a full recharge on the
                // ground takes about 2 s.
                jetRechargeStep += deltaTime;
                if (jetRechargeStep >= 0.1f)
                {
                    jetRechargeStep = 0;
                    GameManager.Instance.CurrentMapScreen.PlayerJetPower++;
                }
            }
        }

        /// <summary>
        /// Spawn jet bubbles
        /// </summary>
        private void SpawnJetBubbles()
        {
            // Bubbles start below the player and move down. Random.Next(100) gives 50 to 149 px/s
            // of downward speed, and Next(40) gives -20 to 19 px/s sideways.
            EffectObject effect = new EffectObject(new Vector2(position.X + 6, position.Y + 16), sprUnderWaterBubble.Copy, false);
            effect.MovementY = 50 + RandomUtils.RNG.Next(100);
            effect.MovementX = (-20 + RandomUtils.RNG.Next(40));
            effect.ApplySolidCollision = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);
        }

        /// <summary>
        /// Update beeing hit
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateBeingHit(float deltaTime)
        {   
            //Force
            if (flipMode == SpriteEffects.None)
                currentMovement.X = -90;
            else
                currentMovement.X = 90;

            // The spark is advanced at speed 1, not animationSpeed. IFrames are not counted down
            // in this state, so the protection time starts only once control returns.
            sprHitSpark.Update(deltaTime, 1);

            // The push is re-applied every frame for 0.4 s, away from the way the player faces.
            hitBackTimeStep += deltaTime;
            if (hitBackTimeStep >= hitBackTime)
            {
                // On ice the knockback speed is kept and the player keeps sliding. Elsewhere the
                // player stops dead when control returns.
                if(onIce == false)
                    currentMovement.X = 0;
                state = State.Controllable;
            }
        }

        /// <summary>
        /// Update IFrames
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateIFrames(float deltaTime)
        {
            // Every 0.05 s one IFrame is used and visibility flips, making the player blink. When
            // the count reaches 0 the player is forced visible, so the blink never ends hidden.
            iFrameStep += deltaTime;
            if (iFrameStep >= 0.050f)
            {
                iFrameStep = 0;
                if (currentIFrames > 0)
                {
                    currentIFrames--;

                    invisible = !invisible;
                    if (currentIFrames <= 0)
                        invisible = false;
                }
            }
        }

        /// <summary>
        /// Update input
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateInput(float deltaTime)
        {
            // A fresh Start press opens the menu and returns, skipping all other input for this
            // frame. While bossDefeatedInvulnerable is true the press is used up without opening
            // anything.
            if (InputManager.IsKeyDown_Start())
            {
                if(keyStartReleased == true)
                {
                    keyStartReleased = false;
                    if(bossDefeatedInvulnerable == false)
                    {
                        GameManager.Instance.CurrentMapScreen.ShowMenue();
                        return;
                    }
                }
            }
            else
                keyStartReleased = true;

            //Force
            if (InputManager.IsKeyDown_DirectionRight())
            {
                // Off ice, and on ice in the air, the speed is set straight to 100. Only on icy
                // ground does it rise 2 per frame up to 100.
                flipMode = SpriteEffects.None;
                if (onIce == false)
                    currentMovement.X = 100;
                else if(isOnGround == true)
                {
                    //Increase speed to the right
                    if(currentMovement.X < 100)
                        currentMovement.X += iceAcceleration;
                    else
                        currentMovement.X = 100;
                }
                else
                    currentMovement.X = 100;

                movementInput = true;
            }
            else if (InputManager.IsKeyDown_DirectionLeft())
            {
                // Checked only when right is not held, so with both held, right wins.
                flipMode = SpriteEffects.FlipHorizontally;
                if (onIce == false)
                    currentMovement.X = -100;
                else if(isOnGround == true)
                {
                    //Increase speed to the left
                    if (currentMovement.X > -100)
                        currentMovement.X -= iceAcceleration;
                    else
                        currentMovement.X = -100;
                }
                else
                    currentMovement.X = -100;

                movementInput = true;
            }

            //Stop when keys released
            if (InputManager.IsKeyUp_DirectionRight() && InputManager.IsKeyUp_DirectionLeft())
            {
                // Runs only with both keys up. In the air the player stops at once. On icy ground
                // it glides with iceFriction. Otherwise it stops.
                if(isOnGround == false)
                    currentMovement.X = 0;
                else if(onIce == true)
                {
                    //Decelerate on ice, horizontal movement only
                    currentMovement.X *= iceFriction;
                    // Snaps small speeds to zero so the ice glide ends instead of shrinking
                    // forever.
                    if (currentMovement.X >= -1 && currentMovement.X <= 1)
                        currentMovement.X = 0;
                }
                else
                    currentMovement.X = 0;

                movementInput = false;
            }

            // A ground jump needs a fresh press and clears keyJumpReleased. A jet boost does not
            // clear it, so holding the button keeps this branch running every frame. Example:
            // falling at 180, fourteen frames of -20 reach -100, which is the cap in air.
            if (InputManager.IsKeyDown_Action1())
            {
                if (keyJumpReleased == true)
                {
                    if (isOnGround == true)
                    {
                        keyJumpReleased = false;
                        currentMovement.Y = -JUMP_POWER;
                        AudioPlayer.PlaySound("jump");
                    }
                    else if(GameManager.Instance.CurrentMapScreen.PlayerJetPower > 0
                        && equippedWeapon == Weapon.HyperHeadBuster
                        && GameManager.Instance.CurrentMapScreen.RocketBoostDisabled == false)
                    {
                        // Only the HyperHeadBuster can use the jet. The jet also needs power left
                        // and must not be disabled by the map.
                        jetActive = true;
                        
                        if (inWater == false)
                        {
                            currentMovement.Y -= 20;
                            if (currentMovement.Y < -100)
                                currentMovement.Y = -100;
                        }
                        else
                        {
                            // Under water the thrust is halved (-10 per frame) and capped at -50.
                            currentMovement.Y -= 10;
                            if (currentMovement.Y < -50)
                                currentMovement.Y = -50;
                        }
                    }
                }
            }
            else
            {
                // Letting go halves any upward speed every frame, so a short tap gives a low jump.
                // Example: -250 becomes -125 on the first frame released, then -62.5, with gravity
                // acting as well.
                jetActive = false;
                keyJumpReleased = true;
                if (currentMovement.Y < 0)
                    currentMovement.Y /= 2f;
            }

            // Right shoulder is checked first, so with both held only the right switch happens.
            if (InputManager.IsKeyDown_ShoulderR())
            {
                if (keyWeaponSwitchRReleased == true)
                {
                    keyWeaponSwitchRReleased = false;
                    
                    QuickSwitchWeapon(true);
                }
            }
            else if (InputManager.IsKeyDown_ShoulderL())
            {
                if (keyWeaponSwitchLReleased == true)
                {
                    keyWeaponSwitchLReleased = false;

                    QuickSwitchWeapon(false);
                }
            }

            //Hyper buster
            if (InputManager.IsKeyDown_Action2())
            {
                // A fresh press fires the equipped weapon at once. Holding afterwards charges only
                // with the power chip and the HyperHeadBuster. Any charged shot comes on release,
                // on top of the bullet from the press.
                if (keyShootReleased == true)
                {
                    chargeLevel = 0;
                    chargeColorStep = -0.05f;
                    keyShootReleased = false;
                    ShootBullet();
                }
                else if (GameManager.Instance.Gamedata.PlayerHasPowerChip && equippedWeapon == Weapon.HyperHeadBuster)
                {
                    isCharging = true;
                    UpdateChargingShot(deltaTime);
                }
            }
            else
            {
                // A charge ends only when the button is let go. ReleaseCharge then fires a shot
                // that fits chargeLevel.
                if (isCharging)
                {
                    ReleaseCharge();
                }
                keyShootReleased = true;
            }

            if (InputManager.IsKeyUp_ShoulderR())
                keyWeaponSwitchRReleased = true;
            if (InputManager.IsKeyUp_ShoulderL())
                keyWeaponSwitchLReleased = true;

            //Ladder
            if(InputManager.IsKeyDown_DirectionUp())
            {
                // Grabbing a ladder zeroes all speed, switches off gravity and storm, and lines
                // the player up with the ladder's X.
                CollisionResult resultGameObject = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(Ladder), out resultGameObject))
                {
                    GameObjectBase b = resultGameObject.HitGameObject;
                    if (b != null)
                    {
                        currentMovement = new Vector2();
                        affectedByGravity = false;
                        affectedByStorm = false;
                        position.X = b.Position.X;
                        state = State.ControllableLadder;
                    }
                }
            }
            else if(InputManager.IsKeyDown_DirectionDown() && isOnGround == true)
            {
                Rectangle moveRect = MovedHitBox;
                moveRect.Y += 4;

                CollisionResult resultGameObject = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(moveRect, typeof(Ladder), out resultGameObject))
                {
                    GameObjectBase b = resultGameObject.HitGameObject;
                    if (b != null)
                    {
                        // Climbing down is only allowed when the ladder's top lies below the
                        // hitbox center, meaning the ladder starts under the player's feet. The
                        // player is then set 8 px above that top.
                        if(b.Position.Y > MovedHitBox.Center.Y)
                        {
                            currentMovement = new Vector2();
                            affectedByGravity = false;
                            affectedByStorm = false;
                            position.Y = b.Position.Y - 8;
                            position.X = b.Position.X;
                            state = State.ControllableLadder;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swap textures for the charge color
        /// </summary>
        /// <param name="nr"></param>
        private void ChargeTextureSwap(int nr)
        {
            // Level 0 restores the plain sheet by calling ChangeWeapon. Levels 1 to 3 put on the
            // matching flash texture. Any other positive value falls back to textureCharge1.
            if(nr <= 0)
            {
                ChangeWeapon(Weapon.HyperHeadBuster);
                return;
            }
            Texture2D newTexture = textureCharge1;
            if(nr == 2)
                newTexture = textureCharge2;
            else if(nr == 3)
                newTexture = textureCharge3;

            // Only the body sprites are swapped. The teleport sprites keep their current sheet.
            sprStand.ChangeTexture(newTexture);
            sprJump.ChangeTexture(newTexture);
            sprJetPack.ChangeTexture(newTexture);
            sprHit.ChangeTexture(newTexture);
            sprLadder.ChangeTexture(newTexture);
            sprWalk.ChangeTexture(newTexture);
            sprSpin.ChangeTexture(newTexture);
            sprDieExplosion.ChangeTexture(newTexture);
            sprDash.ChangeTexture(newTexture);
        }

        /// <summary>
        /// Released button, shoot
        /// </summary>
        private void ReleaseCharge()
        {
            isCharging = false;
            // ChargeTextureSwap(0) goes through ChangeWeapon(HyperHeadBuster), which restores the
            // normal textures. Charging only happens with HyperHeadBuster, both in normal control
            // and on a ladder, so releasing keeps the equipped weapon.
            ChargeTextureSwap(0);
            // Levels 6 to 14 fire a small shot at 300 px/s. It uses WeaponID 0 and the shot's
            // default damage.
            if(chargeLevel > 5 && chargeLevel < 15)
            {
                Sprite sprShot = new Sprite("Sprites\\playerBot", 9, 9);
                sprShot.AddFrame(new Point(80, 64), 0.1f);
                sprShot.AddFrame(new Point(89, 64), 0.1f);
                Vector2 shotPosition = new Vector2(MovedHitBox.Center.X + 4, MovedHitBox.Center.Y - 5);
                Vector2 shotMovement = new Vector2(300, 0);
                if(flipMode == SpriteEffects.FlipHorizontally)
                {
                    shotPosition = new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 5);
                    shotMovement.X = -300;
                }
                PlayerWeaponShot shot = new PlayerWeaponShot(shotPosition, sprShot);
                shot.WeaponID = 0;
                shot.DeleteWhenOutsideView = true;
                shot.CurrentMovement = shotMovement;
                AudioPlayer.PlaySound("bullet");
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
            }
            else if(chargeLevel >= 15 && chargeLevel < 25)
            {
                Sprite sprShot = new Sprite("Sprites\\playerBot", 13, 7);
                sprShot.AddFrame(new Point(0, 84), 0.1f);
                sprShot.AddFrame(new Point(16, 84), 0.1f);
                sprShot.AddFrame(new Point(32, 84), 0.1f);
                Vector2 shotPosition = new Vector2(MovedHitBox.Center.X + 4, MovedHitBox.Center.Y - 5);
                Vector2 shotMovement = new Vector2(300, 0);
                if (flipMode == SpriteEffects.FlipHorizontally)
                {
                    shotPosition = new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 5);
                    shotMovement.X = -300;
                }
                PlayerWeaponShot shot = new PlayerWeaponShot(shotPosition, sprShot);
                shot.FlipMode = flipMode;
                shot.DeleteWhenOutsideView = true;
                shot.CurrentMovement = shotMovement;
                shot.WeaponID = 0;
                shot.Damage = 2;
                AudioPlayer.PlaySound("bullet");
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
            }
            else if(chargeLevel >= 25)
            {
                // 25 or more fires the full shot at 310 px/s with Damage 3 and WeaponID 10.
                // StrikeThrough is set, and it is placed 3 px higher than the smaller shots.
                Sprite sprShot = new Sprite("Sprites\\playerBot", 16, 16);
                sprShot.AddFrame(new Point(48, 80), 0.1f);
                sprShot.AddFrame(new Point(64, 80), 0.1f);
                sprShot.AddFrame(new Point(80, 80), 0.1f);
                sprShot.AddFrame(new Point(96, 80), 0.1f);
                Vector2 shotPosition = new Vector2(MovedHitBox.Center.X + 4, MovedHitBox.Center.Y - 8);
                Vector2 shotMovement = new Vector2(310, 0);
                if (flipMode == SpriteEffects.FlipHorizontally)
                {
                    shotPosition = new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 8);
                    shotMovement.X = -310;
                }
                PlayerWeaponShot shot = new PlayerWeaponShot(shotPosition, sprShot);
                shot.FlipMode = flipMode;
                shot.DeleteWhenOutsideView = true;
                shot.CurrentMovement = shotMovement;
                shot.StrikeThrough = true;
                shot.WeaponID = 10;
                shot.Damage = 3;
                AudioPlayer.PlaySound("hyper_buster");
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
            }
        }

        /// <summary>
        /// Update filling shot
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateChargingShot(float deltaTime)
        {
            // Levels start from chargeColorStep = -0.05, so level n arrives after 0.05 + 0.08n s.
            // Level 6 comes at 0.53 s, 15 at 1.25 s and 25 at 2.05 s of holding.
            chargeColorStep += deltaTime;
            if(chargeColorStep >= 0.08f)
            {
                chargeColorStep = 0;
                chargeLevel++;
                // First band: the body flashes between the first charge texture on even levels and
                // normal on odd levels.
                if(chargeLevel > 5 && chargeLevel < 15)
                {
                    if(chargeLevel % 2 == 0)
                    {
                        ChargeTextureSwap(1);
                    }
                    else
                    {
                        ChargeTextureSwap(0);
                    }
                }
                else if(chargeLevel >= 15 && chargeLevel < 25)
                {
                    // Second band: the flash alternates between the second and first charge
                    // textures.
                    if(chargeLevel % 2 == 0)
                    {
                        ChargeTextureSwap(2);
                    }
                    else
                    {
                        ChargeTextureSwap(1);
                    }
                }
                else if(chargeLevel >= 25)
                {
                    // Third band: across each ten levels the texture steps 1,2,3,2,1,2,3,2,1,2, a
                    // back-and-forth pulse through all three colors.
                    int chargeMod = chargeLevel % 10;
                    if(chargeMod == 0)
                    {
                        ChargeTextureSwap(1);
                    }
                    else if (chargeMod == 1)
                    {
                        ChargeTextureSwap(2);
                    }
                    else if (chargeMod == 2)
                    {
                        ChargeTextureSwap(3);
                    }
                    else if (chargeMod == 3)
                    {
                        ChargeTextureSwap(2);
                    }
                    else if (chargeMod == 4)
                    {
                        ChargeTextureSwap(1);
                    }
                    else if (chargeMod == 5)
                    {
                        ChargeTextureSwap(2);
                    }
                    else if (chargeMod == 6)
                    {
                        ChargeTextureSwap(3);
                    }
                    else if (chargeMod == 7)
                    {
                        ChargeTextureSwap(2);
                    }
                    else if (chargeMod == 8)
                    {
                        ChargeTextureSwap(1);
                    }
                    else if (chargeMod == 9)
                    {
                        ChargeTextureSwap(2);
                    }
                }
            }

            //Charge sound
            chargeSoundStep += deltaTime;
            // The sound marks the band: one sound for each of the three. Below level 6 nothing
            // plays.
            if(chargeSoundStep >= 0.2f)
            {
                chargeSoundStep = 0;
                if(chargeLevel > 5 && chargeLevel < 15)
                {
                    AudioPlayer.PlaySound("charge3");
                }
                else if(chargeLevel >= 15 && chargeLevel < 25)
                {
                    AudioPlayer.PlaySound("charge2");
                }
                else if (chargeLevel >= 25)
                {
                    AudioPlayer.PlaySound("charge1");
                }
            }
        }

        /// <summary>
        /// Quick switching of weapon
        /// </summary>
        /// <param name="right">direction of search</param>
        private void QuickSwitchWeapon(bool right)
        {
            // While charging, shoulder presses are ignored, so the charge flash and the weapon
            // textures do not fight.
            if (isCharging == true)
                return;
            // Steps through the weapon numbers 0 to 8, wrapping at the ends, until it finds
            // HyperHeadBuster (always allowed) or a weapon whose boss is down. Nine steps cover
            // the full circle back to the buster. Example: at ThunderBolt (1) with only the flame
            // boss beaten, stepping right skips 2 and stops at FlameBurner (3).
            int nr = (int)equippedWeapon;
            if (right == true)
            {
                for (int u = 0; u < 9; u++)
                {
                    nr++;
                    if (nr > (int)Weapon.PlasmaCannon)
                        nr = 0;

                    //Check gamedata, weapon exists?
                    if (nr == 0 || (nr == 1 && GameManager.Instance.Gamedata.BossDown_ThunderHeadroid == true)
                        || (nr == 2 && GameManager.Instance.Gamedata.BossDown_GarbageHeadroid == true)
                        || (nr == 3 && GameManager.Instance.Gamedata.BossDown_FlameHeadroid == true)
                        || (nr == 4 && GameManager.Instance.Gamedata.BossDown_DarkHeadroid == true)
                        || (nr == 5 && GameManager.Instance.Gamedata.BossDown_AcidHeadroid == true)
                        || (nr == 6 && GameManager.Instance.Gamedata.BossDown_FreezeHeadroid == true)
                        || (nr == 7 && GameManager.Instance.Gamedata.BossDown_BrickHeadroid == true)
                        || (nr == 8 && GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid == true))
                        break;
                }
            }
            else
            {
                // Same search going left, wrapping from 0 to PlasmaCannon. Each weapon is again
                // allowed only if its boss flag is set.
                for (int u = 0; u < 9; u++)
                {
                    nr--;
                    if (nr < 0)
                        nr = (int)Weapon.PlasmaCannon;

                    //Check gamedata, weapon exists?
                    if ((nr == (int)Weapon.PlasmaCannon && GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid == true)
                        || (nr == (int)Weapon.BrickOrbit && GameManager.Instance.Gamedata.BossDown_BrickHeadroid == true)
                        || (nr == (int)Weapon.FreezeBullet && GameManager.Instance.Gamedata.BossDown_FreezeHeadroid == true)
                        || (nr == (int)Weapon.AcidSplash && GameManager.Instance.Gamedata.BossDown_AcidHeadroid == true)
                        || (nr == (int)Weapon.DarkPiercer && GameManager.Instance.Gamedata.BossDown_DarkHeadroid == true)
                        || (nr == (int)Weapon.FlameBurner && GameManager.Instance.Gamedata.BossDown_FlameHeadroid == true)
                        || (nr == (int)Weapon.GarbageSpinner && GameManager.Instance.Gamedata.BossDown_GarbageHeadroid == true)
                        || (nr == (int)Weapon.ThunderBolt && GameManager.Instance.Gamedata.BossDown_ThunderHeadroid == true)
                        || nr == (int)Weapon.HyperHeadBuster)
                        break;
                }
            }
            // Called even when the search lands back on the current weapon. The textures are
            // re-applied and any orbiting bricks are launched.
            ChangeWeapon((Weapon)nr);
        }

        /// <summary>
        /// Update the sprite
        /// </summary>
        /// <param name="deltaTime"></param>
        protected void UpdateSprite(float deltaTime)
        {
            // Cutscene uses the same choice as normal control, so scripted walking via
            // SetMoveInput shows the right sprite. The jet sprite is not shown under water.
            if (state == State.Controllable || state == State.Cutscene)
            {
                if (isOnGround == true)
                {
                    if (movementInput == true)
                        sprite = sprWalk;
                    else
                        sprite = sprStand;
                }
                else
                {
                    if (jetActive == false)
                        sprite = sprJump;
                    else
                    {
                        if(inWater == false)
                            sprite = sprJetPack;
                        else
                            sprite = sprJump;
                    }
                }
            }
            else if(state == State.ControllableLadder)
            {
                // Ladder and spin states always show their fixed sprite. All other states keep the
                // sprite they were given on entry.
                sprite = sprLadder;
            }
            else if (state == State.GarbageSpinner)
            {
                sprite = sprSpin;
            }
        }

        /// <summary>
        /// Set IFrames
        /// </summary>
        /// <param name="iFrames"></param>
        public void SetIFrames(int iFrames)
        {
            // Sets the count directly. Each unit lasts 0.05 s of UpdateIFrames time, and hits are
            // ignored while the count is above zero.
            currentIFrames = iFrames;
        }

        /// <summary>
        /// Got hit, damage
        /// </summary>
        /// <param name="damage">damage</param>
        public void GetHitByEnemy(int damage)
        {
            // A hit is ignored when invulnerable after a boss, during IFrames, or in any state
            // other than normal or ladder control. This includes hits during knockback, special
            // moves and teleporting.
            if (bossDefeatedInvulnerable)
                return;
            if (currentIFrames > 0)
                return;
            if (state != State.Controllable && state != State.ControllableLadder)
                return;

            // IFrames start now, but UpdateBeingHit does not count them down, so the protection
            // lasts the knockback plus the full iFramesNumber.
            currentIFrames = iFramesNumber;
            sprite = sprHit;
            // Gravity is switched back on because a hit on a ladder ends the climb: the state
            // becomes BeingHit or Dieing.
            affectedByGravity = true;
            AudioPlayer.PlaySound("player_hit");
            // Health is clamped at 0. Any hit that reaches or passes zero starts dying.
            GameManager.Instance.CurrentMapScreen.PlayerHealth -= damage;
            if (GameManager.Instance.CurrentMapScreen.PlayerHealth <= 0)
            {
                GameManager.Instance.CurrentMapScreen.PlayerHealth = 0;
                // The player is stopped and the music cut. The hit-spark sprite itself is handed
                // to the effect object, not a copy.
                currentMovement = new Vector2();
                dieStep = 0;
                state = State.Dieing;

                AudioPlayer.StopMusic();
                EffectObject effect = new EffectObject(position, sprHitSpark, false);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);
            }
            else
            {
                //Force
                currentMovement.Y = 0;
                // Knockback goes away from the facing side at 90, with vertical speed cleared.
                // UpdateBeingHit keeps applying it for 0.4 s.
                if (flipMode == SpriteEffects.None)
                    currentMovement.X = -90;
                else
                    currentMovement.X = 90;

                hitBackTimeStep = 0;
                state = State.BeingHit;
            }
        }

        /// <summary>
        /// Instant kill, wont change sprites and stop
        /// </summary>
        public void InstantDeath()
        {
            // Takes effect only in normal control or knockback. It skips IFrames and boss
            // invulnerability, but is ignored on a ladder and during special moves, cutscenes and
            // teleports.
            if (state == State.Controllable || state == State.BeingHit)
            {
                sprite = sprHit;
                GameManager.Instance.CurrentMapScreen.PlayerHealth = 0;
                currentMovement = new Vector2();
                dieStep = 0;
                state = State.Dieing;

                AudioPlayer.StopMusic();
                EffectObject effect = new EffectObject(position, sprHitSpark, false);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);
            }
        }

        /// <summary>
        /// Squeezed by solids, die
        /// </summary>
        public override void GetSqueezedBySolids()
        {
            // Being crushed between solids is handled as an instant death.
            InstantDeath();
        }

        /// <summary>
        /// Landed on ground
        /// </summary>
        /// <param name="hitSolid"></param>
        protected override void OnLanding(Rectangle hitSolid)
        {
            // Any landing ends the jet, so UpdateJetPack can recharge while the player stands on
            // the ground.
            jetActive = false;
            AudioPlayer.PlaySound("landing");
        }

        /// <summary>
        /// Hit the ceiling
        /// </summary>
        /// <param name="hitSolid"></param>
        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            // Hitting a ceiling replaces upward speed with a downward 60, so the player bounces
            // off instead of sticking.
            currentMovement.Y = 60;
        }

        /// <summary>
        /// Shoot with the equipped weapon
        /// </summary>
        protected void ShootBullet()
        {
            // At most three PlayerBullet objects can exist at once. The bullet starts 13 px right
            // of position when facing right and 5 px left when facing left.
            if (equippedWeapon == Weapon.HyperHeadBuster)
            {
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(PlayerBullet)) < 3)
                {
                    int direction = 1;
                    if (flipMode == SpriteEffects.FlipHorizontally)
                        direction = -1;
                    AudioPlayer.PlaySound("bullet");
                    PlayerBullet bullet = new PlayerBullet(new Vector2(position.X + 4 + direction * 9, position.Y + 6), direction);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                }
            }
            else if (equippedWeapon == Weapon.GarbageSpinner)
            {
                // Costs 1 ammo and switches to the GarbageSpinner state. UpdateGarbageSpinner then
                // handles movement, damage and spawning for 0.6 s.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Garbage > 0)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Garbage -= 1;
                    garbageSpinStep = 0;
                    garbageSpinStep2 = 0;
                    AudioPlayer.PlaySound("spin");
                    state = State.GarbageSpinner;
                }
            }
            else if (equippedWeapon == Weapon.DarkPiercer)
            {
                // Costs 1 ammo, sets the dash sprite and direction, and switches to the
                // DarkPiercer state, which UpdateDarkPiercer runs.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Dark > 0)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Dark -= 1;
                    darkPiercerStep = 0;
                    AudioPlayer.PlaySound("darkPiercer");
                    SetSprite(SpriteIndex.Dash);
                    if (flipMode == SpriteEffects.None)
                    {
                        MovementX = 150;
                        darkPiercerDirection = 1;
                    }
                    else
                    {
                        MovementX = -150;
                        darkPiercerDirection = -1;
                    }
                    state = State.DarkPiercer;
                }
            }
            else if (equippedWeapon == Weapon.AcidSplash)
            {
                // Costs 1 ammo for three splashes thrown in falling arcs. Each starts from the
                // same point with less speed, spreading the landing spots.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Acid > 0)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Acid--;
                    int direction = 1;
                    if (flipMode == SpriteEffects.FlipHorizontally)
                        direction = -1;
                    AudioPlayer.PlaySound("throwSmall");
                    AcidSplash splash1 = new AcidSplash(new Vector2(position.X + 4 + direction * 9, position.Y + 6), new Vector2(200 * direction, -80), inWater);
                    AcidSplash splash2 = new AcidSplash(new Vector2(position.X + 4 + direction * 9, position.Y + 6), new Vector2(140 * direction, -65), inWater);
                    AcidSplash splash3 = new AcidSplash(new Vector2(position.X + 4 + direction * 9, position.Y + 6), new Vector2(80 * direction, -50), inWater);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash1);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash3);
                }
            }
            else if (equippedWeapon == Weapon.BrickOrbit)
            {
                // The orbit starts only when no BrickOrbit object exists at all, including
                // launched bricks, and costs 2 of at least 2 ammo. A press while spinning launches
                // the bricks. A press during Appear does nothing.
                if (brickOrbitState == BrickOrbitState.Off)
                {
                    if (GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(BrickOrbit)) == 0
                        && GameManager.Instance.Gamedata.PlayerWeapon_Brick > 1)
                    {
                        GameManager.Instance.Gamedata.PlayerWeapon_Brick -= 2;
                        StartBrickOrbit();
                    }
                }
                else if (brickOrbitState == BrickOrbitState.Spinning)
                {
                    BrickOrbitFly();
                }
            }
            else if (equippedWeapon == Weapon.ThunderBolt)
            {
                // Costs 1 ammo, with at most 4 bolts on screen. Spawn position and speed follow
                // the facing.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Thunder > 0
                    && GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(ThunderBolt)) < 4)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Thunder -= 1;
                    AudioPlayer.PlaySound("thunder_bolt");
                    ThunderBolt bolt;
                    if (flipMode == SpriteEffects.None)
                        bolt = new ThunderBolt(new Vector2(position.X + 14, position.Y + 2), new Vector2(200, 0));
                    else
                        bolt = new ThunderBolt(new Vector2(position.X - 2, position.Y + 2), new Vector2(-200, 0));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt);
                }
            }
            else if (equippedWeapon == Weapon.FlameBurner)
            {
                // Needs at least 2 ammo, costs 2, and allows at most 2 flame wheels at once.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Flame > 1
                    && GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(FlameWheel)) < 2)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Flame -= 2;
                    Vector2 wheelPosition = new Vector2(position.X + 14, position.Y - 4);
                    FlameWheel.Direction wheelDirection = FlameWheel.Direction.Right;
                    if (flipMode == SpriteEffects.FlipHorizontally)
                    {
                        wheelDirection = FlameWheel.Direction.Left;
                        wheelPosition = new Vector2(position.X - 10, position.Y - 4);
                    }
                    FlameWheel wheel = new FlameWheel(wheelPosition, wheelDirection);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wheel);
                }
            }
            else if (equippedWeapon == Weapon.FreezeBullet)
            {
                // Costs 1 ammo, with at most 2 freeze bullets at once. The direction comes from
                // the held keys, checked in order.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Freeze > 0
                    && GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(FreezeBullet)) < 2)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Freeze -= 1;
                    AudioPlayer.PlaySound("bullet");
                    Vector2 bulletPosition = new Vector2(MovedHitBox.Center.X - 5, MovedHitBox.Center.Y - 5);
                    FreezeBullet.Direction bulletDirection = FreezeBullet.Direction.Right;
                    // With neither up nor down held, the bullet follows the facing. Single up or
                    // down aim straight. Down or up paired with one side aims diagonally. Any
                    // other mix, such as up and down together, falls back to the facing.
                    if (InputManager.IsKeyUp_DirectionDown() && InputManager.IsKeyUp_DirectionUp())
                    {
                        if (flipMode == SpriteEffects.None)
                            bulletDirection = FreezeBullet.Direction.Right;
                        else
                            bulletDirection = FreezeBullet.Direction.Left;
                    }
                    else if (InputManager.IsKeyDown_DirectionUp() && InputManager.IsKeyUp_DirectionDown() && InputManager.IsKeyUp_DirectionRight() && InputManager.IsKeyUp_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.Up;
                    else if (InputManager.IsKeyUp_DirectionUp() && InputManager.IsKeyDown_DirectionDown() && InputManager.IsKeyUp_DirectionRight() && InputManager.IsKeyUp_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.Down;
                    else if (InputManager.IsKeyUp_DirectionUp() && InputManager.IsKeyDown_DirectionDown() && InputManager.IsKeyDown_DirectionRight() && InputManager.IsKeyUp_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.RightDown;
                    else if (InputManager.IsKeyDown_DirectionUp() && InputManager.IsKeyUp_DirectionDown() && InputManager.IsKeyDown_DirectionRight() && InputManager.IsKeyUp_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.RightUp;
                    else if (InputManager.IsKeyDown_DirectionUp() && InputManager.IsKeyUp_DirectionDown() && InputManager.IsKeyUp_DirectionRight() && InputManager.IsKeyDown_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.LeftUp;
                    else if (InputManager.IsKeyUp_DirectionUp() && InputManager.IsKeyDown_DirectionDown() && InputManager.IsKeyUp_DirectionRight() && InputManager.IsKeyDown_DirectionLeft())
                        bulletDirection = FreezeBullet.Direction.LeftDown;
                    else if (flipMode == SpriteEffects.None)
                        bulletDirection = FreezeBullet.Direction.Right;
                    else
                        bulletDirection = FreezeBullet.Direction.Left;

                    FreezeBullet bullet = new FreezeBullet(bulletPosition, bulletDirection);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                }
            }
            else if (equippedWeapon == Weapon.PlasmaCannon)
            {
                // Needs at least 2 ammo, costs 2, and allows at most 2 plasma barriers at once.
                if (GameManager.Instance.Gamedata.PlayerWeapon_Plasma > 1
                    && GameManager.Instance.CurrentMapScreen.GameObjectManager.GetObjectCount(typeof(PlasmaBarrier)) < 2)
                {
                    GameManager.Instance.Gamedata.PlayerWeapon_Plasma -= 2;
                    int direction = 1;
                    if (flipMode == SpriteEffects.FlipHorizontally)
                        direction = -1;
                    AudioPlayer.PlaySound("plasma_shot");
                    PlasmaBarrier barrier = new PlasmaBarrier(new Vector2(position.X + 4 + direction * 9, position.Y + 6), direction);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(barrier);
                }
            }
        }

        /// <summary>
        /// Spawn a flying garbage piece
        /// </summary>
        protected void SpawnGarbage()
        {
            // One of eight garbage frames is picked at random: 4 columns by 2 rows of 10 by 12
            // cells.
            Sprite sprGarbage = new Sprite("Sprites\\garbage_headroid", 10, 12);
            int garbageColumn = RandomUtils.RNG.Next(4);
            int garbageRow = RandomUtils.RNG.Next(2);
            sprGarbage.AddFrame(new Point(120 + garbageColumn * 10, garbageRow * 12), 0.1f);
            AudioPlayer.PlaySound("throwSmall");
            Sprite sprExplode = new Sprite("Sprites\\explode1", 24, 24);
            sprExplode.AddFrame(new Point(0, 0), 0.1f);
            sprExplode.AddFrame(new Point(24, 0), 0.05f);
            sprExplode.AddFrame(new Point(48, 0), 0.1f);
            sprExplode.AddFrame(new Point(72, 0), 0.1f);
            sprExplode.AddFrame(new Point(96, 0), 0.1f);
            sprExplode.AddFrame(new Point(120, 0), 0.1f);
            // The piece starts near the player's center and falls under gravity. It is destroyed
            // on hitting a solid, playing the explode animation and sound.
            PlayerWeaponShot garbage = new PlayerWeaponShot(MovedHitBox.Center.ToVector2() - new Vector2(5, 10), sprGarbage.Copy);
            garbage.AffectedByGravity = true;
            garbage.WeaponID = 2;
            garbage.ApplySolidCollision = true;
            garbage.DestroyOnSolidCollision = true;
            // Random sideways speed of ±60 and a random upward launch. The player's own speed is
            // added, so pieces carry the spin's movement.
            garbage.MovementX = RandomUtils.GetFloat(-60, 60);
            garbage.MovementY = RandomUtils.GetFloat(-160, -250);
            garbage.MovementX += MovementX;
            garbage.MovementY += MovementY;
            garbage.DestroySound = "enemy_die";
            garbage.DestroyEffectSprite = sprExplode;
            GameManager.Instance.CurrentGameObjectManager.AddGameObject(garbage);
        }

        /// <summary>
        /// Get state
        /// </summary>
        /// <returns></returns>
        public State GetState()
        {
            // Returns the current state so other code can check it, for example to see whether the
            // player is in a cutscene.
            return state;
        }
        /// <summary>
        /// Set state
        /// </summary>
        /// <param name="state"></param>
        public void SetState(State state)
        {
            // Sets the state and nothing else. Gravity, storm, movement and sprite are left as
            // they are, so callers must set any of those the new state needs.
            this.state = state;
        }

        /// <summary>
        /// Set sprite
        /// </summary>
        /// <param name="spriteIndex">index</param>
        public void SetSprite(SpriteIndex spriteIndex)
        {
            // Sets the sprite right away. UpdateSprite may replace it on the next frame in states
            // where it picks sprites itself.
            if (spriteIndex == SpriteIndex.JetPack)
                sprite = sprJetPack;
            else if (spriteIndex == SpriteIndex.Dash)
                sprite = sprDash;
            else if (spriteIndex == SpriteIndex.Stand)
                sprite = sprStand;
            else if (spriteIndex == SpriteIndex.Jump)
                sprite = sprJump;
            else if (spriteIndex == SpriteIndex.Walk)
                sprite = sprWalk;
            else if (spriteIndex == SpriteIndex.Ladder)
                sprite = sprLadder;
            else if (spriteIndex == SpriteIndex.GetHit)
                sprite = sprHit;
            else if (spriteIndex == SpriteIndex.TeleportOut)
                sprite = sprTeleportOut;
            else if (spriteIndex == SpriteIndex.TeleportIn)
                sprite = sprTeleportIn;
        }
        /// <summary>
        /// Update the current sprite
        /// </summary>
        /// <param name="deltaTime"></param>
        public void UpdateSpriteAnimation(float deltaTime)
        {
            // Advances only the animation of the current sprite. Callers such as cutscenes use it
            // without running Update.
            if(sprite != null)
                sprite.Update(deltaTime, animationSpeed);
        }

        public void StartTeleport(Point tilePosition, bool initbossFight)
        {
            // Starts the teleport: input, movement and sprite are cleared and the out animation
            // plays. When it finishes, TeleportOutAnimDone hides the player.
            teleportTilePosition = tilePosition;
            teleportInitbossFight = initbossFight;
            state = State.Teleporting;
            ResetMoveInput();
            currentMovement = new Vector2();
            // Reset before the callback is attached, so the animation plays from its first frame
            // every time.
            sprTeleportOut.Reset();
            sprTeleportOut.SetActionOnFinished(new Action(TeleportOutAnimDone));
            sprite = sprTeleportOut;
            AudioPlayer.PlaySound("teleportOut");

            //Start flash in teleport out animation
            ScreenFlash flash = new ScreenFlash(0, 1, 3.6f, 0.5f, Color.Black, new Action(TeleportIn), new Action(DoTeleport));
            // The flash is added to the GUI object manager. It receives TeleportIn and DoTeleport
            // as callbacks, and ScreenFlash decides when each runs.
            GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(flash);
        }

        /// <summary>
        /// Start animation in teleport
        /// </summary>
        private void TeleportIn()
        {
            // Makes the player face right and visible again, then plays the in animation.
            // TeleportInAnimDone runs when that animation finishes.
            flipMode = SpriteEffects.None;
            sprTeleportIn.Reset();
            sprTeleportIn.SetActionOnFinished(new Action(TeleportInAnimDone));
            sprite = sprTeleportIn;
            invisible = false;
            AudioPlayer.PlaySound("teleportIn");
        }

        /// <summary>
        /// Animation is done, start boss or controll
        /// </summary>
        private void TeleportInAnimDone()
        {
            // Always ends on the stand sprite. The state is Controllable for a plain teleport, or
            // Cutscene with the two-part boss music when a boss fight follows.
            sprite = sprStand;
            if(teleportInitbossFight == false)
            {
                state = State.Controllable;
            }
            else
            {
                AudioPlayer.PlayMusicTwoParts("boss_part1", "boss_part2", 6);
                state = State.Cutscene;
            }
        }

        /// <summary>
        /// Teleport now
        /// </summary>
        private void DoTeleport()
        {
            // Turns the stored tile into pixels, 16 px per tile, minus 8 on X and 4 on Y. Example:
            // tile (10, 5) gives position (152, 76). The screen area is then set for the new
            // position.
            position = new Vector2((teleportTilePosition.X * 16) -8, (teleportTilePosition.Y * 16) - 4);
            GameManager.Instance.CurrentMapScreen.SetScreenArea(position);
        }

        /// <summary>
        /// Animation is done
        /// </summary>
        private void TeleportOutAnimDone()
        {
            // The player stays hidden until TeleportIn makes it visible again.
            invisible = true;
        }
    }
}
