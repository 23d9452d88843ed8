using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.MapData
{
    /// <summary>
    /// A class specific for a tilelayer. Contains graphical data of a certain tile
    /// </summary>
    public class Tile
    {
        public Texture2D Texture { get; set; }

        public Vector2 Position { get; set; }

        public Rectangle SourceRectangle { get; set; }

        /// <summary>
        /// Draws at full opacity; the alpha overload multiplies the whole colour, as premultiplied
        /// alpha expects.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.Texture, this.Position, this.SourceRectangle, Color.White);
        }

        public virtual void Draw(SpriteBatch spriteBatch, float alpha)
        {
            spriteBatch.Draw(this.Texture, this.Position, this.SourceRectangle, Color.White * alpha);
        }
    }
}
