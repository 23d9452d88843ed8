/*
 * Draws a resizable bordered panel from one 12 by 12 pixel region of a shared GUI texture, split
 * into a 3 by 3 grid of 4 by 4 pixel cells. The four corners are copied at native size, and the
 * edges and centre are stretched to fill the target rectangle. The texture is stored statically by
 * Initialize, which must run before any Draw call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//------------------------------------------------------------------------------------------------------------------------

namespace QuariNia.GuiObjects
{
    /// <summary>
    /// Holds only static members, so callers use Frame.Draw directly. Example: frameSource (0, 49)
    /// and drawArea 192 by 128 copies corners from (0, 49), (8, 49), (0, 57) and (8, 57), and
    /// stretches the centre cell at (4, 53) to 184 by 120.
    /// </summary>
    public class Frame
    {
        /// <summary>
        /// Shared by every Draw call and null until Initialize assigns it.
        /// </summary>
        private static Texture2D guiTexture;

        //------------------------------------------------------------------------------------------------------------------------

        public static void Initialize(Texture2D guiTexture)
        {
            // The field is static, so this replaces the texture for all later Draw calls.
            Frame.guiTexture = guiTexture;
        }

        //------------------------------------------------------------------------------------------------------------------------

        public static void Draw(SpriteBatch spriteBatch, Point frameSource, Rectangle drawArea)
        {
            // upper left corner
            spriteBatch.Draw(guiTexture, new Vector2(drawArea.X, drawArea.Y), new Rectangle(frameSource.X, frameSource.Y, 4, 4), Color.White);

            // upper line
            spriteBatch.Draw(guiTexture, new Rectangle(drawArea.X + 4, drawArea.Y, drawArea.Width - 8, 4),
                new Rectangle(frameSource.X + 4, frameSource.Y, 4, 4), Color.White);

            // upper right corner
            spriteBatch.Draw(guiTexture, new Vector2(drawArea.Right - 4, drawArea.Y), new Rectangle(frameSource.X + 8, frameSource.Y, 4, 4), Color.White);

            // left line
            spriteBatch.Draw(guiTexture, new Rectangle(drawArea.X, drawArea.Y + 4, 4, drawArea.Height - 8),
                new Rectangle(frameSource.X, frameSource.Y + 4, 4, 4), Color.White);

            // center
            spriteBatch.Draw(guiTexture, new Rectangle(drawArea.X + 4, drawArea.Y + 4, drawArea.Width - 8, drawArea.Height - 8),
                new Rectangle(frameSource.X + 4, frameSource.Y + 4, 4, 4), Color.White);

            // right line
            spriteBatch.Draw(guiTexture, new Rectangle(drawArea.Right - 4, drawArea.Y + 4, 4, drawArea.Height - 8),
                new Rectangle(frameSource.X + 8, frameSource.Y + 4, 4, 4), Color.White);

            // bottom left corner
            spriteBatch.Draw(guiTexture, new Vector2(drawArea.X, drawArea.Bottom - 4), new Rectangle(frameSource.X, frameSource.Y + 8, 4, 4), Color.White);

            // bottom line
            spriteBatch.Draw(guiTexture, new Rectangle(drawArea.X + 4, drawArea.Bottom - 4, drawArea.Width - 8, 4),
                new Rectangle(frameSource.X + 4, frameSource.Y + 8, 4, 4), Color.White);

            // bottom right corner
            spriteBatch.Draw(guiTexture, new Vector2(drawArea.Right - 4, drawArea.Bottom - 4), new Rectangle(frameSource.X + 8, frameSource.Y + 8, 4, 4), Color.White);
        }
    }
}
