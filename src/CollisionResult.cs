/*
 * Collects what a collision check touched: a flag plus lists of hit rectangles, game objects and
 * solid map data, all created empty by the constructor so callers can read Count without a null
 * check. The getters pick out either the first entry or the rectangle reaching furthest to one
 * side. When nothing was recorded, they return Rectangle.Empty or null. IsIce scans the solid data
 * for an ice entry.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariNia
{
    /// <summary>
    /// This is returned from Player MoveTo() and other collision checks. It tells the program if a collision occured and what was collided with
    /// I made this when the collision system in general got too clunky in like 12 million places, so it's not as well as it should be
    /// </summary>
    public class CollisionResult
    {
        /// <summary>
        /// Set by whoever fills the result; it is not derived from the lists, so it can disagree
        /// with them if a caller sets only one.
        /// </summary>
        public bool WasCollision { get; set; }
        /// <summary>
        /// Returns the first recorded rectangle, in insertion order, not the nearest or largest
        /// one. It returns Rectangle.Empty when the list is empty.
        /// </summary>
        public Rectangle HitRectangle
        { 
            get 
            {
                if (HitRectangles.Count > 0)
                    return HitRectangles[0];
                else
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Returns the first recorded object, or null when none was recorded, so callers must
        /// null-check before use.
        /// </summary>
        public GameObjectBase HitGameObject 
        {
            get
            {
                if (HitGameObjects.Count > 0)
                    return HitGameObjects[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// These setters are public, so a caller can replace a list; assigning null would make the
        /// getters above throw.
        /// </summary>
        public List<GameObjectBase> HitGameObjects { get; set; }
        public List<Rectangle> HitRectangles { get; set; }

        /// <summary>
        /// Used by IsIce; holds per-solid map data for the solids that were hit.
        /// </summary>
        public List<MapData.SolidData> HitSolidData { get; set; }

        public CollisionResult()
        {
            HitGameObjects = new List<GameObjectBase>();
            HitRectangles = new List<Rectangle>();
            HitSolidData = new List<MapData.SolidData>();
        }

        /// <summary>
        /// Picks the rectangle with the smallest Top, which is the highest on screen because Y
        /// grows downward. For example, with Tops 40 and 16 the second rectangle wins.
        /// </summary>
        public Rectangle TopMostRectangle
        {
            get
            {
                if(HitRectangles.Count > 0)
                {
                    Rectangle result = Rectangle.Empty;

                    for(int i = 0; i < HitRectangles.Count; i++)
                    {
                        // Rectangle.Empty marks that no candidate has been taken yet, so the first
                        // entry is always accepted.
                        if (result == Rectangle.Empty)
                            result = HitRectangles[i];
                        else
                        {
                            // A strict less-than means that on a tie the earlier rectangle is
                            // kept.
                            if (HitRectangles[i].Top < result.Top)
                                result = HitRectangles[i];
                        }
                    }

                    return result;
                }
                else
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Mirrors TopMostRectangle but keeps the greatest Bottom edge, so a tie keeps the earlier
        /// entry.
        /// </summary>
        public Rectangle BottomMostRectangle
        {
            get
            {
                if (HitRectangles.Count > 0)
                {
                    Rectangle result = Rectangle.Empty;

                    for (int i = 0; i < HitRectangles.Count; i++)
                    {
                        if (result == Rectangle.Empty)
                            result = HitRectangles[i];
                        else
                        {
                            if (HitRectangles[i].Bottom > result.Bottom)
                                result = HitRectangles[i];
                        }
                    }

                    return result;
                }
                else
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Keeps the smallest X, the leftmost edge; for example, X values 32, 8 and 8 yield the
        /// first rectangle with X 8.
        /// </summary>
        public Rectangle LeftMostRectangle
        {
            get
            {
                if (HitRectangles.Count > 0)
                {
                    Rectangle result = Rectangle.Empty;

                    for (int i = 0; i < HitRectangles.Count; i++)
                    {
                        if (result == Rectangle.Empty)
                            result = HitRectangles[i];
                        else
                        {
                            if (HitRectangles[i].X < result.X)
                                result = HitRectangles[i];
                        }
                    }

                    return result;
                }
                else
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Keeps the greatest Right edge (X plus Width), so a wide rectangle can win over one that
        /// starts further right.
        /// </summary>
        public Rectangle RightMostRectangle
        {
            get
            {
                if (HitRectangles.Count > 0)
                {
                    Rectangle result = Rectangle.Empty;

                    for (int i = 0; i < HitRectangles.Count; i++)
                    {
                        if (result == Rectangle.Empty)
                            result = HitRectangles[i];
                        else
                        {
                            if (HitRectangles[i].Right > result.Right)
                                result = HitRectangles[i];
                        }
                    }

                    return result;
                }
                else
                    return Rectangle.Empty;
            }
        }


        /// <summary>
        /// Returns true as soon as any hit solid is of Ice type. With no solid data it returns
        /// false.
        /// </summary>
        public bool IsIce() 
        {
            foreach (var solidData in HitSolidData)
            {
                if (solidData.Type == MapData.SolidData.SolidType.Ice)
                    return true;
            }
            
            return false;
        }
    }
}
