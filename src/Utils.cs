/*
 * Static helpers shared across the game: finding the player on the current map, spawning a
 * two-ring burst of effect objects, mapping a boss value to its stage's map file, start tile and
 * music, checking for save files, and converting between angles and vectors. The player and
 * spawning helpers read GameManager.Instance.CurrentMapScreen. GetStageStartData also resets
 * refight and collected-item state before returning its values. The two angle-to-vector helpers
 * use different zero directions, so callers must use the one that matches how their angle was
 * measured.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using QuariNia.Screens;
using QuariNia.GameObjects;

namespace QuariNia
{
	public class Utils
    {
        /// <summary>
        /// Multiply radians by this (about 57.2958) to get degrees.
        /// </summary>
        public const float Rad2Deg = 180 / MathHelper.Pi;

        /// <summary>
        /// Returns null when no map screen is active, so callers on other screens must check the
        /// result.
        /// </summary>
        public static Player GetPlayer()
        {
            if (GameManager.Instance.CurrentMapScreen != null)
                return GameManager.Instance.CurrentMapScreen.GetPlayer();

            return null;
        }

        #region Object Spawning Utils

        /// <summary>
        /// Spawns sixteen effect objects at one point, in two rings of eight directions. The outer
        /// ring moves at 120 along the axes and 100 per axis on the diagonals (about 141 overall);
        /// the inner ring moves at half those speeds. The first object uses spr itself and the rest
        /// use copies. Needs an active map screen, because every object goes into its manager, and
        /// each object is deleted once it leaves the view.
        /// </summary>
        public static void BotDefeatExplosion(Vector2 position, Sprite spr)
        {
            // up
            EffectObject obj = new EffectObject(position, spr, true);
            obj.CurrentMovement = new Vector2(0, -120);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // up-right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(100, -100);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(120, 0);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down-right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(100, 100);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(0, 120);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down-left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-100, 100);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-120, 0);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // up-left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-100, -100);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // up
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(0, -60);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // up-right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(50, -50);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(60, 0);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down-right
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(50, 50);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(0, 60);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // down-left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-50, 50);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-60, 0);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // up-left
            obj = new EffectObject(position, spr.Copy, true);
            obj.CurrentMovement = new Vector2(-50, -50);
            obj.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(obj);

            // The sound plays once, after all sixteen objects have been added.
            AudioPlayer.PlaySound("player_die");
        }

		/// <summary>
		/// Changes state before filling its outputs: every call turns refights off and clears
		/// collected level items. Only LEAK3 turns refights back on, and LEAK1 to LEAK3 share the
		/// same music track.
		/// </summary>
		public static void GetStageStartData(BossIntroScreen.Boss stage, out string mapPath, out Point startTile, out string music)
        {
			MapScreen.EnableRefights = false;
            GameManager.Instance.ClearCollectedLevelItems();
            // Defaults, equal to the GarbageHeadroid stage, are assigned first so every out
            // parameter has a value even for an enum value with no branch.
            music = "garbage_headroid";

            mapPath = @"MapData\map004.tmx";
            startTile = new Point(4, 9);

            if (stage == BossIntroScreen.Boss.ThunderHeadroid)
            {
                music = "thunder_headroid";
                mapPath = @"MapData\map006.tmx";
                startTile = new Point(5, 97);
            }
            else if (stage == BossIntroScreen.Boss.GarbageHeadroid)
            {
                music = "garbage_headroid";
                mapPath = @"MapData\map004.tmx";
                startTile = new Point(4, 9);
            }
            else if (stage == BossIntroScreen.Boss.FlameHeadroid)
            {
                music = "flame_headroid";
                mapPath = @"MapData\map007.tmx";
                startTile = new Point(4, 9);
            }
            else if (stage == BossIntroScreen.Boss.AcidHeadroid)
            {
                music = "acid_headroid";
                mapPath = @"MapData\map002.tmx";
                startTile = new Point(5, 9);
            }
            else if (stage == BossIntroScreen.Boss.DarkHeadroid)
            {
                music = "dark_headroid";
                mapPath = @"MapData\map003.tmx";
                startTile = new Point(5, 9);
            }
            else if (stage == BossIntroScreen.Boss.BrickHeadroid)
            {
                music = "brick_headroid";
                mapPath = @"MapData\map005.tmx";
                startTile = new Point(5, 97);
            }
            else if (stage == BossIntroScreen.Boss.FreezeHeadroid)
            {
                music = "freeze_headroid";
                mapPath = @"MapData\map008.tmx";
                startTile = new Point(3, 9);
            }
            else if (stage == BossIntroScreen.Boss.PlasmaHeadroid)
            {
                music = "plasma_headroid";
                mapPath = @"MapData\map009.tmx";
                startTile = new Point(5, 63);
            }
            else if (stage == BossIntroScreen.Boss.LEAK1)
            {
                music = "leak1";
                mapPath = @"MapData\map010.tmx";
                startTile = new Point(5, 20);
            }
            else if (stage == BossIntroScreen.Boss.LEAK2)
            {
                music = "leak1";
                mapPath = @"MapData\map011.tmx";
                startTile = new Point(4, 7);
            }
            else if (stage == BossIntroScreen.Boss.LEAK3)
            {
                music = "leak1";
                mapPath = @"MapData\map012.tmx";
                startTile = new Point(5, 5);
				MapScreen.EnableRefights = true;
            }
        }

        #endregion

        /// <summary>
        /// Checks the three slot files by relative path, which File.Exists resolves against the
        /// process's current directory, and returns true at the first one found.
        /// </summary>
        public static bool AtLeastOneSaveFileExists()
        {
            if (File.Exists("file1.hhb"))
                return true;

            if (File.Exists("file2.hhb"))
                return true;

            if (File.Exists("file3.hhb"))
                return true;

            return false;
        }

		#region methods for angle calculation between two given relative positions

		/// <summary>
		/// Subtracts the two atan2 angles without normalising the result, so it can range from -2π
		/// to 2π. For example, v1 (1,0) and v2 (0,1) give π/2, but vectors just either side of the
		/// negative X axis give nearly ±2π instead of a small angle.
		/// </summary>
		public static float AngleBetweenVectors(Vector2 v1, Vector2 v2)
		{
			return (float)(Math.Atan2(v2.Y, v2.X) - Math.Atan2(v1.Y, v1.X));
		}

        /// <summary>
        /// Angle 0 gives (0,-1), which is up when Y grows downward, and π/2 gives (1,0). Angles
        /// here therefore run clockwise on screen from straight up.
        /// </summary>
        public static Vector2 Vector2FromAngle(float angle)
        {
            return new Vector2((float)Math.Sin(angle), -(float)Math.Cos(angle));
        }
        
        /// <summary>
        /// Standard convention: 0 gives (1,0) and π/2 gives (0,1). The result equals
        /// Vector2FromAngle(radian + π/2).
        /// </summary>
        public static Vector2 RadianToVector2(float radian)
        {
            return new Vector2((float)Math.Cos(radian), (float)Math.Sin(radian));
        }

        /// <summary>
        /// Scales the unit vector from the other overload by length; a negative length points the
        /// opposite way.
        /// </summary>
        public static Vector2 RadianToVector2(float radian, float length)
        {
            return RadianToVector2(radian) * length;
        }

		#endregion
    }
}
