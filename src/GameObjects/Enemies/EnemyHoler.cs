/*
 * An enemy that fades into view, plays a short opening animation and then homes in on the player
 * at a fixed speed, re-aiming every 0.2 seconds. Update drives the fade, which hands over to
 * sprOpening. That sprite's finished action, Opened, switches to the flying animation and the
 * Flying state, in which Update does the steering. Draw is overridden so the fade-in alpha reaches
 * the sprite.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;



namespace QuariNia.GameObjects.Enemies
{
	public class EnemyHoler: EnemyBase
	{
		public enum State
		{
			Appear,
			Opening,
			Flying
		}

		State state;

		/// <summary>
		/// Homing speed: at each retarget the direction to the player is normalised and scaled to
		/// this length.
		/// </summary>
		const float SPEED = 26.0f; 

		Sprite sprOpening;
		Sprite sprFlying;

		/// <summary>
		/// Draw opacity, raised from 0 to 1 at 2 per second, so the fade-in lasts 0.5 s; it stays
		/// at 1 afterwards.
		/// </summary>
		float alpha = 0;

		/// <summary>
		/// Starts at 1.0, above the 0.2 s threshold, so the first Flying update retargets at once
		/// instead of waiting 0.2 s.
		/// </summary>
		float dirStep = 1.0f;

		public EnemyHoler(Vector2 position):base(position)
		{
			health = 1;
			// Hard and any higher difficulty give the enemy a second hit point.
			if (GameManager.Instance.Gamedata.Difficulty >= GameData.DifficultyMode.Hard)
			{
				health = 2;
			}

			iFramesNumber = 2;
			damage = 2;

			sprOpening = new Sprite("Sprites\\enemy14", 16, 16);
			sprOpening.AddFrame(new Point(144, 16), 0.08f);
			sprOpening.AddFrame(new Point(0, 0), 0.04f);
			sprOpening.SetActionOnFinished(this.Opened);

			sprFlying = new Sprite("Sprites\\enemy14", 16, 16);
			sprFlying.AddFrame(new Point(0, 0), 0.1f);
			sprFlying.AddFrame(new Point(16, 0), 0.1f);
			sprFlying.AddFrame(new Point(32, 0), 0.1f);
			sprFlying.AddFrame(new Point(48, 0), 0.1f);
			sprFlying.AddFrame(new Point(64, 0), 0.1f);
			sprFlying.AddFrame(new Point(80, 0), 0.1f);
			sprFlying.AddFrame(new Point(96, 0), 0.1f);
			sprFlying.AddFrame(new Point(112, 0), 0.1f);
			sprFlying.AddFrame(new Point(128, 0), 0.1f);
			sprFlying.AddFrame(new Point(144, 0), 1.0f);
			sprFlying.AddFrame(new Point(0, 16), 0.1f);
			sprFlying.AddFrame(new Point(16, 16), 0.1f);
			sprFlying.AddFrame(new Point(32, 16), 0.1f);
			sprFlying.AddFrame(new Point(48, 16), 0.1f);
			sprFlying.AddFrame(new Point(64, 16), 0.1f);
			sprFlying.AddFrame(new Point(80, 16), 0.1f);
			sprFlying.AddFrame(new Point(96, 16), 0.1f);
			sprFlying.AddFrame(new Point(112, 16), 0.1f);

			// A single-frame sprite shown during the fade-in, before sprOpening takes over.
			sprite = new Sprite("Sprites\\enemy14", 16, 16);
			sprite.AddFrame(new Point(128, 16), 0.1f);

			hitBox = new Rectangle(1, 1, 14, 14);

			dropItemChance = 10;
			itemDropCommon = DropItemType.HealthSmall;
			itemDropMediumRare = DropItemType.HealthBig;
			itemDropRare = DropItemType.BoltBig;

			state = State.Appear;
		}

		void Opened()
		{
			sprite = sprFlying;
			state = State.Flying;
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			if (invisible == false)
			{
				sprite.Draw(spriteBatch, position, flipMode, alpha, 0f);
			}
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (state == State.Appear)
			{
				alpha += deltaTime * 2;
				if (alpha >= 1.0f)
				{
					alpha = 1.0f;
					sprite = sprOpening;
					state = State.Opening;
				}
			}
			else if(state == State.Flying)
			{
				dirStep += deltaTime;
				if (dirStep >= 0.2f)
				{
					// Resetting to 0 rather than subtracting 0.2 drops any overshoot, so retargets
					// happen at least 0.2 s apart.
					dirStep = 0;

					Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
					if (player != null)
					{
						Vector2 newMovement = player.MovedHitBox.Center.ToVector2() - MovedHitBox.Center.ToVector2();
						// If the two centres coincide the vector is zero, and normalising it would
						// yield NaN, so the enemy keeps its current movement.
						if (newMovement != Vector2.Zero)
						{
							newMovement.Normalize();
							newMovement *= SPEED;

							currentMovement = newMovement;
						}
					}
				}
			}
		}
	}
}
