/*
 * A floating enemy that hides its core inside a ring which reflects player shots, then throws the
 * ring out and follows it. Update drives the cycle: protected for 1.5 seconds, send a Ring object
 * toward the player's side, wait for it to arrive, glide the core onto it over one second, then
 * take it back. The core and the nested Ring share progress through the ring's public
 * AtTargetPosition and Delete fields. If the ring is deleted while away, the core becomes ringless
 * with no path back to protection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyArmorRing : EnemyBase
    {
        public enum State
        {
            RingProtected,
            MoveRingAway,
            FollowRing,
            Ringless
        }

        /// <summary>
        /// sprCore is the object's own sprite; the two ring sprites are drawn around it only while
        /// protected.
        /// </summary>
        private Sprite sprCore;
        private Sprite sprRingFull;
        private Sprite sprRingBefore;

        /// <summary>
        /// Not set in the constructor, so it starts at the enum's first value, RingProtected.
        /// </summary>
        private State state;

        /// <summary>
        /// Set only while the ring is away; null while protected or ringless.
        /// </summary>
        private Ring currentRing;

        /// <summary>
        /// Shared timer: counts protection time in RingProtected and glide progress from 0 to 1 in
        /// FollowRing.
        /// </summary>
        private float timeStep;
        private Vector2 startPosition;

        public EnemyArmorRing(Vector2 position)
            : base(position)
        {
            health = 4;

            damage = 3;

            iFramesNumber = 2;

            hitBox = new Rectangle(1, 1, 18, 18);

            sprCore = new Sprite("Sprites\\enemy10", 20, 20);
            sprCore.AddFrame(new Point(0, 0), 0.1f);

            sprRingFull = new Sprite("Sprites\\enemy10", 20, 20);
            sprRingFull.AddFrame(new Point(20, 0), 0.1f);
            sprRingFull.AddFrame(new Point(40, 0), 0.1f);
            sprRingFull.AddFrame(new Point(60, 0), 0.1f);
            sprRingFull.AddFrame(new Point(80, 0), 0.1f);

            sprRingBefore = new Sprite("Sprites\\enemy10", 20, 20);
            sprRingBefore.AddFrame(new Point(20, 20), 0.1f);
            sprRingBefore.AddFrame(new Point(40, 20), 0.1f);
            sprRingBefore.AddFrame(new Point(60, 20), 0.1f);
            sprRingBefore.AddFrame(new Point(80, 20), 0.1f);

            sprite = sprCore;

            dropItemChance = 20;
            itemDropCommon = DropItemType.WeaponSmall;
            itemDropMediumRare = DropItemType.WeaponBig;
            itemDropRare = DropItemType.OneUp;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Order matters for layering: the full ring goes behind the core and sprRingBefore is
            // drawn over it, so the core appears inside the ring.
            if (state == State.RingProtected)
            {
                sprRingFull.Draw(spriteBatch, position, flipMode);
                base.Draw(spriteBatch);
                sprRingBefore.Draw(spriteBatch, position, flipMode);
            }
            else
            {
                base.Draw(spriteBatch);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.RingProtected)
            {
                // These sprites are advanced here only while they are being drawn.
                sprRingBefore.Update(deltaTime, animationSpeed);
                sprRingFull.Update(deltaTime, animationSpeed);

                timeStep += deltaTime;
                // timeStep is not cleared here; SendOutTheRing clears it only when there is no
                // player, and the switch to FollowRing clears it before the glide.
                if (timeStep >= 1.5f)
                {
                    SendOutTheRing();
                }
            }
            else if (state == State.MoveRingAway)
            {
                // Deletion is checked before arrival, so a ring removed on the same frame it
                // arrived still leaves the core ringless.
                if (currentRing.Delete)
                {
                    currentRing = null;
                    state = State.Ringless;
                }
                else if (currentRing.AtTargetPosition)
                {
                    // The glide starts from where the core stands now, moving it onto the ring.
                    startPosition = position;
                    timeStep = 0;
                    state = State.FollowRing;
                }
            }
            else if (state == State.FollowRing)
            {
                if (currentRing.Delete)
                {
                    currentRing = null;
                    state = State.Ringless;
                }
                else
                {
                    timeStep += deltaTime;
                    // Clamping to 1 makes the final SmoothStep land exactly on the ring before the
                    // ring is removed.
                    if (timeStep >= 1)
                        timeStep = 1;

                    // The ring stops moving once it arrives, so the glide target stays fixed.
                    position = Vector2.SmoothStep(startPosition, currentRing.Position, timeStep);
                    if (timeStep >= 1)
                    {
                        timeStep = 0;
                        state = State.RingProtected;
                        // Delete ring
                        currentRing.Delete = true;
                        currentRing = null;

                        AudioPlayer.PlaySoundWhenNotPlaying("armor_ring");
                    }
                }
            }
        }

        /// <summary>
        /// Targets 48 pixels toward the player horizontally, and 48 up or down when the player's
        /// centre is more than 16 pixels above or below; otherwise the ring goes level. Example:
        /// core at (100, 50) with the player to the left and 30 pixels higher gives target (52, 2).
        /// </summary>
        private void SendOutTheRing()
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

            if (player != null)
            {
                AudioPlayer.PlaySoundWhenNotPlaying("armor_ring_go");

                Vector2 targetPosition;

                // An equal centre X sends the ring to the right.
                if (player.MovedHitBox.Center.X < this.MovedHitBox.Center.X)
                    targetPosition = new Vector2(position.X - 48, position.Y);
                else
                    targetPosition = new Vector2(position.X + 48, position.Y);

                if (player.MovedHitBox.Center.Y < this.MovedHitBox.Center.Y - 16)
                    targetPosition.Y -= 48;
                else if (player.MovedHitBox.Center.Y > this.MovedHitBox.Center.Y + 16)
                    targetPosition.Y += 48;

                // The ring starts at the core's position, overlapping it, and slides out from
                // there.
                currentRing = new Ring(position, this, targetPosition);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(currentRing);

                state = State.MoveRingAway;
            }
            else
            {
                // Without a player the core stays protected and retries after another 1.5 seconds.
                timeStep = 0;
                state = State.RingProtected;
            }
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // Outside the protected state damage goes through the base handling; while protected
            // the hitting object is reflected and false is returned.
            if (state != State.RingProtected)
                return base.GetHitByPlayer(damage, weaponID, hittingObject);
            else
            {
                // Reflect
                hittingObject.GetReflected();
                return false;
            }
        }

        protected override void GetDestroyed()
        {
            base.GetDestroyed();

            // A ring still out when the core dies is sent falling instead of being left hanging in
            // place.
            if (state != State.RingProtected && currentRing != null)
                this.currentRing.FallDestroy();
        }

        /// <summary>
        /// The thrown ring slides from the core to its target with SmoothStep over one second, then
        /// stays put until the core reaches it or it falls after the core's death.
        /// </summary>
        public class Ring : EnemyBase
        {
            private EnemyArmorRing owner;

            private Vector2 startPosition;
            private Vector2 targetPosition;
            private float step;

            /// <summary>
            /// Read by the core in MoveRingAway to start its glide.
            /// </summary>
            public bool AtTargetPosition;

            /// <summary>
            /// Set by FallDestroy; stops the slide and lets the next landing destroy the ring.
            /// </summary>
            private bool ownerDestroyed;

            public Ring(Vector2 position, EnemyArmorRing owner, Vector2 targetPosition)
                : base(position)
            {
                this.owner = owner;
                this.targetPosition = targetPosition;
                this.startPosition = position;

                sprite = new Sprite("Sprites\\enemy10", 20, 20);
                sprite.AddFrame(new Point(20, 0), 0.1f);
                sprite.AddFrame(new Point(40, 0), 0.1f);
                sprite.AddFrame(new Point(60, 0), 0.1f);
                sprite.AddFrame(new Point(80, 0), 0.1f);

                hitBox = new Rectangle(1, 1, 18, 18);

                health = 3;

                damage = 3;

                iFramesNumber = 2;

                dropItemChance = 10;
                itemDropCommon = DropItemType.WeaponBig;
                itemDropMediumRare = DropItemType.BoltBig;
                itemDropRare = DropItemType.ETank;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (!ownerDestroyed && !AtTargetPosition)
                {
                    this.step += deltaTime;

                    if (step >= 1)
                    {
                        step = 1;
                        AtTargetPosition = true;
                    }

                    position = Vector2.SmoothStep(startPosition, targetPosition, step);
                }
            }

            public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
            {
                // The ring reflects every player hit, so its health is never lowered through this
                // method.
                hittingObject.GetReflected();
                return false;
            }

            public void FallDestroy()
            {
                affectedByGravity = true;
                applySolidCollision = true;
                deleteWhenOutsideView = true;
                ownerDestroyed = true;
            }

            /// <summary>
            /// Landing destroys the ring only after FallDestroy has run.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                if (ownerDestroyed)
                    GetDestroyed();
            }
        }
    }
}
