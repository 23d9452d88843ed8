/*
 * Runs a boss fight as a fixed loop of attack patterns. FirstPattern starts a half-second wait
 * with ID 0. Whenever a pattern sets IsFinished, NextPattern picks the next one from the finished
 * pattern's ID. Patterns move the boss only through its movement values, gravity flag and
 * SetSprite, and they advance on landing, wall-hit and sprite-finished callbacks. Attacks add
 * nested enemies to the current map's GameObjectManager: a freeze ball becomes a ground icicle
 * when it lands, and a frost spike either sticks to a ceiling and becomes a SmallIcicle or breaks
 * off a wall. Damage taken depends on the weapon ID, and the boss's X position is clamped to a
 * range set in the constructor.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace QuariNia.GameObjects.Bosses
{
    // Freeze Headroid boss
    // Has a frost spike attack, a freeze ball (ground icicle) attack
    // and a dash attack

    #region FreezeHeadroid

    public class FreezeHeadroid : BossBase
    {
        /* ENUMS */
        public enum SpriteIndex
        {
            /// <summary>
            /// Each value maps to one sprite field in SetSprite. A value with no case there leaves
            /// the current sprite in place, and only its finished action is replaced.
            /// </summary>
            Stand,
            Fall,
            Die,
            Dash,
            DashIcicle,
            SpikeAttack,
            SpikeAttackRegrow
        }

        /* NESTED CLASSES: PATTERNS */

        public class Pattern_Jump : Pattern
        {
            /// <summary>
            /// Sign of the horizontal jump: -1 goes left, 1 goes right. It is chosen once in
            /// Initialize.
            /// </summary>
            private int direction;
            private bool far;
            /// <summary>
            /// Horizontal jump speed. It is 70 by default and is raised to 150 in Initialize when
            /// far is set. Every jump NextPattern creates passes false, so this boss's loop only
            /// uses 70.
            /// </summary>
            float hSpeed = 70;

            /// <summary>
            /// PatternID is what NextPattern reads to choose the pattern that follows this one.
            /// </summary>
            public Pattern_Jump(BossBase bossObject, int id, bool far) : base(bossObject)
            {
                this.PatternID = id;
                this.far = far;
            }

            /// <summary>
            /// Sets up the jump once. The upward speed is -340, which is negative because screen Y
            /// grows downward. The horizontal speed points toward the side the player is on at the
            /// moment of the call.
            /// </summary>
            public override void Initialize()
            {
                var player = GameManager.Instance.CurrentMapScreen.GetPlayer();

                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Fall);

                bossObject.MovementY = -340;
                if (far)
                    hSpeed = 150;

                // When the player's hitbox X equals the boss's, the else branch runs and the jump
                // goes right.
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                {
                    direction = -1;
                    bossObject.MovementX = -hSpeed;
                }
                else
                {
                    direction = 1;
                    bossObject.MovementX = hSpeed;
                }
            }

            /// <summary>
            /// While the boss is still rising, MovementX is rewritten every frame, so anything that
            /// changed it is undone. Once it is falling, MovementX is left as it is.
            /// </summary>
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (bossObject.MovementY < 0)
                    bossObject.MovementX = direction * hSpeed;
            }

            /// <summary>
            /// Landing ends the jump: horizontal motion stops, the boss turns toward the player,
            /// and IsFinished lets NextPattern take over.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                this.IsFinished = true;
            }
        }

        public class Pattern_Wait : Pattern
        {
            /// <summary>
            /// Seconds left to wait, counted down by deltaTime. A value of zero or less finishes on
            /// the first Update.
            /// </summary>
            float time;

            public Pattern_Wait(BossBase bossObject, int id, float time) : base(bossObject)
            {
                PatternID = id;
                this.time = time;
            }

            public override void Initialize()
            {
                // The boss faces the player once at the start and does not turn again while
                // waiting.
                bossObject.LookAtPlayer();
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                time -= deltaTime;

                if (time <= 0)
                    IsFinished = true;
            }
        }

        /// <summary>
        /// A state machine that jumps, hovers, dashes sideways dropping freeze balls, then falls
        /// after a wall hit. Update drives the timed states, and the callbacks drive the rest.
        /// </summary>
        public class Patter_JumpFreezeBalls : Pattern
        {
            public enum State
            {
                JumpUp,
                Stop,
                DashAcross,
                FallDown
            }

            int direction;
            /// <summary>
            /// Starts at JumpUp, the enum's default value, because nothing assigns the field before
            /// the first Update.
            /// </summary>
            State state;
            /// <summary>
            /// Seconds spent in the current state. It is reset on each state change, and during the
            /// dash it is the timer for ball spawns.
            /// </summary>
            float timeStep;

            public Patter_JumpFreezeBalls(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();

                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Fall);

                bossObject.MovementY = -300;
                // FlipMode None maps to -1 (left) and any other mode to 1. It is read right after
                // LookAtPlayer, so the dash heads toward the player's side.
                if(bossObject.FlipMode == SpriteEffects.None)
                    direction = -1;
                else
                    direction = 1;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);


                switch (state)
                {
                    case State.JumpUp:
                        timeStep += deltaTime;
                        // 0.43 seconds after the -300 launch, gravity is switched off and all
                        // movement is zeroed, so the boss hangs in the air.
                        if (timeStep >= 0.43f)
                        {
                            timeStep = 0;
                            bossObject.AffectedByGravity = false;
                            bossObject.CurrentMovement = Vector2.Zero;
                            state = State.Stop;
                        }
                        break;
                    case State.Stop:
                        timeStep += deltaTime;
                        // After a 0.2 second hover the boss dashes at 200. Gravity is still off,
                        // so it holds that height until it reaches a wall.
                        if(timeStep >= 0.2f)
                        {
                            timeStep = 0;
                            //Start dash
                            ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Dash);
                            AudioPlayer.PlaySound("darkPiercer");
                            bossObject.MovementX = direction * 200;
                            state = State.DashAcross;
                        }
                        break;
                    case State.DashAcross:
                        timeStep += deltaTime;
                        // The first ball drops 0.4 seconds into the dash. After each spawn the
                        // timer restarts at 0.1 plus RandomUtils.GetFloat(0.1f) rather than 0. For
                        // example, a return of 0.05 gives 0.15, and the next ball falls 0.25
                        // seconds later.
                        if(timeStep >= 0.4f)
                        {
                            timeStep = RandomUtils.GetFloat(0.1f) + 0.1f;
                            SpawnBall();
                        }
                        break;
                    // Nothing happens in FallDown here. That state ends only through OnLanding.
                    default:
                        break;
                }
            }

            /// <summary>
            /// Only a wall hit during the dash counts. Gravity returns, and the boss drifts back
            /// from the wall at 40 while it falls. Wall hits in any other state are ignored.
            /// </summary>
            public override void OnHitWall(Rectangle hitRectangle)
            {
                if(state == State.DashAcross)
                {
                    state = State.FallDown;
                    bossObject.AffectedByGravity = true;
                    bossObject.MovementX = -direction * 40;
                    ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                }
            }

            /// <summary>
            /// Landings before FallDown are ignored, so the pattern finishes only after the dash
            /// has reached a wall and the boss has come down.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                if(state == State.FallDown)
                {
                    bossObject.MovementX = 0;
                    bossObject.LookAtPlayer();
                    AudioPlayer.PlaySound("landing");
                    ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                    this.IsFinished = true;
                }
            }

            /// <summary>
            /// Centres the 16x16 ball on the boss hitbox, then snaps X down to a multiple of 16 so
            /// the later icicle sits in a 16-pixel column. For example, a centre X of 100 gives 92,
            /// which snaps to 80.
            /// </summary>
            private void SpawnBall()
            {
                Vector2 pos = new Vector2(bossObject.MovedHitBox.Center.X - 8, bossObject.MovedHitBox.Center.Y - 8);
                pos.X = (int)(pos.X / 16) * 16;

                FreezeBall spikeBall = new FreezeBall(pos);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(spikeBall);
            }
        }

        /// <summary>
        /// Follows the same jump, hover, dash and wall-hit flow as Patter_JumpFreezeBalls, but uses
        /// the DashIcicle sprite and drops no balls.
        /// </summary>
        public class Pattern_JumpFreezeDash : Pattern
        {
            public enum State
            {
                JumpUp,
                Stop,
                DashAcross,
                FallDown
            }

            int direction;
            State state;
            float timeStep;

            public Pattern_JumpFreezeDash(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();

                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Fall);

                bossObject.MovementY = -300;
                if (bossObject.FlipMode == SpriteEffects.None)
                    direction = -1;
                else
                    direction = 1;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);


                // Only the two timed states are handled here. DashAcross and FallDown are ended by
                // OnHitWall and OnLanding.
                switch (state)
                {
                    case State.JumpUp:
                        timeStep += deltaTime;
                        if (timeStep >= 0.43f)
                        {
                            timeStep = 0;
                            bossObject.AffectedByGravity = false;
                            bossObject.CurrentMovement = Vector2.Zero;
                            state = State.Stop;
                        }
                        break;
                    case State.Stop:
                        timeStep += deltaTime;
                        if (timeStep >= 0.2f)
                        {
                            timeStep = 0;
                            //Start dash
                            ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.DashIcicle);
                            AudioPlayer.PlaySound("darkPiercer");
                            bossObject.MovementX = direction * 200;
                            state = State.DashAcross;
                        }
                        break;
                }
            }

            public override void OnHitWall(Rectangle hitRectangle)
            {
                if (state == State.DashAcross)
                {
                    state = State.FallDown;
                    bossObject.AffectedByGravity = true;
                    bossObject.MovementX = -direction * 40;
                    ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                }
            }

            public override void OnLanding(Rectangle hitRectangle)
            {
                if (state == State.FallDown)
                {
                    bossObject.MovementX = 0;
                    bossObject.LookAtPlayer();
                    AudioPlayer.PlaySound("landing");
                    ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                    this.IsFinished = true;
                }
            }
        }

        public class Pattern_FrostSpikes : Pattern
        {
            public Pattern_FrostSpikes(BossBase bossObject, int id) : base(bossObject)
            {
                PatternID = id;
            }

            /// <summary>
            /// The pattern has no Update logic of its own and moves on only through sprite
            /// callbacks. The end of the SpikeAttack animation calls SpikesFire, and the end of the
            /// regrow animation calls Regrown, which finishes the pattern.
            /// </summary>
            public override void Initialize()
            {
                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.SpikeAttack, SpikesFire);
            }

            /// <summary>
            /// Switches to the regrow sprite with Regrown as its callback, then fires three spikes
            /// from offsets to the boss's top-left. The middle spike starts higher at (+8,+2), and
            /// the side spikes start at (+4,+11) and (+21,+11).
            /// </summary>
            private void SpikesFire()
            {
                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.SpikeAttackRegrow, Regrown);
                FrostSpike spike = new FrostSpike(new Vector2(bossObject.X + 8, bossObject.Y + 2), FrostSpike.Kind.Middle);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(spike);

                FrostSpike lSpike = new FrostSpike(new Vector2(bossObject.X + 4, bossObject.Y + 11), FrostSpike.Kind.Left);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(lSpike);

                FrostSpike rSpike = new FrostSpike(new Vector2(bossObject.X + 21, bossObject.Y + 11), FrostSpike.Kind.Right);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(rSpike);
            }

            private void Regrown()
            {
                ((FreezeHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /* NESTED CLASSES: GAMEOBJECTS */

        public class FreezeBall : EnemyBase
        {
            /// <summary>
            /// Starts with a -50 vertical speed and gravity, so it hops slightly from the boss's
            /// height before falling. Solid collision lets it land on the floor. It has 3 health
            /// and deals 3 damage.
            /// </summary>
            public FreezeBall(Vector2 position) : base(position)
            {
                damage = 3;
                health = 3;

                sprite = new Sprite("Sprites\\freeze_headroid", 16, 16);
                sprite.AddFrame(new Point(80, 64), 0.1f);

                AffectedByGravity = true;
                ApplySolidCollision = true;

                MovementY = -50;

                hitBox = new Rectangle(1, 1, 14, 14);

                AudioPlayer.PlaySound("throwSmall");
            }

            /// <summary>
            /// Replaces itself with a GroundIcicle at the ball's snapped X. The icicle is 32 high,
            /// so placing it 32 above the solid's top makes it stand on that surface.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("ice1");

                delete = true;
                GroundIcicle spikes = new GroundIcicle(new Vector2(position.X, hitSolid.Top - 32));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(spikes);
            }
        }

        public class GroundIcicle : EnemyBase
        {
            /// <summary>
            /// sprGrow plays once while the icicle forms. Grown then swaps in sprSolid.
            /// </summary>
            Sprite sprGrow, sprSolid;
            /// <summary>
            /// Seconds until the icicle shatters, counted from creation, so the growth time is part
            /// of the 4 seconds.
            /// </summary>
            float lifeTime = 4;

            public GroundIcicle(Vector2 position) : base(position)
            {
                // Stays invulnerable until Grown, which is also where its hitbox, damage and
                // health are set.
                invulnerable = true;

                sprGrow = new Sprite("Sprites\\freeze_headroid", 16, 32);
                sprGrow.AddFrame(new Point(0, 64), 0.03f);
                sprGrow.AddFrame(new Point(16, 64), 0.03f);
                sprGrow.AddFrame(new Point(32, 64), 0.03f);
                sprGrow.AddFrame(new Point(48, 64), 0.03f);
                // Four frames of 0.03 seconds give about 0.12 seconds of growth before Grown runs.
                sprGrow.SetActionOnFinished(Grown);

                sprSolid = new Sprite("Sprites\\freeze_headroid", 16, 32);
                sprSolid.AddFrame(new Point(64, 64), 0.1f);

                sprite = sprGrow;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // The delete check stops a second GetDestroyed, and a second set of shards, once
                // the icicle is already marked for removal.
                if (!delete)
                {
                    lifeTime -= deltaTime;
                    if (lifeTime <= 0)
                        GetDestroyed();
                }
            }

            /// <summary>
            /// Turns the finished icicle into a hazard and a target: a 12x30 hitbox inset by 2,
            /// damage 2, 3 health, two i-frames, and invulnerability lifted.
            /// </summary>
            private void Grown()
            {
                sprite = sprSolid;
                hitBox = new Rectangle(2, 2, 12, 30);
                damage = 2;
                health = 3;
                iFramesNumber = 2;
                invulnerable = false;
            }

            /// <summary>
            /// Marks the icicle for deletion, then throws three shard effects from points on its
            /// body. Each shard has gravity, a random starting velocity from
            /// RandomUtils.GetVector2, and is removed once it leaves the view.
            /// </summary>
            protected override void GetDestroyed()
            {
                delete = true;

                AudioPlayer.PlaySound("ice2");
                //particle effects
                Sprite sprCornerL = new Sprite("Sprites\\freeze_headroid", 7, 10);
                sprCornerL.AddFrame(new Point(128, 80), 0.1f);

                Sprite sprSmall = new Sprite("Sprites\\freeze_headroid", 8, 8);
                sprSmall.AddFrame(new Point(138, 80), 0.1f);

                Sprite sprTiny = new Sprite("Sprites\\freeze_headroid", 8, 8);
                sprTiny.AddFrame(new Point(138, 88), 0.1f);

                EffectObject corner = new EffectObject(new Vector2(position.X + 2, position.Y + 20), sprCornerL, true);
                corner.DeleteWhenOutsideView = true;
                corner.AffectedByGravity = true;
                corner.CurrentMovement = RandomUtils.GetVector2(-50, 50, -100, -40);

                EffectObject small = new EffectObject(new Vector2(position.X + 8, position.Y + 12), sprSmall, true);
                small.DeleteWhenOutsideView = true;
                small.AffectedByGravity = true;
                small.CurrentMovement = RandomUtils.GetVector2(-50, 50, -100, -40);

                EffectObject tiny = new EffectObject(new Vector2(position.X + 8, position.Y + 24), sprTiny, true);
                tiny.DeleteWhenOutsideView = true;
                tiny.AffectedByGravity = true;
                tiny.CurrentMovement = RandomUtils.GetVector2(-50, 50, -100, -40);

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(corner);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(small);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(tiny);
            }
        }

        public class FrostSpike : EnemyBase
        {
            public enum Kind
            {
                Left, Middle, Right
            }
            /// <summary>
            /// Chosen at construction; it sets the sprite, hitbox and launch velocity.
            /// </summary>
            Kind kind;

            /// <summary>
            /// The side spikes fly outward at (±100,-150) with a flat 10x7 hitbox. The middle spike
            /// rises straight up at 160 with a tall 7x10 hitbox. Gravity is only switched on in
            /// OnHitWall.
            /// </summary>
            public FrostSpike(Vector2 position, Kind kind) : base(position)
            {
                this.kind = kind;

                damage = 3;
                invulnerable = true;

                ApplySolidCollision = true;
                // A spike that leaves the view without hitting a ceiling or wall is removed.
                deleteWhenOutsideView = true;

                if(kind == Kind.Left)
                {
                    sprite = new Sprite("Sprites\\freeze_headroid", 16, 16);
                    sprite.AddFrame(new Point(112, 64), 0.1f);

                    hitBox = new Rectangle(3, 5, 10, 7);
                    currentMovement = new Vector2(-100, -150);
                }
                else if(kind == Kind.Right)
                {
                    sprite = new Sprite("Sprites\\freeze_headroid", 16, 16);
                    sprite.AddFrame(new Point(128, 64), 0.1f);

                    hitBox = new Rectangle(3, 5, 10, 7);
                    currentMovement = new Vector2(100, -150);
                }
                else
                {
                    sprite = new Sprite("Sprites\\freeze_headroid", 16, 16);
                    sprite.AddFrame(new Point(96, 64), 0.1f);

                    hitBox = new Rectangle(5, 3, 7, 10);
                    currentMovement = new Vector2(0, -160);
                }
            }

            /// <summary>
            /// Sticks the spike to the ceiling: it stops, X snaps down to its 16-pixel column, and
            /// its top is set to the solid's bottom. A three-frame form-up lasting 0.05+0.05+1
            /// seconds then ends in CreateIcicleCeiling.
            /// </summary>
            protected override void OnHitCeiling(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("ice1");

                currentMovement = Vector2.Zero;
                position = new Vector2((int)(position.X / 16) * 16, hitSolid.Bottom);

                sprite = new Sprite("Sprites\\freeze_headroid", 16, 16);
                sprite.AddFrame(new Point(80, 80), 0.05f);
                sprite.AddFrame(new Point(96, 80), 0.05f);
                sprite.AddFrame(new Point(112, 80), 1f);
                sprite.SetActionOnFinished(CreateIcicleCeiling);
            }

            /// <summary>
            /// A spike that hits a wall becomes a small falling shard with a 7x10 sprite, a 5x8
            /// hitbox and gravity. It bounces away at 40, with the side chosen by whether the
            /// wall's centre is left or right of the spike's hitbox centre. It is deleted when it
            /// lands.
            /// </summary>
            protected override void OnHitWall(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("ice2");

                currentMovement = Vector2.Zero;
                AffectedByGravity = true;
                sprite = new Sprite("Sprites\\freeze_headroid", 7, 10);
                sprite.AddFrame(new Point(128, 80), 0.1f);

                hitBox = new Rectangle(1, 1, 5, 8);

                if (hitSolid.Center.X < MovedHitBox.Center.X)
                    MovementX = 40;
                else
                    MovementX = -40;
            }

            protected override void OnLanding(Rectangle hitSolid)
            {
                delete = true;

                AudioPlayer.PlaySound("ice1");
            }

            /// <summary>
            /// Swaps the stuck spike for a SmallIcicle at the same snapped position.
            /// </summary>
            private void CreateIcicleCeiling()
            {
                delete = true;
                SmallIcicle icicle = new SmallIcicle(this.position);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(icicle);
            }

            /// <summary>
            /// After moving, the spike marks any SmallIcicle reported in res as overlapping it for
            /// deletion. This clears an icicle already hanging where a new spike arrives.
            /// </summary>
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                CollisionResult res;
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(this.MovedHitBox, typeof(SmallIcicle), out res)) //check if delete other icicle
                {
                    if (res.HitGameObject != null)
                        ((SmallIcicle)res.HitGameObject).Delete = true;
                }
            }
        }
        #endregion

        /* ATTRIBUTES AND PROPERTIES */

        private Sprite sprDash;
        /// <summary>
        /// Extra boss sprites, built in CreateSprites alongside sprStand, sprFalling, sprDie and
        /// sprIntro.
        /// </summary>
        private Sprite sprDashIcicle;
        private Sprite sprIceSpikeAttack;
        private Sprite sprIceSpikeRegrow;

        /// <summary>
        /// Horizontal limits for position.X, enforced after every Update.
        /// </summary>
        private float minX, maxX;

        /* FUNCTIONS */
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            // Maps the enum value to a sprite field and hands it to the inherited SetSprite
            // overload. The same sprite objects are reused across patterns.
            switch (spr)
            {
                case SpriteIndex.Stand:
                    SetSprite(sprStand);
                    break;
                case SpriteIndex.Fall:
                    SetSprite(sprFalling);
                    break;
                case SpriteIndex.Die:
                    SetSprite(sprDie);
                    break;
                case SpriteIndex.Dash:
                    SetSprite(sprDash);
                    break;
                case SpriteIndex.DashIcicle:
                    SetSprite(sprDashIcicle);
                    break;
                case SpriteIndex.SpikeAttack:
                    SetSprite(sprIceSpikeAttack);
                    break;
                case SpriteIndex.SpikeAttackRegrow:
                    SetSprite(sprIceSpikeRegrow);
                    break;
            }
            // Runs on whichever sprite is now current, so a call without a callback replaces any
            // callback left on it with null.
            sprite.SetActionOnFinished(actionOnFinished);
        }

        /* CONSTRUCTORS, DECONSTRUCTORS */
        public FreezeHeadroid(Vector2 position, bool bossIntroScreen) : base(position, bossIntroScreen)
        {
            // CreateSprites runs first so the sprite fields exist before any pattern calls
            // SetSprite.
            CreateSprites();
            this.damage = 3;
            this.health = 20;
            this.iFramesNumber = 8;
            this.affectedByGravity = true;
            this.bossDefeatIndex = 6;

            hitBox = new Rectangle(9, 14, 15, 18);

            // hitBox must be set before these two lines read it. The right edge is 9+15=24, so
            // spawning at X=200 gives minX=200-127-9=64 and maxX=200+24=224.
            minX = position.X - 127 - hitBox.X; //127 is distance from platform left to room left edge
            maxX = position.X + hitBox.Right;
        }

        protected override void DefeatedInRefight()
        {
            // Only sets a static flag on MapScreen; the rest of the defeat flow is inherited.
            MapScreen.RefightDone_Freeze = true;
        }

        /* OTHER FUNCTIONS */
        private void CreateSprites()
        {
            sprStand = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprStand.AddFrame(new Point(0, 0), 0.1f);

            sprFalling = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprFalling.AddFrame(new Point(32, 0), 0.1f);

            sprDie = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprDie.AddFrame(new Point(64, 0), 0.1f);
            sprDie.AddFrame(new Point(96, 0), 0.1f);

            // The intro alternates standing frames with the spike-attack frames played forward and
            // back twice. That comes to 0.8+0.4+0.2+0.4+0.2 = 2.0 seconds.
            sprIntro = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprIntro.AddFrame(new Point(0, 0), 0.8f);
            sprIntro.AddFrame(new Point(64, 32), 0.08f);
            sprIntro.AddFrame(new Point(96, 32), 0.08f);
            sprIntro.AddFrame(new Point(128, 32), 0.08f);
            sprIntro.AddFrame(new Point(96, 32), 0.08f);
            sprIntro.AddFrame(new Point(64, 32), 0.08f);
            sprIntro.AddFrame(new Point(0, 0), 0.2f);
            sprIntro.AddFrame(new Point(64, 32), 0.08f);
            sprIntro.AddFrame(new Point(96, 32), 0.08f);
            sprIntro.AddFrame(new Point(128, 32), 0.08f);
            sprIntro.AddFrame(new Point(96, 32), 0.08f);
            sprIntro.AddFrame(new Point(64, 32), 0.08f);
            sprIntro.AddFrame(new Point(0, 0), 0.2f);

            sprDash = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprDash.AddFrame(new Point(0, 32), 0.1f);

            sprDashIcicle = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprDashIcicle.AddFrame(new Point(32, 32), 0.1f);

            // Five frames of 0.1 seconds, so SpikesFire runs 0.5 seconds after the frost spike
            // pattern starts.
            sprIceSpikeAttack = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprIceSpikeAttack.AddFrame(new Point(64, 32), 0.1f);
            sprIceSpikeAttack.AddFrame(new Point(96, 32), 0.1f);
            sprIceSpikeAttack.AddFrame(new Point(128, 32), 0.1f);
            sprIceSpikeAttack.AddFrame(new Point(160, 32), 0.1f);
            sprIceSpikeAttack.AddFrame(new Point(128, 00), 0.1f);

            // Two frames of 0.06 seconds, so Regrown ends the pattern about 0.12 seconds after the
            // spikes fire.
            sprIceSpikeRegrow = new Sprite("Sprites\\freeze_headroid", 32, 32);
            sprIceSpikeRegrow.AddFrame(new Point(160, 0), 0.06f);
            sprIceSpikeRegrow.AddFrame(new Point(0, 0), 0.06f);
        }

        protected override Point GetBarSheetPosition()
        {
            return new Point(40, 28);
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // The listed IDs replace the damage passed to base. Weapons 1 and 6 are reflected and
            // return false, 3 deals 4, 10 deals 2, and 2, 4, 5, 7, 8 and 9 deal 1. Any other ID
            // keeps the incoming damage.
            switch (weaponID)
            {
                case 1:
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                case 3:
                    return base.GetHitByPlayer(4, weaponID, hittingObject);
                case 5:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 2:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 9:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 8:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 4:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 7:
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                case 6:
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                case 10:
                    return base.GetHitByPlayer(2, weaponID, hittingObject);
            }
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            // Copies health to the map screen's BossHealth after every damage step so the
            // displayed value follows the boss.
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");

            // Zero damage and invulnerability stop the boss from hurting the player or taking
            // further hits during the defeat sequence.
            damage = 0;
            this.invulnerable = true;
            EnterGetDefeatedState();
        }

        protected override Pattern FirstPattern()
        {
            return new Pattern_Wait(this, 0, 0.5f);
        }

        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            // The loop runs: wait 0.5, jump, jump, wait 0.15, freeze balls, wait 0.1, freeze dash,
            // jump, jump, frost spikes. After ID 9, or any unlisted ID, it restarts with the 0.5
            // second wait under ID 0.
            if (finishedPattern.PatternID == 0)
                return new Pattern_Jump(this, 1, false);
            if (finishedPattern.PatternID == 1)
                return new Pattern_Jump(this, 2, false);
            if (finishedPattern.PatternID == 2)
                return new Pattern_Wait(this, 3, 0.15f);
            if (finishedPattern.PatternID == 3)
                return new Patter_JumpFreezeBalls(this, 4);
            if (finishedPattern.PatternID == 4)
                return new Pattern_Wait(this, 5, 0.1f);
            if (finishedPattern.PatternID == 5)
                return new Pattern_JumpFreezeDash(this, 6);
            if (finishedPattern.PatternID == 6)
                return new Pattern_Jump(this, 7, false);
            if (finishedPattern.PatternID == 7)
                return new Pattern_Jump(this, 8, false);
            if (finishedPattern.PatternID == 8)
                return new Pattern_FrostSpikes(this, 9);
            return new Pattern_Wait(this, 0, 0.5f);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Clamping happens after base.Update, so the boss never ends a frame outside the
            // range. Only the position is corrected, not the velocity. For example, with minX 64
            // an X of 60 becomes 64.
            if (position.X < minX)
                position.X = minX;
            if (position.X >  maxX)
                position.X = maxX;
        }
    }
}
