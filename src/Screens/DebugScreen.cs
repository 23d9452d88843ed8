/*
 * Debug stage-select menu that jumps straight into any boss stage at a preset start point, or into
 * the ending. Update reads edge-triggered key presses to move a cursor over a two-column,
 * thirteen-row grid on page 0 and a one-column, eight-row list on page 1. Confirming a cell either
 * switches pages or hands off to Decide. Decide maps the page and cell to a tileset, map file,
 * start point and stage boss, calls GetWeapons to set the BossDown_ flags, writes fixed player
 * data and fades to a MapScreen. DrawGUI places labels on the same 96 by 12 grid the cursor uses,
 * so each label's position must match the cell Decide maps it to.
 */
using QuariNia.GuiObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class DebugScreen : GameScreenBase
    {
        /// <summary>
        /// Column in X and row in Y. X is 0 or 1, and 1 is only reachable on page 0. Y runs 0..12
        /// on page 0 and 0..7 on page 1. DrawGUI turns the cell into pixels, and Decide turns it
        /// into a stage.
        /// </summary>
        private Point cursorPosition = new Point(0, 0);
        /// <summary>
        /// Cleared just before Decide runs, so Update stops reading any input from then on and a
        /// second confirm cannot start another transition.
        /// </summary>
        private bool canSelect = true;

        /// <summary>
        /// Animated pointer drawn next to the selected label; it keeps animating even after input
        /// is locked.
        /// </summary>
        private Sprite sprCursor;
        /// <summary>
        /// Key-release latches. A direction acts only when its key is down and its latch was armed
        /// on an earlier frame with the key up, so holding a key moves the cursor one step. All
        /// start false, so a key already held when the screen opens is ignored until it is
        /// released.
        /// </summary>
        private bool keyRelDown = false;
        private bool keyRelUp = false;
        private bool keyRelLeft = false;
        private bool keyRelRight = false;
        /// <summary>
        /// Unlike the direction latches, which are re-armed by IsKeyUp_ checks, this one is
        /// re-armed on any frame where Action1 is not reported down.
        /// </summary>
        private bool keyActionRel = false;

        /// <summary>
        /// 0 shows the boss stage grid and 1 the L.E.A.K. and ending entries. Only the NEXT PAGE
        /// and PREV. PAGE cells change it, both in Update.
        /// </summary>
        private int page = 0;

        public DebugScreen()
        {
            // Frames are 10 by 10 cuts of Sprites\\gui at x 40, 50, 60 and back to 50, each held
            // 0.1, so the pointer pulses back and forth rather than jumping from the last frame to
            // the first.
            sprCursor = new Sprite("Sprites\\gui", 10, 10);
            sprCursor.AddFrame(new Point(40, 50), 0.1f);
            sprCursor.AddFrame(new Point(50, 50), 0.1f);
            sprCursor.AddFrame(new Point(60, 50), 0.1f);
            sprCursor.AddFrame(new Point(50, 50), 0.1f);
        }

        public override void Initialize()
        {
            // Each of the eight PlayerWeapon_ values is set to 20 once, when the screen starts;
            // which bosses count as beaten is set separately by GetWeapons after a stage is
            // chosen.
            GameManager.Instance.Gamedata.PlayerWeapon_Acid = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Brick = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Dark = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Flame = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Freeze = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Garbage = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Plasma = 20;
            GameManager.Instance.Gamedata.PlayerWeapon_Thunder = 20;
        }

        public override Matrix GetTransformationMatrix()
        {
            // Both this and the GUI matrix are a uniform scale by ScreenScale, so every coordinate
            // in DrawGUI is in unscaled virtual pixels.
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override void Update(float deltaTime)
        {
            sprCursor.Update(deltaTime, 1f);

            if (canSelect)
            {
                // The confirm key is handled before any direction key, and every confirm path
                // returns, so a direction pressed on the same frame is ignored.
                if (InputManager.IsKeyDown_Action1())
                {
                    if (keyActionRel)
                    {
                        keyActionRel = false;
                        AudioPlayer.PlaySound("decide1");

                        // The page-switch cells are caught here so they never reach Decide: (1,12)
                        // on page 0 is NEXT PAGE and (0,7) on page 1 is PREV. PAGE. The cursor
                        // resets to (0,0) because the old cell may not exist on the other page;
                        // for example, (1,12) lies outside page 1's single column of rows 0..7.
                        // canSelect stays true, so the menu keeps working after the switch.
                        if (page == 0)
                        {
                            if (cursorPosition.X == 1 && cursorPosition.Y == 12)
                            {
                                cursorPosition = new Point(0, 0);
                                page = 1;
                                return;
                            }
                        }
                        else if (page == 1)
                        {
                            if (cursorPosition.X == 0 && cursorPosition.Y == 7)
                            {
                                cursorPosition = new Point(0, 0);
                                page = 0;
                                return;
                            }
                        }

                        // Input is locked before Decide, which starts a fade to another screen and
                        // does not re-enable selection.
                        canSelect = false;
                        Decide();
                        return;
                    }
                }
                else
                {
                    // Re-armed only while the key is up, so a single held press triggers at most
                    // one action.
                    keyActionRel = true;
                }

                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (keyRelDown)
                    {
                        keyRelDown = false;
                        AudioPlayer.PlaySound("cursor2");

                        // Down wraps at the page's last row. On page 0, row 12 goes back to 0; on
                        // page 1 the limit is 7, so row 7 wraps to 0.
                        if (page == 0)
                        {
                            if (cursorPosition.Y < 12)
                                cursorPosition.Y += 1;
                            else
                                cursorPosition.Y = 0;
                        }
                        else
                        {
                            if (cursorPosition.Y < 7)
                                cursorPosition.Y += 1;
                            else
                                cursorPosition.Y = 0;
                        }
                    }
                }
                else if (InputManager.IsKeyUp_DirectionDown())
                {
                    keyRelDown = true;
                }

                if (InputManager.IsKeyDown_DirectionUp())
                {
                    if (keyRelUp)
                    {
                        keyRelUp = false;
                        AudioPlayer.PlaySound("cursor2");

                        // Up wraps the other way, from row 0 to the current page's last row: 12 on
                        // page 0 or 7 on page 1.
                        if (cursorPosition.Y > 0)
                            cursorPosition.Y--;
                        else if (page == 0)
                            cursorPosition.Y = 12;
                        else
                            cursorPosition.Y = 7;
                    }
                }
                else if (InputManager.IsKeyUp_DirectionUp())
                {
                    keyRelUp = true;
                }

                if (InputManager.IsKeyDown_DirectionRight())
                {
                    if (keyRelRight)
                    {
                        keyRelRight = false;
                        // Only page 0 has a second column. On page 1 the press still consumes the
                        // latch but plays no sound and leaves X at 0, which the page-switch reset
                        // already guarantees.
                        if (page == 0)
                        {
                            AudioPlayer.PlaySound("cursor2");

                            // With only columns 0 and 1, stepping right from 1 wraps to 0, so
                            // right and left both just toggle X.
                            if (cursorPosition.X < 1)
                                cursorPosition.X++;
                            else
                                cursorPosition.X = 0;
                        }
                    }
                }
                else if (InputManager.IsKeyUp_DirectionRight())
                {
                    keyRelRight = true;
                }

                if (InputManager.IsKeyDown_DirectionLeft())
                {
                    if (keyRelLeft)
                    {
                        keyRelLeft = false;

                        if (page == 0)
                        {
                            AudioPlayer.PlaySound("cursor2");

                            if (cursorPosition.X > 0)
                                cursorPosition.X--;
                            else
                                cursorPosition.X = 1;
                        }
                    }
                }
                else if (InputManager.IsKeyUp_DirectionLeft())
                {
                    keyRelLeft = true;
                }
            }
        }

        private void Decide()
        {
            // Defaults that remain for any cell with no branch below.
            BossIntroScreen.Boss bossID = BossIntroScreen.Boss.AcidHeadroid;
            string mapTile = "";
            Point startPoint = new Point();
            string tileset = "";
            // Page 0 is read column by column: column 0 rows 0..12, then column 1 rows 0..11, with
            // three start points per boss on that boss's map, in the same order DrawGUI lists the
            // labels. For example, cell (1,3), drawn as FREEZE 2, gives tileset freeze_headroid,
            // map008.tmx, start (60,28) and FreezeHeadroid.
            if (page == 0)
            {
                if (cursorPosition.X == 0 && cursorPosition.Y == 0)
                {
                    tileset = "thunder_headroid";
                    mapTile = "MapData\\map006.tmx";
                    startPoint = new Point(5, 97);
                    bossID = BossIntroScreen.Boss.ThunderHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 1)
                {
                    tileset = "thunder_headroid";
                    mapTile = "MapData\\map006.tmx";
                    startPoint = new Point(5, 61);
                    bossID = BossIntroScreen.Boss.ThunderHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 2)
                {
                    tileset = "thunder_headroid";
                    mapTile = "MapData\\map006.tmx";
                    startPoint = new Point(90, 6);
                    bossID = BossIntroScreen.Boss.ThunderHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 3)
                {
                    tileset = "garbage_headroid";
                    mapTile = "MapData\\map004.tmx";
                    startPoint = new Point(4, 9);
                    bossID = BossIntroScreen.Boss.GarbageHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 4)
                {
                    tileset = "garbage_headroid";
                    mapTile = "MapData\\map004.tmx";
                    startPoint = new Point(68, 29);
                    bossID = BossIntroScreen.Boss.GarbageHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 5)
                {

                    tileset = "garbage_headroid";
                    mapTile = "MapData\\map004.tmx";
                    startPoint = new Point(81, 62);
                    bossID = BossIntroScreen.Boss.GarbageHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 6)
                {
                    tileset = "flame_headroid";
                    mapTile = "MapData\\map007.tmx";
                    startPoint = new Point(4, 9);
                    bossID = BossIntroScreen.Boss.FlameHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 7)
                {
                    tileset = "flame_headroid";
                    mapTile = "MapData\\map007.tmx";
                    startPoint = new Point(64, 27);
                    bossID = BossIntroScreen.Boss.FlameHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 8)
                {
                    tileset = "flame_headroid";
                    mapTile = "MapData\\map007.tmx";
                    startPoint = new Point(105, 33);
                    bossID = BossIntroScreen.Boss.FlameHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 9)
                {
                    tileset = "dark_headroid";
                    mapTile = "MapData\\map003.tmx";
                    startPoint = new Point(5, 9);
                    bossID = BossIntroScreen.Boss.DarkHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 10)
                {
                    tileset = "dark_headroid";
                    mapTile = "MapData\\map003.tmx";
                    startPoint = new Point(47, 42);
                    bossID = BossIntroScreen.Boss.DarkHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 11)
                {
                    tileset = "dark_headroid";
                    mapTile = "MapData\\map003.tmx";
                    startPoint = new Point(101, 53);
                    bossID = BossIntroScreen.Boss.DarkHeadroid;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 12)
                {
                    tileset = "acid_headroid";
                    mapTile = "MapData\\map002.tmx";
                    startPoint = new Point(5, 9);
                    bossID = BossIntroScreen.Boss.AcidHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 0)
                {
                    tileset = "acid_headroid";
                    mapTile = "MapData\\map002.tmx";
                    startPoint = new Point(37, 52);
                    bossID = BossIntroScreen.Boss.AcidHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 1)
                {
                    tileset = "acid_headroid";
                    mapTile = "MapData\\map002.tmx";
                    startPoint = new Point(142, 77);
                    bossID = BossIntroScreen.Boss.AcidHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 2)
                {
                    tileset = "freeze_headroid";
                    mapTile = "MapData\\map008.tmx";
                    startPoint = new Point(2, 9);
                    bossID = BossIntroScreen.Boss.FreezeHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 3)
                {
                    tileset = "freeze_headroid";
                    mapTile = "MapData\\map008.tmx";
                    startPoint = new Point(60, 28);
                    bossID = BossIntroScreen.Boss.FreezeHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 4)
                {
                    tileset = "freeze_headroid";
                    mapTile = "MapData\\map008.tmx";
                    startPoint = new Point(141, 28);
                    bossID = BossIntroScreen.Boss.FreezeHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 5)
                {
                    tileset = "brick_headroid";
                    mapTile = "MapData\\map005.tmx";
                    startPoint = new Point(5, 97);
                    bossID = BossIntroScreen.Boss.BrickHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 6)
                {
                    tileset = "brick_headroid";
                    mapTile = "MapData\\map005.tmx";
                    startPoint = new Point(61, 47);
                    bossID = BossIntroScreen.Boss.BrickHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 7)
                {
                    tileset = "brick_headroid";
                    mapTile = "MapData\\map005.tmx";
                    startPoint = new Point(73, 92);
                    bossID = BossIntroScreen.Boss.BrickHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 8)
                {
                    tileset = "plasma_headroid";
                    mapTile = "MapData\\map009.tmx";
                    startPoint = new Point(2, 63);
                    bossID = BossIntroScreen.Boss.PlasmaHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 9)
                {
                    tileset = "plasma_headroid";
                    mapTile = "MapData\\map009.tmx";
                    startPoint = new Point(94, 28);
                    bossID = BossIntroScreen.Boss.PlasmaHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 10)
                {
                    tileset = "plasma_headroid";
                    mapTile = "MapData\\map009.tmx";
                    startPoint = new Point(81, 21);
                    bossID = BossIntroScreen.Boss.PlasmaHeadroid;
                }
                else if (cursorPosition.X == 1 && cursorPosition.Y == 11)
                {
                    // The last page 0 entry opens map010 at (5,20); page 1 row 0 continues on the
                    // same map from (204,20).
                    tileset = "leak1";
                    mapTile = "MapData\\map010.tmx";
                    startPoint = new Point(5, 20);
                    bossID = BossIntroScreen.Boss.LEAK1;
                }
            }
            else
            {
                // Page 1 only uses column 0. All three L.E.A.K. maps, map010 to map012, share the
                // leak1 tileset, while the boss id follows the map: LEAK1, LEAK2, then LEAK3.
                if (cursorPosition.X == 0 && cursorPosition.Y == 0)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map010.tmx";
                    startPoint = new Point(204, 20);
                    bossID = BossIntroScreen.Boss.LEAK1;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 1)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map011.tmx";
                    startPoint = new Point(4, 7);
                    bossID = BossIntroScreen.Boss.LEAK2;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 2)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map011.tmx";
                    startPoint = new Point(89, 17);
                    bossID = BossIntroScreen.Boss.LEAK2;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 3)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map012.tmx";
                    startPoint = new Point(5, 5);
                    bossID = BossIntroScreen.Boss.LEAK3;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 4)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map012.tmx";
                    startPoint = new Point(103, 9);
                    bossID = BossIntroScreen.Boss.LEAK3;
                    // Only this entry, labelled RE-FIGHTS, sets MapScreen.EnableRefights. Nothing
                    // in this screen sets it back to false, so it stays set for later selections.
                    MapScreen.EnableRefights = true;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 5)
                {
                    tileset = "leak1";
                    mapTile = "MapData\\map012.tmx";
                    startPoint = new Point(68, 41);
                    bossID = BossIntroScreen.Boss.LEAK3;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 6)
                {
                    // The ending entry skips all the stage setup below: it stops the music and
                    // fades straight to EndingScreen.
                    AudioPlayer.StopMusic();
                    GameManager.Instance.FadeToScreen(new EndingScreen());
                    return;
                }
                else if (cursorPosition.X == 0 && cursorPosition.Y == 7)
                {
                    AudioPlayer.StopMusic();
                    AudioPlayer.PlayMusic("credits", true);
                    GameManager.Instance.FadeToScreen(new CreditsScreen());
                    return;
                }
            }

            // Shared stage setup, all written before the MapScreen is constructed, so anything
            // that reads GameData while building it sees these values. GetWeapons sets the
            // BossDown_ flags for the chosen boss, CurrentStageMaster records that boss, and
            // SetLevelStartPoint gets the same map file that the MapScreen loads. Nine E-tanks,
            // the power chip and Easy difficulty are forced on every debug start.
            GetWeapons(bossID);
            GameManager.Instance.CurrentStageMaster = bossID;
            GameManager.Instance.SetLevelStartPoint(mapTile, startPoint);
            GameManager.Instance.Gamedata.PlayerETanks = 9;
            GameManager.Instance.Gamedata.PlayerHasPowerChip = true;
            GameManager.Instance.Gamedata.Difficulty = GameData.DifficultyMode.Easy;
            // The map file and tileset chosen above are passed together; a map paired with the
            // wrong tileset name would load with other graphics.
            MapScreen screen = new MapScreen(mapTile, tileset);
            GameManager.Instance.FadeToScreen(screen);
        }

        /// <summary>
        /// Does a giveaway of certain boss weapons.<para />
        /// </summary>
        /// <param name="bossID">If the respective boss is NOT defeated, their weapon disappears.</param>
        private void GetWeapons(BossIntroScreen.Boss bossID)
        {
            // All eight flags are first set true, then only the one matching bossID is cleared.
            // For example, ThunderHeadroid leaves seven flags true and BossDown_ThunderHeadroid
            // false. LEAK1, LEAK2 and LEAK3 match no branch, so all eight stay true. Adding a boss
            // needs both a line here and a branch below.
            GameManager.Instance.Gamedata.BossDown_AcidHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_BrickHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_ThunderHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_GarbageHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_FlameHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_DarkHeadroid = true;
            GameManager.Instance.Gamedata.BossDown_FreezeHeadroid = true;

            if (bossID == BossIntroScreen.Boss.AcidHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_AcidHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.BrickHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_BrickHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.ThunderHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_ThunderHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.PlasmaHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.GarbageHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_GarbageHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.FlameHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_FlameHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.FreezeHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_FreezeHeadroid = false;
            }
            else if (bossID == BossIntroScreen.Boss.DarkHeadroid)
            {
                GameManager.Instance.Gamedata.BossDown_DarkHeadroid = false;
            }
        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            // Title drawn in Violet above both pages, unlike the PaleVioletRed entries below.
            spriteBatch.DrawString(GameManager.Instance.GameFont, "SELECT STAGE", new Vector2(50, 4), Color.Violet);

            // Each label for cell (X,Y) sits at (16 + 96X, 20 + 12Y), in the same order as
            // Decide's branches. For example, PLASMA 2 at (112,128) is cell (1,9), since 20 + 12 *
            // 9 = 128. Moving or inserting a label means changing Decide, and the row limits in
            // Update if the count changes.
            if (page == 0)
            {
                spriteBatch.DrawString(GameManager.Instance.GameFont, "THUNDER 1", new Vector2(16, 20), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "THUNDER 2", new Vector2(16, 32), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "THUNDER 3", new Vector2(16, 44), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "GARBAGE 1", new Vector2(16, 56), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "GARBAGE 2", new Vector2(16, 68), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "GARBAGE 3", new Vector2(16, 80), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "FLAME 1", new Vector2(16, 92), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "FLAME 2", new Vector2(16, 104), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "FLAME 3", new Vector2(16, 116), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "DARK 1", new Vector2(16, 128), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "DARK 2", new Vector2(16, 140), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "DARK 3", new Vector2(16, 152), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "ACID 1", new Vector2(16, 164), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "ACID 2", new Vector2(112, 20), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "ACID 3", new Vector2(112, 32), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "FREEZE 1", new Vector2(112, 44), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "FREEZE 2", new Vector2(112, 56), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "FREEZE 3", new Vector2(112, 68), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "BRICK 1", new Vector2(112, 80), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "BRICK 2", new Vector2(112, 92), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "BRICK 3", new Vector2(112, 104), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "PLASMA 1", new Vector2(112, 116), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "PLASMA 2", new Vector2(112, 128), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "PLASMA 3", new Vector2(112, 140), Color.PaleVioletRed);

                spriteBatch.DrawString(GameManager.Instance.GameFont, "L.E.A.K. 1", new Vector2(112, 152), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "NEXT PAGE", new Vector2(112, 164), Color.PaleVioletRed);
            }
            else
            {
                // Page 1 uses only column 0, rows 0..7. PREV. PAGE at row 7 must stay the cell
                // that Update checks for the page switch.
                spriteBatch.DrawString(GameManager.Instance.GameFont, "L.E.A.K. 1 BOSS", new Vector2(16, 20), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "L.E.A.K. 2", new Vector2(16, 32), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "L.E.A.K. 2 BOSS", new Vector2(16, 44), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "L.E.A.K. 3", new Vector2(16, 56), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "RE-FIGHTS", new Vector2(16, 68), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "FINAL BOSS", new Vector2(16, 80), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "ENDING", new Vector2(16, 92), Color.PaleVioletRed);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "PREV. PAGE", new Vector2(16, 104), Color.PaleVioletRed);
            }

            // The cursor goes at (5 + 96X, 19 + 12Y), 11 pixels left of and 1 pixel above its
            // label. For example, (1,12) gives (101,163), beside NEXT PAGE at (112,164). It is
            // drawn after the text so it layers over it.
            sprCursor.Draw(spriteBatch, new Vector2(5 + cursorPosition.X * 96, 19 + cursorPosition.Y * 12), SpriteEffects.None);
        }
    }
}
