/*
 * Runs a boss that cycles through a fixed chain of attacks. It jumps toward or away from the
 * player and fires a fist that tracks the player vertically and then flies back. It also raises a
 * ring of four breakable bricks that grows, spins and is later thrown outward, and, once health is
 * 13 or lower, rolls at the player and rebounds off walls. The boss object holds the shared state
 * (sprites, orbit radius and angle, and the four brick references), while nested Pattern classes
 * drive each attack through Initialize, Update, OnLanding and OnHitWall. The patterns switch
 * sprites through SetSprite(SpriteIndex, Action) and chain steps through animation-finished
 * callbacks. NextPattern picks each successor from the finished pattern's ID, and the orbit is
 * advanced in the boss's own Update whatever pattern is running.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GameObjects.Enemies;
using QuariNia.Screens;

namespace QuariNia.GameObjects.Bosses
{
    /// <summary>
    /// Brick Headroid is a robot that can throw his body parts away, 
    /// since he has magnets that hold him together.
    /// </summary>
    public class BrickHeadroid : BossBase
    {
        #region States

        /// <summary>
        /// The state of the four orbitting bricks.
        /// </summary>
        public enum OrbitState
        {
            /// <summary>
            /// Off is the field's default, so until StartBrickOrbit runs, UpdateBrickOrbit leaves
            /// the brick references alone; StartBrickOrbitFly and GetDestroyed set it back to Off.
            /// </summary>
            Off,
            /// <summary>
            /// While creating, the radius grows but the angle stays fixed, so the bricks slide
            /// straight outward along their four directions.
            /// </summary>
            Creating,
            /// <summary>
            /// Spinning is entered only after the radius has been capped at 24; from then on only
            /// the angle changes.
            /// </summary>
            Spinning
        }

        /// <summary>
        /// The sprites of the boss.
        /// </summary>
        public enum SpriteIndex
        {
            /// <summary>
            /// Each member maps to one sprite field in SetSprite(SpriteIndex, Action); the intro
            /// sprite has no entry here.
            /// </summary>
            Stand,
            Fall,
            FistAttackCharge,
            FistAttack,
            BrickOrbit,
            RollIn,
            Rolling,
            Die
        }

        #endregion

        #region Private members

        /// <summary>
        /// Four frames of 0.1 s, so the charge lasts 0.4 s before Pattern_FistAttack's callback
        /// fires the fist; its last frame is the same sheet cell as sprFistAttack's only frame, so
        /// the switch shows no jump.
        /// </summary>
        private Sprite sprFistAttackCharge;
        private Sprite sprFistAttack;
        // Special sprite for the Brick Orbit, where the robot stands still
        private Sprite sprBrickOrbit;
        /// <summary>
        /// Template for the orbit bricks; StartBrickOrbit gives each brick sprBrick.Copy rather
        /// than this instance.
        /// </summary>
        private Sprite sprBrick;
        /// <summary>
        /// Its finished callback is what starts the rolling motion in Pattern_Rolling.
        /// </summary>
        private Sprite sprRollIn;
        /// <summary>
        /// GetHitByPlayer compares the current sprite against this reference to decide whether the
        /// rolling guard applies.
        /// </summary>
        private Sprite sprRolling;

        /// <summary>
        /// Read by UpdateBrickOrbit; the orbit patterns only change it through StartBrickOrbit and
        /// StartBrickOrbitFly.
        /// </summary>
        private OrbitState orbitState;
        /// <summary>
        /// Distance of each brick from the hit box centre in pixels; reset to 4 when an orbit
        /// starts and capped at 24.
        /// </summary>
        private float orbitRadius;
        /// <summary>
        /// Angle in radians of brick1; the other bricks sit a quarter, half and three quarters of a
        /// turn further on.
        /// </summary>
        private float orbitAngle;
        // Special bricks that form (for some time) a rotating shield around the robot
        private EnemyBullet brick1;
        /// <summary>
        /// A brick field is null when that brick is not in the orbit: before the first orbit, after
        /// its own destroy callback clears it, or after StartBrickOrbitFly drops all four.
        /// </summary>
        private EnemyBullet brick2;
        private EnemyBullet brick3;
        private EnemyBullet brick4;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the Brick Headroid boss robot.
        /// </summary>
        /// <param name="position">Map position.</param>
        /// <param name="bossIntroScreen">Whether the boss is standing in boss-intro-screen.</param>
        public BrickHeadroid(Vector2 position, bool bossIntroScreen) 
            : base(position, bossIntroScreen)
        {
            // Fills the base sprite fields (stand, falling, die, intro) as well as this class's
            // own, all cut from one sheet.
            CreateSprites();

            damage = 3;
            // Twenty hit points; NextPattern unlocks the rolling attack once this has dropped to
            // 13 or less, that is after 7 points of damage.
            health = 20;
            iFramesNumber = 8;
            affectedByGravity = true;
            bossDefeatIndex = 3;

            // Hit box inside the 32 by 32 sprite; Rectangle.Center rounds down, so its centre in
            // sprite coordinates is (6 + 20/2, 9 + 23/2) = (16, 20), the point the orbit and the
            // returning fist aim at.
            hitBox = new Rectangle(6, 9, 20, 23);
        }

        #endregion

        #region Brick Headroid Methods

        /// <summary>
        /// What happens after beating the boss in the boss-refight.
        /// </summary>
        protected override void DefeatedInRefight()
        {
            // Records the refight win in a static flag on MapScreen rather than on this instance.
            MapScreen.RefightDone_Brick = true;
        }
        
        /// <summary>
        /// Creates the sprites of the boss.
        /// </summary>
        private void CreateSprites()
        {
            // Every body frame is a 32 by 32 cell: row y = 0 holds stand, fall and the charge
            // frames, y = 32 the orbit and die frames, y = 64 the roll frames.
            sprStand = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprStand.AddFrame(new Point(0, 0), 0.1f);

            sprFalling = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprFalling.AddFrame(new Point(32, 0), 0.1f);

            sprFistAttackCharge = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprFistAttackCharge.AddFrame(new Point(64, 0), 0.1f);
            sprFistAttackCharge.AddFrame(new Point(96, 0), 0.1f);
            sprFistAttackCharge.AddFrame(new Point(128, 0), 0.1f);
            sprFistAttackCharge.AddFrame(new Point(160, 0), 0.1f);

            sprFistAttack = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprFistAttack.AddFrame(new Point(160, 0), 0.1f);

            sprBrickOrbit = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprBrickOrbit.AddFrame(new Point(0, 32), 0.1f);
            sprBrickOrbit.AddFrame(new Point(32, 32), 0.1f);
            sprBrickOrbit.AddFrame(new Point(64, 32), 0.1f);
            sprBrickOrbit.AddFrame(new Point(96, 32), 0.1f);
            sprBrickOrbit.AddFrame(new Point(128, 32), 0.1f);

            sprRollIn = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprRollIn.AddFrame(new Point(0, 64), 0.1f);
            sprRollIn.AddFrame(new Point(32, 64), 0.1f);
            sprRollIn.AddFrame(new Point(64, 64), 0.1f);
            sprRollIn.AddFrame(new Point(96, 64), 0.1f);

            sprRolling = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprRolling.AddFrame(new Point(128, 64), 0.1f);
            sprRolling.AddFrame(new Point(160, 64), 0.1f);
            sprRolling.AddFrame(new Point(192, 64), 0.1f);

            sprDie = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprDie.AddFrame(new Point(160, 32), 0.1f);
            sprDie.AddFrame(new Point(192, 32), 0.1f);

            // The intro plays the five orbit frames forward and back, then three charge frames
            // forward and back, and settles on the stand frame: fifteen frames of 0.1 s, 1.5 s in
            // all.
            sprIntro = new Sprite("Sprites\\brick_headroid", 32, 32);
            sprIntro.AddFrame(new Point(0, 32), 0.1f);
            sprIntro.AddFrame(new Point(32, 32), 0.1f);
            sprIntro.AddFrame(new Point(64, 32), 0.1f);
            sprIntro.AddFrame(new Point(96, 32), 0.1f);
            sprIntro.AddFrame(new Point(128, 32), 0.1f);
            sprIntro.AddFrame(new Point(96, 32), 0.1f);
            sprIntro.AddFrame(new Point(64, 32), 0.1f);
            sprIntro.AddFrame(new Point(32, 32), 0.1f);
            sprIntro.AddFrame(new Point(0, 32), 0.1f);
            sprIntro.AddFrame(new Point(64, 0), 0.1f);
            sprIntro.AddFrame(new Point(96, 0), 0.1f);
            sprIntro.AddFrame(new Point(128, 0), 0.1f);
            sprIntro.AddFrame(new Point(96, 0), 0.1f);
            sprIntro.AddFrame(new Point(64, 0), 0.1f);
            sprIntro.AddFrame(new Point(0, 0), 0.1f);


            // Bricks are 16 by 16 cells, half the body size, which is why the orbit code subtracts
            // 8 to centre them.
            sprBrick = new Sprite("Sprites\\brick_headroid", 16, 16);
            // Three frames of 0.2 s play in 0.6 s; the last frame's 1000 s duration then holds it
            // for the rest of the brick's life in practice.
            sprBrick.AddFrame(new Point(192, 0), 0.2f);
            sprBrick.AddFrame(new Point(208, 0), 0.2f);
            sprBrick.AddFrame(new Point(192, 16), 0.2f);
            // Only play one time
            sprBrick.AddFrame(new Point(208, 16), 1000f);
        }

        /// <summary>
        /// Gets the position of the bar sprite.
        /// </summary>
        /// <returns>Sprite position.</returns>
        protected override Point GetBarSheetPosition()
        {
            // Fixed sheet coordinates for this boss's bar graphic.
            return new Point(48, 28);
        }

        /// <summary>
        /// Sets the boss' sprite depending on index.
        /// </summary>
        /// <param name="spr">Boss sprite.</param>
        /// <param name="actionOnFinished">Action that happens on the sprites animation is finished.</param>
        public void SetSprite(SpriteIndex spr, Action actionOnFinished = null)
        {
            // Every SpriteIndex member has a case, and each calls the base SetSprite overload with
            // true as its second argument.
            switch (spr)
            {
                case SpriteIndex.Stand:
                    SetSprite(sprStand, true);
                    break;
                case SpriteIndex.Fall:
                    SetSprite(sprFalling, true);
                    break;
                case SpriteIndex.FistAttack:
                    SetSprite(sprFistAttack, true);
                    break;
                case SpriteIndex.Die:
                    SetSprite(sprDie, true);
                    break;
                case SpriteIndex.FistAttackCharge:
                    SetSprite(sprFistAttackCharge, true);
                    break;
                case SpriteIndex.BrickOrbit:
                    SetSprite(sprBrickOrbit, true);
                    break;
                case SpriteIndex.RollIn:
                    SetSprite(sprRollIn, true);
                    break;
                case SpriteIndex.Rolling:
                    SetSprite(sprRolling, true);
                    break;
            }

            // Runs after the switch so the callback is attached to the sprite just made current;
            // when the argument is omitted, null is handed to the new sprite.
            sprite.SetActionOnFinished(actionOnFinished);
        }

        /// <summary>
        /// What happens when hit by the player.
        /// </summary>
        /// <param name="damage">Player damage.</param>
        /// <param name="weaponID">Weapon index.</param>
        /// <param name="hittingObject">The game object that hit this.</param>
        /// <returns>Whether damage is done or not.</returns>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // When rolling against the player, only one weapon can do damage
            if (sprite == sprRolling)
            {
                // The guard holds only once RollInDone shows sprRolling, not during the roll-in
                // animation; any ID other than 4 is then refused, and reflected when a hitting
                // object is given.
                if (weaponID != 4)
                {
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                }

                // ID 4 deals 4 against the rolling boss, whatever damage value the caller passed.
                return base.GetHitByPlayer(4, weaponID, hittingObject);
            }
            else
            {
                // Outside rolling the passed damage is replaced by a fixed table: IDs 1, 2, 3, 5
                // and 9 deal 1, ID 4 deals 4, ID 10 deals 2, and IDs 6, 7 and 8 are reflected with
                // no damage. Example: ID 10 arriving with damage 3 still removes only 2 health.
                if (weaponID == 1)
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                else if (weaponID == 3)
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                else if (weaponID == 5)
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                else if (weaponID == 2)
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                else if (weaponID == 9)
                    return base.GetHitByPlayer(1, weaponID, hittingObject);
                // Immune, reflects the shot
                else if (weaponID == 8)
                {
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                }
                else if (weaponID == 4)
                    return base.GetHitByPlayer(4, weaponID, hittingObject);
                else if (weaponID == 7)
                {
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                }
                else if (weaponID == 6)
                {
                    if (hittingObject != null)
                        hittingObject.GetReflected();
                    return false;
                }
                else if (weaponID == 10)
                    return base.GetHitByPlayer(2, weaponID, hittingObject);
            }

            // Reached only outside rolling by IDs missing from the table, which keep the caller's
            // damage value.
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        /// <summary>
        /// Deals damage to the boss.
        /// </summary>
        /// <param name="damage">Amount of damage.</param>
        /// <param name="weaponID">Weapon ID.</param>
        protected override void DoDamage(int damage, int weaponID)
        {
            // The base applies the damage first, and only then is health copied to the map
            // screen's BossHealth, so the copied value already includes this hit.
            base.DoDamage(damage, weaponID);
            GameManager.Instance.CurrentMapScreen.BossHealth = health;
        }

        /// <summary>
        /// Gets the first movement pattern.
        /// </summary>
        /// <returns>Pattern object.</returns>
        protected override Pattern FirstPattern()
        {
            // The fight opens with a jump whose ID 0 is the first step of the chain in
            // NextPattern.
            return new Pattern_Jump(this, 0);
        }

        /// <summary>
        /// Gets the next movement pattern to be used.
        /// </summary>
        /// <param name="finishedPattern">Pattern that has been completed.</param>
        /// <returns>Pattern object.</returns>
        protected override Pattern NextPattern(Pattern finishedPattern)
        {
            // Each finished ID maps to a new pattern carrying the next ID, giving the cycle jump,
            // jump back, jump, fist, jump, fist, jump, orbit, jump, jump back, jump, orbit fly;
            // the IDs passed to the constructors here are what keeps the chain in order.
            if (finishedPattern.PatternID == 0)
            {
                return new Pattern_JumpBack(this, 1);
            }
            else if (finishedPattern.PatternID == 1)
            {
                return new Pattern_Jump(this, 2);
            }
            else if (finishedPattern.PatternID == 2)
            {
                return new Pattern_FistAttack(this, 3);
            }
            else if (finishedPattern.PatternID == 3)
            {
                return new Pattern_Jump(this, 4);
            }
            else if (finishedPattern.PatternID == 4)
            {
                return new Pattern_FistAttack(this, 5);
            }
            else if (finishedPattern.PatternID == 5)
            {
                return new Pattern_Jump(this, 6);
            }
            else if (finishedPattern.PatternID == 6)
            {
                // The orbit started by ID 7 keeps running through the jumps of IDs 8 to 10,
                // because the boss's Update advances it whatever pattern is active, until ID 11
                // throws the bricks.
                return new Pattern_BrickOrbit(this, 7);
            }
            else if (finishedPattern.PatternID == 7)
            {
                return new Pattern_Jump(this, 8);
            }
            else if (finishedPattern.PatternID == 8)
            {
                return new Pattern_JumpBack(this, 9);
            }
            else if (finishedPattern.PatternID == 9)
            {
                return new Pattern_Jump(this, 10);
            }
            else if (finishedPattern.PatternID == 10)
            {
                return new Pattern_BrickOrbitFly(this, 11);
            }
            else if (finishedPattern.PatternID == 11)
            {
                // The rolling attack is only used at lower health
                if (health <= 13)
                {
                    // With health 13 or below the cycle inserts the rolling pattern as ID 12,
                    // otherwise it restarts at ID 0; when ID 12 finishes, no branch matches it and
                    // the final return restarts the cycle at ID 0.
                    return new Pattern_Rolling(this, 12);
                }
                return new Pattern_Jump(this, 0);
            }

            // Should never happen
            return new Pattern_Jump(this, 0);
        }

        /// <summary>
        /// What happens when the boss gets destroyed.
        /// </summary>
        protected override void GetDestroyed()
        {
            // Destroy orbit bricks
            orbitState = OrbitState.Off;

            // Each remaining brick is marked for deletion and its destroy callback is called
            // directly, playing the break effect and nulling the field; bricks already thrown by
            // StartBrickOrbitFly are no longer referenced and are not touched here.
            if (brick1 != null)
            {
                brick1.Delete = true;
                Brick1Destroyed(brick1.Position);
            }
            if (brick2 != null)
            {
                brick2.Delete = true;
                Brick2Destroyed(brick2.Position);
            }
            if (brick3 != null)
            {
                brick3.Delete = true;
                Brick3Destroyed(brick3.Position);
            }
            if (brick4 != null)
            {
                brick4.Delete = true;
                Brick4Destroyed(brick4.Position);
            }

            AudioPlayer.PlaySound("enemy_hit");
            // Both fields are set before EnterGetDefeatedState is called, so they already hold
            // when the defeat state starts.
            damage = 0;
            invulnerable = true;
            EnterGetDefeatedState();
        }

        /// <summary>
        /// Updates the time-based values.
        /// </summary>
        /// <param name="deltaTime">Time passed.</param>
        public override void Update(float deltaTime)
        {
            // The base update runs first and the orbit afterwards, so the bricks are placed from
            // the hit box as it stands after this frame's base update.
            base.Update(deltaTime);

            UpdateBrickOrbit(deltaTime);
        }

        /// <summary>
        /// Starts the brick orbit.
        /// </summary>
        public void StartBrickOrbit()
        {
            // All four bricks start stacked on the hit box centre, shifted by half their 16 px
            // size; UpdateBrickOrbit spreads them out from the next update on.
            brick1 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), 
                sprBrick.Copy, 3);
            // Each brick has 6 health and 2 iframes and gets its own destroy callback, which also
            // clears the matching field.
            brick1.Health = 6;
            brick1.DestroyAction = Brick1Destroyed;
            brick1.IFramesNumber = 2;
            brick2 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), 
                sprBrick.Copy, 3);
            brick2.Health = 6;
            brick2.DestroyAction = Brick2Destroyed;
            brick2.IFramesNumber = 2;
            brick3 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8), 
                sprBrick.Copy, 3);
            brick3.Health = 6;
            brick3.DestroyAction = Brick3Destroyed;
            brick3.IFramesNumber = 2;
            brick4 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 8, MovedHitBox.Center.Y - 8),
                sprBrick.Copy, 3);
            brick4.Health = 6;
            brick4.DestroyAction = Brick4Destroyed;
            brick4.IFramesNumber = 2;

            // The bricks join the map's object manager as separate objects; the boss keeps
            // references only to move them.
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(brick1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(brick2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(brick3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(brick4);

            // Starting at 4 and growing by 18 per second, the radius reaches 24 after (24 - 4) /
            // 18 ≈ 1.11 s, when spinning begins; the angle restarts at 0, so brick1 begins to the
            // right of the centre.
            orbitRadius = 4f;
            orbitAngle = 0f;
            orbitState = OrbitState.Creating;

            AudioPlayer.PlaySound("brick_orbit_create");
        }

        /// <summary>
        /// Creates the destroy animation if a brick has been destroyed.
        /// </summary>
        /// <param name="v">Position where the brick has been destroyed.</param>
        private void Brick1Destroyed(Vector2 v)
        {
            // The explosion is shifted 2 px up and left from the brick position, and two 9 by 9
            // fragments spawn at x - 1 and x + 8, 4 px lower.
            StandardExplode(new Vector2(v.X - 2, v.Y - 2), false);
            Sprite spr = new Sprite("Sprites\\enemy13", 9, 9);
            spr.AddFrame(new Point(44, 16), 0.1f);
            EnemyBullet flyLeft = new EnemyBullet(
                new Vector2(v.X - 1, v.Y + 4), spr, 2);
            flyLeft.AffectedByGravity = true;
            flyLeft.ApplySolidCollision = true;
            // The fragments are thrown up at 100 and sideways at 50 in opposite directions, fall
            // under gravity and are destroyed on touching a solid.
            flyLeft.CurrentMovement = new Vector2(-50f, -100f);
            flyLeft.DestroyOnSolidCollision = true;
            EnemyBullet flyRight = new EnemyBullet(
                new Vector2(v.X + 1 + 7, v.Y + 4), spr, 2);
            flyRight.AffectedByGravity = true;
            flyRight.ApplySolidCollision = true;
            flyRight.CurrentMovement = new Vector2(50f, -100f);
            flyRight.DestroyOnSolidCollision = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyLeft);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyRight);

            // Clearing the field stops UpdateBrickOrbit from moving this brick and keeps
            // GetDestroyed from breaking it a second time.
            brick1 = null;
        }

        /// <summary>
        /// Creates the destroy animation if a brick has been destroyed.
        /// </summary>
        /// <param name="v">Position where the brick has been destroyed.</param>
        private void Brick2Destroyed(Vector2 v)
        {
            // Same break effect as Brick1Destroyed; only the field cleared at the end differs.
            StandardExplode(new Vector2(v.X - 2, v.Y - 2), false);
            Sprite spr = new Sprite("Sprites\\enemy13", 9, 9);
            spr.AddFrame(new Point(44, 16), 0.1f);
            EnemyBullet flyLeft = new EnemyBullet(
                new Vector2(v.X - 1, v.Y + 4), spr, 2);
            flyLeft.AffectedByGravity = true;
            flyLeft.ApplySolidCollision = true;
            flyLeft.CurrentMovement = new Vector2(-50f, -100f);
            flyLeft.DestroyOnSolidCollision = true;
            EnemyBullet flyRight = new EnemyBullet(
                new Vector2(v.X + 1 + 7, v.Y + 4), spr, 2);
            flyRight.AffectedByGravity = true;
            flyRight.ApplySolidCollision = true;
            flyRight.CurrentMovement = new Vector2(50f, -100f);
            flyRight.DestroyOnSolidCollision = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyLeft);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyRight);

            // Clearing brick2 takes it out of the orbit and out of GetDestroyed's clean-up.
            brick2 = null;
        }

        /// <summary>
        /// Creates the destroy animation if a brick has been destroyed.
        /// </summary>
        /// <param name="v">Position where the brick has been destroyed.</param>
        private void Brick3Destroyed(Vector2 v)
        {
            // Same break effect as Brick1Destroyed, for the third brick.
            StandardExplode(new Vector2(v.X - 2, v.Y - 2), false);
            Sprite spr = new Sprite("Sprites\\enemy13", 9, 9);
            spr.AddFrame(new Point(44, 16), 0.1f);
            EnemyBullet flyLeft = new EnemyBullet(
                new Vector2(v.X - 1, v.Y + 4), spr, 2);
            flyLeft.AffectedByGravity = true;
            flyLeft.ApplySolidCollision = true;
            flyLeft.CurrentMovement = new Vector2(-50f, -100f);
            flyLeft.DestroyOnSolidCollision = true;
            EnemyBullet flyRight = new EnemyBullet(
                new Vector2(v.X + 1 + 7, v.Y + 4), spr, 2);
            flyRight.AffectedByGravity = true;
            flyRight.ApplySolidCollision = true;
            flyRight.CurrentMovement = new Vector2(50f, -100f);
            flyRight.DestroyOnSolidCollision = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyLeft);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyRight);

            // Clearing brick3 takes it out of the orbit and out of GetDestroyed's clean-up.
            brick3 = null;
        }

        /// <summary>
        /// Creates the destroy animation if a brick has been destroyed.
        /// </summary>
        /// <param name="v">Position where the brick has been destroyed.</param>
        private void Brick4Destroyed(Vector2 v)
        {
            // Same break effect as Brick1Destroyed, for the fourth brick.
            StandardExplode(new Vector2(v.X - 2, v.Y - 2), false);
            Sprite spr = new Sprite("Sprites\\enemy13", 9, 9);
            spr.AddFrame(new Point(44, 16), 0.1f);
            EnemyBullet flyLeft = new EnemyBullet(
                new Vector2(v.X - 1, v.Y + 4), spr, 2);
            flyLeft.AffectedByGravity = true;
            flyLeft.ApplySolidCollision = true;
            flyLeft.CurrentMovement = new Vector2(-50f, -100f);
            flyLeft.DestroyOnSolidCollision = true;
            EnemyBullet flyRight = new EnemyBullet(
                new Vector2(v.X + 1 + 7, v.Y + 4), spr, 2);
            flyRight.AffectedByGravity = true;
            flyRight.ApplySolidCollision = true;
            flyRight.CurrentMovement = new Vector2(50f, -100f);
            flyRight.DestroyOnSolidCollision = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyLeft);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flyRight);

            // Clearing brick4 takes it out of the orbit and out of GetDestroyed's clean-up.
            brick4 = null;
        }

        /// <summary>
        /// Lets the bricks of the orbit fly away from the robot.
        /// </summary>
        public void StartBrickOrbitFly()
        {
            AudioPlayer.PlaySound("brick_orbit_fly");

            if (brick1 != null)
            {
                // The vector from brick to boss centre, normalised and scaled by -200, points from
                // the boss through the brick, so each brick flies outward along its radius at 200
                // px/s. Example: a brick 24 px right of the centre gives (-24, 0), normalised to
                // (-1, 0), and moves at (200, 0).
                Vector2 moveDirection = MovedHitBox.Center.ToVector2()
                    - brick1.MovedHitBox.Center.ToVector2();
                moveDirection.Normalize();
                moveDirection *= -200f;
                brick1.CurrentMovement = moveDirection;

                // Thrown bricks now collide with solids and are destroyed on contact, unlike while
                // orbiting.
                brick1.ApplySolidCollision = true;
                brick1.DestroyOnSolidCollision = true;
            }
            if (brick2 != null)
            {
                Vector2 moveDirection = MovedHitBox.Center.ToVector2()
                    - brick2.MovedHitBox.Center.ToVector2();
                moveDirection.Normalize();
                moveDirection *= -200f;
                brick2.CurrentMovement = moveDirection;

                brick2.ApplySolidCollision = true;
                brick2.DestroyOnSolidCollision = true;
            }
            if (brick3 != null)
            {
                Vector2 moveDirection = MovedHitBox.Center.ToVector2()
                    - brick3.MovedHitBox.Center.ToVector2();
                moveDirection.Normalize();
                moveDirection *= -200f;
                brick3.CurrentMovement = moveDirection;

                brick3.ApplySolidCollision = true;
                brick3.DestroyOnSolidCollision = true;
            }
            if (brick4 != null)
            {
                Vector2 moveDirection = MovedHitBox.Center.ToVector2()
                    - brick4.MovedHitBox.Center.ToVector2();
                moveDirection.Normalize();
                moveDirection *= -200f;
                brick4.CurrentMovement = moveDirection;

                brick4.ApplySolidCollision = true;
                brick4.DestroyOnSolidCollision = true;
            }

            // The references are dropped after launching, so UpdateBrickOrbit no longer pins the
            // bricks to the boss and GetDestroyed will not remove them; they carry on as
            // independent bullets.
            brick1 = null;
            brick2 = null;
            brick3 = null;
            brick4 = null;

            orbitState = OrbitState.Off;
        }

        /// <summary>
        /// Updates the position of the bricks.
        /// </summary>
        /// <param name="deltaTime">Time delta.</param>
        private void UpdateBrickOrbit(float deltaTime)
        {
            // Radius growth is scaled by deltaTime, so it does not depend on frame rate; at 60
            // updates per second each step adds 0.3 px.
            if (orbitState == OrbitState.Creating)
            {
                orbitRadius += 18f * deltaTime;
                if (orbitRadius >= 24)
                {
                    // Clamping to exactly 24 before switching keeps the final radius fixed even
                    // when the last step overshoots.
                    orbitRadius = 24;
                    orbitState = OrbitState.Spinning;
                }
            }
            else if (orbitState == OrbitState.Spinning)
            {
                // At 4 rad/s one full turn takes 2π / 4 ≈ 1.57 s.
                orbitAngle += 4f * deltaTime;
            }

            // Screen y grows downward, so at angle 0 brick1 is right of the centre, brick2 below,
            // brick3 left and brick4 above, and a rising angle turns the ring clockwise on screen.
            if (orbitState != OrbitState.Off)
            {
                if (brick1 != null)
                {
                    // Subtracting 8 turns the point on the circle into the brick's top-left
                    // position so the 16 px brick is centred on it.
                    brick1.Position = new Vector2(
                        MovedHitBox.Center.X - 8 + (float)Math.Cos(orbitAngle) * orbitRadius,
                        MovedHitBox.Center.Y - 8 + (float)Math.Sin(orbitAngle) * orbitRadius);
                }

                if (brick2 != null)
                {
                    brick2.Position = new Vector2(
                        MovedHitBox.Center.X - 8 + (float)Math.Cos(orbitAngle + MathHelper.PiOver2) * orbitRadius,
                        MovedHitBox.Center.Y - 8 + (float)Math.Sin(orbitAngle + MathHelper.PiOver2) * orbitRadius);
                }

                if (brick3 != null)
                {
                    brick3.Position = new Vector2(
                        MovedHitBox.Center.X - 8 + (float)Math.Cos(orbitAngle + MathHelper.Pi) * orbitRadius,
                        MovedHitBox.Center.Y - 8 + (float)Math.Sin(orbitAngle + MathHelper.Pi) * orbitRadius);
                }

                if (brick4 != null)
                {
                    brick4.Position = new Vector2(
                        MovedHitBox.Center.X - 8 + (float)Math.Cos(orbitAngle + 3 * MathHelper.PiOver2) * orbitRadius,
                        MovedHitBox.Center.Y - 8 + (float)Math.Sin(orbitAngle + 3 * MathHelper.PiOver2) * orbitRadius);
                }
            }
        }

        #endregion


        #region Patterns

        /// <summary>
        /// The robot jumps into the direction the player is standing.
        /// </summary>
        public class Pattern_Jump : Pattern
        {
            public Pattern_Jump(BossBase bossObject, int id) 
                : base(bossObject)
            {
                // The ID is what NextPattern reads to pick the successor.
                this.PatternID = id;
            }

            /// <summary>
            /// Starts the jump towards the player.
            /// </summary>
            public override void Initialize()
            {
                // The player is read once at the start, so the horizontal direction is not
                // corrected mid-air.
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

                // Play the falling/jumping animation
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                // RNG.Next(3) yields 0, 1 or 2, so the upward speed is 250, 290 or 330 and jump
                // heights vary.
                bossObject.MovementY = -(250f + RandomUtils.RNG.Next(3) * 40);
                // Compares the left edges of the hit boxes; when they are equal the boss jumps
                // right.
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                    bossObject.MovementX = -50f;
                else
                    bossObject.MovementX = 50f;
            }

            public override void OnLanding(Rectangle hitRectangle)
            {
                // The pattern finishes only on landing; horizontal drift stops and the boss turns
                // to face the player before the next pattern reads its facing.
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();

                AudioPlayer.PlaySound("landing");
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// The robot jumps into the opposite direction the player is standing.
        /// </summary>
        public class Pattern_JumpBack : Pattern
        {
            public Pattern_JumpBack(BossBase bossObject, int id) 
                : base(bossObject)
            {
                this.PatternID = id;
            }

            public override void Initialize()
            {
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

                // Play the falling/jumping animation
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Fall);
                // A lower, fixed jump of 230 with horizontal speed 30 pointing away from the
                // player, the mirror of Pattern_Jump's choice.
                bossObject.MovementY = -230f;
                if (player.MovedHitBox.X < bossObject.MovedHitBox.X)
                    bossObject.MovementX = 30f;
                else
                    bossObject.MovementX = -30f;

            }

            public override void OnLanding(Rectangle hitRectangle)
            {
                // Ends the same way as Pattern_Jump: stop, face the player, stand, finish.
                bossObject.MovementX = 0;
                bossObject.LookAtPlayer();

                AudioPlayer.PlaySound("landing");
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
                IsFinished = true;
            }
        }

        /// <summary>
        /// The robot shoots his fist and gets him back.
        /// </summary>
        public class Pattern_FistAttack : Pattern
        {
            #region States

            /// <summary>
            /// States of the fist attack.
            /// </summary>
            public enum State
            {
                /// <summary>
                /// Charging is the field's default value and Update has no branch for it, so
                /// nothing moves until ChargeFinished switches to FistFlying.
                /// </summary>
                Charging,
                FistFlying,
                FistReturning,
                Done
            }

            #endregion

            #region Private members

            private State state;
            /// <summary>
            /// Created in ChargeFinished; Update only touches it after that, since its branches
            /// need FistFlying or FistReturning.
            /// </summary>
            private EnemyBullet fist;
            private Player player;

            #endregion

            public Pattern_FistAttack(BossBase bossObject, int id)
                : base(bossObject)
            {
                this.PatternID = id;
            }

            public override void Initialize()
            {
                // Cached for the vertical tracking in Update.
                player = GameManager.Instance.CurrentMapScreen.GetPlayer();

                // Facing is fixed here, before the charge, and ChargeFinished later reads FlipMode
                // to choose the spawn side and flight direction.
                bossObject.LookAtPlayer();

                /*
                 * Charge and then afterwards, shoot the fist in the direction the player sits. 
                 */
                ((BrickHeadroid)bossObject).SetSprite(
                    SpriteIndex.FistAttackCharge, ChargeFinished);
            }

            /// <summary>
            /// Method is done after the charging animation.
            /// </summary>
            private void ChargeFinished()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.FistAttack);

                // The fist is a 7 by 7 cell on the boss's sheet.
                Sprite spr = new Sprite("Sprites\\brick_headroid", 7, 7);
                spr.AddFrame(new Point(0, 14), 0.1f);

                // Unflipped, the fist appears 4 px right of the boss's X; flipped, 4 px inside the
                // hit box's right edge; in both cases 14 px below Y.
                Vector2 enemySpawnPos = new Vector2(bossObject.X + 4, bossObject.Y + 14);
                if (bossObject.FlipMode == SpriteEffects.FlipHorizontally)
                {
                    enemySpawnPos = new Vector2(bossObject.MovedHitBox.Right - 4, bossObject.Y + 14);
                }

                fist = new EnemyBullet(enemySpawnPos, spr, 3);
                // The player cannot destroy the fist, so Done is where it is removed.
                fist.Invulnerable = true;
                fist.FlipMode = bossObject.FlipMode;
                // Fist moves the same way the robot looks at
                if (bossObject.FlipMode == SpriteEffects.None)
                {
                    // An unflipped boss fires left at 200 px/s, a flipped one right.
                    fist.MovementX = -200f;
                }
                else
                {
                    fist.MovementX = 200f;
                }

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(fist);
                // The fist should then fly up or down to the player
                state = State.FistFlying;

                AudioPlayer.PlaySound("fist_shot");
            }

            /// <summary>
            /// Updates the time-based events.
            /// </summary>
            /// <param name="deltaTime">Time passed.</param>
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.FistFlying)
                {
                    // The fist should adapt to the y-movement of the player
                    if (player.MovedHitBox.Center.Y - 2 < fist.MovedHitBox.Center.Y)
                    {
                        // Vertical tracking has no dead zone: with the player's centre at y 100, a
                        // fist centre of 99 or more moves up at 40 and 98 or less moves down, so
                        // the fist keeps switching around y 98 to 99.
                        fist.MovementY = -40f;
                    }
                    else if (player.MovedHitBox.Center.Y + 2 > fist.MovedHitBox.Center.Y)
                    {
                        fist.MovementY = 40f;
                    }

                    // After hitting the wall or when out of the screen, 
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(fist.MovedHitBox)
                        || (!fist.IsInsideView()))
                    {
                        // The fist should drive back as fast as possible to the boss
                        Vector2 bulletDir = bossObject.MovedHitBox.Center.ToVector2()
                            - fist.MovedHitBox.Center.ToVector2();
                        // The return is aimed once, at the boss centre as it is at that moment, at
                        // 160 px/s, and is not re-aimed later.
                        bulletDir.Normalize();
                        bulletDir *= 160f;
                        fist.CurrentMovement = bulletDir;

                        state = State.FistReturning;
                    }
                }
                else if (state == State.FistReturning)
                {
                    // Arrival is tested against the left edge of the boss's hit box whichever way
                    // the fist travels: moving right, it is done when its centre reaches that
                    // edge; otherwise, when its centre gets back to it from the right.
                    if (fist.MovementX > 0)
                    {
                        if (fist.MovedHitBox.Center.X >= bossObject.MovedHitBox.X)
                        {
                            Done();
                        }
                    }
                    else if (fist.MovedHitBox.Center.X <= bossObject.MovedHitBox.X)
                    {
                        Done();
                    }
                }
            }

            /// <summary>
            /// Removes the fist and ends the pattern.
            /// </summary>
            private void Done()
            {
                // Setting Done stops Update's branches from moving the fist again, and IsFinished
                // lets NextPattern pick the successor.
                fist.Delete = true;
                state = State.Done;
                IsFinished = true;
            }
        }

        /// <summary>
        /// Activates the defense shield for some time.
        /// </summary>
        public class Pattern_BrickOrbit : Pattern
        {
            // Time delta for the orbit to be finished
            private float timeStep;

            public Pattern_BrickOrbit(BossBase bossObject, int id) 
                : base(bossObject)
            {
                this.PatternID = id;
            }

            /// <summary>
            /// The sprite is set first, then the bricks are spawned around the hit box.
            /// </summary>
            public override void Initialize()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.BrickOrbit);
                ((BrickHeadroid)bossObject).StartBrickOrbit();
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // timeStep starts at 0; after one second the pattern ends while the ring is still
                // growing (radius about 4 + 18 = 22), and UpdateBrickOrbit carries on from there.
                timeStep += deltaTime;
                if (timeStep >= 1f)
                {
                    IsFinished = true;
                }
            }
        }

        /// <summary>
        /// Lets the bricks of the orbit fly away.
        /// </summary>
        public class Pattern_BrickOrbitFly : Pattern
        {
            // Time delta for the stand animation to look nice
            private float timeStep;

            public Pattern_BrickOrbitFly(BossBase bossObject, int id) 
                : base(bossObject)
            {
                this.PatternID = id;
            }

            /// <summary>
            /// The orbit sprite's five frames take 0.5 s, after which StandAnimation switches to
            /// standing; the pattern lasts 1.5 s, so the boss stands for its last second. Bricks
            /// already broken have null fields and are skipped by StartBrickOrbitFly.
            /// </summary>
            public override void Initialize()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.BrickOrbit, StandAnimation);
                ((BrickHeadroid)bossObject).StartBrickOrbitFly();
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                timeStep += deltaTime;
                if (timeStep >= 1.5f)
                {
                    IsFinished = true;
                }
            }

            private void StandAnimation()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Stand);
            }
        }
        
        /// <summary>
        /// The boss rolls away and closes in onto the player achtively bouncing
        /// off or stopping by himself. Mainly, the pattern ends after 5 seconds.
        /// </summary>
        public class Pattern_Rolling : Pattern
        {
            #region States

            /// <summary>
            /// States of the pattern.
            /// </summary>
            public enum State
            {
                /// <summary>
                /// RollIn is the default and Update has no branch for it, so the boss waits for the
                /// roll-in animation's callback.
                /// </summary>
                RollIn,
                Accelerate,
                Rolling,
                Decelerate
            }

            // Current state
            private State state;

            #endregion

            // Time delta for the counted seconds
            private float timeStep;
            // The highest velocity of the boss in 5 seconds, is used with
            // the decelerate factor
            private float lastMovementX;
            // Time space in between jumps
            private float jumpStep;
            // Number of bounces, the height of the bounce is only for 2 bounces
            private int bounces;

            /// <summary>
            /// Initializes the pattern.
            /// </summary>
            /// <param name="bossObject"></param>
            /// <param name="id"></param>
            public Pattern_Rolling(BossBase bossObject, int id) 
                : base(bossObject)
            {
                this.PatternID = id;
            }

            /// <summary>
            /// Initializes the pattern, starts the rollin animation.
            /// </summary>
            public override void Initialize()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.RollIn, RollInDone);
            }

            /// <summary>
            /// Is called after the roll-in animation and starts then the accelerate animation.
            /// </summary>
            private void RollInDone()
            {
                ((BrickHeadroid)bossObject).SetSprite(SpriteIndex.Rolling);

                // Look at the enemy and start really slow
                bossObject.LookAtPlayer();
                // LookAtPlayer sets FlipMode first, so an unflipped boss rolls left and a flipped
                // one right, starting at 5 px/s.
                if (bossObject.FlipMode == SpriteEffects.None)
                {
                    bossObject.MovementX = -5f;
                }
                else
                {
                    bossObject.MovementX = 5f;
                }

                // Update does nothing until this state is set.
                state = State.Accelerate;
            }

            /// <summary>
            /// Updates the time-based events.
            /// </summary>
            /// <param name="deltaTime">Time passed.</param>
            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (state == State.Accelerate)
                {
                    float absMovX = Math.Abs(bossObject.MovementX);
                    lastMovementX = absMovX;
                    // Speed is multiplied by 1.5 on each update, not scaled by deltaTime: 5, 7.5,
                    // 11.25 … 128.1, 192.2. The tenth update reads 192.2, stores it in
                    // lastMovementX and only then clamps the speed to 150, so the boss rolls at
                    // 150 while lastMovementX holds about 192.
                    if (absMovX < 150f)
                    {
                        bossObject.MovementX *= 1.5f;
                    }
                    else
                    {
                        if (bossObject.MovementX > 0)
                            bossObject.MovementX = 150f;
                        else
                            bossObject.MovementX = -150f;

                        // jumpStep restarts at 0 so the first hop comes 2.5 s into the roll.
                        jumpStep = 0;
                        state = State.Rolling;
                    }
                }
                else if (state == State.Rolling)
                {
                    // timeStep counts only Rolling time; after 5 s the boss starts decelerating.
                    timeStep += deltaTime;
                    if (timeStep >= 5f)
                    {
                        state = State.Decelerate;
                    }

                    jumpStep += deltaTime;
                    if (jumpStep >= 2.5f)
                    {
                        // Setting jumpStep to -10 pushes the next hop 12.5 s away, longer than the
                        // 5 s roll, so each Rolling phase hops once, at 2.5 s.
                        jumpStep = -10f;
                        AudioPlayer.PlaySound("big_landing");
                        // bounces is reset so OnLanding allows two follow-up bounces after the
                        // hop.
                        bounces = 0;
                        bossObject.MovementY = -150f;
                    }
                }
                else if (state == State.Decelerate)
                {
                    // Speed is multiplied by 0.6 on each update: from 150 it goes 90, 54, 32.4,
                    // 19.4, 11.7, 7.0, 4.2, stopping on the seventh update when it drops below 5.
                    bossObject.MovementX *= 0.6f;

                    // After slowed down, the pattern ends
                    float absMovX = Math.Abs(bossObject.MovementX);
                    // lastMovementX follows the falling speed here, so a wall hit while slowing
                    // down rebounds at the reduced speed.
                    lastMovementX = absMovX;
                    if (absMovX < 5f)
                    {
                        bossObject.MovementX = 0;
                        IsFinished = true;
                    }
                }


                
            }

            /// <summary>
            /// Gets called when hitting a wall. From here the boss
            /// starts rolling back.
            /// </summary>
            /// <param name="hitRectangle">Hit rectangle.</param>
            public override void OnHitWall(Rectangle hitRectangle)
            {
                // The boss is sent away from the wall's side at lastMovementX; during Rolling that
                // is the speed stored on the last Accelerate update, about 192, faster than the
                // 150 it rolled in at. Example: a wall centre left of the boss centre gives +192,
                // rolling right.
                AudioPlayer.PlaySound("big_landing");
                // Roll back with highest velocity
                if (hitRectangle.Center.X < bossObject.MovedHitBox.Center.X)
                {
                    bossObject.MovementX = lastMovementX;
                }
                else
                {
                    bossObject.MovementX = -lastMovementX;
                }
            }

            /// <summary>
            /// Gets called when landing on the ground. The boss bounces
            /// a limited number of times.
            /// </summary>
            /// <param name="hitRectangle"></param>
            public override void OnLanding(Rectangle hitRectangle)
            {
                // bounces counts landings since the last hop: the first gives an upward 100 / 1 =
                // 100, the second 100 / 2 = 50, and from the third on no new bounce is started.
                AudioPlayer.PlaySound("big_landing");
                bounces++;
                if (bounces < 3)
                {
                    bossObject.MovementY = -100f / bounces;
                }
            }
        }
        
        #endregion
    }
}
