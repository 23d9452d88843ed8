/*
 * An enemy that shoots up out of a pit, fires two bullets diagonally downward, then hops and falls
 * away. Update times the rise and the pause before falling. The shoot animation's finished action,
 * Shoot, spawns the bullets and starts the sinking phase, so the Shooting state has no timer of
 * its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;



namespace QuariNia.GameObjects.Enemies
{
	public class EnemyPitRaiser: EnemyBase
	{
		public enum State
		{
			Raising,
			Shooting,
			Sinking,
			Done
		}

		Sprite spriteIdle;
		Sprite spriteShoot;

		State state;
		float timeStep;

		public EnemyPitRaiser(Vector2 position):base(position)
		{
			damage = 2;
			health = 1;
			iFramesNumber = 1;

			hitBox = new Rectangle(0, 0, 16, 16);

			// The enemy starts rising immediately; the Raising state stops it after 0.6 s.
			MovementY = -200;

			spriteIdle = new Sprite("Sprites\\enemy9", 16, 16);
			spriteIdle.AddFrame(new Point(0, 0), 0.1f);
			spriteIdle.AddFrame(new Point(16, 0), 0.1f);
			spriteIdle.AddFrame(new Point(32, 0), 0.1f);
			spriteIdle.AddFrame(new Point(48, 0), 0.1f);

			spriteShoot = new Sprite("Sprites\\enemy9", 16, 16);
			spriteShoot.AddFrame(new Point(0, 16), 0.1f);
			spriteShoot.AddFrame(new Point(16, 16), 0.1f);
			spriteShoot.AddFrame(new Point(32, 16), 0.1f);
			spriteShoot.AddFrame(new Point(48, 16), 0.1f);
			spriteShoot.SetActionOnFinished(this.Shoot);

			sprite = spriteIdle;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (state == State.Raising)
			{
				timeStep += deltaTime;
				if (timeStep >= 0.6f)
				{
					MovementY = 0;
					sprite = spriteShoot;
					state = State.Shooting;
				}
			}
			else if (state == State.Sinking)
			{
				timeStep += deltaTime;
				if (timeStep >= 0.5f)
				{
					// A small upward push with gravity switched on gives a brief hop before the
					// fall; Done has no further logic.
					MovementY = -40;
					affectedByGravity = true;
					state = State.Done;
				}
			}
		}

		void Shoot()
		{
			AudioPlayer.PlaySound("enemy_bullet");

			Sprite sprBullet = new Sprite("Sprites\\enemy9", 16, 16);
			sprBullet.AddFrame(new Point(0, 32), 0.1f);
			sprBullet.AddFrame(new Point(16, 32), 0.1f);
			sprBullet.AddFrame(new Point(32, 32), 0.1f);
			sprBullet.AddFrame(new Point(48, 32), 0.1f);

			EnemyBullet
				bullet = new EnemyBullet(position, sprBullet, 2);
			// Mirrored velocities send the two bullets down-left and down-right.
			bullet.CurrentMovement = new Vector2(-50, 150);
			bullet.DeleteWhenOutsideView = true;
			bullet.Invulnerable = true;

			EnemyBullet
				bullet2 = new EnemyBullet(position, sprBullet, 2);
			bullet2.CurrentMovement = new Vector2(50, 150);
			bullet2.DeleteWhenOutsideView = true;
			bullet2.Invulnerable = true;

			GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
			GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);

			sprite = spriteIdle;

			// This is enabled only after firing; it stays off during the rise.
			deleteWhenOutsideView = true;

			// Reset so the 0.5 s Sinking wait is counted from the shot, not from the start of the
			// rise.
			timeStep = 0;
			state = State.Sinking;
		}
	}
}
