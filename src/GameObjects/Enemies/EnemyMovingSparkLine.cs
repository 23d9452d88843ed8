/*
 * An electric spark line with a contact pad at each end, which can optionally slide back and forth
 * between two tile positions. The base class handles the line itself. This class adds pad sprites
 * built in SetSprite and draws them dim or animated depending on whether the line is invisible. On
 * each Update it moves the line and checks the player against both pad rectangles. Pads damage the
 * player even while the line is switched off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace QuariNia.GameObjects.Enemies
{
	public class EnemyMovingSparkLine: ElectricSparkLine
	{
		Sprite sprPad1Off;
		Sprite sprPad1On;
		Sprite sprPad2Off;
		Sprite sprPad2On;

		/// <summary>
		/// Offset of the far pad from position. The line is tiles*16 pixels long and a pad is 8
		/// pixels thick, so with 4 tiles the second pad sits 56 pixels along the line's axis.
		/// </summary>
		Vector2 pad2Offset;

		float moveSpeed = 50.0f;
		bool moving;
		float minPos;
		float maxPos;

		/// <summary>
		/// When false the line moves toward minPos, and when true toward maxPos; it flips when a
		/// bound is reached.
		/// </summary>
		bool currentDirection;


		public EnemyMovingSparkLine(Vector2 position, int tiles, string intervalStr, ElectricSparkLine.Orientation orientation,
			int tileRangeMin, int tileRangeMax):base(position, tiles, intervalStr, orientation)
		{
			if (orientation == ElectricSparkLine.Orientation.Horizontal)
			{
				pad2Offset = new Vector2((tiles * 16) - 8, 0);
			}
			else
			{
				pad2Offset = new Vector2(0, (tiles * 16) - 8);
			}

			// Movement needs both tile bounds to be set (not -1); each bound is converted to
			// pixels by multiplying it by 16.
			if (tileRangeMin > -1 && tileRangeMax > -1)
			{
				moving = true;
				minPos = tileRangeMin * 16;
				maxPos = tileRangeMax * 16;
			}
			else
			{
				moving = false;
			}
		}

		/// <summary>
		/// Draw and Update both use the pad sprites created here.
		/// </summary>
		protected override void SetSprite()
		{
			base.SetSprite();

			if (orientation == ElectricSparkLine.Orientation.Horizontal)
			{
				sprPad1Off = new Sprite("Sprites\\enemy16", 8, 16);
				sprPad1Off.AddFrame(new Point(0, 16), 0.1f);

				sprPad1On = new Sprite("Sprites\\enemy16", 8, 16);
				sprPad1On.AddFrame(new Point(16, 16), 0.1f);
				sprPad1On.AddFrame(new Point(32, 16), 0.1f);

				sprPad2Off = new Sprite("Sprites\\enemy16", 8, 16);
				sprPad2Off.AddFrame(new Point(8, 16), 0.1f);

				sprPad2On = new Sprite("Sprites\\enemy16", 8, 16);
				sprPad2On.AddFrame(new Point(24, 16), 0.1f);
				sprPad2On.AddFrame(new Point(40, 16), 0.1f);
			}
			else
			{
				sprPad1Off = new Sprite("Sprites\\enemy16", 16, 8);
				sprPad1Off.AddFrame(new Point(0, 0), 0.1f);

				sprPad1On = new Sprite("Sprites\\enemy16", 16, 8);
				sprPad1On.AddFrame(new Point(16, 0), 0.1f);
				sprPad1On.AddFrame(new Point(32, 0), 0.1f);

				sprPad2Off = new Sprite("Sprites\\enemy16", 16, 8);
				sprPad2Off.AddFrame(new Point(0, 8), 0.1f);

				sprPad2On = new Sprite("Sprites\\enemy16", 16, 8);
				sprPad2On.AddFrame(new Point(16, 8), 0.1f);
				sprPad2On.AddFrame(new Point(32, 8), 0.1f);
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);

			if (invisible)
			{
				sprPad1Off.Draw(spriteBatch, position, flipMode);
				sprPad2Off.Draw(spriteBatch, position + pad2Offset, flipMode);
			}
			else
			{
				sprPad1On.Draw(spriteBatch, position, flipMode);
				sprPad2On.Draw(spriteBatch, position + pad2Offset, flipMode);
			}
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (invisible == false)
			{
				sprPad1On.Update(deltaTime, animationSpeed);
				sprPad2On.Update(deltaTime, animationSpeed);
			}

			if (moving)
			{
				// Only vertical lines are moved here; they slide along X, across their own length.
				if (orientation == ElectricSparkLine.Orientation.Vertical)
				{
					if (currentDirection == true)
					{
						position.X += moveSpeed * deltaTime;
						if (position.X >= maxPos)
						{
							position.X = maxPos;
							currentDirection = false;
						}
					}
					else
					{
						position.X -= moveSpeed * deltaTime;
						if (position.X <= minPos)
						{
							position.X = minPos;
							currentDirection = true;
						}
					}
				}
			}

			HitCheckPads();
		}

		void HitCheckPads()
		{
			Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
			if (player != null)
			{
				Rectangle pad1Rect;
				Rectangle pad2Rect;

				// The pad rectangles match pad2Offset: 8x16 pads for horizontal lines and 16x8 for
				// vertical ones.
				if (this.orientation == ElectricSparkLine.Orientation.Horizontal)
				{
					pad1Rect = new Rectangle((int)position.X, (int)position.Y, 8, 16);
					pad2Rect = new Rectangle((int)position.X + (this.tilesLength * 16) - 8, (int)position.Y, 8, 16);
				}
				else
				{
					pad1Rect = new Rectangle((int)position.X, (int)position.Y, 16, 8);
					pad2Rect = new Rectangle((int)position.X, (int)position.Y + (this.tilesLength * 16) - 8, 16, 8);
				}

				// Because of the else-if, touching both pads in one frame still deals a single hit
				// of 3.
				if (player.MovedHitBox.Intersects(pad1Rect))
				{
					player.GetHitByEnemy(3);
				}
				else if (player.MovedHitBox.Intersects(pad2Rect))
				{
					player.GetHitByEnemy(3);
				}
			}
		}
	}
}
