/*
 * Holds the shared state and per-frame behaviour of an in-world object: a position, a hitbox
 * stored relative to it, a sprite, and physics flags. Update picks one of two movement paths. One
 * integrates velocity freely. The other runs a solid-collision pass against the current map screen
 * and reports each contact through overridable hooks such as OnLanding and OnHitWall. Update then
 * advances the sprite animation and flags the object for deletion once it leaves the camera view.
 * Velocity is kept in currentMovement and scaled by deltaTime when applied. Helpers measure
 * distances, steer towards points and spawn explosion effects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace QuariNia
{
    public class GameObjectBase
    {
        /// <summary>
        /// World position; the hitBox offsets are added to it to get world-space bounds.
        /// </summary>
        protected Vector2 position;
        /// <summary>
        /// Relative to position. For example, position (100,50) with hitBox (4,2,8,12) gives
        /// MovedHitBox (104,52,8,12).
        /// </summary>
        protected Rectangle hitBox;
        protected int drawOrder;
        protected Sprite sprite;
        protected bool invisible;

        protected String name = String.Empty;
        /// <summary>
        /// Passed to the sprite when drawing to mirror it.
        /// </summary>
        protected SpriteEffects flipMode;
        /// <summary>
        /// When true, Update calls UpdateVanish, which sets delete as soon as the object lies
        /// wholly outside the camera view.
        /// </summary>
        protected bool deleteWhenOutsideView;
        /// <summary>
        /// GameObjectManager.Update checks this right after the object's own Update; once it is
        /// true, the object is destroyed and removed in that same frame.
        /// </summary>
        protected bool delete;

        protected bool affectedByGravity;
        protected bool isPlatform;
        /// <summary>
        /// Extra velocity added on top of currentMovement, but only in UpdateMovement; the
        /// solid-collision path never reads it.
        /// </summary>
        protected Vector2 platformMovement;
        protected bool affectedByPlatforms;

        /// <summary>
        /// Velocity in units per second; both movement paths multiply it by deltaTime before moving
        /// the object.
        /// </summary>
        protected Vector2 currentMovement;
        /// <summary>
        /// Set on landing in the collision pass and cleared when a probe 2 pixels below finds
        /// nothing solid. While it is true, neither gravity nor the storm push is applied.
        /// </summary>
        protected bool isOnGround;
        protected bool applyFriction;
        /// <summary>
        /// Chooses UpdateMovementSolidCollision in Update, but only while a map screen is loaded.
        /// </summary>
        protected bool applySolidCollision;
        protected bool isSolid;
        /// <summary>
        /// Objects with this set survive GameObjectManager.DeleteAllButPlayer.
        /// </summary>
        protected bool isPersistent;
        protected bool mimicScreenTransitionMovement;

        /// <summary>
        /// Terminal fall speed. Any value of zero or below, including the default -1, turns the cap
        /// off in both movement paths.
        /// </summary>
        protected float maxFallSpeed = -1;

        protected bool inWater;
        /// <summary>
        /// When this and inWater are both true, gravity is divided by 2.5, so a gravity of 10
        /// becomes 4.
        /// </summary>
        protected bool affectedByWaterGravity;

        /// <summary>
        /// While airborne in the collision pass, adds StormDirection * 50 to the horizontal speed
        /// for that frame only. The push is never stored in currentMovement.
        /// </summary>
        protected bool affectedByStorm;

        protected bool wasReflected;

        /// <summary>
        /// Rewritten on every landing from the collision result's IsIce check.
        /// </summary>
        protected bool onIce;

        /// <summary>
        /// Multiplier handed to sprite.Update each frame, scaling animation playback.
        /// </summary>
        protected float animationSpeed = 1f;
        public GameObjectBase(Vector2 position)
        {
            this.position = position;
        }

        #region Properties

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float X
        {
            get { return position.X; }
            set { position.X = value; }
        }

        public float Y
        {
            get { return position.Y; }
            set { position.Y = value; }
        }

        public float MaxFallSpeed
        {
            get { return maxFallSpeed; }
            set { maxFallSpeed = value; }
        }

        public Rectangle HitBox
        {
            get { return hitBox; }
            set { hitBox = value; }
        }

        public bool AddToStartOfObjects { get; set; }

        /// <summary>
        /// Builds a new Rectangle on each access, casting the float position to int (truncating
        /// toward zero). Changing the returned value does not change the object.
        /// </summary>
        public Rectangle MovedHitBox
        {
            get
            {
                return new Rectangle((int)(position.X + hitBox.X), (int)(position.Y + hitBox.Y), hitBox.Width, hitBox.Height);
            }
        }

        public bool Invisible
        {
            get { return invisible; }
            set { invisible = value; }
        }

        public SpriteEffects FlipMode
        {
            get { return flipMode; }
            set { flipMode = value; }
        }

        public bool DeleteWhenOutsideView
        {
            get { return deleteWhenOutsideView; }
            set { deleteWhenOutsideView = value; }
        }

        public bool Delete
        {
            get { return delete; }
            set { delete = true; }
        }

        public bool AffectedByGravity
        {
            get { return affectedByGravity; }
            set { affectedByGravity = value; }
        }

        public bool IsPlatform
        {
            get { return isPlatform; }
            set { isPlatform = value; }
        }

        public Vector2 PlatformMovement
        {
            get { return platformMovement; }
            set { platformMovement = value; }
        }

        public bool AffectedByPlatforms
        {
            get { return affectedByPlatforms; }
            set { affectedByPlatforms = value; }
        }

        public Vector2 CurrentMovement
        {
            get { return currentMovement; }
            set { currentMovement = value; }
        }

        public float MovementX
        {
            get { return currentMovement.X; }
            set { currentMovement.X = value; }
        }

        public float MovementY
        {
            get { return currentMovement.Y; }
            set { currentMovement.Y = value; }
        }

        public bool IsOnGround
        {
            get { return isOnGround; }
            set { isOnGround = value; }
        }

        public bool ApplyFriction
        {
            get { return applyFriction; }
            set { applyFriction = value; }
        }

        public bool ApplySolidCollision
        {
            get { return applySolidCollision; }
            set { applySolidCollision = value; }
        }

        public bool IsSolid
        {
            get { return isSolid; }
            set { isSolid = value; }
        }

        public bool IsPersistent
        {
            get { return isPersistent; }
            set { isPersistent = true; }
        }

        public bool MimicScreenTransitionMovement
        {
            get { return mimicScreenTransitionMovement; }
            set { mimicScreenTransitionMovement = value; }
        }

        public bool InWater
        {
            get { return inWater; }
            set { inWater = value; }
        }

        public bool AffectedByWaterGravity
        {
            get { return affectedByWaterGravity; }
            set { affectedByWaterGravity = value; }
        }

        public bool AffectedByStorm
        {
            get { return affectedByStorm; }
            set { affectedByStorm = value; }
        }

        public bool WasReflected
        {
            get { return wasReflected; }
            set { wasReflected = value; }
        }


        #endregion

        /// <summary>
        /// GameObjectManager.AddGameObject calls this before queuing the object, so it runs before
        /// the object is in the manager's list.
        /// </summary>
        public virtual void Initialize() { }

        /// <summary>
        /// GameObjectManager.ScreenLoaded calls this for both live and still-queued objects.
        /// </summary>
        public virtual void ScreenLoaded() { }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (sprite != null && !invisible)
            {
                sprite.Draw(spriteBatch, position, flipMode);
            }
        }

        /// <summary>
        /// Steps run in order: move, animate, then test the view. The vanish test therefore sees
        /// the position reached in this frame.
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            // The collision path needs the map screen's SolidCollision; with no screen loaded, the
            // object moves freely instead.
            if (applySolidCollision && GameManager.Instance.CurrentMapScreen != null)
            {
                UpdateMovementSolidCollision(deltaTime);
            }
            else
            {
                UpdateMovement(deltaTime);
            }
            if (sprite != null)
            {
                sprite.Update(deltaTime, animationSpeed);
            }
            if (deleteWhenOutsideView)
            {
                UpdateVanish();
            }
        }

        /// <summary>
        /// GameObjectManager.LateUpdate calls this in its own pass over the object list, separate
        /// from Update.
        /// </summary>
        public virtual void LateUpdate(float deltaTime) { }

        protected void UpdateVanish()
        {
            if (!IsInsideView())
            {
                delete = true;
            }
        }

        /// <summary>
        /// Returns false only when the world hitbox lies wholly beyond one edge of
        /// CurrentViewRectangle; partial overlap or touching an edge counts as inside. A map screen
        /// must be loaded.
        /// </summary>
        public bool IsInsideView()
        {
            Rectangle cameraView = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle;
            if (this.MovedHitBox.Left > cameraView.Right)
            {
                return false;
            }
            else if (this.MovedHitBox.Right < cameraView.X)
            {
                return false;
            }
            else if (this.MovedHitBox.Top > cameraView.Bottom)
            {
                return false;
            }
            else if (this.MovedHitBox.Bottom < cameraView.Y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Free movement with no collision checks. For example, vertical speed 100 plus gravity 10
        /// with a cap of 105 becomes 105, and the object then moves by (currentMovement +
        /// platformMovement) * deltaTime.
        /// </summary>
        protected virtual void UpdateMovement(float deltaTime)
        {
            //Standard Gravity
            float gravity = GameManager.Instance.GravityForce;
            if (affectedByWaterGravity && inWater)
            {
                gravity /= 2.5f;
            }

            if (affectedByGravity)
            {
                currentMovement.Y += gravity;
            }
            // The cap is applied after gravity, so the velocity used for this frame's move never
            // exceeds it.
            if (maxFallSpeed > 0 && currentMovement.Y > maxFallSpeed)
            {
                currentMovement.Y = maxFallSpeed;
            }


            position += (currentMovement + platformMovement) * deltaTime;

            // Receives the velocity here, whereas the collision path passes the actual
            // displacement.
            OnMoved(currentMovement, position);
        }

        /// <summary>
        /// Gravity and storm push apply only while airborne; a grounded object instead probes below
        /// itself. Vertical contact is resolved first, then horizontal. Each probe reaches at least
        /// 2 pixels ahead. On a hit, the object is snapped flush to the surface and that axis of
        /// velocity and displacement is zeroed. Finally, the remaining displacement moves the
        /// object.
        /// </summary>
        protected virtual void UpdateMovementSolidCollision(float deltaTime)
        {
            float byStormSpeed = 0f;
            //Apply Gravity
            if (!isOnGround)
            {
                float gravity = GameManager.Instance.GravityForce;
                if (affectedByWaterGravity && inWater)
                {
                    gravity /= 2.5f;
                }

                if (affectedByGravity)
                {
                    currentMovement.Y += gravity;
                }

                if (affectedByStorm)
                {
                    byStormSpeed = GameManager.Instance.CurrentMapScreen.StormDirection * 50;
                }
            }
            else
            {
                //  Check if still on Ground.
                Rectangle gravityCheckRect = MovedHitBox;
                // Probes 2 pixels below. If nothing is solid there, isOnGround clears, but gravity
                // was already skipped this frame, so falling starts next frame.
                gravityCheckRect.Y += 2;
                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(gravityCheckRect, this))
                {
                    isOnGround = false;
                }
            }

            // This frame's displacement; the storm push counts only horizontally.
            float effectiveMovementX = (this.currentMovement.X + byStormSpeed) * deltaTime;
            float effectiveMovementY = this.currentMovement.Y * deltaTime;

            //Check Standard collision
            //Ground
            if (this.currentMovement.Y > 0f)
            {
                Rectangle checkRect = MovedHitBox;
                // Reaches ahead by this frame's fall distance, truncated to int, but never less
                // than 2 pixels, so slow falls still find the ground.
                checkRect.Y += (int)Math.Max(2, effectiveMovementY);

                CollisionResult result = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, out result, this))
                {
                    // Lands only when the solid's top is no higher than the hitbox bottom minus
                    // this frame's fall. For example, a bottom of 100 with a fall of 4 accepts
                    // tops from 96 downward.
                    if (result.BottomMostRectangle.Top >= MovedHitBox.Bottom - effectiveMovementY)
                    {
                        // Places the hitbox bottom exactly on the solid's top.
                        position.Y = result.BottomMostRectangle.Y - hitBox.Bottom;
                        effectiveMovementY = 0;
                        this.currentMovement.Y = 0f;
                        isOnGround = true;
                        if (result.IsIce())
                        {
                            onIce = true;
                        }
                        else
                        {
                            onIce = false;
                        }

                        // Fires whenever a downward move is stopped here.
                        OnLanding(result.BottomMostRectangle);
                    }
                }
            }
            //Ceiling
            else if (this.currentMovement.Y < 0f)
            {
                Rectangle checkRect = MovedHitBox;
                // Probes upward by this frame's rise, but at least 2 pixels.
                checkRect.Y -= (int)Math.Max(2, Math.Abs(effectiveMovementY));

                CollisionResult result = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, out result, this))
                {
                    if (result.BottomMostRectangle.Bottom < MovedHitBox.Top - effectiveMovementY)
                    {
                        // Places the hitbox top against the solid's bottom.
                        position.Y = result.BottomMostRectangle.Bottom - hitBox.Y;
                        effectiveMovementY = 0;
                        this.currentMovement.Y = 0f;
                        OnHitCeiling(result.BottomMostRectangle);
                    }
                }
            }
            //Right Wall
            if ((this.currentMovement.X + byStormSpeed) > 0f)
            {
                // The direction comes from velocity plus storm push, and the probe reaches at
                // least 2 pixels toward the motion.
                Rectangle checkRect = MovedHitBox;
                checkRect.X += (int)Math.Max(2, effectiveMovementX);

                CollisionResult result = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, out result, this))
                {
                    // Accepts a solid only if its left edge is at or beyond the hitbox right minus
                    // this frame's move. For example, a right of 200 with a move of 3 accepts
                    // lefts of 197 or more.
                    if (result.LeftMostRectangle.Left >= MovedHitBox.Right - effectiveMovementX)
                    {
                        // Puts the hitbox's right edge against the solid's left edge.
                        position.X = result.LeftMostRectangle.X - hitBox.Right;
                        effectiveMovementX = 0;
                        this.currentMovement.X = 0;
                        OnHitWall(result.LeftMostRectangle);
                    }

                    //Walls are considered platforms for this
                    if (result.HitGameObject != null)
                    {
                        // This is added after the zeroing above, so a blocked object still moves
                        // by the wall object's own horizontal displacement this frame.
                        effectiveMovementX += result.HitGameObject.CurrentMovement.X * deltaTime;
                    }
                }
            }
            //Left Wall
            else if ((this.currentMovement.X + byStormSpeed) < 0f)
            {
                Rectangle checkRect = MovedHitBox;
                checkRect.X -= (int)Math.Max(2, Math.Abs(effectiveMovementX));

                CollisionResult result = new CollisionResult();
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, out result, this))
                {
                    // With a negative move, this reads as right <= X + |move|. For example, X 100
                    // with a move of -3 accepts rights up to 103.
                    if (result.RightMostRectangle.Right <= MovedHitBox.X - effectiveMovementX)
                    {
                        // Puts the hitbox's left edge against the solid's right edge.
                        position.X = result.RightMostRectangle.Right - hitBox.X;
                        effectiveMovementX = 0;
                        this.currentMovement.X = 0;
                        OnHitWall(result.RightMostRectangle);
                    }

                    //Walls are considered platforms for this
                    if (result.HitGameObject != null)
                    {
                        effectiveMovementX += result.HitGameObject.CurrentMovement.X * deltaTime;
                    }
                }
            }

            //Terminal Velocity
            if (maxFallSpeed > 0 && currentMovement.Y > maxFallSpeed)
            {
                // Capped after this frame's displacement was already computed, so the cap takes
                // effect from the next frame.
                currentMovement.Y = maxFallSpeed;
            }
            Vector2 correctMovement = new Vector2(effectiveMovementX, effectiveMovementY);
            //Actual Move Based on Speed
            position += correctMovement;

            // Receives the resolved displacement, not the velocity.
            OnMoved(correctMovement, position);
        }

        protected virtual void OnMoved(Vector2 movementVector, Vector2 newPosition)
        {

        }

        public virtual void Destroy()
        {

        }

        /// <summary>
        /// Calls Reset on the given sprite before attaching it unless reset is false; when reset is
        /// true, the sprite must be non-null.
        /// </summary>
        public void SetSprite(Sprite sprite, bool reset = true)
        {
            if (reset)
            {
                sprite.Reset();
            }
            this.sprite = sprite;
        }

        protected virtual void OnLanding(Rectangle hitSolid)
        {
        }

        protected virtual void OnHitCeiling(Rectangle hitSolid)
        {

        }

        protected virtual void OnHitWall(Rectangle hitSolid)
        {

        }

        public virtual void GetReflected()
        {

        }

        /// <summary>
        /// Adds to the current velocity, whereas SetHSpeed and SetVSpeed overwrite one axis.
        /// </summary>
        public void Accelerate(Vector2 vec) { currentMovement += vec; }

        public void SetHSpeed(float speed)
        {
            currentMovement.X = speed;
        }

        public void SetVSpeed(float speed)
        {
            currentMovement.Y = speed;
        }

        /// <summary>
        /// Replaces the velocity with a vector of length speed pointing from the hitbox centre to
        /// pos. For example, a target 30 pixels to the right at speed 5 gives (5,0).
        /// </summary>
        public void MoveTowardsPoint(Vector2 pos, float speed)
        {
            Vector2 playerPos = pos;
            Vector2 playerDist = playerPos - MovedHitBox.Center.ToVector2();
            playerDist.Normalize();
            playerDist *= speed;
            currentMovement = playerDist;
        }

        public float HorizontalDistanceToObject(GameObjectBase o)
        {
            // Uses integer hitbox centres, so the result is always a whole number.
            return Math.Abs(o.MovedHitBox.Center.X - this.MovedHitBox.Center.X);
        }

        public float HorizontalDistanceToObject_Signed(GameObjectBase o)
        {
            // Positive when o lies to the right of this object.
            return (o.MovedHitBox.Center.X - this.MovedHitBox.Center.X);
        }

        public float HorizontalDistanceToPlayer()
        {
            // Returns 0 when there is no player, the same value as when the player is level with
            // this object.
            GameObjects.Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player == null)
            {
                return 0f;
            }
            return Math.Abs(player.MovedHitBox.Center.X - this.MovedHitBox.Center.X);
        }

        public float HorizontalDistanceToPlayer_Signed()
        {
            GameObjects.Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player == null)
            {
                return 0f;
            }
            return (player.MovedHitBox.Center.X - this.MovedHitBox.Center.X);
        }

        public virtual void GetSqueezedBySolids()
        {

        }

        /// <summary>
        /// Plays the death sound only when this object is in view and sound is not suppressed. It
        /// then queues a one-shot effect of six 24-pixel frames at ePosition, which joins the
        /// objects at the end of the next manager Update.
        /// </summary>
        protected void StandardExplode(Vector2 ePosition, bool noSound = false)
        {
            if (IsInsideView() && !noSound)
            {
                AudioPlayer.PlaySound("enemy_die");
            }
            Sprite exp = new Sprite("Sprites\\explode1", 24, 24);
            exp.AddFrame(new Point(0, 0), 0.1f);
            exp.AddFrame(new Point(24, 0), 0.05f);
            exp.AddFrame(new Point(48, 0), 0.1f);
            exp.AddFrame(new Point(72, 0), 0.1f);
            exp.AddFrame(new Point(96, 0), 0.1f);
            exp.AddFrame(new Point(120, 0), 0.1f);

            GameObjects.EffectObject expEffect = new GameObjects.EffectObject(ePosition, exp, false);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(expEffect);
        }

        /// <summary>
        /// Same as StandardExplode, but uses the 16-pixel strip of five frames.
        /// </summary>
        protected void StandardExplode2(Vector2 ePosition, bool noSound = false)
        {
            if (IsInsideView() && !noSound)
            {
                AudioPlayer.PlaySound("enemy_die");
            }
            Sprite exp = new Sprite("Sprites\\explode2", 16, 16);
            exp.AddFrame(new Point(0, 0), 0.05f);
            exp.AddFrame(new Point(16, 0), 0.05f);
            exp.AddFrame(new Point(32, 0), 0.1f);
            exp.AddFrame(new Point(48, 0), 0.05f);
            exp.AddFrame(new Point(64, 0), 0.03f);

            GameObjects.EffectObject expEffect = new GameObjects.EffectObject(ePosition, exp, false);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(expEffect);
        }

        /// <summary>
        /// Aim point for homing; GetNearestEnemy measures distances from it.
        /// </summary>
        public virtual Vector2 GetHomingPosition()
        {
            return MovedHitBox.Center.ToVector2();
        }
    }
}
