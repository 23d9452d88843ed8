/*
 * Runs a boss's life from a scripted drop-in entrance, through filling its health bar and cycling
 * attack patterns, to its defeat and the weapon-award cutscene. A BossState value picks which
 * per-frame handler Update calls, and each handler moves the boss to the next state when its timer
 * or condition is met. Subclasses supply the opening and following Pattern objects, and collision
 * callbacks reach whichever pattern is running. On defeat, MapScreen.EnableRefights chooses
 * between the weapon cutscene and a short refight wrap-up that drops a health pickup and deletes
 * the boss.
 */
using System;
using Microsoft.Xna.Framework;
using QuariNia.Screens;
using QuariNia.GameObjects.Items;

namespace QuariNia.GameObjects.Bosses
{
    public class BossBase : EnemyBase
    {
        /// <summary>
        /// Top-level phases, entered in declaration order; GetDefeated starts only when a subclass
        /// calls EnterGetDefeatedState.
        /// </summary>
        public enum BossState
        {
            Intro,
            FillHPBar,
            Patterns,
            GetDefeated,
            GetWeapon
        }

        /// <summary>
        /// Sub-steps of the Intro phase; Done is set only when the boss leaves Intro for FillHPBar.
        /// </summary>
        public enum IntroState
        {
            Falling,
            Pose,
            Done
        }

        /// <summary>
        /// Sub-steps of the weapon cutscene after a defeat with refights off, advanced by
        /// UpdateGetWeapon.
        /// </summary>
        public enum GetWeaponState
        {
            Wait,
            PlayFanfare,
            PlayerFlyAway,
            Done
        }

        /// <summary>
        /// Subclasses must assign these before Initialize and the intro, which swap between them
        /// and call methods on sprIntro.
        /// </summary>
        protected Sprite sprIntro;
        protected Sprite sprStand;
        protected Sprite sprFalling;
        protected Sprite sprDie;

        protected BossState bossState;

        protected Pattern currentPattern;

        /// <summary>
        /// When true, the intro stops after the pose and the boss stays in the Intro state with the
        /// standing sprite.
        /// </summary>
        protected bool bossIntroScreen;

        protected IntroState introState;
        /// <summary>
        /// Landing height for the intro fall, taken from the constructor position before Initialize
        /// lifts the boss.
        /// </summary>
        protected float targetY;
        /// <summary>
        /// Seconds since the last health tick while the bar fills.
        /// </summary>
        protected float barFillStep;

        protected float getDefeatedStep;
        protected GetWeaponState getWeaponState;
        protected float getWeaponStep;

        /// <summary>
        /// Row of the shared defeat explosion sheet; each row is 20 pixels tall.
        /// </summary>
        protected int bossDefeatIndex;

        public BossBase(Vector2 position, bool bossIntroScreen) : base(position)
        {
            this.bossIntroScreen = bossIntroScreen;
            targetY = position.Y;
        }

        public override void Update(float deltaTime)
        {
            if (bossState == BossState.Intro)
            {
                UpdateIntro(deltaTime);
            }
            else if (bossState == BossState.FillHPBar)
            {
                UpdateFillHPBar(deltaTime);
            }
            else if (bossState == BossState.Patterns)
            {
                UpdatePatterns(deltaTime);
            }
            else if (bossState == BossState.GetDefeated)
            {
                UpdateGetDefeated(deltaTime);
            }
            else if (bossState == BossState.GetWeapon)
            {
                UpdateGetWeapon(deltaTime);
            }
            // The base update runs after the state handler in every state.
            base.Update(deltaTime);
        }

        public override void Initialize()
        {
            bossState = BossState.Intro;
            introState = IntroState.Falling;

            // Starts the boss 176 units above its landing height; built at Y 200, it begins at 24
            // and falls back to 200.
            position.Y -= 176;

            sprite = sprFalling;
        }

        protected void UpdateIntro(float deltaTime)
        {
            if (introState == IntroState.Falling)
            {
                // MovementY accumulates GravityForce each frame while gravity is off, so the fall
                // speeds up until the boss reaches targetY.
                if (position.Y < targetY)
                {
                    if (!affectedByGravity)
                    {
                        MovementY += GameManager.Instance.GravityForce;
                    }
                }
                else
                {
                    // Snaps exactly onto targetY, since the last frame of the fall can overshoot,
                    // then plays the pose animation, which calls IntroPoseFinished when it ends.
                    sprIntro.SetActionOnFinished(IntroPoseFinished);
                    sprite = sprIntro;
                    MovementY = 0;
                    position.Y = targetY;
                    applySolidCollision = true;
                    AudioPlayer.PlaySound("landing");
                    introState = IntroState.Pose;
                }
            }
        }

        /// <summary>
        /// Called from the intro sprite's finish action, not from Update.
        /// </summary>
        protected void IntroPoseFinished()
        {
            sprite = sprStand;

            if (!bossIntroScreen)
            {
                introState = IntroState.Done;
                bossState = BossState.FillHPBar;
                // Subclasses choose their bar graphic through GetBarSheetPosition.
                GameManager.Instance.CurrentMapScreen.SetBossBar(GetBarSheetPosition());
            }
        }

        protected virtual Point GetBarSheetPosition()
        {
            return Point.Zero;
        }

        protected void UpdateFillHPBar(float deltaTime)
        {
            barFillStep += deltaTime;
            // Adds one health point every 0.07 seconds; the fill ends once BossHealth passes 19,
            // so from 0 it takes 20 ticks, about 1.4 seconds, before the player regains control.
            if (barFillStep >= 0.07f)
            {
                barFillStep = 0;
                AudioPlayer.PlaySound("health");
                GameManager.Instance.CurrentMapScreen.BossHealth++;
                if (GameManager.Instance.CurrentMapScreen.BossHealth > 19)
                {
                    GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Controllable);
                    bossState = BossState.Patterns;
                }
            }
        }

        protected virtual void UpdatePatterns(float deltaTime)
        {
            // The first call only builds and initializes the opening pattern, so that pattern's
            // first Update runs on the next frame.
            if (currentPattern == null)
            {
                currentPattern = FirstPattern();
                currentPattern.Initialize();
            }
            else
            {
                currentPattern.Update(deltaTime);
                // A finished pattern gets Finished before NextPattern picks its successor, and the
                // successor is initialized before it is updated.
                if (currentPattern.IsFinished)
                {
                    currentPattern.Finished();
                    Pattern nextPattern = NextPattern(currentPattern);
                    if (nextPattern != null)
                    {
                        currentPattern = nextPattern;
                        currentPattern.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the music so the defeat and the later fanfare play without it.
        /// </summary>
        protected void EnterGetDefeatedState()
        {
            bossState = BossState.GetDefeated;
            AudioPlayer.StopMusic();
        }

        protected virtual void UpdateGetDefeated(float deltaTime)
        {
            // The sprite check makes this setup run only on the first defeated frame: the boss
            // freezes in place with gravity off.
            if (sprite != sprDie)
            {
                affectedByGravity = false;
                currentMovement = Vector2.Zero;
                sprite = sprDie;
            }

            getDefeatedStep += deltaTime;
            // After 1.5 seconds in the dying pose the boss explodes.
            if (getDefeatedStep >= 1.5f)
            {
                Explode();
            }
        }

        protected void Explode()
        {
            // Four 16 by 20 frames, 0.15 seconds each, taken from the row picked by
            // bossDefeatIndex; index 2 reads y 40 at x 0, 16, 32 and 48.
            Sprite sprExplosion = new Sprite("Sprites\\boss_defeat", 16, 20);
            sprExplosion.AddFrame(new Point(0, bossDefeatIndex * 20), 0.15f);
            sprExplosion.AddFrame(new Point(16, bossDefeatIndex * 20), 0.15f);
            sprExplosion.AddFrame(new Point(32, bossDefeatIndex * 20), 0.15f);
            sprExplosion.AddFrame(new Point(48, bossDefeatIndex * 20), 0.15f);
            Rectangle myBox = MovedHitBox;
            Point defeatCenter = myBox.Center;
            // Subtracting half a frame (8, 10) centers the explosion on the hitbox center.
            Vector2 explodeCenter = defeatCenter.ToVector2() - new Vector2(8, 10);
            Utils.BotDefeatExplosion(explodeCenter, sprExplosion);

            invisible = true;
            // With refights off, the boss stays as an invisible object that runs the weapon
            // cutscene, and the player is made invulnerable meanwhile.
            if (!MapScreen.EnableRefights)
            {
                Player player = Utils.GetPlayer();
                if (player != null)
                {
                    player.SetBossDefeatedInvulnerable(true);
                }
                getWeaponState = GetWeaponState.Wait;
                bossState = BossState.GetWeapon;
            }
            else
            {
                // Refight path: brief invulnerability, bar hidden, subclass hook, any teleporter
                // activated, a big health pickup placed, music resumed, and the boss marked for
                // deletion.
                Player player = Utils.GetPlayer();
                if (player != null)
                {
                    player.SetIFrames(20);
                }
                GameManager.Instance.CurrentMapScreen.HideBossBar();
                DefeatedInRefight();
                Teleporter teleporter = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObject<Teleporter>();
                if (teleporter != null)
                {
                    teleporter.Activate();
                }
                Rectangle box = MovedHitBox;
                // Centers the 16-pixel health pickup on the hitbox, so integer 16/2 gives an
                // offset of 8.
                float healthPosX = box.Center.X - 16/2;
                box = MovedHitBox;
                HealthBig healthBig = new HealthBig(new Vector2(healthPosX, box.Center.Y - 16/2), -1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(healthBig);
                AudioPlayer.PlayMusic("leak1", true);
                delete = true;
            }
        }

        /// <summary>
        /// Hook for subclasses, called during a refight defeat before the teleporter is activated
        /// and the pickup is placed.
        /// </summary>
        protected virtual void DefeatedInRefight()
        {
        }

        protected virtual void UpdateGetWeapon(float deltaTime)
        {
            if (getWeaponState == GetWeaponState.Wait)
            {
                getWeaponStep += deltaTime;
                // Waits 2 seconds in silence, then plays the victory fanfare once without looping.
                if (getWeaponStep >= 2)
                {
                    getWeaponStep = 0;
                    AudioPlayer.PlayMusic("victory", false);
                    getWeaponState = GetWeaponState.PlayFanfare;
                }
            }
            else if (getWeaponState == GetWeaponState.PlayFanfare)
            {
                getWeaponStep += deltaTime;
                // Checks whether the fanfare has ended only every 0.5 seconds, then stops the
                // player, equips the default weapon and switches it to cutscene control with the
                // jetpack sprite.
                if (getWeaponStep >= 0.5f)
                {
                    getWeaponStep = 0;
                    if (!AudioPlayer.IsMusicPlaying())
                    {
                        getWeaponState = GetWeaponState.PlayerFlyAway;

                        GameManager.Instance.CurrentMapScreen.GetPlayer().CurrentMovement = Vector2.Zero;
                        GameManager.Instance.CurrentMapScreen.GetPlayer().ChangeWeapon(Player.Weapon.HyperHeadBuster);
                        GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Cutscene);
                        GameManager.Instance.CurrentMapScreen.GetPlayer().SetSprite(Player.SpriteIndex.JetPack);
                    }
                }
            }
            else if (getWeaponState == GetWeaponState.PlayerFlyAway)
            {
                // Moves the player up at 100 units per second and animates it by hand, since
                // cutscene state is set.
                GameManager.Instance.CurrentMapScreen.GetPlayer().Y -= 100 * deltaTime;
                GameManager.Instance.CurrentMapScreen.GetPlayer().UpdateSpriteAnimation(deltaTime);
                AudioPlayer.PlaySoundWhenNotPlaying("jetpack");

                // Once the player is 32 units above the top of the current screen area, the state
                // goes to Done, so the fade is requested only once.
                if (GameManager.Instance.CurrentMapScreen.GetPlayer().Y < GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Y - 32)
                {
                    // Go to new screen
                    getWeaponState = GetWeaponState.Done;

                    // Matching uses the exact runtime type, so a subclass of any listed boss gets
                    // the default HyperHeadBuster.
                    Player.Weapon weapon = Player.Weapon.HyperHeadBuster;
                    if (GetType().Equals(typeof(GarbageHeadroid)))
                    {
                        weapon = Player.Weapon.GarbageSpinner;
                    }
                    else if (GetType().Equals(typeof(AcidHeadroid)))
                    {
                        weapon = Player.Weapon.AcidSplash;
                    }
                    else if (GetType().Equals(typeof(DarkHeadroid)))
                    {
                        weapon = Player.Weapon.DarkPiercer;
                    }
                    else if (GetType().Equals(typeof(BrickHeadroid)))
                    {
                        weapon = Player.Weapon.BrickOrbit;
                    }
                    else if (GetType().Equals(typeof(ThunderHeadroid)))
                    {
                        weapon = Player.Weapon.ThunderBolt;
                    }
                    else if (GetType().Equals(typeof(FlameHeadroid)))
                    {
                        weapon = Player.Weapon.FlameBurner;
                    }
                    else if (GetType().Equals(typeof(FreezeHeadroid)))
                    {
                        weapon = Player.Weapon.FreezeBullet;
                    }
                    else if (GetType().Equals(typeof(PlasmaHeadroid)))
                    {
                        weapon = Player.Weapon.PlasmaCannon;
                    }

                    GameManager.Instance.FadeToScreen(new GetWeaponScreen(weapon));
                }
            }
        }

        /// <summary>
        /// The base versions return plain Pattern objects; boss subclasses override these to build
        /// their attack sequence.
        /// </summary>
        protected virtual Pattern FirstPattern()
        {
            return new Pattern(this);
        }

        /// <summary>
        /// Returning null keeps the finished pattern as the current one.
        /// </summary>
        protected virtual Pattern NextPattern(Pattern finishedPattern)
        {
            return new Pattern(this);
        }

        /// <summary>
        /// Collisions before the first pattern starts, such as during the intro fall, are ignored;
        /// afterwards the current pattern handles them, as do the two handlers below.
        /// </summary>
        protected override void OnLanding(Rectangle hitSolid)
        {
            if (currentPattern != null)
            {
                currentPattern.OnLanding(hitSolid);
            }
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            if (currentPattern != null)
            {
                currentPattern.OnHitCeiling(hitSolid);
            }
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            if (currentPattern != null)
            {
                currentPattern.OnHitWall(hitSolid);
            }
        }
    }
}
