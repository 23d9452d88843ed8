/*
 * Holds one object read from a map's Objects group: its name, type string, rectangle and a bag of
 * string properties. Map fills the bag through AddProperty while loading. Readers use the typed
 * getters, which parse a value into a point, rectangle or integer and return a fallback when the
 * key is absent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.MapData
{
    public class MapObject
    {
        public string Name { get; set; }
        public string ObjectType { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public Rectangle Area { get; set; }

        public Vector2 Position
        {
            get { return this.Area.Location.ToVector2(); }
        }

        public Point Size
        {
            get { return this.Area.Size; }
        }

        public MapObject()
        {
            this.Name = string.Empty;
            this.ObjectType = string.Empty;
            this.Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds a new property to the map object (could be anything)
        /// </summary>
        public void AddProperty(string name, string value)
        {
            // Throws ArgumentException if the name is already present.
            this.Properties.Add(name, value);
        }

        /// <summary>
        /// Gets the value of a property of the map object
        /// </summary>
        public string GetProperty(string name)
        {
            // A missing name gives an empty string, so an absent property and one stored as ""
            // look the same.
            if (this.Properties.ContainsKey(name))
            {
                return this.Properties[name];
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the point from a the properties
        /// </summary>
        public Point GetPropertyPoint(string name)
        {
            if (this.Properties.ContainsKey(name))
            {
                string value = this.Properties[name];
                // Expects "x,y", so "3,4" gives Point(3,4). Extra parts are ignored; fewer than
                // two throw.
                string[] values = value.Split(',');
                int x = Convert.ToInt32(values[0]);
                int y = Convert.ToInt32(values[1]);

                return new Point(x, y);
            }
            return Point.Zero;
        }

        /// <summary>
        /// Gets the rectangle from the properties
        /// </summary>
        public Rectangle GetPropertyRectangle(string name)
        {
            if (this.Properties.ContainsKey(name))
            {
                string value = this.Properties[name];
                // Expects "x,y,w,h" in that order; fewer than four parts throw.
                string[] values = value.Split(',');
                int x = Convert.ToInt32(values[0]);
                int y = Convert.ToInt32(values[1]);
                int w = Convert.ToInt32(values[2]);
                int h = Convert.ToInt32(values[3]);

                return new Rectangle(x, y, w, h);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Retrieves a property as an integer
        /// </summary>
        public int GetPropertyInt32(string name)
        {
            if (this.Properties.ContainsKey(name))
            {
                string value = this.Properties[name];
                return Convert.ToInt32(value);
            }

            // A missing key returns -1, so a stored value of -1 cannot be told apart from absence.
            return -1;
        }
    }
}
