/*
 * Stores one map layer as a grid of tiles indexed [x, y] and draws it either at full opacity or
 * with an alpha. Map creates each layer with the map's size in tiles and fills cells through
 * SetTile. Drawing skips null cells, and a layer marked Invisible draws nothing.
 */
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.MapData
{
    /// <summary>
    /// A layer in the level map. Contains which tiles belong to the layer. Can have numerous layers.
    /// </summary>
    public class TileLayer
    {
        private string name = string.Empty;
        public string Name { get { return name; } }

        public bool Invisible { get; set; }

        private int width, height;
        private Tile[,] tiles;

        public TileLayer(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
            tiles = new Tile[width, height];
        }

        public void SetTile(int x, int y, Tile tile)
        {
            // x must be below width and y below height, or the array access throws.
            tiles[x, y] = tile;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Invisible)
                return;

            int xStart = 0, yStart = 0, xEnd = width, yEnd = height;

            // Rows are drawn top to bottom, so where tiles overlap, lower rows cover upper ones.
            for (int y = yStart; y < yEnd; y++)
            {
                for (int x = xStart; x < xEnd; x++)
                {
                    if (tiles[x, y] != null)
                        tiles[x, y].Draw(spriteBatch);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, float alpha)
        {
            if (Invisible)
                return;

            int xStart = 0, yStart = 0, xEnd = width, yEnd = height;

            for (int y = yStart; y < yEnd; y++)
            {
                for (int x = xStart; x < xEnd; x++)
                {
                    if (tiles[x, y] != null)
                        tiles[x, y].Draw(spriteBatch, alpha);
                }
            }
        }
    }
}
