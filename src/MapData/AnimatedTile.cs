/*
 * Draws a map tile that animates by stepping its 16x16 source rectangle along a horizontal strip
 * of Frames images, using a frame counter read from the current map screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.MapData
{
    public class AnimatedTile : Tile
    {
        ///<summary>
        ///How long does the animation of a tile take?
        ///</summary>
        public int Frames { get; set; }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // With a counter of 7 and Frames 3, 7 % 3 = 1 shifts X by 18, so frames sit 18 pixels
            // apart in the strip; Frames must be nonzero for the modulo.
            spriteBatch.Draw(Texture, Position, new Rectangle(SourceRectangle.X + GameManager.Instance.CurrentMapScreen.CurrentAnimatedTileFrame % Frames * 18, SourceRectangle.Y, 16, 16), Color.White);
        }

        public override void Draw(SpriteBatch spriteBatch, float alpha)
        {
            spriteBatch.Draw(Texture, Position, new Rectangle(SourceRectangle.X + GameManager.Instance.CurrentMapScreen.CurrentAnimatedTileFrame % Frames * 18, SourceRectangle.Y, 16, 16), Color.White * alpha);
        }
    }
}
