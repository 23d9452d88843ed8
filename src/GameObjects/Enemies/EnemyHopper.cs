/*
 * A hopping enemy that sits for 1.5 seconds, turns toward the player and leaps at them, then lands
 * and repeats. Update handles the idle timer and the jump launch. The landing and ceiling
 * callbacks from the base collision code end the jump or cut it short.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace QuariNia.GameObjects.Enemies
{
	public class EnemyHopper: EnemyBase
	{
		public enum State
		{
			Idle,
			Jump
		}

		Sprite sprIdle;
		Sprite sprJump;

		State state;

		float timeStep;

		public EnemyHopper(Vector2 position, bool inWater = false):base(position)
		{
			health = 1;
			damage = 2;
			iFramesNumber = 1;
			hitBox = new Rectangle(1, 6, 14, 10);

			sprIdle = new Sprite("Sprites\\enemy11", 16, 16);
			sprIdle.AddFrame(new Point(0, 0), 0.1f);

			sprJump = new Sprite("Sprites\\enemy11", 16, 16);
			sprJump.AddFrame(new Point(16, 0), 0.1f);

			sprite = sprIdle;

			applySolidCollision = true;
			affectedByGravity = true;

			if (inWater == true)
			{
				affectedByWaterGravity = true;
				this.inWater = true;
			}

			dropItemChance = 10;

			itemDropCommon = DropItemType.HealthSmall;
			itemDropMediumRare = DropItemType.HealthBig;
			itemDropRare = DropItemType.BoltBig;
		}

		public override void Initialize()
		{
			LookatPlayer();
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (state == State.Idle)
			{
				timeStep += deltaTime;
				if (timeStep >= 1.5f)
				{
					LookatPlayer();

					timeStep = 0;
					sprite = sprJump;
					MovementY = -180;

					// A flipMode of None means the player was to the left, so the launch goes left
					// at -120; otherwise it goes right at 120.
					if (flipMode == SpriteEffects.None)
					{
						MovementX = -120;
					}
					else
					{
						MovementX = 120;
					}

					state = State.Jump;
					// The hitbox grows from 10 to 15 pixels tall for the jump and is restored on
					// landing.
					hitBox = new Rectangle(1, 1, 14, 15);
				}
			}
		}

		void LookatPlayer()
		{
			if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
			{
				if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X < MovedHitBox.Center.X)
				{
					flipMode = SpriteEffects.None;
				}
				else
				{
					flipMode = SpriteEffects.FlipHorizontally;
				}
			}
		}

		protected override void OnLanding(Rectangle hitSolid)
		{
			// The state check stops ordinary ground contact while idle from replaying the landing
			// sound.
			if (state == State.Jump)
			{
				AudioPlayer.PlaySound("landing");
				MovementX = 0;
				sprite = sprIdle;

				hitBox = new Rectangle(1, 6, 14, 10);
				state = State.Idle;
			}
		}

		protected override void OnHitCeiling(Rectangle hitSolid)
		{
			// A small downward speed replaces the remaining upward speed, so the jump ends at the
			// ceiling and the enemy starts falling.
			MovementY = 10;
		}
	}
}
