/*
 * A helicopter enemy that rises until it is 48 pixels above the player, stops to play a shooting
 * animation and fires one aimed bullet. It then escapes upward and is removed once it is off the
 * top of the view. Its states advance through animation callbacks: sprShooting finishing calls
 * Shoot, which swaps in sprShootingRev, and that sprite finishing calls ShootFinished, which
 * starts the escape. Update only handles reaching the firing height and the off-screen check.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace QuariNia.GameObjects.Enemies
{
	public class EnemyHeliShooterUp: EnemyBase
	{
		public enum State
		{
			FlyingUp,
			Shooting,
			Escape
		}

		State state;

		Sprite sprNormal;
		Sprite sprShooting;
		Sprite sprShootingRev;
		Sprite sprBullet;

		public EnemyHeliShooterUp(Vector2 position):base(position)
		{
			health = 2;
			damage = 2;
			iFramesNumber = 3;
			hitBox = new Rectangle(1, 4, 15, 16);

			sprNormal = new Sprite("Sprites\\enemy3", 17, 20);
			sprNormal.AddFrame(new Point(0, 0), 0.1f);
			sprNormal.AddFrame(new Point(17, 0), 0.1f);

			sprShooting = new Sprite("Sprites\\enemy3", 17, 20);
			sprShooting.AddFrame(new Point(0, 20), 0.1f);
			sprShooting.AddFrame(new Point(17, 20), 0.1f);
			sprShooting.AddFrame(new Point(34, 20), 0.1f);
			sprShooting.AddFrame(new Point(51, 20), 0.1f);
			sprShooting.SetActionOnFinished(Shoot);

			sprShootingRev = new Sprite("Sprites\\enemy3", 17, 20);
			sprShootingRev.AddFrame(new Point(51, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(34, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(17, 20), 0.1f);
			sprShootingRev.AddFrame(new Point(0, 20), 0.1f);
			sprShootingRev.SetActionOnFinished(ShootFinished);

			sprBullet = new Sprite("Sprites\\enemy3", 17, 20);
			sprBullet.AddFrame(new Point(34, 0), 0.2f);
			sprBullet.AddFrame(new Point(51, 0), 0.2f);

			sprite = sprNormal;

			state = State.FlyingUp;
			// Negative Y is upward here; the enemy climbs until the player check in Update stops
			// it.
			currentMovement = new Vector2(0, -40);

			dropItemChance = 20;

			itemDropCommon = DropItemType.HealthSmall;
			itemDropMediumRare = DropItemType.HealthBig;
			itemDropRare = DropItemType.OneUp;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
			// Without a player the firing height is never checked, so the enemy stays in FlyingUp
			// and keeps rising.
			if (player != null)
			{
				if (state == State.FlyingUp)
				{
					if (position.Y <= player.Position.Y - 48)
					{
						currentMovement.Y = 0;
						sprite = sprShooting;

						state = State.Shooting;
					}
				}
			}

			if (state == State.Escape)
			{
				// Deletion waits until the position is 20 pixels past the top edge, which is the
				// sprite's height, so the enemy has fully left the view.
				if (position.Y < GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Y - 20)
				{
					this.delete = true;
				}
			}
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
				// With no player present, the bullet is fired straight down.
				bullet.CurrentMovement = new Vector2(0, 100);
			}

			GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);

			AudioPlayer.PlaySound("enemy_bullet");

			sprite = sprShootingRev;
		}

		void ShootFinished()
		{
			state = State.Escape;
			sprite = sprNormal;
			currentMovement.Y = -100;
		}
	}
}
