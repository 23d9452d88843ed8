/*
 * Loads one tileset description from an XML file and its texture through the content manager, then
 * maps global tile IDs to source rectangles and per-tile properties. Map builds one per tileset
 * reference, passing the tileset's first global ID; every lookup subtracts that ID to get the
 * tile's index within this tileset. Rectangles come from the column count, tile size, start offset
 * and separation. Per-tile entries exist only for tile elements in the file, and Animated is the
 * only property read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml;

namespace QuariNia.MapData
{
    /// <summary>
    /// Contains information for a specific tileset (which contains the tiles needed). Specific data found in a tileset file (.tsx file)
    /// </summary>
    public class TilesetData
    {
        private int firstGID;
        public int FirstGID { get { return firstGID; } }

        private Texture2D texture;
        public Texture2D Texture { get { return texture; } }

        private int tileCount;
        private int columns;

        private int startOffset;
        public int StartOffset { get { return startOffset; } }

        private int separation;
        public int Separation { get { return separation; } }

        private Point tileSize;
        public Point TileSize { get { return tileSize; } }

        /// <summary>
        /// Keyed by the tile's local index (global ID minus firstGID), which matches the id
        /// attribute in the file.
        /// </summary>
        private Dictionary<int, TileProperties> tileProperties;

        /// <summary>
        /// Constructor of the TilesetData, needs tileset xml file and the first ID
        /// </summary>
        public TilesetData(int firstGID, string tilesetXmlPath)
        {
            tileProperties = new Dictionary<int, TileProperties>();
            this.firstGID = firstGID;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (var stream = TitleContainer.OpenStream(tilesetXmlPath)) doc.Load(stream);

            XmlNode tileSetNode = doc.SelectSingleNode("tileset");
            tileCount = Convert.ToInt32(tileSetNode.Attributes["tilecount"].Value);
            columns = Convert.ToInt32(tileSetNode.Attributes["columns"].Value);
            
            // Tile size falls back to 32x32 when the attributes are absent.
            int tileWidth = 32;
            int tileHeight = 32;
            if (tileSetNode.Attributes["tilewidth"] != null)
            {
                tileWidth = Convert.ToInt32(tileSetNode.Attributes["tilewidth"].Value);
            }
            if (tileSetNode.Attributes["tileheight"] != null)
            {
                tileHeight = Convert.ToInt32(tileSetNode.Attributes["tileheight"].Value);
            }

            tileSize = new Point(tileWidth, tileHeight);

            startOffset = 0;
            separation = 0;
            if (tileSetNode.Attributes["spacing"] != null)
            {
                separation = Convert.ToInt32(tileSetNode.Attributes["spacing"].Value);
            }
            if (tileSetNode.Attributes["margin"] != null)
            {
                startOffset = Convert.ToInt32(tileSetNode.Attributes["margin"].Value);
            }

            startOffset = 1;
            separation = 2;

            // The first child of the tileset element supplies the image path, which is reduced to
            // a content asset name. For example, "images/grass.png" keeps the text after the first
            // '/', then cuts at the first '.', and loads as "Tilesets\grass". A path with no '/'
            // is kept whole up to the extension.
            string texturePath = tileSetNode.FirstChild.Attributes["source"].Value;
            texturePath = texturePath.Substring(texturePath.IndexOf('/') + 1);
            texturePath = texturePath.Substring(0, texturePath.IndexOf('.'));
            texturePath = "Tilesets\\" + texturePath;
            texture = GameManager.Instance.Content.Load<Texture2D>(texturePath);

            foreach (XmlNode tileNode in doc.GetElementsByTagName("tile"))
            {
                int tileID = Convert.ToInt32(tileNode.Attributes["id"].Value);
                XmlNode properties = tileNode.SelectSingleNode("properties");

                TileProperties tileProps = new TileProperties();

                // Each tile element must have a properties child for this loop to run.
                foreach (XmlNode propertyNode in properties.ChildNodes)
                {
                    string name = propertyNode.Attributes["name"].Value;
                    string value = propertyNode.Attributes["value"].Value;

                    if (name.Equals("Animated"))
                    {
                        tileProps.Animated = true;
                        // The Animated value is the frame count, so "4" marks a four-frame tile.
                        tileProps.AnimationFrames = Convert.ToInt32(value);
                    }
                }

                // A repeated tile id throws from Dictionary.Add.
                tileProperties.Add(tileID, tileProps);
            }
        }

        /// <summary>
        /// Gets the source rectangle for a specific tile
        /// </summary>
        public Rectangle GetSourceRectangle(int tileID)
        {
            // IDs below firstGID return Rectangle.Empty. Example: with firstGID 1, 8 columns,
            // 16x16 tiles, start offset 1 and separation 2, ID 11 gives z = 10, column 2 and row
            // 1. The rectangle is then at (1+32+4, 1+16+2) = (37, 19), sized 16x16.
            int z = tileID - firstGID;
            if (z > -1)
            {
                int x = z % columns;
                int y = z / columns;

                return new Rectangle(
                    this.startOffset + (x * tileSize.X) + (x * separation),
                    this.startOffset + (y * tileSize.Y) + (y * separation),
                    tileSize.X,
                    tileSize.Y);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Retrieves the properties of a specific tile
        /// </summary>
        public TileProperties GetTileProperties(int id)
        {
            // Returns null for tiles with no entry, which Map draws as plain static tiles.
            int z = id - firstGID;
            if(tileProperties.ContainsKey(z))
                return tileProperties[z];

            return null;
        }

        /// <summary>
        /// Stores the properties of a certain tile
        /// </summary>
        public class TileProperties
        {
            public bool Animated { get; set; }
            public int AnimationFrames { get; set; }
        }
    }
}
