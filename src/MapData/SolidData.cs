using System;
using Microsoft.Xna.Framework;

namespace QuariNia.MapData
{
    /// <summary>
    /// Contains data for a certain map rectangle (specific data found in the object layer)
    /// </summary>
    public class SolidData
    {
        /// <summary>
        /// Normal is the default when a solid has no type attribute.
        /// </summary>
        public enum SolidType
        {
            Normal,
            ConveyorBelt,
            Friction,
            Ice
        }

        public Rectangle Area { get; set; }
        public SolidType Type { get; set; }
        public float ConveyorValue { get; set; }
        public float FrictionValue { get; set; }
    }
}
