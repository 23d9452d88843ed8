/*
 * Carries the per-screen settings that Map reads from the Screens object group: the screen
 * rectangle, an optional checkpoint, how each of the four borders behaves, darkness and storm
 * settings, and a rocket-boost flag.
 */
using Microsoft.Xna.Framework;
using QuariNia.Screens;

namespace QuariNia.MapData
{
    public class ScreenArea
    {
        public enum BorderProperty
        {
            Transition,
            Blocking,
            Death,
            TransitionOnlyLadder
        }

        public Rectangle Area { get; set; }

        public bool SetCheckPoint { get; set; }
        public Point CheckPointTile { get; set; }

        /// <summary>
        /// Unset borders keep Transition, the first enum member.
        /// </summary>
        public BorderProperty BorderPropsDown { get; set; }
        public BorderProperty BorderPropsUp { get; set; }
        public BorderProperty BorderPropsRight { get; set; }
        public BorderProperty BorderPropsLeft { get; set; }

        public MapScreen.DarknessMode DarknessMode { get; set; }
        public float DarknessInterval { get; set; }

        public int StormDirection { get; set; }

        public bool RocketBoostDisabled { get; set; }
    }
}
