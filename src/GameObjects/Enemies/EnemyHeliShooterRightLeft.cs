/*
 * A helicopter enemy that sweeps back and forth on a horizontal path 64 pixels either side of its
 * spawn point and fires an aimed bullet every two seconds. Update advances a shot timer and an
 * easing parameter only while isShooting is false. Shoot fires, sets the flag and swaps in the
 * reversed shooting animation. ShootFinished, registered as that animation's finished action,
 * clears the flag so the sweep and timer resume. The enemy is deleted once it drops below the
 * bottom of the current view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace QuariNia.GameObjects.Enemies
{
	public class EnemyHeliShooterRightLeft: EnemyBase
	{
		public enum State
		{
			FlyingRight,
			FlyingLeft
		}

		/// <summary>
		/// Which end of the path the sweep is heading for; it flips only when flyStep is clamped at
		/// 0 or 1.
		/// </summary>
		State state;

		Sprite sprNormal;
		Sprite sprShooting;
		Sprite sprShootingRev;
		Sprite sprBullet;

		Vector2 positionLeft;
		Vector2 positionRight;

		float shootStep = 0;
		/// <summary>
		/// Easing parameter in [0,1] between positionLeft and positionRight. Starting at 0.5 puts
		/// SmoothStep at the midpoint, which is the spawn position, so the first frame does not
		/// jump.
		/// </summary>
		float flyStep = 0.5f;
		/// <summary>
		/// Change of flyStep per second. From 0.5 the right end is reached after about 0.83 s, and
		/// a full sweep takes 1/0.6 ≈ 1.67 s of non-shooting time.
		/// </summary>
		float flySpeed = 0.6f;

		bool isShooting;

		public EnemyHeliShooterRightLeft(Vector2 position):base(position)
		{
			health = 2;
			damage = 2;
			iFramesNumber = 3;
			hitBox = new Rectangle(1, 4, 15, 16);

			sprNormal = new Sprite("Sprites\\enemy4", 17, 20);
			sprNormal.AddFrame(new Point(0, 0), 0.1f);
			sprNormal.AddFrame(new Point(17, 0), 0.1f);

			sprShooting = new Sprite("Sprites\\enemy4", 17, 20);
			sprShooting.AddFrame(new Point(0, 20), 0.1f);
			sprShooting.AddFrame(new Point(17, 20), 0.1f);
			sprShooting.AddFrame(new Point(34, 20), 0.1f);
			sprShooting.AddFrame(new Point(51, 20), 0.1f);
			sprShooting.SetActionOnFinished(Shoot);

			sprShootingRev = new Sprite("Sprites\\enemy4", 17, 20);
			sprShootingRev.AddFrame(new Point(51, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(34, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(17, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(0, 20), 0.1f);
			sprShootingRev.SetActionOnFinished(ShootFinished);

			sprBullet = new Sprite("Sprites\\enemy4", 17, 20);
			sprBullet.AddFrame(new Point(34, 0), 0.2f);
			sprBullet.AddFrame(new Point(51, 0), 0.2f);

			sprite = sprNormal;

			positionLeft = position - new Vector2(64, 0);
			positionRight = position + new Vector2(64, 0);

			dropItemChance = 14;

			itemDropCommon = DropItemType.BoltSmall;
			itemDropMediumRare = DropItemType.HealthBig;
			itemDropRare = DropItemType.BoltBig;

			state = State.FlyingRight;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if(position.Y > GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Bottom)
			{
				this.delete = true;
			}

			if (!isShooting)
			{
				shootStep += deltaTime;
				if (shootStep >= 2.0f)
				{
					shootStep = 0;
					Shoot();

					isShooting = true;
				}

				if (state == State.FlyingRight)
				{
					flyStep += deltaTime * flySpeed;
					// Clamping to 1 keeps SmoothStep from passing positionRight on the frame the
					// direction flips.
					if (flyStep >= 1)
					{
						flyStep = 1;
						state = State.FlyingLeft;
					}
					position =
						Vector2.SmoothStep(positionLeft, positionRight, flyStep);
				}
				else if(state == State.FlyingLeft)
				{
					flyStep -= deltaTime * flySpeed;
					if (flyStep <= 0)
					{
						flyStep = 0;
						state = State.FlyingRight;
					}
					position =
						Vector2.SmoothStep(positionLeft, positionRight, flyStep);
				}
			}
		}

		void ShootFinished()
		{
			isShooting = false;
			sprite = sprNormal;
		}

		void Shoot()
		{
			Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();

			EnemyBullet bullet = new EnemyBullet(position, sprBullet, 2, new Rectangle(4, 5, 9, 9));
			bullet.Invulnerable = true;

			if (player != null)
			{
				bullet.MoveTowardsPoint(player.MovedHitBox.Center.ToVector2(), 100);
			}
			else
			{
				// With no player present, the bullet travels straight down.
				bullet.CurrentMovement = new Vector2(0, 100);
			}


			GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);

			AudioPlayer.PlaySound("enemy_bullet");

			sprite = sprShootingRev;
		}
	}
}
