/*
 * Runs a boss fight as a fixed loop of attack patterns: a wait, four jumps toward the player
 * separated by short waits (the third also drops a rolling flame wheel), then a blaze attack that
 * throws fire balls. NextPattern picks each pattern from the PatternID of the one that just
 * finished, and pattern 8 wraps back to ID 0. Balls that touch a floor or wall turn into flame
 * walls that grow and then shrink; a wheel that expires bursts into three more balls. Player hits
 * are filtered per weapon ID, and after each hit the remaining health is copied to the map
 * screen's boss bar.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using QuariNia.Screens;

namespace QuariNia.GameObjects.Bosses
{
    public class FlameHeadroid : BossBase
    {
        /// <summary>
        /// Selector for SetSprite; the values map onto the sprite fields built in CreateSprites.
        /// </summary>
        public enum SpriteIndex
        {
            Stand,
            Fall,
            BlazeFlame,
            Die
        }

        /// <summary>
        /// Only the blaze sprite is declared here; the stand, falling, die and intro sprites are
        /// fields assigned in CreateSprites.
        /// </summary>
        private Sprite sprBlazeFlame;

        public FlameHeadroid(Vector2 position, bool bossIntroScreen)
            : base(position, bossIntroScreen)
        {
            // Places the 16x18 hit box inside the 32x32 frame, starting 8 px from the left and 14
            // px from the top.
            hitBox = new Rectangle(8, 14, 16, 18);
            health = 20;
            damage = 3;
            iFramesNumber = 4;
            bossDefeatIndex = 5;
            affectedByGravity = true;
            // Must run in the constructor so that every sprite exists before the first pattern
            // calls SetSprite.
            CreateSprites();
        }

        /// <summary>
        /// Switches to the sprite for the given enum value and attaches a callback for when its
        /// animation finishes. Pattern_BlazeFlame depends on this callback to spawn its balls and
        /// end itself.
        /// </summary>
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            switch (spr)
            {
                case SpriteIndex.Stand:
                    SetSprite(sprStand);
                    break;
                case SpriteIndex.Fall:
                    SetSprite(sprFalling);
                    break;
                case SpriteIndex.BlazeFlame:
                    SetSprite(sprBlazeFlame);
                    break;
                case SpriteIndex.Die:
                    SetSprite(sprDie);
                    break;
                // An unknown value leaves the current sprite in place.
                default:
                    break;
            }
            // This runs on whatever sprite is now current, even on the default path and even when
            // the callback is null.
            sprite.SetActionOnFinished(actionOnFinished);
        }

        protected override Point GetBarSheetPosition()
        {
            // Fixed sheet coordinates returned to the base class for this boss's bar.
            return new Point(16, 28);
        }

        protected override void DefeatedInRefight()
        {
            // Sets a static flag on MapScreen that records this refight as won.
            MapScreen.RefightDone_Flame = true;
        }

        /// <summary>
        /// Replaces the incoming damage per weapon ID. IDs 1, 4, 7 and 8 deal 1, ID 10 deals 2 and
        /// ID 5 deals 4. IDs 3 and 9 have no effect. IDs 2 and 6 send the projectile back. A false
        /// return means no hit was taken.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            if (weaponID == 1)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 5)
            {
                return base.GetHitByPlayer(4, weaponID, hittingObject);
            }
            if (weaponID == 3)
            {
                return false; // nothing happens
            }
            if (weaponID == 2)
            {
                if (hittingObject != null)
                {
                    hittingObject.GetReflected();
                }
                return false; // reflected
            }
            if (weaponID == 8)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 9)
            {
                return false; // nothing happens
            }
            if (weaponID == 4)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 7)
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if (weaponID == 6)
            {
                if (hittingObject != null)
                {
                    hittingObject.GetReflected();
                }
                return false; // reflected
            }
            if (weaponID == 10)
            {
                return base.GetHitByPlayer(2, weaponID, hittingObject);
            }

            // Any weapon ID not listed above keeps the damage the caller passed in.
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            // Runs after the base class has lowered health, so the boss bar shows the value after
            // the hit.
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        private void CreateSprites()
        {
            // CREATE SPRITES

            // Stand sprite
            sprStand = new Sprite("Sprites\\flame_headroid", 32, 32);
            // Every frame is a 32x32 cell of one sheet. Row y=0 holds standing, y=32 falling, y=64
            // defeat and y=96 the blaze frames.
            sprStand.AddFrame(new Point(0, 0), 0.1f);
            sprStand.AddFrame(new Point(32, 0), 0.1f);
            sprStand.AddFrame(new Point(64, 0), 0.1f);
            sprStand.AddFrame(new Point(96, 0), 0.1f);

            // Falling sprite
            sprFalling = new Sprite("Sprites\\flame_headroid", 32, 32);
            sprFalling.AddFrame(new Point(0, 32), 0.1f);
            sprFalling.AddFrame(new Point(32, 32), 0.1f);
            sprFalling.AddFrame(new Point(64, 32), 0.1f);
            sprFalling.AddFrame(new Point(96, 32), 0.1f);

            // Blaze flame sprite
            sprBlazeFlame = new Sprite("Sprites\\flame_headroid", 32, 32);
            sprBlazeFlame.AddFrame(new Point(0, 96), 0.1f);
            sprBlazeFlame.AddFrame(new Point(32, 96), 0.1f);
            // The blaze animation lasts 2 x 0.1 + 5 x 0.04 = 0.4 s before its finish callback
            // fires. The last frames climb the x=128 column upward.
            sprBlazeFlame.AddFrame(new Point(64, 96), 0.04f);
            sprBlazeFlame.AddFrame(new Point(96, 96), 0.04f);
            sprBlazeFlame.AddFrame(new Point(128, 96), 0.04f);
            sprBlazeFlame.AddFrame(new Point(128, 64), 0.04f);
            sprBlazeFlame.AddFrame(new Point(128, 32), 0.04f);

            // Defeat sprite
            sprDie = new Sprite("Sprites\\flame_headroid", 32, 32);
            sprDie.AddFrame(new Point(0, 64), 0.1f);
            sprDie.AddFrame(new Point(32, 64), 0.1f);
            sprDie.AddFrame(new Point(64, 64), 0.1f);
            sprDie.AddFrame(new Point(96, 64), 0.1f);

            // Intro sprite
            sprIntro = new Sprite("Sprites\\flame_headroid", 32, 32);
            // The intro plays the standing loop once at 0.1 s per frame and again at 0.05 s, then
            // plays the blaze frames twice, ending on the x=128 column.
            sprIntro.AddFrame(new Point(0, 0), 0.1f);
            sprIntro.AddFrame(new Point(32, 0), 0.1f);
            sprIntro.AddFrame(new Point(64, 0), 0.1f);
            sprIntro.AddFrame(new Point(96, 0), 0.1f);
            sprIntro.AddFrame(new Point(0, 0), 0.05f);
            sprIntro.AddFrame(new Point(32, 0), 0.05f);
            sprIntro.AddFrame(new Point(64, 0), 0.05f);
            sprIntro.AddFrame(new Point(96, 0), 0.05f);
            sprIntro.AddFrame(new Point(0, 96), 0.05f);
            sprIntro.AddFrame(new Point(32, 96), 0.05f);
            sprIntro.AddFrame(new Point(64, 96), 0.05f);
            sprIntro.AddFrame(new Point(96, 96), 0.05f);
            sprIntro.AddFrame(new Point(0, 96), 0.05f);
            sprIntro.AddFrame(new Point(32, 96), 0.05f);
            sprIntro.AddFrame(new Point(64, 96), 0.05f);
            sprIntro.AddFrame(new Point(96, 96), 0.05f);
            sprIntro.AddFrame(new Point(128, 96), 0.05f);
            sprIntro.AddFrame(new Point(128, 64), 0.05f);
            sprIntro.AddFrame(new Point(128, 32), 0.05f);
            sprIntro.AddFrame(new Point(0, 96), 0.05f);
        }

        protected override Pattern FirstPattern()
        {
            // Only the opening wait lasts 0.3 s. Later returns to ID 0 come from NextPattern's
            // fallback and use 0.2 s.
            return new Pattern_Wait(this, 0, 0.3f);
        }

        /// <summary>
        /// Fixed sequence by ID: 0 wait, 1 jump, 2 wait, 3 jump, 4 wait, 5 jump with a flame wheel,
        /// 6 wait, 7 jump, 8 blaze.
        /// </summary>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            if (finishedPattern.PatternID == 0)
            {
                return new Pattern_Jump(this, 1, false);
            }
            if (finishedPattern.PatternID == 1)
            {
                return new Pattern_Wait(this, 2, 0.2f);
            }
            if (finishedPattern.PatternID == 2)
            {
                return new Pattern_Jump(this, 3, false);
            }
            if (finishedPattern.PatternID == 3)
            {
                return new Pattern_Wait(this, 4, 0.2f);
            }
            if (finishedPattern.PatternID == 4)
            {
                return new Pattern_Jump(this, 5, true);
            }
            if (finishedPattern.PatternID == 5)
            {
                return new Pattern_Wait(this, 6, 0.2f);
            }
            if (finishedPattern.PatternID == 6)
            {
                return new Pattern_Jump(this, 7, false);
            }
            if (finishedPattern.PatternID == 7)
            {
                // A health of 11 or more passes 4, which spawns one pair of balls. A health of 10
                // or less passes 8, which spawns three pairs.
                return new Pattern_BlazeFlame(this, 8, health > 10 ? 4 : 8);
            }

            // Reached after pattern 8, or after any unlisted ID, and restarts the cycle at ID 0.
            return new Pattern_Wait(this, 0, 0.2f);
        }

        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");
            // Zeroing contact damage and setting invulnerable keeps the defeated boss from hurting
            // the player or taking further hits while the defeat state plays.
            damage = 0;
            invulnerable = true;
            EnterGetDefeatedState();
        }

        #region Patterns

        /// <summary>
        /// Finishes once the given number of seconds has passed. A zero or negative time finishes
        /// on the first Update.
        /// </summary>
        public class Pattern_Wait : Pattern
        {
            private float time;

            public Pattern_Wait(BossBase bossObject, int id, float time)
                : base(bossObject)
            {
                this.time = time;
                this.PatternID = id;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                time -= deltaTime;
                if (time <= 0)
                {
                    IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Makes one jump and finishes on landing. With flameWheel set, it also drops a single
        /// flame wheel 0.3 s into the jump.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            private bool flameWheel;
            private float timeStep;

            public Pattern_Jump(BossBase bossObject, int id, bool flameWheel)
                : base(bossObject)
            {
                this.flameWheel = flameWheel;
                this.PatternID = id;
            }

            public override void Initialize()
            {
                var player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                (bossObject as FlameHeadroid).SetSprite(SpriteIndex.Fall);
                // A negative Y velocity sends the boss upward, and gravity brings it back down to
                // land.
                bossObject.MovementY = -340;
                // Compares the left edges of the two hit boxes and drifts 50 px/s toward the
                // player's side.
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                {
                    bossObject.MovementX = -50;
                }
                else
                {
                    bossObject.MovementX = 50;
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (flameWheel)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 0.3f)
                    {
                        // Clearing the flag before spawning ensures each jump drops at most one
                        // wheel, even though Update keeps running.
                        flameWheel = false;
                        AudioPlayer.PlaySound("fire3");
                        // The wheel starts 4 px right of and 16 px below the boss origin.
                        var wheel = new FlameWheel(new Vector2(bossObject.X + 4, bossObject.Y + 16));
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wheel);
                    }
                }
            }

            /// <summary>
            /// Stopping horizontal drift and facing the player here leaves the boss still and
            /// pointed at the player for the next pattern.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                (bossObject as FlameHeadroid).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Plays the blaze animation and, when it finishes, throws balls in symmetric pairs, then
        /// ends. The pattern only finishes through that callback.
        /// </summary>
        public class Pattern_BlazeFlame : Pattern
        {
            private int ballCount;
            public Pattern_BlazeFlame(BossBase bossObject, int id, int nrOfBalls)
                : base(bossObject)
            {
                this.ballCount = nrOfBalls;
                this.PatternID = id;
            }

            public override void Initialize()
            {
                (bossObject as FlameHeadroid).SetSprite(SpriteIndex.BlazeFlame, AnimDone);
                AudioPlayer.PlaySound("fire1");
            }

            /// <summary>
            /// Pairs come from i = 2, 4, 6 while i &lt; ballCount, so ballCount 4 gives one pair at
            /// ±50 px/s and ballCount 8 gives pairs at ±50, ±100 and ±150 px/s. Every ball rises at
            /// 290 px/s.
            /// </summary>
            private void AnimDone()
            {
                for (int i = 2; i < ballCount; i += 2)
                {
                    int multiplier = i / 2;
                    var ballLeft = new BlazeBall(new Vector2(bossObject.X + 8, bossObject.Y + 8), new Vector2(-50 * multiplier, -290));
                    var ballRight = new BlazeBall(new Vector2(bossObject.X + 8, bossObject.Y + 8), new Vector2(50 * multiplier, -290));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ballLeft);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ballRight);
                }
                (bossObject as FlameHeadroid).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        #endregion

        #region Flame Headroid Weapon
        /// <summary>
        /// Invulnerable fire ball that arcs under gravity and turns into a flame wall on the first
        /// floor or wall it touches.
        /// </summary>
        public class BlazeBall : EnemyBase
        {
            public BlazeBall(Vector2 position, Vector2 movement)
                : base(position)
            {
                damage = 3;
                invulnerable = true;
                sprite = new Sprite("Sprites\\flame_headroid", 16, 16);
                sprite.AddFrame(new Point(160, 0), 0.1f);
                sprite.AddFrame(new Point(176, 0), 0.1f);
                hitBox = new Rectangle(2, 2, 12, 12);
                currentMovement = movement;
                affectedByGravity = true;
                applySolidCollision = true;
            }

            protected override void OnLanding(Rectangle hitSolid)
            {
                // The delete check keeps a ball that has already been consumed this frame from
                // spawning a second wall.
                if (delete) return;
                // Subtracting 14 from the top of the floor places the wall so that its hit box,
                // which starts 2 px down and is 14 px tall, ends flush with the floor.
                BlazeWall wallUp = new BlazeWall(new Vector2(X, hitSolid.Y - 14), BlazeWall.Direction.Up);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wallUp);
                AudioPlayer.PlaySoundWhenNotPlaying("fire2");
                delete = true;
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                if (delete) return;
                // A wall whose centre is left of the ball means it hit a left-hand wall. The flame
                // then starts 2 px past that wall's right edge and grows right. The mirrored case
                // starts 2 px before the left edge and grows left.
                if (hitSolid.Center.X < MovedHitBox.Center.X)
                {
                    var wallX = new BlazeWall(new Vector2(hitSolid.Right + 2, Y), BlazeWall.Direction.Right);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wallX);
                }
                else
                {
                    var wall = new BlazeWall(new Vector2(hitSolid.X - 2, Y), BlazeWall.Direction.Left);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(wall);
                }

                AudioPlayer.PlaySoundWhenNotPlaying("fire2");
                delete = true;
            }
        }

        /// <summary>
        /// Flame column that grows out from its anchor and then shrinks back, dealing contact
        /// damage the whole time, and deletes itself when fully retracted.
        /// </summary>
        public class BlazeWall : EnemyBase
        {
            public enum Direction : int
            {
                Up,
                Left,
                Right
            }

            private Direction flameDirection;
            /// <summary>
            /// step is the extension from 0 to 1. It grows at speed per second, so it takes 0.625 s
            /// to extend fully and another 0.625 s to retract.
            /// </summary>
            private float step;
            private const int flames = 4;
            private const float speed = 1.6f;
            /// <summary>
            /// True while the flame is extending and false while it is retracting.
            /// </summary>
            private bool direction = true;

            public BlazeWall(Vector2 position, Direction flameDirection)
                : base(position)
            {
                this.flameDirection = flameDirection;
                damage = 3;
                invulnerable = true;
                // Placeholder only: the first Update replaces it with a box sized from step.
                hitBox = new Rectangle(4, 2, 8, 14);
                sprite = new Sprite("Sprites\\flame_headroid", 16, 16);
                sprite.AddFrame(new Point(128, 0), 0.1f);
                sprite.AddFrame(new Point(144, 0), 0.1f);
                sprite.AddFrame(new Point(128, 16), 0.1f);
                sprite.AddFrame(new Point(144, 16), 0.1f);
            }

            /// <summary>
            /// Draws four copies spaced step x 13 px apart along the flame's axis. At step 0 they
            /// all overlap, and at step 1 they sit 0, 13, 26 and 39 px from the base. Side flames
            /// are rotated a quarter turn toward their direction.
            /// </summary>
            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprite != null)
                {
                    if (flameDirection == Direction.Up)
                    {
                        for (int i = 0; i < flames; i++)
                        {
                            sprite.Draw(spriteBatch, new Vector2(position.X, position.Y - (i * step * 13)), SpriteEffects.None);
                        }
                    }
                    else if (flameDirection == Direction.Right)
                    {
                        for (int i = 0; i < flames; i++)
                        {
                            sprite.Draw(spriteBatch, new Vector2(position.X + 13 + (i * step * 13), position.Y), SpriteEffects.None, 1, (float)Math.PI / 2);
                        }
                    }
                    else if (flameDirection == Direction.Left)
                    {
                        for (int i = 0; i < flames; i++)
                        {
                            sprite.Draw(spriteBatch, new Vector2(position.X - 13 - (i * step * 13), position.Y + 14), SpriteEffects.None, 1, -(float)Math.PI / 2);
                        }
                    }
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (direction)
                {
                    step += deltaTime * speed;
                    // Clamping to exactly 1 lets retraction start from the full size, even when a
                    // frame overshoots.
                    if (step >= 1)
                    {
                        step = 1;
                        direction = false;
                    }
                }
                else
                {
                    step -= deltaTime * speed;
                    if (step <= 0)
                    { 
                        step = 0;
                        // Deletes only after full retraction, so the flame always grows and
                        // shrinks once.
                        delete = true;
                    }
                }

                // The box length is 4 x step x 13, which is 52 px at full extension. For Up, the
                // box bottom stays at y=15 while its top moves up, so at step 1 it spans y -37 to
                // 15.
                if (flameDirection == Direction.Up)
                {
                    hitBox = new Rectangle(5, (int)(15 - (4 * step * 13)), 8, (int)(4 * step * 13));
                }
                else if (flameDirection == Direction.Left)
                {
                    // For Left, the box grows leftward from x=2, reaching x=-50 with width 52 at
                    // full extension. For Right, it grows rightward from x=0. The int casts
                    // truncate toward zero.
                    hitBox = new Rectangle((int)(2 - (4 * step * 13)), 3, (int)(4 * step * 13), 8);
                }
                else if (flameDirection == Direction.Right)
                {
                    hitBox = new Rectangle(0, 4, (int)(4 * step * 13), 8);
                }
            }
        }

        /// <summary>
        /// Invulnerable wheel that drops, rolls toward the player, climbs walls, runs along
        /// ceilings and falls again, then bursts into three blaze balls when its lifetime runs out.
        /// </summary>
        public class FlameWheel : EnemyBase
        {
            public enum Direction : int
            {
                Left,
                Right,
                Up,
                Down
            }

            public enum State : int
            {
                Falling,
                Rolling,
                Climbing,
                OnCeiling
            }

            /// <summary>
            /// Starts as Falling, the enum's default value, until its first landing.
            /// </summary>
            private State state;
            private Direction currentDirection;
            private float lifeTime;

            public FlameWheel(Vector2 position) : base(position)
            {
                // The lifetime is 3 seconds plus a value from RandomUtils.RNG.Next(3), and Update
                // counts it down.
                lifeTime = 3 + RandomUtils.RNG.Next(3);
                invulnerable = true;
                damage = 3;
                hitBox = new Rectangle(1, 1, 22, 22);
                sprite = new Sprite("Sprites\\flame_headroid", 24, 24);
                sprite.AddFrame(new Point(160, 16), 0.1f);
                sprite.AddFrame(new Point(160, 40), 0.1f);
                applySolidCollision = true;
                affectedByGravity = true;
                MovementY = 80;
                currentDirection = Direction.Down;
            }

            /// <summary>
            /// Gravity is switched off from the first landing on, so later climbing and ceiling
            /// runs are not pulled down.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                affectedByGravity = false;
                var player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                if (player != null)
                {
                    if (player.MovedHitBox.Center.X < MovedHitBox.Center.X)
                    {
                        currentDirection = Direction.Left;
                    }
                    else
                    {
                        currentDirection = Direction.Right;
                    }
                }
                state = State.Rolling;
            }

            /// <summary>
            /// Wall hits are handled only while Rolling, which starts a climb, or OnCeiling, which
            /// drops the wheel. Falling and Climbing ignore them.
            /// </summary>
            protected override void OnHitWall(Rectangle hitSolid)
            {
                if (state == State.Rolling)
                {
                    state = State.Climbing;
                    currentDirection = Direction.Up;
                }
                else if (state == State.OnCeiling)
                {
                    state = State.Falling;
                    // With gravity already off, the drop is a constant 100 px/s until the next
                    // landing returns it to Rolling.
                    MovementY = 100;
                }
            }

            protected override void OnHitCeiling(Rectangle hitSolid)
            {
                if (state == State.Climbing)
                {
                    state = State.OnCeiling;
                    // Checks for solid ground 8 px left of and 8 px below the origin. Solid there
                    // means the climbed wall is on the left, so the wheel runs right along the
                    // ceiling.
                    var changeDir = GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(position.X - 8, position.Y + 8));
                    if (changeDir)
                    {
                        currentDirection = Direction.Right;
                    }
                    else
                    {
                        currentDirection = Direction.Left;
                    }
                }
            }

            public override void Update(float deltaTime)
            {
                // Skipping deleted wheels keeps Expire from running twice.
                if (delete) return;

                base.Update(deltaTime);

                if (state == State.Rolling || state == State.OnCeiling)
                {
                    // While rolling or on the ceiling, horizontal speed changes by 5 per Update
                    // call toward the chosen side and is capped at magnitude 100. From rest, it
                    // reaches 100 after 20 calls.
                    if (currentDirection == Direction.Left)
                    {
                        if (MovementX > -100)
                        {
                            MovementX -= 5;
                        }
                        else
                        {
                            MovementX = -100;
                        }
                    }
                    else
                    {
                        if (MovementX < 100)
                        {
                            MovementX += 5;
                        }
                        else
                        {
                            MovementX = 100;
                        }
                    }
                }

                else if (state == State.Climbing)
                {
                    // Climbing speeds up by 5 upward per Update call, up to -100.
                    if (MovementY > -100)
                    {
                        MovementY -= 5;
                    }
                    else
                    {
                        MovementY = -100;
                    }
                }

                lifeTime -= deltaTime;
                if (lifeTime <= 0)
                {
                    Expire();
                }
            }

            /// <summary>
            /// Spawns one ball to the left, one to the right and one straight up, all at 200 px/s
            /// upward. Each ball then makes its own flame wall where it lands.
            /// </summary>
            private void Expire()
            {
                delete = true;
                BlazeBall ballLeft = new BlazeBall(new Vector2(position.X + 4, position.Y + 4), new Vector2(-50, -200));
                BlazeBall ballRight = new BlazeBall(new Vector2(position.X + 4, position.Y + 4), new Vector2(50, -200));
                BlazeBall ballUp = new BlazeBall(new Vector2(position.X + 4, position.Y + 4), new Vector2(0, -200));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ballLeft);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ballRight);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(ballUp);
                AudioPlayer.PlaySound("fire2");
            }
        }
        #endregion
    }
}
