/*
 * A gravity-bound hopper that loops through idle, wind-up, jump and landing, then spits two acid
 * drops. Idle time counts up in Update. The wind-up and landing animations end through their
 * finish callbacks, which launch the jump and fire the acid. OnLanding is what turns a jump into
 * the landing phase. These handlers share the state field and timeStep, so each phase change sets
 * sprite and state together, and the drops are separate EnemyBullet objects whose destruction
 * calls back into AcidDropDestroy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyAcidHopper : EnemyBase
    {
        private Sprite sprIdle;
        private Sprite sprStartJump;
        private Sprite sprJump;
        private Sprite sprLanding;
        private Sprite sprAcid;
        private Sprite sprAcidVanish;

        /// <summary>
        /// Phases of the hop cycle; Idle is also the starting phase set in the constructor.
        /// </summary>
        public enum State
        {
            Idle,
            JumpStart,
            Jump,
            LandShoot
        }

        private State state;

        /// <summary>
        /// Seconds spent idle; it only grows in Idle and is zeroed on leaving Idle and again when
        /// the landing animation ends.
        /// </summary>
        private float timeStep;

        public EnemyAcidHopper(Vector2 position, bool inWater = false)
            : base(position)
        {
            sprIdle = new Sprite("Sprites\\enemy5", 24, 24);
            sprIdle.AddFrame(new Point(0, 0), 0.2f);
            sprIdle.AddFrame(new Point(24, 0), 0.2f);

            sprStartJump = new Sprite("Sprites\\enemy5", 24, 24);
            sprStartJump.AddFrame(new Point(0, 0), 0.1f);
            sprStartJump.AddFrame(new Point(24, 0), 0.1f);
            sprStartJump.AddFrame(new Point(48, 0), 0.1f);
            sprStartJump.SetActionOnFinished(JumpStartFinished);

            sprJump = new Sprite("Sprites\\enemy5", 24, 24);
            sprJump.AddFrame(new Point(72, 0), 0.1f);

            sprLanding = new Sprite("Sprites\\enemy5", 24, 24);
            sprLanding.AddFrame(new Point(96, 0), 0.12f);
            sprLanding.AddFrame(new Point(120, 0), 0.2f);
            sprLanding.SetActionOnFinished(LandingFinished);

            sprAcid = new Sprite("Sprites\\enemy5", 8, 8);
            sprAcid.AddFrame(new Point(144, 0), 0.1f);
            sprAcid.AddFrame(new Point(144, 8), 0.1f);

            sprAcidVanish = new Sprite("Sprites\\enemy5", 8, 8);
            sprAcidVanish.AddFrame(new Point(144, 16), 0.2f);

            health = 3;

            damage = 2;

            iFramesNumber = 4;

            hitBox = new Rectangle(0, 2, 24, 22);

            state = State.Idle;

            sprite = sprIdle;

            affectedByGravity = true;

            applySolidCollision = true;

            // The flag both enables water gravity and marks the object as in water.
            if (inWater)
            {
                affectedByWaterGravity = true;
                this.inWater = true;
            }

            dropItemChance = 20;
            itemDropCommon = DropItemType.HealthSmall;
            itemDropMediumRare = DropItemType.WeaponBig;
            itemDropRare = DropItemType.BoltBig;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.Idle)
            {
                timeStep += deltaTime;
                // After one second idle the wind-up starts; any time past the second is dropped
                // rather than carried over, since the timer is set to zero.
                if (timeStep >= 1f)
                {
                    timeStep = 0;
                    state = State.JumpStart;
                    // Reset restarts the wind-up from its first frame so its finish callback fires
                    // again on every cycle.
                    sprStartJump.Reset();
                    sprite = sprStartJump;
                }
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // Only a landing from a real jump counts, so touching the ground while idle or winding
            // up, such as the first fall after spawning, starts no landing.
            if (state == State.Jump)
            {
                AudioPlayer.PlaySound("big_landing");

                state = State.LandShoot;
                // Horizontal speed is cleared so the hopper does not slide while landing; it stays
                // zero until the next jump picks a side.
                MovementX = 0;

                sprLanding.Reset();
                sprite = sprLanding;
            }
        }

        private void JumpStartFinished()
        {
            MovementY = -150;
            sprite = sprJump;

            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

            // With no player, MovementX is left as it was, so after a landing (where it was
            // zeroed) the hopper jumps straight up.
            if (player != null)
            {
                // Jumps 50 toward the player's side; an equal centre X counts as the right side.
                if (player.MovedHitBox.Center.X < this.MovedHitBox.Center.X)
                    MovementX = -50;
                else
                    MovementX = 50;
            }

            state = State.Jump;
        }

        private void LandingFinished()
        {
            timeStep = 0;
            sprite = sprIdle;

            // Shooting here ties each pair of drops to the end of a landing, just before the
            // hopper goes idle.
            ShootAcid();

            state = State.Idle;
        }

        private void ShootAcid()
        {
            AudioPlayer.PlaySound("enemy_bullet");

            // Spawn X of +8 centres the 8-pixel drop on the 24-pixel body (8 + 4 = 12), and -2
            // puts it just above the top edge. The two drops differ only in horizontal speed,
            // mirroring each other at 100 left and right.
            EnemyBullet bullet1 = new EnemyBullet(new Vector2(position.X + 8, position.Y - 2), sprAcid.Copy, 3);
            bullet1.AffectedByGravity = true;
            bullet1.ApplySolidCollision = true;
            bullet1.HitBox = new Rectangle(0, 0, 8, 8);
            bullet1.MovementX = -100;
            bullet1.MovementY = -200;
            bullet1.DestroyOnSolidCollision = true;
            bullet1.DestroyAction = AcidDropDestroy;
            bullet1.Invulnerable = true;

            EnemyBullet bullet2 = new EnemyBullet(new Vector2(position.X + 8, position.Y - 2), sprAcid.Copy, 3);
            bullet2.AffectedByGravity = true;
            bullet2.ApplySolidCollision = true;
            bullet2.HitBox = new Rectangle(0, 0, 8, 8);
            bullet2.MovementX = 100;
            bullet2.MovementY = -200;
            bullet2.DestroyOnSolidCollision = true;
            bullet2.DestroyAction = AcidDropDestroy;
            bullet2.Invulnerable = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);
        }

        private void AcidDropDestroy(Vector2 pos)
        {
            // IsInsideView here is the hopper's own check, so drops that end while the hopper is
            // off screen make no sound or effect.
            if (IsInsideView())
            {
                AudioPlayer.PlaySoundWhenNotPlaying("drop");

                // The probe at (pos.X + 4, pos.Y + 10) is the middle column of the 8-pixel drop
                // and 2 pixels under its bottom, so the vanish splash only shows when the drop
                // ended on a floor, not against a wall or ceiling.
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(pos.X + 4, pos.Y + 10)))
                {
                    EffectObject effect = new EffectObject(pos, sprAcidVanish.Copy);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);
                }
            }
        }
    }
}
