/*
 * Shares one Random, created by Initialize, which must run before any other member, to give floats
 * and vectors in chosen ranges.
 */
using System;
using Microsoft.Xna.Framework;

namespace QuariNia
{
    public class RandomUtils
    {
        private static Random rng;

        public static void Initialize()
        {
            rng = new Random();
        }

        public static Random RNG { get { return rng; } }

        public static float GetFloat(float max)
        {
            // The result lies in [0, max) for a positive max.
            double valueD = rng.NextDouble() * max;
            return ((float)valueD);
        }

        // min: Includes minimum.
        // max: Excludes maximum.
        public static float GetFloat(float min, float max)
        {
            // With min 2, max 6 and NextDouble 0.5, this gives 2 + 0.5 * 4 = 4.
            float value = min + (float)(rng.NextDouble()*(max - min));
            return value;
        }

        public static Vector2 GetVector2(float xmin, float xmax, float ymin, float ymax)
        {
            float x = RandomUtils.GetFloat(xmin, xmax);
            float y = RandomUtils.GetFloat(ymin, ymax);
            return new Vector2(x, y);
        }
    }
}
