/*
 * Holds a list of map points that a PathPlatform looks up by name and follows, and finds the point
 * nearest to a given position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class Path : GameObjectBase
    {
        #region Fields
        public List<Vector2> PathPoints
        {
            get;
            set;
        }
        #endregion

        #region Constructors
        public Path(Vector2 position)
            :base(position)
        {
            PathPoints = new List<Vector2>();
        }
        
        #endregion

        #region Methods
        /// <summary>
        /// A linear scan by straight-line distance; the strict &lt; keeps the earlier index on
        /// ties. The list needs at least one point, since on an empty list PathPoints[0] throws.
        /// </summary>
        public Vector2 GetNearestPoint(Vector2 position, out int pointIndex)
        {
            pointIndex = 0;
            Vector2 nearestPoint = this.PathPoints[0];
            float distance = Vector2.Distance(position, this.PathPoints[0]);

            for(int i = 1; i < this.PathPoints.Count; i++)
            {
                float distanceTemp = Vector2.Distance(position, this.PathPoints[i]);
                if (distanceTemp < distance)
                {
                    distance = distanceTemp;
                    nearestPoint = this.PathPoints[i];
                    pointIndex = i;
                }
            }

            return nearestPoint;
        }
        #endregion
    }
}
