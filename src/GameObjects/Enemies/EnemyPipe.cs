/*
 * A solid pipe enemy built from a column of tiles with a face at one tile; it periodically lobs
 * acid balls sideways and can only be hurt on that face. Update cycles through Idle, Shooting and
 * Shooting2. After 1.8 s idle the shoot animation restarts, 0.2 s later Shoot spawns a
 * PipeAcidBall, and the animation's finished action ShootFinished returns to Idle. When the base
 * reports destruction, the pipe explodes tile by tile from the bottom, then drops an item and
 * deletes itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;




namespace QuariNia.GameObjects.Enemies
{
	public class EnemyPipe: EnemyBase
	{
		public enum State
		{
			Idle,
			Shooting,
			Shooting2,
			GetDestroyed
		}

		State state;
		float timeStep;

		int tilesHeight;
		int headAtTile;

		Sprite sprBase;
		Sprite sprFaceIdle;
		Sprite sprFaceShoot;


		public EnemyPipe(Vector2 position, int tilesHeight, int headAtTile):base(position)
		{
			this.tilesHeight = tilesHeight;
			this.headAtTile = headAtTile;

			health = 8;
			iFramesNumber = 2;

			// The solid hitbox spans the whole column, even though only the face takes damage.
			hitBox = new Rectangle(0, 0, 16, tilesHeight * 16);
			isSolid = true;

			sprBase = new Sprite("Sprites\\enemy7", 16, 16);
			sprBase.AddFrame(new Point(0, 0), 0.1f);

			sprFaceIdle = new Sprite("Sprites\\enemy7", 16, 16);
			sprFaceIdle.AddFrame(new Point(16, 0), 0.1f);

			sprFaceShoot = new Sprite("Sprites\\enemy7", 16, 16);
			sprFaceShoot.AddFrame(new Point(32, 0), 0.2f);
			sprFaceShoot.AddFrame(new Point(48, 0), 0.2f);
			sprFaceShoot.SetActionOnFinished(this.ShootFinished);

			sprite = sprFaceIdle;

			dropItemChance = 50;
			itemDropCommon = DropItemType.WeaponSmall;
			itemDropMediumRare = DropItemType.WeaponBig;
			itemDropRare = DropItemType.BoltBig;
		}

		public override void Initialize()
		{
			if(GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X < MovedHitBox.Center.X)
			{
				// The pipe faces left when the player starts to its left; Shoot reads this flip to
				// pick the acid ball's direction.
				flipMode = SpriteEffects.FlipHorizontally;
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			if (invisible == false)
			{
				//Draw base
				for (int i = 0; i < tilesHeight; ++i)
				{
					sprBase.Draw(spriteBatch, new Vector2(position.X, position.Y + (i * 16)), SpriteEffects.None);
				}

				sprite.Draw(spriteBatch, new Vector2(position.X, position.Y + (headAtTile * 16)), flipMode);
			}
		}

		public override void Update(float deltaTime)
		{
			if (delete == false)
			{
				base.Update(deltaTime);

				if (state != State.GetDestroyed)
				{
					if (state == State.Idle)
					{
						timeStep += deltaTime;
						if (timeStep >= 1.8f)
						{
							timeStep = 0;
							// Reset so that each volley's face animation starts from its first
							// frame.
							sprFaceShoot.Reset();
							sprite = sprFaceShoot;
							state = State.Shooting;
						}
					}
					else if (state == State.Shooting)
					{
						timeStep += deltaTime;
						if (timeStep >= 0.2f)
						{
							Shoot();
							// Shooting2 has no timer; it waits for sprFaceShoot to finish, after
							// which ShootFinished returns to Idle.
							state = State.Shooting2;
						}
					}
				}
				else
				{
					UpdateGetDestroyed(deltaTime);
				}
			}
		}

		void Shoot()
		{
			int dir = -1;
			if (flipMode == SpriteEffects.None)
			{
				dir = 1;
			}

			AudioPlayer.PlaySound("throwSmall");

			// The yOffset passed to the acid ball is 70, 100 or 130, since Next(3) returns 0 to 2.
			float yOffset = 70 + (RandomUtils.RNG.Next(3) * 30);

			PipeAcidBall acidBall = new PipeAcidBall(new Vector2(position.X, position.Y + (headAtTile * 16)), dir, yOffset);
			GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(acidBall);
		}

		void ShootFinished()
		{
			// Without this guard, a face animation finishing during destruction would return the
			// pipe to Idle.
			if (state != State.GetDestroyed)
			{
				sprite = sprFaceIdle;
				state = State.Idle;
			}
		}

		void UpdateGetDestroyed(float deltaTime)
		{
			timeStep += deltaTime;
			if (timeStep >= 0.1f)
			{
				timeStep = 0;

				AudioPlayer.PlaySound("enemy_die");

				Sprite animEffect = new Sprite("Sprites\\explode1", 24, 24);
				animEffect.AddFrame(new Point(0, 0), 0.1f);
				animEffect.AddFrame(new Point(24, 0), 0.05f);
				animEffect.AddFrame(new Point(48, 0), 0.1f);
				animEffect.AddFrame(new Point(72, 0), 0.1f);
				animEffect.AddFrame(new Point(96, 0), 0.1f);
				animEffect.AddFrame(new Point(120, 0), 0.1f);

				// The explosion sits near the bottom of the remaining column. Decrementing
				// tilesHeight afterwards moves the next explosion up a tile and shortens the drawn
				// column, so a 3-tile pipe takes three 0.1 s steps.
				EffectObject effect = new EffectObject(new Vector2(position.X - 4, position.Y + (tilesHeight * 16) - 20), animEffect, false);
				GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect);

				tilesHeight--;
				if (tilesHeight < 1)
				{
					DropItem();
					delete = true;
				}
			}
		}

		public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
		{
			if (hittingObject != null)
			{
				Rectangle rectHead =
					new Rectangle((int)position.X, (int)position.Y + (headAtTile * 16), 16, 16);


				if (rectHead.Intersects(hittingObject.MovedHitBox))
				{
					return base.GetHitByPlayer(damage, weaponID, hittingObject);
				}
				else
				{
					// Hits on any other part of the column bounce the shot back and do no damage.
					hittingObject.GetReflected();
					return false;
				}
			}

			return false;
		}

		protected override void GetDestroyed()
		{
			timeStep = 0;
			state = State.GetDestroyed;
		}
	}

}
