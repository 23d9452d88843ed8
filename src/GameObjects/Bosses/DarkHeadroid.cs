/*
 * Defines a jumping, shooting boss whose behaviour is a chain of Pattern objects. The base class
 * asks FirstPattern for the first pattern, then calls NextPattern each time a pattern sets
 * IsFinished. NextPattern cycles through jumps, waits and shots, and adds the darkness charge once
 * health drops to 10 or less. Patterns drive the boss through its public SetSprite, LookAtPlayer,
 * Vanished and Appear members. They also share the map screen's DarknessAlpha with Draw, which
 * fades the boss and its charge overlay as the screen darkens. GetHitByPlayer maps each weapon ID
 * to a fixed damage or a reflection before the base class applies it.
 */
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.Bosses
{
    public class DarkHeadroid : BossBase
    {
        /// <summary>
        /// Logical sprite names that SetSprite maps to the concrete Sprite fields, so patterns
        /// never touch those fields directly.
        /// </summary>
        public enum SpriteIndex
        {
            Stand,
            Fall,
            Shoot,
            Die,
            ShootAir,
            ChargeAttack,
            Pose
        }

        /// <summary>
        /// Holds the boss in place for a fixed number of seconds, facing the player, between the
        /// attack patterns.
        /// </summary>
        public class Pattern_Wait : Pattern
        {
            /// <summary>
            /// Remaining wait in seconds, counted down by Update.
            /// </summary>
            private float time;
            public Pattern_Wait(BossBase bossObject, int id, float time)
                : base(bossObject)
            {
                this.PatternID = id;
                this.time = time;
            }
            public override void Initialize()
            {
                bossObject.LookAtPlayer();
            }
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                // Finishes on the first frame where the accumulated deltas reach the requested
                // time. With 0.2 s at 60 fps that is the 12th frame, so the wait may overrun by up
                // to one frame.
                time -= deltaTime;
                if (time <= 0)
                {
                    this.IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Launches the boss upward and toward the player, and finishes only when the base class
        /// reports a landing.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            public Pattern_Jump(BossBase bossObject, int id)
                : base(bossObject)
            {
                this.PatternID = id;
            }
            public override void Initialize()
            {
                var player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Fall, null);
                // Upward launch speed, where negative Y is up. The same value is used by
                // Pattern_AirShoot.
                bossObject.MovementY = -340f;
                // Next(3) returns 0, 1 or 2, so the horizontal speed is 30, 60 or 90 toward the
                // player. When the player's hit box X equals the boss's, the else branch sends the
                // jump to the right.
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                {
                    bossObject.MovementX = -30f - 30f * RandomUtils.RNG.Next(3);
                }
                else
                {
                    bossObject.MovementX = 30f + 30f * RandomUtils.RNG.Next(3);
                }
            }
            /// <summary>
            /// Stops the horizontal drift and turns to face the player before the next pattern
            /// starts.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0f;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        /// <summary>
        /// Plays the standing shoot animation and fires one horizontal bullet partway through it.
        /// Completion is tied to the animation's finish callback rather than to a timer.
        /// </summary>
        public class Pattern_ShootStand : Pattern
        {
            /// <summary>
            /// Guards against spawning more than one bullet, since Update keeps running until the
            /// animation ends.
            /// </summary>
            private bool shot;
            private float timeStep;
            public Pattern_ShootStand(BossBase bossObject, int id)
                : base(bossObject)
            {
                this.PatternID = id;
            }
            public override void Initialize()
            {
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Shoot, ShootAnimFinished);
                AudioPlayer.PlaySound("throwSmall");
            }
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (!shot)
                {
                    timeStep += deltaTime;
                    // The bullet appears 0.12 s in, which is about the third of the five 0.04 s
                    // frames of sprShootStand.
                    if (timeStep >= 0.12f)
                    {
                        shot = true;
                        SpawnShot();
                    }
                }
            }
            /// <summary>
            /// Builds a fresh 14 by 14 animated bullet each call, so no sprite state is shared
            /// between bullets.
            /// </summary>
            private void SpawnShot()
            {
                var enemyBulletSprite = new Sprite("Sprites\\dark_headroid", 14, 14);
                enemyBulletSprite.AddFrame(new Point(196, 56), 0.1f);
                enemyBulletSprite.AddFrame(new Point(210, 56), 0.1f);
                enemyBulletSprite.AddFrame(new Point(196, 70), 0.1f);
                enemyBulletSprite.AddFrame(new Point(210, 70), 0.1f);
                // Subtracting 7, half the 14-pixel bullet size, from each coordinate centers the
                // bullet on the boss's hit box.
                EnemyBullet bullet = new EnemyBullet(new Vector2(bossObject.MovedHitBox.Center.X - 7, bossObject.MovedHitBox.Center.Y - 7), enemyBulletSprite, 3);
                bullet.Invulnerable = true;
                bullet.ApplySolidCollision = true;
                // Defaults to moving left. It stays left if there is no player or the player is
                // not strictly to the right of the boss.
                bullet.MovementX = -200f;
                if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
                {
                    if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X > bossObject.MovedHitBox.Center.X)
                    {
                        bullet.FlipMode = SpriteEffects.FlipHorizontally;
                        bullet.MovementX = 200f;
                    }
                }
                bullet.DestroyOnSolidCollision = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
            }
            /// <summary>
            /// Runs as the shoot animation's finish callback. It resets the sprite and ends the
            /// pattern, and NextPattern then picks the successor.
            /// </summary>
            private void ShootAnimFinished()
            {
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        /// <summary>
        /// Jumps, hovers in mid-air firing a set number of aimed bullets, then falls. The State
        /// field advances in one direction only: Jumping, then Shooting, then Falling.
        /// </summary>
        public class Pattern_AirShoot : Pattern
        {
            public enum State
            {
                Jumping,
                Shooting,
                Falling
            }
            /// <summary>
            /// Current phase. Falling does nothing in Update and just waits for OnLanding.
            /// </summary>
            State state;
            /// <summary>
            /// Shots still to fire, decremented per shot. With 0 the boss hovers 0.3 s and then
            /// falls.
            /// </summary>
            int nrOfShots;
            float timeStep;
            public Pattern_AirShoot(BossBase bossObject, int id, int nrOfShots)
                : base(bossObject)
            {
                this.nrOfShots = nrOfShots;
                this.PatternID = id;
            }
            public override void Initialize()
            {
                bossObject.LookAtPlayer();
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Fall, null); 
                bossObject.MovementY = -340f;
                state = State.Jumping;
            }
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (state == State.Jumping)
                {
                    // After 0.7 s of rising, the boss is frozen in place with all movement cleared
                    // and gravity off, so it hovers while shooting.
                    timeStep += deltaTime;
                    if (timeStep >= 0.7f)
                    {
                        // timeStep is reset on every phase change so each phase measures its own
                        // interval.
                        timeStep = 0f;
                        bossObject.CurrentMovement = default(Vector2);
                        bossObject.AffectedByGravity = false;
                        bossObject.LookAtPlayer();
                        ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.ShootAir, null);
                        state = State.Shooting;
                    }
                }
                else if (state == State.Shooting)
                {
                    timeStep += deltaTime;
                    // One step every 0.3 s. With 3 shots, the shots fire at 0.3, 0.6 and 0.9 s
                    // into the hover, and at 1.2 s the boss re-enables gravity and falls.
                    if (timeStep >= 0.3f)
                    {
                        timeStep = 0f;
                        if (nrOfShots > 0)
                        {
                            nrOfShots--;
                            SpawnShot();
                        }
                        else
                        {
                            ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                            bossObject.AffectedByGravity = true;
                            state = State.Falling;
                        }
                    }
                }
            }
            /// <summary>
            /// Like Pattern_ShootStand's shot, but aimed straight at the player's hit box center
            /// instead of fired horizontally.
            /// </summary>
            private void SpawnShot()
            {
                AudioPlayer.PlaySound("throwSmall");
                var enemyBulletSprite = new Sprite("Sprites\\dark_headroid", 14, 14);
                enemyBulletSprite.AddFrame(new Point(196, 56), 0.1f);
                enemyBulletSprite.AddFrame(new Point(210, 56), 0.1f);
                enemyBulletSprite.AddFrame(new Point(196, 70), 0.1f);
                enemyBulletSprite.AddFrame(new Point(210, 70), 0.1f);
                EnemyBullet bullet = new EnemyBullet(new Vector2(bossObject.MovedHitBox.Center.X - 7, bossObject.MovedHitBox.Center.Y - 7), enemyBulletSprite, 3);
                bullet.Invulnerable = true;
                bullet.ApplySolidCollision = true;
                if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
                {
                   // Normalizing and scaling by 200 keeps the speed fixed whatever the distance.
                   // For example, a player 30 right and 40 below gives (30, 40), normalized to
                   // (0.6, 0.8), which becomes (120, 160).
                   Vector2 bulletMovement = (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.ToVector2()-bossObject.MovedHitBox.Center.ToVector2());
                    bulletMovement.Normalize();
                    bulletMovement *= 200f;
                    bullet.CurrentMovement = bulletMovement;
                }
                else
                {
                    // Without a player, the shot follows the boss's facing: FlipMode.None shoots
                    // left, and any flipped mode shoots right.
                    if (bossObject.FlipMode == SpriteEffects.None)
                    {
                        bullet.MovementX = -200f;
                    }
                    else
                    {
                        bullet.MovementX = 200f;
                    }
                }
                // The bullet sprite is flipped only when the resulting motion has a rightward
                // component, including aimed diagonal shots.
                if (bullet.MovementX > 0f)
                {
                    bullet.FlipMode = SpriteEffects.FlipHorizontally;
                }
                bullet.DestroyOnSolidCollision = true;

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
            }
            /// <summary>
            /// The same landing handling as Pattern_Jump: stop drifting, face the player, and end
            /// the pattern.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0f;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        /// <summary>
        /// Darkness charge, used only once health is 10 or less. The boss poses, the screen darkens
        /// and the boss becomes harmless and untouchable. After a delay it reappears beside the
        /// player and charges horizontally while the light returns.
        /// </summary>
        public class Pattern_DarkPiercer : Pattern
        {
            public enum State
            {
                Pose,
                TurnDark,
                Vanished,
                TurnLightOn,
                ChargeAttack,
                Done
            }
            /// <summary>
            /// Starts at Pose, the enum's default value, because the field is never assigned before
            /// the first Update.
            /// </summary>
            State state;
            float timeStep;
            public Pattern_DarkPiercer(BossBase bossObject, int id)
                : base(bossObject)
            {
                this.PatternID = id;
            }
            public override void Initialize()
            {
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Pose, PoseDone);
            }
            /// <summary>
            /// Finish callback for the pose animation. It only swaps the sprite back to Stand,
            /// while the Pose state keeps its own 0.55 s timer.
            /// </summary>
            private void PoseDone()
            {
                ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
            }
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (state == State.Pose)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 0.55f)
                    {
                        timeStep = 0f;
                        // Controlled mode lets this pattern drive DarknessAlpha by hand in the
                        // following states.
                        GameManager.Instance.CurrentMapScreen.SetDarkness(MapScreen.DarknessMode.Controlled);
                        state = State.TurnDark;
                    }
                }
                else if (state == State.TurnDark)
                {
                    // Rising at 4 per second, the alpha goes from 0 to 1 in about 0.25 s. Draw
                    // reads the same value, so the boss fades out as the screen darkens.
                    GameManager.Instance.CurrentMapScreen.DarknessAlpha += 4f * deltaTime;
                    if (GameManager.Instance.CurrentMapScreen.DarknessAlpha >= 1f)
                    {
                        state = State.Vanished;
                        // In this state timeStep counts down from 2 seconds plus
                        // RandomUtils.GetFloat(2) instead of counting up.
                        timeStep = 2f + RandomUtils.GetFloat(2f);
                        ((DarkHeadroid)bossObject).Vanished();
                    }
                }
                else if (state == State.Vanished)
                {
                    timeStep -= deltaTime;
                    if (timeStep <= 0f)
                    {
                        timeStep = 0f;
                        ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.ChargeAttack);
                        // Test rectangle with the boss's hit box size. Its position is filled in
                        // per side and checked against solid tiles before the boss is placed.
                        Rectangle posRect = new Rectangle(0, 0, bossObject.HitBox.Width, bossObject.HitBox.Height);
                        bool leftRight = true;
                        // About a 50 percent chance to try the player's left side first.
                        if (RandomUtils.RNG.Next(100) < 50)
                        {
                            leftRight = false;
                        }
                        if (leftRight)
                        {
                            // Left side: the test box starts 32 pixels left of the player's hit
                            // box and 8 pixels above the player's Y.
                            posRect.X = GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.X - 32;
                            posRect.Y = (int)GameManager.Instance.CurrentMapScreen.GetPlayer().Y - 8;
                            // If that spot is solid or left of the visible screen area, the boss
                            // goes to the right side instead, facing left.
                            if (GameManager.Instance.CurrentMapScreen.SolidCollision(posRect, null)
                                || posRect.X < GameManager.Instance.CurrentMapScreen.CurrentScreenArea.X)
                            {
                                leftRight = false;
                                bossObject.Position = new Vector2(GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Right + 32, posRect.Y);
                                bossObject.FlipMode = SpriteEffects.None;
                            }
                            else
                            {
                                // Subtracting HitBox.X places the boss so that its hit box, not
                                // its sprite origin, lands on the tested X. It is flipped to face
                                // right, toward the player.
                                bossObject.Position = new Vector2(posRect.X - bossObject.HitBox.X, posRect.Y);
                                bossObject.FlipMode = SpriteEffects.FlipHorizontally;
                            }
                        }
                        else
                        {
                            posRect.X = GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Right + 32;
                            posRect.Y = (int)GameManager.Instance.CurrentMapScreen.GetPlayer().Y - 8;
                            // Right side mirrored: if the spot is blocked or past the screen's
                            // right edge, the boss goes to the left side and faces right.
                            if (GameManager.Instance.CurrentMapScreen.SolidCollision(posRect, null)
                                || posRect.Right > GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Right)
                            {
                                leftRight = true;
                                bossObject.Position = new Vector2(GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.X - 32, posRect.Y);
                                bossObject.FlipMode = SpriteEffects.FlipHorizontally;
                            }
                            else
                            {
                                bossObject.Position = new Vector2(GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Right + 32, posRect.Y);
                                bossObject.FlipMode = SpriteEffects.None;
                            }
                        }
                        // Last resort. If the chosen position still overlaps solid ground, the
                        // boss returns to where it was constructed and faces the player.
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(bossObject.MovedHitBox, null))
                        {
                            bossObject.Position = ((DarkHeadroid)bossObject).StartPosition;
                            bossObject.LookAtPlayer();
                        }
                        bossObject.AffectedByGravity = false;
                        state = State.TurnLightOn;
                        // The charge follows the facing set above: FlipMode.None charges left at
                        // 150, and any other mode charges right.
                        if (bossObject.FlipMode == SpriteEffects.None)
                        {
                            bossObject.MovementX = -150f;
                        }
                        else
                        {
                            bossObject.MovementX = 150f;
                        }
                        AudioPlayer.PlaySound("darkPiercer");
                        ((DarkHeadroid)bossObject).Appear();
                        ((DarkHeadroid)bossObject).SetChargeAttackSprite(true);
                    }
                }
                else if (state == State.TurnLightOn)
                {
                    // Fades back at 4 per second, about 0.25 s. The boss is already charging at
                    // 150 during this time because MovementX was set above.
                    GameManager.Instance.CurrentMapScreen.DarknessAlpha -= 4f * deltaTime;
                    if (GameManager.Instance.CurrentMapScreen.DarknessAlpha <= 0f)
                    {
                        // Clamped because the subtraction can overshoot below 0, and Draw uses 1
                        // minus this value as opacity.
                        GameManager.Instance.CurrentMapScreen.DarknessAlpha = 0f;
                        timeStep = 0f;
                        state = State.ChargeAttack;
                    }
                }
                else if (state == State.ChargeAttack)
                {
                    timeStep += deltaTime;
                    // From 0.4 s the speed drops by 10 percent per Update call, so the slowdown
                    // depends on frame rate. At 0.6 s the charge stops outright.
                    if (timeStep > 0.4f)
                    {
                        bossObject.MovementX *= 0.9f;
                    }
                    if (timeStep >= 0.6f)
                    {
                        ((DarkHeadroid)bossObject).SetChargeAttackSprite(false);
                        bossObject.AffectedByGravity = true;
                        bossObject.MovementX = 0f;
                        ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                        state = State.Done;
                        // On the ground the pattern ends at once. In the air it shows the falling
                        // sprite and waits for OnLanding in the Done state.
                        if (bossObject.IsOnGround)
                        {
                            this.IsFinished = true;
                        }
                        else
                        {
                            ((DarkHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                        }
                    }
                }
            }
            public override void OnLanding(Rectangle hitRectangle)
            {
                // Landings before Done are ignored, so contacts during the charge cannot end the
                // pattern early.
                if (state == State.Done)
                {
                    AudioPlayer.PlaySound("landing");
                    this.IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Sprites built in CreateSprites. sprDarkPiercer is never made the current sprite; it is
        /// drawn and updated separately as the charge overlay.
        /// </summary>
        private Sprite sprShootStand;
        private Sprite sprChargeAttack, sprDarkPiercer, sprJumpSpinAttack;

        /// <summary>
        /// The constructor's spawn position, used by Pattern_DarkPiercer when every placement near
        /// the player is blocked.
        /// </summary>
        private Vector2 startPosition;
        public Vector2 StartPosition
        {
            get
            {
                return startPosition;
            }
        }

        /// <summary>
        /// Switches the current sprite and then attaches the callback. The callback goes on after
        /// the switch so it lands on the newly selected sprite. Most callers pass no action, so
        /// null is handed on.
        /// </summary>
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            switch (spr)
            {
                case SpriteIndex.Stand:
                    this.SetSprite(sprStand, true);
                    break;
                case SpriteIndex.Fall:
                    this.SetSprite(sprFalling, true);
                    break;
                case SpriteIndex.Shoot:
                    this.SetSprite(sprShootStand, true);
                    break;
                case SpriteIndex.Die:
                    this.SetSprite(sprDie, true);
                    break;
                case SpriteIndex.ShootAir:
                    // ShootAir uses the spin sprite and Pose uses the intro sprite, so the enum
                    // names differ from the field names.
                    this.SetSprite(sprJumpSpinAttack, true);
                    break;
                case SpriteIndex.ChargeAttack:
                    this.SetSprite(sprChargeAttack, true);
                    break;
                case SpriteIndex.Pose:
                    this.SetSprite(sprIntro, true);
                    break;
            }
            this.sprite.SetActionOnFinished(actionOnFinished);
        }

        public DarkHeadroid(Vector2 position, bool bossIntroScreen)
            : base(position, bossIntroScreen)
        {
            // Sprites are built first so that the sprite fields exist before any pattern calls
            // SetSprite.
            CreateSprites();
            // Contact damage 3 and health 20. Appear restores the same damage value after Vanished
            // sets it to 0.
            this.damage = 3;
            this.health = 20;
            this.iFramesNumber = 8;
            this.startPosition = position;
            this.affectedByGravity = true;
            this.bossDefeatIndex = 2;
            // Hit box inside the 28 by 28 frame: 15 wide and 16 high, starting at 7, 12.
            this.hitBox = new Rectangle(7, 12, 15, 16);
        }

        /// <summary>
        /// While set, Draw and Update also handle the sprDarkPiercer overlay. Only
        /// Pattern_DarkPiercer toggles it, on during the charge and off when the charge stops.
        /// </summary>
        private bool drawChargeAttackSprite;
        public void SetChargeAttackSprite(bool b)
        {
            drawChargeAttackSprite = b;
        }

        /// <summary>
        /// Records that the refight of this boss has been won, in a static flag on MapScreen.
        /// </summary>
        protected override void DefeatedInRefight()
        {
            MapScreen.RefightDone_Dark = true;
        }

        /// <summary>
        /// All frames come from the same sheet. Body frames are 28-pixel cells, and the Y offset 56
        /// holds the charge and overlay frames.
        /// </summary>
        private void CreateSprites()
        {
            this.sprStand = new Sprite("Sprites\\dark_headroid", 28, 28);
            this.sprStand.AddFrame(new Point(0, 0), 0.1f);
            this.sprFalling = new Sprite("Sprites\\dark_headroid", 28, 28);
            this.sprFalling.AddFrame(new Point(28, 0), 0.1f);
            this.sprIntro = new Sprite("Sprites\\dark_headroid", 28, 28);
            // The intro sprite, shown as the Pose animation, is 9 frames with durations adding up
            // to 1.2 s.
            this.sprIntro.AddFrame(new Point(0, 0), 0.3f);
            this.sprIntro.AddFrame(new Point(56, 0), 0.2f);
            this.sprIntro.AddFrame(new Point(84, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(112, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(140, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(168, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(196, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(112, 0), 0.1f);
            this.sprIntro.AddFrame(new Point(56, 0), 0.1f);
            this.sprDie = new Sprite("Sprites\\dark_headroid", 28, 28);
            this.sprDie.AddFrame(new Point(84, 28), 0.1f);
            this.sprShootStand = new Sprite("Sprites\\dark_headroid", 28, 28);
            // Five 0.04 s frames, 0.2 s in total. Pattern_ShootStand fires at 0.12 s and ends when
            // this animation finishes.
            this.sprShootStand.AddFrame(new Point(84, 0), 0.04f);
            this.sprShootStand.AddFrame(new Point(0, 28), 0.04f);
            this.sprShootStand.AddFrame(new Point(28, 28), 0.04f);
            this.sprShootStand.AddFrame(new Point(56, 28), 0.04f);
            this.sprShootStand.AddFrame(new Point(56, 0), 0.04f);
            this.sprJumpSpinAttack = new Sprite("Sprites\\dark_headroid", 28, 28);
            this.sprJumpSpinAttack.AddFrame(new Point(112, 28), 0.04f);
            this.sprJumpSpinAttack.AddFrame(new Point(140, 28), 0.04f);
            this.sprJumpSpinAttack.AddFrame(new Point(168, 28), 0.04f);
            this.sprJumpSpinAttack.AddFrame(new Point(196, 28), 0.04f);
            this.sprChargeAttack = new Sprite("Sprites\\dark_headroid", 28, 28);
            this.sprChargeAttack.AddFrame(new Point(0, 56), 0.1f);
            sprDarkPiercer = new Sprite("Sprites\\dark_headroid", 28, 28);
            sprDarkPiercer.AddFrame(new Point(28, 56), 0.1f);
            sprDarkPiercer.AddFrame(new Point(56, 56), 0.1f);
            sprDarkPiercer.AddFrame(new Point(84, 56), 0.1f);
            sprDarkPiercer.AddFrame(new Point(112, 56), 0.1f);
            sprDarkPiercer.AddFrame(new Point(140, 56), 0.1f);
        }

        /// <summary>
        /// In play, both the body and the overlay fade with the map's darkness. On the boss intro
        /// screen the body is drawn at full opacity and without the overlay.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!this.invisible)
            {
                if (!this.bossIntroScreen)
                {
                    if (this.sprite != null)
                    {
                        // Opacity is 1 minus DarknessAlpha. At full darkness the body is fully
                        // transparent, and with no darkness it is opaque.
                        this.sprite.Draw(spriteBatch, position, this.flipMode,1f-GameManager.Instance.CurrentMapScreen.DarknessAlpha);
                    }
                    if (drawChargeAttackSprite)
                    {
                        // The overlay is drawn at half the body's opacity, so at alpha 0 it shows
                        // at 0.5.
                        sprDarkPiercer.Draw(spriteBatch, position, this.flipMode, (1f - GameManager.Instance.CurrentMapScreen.DarknessAlpha)/2f);
                    }
                    return;
                }
                this.sprite.Draw(spriteBatch, this.position, this.flipMode);
            }
        }

        protected override Point GetBarSheetPosition()
        {
            return new Point(32, 28);
        }

        /// <summary>
        /// Replaces the incoming damage with a per-weapon value. IDs 1, 3, 5 and 6 deal 1, ID 10
        /// deals 2, ID 8 deals 4 and ID 4 deals 10. IDs 2 and 7 reflect the hitting object, and ID
        /// 9 has no effect. Any other ID keeps its original damage.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (weaponID == 1)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 3)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 5)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 2)
            {
                // The null check keeps reflection from throwing when no hitting object is passed.
                // The hit is still refused either way.
                if (hittingObject != null)
                {
                    hittingObject.GetReflected();
                }
                return false;
            }
            if (weaponID == 9)
            {
                return false;
            }
            if (weaponID == 8)
            {
                return base.GetHitByPlayer(4, weaponID, hittingObject);
            }
            if (weaponID == 4)
            {
                // With 20 health, one hit from weapon 4 brings the boss to 10. From then on
                // NextPattern picks Pattern_DarkPiercer instead of restarting the jump cycle.
                return base.GetHitByPlayer(10, weaponID, hittingObject);
            }
            if (weaponID == 7)
            {
                if (hittingObject != null)
                {
                    hittingObject.GetReflected();
                }
                return false;
            }
            if (weaponID == 6)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 10)
            {
                return base.GetHitByPlayer(2, weaponID, hittingObject);
            }
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            // Runs after the base call so that the value copied to the map screen is the health
            // after this hit.
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        /// <summary>
        /// Strips contact damage and makes the boss invulnerable before the defeat sequence starts.
        /// </summary>
        protected override void GetDestroyed()
        {
            this.damage = 0;
            this.invulnerable = true;
            AudioPlayer.PlaySound("enemy_hit");
            this.EnterGetDefeatedState();
            // Darkness is switched off explicitly because the defeat can land while
            // Pattern_DarkPiercer's fade is still under way.
            GameManager.Instance.CurrentMapScreen.SetDarkness(MapScreen.DarknessMode.Off);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (drawChargeAttackSprite)
            {
                // The overlay is not the current sprite, so its animation is advanced here with
                // the same animationSpeed, and only while it is shown.
                sprDarkPiercer.Update(deltaTime, animationSpeed);
            }
        }

        protected override Pattern FirstPattern()
        {
            return new Pattern_Jump(this, 0);
        }
        /// <summary>
        /// Order: Jump 0, Wait 1 (0.2 s), ShootStand 2, Jump 3, ShootStand 4, Wait 5 (0.2 s),
        /// AirShoot 6 (3 shots), Wait 7 (0.4 s). ID 7, or any unmatched ID, then goes to the health
        /// check.
        /// </summary>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            // Pattern_DarkPiercer uses ID -1, so after a charge the cycle starts over at Jump 0.
            if (finishedPattern.PatternID == -1)
            {
                return new Pattern_Jump(this, 0);
            }
            if (finishedPattern.PatternID == 0)
            {
                return new Pattern_Wait(this, 1, 0.2f);
            }
            if (finishedPattern.PatternID == 1)
            {
                return new Pattern_ShootStand(this, 2);
            }
            if (finishedPattern.PatternID == 2)
            {
                return new Pattern_Jump(this, 3);
            }
            if (finishedPattern.PatternID == 3)
            {
                return new Pattern_ShootStand(this, 4);
            }
            if (finishedPattern.PatternID == 4)
            {
                return new Pattern_Wait(this, 5, 0.2f);
            }
            if (finishedPattern.PatternID == 5)
            {
                return new Pattern_AirShoot(this, 6, 3);
            }
            if (finishedPattern.PatternID == 6)
            {
                return new Pattern_Wait(this, 7, 0.4f);
            }
            // Above 10 health the cycle repeats without a charge. At 10 or less, a charge is
            // inserted after each full cycle.
            if (health > 10)
            {
                return new Pattern_Jump(this, 0);
            }
            return new Pattern_DarkPiercer(this, -1);
        }

        /// <summary>
        /// Called at full darkness. The boss does no contact damage and cannot be hit while hidden,
        /// and clearing the invulnerability frames keeps leftover frames from carrying over.
        /// </summary>
        public void Vanished()
        {
            currentIFrames = 0;
            this.damage = 0;
            this.invulnerable = true;
        }

        /// <summary>
        /// Called when the boss reappears next to the player. It restores the constructor's contact
        /// damage of 3 and makes the boss visible and hittable again.
        /// </summary>
        public void Appear()
        {
            this.damage = 3;
            this.invisible = false;
            this.invulnerable = false;
        }
    }
}
