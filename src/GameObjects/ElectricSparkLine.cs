/*
 * Turns the blinking spark into a hazard that runs horizontally or vertically in 16x16 tiles and
 * damages the player on contact while visible. Blink timing comes from DecoSpark; this class
 * changes the sprite, the drawing direction and the hitbox, and it plays a sound whenever the line
 * reappears. The hitbox is an 8-pixel-thick strip centred across the tiles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class ElectricSparkLine : DecoSpark
    {
        public enum Orientation { Horizontal, Vertical}
        /// <summary>
        /// SetSprite runs from DecoSpark.Initialize, not from the constructor, so this field is
        /// already set when SetSprite reads it.
        /// </summary>
        protected Orientation orientation;


        public ElectricSparkLine(Vector2 position, int tiles, string intervalStr, Orientation orientation) : base(position, tiles, intervalStr)
        {
            this.orientation = orientation;
            if (orientation == Orientation.Horizontal)
            {
                // Example: 3 horizontal tiles give Rectangle(0, 4, 48, 8), leaving 4 pixels free
                // above and below.
                hitBox = new Rectangle(0, 4, tiles * 16, 8);
            }
            else
            {
                hitBox = new Rectangle(4, 0, 8, tiles * 16);
            }
        }

        protected override void SetSprite()
        {
            if (orientation == Orientation.Vertical)
            {
                // Vertical frames come from the sheet row at y 16, and horizontal frames from the
                // row at y 0.
                sprite = new Sprite("Sprites\\electric_spark2", 16, 16);
                sprite.AddFrame(new Point(0, 16), 0.05f);
                sprite.AddFrame(new Point(16, 16), 0.05f);
                sprite.AddFrame(new Point(32, 16), 0.05f);
            }
            else
            {
                sprite = new Sprite("Sprites\\electric_spark2", 16, 16);
                sprite.AddFrame(new Point(0, 0), 0.05f);
                sprite.AddFrame(new Point(16, 0), 0.05f);
                sprite.AddFrame(new Point(32, 0), 0.05f);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Unlike the base Draw, this does not check sprite for null, so it depends on
            // Initialize having run.
            if (invisible == false)
            {
                if (orientation == Orientation.Vertical)
                {
                    for (int i = 0; i < tilesLength; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X, position.Y + (i * 16)), flipMode);
                    }
                }
                else
                {
                    for (int i = 0; i < tilesLength; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X + (i * 16), position.Y), flipMode);
                    }
                }
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Contact is checked only while visible, so the player can pass during hidden phases.
            if (invisible == false)
            {
                HitCheck();
            }
        }

        private void HitCheck()
        {
            Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if(p != null)
            {
                if (p.MovedHitBox.Intersects(MovedHitBox))
                {
                    // Damage is 3 plus the difficulty's numeric value; for example, a difficulty
                    // value of 1 gives 4.
                    p.GetHitByEnemy(3 + (int)GameManager.Instance.Gamedata.Difficulty);
                }
            }
        }

        protected override void OnTurnVisible()
        {
            AudioPlayer.PlaySound("electric2");
        }
    }
}
