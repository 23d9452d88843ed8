/*
 * Defines a jumping boss that runs a fixed cycle of attack patterns and fires acid projectiles
 * that break into smaller splash pieces. The base class asks FirstPattern for the opening pattern
 * and NextPattern each time one reports IsFinished. NextPattern chooses by the finished pattern's
 * PatternID and by current health. Each nested Pattern drives the boss through its Initialize,
 * Update and collision callbacks, and several move to their next state through the
 * animation-finished callback given to SetSprite. Patterns share state with the boss through its
 * movement, gravity flag, facing and BubbleHeight, which Draw shows as a translucent shield and
 * GetHitByPlayer uses to turn attacks away.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.Screens;

namespace QuariNia.GameObjects.Bosses
{
    public class AcidHeadroid : BossBase
    {
        /// <summary>
        /// Named animations that patterns request through SetSprite; each value maps to one Sprite
        /// field in the switch below.
        /// </summary>
        public enum SpriteIndex { Stand = 0, Fall, Shoot, Die, ShootUp, AirShootLeft, AirShootRight, AirShootBoth }

        /// <summary>
        /// Height in pixels of the acid shield drawn over the boss. Pattern_AcidShield grows it up
        /// to 40, and it is cleared to 0 on burst or defeat. Above 30 it makes every player attack
        /// reflect or miss.
        /// </summary>
        public float BubbleHeight { get; set; }

        /// <summary>
        /// Extra animations built in CreateSprites; the stand, fall, intro and die sprites are
        /// inherited fields.
        /// </summary>
        Sprite sprShoot;
        Sprite sprShootUp;
        Sprite sprAirShootLeft;
        Sprite sprAirShootRight;
        Sprite sprAirShootBoth;

        protected override Point GetBarSheetPosition()
        {
            return new Point(24, 28);
        }

        /// <summary>
        /// Patterns pass actionOnFinished to move to their next state when an animation ends. For
        /// example, StandShoot fires DoShot at the end of the Shoot animation.
        /// </summary>
        public void SetSprite(SpriteIndex spr, System.Action actionOnFinished = null)
        {
            switch (spr)
            {
                case SpriteIndex.Stand:
                    SetSprite(sprStand, true);
                    break;
                case SpriteIndex.Fall:
                    SetSprite(sprFalling, true);
                    break;
                case SpriteIndex.Shoot:
                    SetSprite(sprShoot, true);
                    break;
                case SpriteIndex.Die:
                    SetSprite(sprDie, true);
                    break;
                case SpriteIndex.ShootUp:
                    SetSprite(sprShootUp, true);
                    break;
                case SpriteIndex.AirShootLeft:
                    SetSprite(sprAirShootLeft, true);
                    break;
                case SpriteIndex.AirShootRight:
                    SetSprite(sprAirShootRight, true);
                    break;
                case SpriteIndex.AirShootBoth:
                    SetSprite(sprAirShootBoth, true);
                    break;

            }
            // Runs after the switch so the callback applies to whichever sprite the call above
            // made current.
            sprite.SetActionOnFinished(actionOnFinished);
        }

        public AcidHeadroid(Vector2 position, bool bossIntroScreen)
            :
            base(position, bossIntroScreen)
        {
            // Sprites are built first so sprStand and the others exist before Draw or any pattern
            // uses them.
            CreateSprites();

            damage = 3;
            // Starting health of 20; NextPattern switches to its harder branches once health is 10
            // or below.
            health = 20;
            iFramesNumber = 8;

            affectedByGravity = true;

            bossDefeatIndex = 1;

            // Within the 40x40 frame this spans x 11 to 29 and y 21 to 40, the lower middle of the
            // sprite.
            hitBox = new Rectangle(11, 21, 18, 19);
        }

        protected override void DefeatedInRefight()
        {
            MapScreen.RefightDone_Acid = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // The shield is cut from the same texture at source x 80, y 0, 40 wide and
            // BubbleHeight tall, truncated to whole pixels. It is drawn at half opacity after the
            // boss so it sits on top. It is shifted down by a third of its height, so at the full
            // 40 it starts about 13 px below position.
            if (BubbleHeight > 0.0f)
                spriteBatch.Draw(sprStand.Texture, new Vector2(position.X, position.Y + BubbleHeight / 3.0f), new Rectangle(80, 0, 40, (int)BubbleHeight), Color.White * 0.5f);
        }

        /// <summary>
        /// Adjusts incoming damage per weapon before handing it to the base hit logic. Reflected
        /// weapons and Lightning return false without calling the base, so they deal no damage.
        /// Weapons with fixed values ignore the passed damage, and Claw gets 2 extra, so a 1-damage
        /// Claw hit deals 3.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // A shield above 30 px blocks every weapon, even ones that would otherwise hurt. At
            // the growth rate of 33 per second, this point is reached about 0.9 s into the
            // shield's growth.
            if (BubbleHeight > 30.0f)
            {
                // hittingObject may be null, so reflection is only attempted when one exists.
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 1) // Claw
                return base.GetHitByPlayer(damage + 2, weaponID, hittingObject);

            if (weaponID == 3) // Aegis
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 5) // Rainbow
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 2) // Flame
            {
                if (hittingObject != null)
                    hittingObject.GetReflected();
                return false;
            }

            if (weaponID == 9) // Lightning
            {
                return false;
            }

            // Splat, Magnetic, Mystic Ball and Drill deal exactly 1 whatever damage was passed,
            // and Helper below deals exactly 2.
            if (weaponID == 8) // Splat
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 4) // Magnetic
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 7) // Mystic Ball
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 6) // Drill
                return base.GetHitByPlayer(1, weaponID, hittingObject);

            if (weaponID == 10) // Helper
                return base.GetHitByPlayer(2, weaponID, hittingObject);

            // Any other weapon ID deals its damage unchanged.
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        /// <summary>
        /// All animations cut 40x40 frames from one sheet. Each AddFrame takes the frame's top-left
        /// pixel and a per-frame time.
        /// </summary>
        void CreateSprites()
        {
            sprFalling = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprFalling.AddFrame(new Point(40, 0), 0.1f);

            sprStand = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprStand.AddFrame(new Point(0, 0), 0.1f);

            // The intro plays the y 40 row back and forth twice, then settles on the standing
            // frame with a much longer time of 1.
            sprIntro = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprIntro.AddFrame(new Point(0, 40), 0.1f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(80, 40), 0.2f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(80, 40), 0.2f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(0, 40), 0.1f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(80, 40), 0.2f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(80, 40), 0.2f);
            sprIntro.AddFrame(new Point(40, 40), 0.1f);
            sprIntro.AddFrame(new Point(0, 40), 0.1f);
            sprIntro.AddFrame(new Point(0, 0), 1);


            // Shoot holds its fourth frame for 0.3, and its five frames total 0.8, so a stand shot
            // leaves only after that whole wind-up.
            sprShoot = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprShoot.AddFrame(new Point(0, 80), 0.1f);
            sprShoot.AddFrame(new Point(40, 80), 0.1f);
            sprShoot.AddFrame(new Point(80, 80), 0.1f);
            sprShoot.AddFrame(new Point(120, 80), 0.3f);
            sprShoot.AddFrame(new Point(160, 80), 0.2f);

            // ShootUp reuses the intro's y 40 frames and is the pose shown while the shield grows.
            sprShootUp = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprShootUp.AddFrame(new Point(0, 40), 0.1f);
            sprShootUp.AddFrame(new Point(40, 40), 0.1f);
            sprShootUp.AddFrame(new Point(80, 40), 0.3f);
            sprShootUp.AddFrame(new Point(40, 40), 0.1f);

            // Each air-shot animation is five frames of 0.1, or 0.5 in total. The jump-shot
            // patterns keep the boss frozen in the air until this animation's finish callback
            // runs.
            sprAirShootLeft = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprAirShootLeft.AddFrame(new Point(0, 120), 0.1f);
            sprAirShootLeft.AddFrame(new Point(40, 120), 0.1f);
            sprAirShootLeft.AddFrame(new Point(80, 120), 0.1f);
            sprAirShootLeft.AddFrame(new Point(120, 120), 0.1f);
            sprAirShootLeft.AddFrame(new Point(160, 120), 0.1f);

            sprAirShootRight = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprAirShootRight.AddFrame(new Point(0, 160), 0.1f);
            sprAirShootRight.AddFrame(new Point(40, 160), 0.1f);
            sprAirShootRight.AddFrame(new Point(80, 160), 0.1f);
            sprAirShootRight.AddFrame(new Point(120, 160), 0.1f);
            sprAirShootRight.AddFrame(new Point(160, 160), 0.1f);

            sprAirShootBoth = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprAirShootBoth.AddFrame(new Point(0, 200), 0.1f);
            sprAirShootBoth.AddFrame(new Point(40, 200), 0.1f);
            sprAirShootBoth.AddFrame(new Point(80, 200), 0.1f);
            sprAirShootBoth.AddFrame(new Point(120, 200), 0.1f);
            sprAirShootBoth.AddFrame(new Point(160, 200), 0.1f);


            // The death animation reuses the two right-hand frames of the y 40 row.
            sprDie = new Sprite("Sprites\\acid_headroid", 40, 40);
            sprDie.AddFrame(new Point(120, 40), 0.1f);
            sprDie.AddFrame(new Point(160, 40), 0.1f);
        }

        /// <summary>
        /// On defeat the boss stops dealing contact damage and takes no more hits. Clearing
        /// BubbleHeight hides the shield and lifts the reflect check in GetHitByPlayer.
        /// </summary>
        protected override void GetDestroyed()
        {
            AudioPlayer.PlaySound("enemy_hit");
            damage = 0;
            invulnerable = true;
            BubbleHeight = 0.0f;
            EnterGetDefeatedState();
        }

        protected override void DoDamage(int damage, int weaponID)
        {
            // After the base applies the damage, the new health is copied to the map screen's
            // BossHealth.
            base.DoDamage(damage, weaponID);
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        /// <summary>
        /// The cycle opens with a jump whose ID 0 leads into the first stand shot.
        /// </summary>
        protected override Pattern FirstPattern()
        {
            return new Pattern_Jump(this, 0);
        }

        /// <summary>
        /// Chains patterns by the finished one's ID: jump (0), one stand shot (1), jump (2), two
        /// stand shots (3), a jump shot (4), then a 0.5 s wait (5). After the wait, health above 10
        /// restarts with the ID 0 jump, otherwise the acid shield. The shield also carries ID 0, so
        /// it is followed by the first stand shot just like the jump.
        /// </summary>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            if (finishedPattern.PatternID == 0) // Jump 1
                return new Pattern_StandShoot(this, 1, 1);

            if (finishedPattern.PatternID == 1) // Stand Shoot 1
                return new Pattern_Jump(this, 2);
            
            if (finishedPattern.PatternID == 2) // Jump 2
                return new Pattern_StandShoot(this, 3, 2);

            if (finishedPattern.PatternID == 3) // Stand Shoot 2
            {
                // With health above 10 the boss fires one volley in the air; at 10 or less it
                // fires two, one to each side.
                if (health > 10)
                    return new Pattern_JumpShootOnce(this, 4);
                return new Pattern_JumpShootTwoTimes(this, 4);
            }
            if (finishedPattern.PatternID == 4) // Jump and Shoot
                return new Pattern_Wait(this, 5, 0.5f);

            if (health > 10)
                return new Pattern_Jump(this, 0);
            return new Pattern_AcidShield(this, 0);
        }

        /// <summary>
        /// Idle pattern that turns the boss toward the player once and finishes after the given
        /// number of seconds, such as 0.5 s after the jump shot.
        /// </summary>
        public class Pattern_Wait : Pattern
        {
            float time;
            public Pattern_Wait(BossBase bossObject, int id, float time)
                : base(bossObject)
            {
                PatternID = id;
                this.time = time;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                // Counts down the remaining time; a starting time of zero or less finishes on the
                // first update.
                time -= deltaTime;
                if (time <= 0.0f)
                    IsFinished = true;
            }
        }

        /// <summary>
        /// A jump toward the player's side that finishes on landing.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            public Pattern_Jump(BossBase bossObject, int id)
                : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                // Negative Y is upward, as the shield bounce also shows by setting -120 on
                // landing.
                bossObject.MovementY = -340;
                // Drifts toward the player's side at 30, 60 or 90, since Next(3) returns 0 to 2.
                // For example, 2 gives -30 - 60 = -90 when the player is to the left. Equal X
                // counts as the right side.
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                    bossObject.MovementX = -30 - 30 * RandomUtils.RNG.Next(3);
                else
                    bossObject.MovementX = 30 + 30 * RandomUtils.RNG.Next(3);
            }

            /// <summary>
            /// Landing stops the drift and faces the player, so the next pattern starts from a
            /// standstill.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Stands and fires the given number of horizontal acid shots, each at the end of a Shoot
        /// animation.
        /// </summary>
        public class Pattern_StandShoot : Pattern
        {
            int shots;

            public Pattern_StandShoot(BossBase bossObject, int id, int shots)
                : base(bossObject)
            {
                PatternID = id;
                this.shots = shots;
            }

            /// <summary>
            /// DoShot is hooked to the end of the Shoot animation, so the shot leaves on the last
            /// frame rather than when the pattern starts.
            /// </summary>
            public override void Initialize()
            {
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Shoot, DoShot);
            }

            void DoShot()
            {
                AudioPlayer.PlaySound("enemy_bullet");
                // Speed 150 sideways: leftward by default, rightward when the boss is flipped
                // horizontally.
                Vector2 moveVector = new Vector2(-150, 0);
                // The 10 px shot spans 20 to 10 px left of the hit box centre. After the +30 shift
                // it spans 10 to 20 px right of it, so both sides mirror each other.
                Vector2 shotPosition = new Vector2(bossObject.MovedHitBox.Center.X - 20, bossObject.MovedHitBox.Center.Y - 6);
                if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
                {
                    moveVector.X = 150;
                    shotPosition.X += 30.0f;
                }

                // Passing false keeps this shot on a straight line with no gravity.
                AcidShot shot = new AcidShot(shotPosition, moveVector, false);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);

                // When shots remain, nothing here restarts the animation. The pattern only
                // finishes once DoShot has run the full count, so shots = 2 needs two calls.
                shots--;
                if (shots <= 0)
                {
                    (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                    IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Jumps, hangs in mid-air to fire one spread of falling acid shots, then resumes the jump
        /// and finishes on landing.
        /// </summary>
        public class Pattern_JumpShootOnce : Pattern
        {
            public enum State { JumpUp, Shoot, FallDown }

            State state;
            Vector2 savedMovement;
            int shotsFired;
            /// <summary>
            /// Used first as the 0.4 s rise before freezing, then counted up as the gap between
            /// shots.
            /// </summary>
            float shootTimer = 0.4f;

            public Pattern_JumpShootOnce(BossBase bossObject, int id)
                : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                bossObject.MovementY = -340;
                // Half the time the boss drifts toward the player as in Pattern_Jump; otherwise
                // MovementX keeps its current value.
                if (RandomUtils.RNG.Next(100) < 50)
                {
                    if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                        bossObject.MovementX = -30 - 30 * RandomUtils.RNG.Next(3);
                    else
                        bossObject.MovementX = 30 + 30 * RandomUtils.RNG.Next(3);
                }
                state = State.JumpUp;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.JumpUp)
                {
                    // After 0.4 s of rising the boss freezes. Velocity is saved, gravity is turned
                    // off and movement is zeroed, so ShotFinished can later restore the same arc.
                    shootTimer -= deltaTime;
                    if (shootTimer <= 0.0f)
                    {
                        // Resetting to 0.4 means the first Shoot update adds deltaTime to 0.4,
                        // passes the 0.2 check at once and fires immediately.
                        shootTimer = 0.4f;
                        savedMovement = bossObject.CurrentMovement;
                        bossObject.AffectedByGravity = false;
                        bossObject.CurrentMovement = new Vector2(0, 0);
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.AirShootLeft, ShotFinished);
                        state = State.Shoot;
                    }
                }
                else if (state == State.Shoot)
                {
                    // Fires one shot every 0.2 s until the AirShootLeft animation calls
                    // ShotFinished, which moves the state on.
                    shootTimer += deltaTime;
                    if (shootTimer >= 0.2f)
                    {
                        shootTimer = 0;
                        shotsFired++;
                        AudioPlayer.PlaySound("enemy_bullet");
                        // Each later shot in the volley is 30 slower, giving X speeds of -200,
                        // -170 and -140 for shots 1 to 3. The small -20 upward start lets gravity
                        // arc them down.
                        Vector2 moveVector = new Vector2(-200 + (shotsFired - 1) * 30, -20);
                        Vector2 shotPosition = new Vector2(bossObject.MovedHitBox.Center.X - 20, bossObject.MovedHitBox.Center.Y - 6);
                        if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
                        {
                            moveVector.X = 200 - (shotsFired - 1) * 30;
                            shotPosition.X += 30.0f;
                        }
                        AcidShot shot = new AcidShot(shotPosition, moveVector, false);
                        // Built without gravity and then switched on, so these shots arc down and
                        // split into splashes when they land.
                        shot.AffectedByGravity = true;

                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
                    }
                }
            }

            /// <summary>
            /// Restores gravity and the saved velocity so the boss continues the jump it was on
            /// when it froze.
            /// </summary>
            void ShotFinished()
            {
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                bossObject.AffectedByGravity = true;
                bossObject.CurrentMovement = savedMovement;
                state = State.FallDown;
            }

            /// <summary>
            /// Landing finishes the pattern whatever the current state.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Like Pattern_JumpShootOnce but with a higher jump and two frozen volleys. The first goes
        /// toward the faced side, then comes a short fall, then a second volley goes the opposite
        /// way.
        /// </summary>
        public class Pattern_JumpShootTwoTimes : Pattern
        {
            public enum State { JumpUp, Shoot1, ShortWait, Shoot2, FallDown }

            State state;
            Vector2 savedMovement;
            int shotsFired;
            float shootTimer = 0.4f;

            public Pattern_JumpShootTwoTimes(BossBase bossObject, int id)
                : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                // Launches at -360 instead of -340, giving a higher arc to fit two volleys.
                bossObject.MovementY = -360;
                if (RandomUtils.RNG.Next(100) < 50)
                {
                    if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                        bossObject.MovementX = -30 - 30 * RandomUtils.RNG.Next(3);
                    else
                        bossObject.MovementX = 30 + 30 * RandomUtils.RNG.Next(3);
                }
                state = State.JumpUp;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.JumpUp)
                {
                    shootTimer -= deltaTime;
                    if (shootTimer <= 0.0f)
                    {
                        shootTimer = 0.4f;
                        savedMovement = bossObject.CurrentMovement;
                        bossObject.AffectedByGravity = false;
                        bossObject.CurrentMovement = new Vector2(0, 0);
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.AirShootLeft, Shot1Finished);
                        state = State.Shoot1;
                    }
                }
                else if (state == State.Shoot1)
                {
                    shootTimer += deltaTime;
                    if (shootTimer >= 0.2f)
                    {
                        shootTimer = 0;
                        shotsFired++;
                        AudioPlayer.PlaySound("enemy_bullet");
                        Vector2 moveVector = new Vector2(-200 + (shotsFired - 1) * 30, -20);
                        Vector2 shotPosition = new Vector2(bossObject.MovedHitBox.Center.X - 20, bossObject.MovedHitBox.Center.Y - 6);
                        if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
                        {
                            moveVector.X = 200 - (shotsFired - 1) * 30;
                            shotPosition.X += 30.0f;
                        }
                        AcidShot shot = new AcidShot(shotPosition, moveVector, false);
                        shot.AffectedByGravity = true;

                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
                    }
                }
                else if (state == State.ShortWait)
                {
                    // Falls for the 0.13 s set in Shot1Finished before freezing again for the
                    // second volley.
                    shootTimer -= deltaTime;
                    if (shootTimer <= 0.0f)
                    {
                        shootTimer = 0.4f;
                        savedMovement = bossObject.CurrentMovement;
                        bossObject.AffectedByGravity = false;
                        bossObject.CurrentMovement = new Vector2(0, 0);
                        // Restarting the count makes the second volley's speeds start again at
                        // 200.
                        shotsFired = 0;
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.AirShootRight, Shot2Finished);
                        state = State.Shoot2;
                    }
                }
                else if (state == State.Shoot2)
                {
                    shootTimer += deltaTime;
                    if (shootTimer >= 0.2f)
                    {
                        shootTimer = 0;
                        shotsFired++;
                        AudioPlayer.PlaySound("enemy_bullet");
                        Vector2 moveVector = new Vector2(-200 + (shotsFired - 1) * 30, -20);
                        Vector2 shotPosition = new Vector2(bossObject.MovedHitBox.Center.X - 20, bossObject.MovedHitBox.Center.Y - 6);
                        // The test is the reverse of Shoot1: a boss that is not flipped now fires
                        // to the right, so the two volleys cover both sides.
                        if (bossObject.FlipMode == SpriteEffects.None)
                        {
                            moveVector.X = 200 - (shotsFired - 1) * 30;
                            shotPosition.X += 30.0f;
                        }
                        AcidShot shot = new AcidShot(shotPosition, moveVector, false);
                        shot.AffectedByGravity = true;

                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot);
                    }
                }
            }

            void Shot1Finished()
            {
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                bossObject.AffectedByGravity = true;
                bossObject.CurrentMovement = savedMovement;
                // Seeds ShortWait with 0.13 s of falling before the second freeze.
                shootTimer = 0.13f;
                state = State.ShortWait;
            }

            void Shot2Finished()
            {
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
                bossObject.AffectedByGravity = true;
                bossObject.CurrentMovement = savedMovement;
                state = State.FallDown;
            }
            
            public override void OnLanding(Rectangle hitRectangle)
            {
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();
                AudioPlayer.PlaySound("landing");
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Grows an acid shield, bounces around the arena, and stops near the view's horizontal
        /// centre. It then bursts the shield into eight splashes and falls back down.
        /// </summary>
        public class Pattern_AcidShield : Pattern
        {
            public enum State { CreateBubble, Bouncing, ShortWait, BubbleBurst, Done, FallDown }

            State state;

            /// <summary>
            /// Counts every floor, ceiling or wall bounce while in Bouncing.
            /// </summary>
            int bounces;

            /// <summary>
            /// Timer shared by ShortWait, BubbleBurst and Done; each state either resets it or
            /// keeps counting.
            /// </summary>
            float timeStep;

            public Pattern_AcidShield(BossBase bossObject, int id)
                : base(bossObject)
            {
                PatternID = id;
            }

            public override void Initialize()
            {
                bossObject.LookAtPlayer();

                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.ShootUp);
                state = State.CreateBubble;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.CreateBubble)
                {
                    AcidHeadroid acidHeadroid = (bossObject as AcidHeadroid);
                    if (acidHeadroid.BubbleHeight < 40.0f)
                    {
                        // Grows at 33 px per second, so reaching 40 from 0 takes about 1.2 s.
                        acidHeadroid.BubbleHeight += 33.0f * deltaTime;
                    }
                    else
                    {
                        // Once the shield is full, the boss floats free of gravity on a diagonal
                        // at 120 per axis, left or right at even odds. The collision handlers
                        // below reverse the axis that hits something.
                        acidHeadroid.AffectedByGravity = false;
                        if (RandomUtils.RNG.Next(100) < 50)
                            acidHeadroid.CurrentMovement = new Vector2(-120, -120);
                        else
                            acidHeadroid.CurrentMovement = new Vector2(120, -120);
                        // Clamps the last step's overshoot to exactly 40.
                        acidHeadroid.BubbleHeight = 40.0f;
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                        state = State.Bouncing;
                    }
                }
                else if (state == State.Bouncing)
                {
                    // wait for a couple of bounces - then bleep down to the middle of the screen
                    if (bounces>9  && bossObject.MovedHitBox.Center.X>GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Center.X - 24 && bossObject.MovedHitBox.Center.X < GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Center.X + 24)
                    {
                        // Stops dead in mid-air; gravity stays off, so the boss hangs there
                        // through ShortWait.
                        bossObject.CurrentMovement = new Vector2(0, 0);
                        state = State.ShortWait;
                    }
                }
                else if (state == State.ShortWait)
                {
                    timeStep += deltaTime;
                    // After 0.4 s of hanging, the burst animation starts. BurstAnimDone only swaps
                    // the sprite to Fall, while the states keep running on their own timers.
                    if (timeStep >= 0.4f)
                    {
                        timeStep = 0;
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.AirShootBoth, BurstAnimDone);
                        state = State.BubbleBurst;
                    }
                }
                else if (state == State.BubbleBurst)
                {
                    timeStep += deltaTime;
                    // The burst happens 0.14 s into the animation. The shield is removed, which
                    // also ends the reflect protection, and eight splashes are thrown out.
                    if (timeStep >= 0.14f)
                    {
                        timeStep = 0;
                        AudioPlayer.PlaySound("acid_burst");
                        (bossObject as AcidHeadroid).BubbleHeight = 0;
                        Splash();
                        state = State.Done;
                    }
                }
                else if (state == State.Done)
                {
                    timeStep += deltaTime;
                    // After a further 0.5 s, counted from the reset above, gravity returns and the
                    // boss falls.
                    if (timeStep >= 0.5f)
                    {
                        bossObject.AffectedByGravity = true;
                        state = State.FallDown;
                    }
                }
                else if (state == State.FallDown)
                {
                    // Ends the pattern once vertical speed is at most 1; OnLanding can also end it
                    // in this state.
                    if (bossObject.MovementY <= 1)
                    {
                        (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                        IsFinished = true;
                    }
                }
            }
            /// <summary>
            /// In Bouncing, a floor hit sends the boss back up at 120; in FallDown, a landing ends
            /// the pattern.
            /// </summary>
            public override void OnLanding(Rectangle hitRectangle)
            {
                if (state == State.Bouncing)
                {
                    AudioPlayer.PlaySound("acid_burst");
                    bounces++;
                    bossObject.MovementY = -120;
                }
                else if (state == State.FallDown)
                {
                    bossObject.MovementX = 0;
                    bossObject.LookAtPlayer();
                    AudioPlayer.PlaySound("landing");
                    (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Stand);
                    IsFinished = true;
                }
            }

            /// <summary>
            /// Ceiling hits send the boss back down at 120.
            /// </summary>
            public override void OnHitCeiling(Rectangle hitRectangle)
            {
                if (state == State.Bouncing)
                {
                    AudioPlayer.PlaySound("acid_burst");
                    bounces++;
                    bossObject.MovementY = 120;
                }
            }

            public override void OnHitWall(Rectangle hitRectangle)
            {
                if (state == State.Bouncing)
                {
                    AudioPlayer.PlaySound("acid_burst");
                    bounces++;
                    // Moves away from the wall: a wall whose centre is left of the boss pushes it
                    // right at 120.
                    if (hitRectangle.Center.X < bossObject.MovedHitBox.Center.X)
                        bossObject.MovementX = 120;
                    else
                        bossObject.MovementX = -120;
                }
            }

            void BurstAnimDone()
            {
                (bossObject as AcidHeadroid).SetSprite(SpriteIndex.Fall);
            }

            /// <summary>
            /// Spawns eight splashes from the boss centre, one every 45 degrees, offset by 5,5 to
            /// centre their 10x10 frame. Speeds are 200 along the axes and 180 on each axis for the
            /// diagonals, about 255 overall.
            /// </summary>
            void Splash()
            {
                SplashedShot splash = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash.CurrentMovement = new Vector2(-200, 0);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash);

                SplashedShot splash2 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash2.CurrentMovement = new Vector2(-180, -180);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash2);

                SplashedShot splash3 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash3.CurrentMovement = new Vector2(0, -200);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash3);

                SplashedShot splash4 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash4.CurrentMovement = new Vector2(180, -180);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash4);

                SplashedShot splash5 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash5.CurrentMovement = new Vector2(200, 0);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash5);

                SplashedShot splash6 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash6.CurrentMovement = new Vector2(180, 180);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash6);

                SplashedShot splash7 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash7.CurrentMovement = new Vector2(0, 200);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash7);

                SplashedShot splash8 = new SplashedShot(bossObject.MovedHitBox.Center.ToVector2() - new Vector2(5, 5));
                splash8.CurrentMovement = new Vector2(-180, 180);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(splash8);
            }
        }

        /// <summary>
        /// Acid projectile fired by the boss. It can be shot down with its 2 health, and it splits
        /// into three splashes when it hits a wall, lands or is destroyed.
        /// </summary>
        public class AcidShot : EnemyBase
        {
            public AcidShot(Vector2 position, Vector2 moveVector, bool gravity) : base(position)
            {
                // Cycles through three 10x10 frames stacked at x 190.
                sprite = new Sprite("Sprites\\acid_headroid", 10, 10);
                sprite.AddFrame(new Point(190, 0), 0.1f);
                sprite.AddFrame(new Point(190, 10), 0.1f);
                sprite.AddFrame(new Point(190, 20), 0.1f);

                damage = 3;
                health = 2;
                iFramesNumber = 1;

                hitBox = new Rectangle(0, 0, 10, 10);

                // Velocity and gravity come from the caller; the jump-shot patterns turn gravity
                // on after construction.
                currentMovement = moveVector;
                affectedByGravity = gravity;
                applySolidCollision = true;
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("acid_burst");
                // Splashes bounce back away from the wall. A wall to the right throws them left
                // with upward speeds of 140, 95 and 20.
                if (hitSolid.Center.X>MovedHitBox.Center.X)
                {
                    SplashedShot shot1 = new SplashedShot(position);
                    shot1.CurrentMovement = new Vector2(-100, -140);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot1);
                    SplashedShot shot2 = new SplashedShot(position);
                    shot2.CurrentMovement = new Vector2(-120, -95);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot2);
                    SplashedShot shot3 = new SplashedShot(position);
                    shot3.CurrentMovement = new Vector2(-80, -20);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot3);
                }
                else
                {
                    SplashedShot shot1 = new SplashedShot(position);
                    shot1.CurrentMovement = new Vector2(100, -140);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot1);
                    SplashedShot shot2 = new SplashedShot(position);
                    shot2.CurrentMovement = new Vector2(120, -95);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot2);
                    SplashedShot shot3 = new SplashedShot(position);
                    shot3.CurrentMovement = new Vector2(80, -20);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot3);
                }
                // Removed after spawning its splashes, so each wall hit splits the shot only once.
                delete = true;
            }

            /// <summary>
            /// A ground hit fans three splashes upward: up-left, straight up and up-right.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                AudioPlayer.PlaySound("acid_burst");
                SplashedShot shot1 = new SplashedShot(position);
                shot1.CurrentMovement = new Vector2(-50, -100);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot1);
                SplashedShot shot2 = new SplashedShot(position);
                shot2.CurrentMovement = new Vector2(0, -120);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot2);
                SplashedShot shot3 = new SplashedShot(position);
                shot3.CurrentMovement = new Vector2(50, -100);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot3);
                delete = true;
            }

            /// <summary>
            /// Splash velocities add the shot's own movement, so the pieces keep its momentum. For
            /// example, a shot moving at (-200,-20) gives a centre piece at (-200,-140).
            /// </summary>
            protected override void GetDestroyed()
            {
                delete = true;
                AudioPlayer.PlaySound("acid_burst");
                SplashedShot shot1 = new SplashedShot(position);
                shot1.CurrentMovement = new Vector2(-50, -100) + currentMovement;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot1);
                SplashedShot shot2 = new SplashedShot(position);
                shot2.CurrentMovement = new Vector2(0, -120)+currentMovement;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot2);
                SplashedShot shot3 = new SplashedShot(position);
                shot3.CurrentMovement = new Vector2(50, -100) + currentMovement;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(shot3);
            }
        }

        /// <summary>
        /// Short-lived acid fragment. It cannot be damaged, hurts for 2, falls under gravity and is
        /// deleted on any wall, ceiling or ground contact.
        /// </summary>
        public class SplashedShot : EnemyBase
        {
            public SplashedShot(Vector2 position) : base(position)
            {
                invulnerable = true;
                damage = 2;
                applySolidCollision = true;
                affectedByGravity = true;

                // The hit box is the 6x6 middle of the 10x10 frame, 2 px in from each side.
                hitBox = new Rectangle(2, 2, 6, 6);

                sprite = new Sprite("Sprites\\acid_headroid", 10, 10);
                // Uses only the first of AcidShot's three frames.
                sprite.AddFrame(new Point(190, 0), 0.1f);
            }

            protected override void OnHitWall(Rectangle hitSolid)
            {
                delete = true;
            }

            protected override void OnHitCeiling(Rectangle hitSolid)
            {
                delete = true;
            }

            protected override void OnLanding(Rectangle hitSolid)
            {
                delete = true;
            }
        }
    }
}
