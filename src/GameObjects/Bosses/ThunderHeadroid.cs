/*
 * Runs a boss that hops between three fixed x positions and attacks with falling sparks, curving
 * bolts and lightning. The base class drives it by asking FirstPattern for an opening move, then
 * NextPattern each time a pattern sets IsFinished. The fight is therefore a fixed loop of jumps,
 * waits, a self-struck lightning attack and a lightning storm. Patterns reach the boss through
 * bossObject, cast to this type to switch sprites and read the landing spots set in the
 * constructor. Projectiles and effects are handed to the current map screen's object manager and
 * update themselves from then on.
 */
using QuariNia.MapData;
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.Bosses
{
    public class ThunderHeadroid : BossBase
    {
        /// <summary>
        /// Picks which sprite SetSprite switches to; Stand, Fall and Die use inherited sprite
        /// fields, the other three use the fields declared below.
        /// </summary>
        public enum SpriteIndex
        {
            Stand,Fall,Die,DrawInLightning,HitByLightning,ThunderBoltAttack
        }

        Sprite sprDrawLightning;
        Sprite sprHitByLightning;
        Sprite sprThunderBoltAttack;

        /// <summary>
        /// All three landing spots derive from the spawn x: the boss starts at the rightmost, with
        /// center and left 48 and 96 pixels to its left, e.g. a spawn at x 200 gives 104, 152 and
        /// 200.
        /// </summary>
        public float LeftMostX;
        public float RightMostX;
        public float CenterX;

        public ThunderHeadroid(Vector2 position, bool bossIntroScreen) : base(position,bossIntroScreen)
        {
            CreateSprites();
            // Contact damage; GetDestroyed sets it to zero once health runs out.
            damage = 3;
            health = 20;
            iFramesNumber = 8;
            affectedByGravity = true;
            bossDefeatIndex = 4;
            // Hitbox covers the lower half of the 32x32 frame: x 9 to 24 and y 16 to 32 relative
            // to the position.
            hitBox = new Rectangle(9, 16, 15, 16);
            LeftMostX = (position.X - 96);
            CenterX = (position.X - 48);
            RightMostX = position.X;
        }

        protected override Point GetBarSheetPosition()
        {
            return new Point(0, 28);
        }

        /// <summary>
        /// Every sprite cuts 32x32 frames from the same sheet, and several reuse the same cells at
        /// different speeds, so changing a cell here changes every animation that shares it.
        /// </summary>
        private void CreateSprites()
        {
            sprStand = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprStand.AddFrame(new Point(0, 0), 0.1f);

            sprIntro = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprIntro.AddFrame(new Point(0, 0), 0.2f);
            sprIntro.AddFrame(new Point(0, 32), 0.1f);
            sprIntro.AddFrame(new Point(32, 32), 0.1f);
            // The intro flickers between two cells three times at 0.05 seconds each before the
            // attack pose frames.
            sprIntro.AddFrame(new Point(64, 32), 0.05f); sprIntro.AddFrame(new Point(96, 32), 0.05f);
            sprIntro.AddFrame(new Point(64, 32), 0.05f); sprIntro.AddFrame(new Point(96, 32), 0.05f);
            sprIntro.AddFrame(new Point(64, 32), 0.05f); sprIntro.AddFrame(new Point(96, 32), 0.05f);
            sprIntro.AddFrame(new Point(0, 64), 0.1f);
            sprIntro.AddFrame(new Point(32, 64), 0.1f);
            sprIntro.AddFrame(new Point(64, 64), 0.1f);
            sprIntro.AddFrame(new Point(96, 64), 0.1f);

            sprFalling = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprFalling.AddFrame(new Point(32, 0), 0.1f);

            sprDie = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprDie.AddFrame(new Point(64, 0), 0.1f);
            sprDie.AddFrame(new Point(96, 0), 0.1f);

            sprDrawLightning = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprDrawLightning.AddFrame(new Point(0, 32), 0.1f);
            sprDrawLightning.AddFrame(new Point(32, 32), 0.1f);

            // Eight frames, four at 0.07 and four at 0.04 seconds, 0.44 seconds in all; the 0.28
            // second wait in Pattern_DrawLightning's WasHit state equals the first four.
            sprHitByLightning = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprHitByLightning.AddFrame(new Point(64, 32), 0.07f);
            sprHitByLightning.AddFrame(new Point(96, 32), 0.07f);
            sprHitByLightning.AddFrame(new Point(0, 32), 0.07f);
            sprHitByLightning.AddFrame(new Point(32, 32), 0.07f);
            sprHitByLightning.AddFrame(new Point(64, 32), 0.04f);
            sprHitByLightning.AddFrame(new Point(96, 32), 0.04f);
            sprHitByLightning.AddFrame(new Point(0, 32), 0.04f);
            sprHitByLightning.AddFrame(new Point(32, 32), 0.04f);

            // Nine frames totalling 0.47 seconds; Pattern_DrawLightning passes BoltsFire as this
            // sprite's finished callback, so the bolts leave when it ends.
            sprThunderBoltAttack = new Sprite("Sprites\\thunder_headroid", 32, 32);
            sprThunderBoltAttack.AddFrame(new Point(0, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(32, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(64, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(0, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(32, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(64, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(32, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(64, 64), 0.05f);
            sprThunderBoltAttack.AddFrame(new Point(96, 64), 0.07f);
        }

        /// <summary>
        /// Records the thunder refight as done on the map screen when this boss is beaten in a
        /// refight.
        /// </summary>
        protected override void DefeatedInRefight()
        {
            MapScreen.RefightDone_Thunder = true;
        }

        /// <summary>
        /// Switches through the base overload, then sets the finished callback on the now current
        /// sprite, passing null when none is given; an unmatched enum value leaves the sprite as it
        /// was but still sets the callback.
        /// </summary>
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            switch (spr)
            {
                case SpriteIndex.Stand: SetSprite(sprStand, true); break;
                case SpriteIndex.Fall: SetSprite(sprFalling, true); break;
                case SpriteIndex.Die: SetSprite(sprDie, true); break;
                case SpriteIndex.DrawInLightning: SetSprite(sprDrawLightning, true); break;
                case SpriteIndex.HitByLightning: SetSprite(sprHitByLightning, true); break;
                case SpriteIndex.ThunderBoltAttack: SetSprite(sprThunderBoltAttack, true); break;
            }
            sprite.SetActionOnFinished(actionOnFinished);
        }

        /// <summary>
        /// Adjusts damage by weapon ID before the base hit logic: ID 6 deals two more than given;
        /// IDs 1, 5 and 8 reflect the hitting object if there is one and return false without
        /// calling the base; IDs 2, 3, 4, 7 and 9 deal a flat 1; ID 10 deals a flat 2; any other ID
        /// passes its damage through unchanged.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject = null)
        {
            if (weaponID == 6)
            {
                return base.GetHitByPlayer(damage + 2, weaponID, hittingObject);
            }
            if (weaponID == 1)
            {
                if (hittingObject!=null)
                    hittingObject.GetReflected();

                return false;
            }
            if (weaponID == 8)
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();

                return false;
            }
            if (weaponID == 5)
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();

                return false;
            }
            if ((weaponID == 4))
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if ((weaponID == 3))
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if ((weaponID == 2))
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if ((weaponID == 9))
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if ((weaponID == 7))
            {
                return base.GetHitByPlayer(1, weaponID, hittingObject);
            }
            if ((weaponID == 10))
            {
                return base.GetHitByPlayer(2, weaponID, hittingObject);
            }
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        /// <summary>
        /// Copies health to the map screen after the base applies damage, so the screen's value is
        /// the new health; reading it before the base call would give the old one.
        /// </summary>
        protected override void DoDamage(int damage, int weaponID)
        {
            base.DoDamage(damage, weaponID);
            GameManager.Instance.CurrentMapScreen.BossHealth = this.health;
        }

        /// <summary>
        /// Instead of removing the boss, leaves it in the world with zero contact damage and
        /// invulnerability, and enters the defeat state.
        /// </summary>
        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");

            damage = 0;

            invulnerable = true;
            EnterGetDefeatedState();
        }

        /// <summary>
        /// The boss starts at RightMostX, which is greater than LeftMostX, so OppositeSide sends
        /// the opening jump to the left spot.
        /// </summary>
        protected override Pattern FirstPattern()
        {
            return new Pattern_Jump(this, 0, false, Pattern_Jump.Target.OppositeSide);
        }

        /// <summary>
        /// Each pattern carries an ID, and the next one is chosen from the finished one's ID,
        /// giving the cycle: jump across, wait, spark jump to center, wait, jump right, wait, spark
        /// jump left, jump center, self-struck lightning, wait 1 second, jump left, spark jump
        /// right, wait, jump center, storm, wait 0.8 seconds. ID 15 and any unlisted ID fall to the
        /// last line, a jump right that restarts at ID 0.
        /// </summary>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            if (finishedPattern.PatternID == 0) return new Pattern_Wait(this, 1, 0.2f);

            if (finishedPattern.PatternID == 1) return new Pattern_Jump(this, 2, true, Pattern_Jump.Target.ToCenter);
            if (finishedPattern.PatternID == 2) return new Pattern_Wait(this, 3, 0.2f);

            if (finishedPattern.PatternID == 3) return new Pattern_Jump(this, 4, false, Pattern_Jump.Target.Right);
            if (finishedPattern.PatternID == 4) return new Pattern_Wait(this, 5, 0.2f);

            if (finishedPattern.PatternID == 5) return new Pattern_Jump(this, 6, true, Pattern_Jump.Target.Left);
            if (finishedPattern.PatternID == 6) return new Pattern_Jump(this, 7, false, Pattern_Jump.Target.ToCenter);

            if (finishedPattern.PatternID == 7) return new Pattern_DrawLightning(this, 8);
            if (finishedPattern.PatternID == 8) return new Pattern_Wait(this, 9, 1.0f);

            if (finishedPattern.PatternID == 9) return new Pattern_Jump(this, 10, false, Pattern_Jump.Target.Left);
            if (finishedPattern.PatternID == 10) return new Pattern_Jump(this, 11, true, Pattern_Jump.Target.Right);

            if (finishedPattern.PatternID == 11) return new Pattern_Wait(this, 12, 0.2f);
            if (finishedPattern.PatternID == 12) return new Pattern_Jump(this, 13, false, Pattern_Jump.Target.ToCenter);

            if (finishedPattern.PatternID == 13) return new Pattern_LightningStorm(this, 14);
            if (finishedPattern.PatternID == 14) return new Pattern_Wait(this, 15, 0.8f);


            return new Pattern_Jump(this, 0, false, Pattern_Jump.Target.Right);
        }

        /// <summary>
        /// Moves the boss along a one-second arc from its current x to a landing spot, rising 96
        /// pixels at mid-jump, and can drop one pair of ground sparks near the top.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            public enum Target
            {
                Up,
                ToCenter,
                OppositeSide,
                Right,
                Left
            }

            Target targetPoint;

            float startX;
            float targetX;
            /// <summary>
            /// Seconds since take-off; it drives both the x lerp and the height curve and is
            /// clamped to 1 on landing.
            /// </summary>
            float xStep;

            float distFactor;

            float startY;
            float minY;

            bool throwGroundSparks;

            public Pattern_Jump(BossBase bossObject, int id, bool throwGroundSparks, Target targetPoint) : base(bossObject)
            {
                this.throwGroundSparks = throwGroundSparks;
                this.targetPoint = targetPoint;
                this.PatternID = id;
            }

            public override void Initialize()
            {
                startX = bossObject.X;
                startY = bossObject.Y;
                // Peak height is fixed at 96 pixels above take-off, whatever the horizontal
                // distance.
                minY = bossObject.Y - 96;

                xStep = 0;

                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.Fall);

                // OppositeSide goes left from anywhere right of LeftMostX, center included, and
                // goes right only when already at or left of LeftMostX.
                if (targetPoint == Target.OppositeSide)
                {
                    if (bossObject.X > ((ThunderHeadroid)bossObject).LeftMostX)
                        targetX = ((ThunderHeadroid)bossObject).LeftMostX;
                    else
                        targetX = ((ThunderHeadroid)bossObject).RightMostX;

                }
                else if (targetPoint == Target.ToCenter)
                    targetX = ((ThunderHeadroid)bossObject).CenterX;
                else if (targetPoint == Target.Right)
                    targetX = ((ThunderHeadroid)bossObject).RightMostX;
                else if (targetPoint == Target.Left)
                    targetX = ((ThunderHeadroid)bossObject).LeftMostX;

                distFactor = (Math.Abs(startX - targetX) * 1.5f / 80);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (targetPoint != Target.Up)
                {
                    xStep += deltaTime;

                    // Sparks leave once, at 0.4 seconds, near the top of the arc; clearing the
                    // flag stops a second pair on later updates.
                    if (xStep >= 0.4f && throwGroundSparks)
                    {
                        throwGroundSparks = false;

                        //throw the ground sparks
                        GroundSpark spark1 = new GroundSpark(new Vector2(bossObject.MovedHitBox.Center.X - 8, bossObject.MovedHitBox.Center.Y), new Vector2(-140, 0));
                        // Both sparks start 8 pixels left of the hitbox center and, after landing,
                        // slide 140 pixels per second in opposite directions.
                        GroundSpark spark2 = new GroundSpark(new Vector2(bossObject.MovedHitBox.Center.X - 8, bossObject.MovedHitBox.Center.Y), new Vector2(140, 0));

                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(spark1);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(spark2);

                        AudioPlayer.PlaySound("spark");
                    }

                    // Height follows two quarter-waves: sin(xStep * pi) climbs from start to peak
                    // by 0.5 seconds, then 1 - cos((xStep - 0.5) * pi) brings it back; e.g. xStep
                    // 0.25 gives about 71 percent of the climb and xStep 0.75 about 29 percent of
                    // the descent.
                    if (xStep <= 0.5f)
                        bossObject.Y = MathHelper.Lerp(startY, minY, (float)Math.Sin(xStep * 2 * Math.PI * 0.5f));
                    else
                        bossObject.Y = MathHelper.Lerp(minY, startY, 1.0f - (float)Math.Cos((xStep - 0.5f) * 2 * Math.PI * 0.5f));

                    // Overshoot from a large deltaTime is discarded: the boss snaps to the target
                    // x and take-off height before landing, so each jump ends exactly on a landing
                    // spot.
                    if (xStep >= 1f)
                    {
                        xStep = 1;
                        bossObject.X = targetX;
                        bossObject.Y = startY;
                        Landing();
                    }
                    else
                        bossObject.X = MathHelper.Lerp(startX, targetX, xStep);
                }
            }

            /// <summary>
            /// Stops horizontal movement, turns to the player and restores the standing sprite
            /// before finishing, so the next pattern starts from a standing pose.
            /// </summary>
            void Landing()
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();

                AudioPlayer.PlaySound("landing");
                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Idles for the given seconds; the first update that takes the remaining time to zero or
        /// below finishes it.
        /// </summary>
        public class Pattern_Wait: Pattern
        {
            float time;

            public Pattern_Wait(BossBase bossObject, int id,  float time) : base(bossObject)
            {
                this.time = time;
                this.PatternID = id;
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
        /// Calls lightning down onto the boss itself; the strike's hit callback moves the pattern
        /// on to a charged bolt attack, and the pattern finishes when the bolt animation ends and
        /// BoltsFire runs.
        /// </summary>
        public class Pattern_DrawLightning : Pattern
        {
            public enum State
            {
                AnimationStart,
                Lightning,
                WasHit,
                FiringBolts
            }

            /// <summary>
            /// Starts at AnimationStart, the enum default; Update has no branch for the Lightning
            /// state, so only the strike's callback moves the pattern on from there.
            /// </summary>
            State state;
            float timeStep;

            public Pattern_DrawLightning(BossBase bossObject,int id) : base(bossObject)
            {
                PatternID = id;
            }
            public override void Initialize()
            {
                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.DrawInLightning);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (state == State.AnimationStart)
                {
                    timeStep += deltaTime;

                    // After 0.3 seconds a strike is spawned 8 pixels right of and 112 above the
                    // boss; at nine 16-pixel segments it reaches 32 pixels below the boss's y,
                    // across the hitbox.
                    if (timeStep >= 0.3f)
                    {
                        //throw Lightning
                        Lightning l = new Lightning(new Vector2(bossObject.Position.X + 8, bossObject.Position.Y - 112), OnHitThunderHeadroid);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(l);

                        AudioPlayer.PlaySound("lightning");

                        state = State.Lightning;
                    }
                }
                else if (state == State.WasHit)
                {
                    timeStep += deltaTime;

                    // 0.28 seconds is the length of the first four HitByLightning frames at 0.07
                    // each.
                    if (timeStep >= 0.28f)
                    {
                        //Fire Bolts
                        state = State.FiringBolts;
                        ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.ThunderBoltAttack, BoltsFire);
                    }
                }
            }

            /// <summary>
            /// Called by the Lightning when its tip reaches the boss; timeStep must be reset here
            /// because it still holds the time counted in AnimationStart.
            /// </summary>
            void OnHitThunderHeadroid()
            {
                AudioPlayer.PlaySound("hit_lightning");
                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.HitByLightning);
                timeStep = 0;
                state = State.WasHit;
            }

            /// <summary>
            /// Runs as the bolt animation's finished callback: restores the standing sprite,
            /// releases one straight and one curving bolt on each side, then ends the pattern.
            /// </summary>
            void BoltsFire()
            {
                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.Stand);

                AudioPlayer.PlaySound("thunder_bolt");

                // The straight pair starts at 50 pixels per second outward and gains 3 more each
                // update.
                ThunderBolt bolt1 = new ThunderBolt(new Vector2(bossObject.X - 2, bossObject.Y + 10), new Vector2(-50, 0), new Vector2(-3, 0));
                ThunderBolt bolt2 = new ThunderBolt(new Vector2(bossObject.X + 18, bossObject.Y + 10), new Vector2(50, 0), new Vector2(3, 0));

                // The curving pair starts at 80 outward and 20 upward but gains 7 back toward the
                // boss each update, so x velocity reverses after about 12 updates, e.g. -80 + 12 *
                // 7 = 4.
                ThunderBolt bolt3 = new ThunderBolt(new Vector2(bossObject.X - 2, bossObject.Y + 10), new Vector2(-80, -20), new Vector2(7, -1));
                ThunderBolt bolt4 = new ThunderBolt(new Vector2(bossObject.X + 18, bossObject.Y + 10), new Vector2(80, -20), new Vector2(-7, -1));

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt2);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt3);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt4);

                IsFinished = true;
            }
        }

        /// <summary>
        /// Fires five bolts straight up, waits, calls three pairs of strikes that spread outward
        /// from the boss, then flips the rain layers.
        /// </summary>
        public class Pattern_LightningStorm : Pattern
        {
            public enum State
            {
                SendBallsUp,
                Wait,
                DoLightning
            }

            State state;
            int count;
            float timeStep;

            public Pattern_LightningStorm(BossBase bossObject, int id) : base(bossObject)
            {
                this.PatternID = id;
            }

            public override void Initialize()
            {
                base.Initialize();
                ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.HitByLightning);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if (state == State.SendBallsUp)
                {
                    timeStep += deltaTime;

                    if (timeStep >= 0.2f)
                    {
                        timeStep = 0;
                        // count reaches 5 before the state changes, since the test is count > 4;
                        // it is reset to 0 so DoLightning can reuse it for its own tally.
                        count++;

                        // Throw one ball upwards
                        ThunderBolt bolt = new ThunderBolt(new Vector2(bossObject.X + 8, bossObject.Y - 4), new Vector2(0, -80), new Vector2(0, -5));
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bolt);

                        if (count > 4)
                        {
                            count = 0;
                            ((ThunderHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                            state = State.Wait;
                        }
                    }
                }
                else if (state == State.Wait)
                {
                    timeStep += deltaTime;

                    if (timeStep>=0.4f)
                    {
                        // Setting timeStep to 1 rather than 0 puts it past DoLightning's 0.8
                        // threshold, so the first pair strikes on the next update and later pairs
                        // every 0.8 seconds.
                        timeStep = 1;
                        state = State.DoLightning;
                    }
                }
                else if (state == State.DoLightning)
                {
                    timeStep += deltaTime;

                    if (timeStep >= 0.8f)
                    {
                        timeStep = 0;
                        count++;

                        AudioPlayer.PlaySound("lightning");

                        // Pairs move outward 16 pixels each time: count 1, 2 and 3 put the strikes
                        // at X - 16, X - 32, X - 48 and X + 32, X + 48, X + 64. With a null
                        // callback, a strike that meets the boss only retracts.
                        Lightning l1 = new Lightning(new Vector2(bossObject.X - count * 16, bossObject.Y - 112), null);
                        Lightning l2 = new Lightning(new Vector2(16 + bossObject.X + count * 16, bossObject.Y - 112), null);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(l1);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(l2);

                        // Ends after the third pair.
                        if (count>2)
                        {
                            ChangeRainDirection();
                            IsFinished = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Toggles the storm between two rain layers and the screen's StormDirection: -1
            /// becomes 1 with Rain2 shown, and any other value becomes -1 with Rain shown. A
            /// missing layer is skipped, but the direction still flips.
            /// </summary>
            void ChangeRainDirection()
            {
                TileLayer rain1 = GameManager.Instance.CurrentMapScreen.CurrentMap.GetLayer("Rain");
                TileLayer rain2 = GameManager.Instance.CurrentMapScreen.CurrentMap.GetLayer("Rain2");

                if (GameManager.Instance.CurrentMapScreen.StormDirection == -1)
                {
                    if (rain1 != null)
                        rain1.Invisible = true;
                    if (rain2 != null)
                        rain2.Invisible = false;

                    GameManager.Instance.CurrentMapScreen.StormDirection = 1;
                }
                else
                {
                    if (rain1 != null)
                        rain1.Invisible = false;
                    if (rain2 != null)
                        rain2.Invisible = true; 

                    GameManager.Instance.CurrentMapScreen.StormDirection = -1;
                }
            }
        }

        /// <summary>
        /// Falls at 220 pixels per second until it touches a solid, then slides along it at the
        /// velocity it was given; it cannot be damaged.
        /// </summary>
        public class GroundSpark : EnemyBase
        {
            Vector2 movementOnHitGround;

            public GroundSpark(Vector2 position, Vector2 movementOnHitGround) : base(position)
            {
                currentMovement = new Vector2(0, 220);
                this.movementOnHitGround = movementOnHitGround;
                invulnerable = true;
                damage = 3;
                sprite = new Sprite("Sprites\\thunder_headroid", 16, 16);
                sprite.AddFrame(new Point(128, 80), 0.1f);
                sprite.AddFrame(new Point(144, 80), 0.1f);
                sprite.AddFrame(new Point(160, 80), 0.1f);
                hitBox = new Rectangle(1, 1, 14, 14);
                applySolidCollision = true;
                deleteWhenOutsideView = true;
            }

            /// <summary>
            /// Places the spark 14 pixels above the top of the solid it hit, then swaps the fall
            /// for the horizontal slide.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                AudioPlayer.PlaySoundWhenNotPlaying("spark");  
                Y = hitSolid.Y - 14;
                currentMovement = movementOnHitGround;
            }
        }

        /// <summary>
        /// A projectile whose velocity changes by drawMovement on every update; it serves for the
        /// straight and curving bolts as well as the storm's upward balls.
        /// </summary>
        public class ThunderBolt : EnemyBase
        {
            Vector2 drawMovement;
            
            public ThunderBolt(Vector2 position, Vector2 initialMovement, Vector2 drawMovement) : base(position)
            {
                this.drawMovement = drawMovement;
                invulnerable = true;
                // Damage grows with the difficulty setting: 3 plus its value cast to int.
                damage = 3 + (int)GameManager.Instance.Gamedata.Difficulty;
                sprite = new Sprite("Sprites\\thunder_headroid", 16, 16);
                sprite.AddFrame(new Point(128, 80), 0.1f);
                sprite.AddFrame(new Point(144, 80), 0.1f);
                sprite.AddFrame(new Point(160, 80), 0.1f);
                hitBox = new Rectangle(1, 1, 14, 14);
                deleteWhenOutsideView = true;
                currentMovement = initialMovement;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // The change is applied per update and is not scaled by deltaTime, so the curve
                // depends on how many updates run.
                currentMovement += drawMovement;
            }
        }

        /// <summary>
        /// Grows downward one 16-pixel segment per update, up to nine. If its tip reaches the boss,
        /// it calls the given action and retracts from the top; otherwise it sparks at full length
        /// and is deleted 0.2 seconds later.
        /// </summary>
        public class Lightning : EnemyBase
        {
            /// <summary>
            /// Number of 16-pixel segments drawn; while growing it also sets the hitbox height.
            /// </summary>
            int length;

            Sprite sprMainPart;
            Sprite sprEndPart;

            float timeStep;

            Action actionOnHitBoss;
            bool hitBoss;
            public Lightning(Vector2 position, Action actionOnHitBoss) : base(position)
            {
                this.actionOnHitBoss = actionOnHitBoss;
                sprMainPart = new Sprite("Sprites\\thunder_headroid", 16, 16);
                sprMainPart.AddFrame(new Point(128, 0), 0.1f);
                sprMainPart.AddFrame(new Point(128, 16), 0.1f);
                sprMainPart.AddFrame(new Point(128, 32), 0.1f);
                sprMainPart.AddFrame(new Point(128, 48), 0.1f);
                sprMainPart.AddFrame(new Point(128, 64), 0.1f);

                sprEndPart = new Sprite("Sprites\\thunder_headroid", 16, 16);
                sprEndPart.AddFrame(new Point(144, 0), 0.1f);
                sprEndPart.AddFrame(new Point(144, 16), 0.1f);
                sprEndPart.AddFrame(new Point(144, 32), 0.1f);
                sprEndPart.AddFrame(new Point(144, 48), 0.1f);
                sprEndPart.AddFrame(new Point(144, 64), 0.1f);

                // Starts with zero height; Update sets it to length * 16 as the strike grows.
                hitBox = new Rectangle(0, 0, 16, 0);
                damage = 3 + (int)GameManager.Instance.Gamedata.Difficulty;
                invulnerable = true;
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                base.Draw(spriteBatch);

                // Every segment but the last uses the body sprite, and the last uses the end cap;
                // at length 0 nothing extra is drawn.
                for (int i = 0; i < length; i++)
                {
                    if (i == length - 1)
                        sprEndPart.Draw(spriteBatch, new Vector2(position.X, position.Y + (i * 16)), SpriteEffects.None);
                    else
                        sprMainPart.Draw(spriteBatch, new Vector2(position.X, position.Y + i * 16), SpriteEffects.None);
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (!hitBoss)
                {
                    if (length < 9)
                    {
                        length++;
                        hitBox.Height = length * 16;

                        CollisionResult r;
                        Rectangle movedHitBox = MovedHitBox;
                        // The test box is shifted one segment down, so the check looks one segment
                        // ahead of the tip.
                        movedHitBox.Y += 16;

                        // This test runs before the length 9 case, so a strike that meets the boss
                        // on its ninth segment retracts without the ground spark.
                        if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(movedHitBox, typeof(ThunderHeadroid), out r))
                        {
                            if (actionOnHitBoss != null)
                                actionOnHitBoss();

                            hitBoss = true;
                        }

                        else if (length == 9)
                        {
                            Struck();
                        }
                    }
                    else
                    {
                        // Reached only after Struck, once length is 9 with no hit.
                        timeStep += deltaTime;

                        if (timeStep >= 0.2f)
                        {
                            delete = true;
                        }
                    }
                }
                else
                {
                    if (length > 0)
                    {
                        // Each update drops the top 16 pixels and removes one segment, so the
                        // bottom end stays put until the strike is gone.
                        length--;

                        position.Y += 16;
                    }
                    else
                        delete = true;
                }

            }

            void Struck()
            {
                Sprite sprLightningHit = new Sprite("Sprites\\thunder_headroid", 16, 16);
                sprLightningHit.AddFrame(new Point(160, 0), 0.1f);
                sprLightningHit.AddFrame(new Point(160, 16), 0.1f);
                sprLightningHit.AddFrame(new Point(160, 32), 0.1f);
                sprLightningHit.AddFrame(new Point(160, 48), 0.1f);
                sprLightningHit.AddFrame(new Point(160, 80), 0.1f);

                // The effect sits on the last segment, 16 pixels above the strike's bottom end.
                EffectObject hitEffect = new EffectObject(new Vector2(position.X, position.Y + length * 16 - 16), sprLightningHit, false);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(hitEffect);
                AudioPlayer.PlaySound("spark");
            }
        }
    }
}
