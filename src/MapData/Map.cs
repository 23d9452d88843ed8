/*
 * Loads a level from an XML map file in the constructor and then answers queries about it. LoadMap
 * reads the size and the map properties (music, start tile), builds a TilesetData per tileset
 * reference, decodes each layer's comma-separated tile IDs into a TileLayer through
 * GetTilesetFromID and GetTileFromID, and files each layer into one of four draw lists. It then
 * reads three named object groups into screen areas, solids and generic map objects. Tilesets must
 * be read before layers, because tile lookup needs them. Afterwards, callers query by rectangle or
 * point and draw in separate passes: under, acid, darkness and over.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.MapData
{
    /// <summary>
    /// Contains data for a level's design. This class is read from the notepad data from a specific folder.
    /// It is in XML format.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// Determines where a tilelayer is drawn
        /// </summary>
        public enum LayerType
        {
            Under,
            Over,
            Acid,
            Darkness
        }

        private string mapPath;
        private int width;
        private int height;

        /// <summary>
        /// Tile layers are split by their Layer property into four lists, each drawn by its own
        /// method so callers can interleave other drawing. Within a list, layers keep file order.
        /// </summary>
        List<TileLayer> layersUnder;
        List<TileLayer> layersAcid;
        List<TileLayer> layersOver;
        List<TileLayer> layersDarkness;
        List<SolidData> solids;

        /// <summary>
        /// Screen rectangles in file order; when screens overlap, the first one containing a point
        /// wins in GetScreenAreaFromPoint.
        /// </summary>
        List<ScreenArea> screens;

        /// <summary>
        /// Filled in file order. GetTilesetFromID relies on this order rising by first ID.
        /// </summary>
        List<TilesetData> tilesetData;
        List<MapObject> mapObjects;
        string musicName;
        /// <summary>
        /// Set from the map's Start property, written as "x,y". It stays (0,0) if the property is
        /// absent.
        /// </summary>
        Point startLocationTile;
        public Point StartLocationTile { get { return startLocationTile; } }

        public Map(string mapPath)
        {
            this.mapPath = mapPath;
            layersUnder = new List<TileLayer>();
            layersAcid = new List<TileLayer>();
            layersOver = new List<TileLayer>();
            layersDarkness = new List<TileLayer>();
            solids = new List<SolidData>();

            screens = new List<ScreenArea>();

            mapObjects = new List<MapObject>();

            // Loading runs inside the constructor, so a missing file or malformed XML throws from
            // the Map constructor itself.
            LoadMap();
        }

        /// <summary>
        /// Parses the map data XML and loads the data in memory
        /// </summary>
        private void LoadMap()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // XmlResolver is cleared so no external entities or DTDs are fetched while loading the
            // map file.
            // TitleContainer resolves the path from the program's folder and turns '\' into '/'.
            using (var stream = TitleContainer.OpenStream(mapPath)) doc.Load(stream);
            // The root element must be named map. Its width and height are counted in tiles and
            // size every TileLayer.
            XmlNode mapNode = doc.SelectSingleNode("map");
            width = Convert.ToInt32(mapNode.Attributes["width"].Value);
            height = Convert.ToInt32(mapNode.Attributes["height"].Value);
            XmlNode mapProperties = mapNode.SelectSingleNode("properties");
            if (mapProperties != null)
            {
                // Only the Music and Start properties are read here; any other name is ignored.
                foreach (XmlNode prop in mapProperties.ChildNodes)
                {
                    String name = prop.Attributes["name"].Value;
                    String value = prop.Attributes["value"].Value;
                    if (name.Equals("Music"))
                    {
                        musicName = value;
                    }
                    else if (name.Equals("Start"))
                    {
                        String[] xys = value.Split(',');
                        // Convert.ToInt32 accepts surrounding spaces, so "5, 12" gives
                        // Point(5,12). A value with fewer than two parts throws.
                        startLocationTile = new Point(Convert.ToInt32(xys[0]), Convert.ToInt32(xys[1]));
                    }
                }
            }
            // Tilesets are loaded before any layer because GetTileFromID looks tile IDs up in this
            // list.
            tilesetData = new List<TilesetData>();
            foreach (XmlNode tileset in doc.GetElementsByTagName("tileset"))
            {
                int firstGID = Convert.ToInt32(tileset.Attributes["firstgid"].Value);
                string src = tileset.Attributes["source"].Value;

                // Each tileset's source is taken relative to the MapData folder. TilesetData reads
                // that file and loads its texture immediately.
                TilesetData data = new TilesetData(firstGID, "MapData\\" + src);
                tilesetData.Add(data);
            }
            foreach (XmlNode layer in doc.GetElementsByTagName("layer"))
            {
                string name = layer.Attributes["name"].Value;
                // A layer with no Layer property defaults to Under. Enum.Parse is case-sensitive
                // and throws on an unknown name.
                LayerType type = LayerType.Under;
                TileLayer tileLayer = new TileLayer(name, width, height);

                bool invisible = false;
                XmlNode layerProperties = layer.SelectSingleNode("properties");
                if (layerProperties != null)
                {
                    foreach (XmlNode prop in layerProperties.ChildNodes)
                    {
                        String na = prop.Attributes["name"].Value;
                        string va = prop.Attributes["value"].Value;

                        if (na.Equals("Layer"))
                        {
                            type = (LayerType)Enum.Parse(typeof(LayerType), va);
                        }
                        else if (na.Equals("Invisible"))
                        {
                            // Convert.ToBoolean accepts "true" or "false" in any letter case.
                            // Invisible layers are still parsed and stored, so GetLayer can return
                            // them, but TileLayer.Draw skips them.
                            invisible = Convert.ToBoolean(va);
                        }
                    }
                }
                tileLayer.Invisible = invisible;

                XmlNode d = layer.SelectSingleNode("data");
                if (d != null)
                {
                    // Tile IDs are listed in row-major order. Convert.ToInt32 tolerates the
                    // whitespace and newlines around each entry.
                    string[] strIDS = d.InnerText.Split(',');
                    int tileArrayX = 0;
                    int tileArrayY = 0;
                    for (int i = 0; i < strIDS.Length; i++)
                    {
                        int tileID = Convert.ToInt32(strIDS[i]);
                        // An ID that maps to no tile, such as 0 when every tileset starts above 0,
                        // gives null, and that cell stays empty.
                        Tile tile = GetTileFromID(tileID, new Point(tileArrayX, tileArrayY));
                        if (tile != null)
                        {
                            tileLayer.SetTile(tileArrayX, tileArrayY, tile);
                        }

                        // Fills columns, then wraps to the next row: with width 3, the fifth entry
                        // (i = 4) lands at x = 1, y = 1. Entries beyond width*height push y past
                        // the layer height, and SetTile then throws for the next non-null tile.
                        tileArrayX++;
                        if (tileArrayX >= width)
                        {
                            tileArrayX = 0;
                            tileArrayY++;
                        }
                    }
                }

                // Each layer goes into exactly one list, chosen by its parsed type.
                if (type == LayerType.Under)
                {
                    layersUnder.Add(tileLayer);
                }
                else if(type == LayerType.Over)
                {
                    layersOver.Add(tileLayer);
                }
                else if (type == LayerType.Acid)
                {
                    layersAcid.Add(tileLayer);
                }
                else if (type == LayerType.Darkness)
                {
                    layersDarkness.Add(tileLayer);
                }
            }

            // Only groups named Screens, Solids and Objects are read; other object groups are
            // skipped. A name used by two groups is processed twice, and both sets are appended.
            foreach (XmlNode objectGroup in doc.GetElementsByTagName("objectgroup"))
            {
                string objName = objectGroup.Attributes["name"].Value;

                if (objName.Equals("Screens"))
                {
                    foreach (XmlNode obj in objectGroup.ChildNodes)
                    {
                        // Screens need x, y, width and height. Convert.ToInt32 throws on a decimal
                        // value such as "16.5".
                        int objX = Convert.ToInt32(obj.Attributes["x"].Value);
                        int objY = Convert.ToInt32(obj.Attributes["y"].Value);
                        int objWidth = Convert.ToInt32(obj.Attributes["width"].Value);
                        int objHeight = Convert.ToInt32(obj.Attributes["height"].Value);

                        ScreenArea screenArea = new ScreenArea();
                        screenArea.Area = new Rectangle(objX, objY, objWidth, objHeight);

                        XmlNode properties = obj.SelectSingleNode("properties");
                        if (properties != null)
                        {
                            foreach (XmlNode prop in properties.ChildNodes)
                            {
                                String name = prop.Attributes["name"].Value;
                                String value = prop.Attributes["value"].Value;
                                if (name.Equals("SetCheckPoint"))
                                {
                                    String[] xys = value.Split(',');
                                    int x = Convert.ToInt32(xys[0]);
                                    int y = Convert.ToInt32(xys[1]);

                                    // The flag is set only when this property exists, so
                                    // CheckPointTile carries meaning only when SetCheckPoint is
                                    // true.
                                    screenArea.SetCheckPoint = true;
                                    screenArea.CheckPointTile = new Point(x, y);
                                }
                                else if (name.Equals("Down"))
                                {
                                    // A border with no property keeps the enum's first value,
                                    // Transition. The value must match a BorderProperty name
                                    // exactly.
                                    ScreenArea.BorderProperty borderProp = (ScreenArea.BorderProperty)Enum.Parse(typeof(ScreenArea.BorderProperty), value);
                                    screenArea.BorderPropsDown = borderProp;
                                }
                                else if (name.Equals("Up"))
                                {
                                    ScreenArea.BorderProperty borderProp = (ScreenArea.BorderProperty)Enum.Parse(typeof(ScreenArea.BorderProperty), value);
                                    screenArea.BorderPropsUp = borderProp;
                                }
                                else if (name.Equals("Right"))
                                {
                                    ScreenArea.BorderProperty borderProp = (ScreenArea.BorderProperty)Enum.Parse(typeof(ScreenArea.BorderProperty), value);
                                    screenArea.BorderPropsRight = borderProp;
                                }
                                else if (name.Equals("Left"))
                                {
                                    ScreenArea.BorderProperty borderProp = (ScreenArea.BorderProperty)Enum.Parse(typeof(ScreenArea.BorderProperty), value);
                                    screenArea.BorderPropsLeft = borderProp;
                                }
                                else if (name.Equals("Darkness"))
                                {
                                    // The value is "Mode" or "Mode,interval". Without a second
                                    // part the interval stays 0. A second part such as "1.5" is
                                    // read with the invariant culture, so '.' is always the
                                    // decimal separator.
                                    var splitString = value.Split(',');
                                    string darkMode = splitString[0];
                                    float darkTime = 0f;
                                    if(splitString.Length > 1)
                                    {
                                        darkTime = Convert.ToSingle(splitString[1], CultureInfo.InvariantCulture);
                                    }
                                    
                                    screenArea.DarknessMode = (Screens.MapScreen.DarknessMode)Enum.Parse(typeof(Screens.MapScreen.DarknessMode), darkMode);
                                    screenArea.DarknessInterval = darkTime;
                                }
                                else if (name.Equals("Storm"))
                                {
                                    // Stored as a raw integer with no range check.
                                    int darkDirection = Convert.ToInt32(value);
                                    screenArea.StormDirection = darkDirection;
                                }
                                else if (name.Equals("RocketBoostDisabled"))
                                {
                                    bool boostDisabled = Convert.ToBoolean(value);
                                    screenArea.RocketBoostDisabled = boostDisabled;
                                }
                            }
                        }

                        screens.Add(screenArea);
                    }
                }
                else if (objName.Equals("Solids"))
                {
                    foreach (XmlNode obj in objectGroup.ChildNodes)
                    {
                        int objX = Convert.ToInt32(obj.Attributes["x"].Value);
                        int objY = Convert.ToInt32(obj.Attributes["y"].Value);
                        int objWidth = Convert.ToInt32(obj.Attributes["width"].Value);
                        int objHeight = Convert.ToInt32(obj.Attributes["height"].Value);
                        Rectangle rect = new Rectangle(objX, objY, objWidth, objHeight);
                        SolidData data = new SolidData();
                        data.Area = rect;

                        // Solids without a type attribute, or with a name other than Conveyor,
                        // Friction or Ice, keep the default type Normal.
                        if (obj.Attributes["type"] != null)
                        {
                            string[] valueProps = obj.Attributes["type"].Value.Split(',');
                            if (valueProps[0].Equals("Conveyor"))
                            {
                                // Conveyor and Friction expect a number after the comma, as in
                                // "Conveyor,1.5", read with the invariant culture. If the number
                                // is missing, reading valueProps[1] throws.
                                float value = Convert.ToSingle(valueProps[1], CultureInfo.InvariantCulture);
                                data.Type = SolidData.SolidType.ConveyorBelt;
                                data.ConveyorValue = value;
                            }
                            else if (valueProps[0].Equals("Friction"))
                            {
                                float value = Convert.ToSingle(valueProps[1], CultureInfo.InvariantCulture);
                                data.Type = SolidData.SolidType.Friction;
                                data.FrictionValue = value;
                            }
                            else if (valueProps[0].Equals("Ice"))
                            {
                                data.Type = SolidData.SolidType.Ice;
                            }
                        }

                        solids.Add(data);
                    }
                }
                else if (objName.Equals("Objects"))
                {
                    foreach (XmlNode obj in objectGroup.ChildNodes)
                    {
                        // Unlike screens and solids, objects may omit position and size. Missing
                        // values default to 0, so an object given only x and y gets a zero-size
                        // Area at that point.
                        int objX = 0;
                        int objY = 0;
                        int objWidth = 0;
                        int objHeight = 0;
                        if (obj.Attributes["x"] != null)
                        {
                            objX = Convert.ToInt32(obj.Attributes["x"].Value);
                        }
                        if (obj.Attributes["y"] != null)
                        {
                            objY = Convert.ToInt32(obj.Attributes["y"].Value);
                        }
                        if (obj.Attributes["width"] != null)
                        {
                            objWidth = Convert.ToInt32(obj.Attributes["width"].Value);
                        }
                        if (obj.Attributes["height"] != null)
                        {
                            objHeight = Convert.ToInt32(obj.Attributes["height"].Value);
                        }
                        string objectName = string.Empty;
                        if (obj.Attributes["name"] != null)
                        {
                            objectName = obj.Attributes["name"].Value;
                        }
                        // The type attribute is required here; only the name and geometry are
                        // optional.
                        string type = obj.Attributes["type"].Value;
                        MapObject mapObj = new MapObject();
                        mapObj.Name = objectName;
                        mapObj.Area = new Rectangle(objX, objY, objWidth, objHeight);
                        mapObj.ObjectType = type;

                        XmlNode properties = obj.SelectSingleNode("properties");
                        if(properties != null)
                        {
                            foreach (XmlNode prop in properties.ChildNodes)
                            {
                                String name = prop.Attributes["name"].Value;
                                String value = prop.Attributes["value"].Value;

                                // Property names must be unique per object, because AddProperty
                                // uses Dictionary.Add, which throws on a duplicate key.
                                mapObj.AddProperty(name, value);
                            }
                        }

                        if (mapObj.ObjectType.Equals("Path"))
                        {
                            XmlNode polyline = obj.SelectSingleNode("polyline");
                            if (polyline != null)
                            {
                                // We only care about the polyline, not the shape itself.
                                string pointsStr = polyline.Attributes["points"].Value;
                                // The raw points string is stored under the key Points. A Path
                                // object that also declares its own Points property makes this
                                // second Add throw.
                                mapObj.AddProperty("Points", pointsStr);
                            }
                        }

                        mapObjects.Add(mapObj);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves all the solids from the Screen (local area)
        /// </summary>
        public List<SolidData> GetSolidsFromScreenArea(Rectangle screenArea)
        {
            // Builds a new list on every call, in file order. Solids that only touch the screen's
            // edge are left out, because Rectangle.Intersects uses strict comparisons.
            List<SolidData> solids = new List<SolidData>();
            foreach (var solid in this.solids)
            {
                if (solid.Area.Intersects(screenArea))
                {
                    solids.Add(solid);
                }
            }

            return solids;
        }
        
        /// <summary>
        /// Retrieves all the conveyor solids from the Screen (local area)
        /// </summary>
        public List<SolidData> GetConveyorSolidsFromScreenArea(Rectangle screenArea)
        {
            List<SolidData> solids = new List<SolidData>();
            foreach (var solid in this.solids)
            {
                // Only conveyor solids pass the type check before the overlap test.
                if (solid.Type == SolidData.SolidType.ConveyorBelt)
                {
                    if (solid.Area.Intersects(screenArea))
                    {
                        solids.Add(solid);
                    }
                }
            }

            return solids;
        }

        /// <summary>
        /// Retrieves all the friction solids from the Screen (local area)
        /// </summary>
        public List<SolidData> GetFrictionSolidsFromScreenArea(Rectangle screenArea)
        {
            List<SolidData> solids = new List<SolidData>();
            foreach (var solid in this.solids)
            {
                // Same filter as the conveyor query, but for friction solids.
                if (solid.Type == SolidData.SolidType.Friction)
                {
                    if (solid.Area.Intersects(screenArea))
                    {
                        solids.Add(solid);
                    }
                }
            }

            return solids;
        }

        /// <summary>
        /// Retrieves the Screen area from a 2D point (Vector2)
        /// </summary>
        public Rectangle GetScreenAreaFromPoint(Vector2 position)
        {
            // The first matching screen in file order wins. Contains includes the left and top
            // edges and excludes the right and bottom, so a point on the edge shared by two
            // adjacent screens belongs to the right or lower one.
            foreach (var screenArea in screens)
            {
                if (screenArea.Area.Contains(position))
                {
                    return screenArea.Area;
                }
            }

            // There is no screen
            return new Rectangle(0, 0, width * 16, height * 16);
        }

        /// <summary>
        /// Retrieves the Screen area from a 2D point (Vector2)
        /// </summary>
        public Rectangle GetScreenAreaFromPoint(Vector2 position, out bool foundArea)
        {
            // foundArea lets callers tell a real screen from the whole-map fallback. That fallback
            // spans width*16 by height*16 from the origin, for example 640x480 for a 40x30 map.
            foundArea = false;
            foreach(var screenArea in screens)
            {
                if(screenArea.Area.Contains(position))
                {
                    foundArea = true;
                    return screenArea.Area;
                }
            }

            // There is no screen
            return new Rectangle(0, 0, width * 16, height * 16);
        }

        /// <summary>
        /// Retrieves the Screen area from a 2D point (Vector2)
        /// Provides the associated data as well
        /// </summary>
        public Rectangle GetScreenAreaFromPoint(Vector2 position, out ScreenArea foundScreenArea)
        {
            // foundScreenArea stays null on the fallback path, so callers must check it before
            // reading border or darkness settings.
            foundScreenArea = null;
            foreach (var screenArea in screens)
            {
                if (screenArea.Area.Contains(position))
                {
                    foundScreenArea = screenArea;
                    return screenArea.Area;
                }
            }

            // There is no screen
            return new Rectangle(0, 0, width * 16, height * 16);
        }

        /// <summary>
        /// Gets the required tile from the associated tile ID system.
        /// </summary>
        private Tile GetTileFromID(int id, Point tileArrayPosition)
        {
            // A tile with no property entry becomes a plain Tile; one marked Animated becomes an
            // AnimatedTile carrying its frame count. Position is the cell index times the
            // tileset's tile size, so cell (3,2) with 16x16 tiles sits at (48,32).
            TilesetData data = GetTilesetFromID(id);
            if(data != null)
            {
                var tileData = data.GetTileProperties(id);
                if(tileData == null)
                {
                    return new Tile() {
                        Texture = data.Texture,
                        Position = new Vector2(tileArrayPosition.X * data.TileSize.X, tileArrayPosition.Y * data.TileSize.Y),
                        SourceRectangle = data.GetSourceRectangle(id)
                    };
                }
                else if(tileData.Animated)
                {
                    return new AnimatedTile()
                    {
                        Texture = data.Texture,
                        Position = new Vector2(tileArrayPosition.X * data.TileSize.X, tileArrayPosition.Y * data.TileSize.Y),
                        SourceRectangle = data.GetSourceRectangle(id),
                        Frames = tileData.AnimationFrames
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the correct tileset from the ID of the tile. Tileset is associated with the ID
        /// </summary>
        private TilesetData GetTilesetFromID(int id)
        {
            // Scans backwards and returns the first tileset whose FirstGID is at or below the ID.
            // With first IDs 1 and 65, ID 70 resolves to the second tileset and ID 64 to the
            // first. An ID below every FirstGID returns null.
            for(int i = tilesetData.Count - 1; i >= 0; i--)
            {
                if(id >= tilesetData[i].FirstGID)
                {
                    return tilesetData[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Draws the Map graphics to the screen (Under layer)
        /// </summary>
        public void DrawUnder(SpriteBatch spriteBatch)
        {
            // Under layers are drawn at full opacity in file order.
            foreach (var layer in layersUnder)
            {
                layer.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Acid layers take an alpha that scales every tile's white tint, so callers can fade the
        /// whole pass; an alpha of 0 draws them fully transparent.
        /// </summary>
        public void DrawAcid(SpriteBatch spriteBatch, float alpha)
        {
            foreach (var layer in layersAcid)
            {
                layer.Draw(spriteBatch, alpha);
            }
        }

        /// <summary>
        /// Draws the Map graphics to the screen (Darkness layer)
        /// </summary>
        public void DrawDarkness(SpriteBatch spriteBatch, float alpha)
        {
            // Uses the same alpha scaling as DrawAcid, so darkness can be faded in and out per
            // frame.
            foreach (var layer in layersDarkness)
            {
                layer.Draw(spriteBatch, alpha);
            }
        }

        /// <summary>
        /// Draws the Map graphics to the screen (Over layer)
        /// </summary>
        public void DrawOver(SpriteBatch spriteBatch)
        {
            // Over layers are drawn at full opacity; their order relative to the other passes is
            // left to the caller.
            foreach (var layer in layersOver)
            {
                layer.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Gets map objects within a local area (Screen zone)
        /// </summary>
        public List<MapObject> GetAreaMapObjects(Rectangle area)
        {
            // Returns a new list of objects whose rectangles overlap the area. Objects that only
            // touch its edge, or have zero size, are not included.
            var mapObjs = new List<MapObject>();
            foreach (var mapObject in mapObjects)
            {
                if (mapObject.Area.Intersects(area))
                {
                    mapObjs.Add(mapObject);
                }
            }

            return mapObjs;
        }

        /// <summary>
        /// Retrieves a tilelayer based on its name
        /// </summary>
        public TileLayer GetLayer(string layerName)
        {
            // Searches Under, Over, Darkness and then Acid, returning the first layer whose name
            // matches exactly (case-sensitive), so a duplicate name in a later list is never
            // returned. Returns null when nothing matches.
            foreach (var layer in layersUnder)
            {
                if (layer.Name.Equals(layerName))
                    return layer;
            }

            foreach (var layer in layersOver)
            {
                if (layer.Name.Equals(layerName))
                    return layer;
            }

            foreach (var layer in layersDarkness)
            {
                if (layer.Name.Equals(layerName))
                    return layer;
            }

            foreach (var layer in layersAcid)
            {
                if (layer.Name.Equals(layerName))
                    return layer;
            }

            return null;
        }
    }
}
