/*
 * Runs one level map as a playable screen. It loads the map, finds the screen area that holds a
 * point, spawns the objects placed in that area, and moves them through a small state machine:
 * normal play, scrolling between areas, pause, and step-by-step refills. The active area decides
 * which map solids collide, how each border behaves, and which darkness, storm and rocket-boost
 * values apply. Initialize, SetScreenArea, StartScreenTransition and ScreenTransitionFinished all
 * reload these values from the ScreenArea that Map.GetScreenAreaFromPoint hands out. Game objects
 * call back into the screen through the SolidCollision family, CheckScreenTransition, the acid and
 * darkness state, and the refill and menu methods. The camera is one translation vector that eases
 * toward the player, stays clamped to the area and feeds GetTransformationMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuariNia.GameObjects;
using QuariNia.MapData;
using QuariNia.GameObjects.Items;
using QuariNia.GameObjects.Bosses;
using QuariNia.GuiObjects;

namespace QuariNia.Screens
{
    /// <summary>
    /// Initialize must run after the constructor and before Update or Draw, because it creates the
    /// pause menu, the GUI and the solid lists that those methods read. The player field stays null
    /// until SpawnPlayer runs, and the transition, refill-check and menu methods dereference it
    /// without a check.
    /// </summary>
    public class MapScreen : GameScreenBase
    {
        /// <summary>
        /// Update runs one branch per frame for this value. Only RunningNormally advances the
        /// camera, the game objects, the animated tiles, the acid and the darkness, so every other
        /// state freezes the level while the GUI keeps updating.
        /// </summary>
        public enum GameState
        {
            RunningNormally,
            ScreenTransition,
            PauseMenue,
            HealthRefill,
            WeaponRefill,
        }
        /// <summary>
        /// A set of directions used in screen transition commands.
        /// </summary>
        public enum ScreenTransitionDirection
        {
            Right,
            Left,
            Up,
            Down,
        }
        /// <summary>
        /// StartAcidTimer and UpdateAcid move the acid around a cycle: AcidActive, AcidVanish,
        /// Acidless, AcidReappear, then AcidActive again. DoesAcidDamage is true only in
        /// AcidActive, so the acid does no harm during either fade.
        /// </summary>
        public enum AcidState
        {
            /// <summary>
            /// Acid area is shown and can kill the player.
            /// </summary>
            AcidActive,
            /// <summary>
            /// Acid area is currently fading out.
            /// </summary>
            AcidVanish,
            /// <summary>
            /// Acid areas not shown at all.
            /// </summary>
            Acidless,
            /// <summary>
            /// Acid areas will fade back in soon.
            /// </summary>
            AcidReappear
        }
        /// <summary>
        /// SetDarkness stores the mode, and UpdateDarkness turns it into darknessAlpha on each
        /// frame of normal play. In Controlled mode UpdateDarkness leaves the alpha alone, so only
        /// the DarknessAlpha property setter changes it.
        /// </summary>
        public enum DarknessMode
        {
            /// <summary>
            /// Keeps the current darkness setting.
            /// </summary>
            NoChange,
            /// <summary>
            /// Map will brighten instantly.
            /// </summary>
            Off,
            /// <summary>
            /// Map will stay dark forever.
            /// </summary>
            StayDark,
            /// <summary>
            /// Brightness will switch interval wise.
            /// </summary>
            Interval,
            /// <summary>
            /// Brightness can be controlled by the player.
            /// </summary>
            Controlled,
        }

        /// <summary>
        /// Holds the player and every spawned map object. Changing area clears it through
        /// DeleteAllButPlayer, so the same Player instance survives area changes and scrolling.
        /// </summary>
        private GameObjectManager gameObjectManager;
        /// <summary>
        /// A separate manager for GUI objects. Update calls it in every game state, and DrawGUI
        /// draws it with the scale-only matrix, so the GUI keeps running and stays fixed while the
        /// level is frozen or the camera moves.
        /// </summary>
        private GameObjectManager guiObjectManager;
        private Player player;
        private MapScreenGUI screenGUI;
        private int bossHealth;

        /// <summary>
        /// Starts at 20, and UpdateHealthRefill never raises it above 20. CheckScreenTransition
        /// kills the player in a pit only while this is above 0.
        /// </summary>
        private int playerHealth = 20;
        public int PlayerHealth
        {
            get { return playerHealth; }
            set { playerHealth = value; }
        }
        public Player GetPlayer()
        {
            return player;
        }
        /// <summary>
        /// Starts at 20. This class only stores the value and exposes it through PlayerJetPower for
        /// other objects to read and change.
        /// </summary>
        private int playerJetPower = 20;
        public int PlayerJetPower
        {
            get { return playerJetPower; }
            set { playerJetPower = value; }
        }
        public int BossHealth
        {
            get { return bossHealth; }
            set { bossHealth = value; }
        }
        private Map currentMap;
        /// <summary>
        /// Map solids of the active area plus the strips added by MakeBottomSolidBarrier. Every
        /// SolidCollision overload tests this list after it has tested the solid game objects.
        /// </summary>
        private List<SolidData> currentSolids;
        /// <summary>
        /// Loaded together with the main solids on each area load. Within this class the count of
        /// these lists only sets the HasConveyorBelts and HasFrictionBlocks flags.
        /// </summary>
        private List<SolidData> currentConveyorSolids;
        public Map CurrentMap
        {
            get { return currentMap; }
        }

        /// <summary>
        /// SpawnIDs already spawned in the current run of areas. Initialize and SetScreenArea start
        /// a new list, but StartScreenTransition keeps it. An object with a SpawnID is therefore
        /// not spawned again when the player scrolls back into its area, and it only returns after
        /// an instant area change or a new screen.
        /// </summary>
        List<string> spawnedObjectIDs;

        /// <summary>
        /// Flag to determine if the current screen has solid conveyor areas.
        /// </summary>
        private bool hasConveyorBelts;
        public bool HasConveyorBelts { get { return hasConveyorBelts; } }

        /// <summary>
        /// A flag that is set depending on if arbitrary enemies will spawn when the boss of each stage is defeated.
        /// This should be set true in basic mode, otherwise in advanced mode it should be set false.
        /// </summary>
        public static bool EnableRefights { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for thunder was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Thunder { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for garbage was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Garbage { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for flame was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Flame { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for dark was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Dark { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for acid was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Acid { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for freeze was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Freeze { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for brick was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Brick { get; set; }
        /// <summary>
        /// A flag indicating that the boss refight for plasma was already done.
        /// Reset with ResetRefights().
        /// </summary>
        public static bool RefightDone_Plasma { get; set; }

        /// <summary>
        /// Flag to determine if the current screen has solid friction areas.
        /// </summary>
        private bool hasFrictionBlocks;
        public bool HasFrictionBlocks { get { return hasFrictionBlocks; } }
        private List<SolidData> currentFrictionSolids;
        /// <summary>
        /// The active screen area in map pixels. The camera clamps, the border checks in
        /// CheckScreenTransition, the neighbour probes and the solid and object lookups all use it.
        /// </summary>
        private Rectangle currentScreenArea;
        private Vector2 screenTranslationTarget;//used for camera panning
        /// <summary>
        /// The offset actually used for drawing, equal to the negated top-left corner of the 192 by
        /// 176 view. A translation of (-200, -32) shows the view starting at map pixel (200, 32).
        /// </summary>
        private Vector2 screenTranslation; //used for screen transition
        private GameState gameState;
        /// <summary>
        /// A shared tile animation counter. It advances once for each 0.15 seconds of normal play,
        /// wraps from 99 to 0 and is exposed through CurrentAnimatedTileFrame.
        /// </summary>
        private int currentAnimatedTileFrame;
        private float tileAnimStep;
        /// <summary>
        /// Set by RestartLevelInTime. Update counts it down after the state branch, so the
        /// countdown also runs during pause, refills and transitions.
        /// </summary>
        private bool restartLevel;
        private float restartFadeInTime;
        private string levelMusic;
        public Rectangle CurrentScreenArea { get { return currentScreenArea; } }
        /// <summary>
        /// Points left to add in the current health or weapon refill. refillStep measures the 0.1
        /// second gaps between the single-point ticks.
        /// </summary>
        private int refillValue;
        private float refillStep;
        public int CurrentAnimatedTileFrame { get { return currentAnimatedTileFrame; } }
        /// <summary>
        /// Copied from each loaded screen area. This class only stores it and exposes it through
        /// StormDirection.
        /// </summary>
        private int stormDirection;
        public int StormDirection { get { return stormDirection; } set { stormDirection = value; } }
        private bool rocketBoostDisabled;
        public bool RocketBoostDisabled { get { return rocketBoostDisabled; } set { rocketBoostDisabled = value; } }

        /// <summary>
        /// Start and target values for a running transition: the camera translation and the player
        /// position. UpdateScreenTransition interpolates both pairs with screenTransitionStep,
        /// which goes from 0 to 1.
        /// </summary>
        private Vector2 screenTransitionStartPosition;
        private Vector2 screenTransitionTargetPosition;
        private Vector2 screenTransitionPlayerStartPosition;
        private Vector2 screenTransitionPlayerTargetPosition;
        private float screenTransitionStep;
        /// <summary>
        /// Callback stored by StartScreenTransition. ScreenTransitionFinished clears it and then
        /// runs it once when the scroll ends.
        /// </summary>
        private Action actionOnFinishedScreenTransition;
        /// <summary>
        /// Border behaviour of the active area, copied from the ScreenArea on every load. SetBorder
        /// and EnableLastBossScreen can change these values, and the change lasts until the next
        /// area load.
        /// </summary>
        private ScreenArea.BorderProperty screenAreaBorderDown;
        private ScreenArea.BorderProperty screenAreaBorderUp;
        private ScreenArea.BorderProperty screenAreaBorderRight;
        private ScreenArea.BorderProperty screenAreaBorderLeft;

        /// <summary>
        /// Seconds left before the acid starts to return. UpdateAcid counts it down only in the
        /// Acidless state, and StartAcidTimer sets it to 10.
        /// </summary>
        private float acidReturnTime;
        public float AcidReturnTime { get { return acidReturnTime; } }
        private AcidState acidState;
        public AcidState Acidstate { get { return acidState; } }
        public bool DoesAcidDamage { get { return acidState == AcidState.AcidActive; } }
        /// <summary>
        /// Opacity used to draw the acid, from 0 to 1. UpdateAcid moves it at 2 per second during
        /// the fades.
        /// </summary>
        private float acidAlpha = 1;
        /// <summary>
        /// Opacity of the darkness overlay, from 0 to 1. It starts at 0, with the mode set to Off.
        /// </summary>
        private float darknessAlpha;
        private DarknessMode darknessMode = DarknessMode.Off;
        /// <summary>
        /// Timer for Interval mode. It counts up to darknessInterval seconds, and then
        /// darknessIntervalState flips between darkening (true) and brightening (false).
        /// </summary>
        private float darknessIntervalStep;
        private float darknessInterval;
        private bool darknessIntervalState;

        private MapScreenPauseMenue pauseMenue;

        /// <summary>
        /// Loads the map right away but spawns nothing and picks no area. All area setup, object
        /// spawning and music start happen in Initialize.
        /// </summary>
        public MapScreen(string mapPath, string levelMusic)
        {
            gameObjectManager = new GameObjectManager();
            guiObjectManager = new GameObjectManager();
            this.levelMusic = levelMusic;
            currentMap = new Map(mapPath);
        }
        public GameObjectManager GameObjectManager
        {
            get { return gameObjectManager; }
        }
        public GameObjectManager GUIObjectManager
        {
            get { return guiObjectManager; }
        }

        public override void Initialize()
        {
            pauseMenue = new MapScreenPauseMenue();
            // CurrentLevelStartTile is in tiles, so multiplying by 16 gives map pixels. For
            // example, tile (3, 10) becomes point (48, 160), which selects the starting area and
            // centres the first view.
            Vector2 startTile = GameManager.Instance.CurrentLevelStartTile.ToVector2()*16;
            spawnedObjectIDs = new List<string>();
            ScreenArea screenArea;
            // Unlike SetScreenArea, this does not check screenArea for null. The start tile must
            // lie inside a screen area, or the border reads below throw a NullReferenceException.
            currentScreenArea = currentMap.GetScreenAreaFromPoint(startTile, out screenArea);
            screenAreaBorderDown = screenArea.BorderPropsDown;
            screenAreaBorderUp = screenArea.BorderPropsUp;
            screenAreaBorderRight = screenArea.BorderPropsRight;
            screenAreaBorderLeft = screenArea.BorderPropsLeft;
            SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
            stormDirection = screenArea.StormDirection;
            rocketBoostDisabled = screenArea.RocketBoostDisabled;

            currentSolids = currentMap.GetSolidsFromScreenArea(currentScreenArea);
            // The barrier is built from the freshly loaded list, so it has to follow
            // GetSolidsFromScreenArea. Reloading the solids without calling it again leaves the
            // area without its bottom strips.
            MakeBottomSolidBarrier();
            currentConveyorSolids = currentMap.GetConveyorSolidsFromScreenArea(currentScreenArea);
            hasConveyorBelts = currentConveyorSolids.Count > 0;
            currentFrictionSolids = currentMap.GetFrictionSolidsFromScreenArea(currentScreenArea);
            hasFrictionBlocks = currentFrictionSolids.Count > 0;
            SpawnMapObjects(currentScreenArea);

            screenGUI = new MapScreenGUI();
            guiObjectManager.AddGameObject(screenGUI);

            // MapStart receives the start tile in tile units, not the pixel point computed above.
            MapStart mapStart = new MapStart(GameManager.Instance.CurrentLevelStartTile);
            gameObjectManager.AddGameObject(mapStart);
            // The camera jumps straight to the start point instead of easing in from a translation
            // of (0, 0).
            SetInstantView(startTile);
            AudioPlayer.PlayMusic(levelMusic, true);
            // One zero-time update pass runs over the objects before ScreenLoaded is signalled.
            // SetScreenArea uses the same order after it spawns an area's objects.
            gameObjectManager.Update(0);
            gameObjectManager.ScreenLoaded();
        }
        /// <summary>
        /// Clears all eight static refight flags. Because they are static, the flags outlive any
        /// MapScreen instance, including the new instance built when a level restarts, so only this
        /// method resets them.
        /// </summary>
        public static void ResetRefights()
        {
            MapScreen.RefightDone_Acid = false;
            MapScreen.RefightDone_Brick = false;
            MapScreen.RefightDone_Dark = false;
            MapScreen.RefightDone_Flame = false;
            MapScreen.RefightDone_Garbage = false;
            MapScreen.RefightDone_Plasma = false;
            MapScreen.RefightDone_Thunder = false;
            MapScreen.RefightDone_Freeze = false;
        }
        /// <summary>
        /// Makes all solids on the bottom edge way tall like one block, so the player cannot jump 
        /// outside (up) of the current screen area.
        /// </summary>
        private void MakeBottomSolidBarrier()
        {
            // New strips go into a separate list first, because adding to currentSolids while the
            // foreach enumerates it throws an InvalidOperationException.
            List<SolidData> temp = new List<SolidData>();
            foreach (SolidData data in this.currentSolids)
            {
                // Only solids whose bottom edge lies exactly on the area's bottom edge get a
                // strip. Solids that end higher up are left alone.
                if (data.Area.Bottom == this.currentScreenArea.Bottom)
                {
                    SolidData barrier = new SolidData();
                    // The strip starts at the solid's bottom edge and reaches 5 tiles (80 pixels)
                    // further down, with the same X and width. A floor at X 32, width 64, ending
                    // at Y 176 gains the strip (32, 176, 64, 80).
                    barrier.Area = new Rectangle(data.Area.X, data.Area.Bottom, data.Area.Width, 5 * 16);
                    temp.Add(barrier);
                }
            }
            foreach (SolidData x in temp)
            {
                this.currentSolids.Add(x);
            }
        }
        /// <summary>
        /// Moves at once to the area that contains position, with no scrolling and no change to
        /// gameState. The camera is placed with SetInstantView at the end.
        /// </summary>
        public void SetScreenArea(Vector2 position)
        {
            // Everything but the player is removed first, and the SpawnID list starts empty, so
            // the new area's objects spawn even if they were spawned earlier.
            this.DeleteOldMapObjects();

            spawnedObjectIDs = new List<string>();
            ScreenArea screenArea;
            this.currentScreenArea = currentMap.GetScreenAreaFromPoint(position, out screenArea);
            // Only a found area reloads the borders, area settings, solids and objects. The view
            // is set in either case, using whatever rectangle GetScreenAreaFromPoint returned.
            if (screenArea != null)
            {
                screenAreaBorderDown = screenArea.BorderPropsDown;
                screenAreaBorderUp = screenArea.BorderPropsUp;
                screenAreaBorderRight = screenArea.BorderPropsRight;
                screenAreaBorderLeft = screenArea.BorderPropsLeft;
                SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
                stormDirection = screenArea.StormDirection;
                rocketBoostDisabled = screenArea.RocketBoostDisabled;
                this.currentSolids = currentMap.GetSolidsFromScreenArea(currentScreenArea);
                MakeBottomSolidBarrier();
                this.currentConveyorSolids = currentMap.GetConveyorSolidsFromScreenArea(currentScreenArea);
                hasConveyorBelts = this.currentConveyorSolids.Count > 0;
                this.currentFrictionSolids = currentMap.GetFrictionSolidsFromScreenArea(currentScreenArea);
                hasFrictionBlocks = this.currentFrictionSolids.Count > 0;

                this.SpawnMapObjects(currentScreenArea);
                gameObjectManager.Update(0);
                gameObjectManager.ScreenLoaded();
            }
            this.SetInstantView(position);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Layer order is: under tiles, acid at acidAlpha, the darkness overlay, game objects,
            // then over tiles. The darkness therefore covers the under layer and the acid, but it
            // is drawn beneath the objects and the over layer.
            if (this.currentMap != null)
            {
                currentMap.DrawUnder(spriteBatch);
                this.currentMap.DrawAcid(spriteBatch, acidAlpha);
                DrawDarkness(spriteBatch);
                gameObjectManager.Draw(spriteBatch);
                this.currentMap.DrawOver(spriteBatch);
            }
            else
            {
                // Without a map, only the game objects are drawn.
                gameObjectManager.Draw(spriteBatch);
            }
        }
        /// <summary>
        /// Drawn with the scale-only GUI matrix. The pause menu is drawn after the GUI objects, so
        /// it appears on top of them.
        /// </summary>
        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            guiObjectManager.Draw(spriteBatch);
            if (pauseMenue.IsActive)
            {
                pauseMenue.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Updates all game objects, as well as the screen area itself and the screen GUI.
        /// </summary>
        /// <param name="deltaTime">Game time elapsed in seconds since last update.</param>
        public override void Update(float deltaTime)
        {
            if (this.gameState == GameState.RunningNormally)
            {
                this.UpdateView(deltaTime);
                gameObjectManager.Update(deltaTime);
                UpdateAnimTiles(deltaTime);
                UpdateAcid(deltaTime);
                UpdateDarkness(deltaTime);
            }
            else if (gameState == GameState.ScreenTransition)
            {
                UpdateScreenTransition(deltaTime);
            }
            else if (gameState == GameState.PauseMenue)
            {
                pauseMenue.Update(deltaTime);
            }
            else if (gameState == GameState.WeaponRefill)
            {
                UpdateWeaponRefill(deltaTime);
            }
            else if (gameState == GameState.HealthRefill)
            {
                UpdateHealthRefill(deltaTime);
            }
            // The restart countdown and the GUI update come after the state branch and run in
            // every state. A pending restart therefore still fires while the game is paused,
            // refilling or scrolling.
            if (restartLevel)
            {
                UpdateRestartLevel(deltaTime);
            }
            guiObjectManager.Update(deltaTime);
        }

        /// <summary>
        /// When the countdown reaches 0, a lives count of 0 or more fades to a new MapScreen for
        /// the current level map, and its Initialize places the player at the current start tile,
        /// which may be a checkpoint. A negative count fades to the game over screen instead.
        /// </summary>
        private void UpdateRestartLevel(float deltaTime)
        {
            this.restartFadeInTime -= deltaTime;
            if (this.restartFadeInTime <= 0)
            {
                this.restartLevel = false;
                if (GameManager.Instance.Gamedata.PlayerLives >= 0)
                {
                    GameManager.Instance.FadeToScreen(new MapScreen(GameManager.Instance.CurrentLevelMap, this.levelMusic));
                }
                else
                {
                    GameManager.Instance.FadeToScreen(new GameOverScreen(GameManager.Instance.CurrentStageMaster, false));
                }
            }
        }
        /// <summary>
        /// Unlike the object Update pass, LateUpdate runs in every game state, including pause and
        /// transitions.
        /// </summary>
        public override void LateUpdate(float deltaTime)
        {
            gameObjectManager.LateUpdate(deltaTime);
        }
        private void UpdateAnimTiles(float deltaTime)
        {
            this.tileAnimStep += deltaTime;
            // Resetting to 0 drops any time beyond 0.15 seconds, so a long frame still advances at
            // most one animation frame.
            if (this.tileAnimStep >= 0.15f)
            {
                this.tileAnimStep = 0;
                this.currentAnimatedTileFrame++;
                // Frame indexes stay between 0 and 99.
                if (this.currentAnimatedTileFrame >= 100)
                    this.currentAnimatedTileFrame = 0;
            }
        }

        /// <summary>
        /// Sets the drawing of the boss lifebar on the left GUI with the
        /// Sprite at the supplied coordinates in the boss GUI spritesheet.
        /// </summary>
        public void SetBossBar(Point sheetPosition)
        {
            // screenGUI is null until Initialize runs, so before that the call is skipped without
            // error.
            if (screenGUI != null)
            {
                screenGUI.SetBossBar(sheetPosition);
            }
            
        }
        /// <summary>
        /// Hides the boss lifebar.
        /// </summary>
        public void HideBossBar()
        {
            if (screenGUI != null)
            {
                screenGUI.HideBossBar();
            }
        }
        /// <summary>
        /// Switches to HealthRefill, which freezes the level while UpdateHealthRefill adds up to
        /// amount points one at a time. Calling again replaces any remaining amount.
        /// </summary>
        public void HealthRefill(int amount)
        {
            this.refillStep = 1; //set value to only load after a minimum time has passed
            this.refillValue = amount;
            this.gameState = GameState.HealthRefill;
        }
        /// <summary>
        /// Same as HealthRefill, but UpdateWeaponRefill adds the energy to the weapon equipped at
        /// each tick.
        /// </summary>
        public void WeaponRefill(int amount)
        {
            this.refillStep = 1; //set value to only load after a minimum time has passed
            this.refillValue = amount;
            this.gameState = GameState.WeaponRefill;
        }
        /// <summary>
        /// True when the equipped weapon is one of the eight listed special weapons and its stored
        /// energy is below the cap of 20. Any other equipped weapon gives false. The player must
        /// already be spawned.
        /// </summary>
        public bool CanRestoreWeaponEnergy()
        {
            switch (player.EquippedWeapon)
            {
                case Player.Weapon.GarbageSpinner:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Garbage < 20)
                        return true;
                    break;
                case Player.Weapon.AcidSplash:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Acid < 20)
                        return true;
                    break;
                case Player.Weapon.DarkPiercer:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Dark < 20)
                        return true;
                    break;
                case Player.Weapon.BrickOrbit:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Brick < 20)
                        return true;
                    break;
                case Player.Weapon.FreezeBullet:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Freeze < 20)
                        return true;
                    break;
                case Player.Weapon.ThunderBolt:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Thunder < 20)
                        return true;
                    break;
                case Player.Weapon.FlameBurner:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Flame < 20)
                        return true;
                    break;
                case Player.Weapon.PlasmaCannon:
                    if (GameManager.Instance.Gamedata.PlayerWeapon_Plasma < 20)
                        return true;
                    break;
            }
            return false;
        }
        /// <summary>
        /// Because HealthRefill sets refillStep to 1, the first call already passes the 0.1
        /// threshold, and after that one point follows each 0.1 seconds. With health 17 and amount
        /// 10, health goes to 18, 19 and 20 and stops at the cap after three ticks. With health 5
        /// and amount 4, it stops at 9 when the amount runs out.
        /// </summary>
        private void UpdateHealthRefill(float deltaTime)
        {
            this.refillStep += deltaTime;
            if (refillStep >= 0.1f)
            {
                // Resetting to 0 drops the time beyond 0.1 seconds, so a long frame still adds
                // only one point.
                this.refillStep = 0; //set value to only load after a minimum time has passed
                this.playerHealth++;
                this.refillValue--;
                AudioPlayer.PlaySound("health");
                if (this.playerHealth >= 20)
                {
                    this.playerHealth = 20;
                    gameState = GameState.RunningNormally;
                }
                if (this.refillValue <= 0)
                {
                    this.gameState = GameState.RunningNormally;
                }
            }
        }
        /// <summary>
        /// Each tick uses one refill point and plays the sound whether or not the equipped weapon
        /// appears in the switch. For an unlisted weapon the method only counts refillValue down
        /// until it reaches 0 and the state returns to RunningNormally.
        /// </summary>
        private void UpdateWeaponRefill(float deltaTime)
        {
            this.refillStep += deltaTime;
            if (refillStep >= 0.1f)
            {
                this.refillStep = 0; //set value to only load after a minimum time has passed
                this.refillValue--;
                AudioPlayer.PlaySound("health");
                // Each special weapon has its own counter in GameManager's Gamedata, capped at 20.
                // For example, Acid at 15 with amount 10 reaches 20 after five ticks and ends the
                // refill with five points unused.
                switch (player.EquippedWeapon)
                {
                    case Player.Weapon.AcidSplash:
                        GameManager.Instance.Gamedata.PlayerWeapon_Acid++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Acid >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Acid = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.BrickOrbit:
                        GameManager.Instance.Gamedata.PlayerWeapon_Brick++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Brick >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Brick = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.DarkPiercer:
                        GameManager.Instance.Gamedata.PlayerWeapon_Dark++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Dark >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Dark = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.FlameBurner:
                        GameManager.Instance.Gamedata.PlayerWeapon_Flame++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Flame >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Flame = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.FreezeBullet:
                        GameManager.Instance.Gamedata.PlayerWeapon_Freeze++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Freeze >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Freeze = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.GarbageSpinner:
                        GameManager.Instance.Gamedata.PlayerWeapon_Garbage++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Garbage >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Garbage = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.PlasmaCannon:
                        GameManager.Instance.Gamedata.PlayerWeapon_Plasma++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Plasma >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Plasma = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                    case Player.Weapon.ThunderBolt:
                        GameManager.Instance.Gamedata.PlayerWeapon_Thunder++;
                        if (GameManager.Instance.Gamedata.PlayerWeapon_Thunder >= 20)
                        {
                            GameManager.Instance.Gamedata.PlayerWeapon_Thunder = 20;
                            this.gameState = GameState.RunningNormally;
                        }
                        break;
                }
                if (this.refillValue <= 0)
                {
                    this.gameState = GameState.RunningNormally;
                }
            }
        }
        /// <summary>
        /// Counts enemies in the object manager. After an area change that manager holds only the
        /// current area's objects and the player.
        /// </summary>
        public bool EnemiesInRoom()
        {
            return gameObjectManager.GetEnemiesCount() > 0;
        }
        /// <summary>
        /// Turns the right border into a transition. The next area load overwrites it with the
        /// area's own value.
        /// </summary>
        public void EnableLastBossScreen()
        {
            screenAreaBorderRight = ScreenArea.BorderProperty.Transition;
        }
        /// <summary>
        /// Starts or replaces the countdown that UpdateRestartLevel reads on each Update.
        /// </summary>
        public void RestartLevelInTime(float time)
        {
            this.restartFadeInTime = time;
            this.restartLevel = true;
        }
        private void UpdateScreenTransition(float deltaTime)
        {
            // The scroll advances by game time, so a transition lasts one second as the step goes
            // from 0 to 1.
            this.screenTransitionStep += deltaTime;
            // On the last frame, ScreenTransitionFinished runs before the interpolation below. The
            // interpolation then writes the final positions with step 1, or with step 0 of a new
            // transition if the callback started one.
            if (this.screenTransitionStep >= 1)
            {
                this.screenTransitionStep = 1;
                this.ScreenTransitionFinished();
            }
            // deltaTmp ends up as the distance the player moved this frame, so objects that mimic
            // the transition can be shifted by the same amount.
            Vector2 deltaTmp = this.player.Position;
            this.player.Position = Vector2.Lerp(screenTransitionPlayerStartPosition, screenTransitionPlayerTargetPosition, screenTransitionStep);
            deltaTmp = this.player.Position - deltaTmp;
            this.screenTranslation = Vector2.Lerp(screenTransitionStartPosition, screenTransitionTargetPosition, screenTransitionStep);
            //Move platforms etc
            foreach (GameObjectBase g in this.gameObjectManager.GameObjects)
            {
                // Only flagged objects move with the player. Other objects keep their map position
                // while the camera scrolls past them.
                if (g.MimicScreenTransitionMovement)
                {
                    g.Position = g.Position + deltaTmp;
                }
            }
        }
        /// <summary>
        /// Starts the scrolling between two neighbour screen areas. If no other screen area follows in the given direction,
        /// then it does nothing.
        /// </summary>
        /// <param name="direction">Right, Left, Up or Down.</param>
        public void StartScreenTransition(ScreenTransitionDirection direction, float extraDistance = 0, Action actionOnFinished = null)
        {
            if (direction == ScreenTransitionDirection.Right)
            {
                ScreenArea screenArea;
                // The neighbour is found by probing 16 pixels past the right edge at the height of
                // the player's hitbox centre. If no area is there, nothing changes, and the
                // callback passed in is not stored.
                Rectangle newArea = currentMap.GetScreenAreaFromPoint(new Vector2(currentScreenArea.Right + 16, player.MovedHitBox.Center.Y), out screenArea);
                if (screenArea != null)
                {
                    this.actionOnFinishedScreenTransition = actionOnFinished;
                    // Old objects are removed and the new area's objects spawn before the scroll
                    // starts, so they are visible during it. The solids switch only when the
                    // scroll ends, in ScreenTransitionFinished.
                    this.DeleteOldMapObjects();
                    this.currentScreenArea = newArea;
                    SpawnMapObjects(currentScreenArea);
                    screenTransitionStartPosition = screenTranslation;
                    // The target puts the camera's left edge on the new area's left edge, so an
                    // area at X 384 gives translation X -384. Y is kept, so only the horizontal
                    // axis scrolls.
                    screenTransitionTargetPosition = new Vector2(-currentScreenArea.X, screenTranslation.Y);
                    screenTransitionPlayerStartPosition = new Vector2(player.Position.X, player.Position.Y);
                    // Over the one-second scroll the player is carried 20 pixels plus
                    // extraDistance into the new area.
                    screenTransitionPlayerTargetPosition = new Vector2(player.Position.X + 20 + extraDistance, player.Position.Y);
                    screenTransitionStep = 0;
                    gameState = GameState.ScreenTransition;
                    screenAreaBorderDown = screenArea.BorderPropsDown;
                    screenAreaBorderUp = screenArea.BorderPropsUp;
                    screenAreaBorderRight = screenArea.BorderPropsRight;
                    screenAreaBorderLeft = screenArea.BorderPropsLeft;
                    this.SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
                    stormDirection = screenArea.StormDirection;
                    rocketBoostDisabled = screenArea.RocketBoostDisabled;
                    // Entering an area flagged SetCheckPoint makes its CheckPointTile the level
                    // start point, which the new MapScreen built by UpdateRestartLevel then uses.
                    if (screenArea.SetCheckPoint)
                    {
                        GameManager.Instance.SetLevelStartPoint(GameManager.Instance.CurrentLevelMap, screenArea.CheckPointTile);
                    }
                    player.Invisible = false;
                }
            }
            else if (direction == ScreenTransitionDirection.Left)
            {
                ScreenArea screenArea;
                // Probes 16 pixels left of the current area's left edge.
                Rectangle newArea = currentMap.GetScreenAreaFromPoint(new Vector2(currentScreenArea.X - 16, player.MovedHitBox.Center.Y), out screenArea);
                if (screenArea != null)
                {
                    this.actionOnFinishedScreenTransition = actionOnFinished;
                    this.DeleteOldMapObjects();
                    this.currentScreenArea = newArea;
                    SpawnMapObjects(currentScreenArea);
                    screenTransitionStartPosition = screenTranslation;
                    // The camera's right edge lands on the new area's right edge. A Right of 384
                    // gives -384 + 192 = -192, a view that starts at X 192.
                    screenTransitionTargetPosition = new Vector2(-currentScreenArea.Right + 192, screenTranslation.Y);
                    screenTransitionPlayerStartPosition = new Vector2(player.Position.X, player.Position.Y);
                    screenTransitionPlayerTargetPosition = new Vector2(player.Position.X - 20 - extraDistance, player.Position.Y);
                    screenTransitionStep = 0;
                    gameState = GameState.ScreenTransition;
                    screenAreaBorderDown = screenArea.BorderPropsDown;
                    screenAreaBorderUp = screenArea.BorderPropsUp;
                    screenAreaBorderRight = screenArea.BorderPropsRight;
                    screenAreaBorderLeft = screenArea.BorderPropsLeft;
                    this.SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
                    stormDirection = screenArea.StormDirection;
                    rocketBoostDisabled = screenArea.RocketBoostDisabled;
                    if (screenArea.SetCheckPoint)
                    {
                        GameManager.Instance.SetLevelStartPoint(GameManager.Instance.CurrentLevelMap, screenArea.CheckPointTile);
                    }
                    player.Invisible = false;
                }
            }
            else if (direction == ScreenTransitionDirection.Down)
            {
                ScreenArea screenArea;
                // Probes 16 pixels below the current bottom, at the X of the player's hitbox
                // centre.
                Rectangle newArea = currentMap.GetScreenAreaFromPoint(new Vector2(player.MovedHitBox.Center.X, currentScreenArea.Bottom + 16), out screenArea);
                if (screenArea != null)
                {
                    this.actionOnFinishedScreenTransition = actionOnFinished;
                    this.DeleteOldMapObjects();
                    this.currentScreenArea = newArea;
                    SpawnMapObjects(currentScreenArea);
                    screenTransitionStartPosition = screenTranslation;
                    // The camera's top edge lands on the new area's top edge, and X is kept.
                    screenTransitionTargetPosition = new Vector2(screenTranslation.X, -currentScreenArea.Y);
                    screenTransitionPlayerStartPosition = new Vector2(player.Position.X, player.Position.Y);
                    screenTransitionPlayerTargetPosition = new Vector2(player.Position.X, player.Position.Y + 20 + extraDistance);
                    screenTransitionStep = 0;
                    gameState = GameState.ScreenTransition;
                    screenAreaBorderDown = screenArea.BorderPropsDown;
                    screenAreaBorderUp = screenArea.BorderPropsUp;
                    screenAreaBorderRight = screenArea.BorderPropsRight;
                    screenAreaBorderLeft = screenArea.BorderPropsLeft;
                    this.SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
                    stormDirection = screenArea.StormDirection;
                    rocketBoostDisabled = screenArea.RocketBoostDisabled;
                    if (screenArea.SetCheckPoint)
                    {
                        GameManager.Instance.SetLevelStartPoint(GameManager.Instance.CurrentLevelMap, screenArea.CheckPointTile);
                    }
                    player.Invisible = false;
                }
            }
            else if (direction == ScreenTransitionDirection.Up)
            {
                ScreenArea screenArea;
                // Probes 16 pixels above the current top edge.
                Rectangle newArea = currentMap.GetScreenAreaFromPoint(new Vector2(player.MovedHitBox.Center.X, currentScreenArea.Y - 16), out screenArea);
                if (screenArea != null)
                {
                    this.actionOnFinishedScreenTransition = actionOnFinished;
                    this.DeleteOldMapObjects();
                    this.currentScreenArea = newArea;
                    SpawnMapObjects(currentScreenArea);
                    screenTransitionStartPosition = screenTranslation;
                    // The camera's bottom edge lands on the new area's bottom edge. A Bottom of
                    // 176 gives translation Y 0, and one of 352 gives -176.
                    screenTransitionTargetPosition = new Vector2(screenTranslation.X, -currentScreenArea.Bottom + 176);
                    screenTransitionPlayerStartPosition = new Vector2(player.Position.X, player.Position.Y);
                    screenTransitionPlayerTargetPosition = new Vector2(player.Position.X, player.Position.Y - 20 - extraDistance);
                    screenTransitionStep = 0;
                    gameState = GameState.ScreenTransition;
                    screenAreaBorderDown = screenArea.BorderPropsDown;
                    screenAreaBorderUp = screenArea.BorderPropsUp;
                    screenAreaBorderRight = screenArea.BorderPropsRight;
                    screenAreaBorderLeft = screenArea.BorderPropsLeft;
                    this.SetDarkness(screenArea.DarknessMode, screenArea.DarknessInterval);
                    stormDirection = screenArea.StormDirection;
                    rocketBoostDisabled = screenArea.RocketBoostDisabled;
                    if (screenArea.SetCheckPoint)
                    {
                        GameManager.Instance.SetLevelStartPoint(GameManager.Instance.CurrentLevelMap, screenArea.CheckPointTile);
                    }
                    player.Invisible = false;
                }
            }
        }
        /// <summary>
        /// Checks if the player crosses one of the screen borders
        /// and if the border is set to allow transition in this direction.
        /// </summary>
        public void CheckScreenTransition()
        {
            // Edges are tested in the order right, left, up, down, and each call handles only the
            // first edge that matches. The right test adds 16 to X, so an area with Right 384
            // triggers once X reaches 368.
            if (player.Position.X + 16 >= currentScreenArea.Right)
            {
                if (this.screenAreaBorderRight == ScreenArea.BorderProperty.Transition)
                {
                    StartScreenTransition(ScreenTransitionDirection.Right);
                }
                else if (this.screenAreaBorderRight == ScreenArea.BorderProperty.Blocking)
                {
                    // Blocking pins X 16 pixels inside the right edge. Border values without a
                    // branch here leave the position unchanged.
                    player.X = currentScreenArea.Right - 16;
                }
            }
            else if (player.Position.X <= currentScreenArea.X)
            {
                if (this.screenAreaBorderLeft == ScreenArea.BorderProperty.Transition)
                {
                    StartScreenTransition(ScreenTransitionDirection.Left);
                }
                else if (this.screenAreaBorderLeft == ScreenArea.BorderProperty.Blocking)
                {
                    player.X = currentScreenArea.X;
                }
            }
            else if (player.Position.Y <= currentScreenArea.Y)
            {
                if (this.screenAreaBorderUp == ScreenArea.BorderProperty.Transition)
                {
                    StartScreenTransition(ScreenTransitionDirection.Up);
                }
                else if (this.screenAreaBorderUp == ScreenArea.BorderProperty.Blocking)
                {
                    player.Y = currentScreenArea.Y;
                }
                else if (this.screenAreaBorderUp == ScreenArea.BorderProperty.TransitionOnlyLadder)
                {
                    if (this.player.GetState() != Player.State.ControllableLadder)
                        player.Y = currentScreenArea.Y;
                    else
                        StartScreenTransition(ScreenTransitionDirection.Up);
                }
            }
            else if (player.Position.Y + 20 >= currentScreenArea.Bottom)
            {
                if (this.screenAreaBorderDown == ScreenArea.BorderProperty.Transition)
                {
                    StartScreenTransition(ScreenTransitionDirection.Down);
                }
                else if (this.screenAreaBorderDown == ScreenArea.BorderProperty.Blocking)
                {
                    player.Y = currentScreenArea.Bottom - 20;
                }
            }
            // This runs outside the edge chain. Falling more than 32 pixels below the area bottom
            // through a Death border calls InstantDeath, and the playerHealth > 0 test keeps it
            // from firing while health is 0 or less.
            if (player.Y > currentScreenArea.Bottom + 32 && this.screenAreaBorderDown == ScreenArea.BorderProperty.Death && this.playerHealth > 0)
            {
                player.InstantDeath();
            }
        }
        /// <summary>
        /// Completes the scroll by loading the new area's solids and rebuilding the barrier. It
        /// then resumes normal play and signals ScreenLoaded to the objects spawned when the scroll
        /// began.
        /// </summary>
        private void ScreenTransitionFinished()
        {
            this.currentSolids = currentMap.GetSolidsFromScreenArea(currentScreenArea);
            MakeBottomSolidBarrier();
            this.currentConveyorSolids = currentMap.GetConveyorSolidsFromScreenArea(currentScreenArea);
            hasConveyorBelts = this.currentConveyorSolids.Count > 0;
            this.currentFrictionSolids = currentMap.GetFrictionSolidsFromScreenArea(currentScreenArea);
            hasFrictionBlocks = this.currentFrictionSolids.Count > 0;
            gameState = GameState.RunningNormally;
            gameObjectManager.ScreenLoaded();
            if (this.actionOnFinishedScreenTransition != null)
            {
                // The callback is cleared before it runs, so it fires only once. A transition
                // started from inside it stores its own callback, which is kept.
                Action finishedAction = this.actionOnFinishedScreenTransition;
                this.actionOnFinishedScreenTransition = null;
                finishedAction.Invoke();
            }
        }
        /// <summary>
        /// Overrides one border of the active area. The override lasts until the next area load
        /// copies the ScreenArea values again.
        /// </summary>
        public void SetBorder(ScreenTransitionDirection direction, ScreenArea.BorderProperty border)
        {
            if (direction == ScreenTransitionDirection.Down)
            {
                this.screenAreaBorderDown = border;
            }
            else if (direction == ScreenTransitionDirection.Up)
            {
                this.screenAreaBorderUp = border;
            }
            else if (direction == ScreenTransitionDirection.Right)
            {
                this.screenAreaBorderRight = border;
            }
            else if (direction == ScreenTransitionDirection.Left)
            {
                this.screenAreaBorderLeft = border;
            }
        }
        
        /// <summary>
        /// Scrolls the camera towards the player or the edge of the current screen area
        /// if the player is not directly in view.
        /// </summary>
        private void UpdateView(float deltaTime)
        {
            // Does nothing before SpawnPlayer has run.
            if (player != null)
            {
                float extraX = 0;
                // With DynamicCamera on, the view shifts 24 pixels right of the player when
                // FlipMode is None, and 24 pixels left otherwise.
                if (GameManager.Instance.GameSettings.DynamicCamera && gameState != GameState.ScreenTransition)
                {
                    if (player.FlipMode == SpriteEffects.None) //flipped model
                        extraX = -24;
                    else
                        extraX = 24;
                }
                // 96 and 88 are half of the 192 by 176 view, so before clamping the player sits in
                // the centre of the view.
                screenTranslationTarget = new Vector2(
                    -player.Position.X + 96f + extraX, 
                    -player.Position.Y + 88f);

                // The clamps keep the view inside the area. For an area from X 0 to 384, player X
                // 300 gives a target of -204, which is raised to -192, so the view stops at the
                // area's right edge.
                if (screenTranslationTarget.X > -currentScreenArea.X)
                    screenTranslationTarget.X = -currentScreenArea.X;
                if (screenTranslationTarget.X < -currentScreenArea.Right + 192)
                    screenTranslationTarget.X = -currentScreenArea.Right + 192;
                if (screenTranslationTarget.Y > -currentScreenArea.Y)
                    screenTranslationTarget.Y = -currentScreenArea.Y;
                if (screenTranslationTarget.Y < -currentScreenArea.Bottom + 176)
                    screenTranslationTarget.Y = -currentScreenArea.Bottom + 176;
                

                // SmoothStep with a fixed amount of 0.16 closes about 6.9% (3·0.16² − 2·0.16³) of
                // the remaining gap on each call. deltaTime plays no part, so the easing depends
                // on the number of calls, not on elapsed time.
                screenTranslation = Vector2.SmoothStep(
                    this.screenTranslation, 
                    this.screenTranslationTarget,
                    0.16f);
            }
        }
        /// <summary>
        /// Sets the screen to a specific position instantly without panning over,
        /// as if the player was at that position.
        /// </summary>
        public void SetInstantView(Vector2 position)
        {
            // Uses the same centring and clamps as UpdateView, without the dynamic offset, and
            // then copies the target straight into screenTranslation so there is no easing.
            screenTranslationTarget = new Vector2(
                -position.X + 96f,
                -position.Y + 88f);

            if (screenTranslationTarget.X > -currentScreenArea.X)
                screenTranslationTarget.X = -currentScreenArea.X;
            if (screenTranslationTarget.X < -currentScreenArea.Right + 192)
                screenTranslationTarget.X = -currentScreenArea.Right + 192;
            if (screenTranslationTarget.Y > -currentScreenArea.Y)
                screenTranslationTarget.Y = -currentScreenArea.Y;
            if (screenTranslationTarget.Y < -currentScreenArea.Bottom + 176)
                screenTranslationTarget.Y = -currentScreenArea.Bottom + 176;

            screenTranslation = screenTranslationTarget;
        }
        public Rectangle CurrentViewRectangle
        {
            get
            {
                // The view is always 192 by 176 pixels, placed at the negated translation
                // truncated to int.
                return new Rectangle(
                    (int)(-screenTranslation.X),
                    (int)(-screenTranslation.Y),
                    192, 176);
            }
        }
        /// <summary>
        /// Returns a rectangle of the current view on the screen. 
        /// Extension can be used to return a bigger rectangle in each direction in pixels.
        /// </summary>
        /// <param name="extension">Pixel value for each side to return a bigger rectangle.</param>
        public Rectangle GetCurrentViewRectangle(int extension = 0)
        {
            // For example, extension 8 turns a view at (200, 32) into a rectangle at (192, 24)
            // with size 208 by 192.
            Rectangle current = CurrentViewRectangle;
            current.X -= extension;
            current.Y -= extension;
            int extension2 = extension * 2;
            current.Width += extension2;
            current.Height += extension2;
            return current;
        }
        public override Matrix GetTransformationMatrix()
        {
            // XNA multiplies row vectors, so the translation is applied before the scale. The
            // camera therefore moves in unscaled map pixels, and the result is then scaled to the
            // window.
            Matrix screenTranslationMatrix =
                Matrix.CreateTranslation(screenTranslation.X, screenTranslation.Y, 0);

            return screenTranslationMatrix * Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }
        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }
        /// <summary>
        /// Point test. Solid game objects other than ignoreObject are checked first, then map
        /// solids, and the method returns at the first hit.
        /// </summary>
        public bool SolidCollision(Vector2 position, GameObjectBase ignoreObject = null)
        {
            Rectangle otherHitbox;
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject)
                {
                    otherHitbox = o.MovedHitBox;
                    if (otherHitbox.Contains(position))
                        return true;
                }
            }
            foreach (SolidData o in currentSolids)
            {
                otherHitbox = o.Area;
                if (otherHitbox.Contains(position))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Rectangle overlap test with the same order and the same early return as the point
        /// version.
        /// </summary>
        public bool SolidCollision(Rectangle checkRect, GameObjectBase ignoreObject = null)
        {
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && checkRect.Intersects(o.MovedHitBox))
                    return true;
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Skips solid objects whose type is type or derives from it. Map solids are always tested.
        /// </summary>
        public bool SolidCollision_IgnoreType(Rectangle checkRect, Type type, GameObjectBase ignoreObject = null)
        {
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && !o.GetType().Equals(type) && !o.GetType().IsSubclassOf(type) && checkRect.Intersects(o.MovedHitBox))
                    return true;
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Collects every hit instead of stopping at the first. HitRectangles and HitGameObjects
        /// get one entry per hit, with null standing for a map solid, so their indexes match.
        /// HitSolidData lists only the map solids. When nothing overlaps, cr stays a fresh result
        /// with WasCollision never set.
        /// </summary>
        public bool SolidCollision(Rectangle checkRect, out CollisionResult cr, GameObjectBase ignoreObject = null)
        {
            bool retVal = false;
            cr = new CollisionResult();
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && checkRect.Intersects(o.MovedHitBox))
                {
                    cr.WasCollision = true;
                    cr.HitRectangles.Add(o.MovedHitBox);
                    cr.HitGameObjects.Add(o);
                    retVal = true;
                }
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                {
                    cr.WasCollision = true;
                    cr.HitSolidData.Add(o);
                    cr.HitRectangles.Add(o.Area);
                    cr.HitGameObjects.Add(null);
                    retVal = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Combines the type filter with the full collection of hits and the same index pairing
        /// between lists.
        /// </summary>
        public bool SolidCollision_IgnoreType(Rectangle checkRect, out CollisionResult cr, Type type, GameObjectBase ignoreObject = null)
        {
            bool retVal = false;
            cr = new CollisionResult();
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && !o.GetType().Equals(type) && !o.GetType().IsSubclassOf(type) && checkRect.Intersects(o.MovedHitBox))
                {
                    cr.WasCollision = true;
                    cr.HitRectangles.Add(o.MovedHitBox);
                    cr.HitGameObjects.Add(o);
                    retVal = true;
                }
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                {
                    cr.WasCollision = true;
                    cr.HitSolidData.Add(o);
                    cr.HitRectangles.Add(o.Area);
                    cr.HitGameObjects.Add(null);
                    retVal = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Builds the same collection as the out overload but returns the result directly, without
        /// a bool.
        /// </summary>
        public CollisionResult SolidCollision_Result(Rectangle checkRect, GameObjectBase ignoreObject = null)
        {
            CollisionResult retVal = new CollisionResult();
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && checkRect.Intersects(o.MovedHitBox))
                {
                    retVal.WasCollision = true;
                    retVal.HitRectangles.Add(o.MovedHitBox);
                    retVal.HitGameObjects.Add(o);
                }
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                {
                    retVal.WasCollision = true;
                    retVal.HitSolidData.Add(o);
                    retVal.HitRectangles.Add(o.Area);
                    retVal.HitGameObjects.Add(null);
                }
            }
            return retVal;
        }
        /// <summary>
        /// The type-filtered version of SolidCollision_Result, with the same list layout.
        /// </summary>
        public CollisionResult SolidCollision_IgnoreType_Result(Rectangle checkRect, Type type, GameObjectBase ignoreObject = null)
        {
            CollisionResult retVal = new CollisionResult();
            foreach (GameObjectBase o in gameObjectManager.GameObjects)
            {
                if (o.IsSolid && o != ignoreObject && !o.GetType().Equals(type) && !o.GetType().IsSubclassOf(type) && checkRect.Intersects(o.MovedHitBox))
                {
                    retVal.WasCollision = true;
                    retVal.HitRectangles.Add(o.MovedHitBox);
                    retVal.HitGameObjects.Add(o);
                }
            }
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                {
                    retVal.WasCollision = true;
                    retVal.HitSolidData.Add(o);
                    retVal.HitRectangles.Add(o.Area);
                    retVal.HitGameObjects.Add(null);
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns the ConveyorValue of the first entry in currentSolids that overlaps checkRect,
        /// in list order, or 0 when none does.
        /// </summary>
        public float GetConveyorSolidValue(Rectangle checkRect)
        {
            foreach (SolidData o in currentSolids)
            {
                if (checkRect.Intersects(o.Area))
                    return o.ConveyorValue;
            }
            return 0;
        }

        /// <summary>
        /// Creates a new Player on each call and adds it to the object manager. The player field
        /// stays null until this runs.
        /// </summary>
        public void SpawnPlayer(Vector2 position)
        {
            player = new Player(position);
            this.gameObjectManager.AddGameObject(player);
        }
        private void SpawnMapObjects(Rectangle screenArea)
        {
            // Spawns every map object the map returns for this rectangle, in the order they are
            // returned.
            foreach (MapObject mapObject in this.currentMap.GetAreaMapObjects(screenArea))
            {
                SpawnMapObject(mapObject);
            }
        }
        private void SpawnMapObject(MapObject mo)
        {
            //check if we need to (and can) spawn this object
            if (mo.GetProperty("SpawnID") != string.Empty) //some objects can have unique IDs to spawn only once
            {
                // The ID is recorded before the type checks, so it counts as spawned even if a
                // later check creates nothing, such as an item that was already collected.
                string ID = mo.GetProperty("SpawnID");
                if (spawnedObjectIDs.Contains(ID))
                {
                    return;
                }
                else
                {
                    spawnedObjectIDs.Add(ID);
                }
            }
            // ObjectType is compared by ordinal string equality, so an unlisted type, or one
            // written with different case, spawns nothing.
            if (mo.ObjectType.Equals("EnemySpawner"))
            {
                string enemyType = mo.GetProperty("Enemy");
                // Enum.Parse throws for a missing or unknown SpawnMode, so every spawner must
                // define one.
                EnemySpawner.SpawnMode spawnMode = (EnemySpawner.SpawnMode)Enum.Parse(typeof(EnemySpawner.SpawnMode), mo.GetProperty("SpawnMode"));
                float spawnDelay = 1;
                int spawnDistance = 0; //only used in PlayerHorizontalDistance mode
                GameData.DifficultyMode difficulty = GameData.DifficultyMode.Easy;
                // The delay is read only in Interval and PlayerHorizontalDistance modes, and it
                // stays 1 in other modes. Invariant culture parses "0.5" the same way on every
                // system locale.
                if (spawnMode == EnemySpawner.SpawnMode.Interval || spawnMode == EnemySpawner.SpawnMode.PlayerHorizontalDistance)
                {
                    spawnDelay = Convert.ToSingle(mo.GetProperty("Interval"), CultureInfo.InvariantCulture);
                }
                if (spawnMode == EnemySpawner.SpawnMode.PlayerHorizontalDistance)
                {
                    spawnDistance = Convert.ToInt32(mo.GetProperty("Distance"));
                }
                // Difficulty falls back to Easy when the property is absent.
                if (mo.Properties.ContainsKey("Difficulty"))
                {
                    difficulty = (GameData.DifficultyMode)Enum.Parse(typeof(GameData.DifficultyMode), mo.GetProperty("Difficulty"));
                }
                EnemySpawner newEnemySpawner = new EnemySpawner(mo.Position, enemyType, spawnMode,
                    mo.Size.X, mo.Size.Y, mo.Properties, spawnDelay, spawnDistance, difficulty);
                newEnemySpawner.Name = mo.Name;
                gameObjectManager.AddGameObject(newEnemySpawner);
            }
            else if (mo.ObjectType.Equals("Elevator"))
            {
                // EndTile is a tile count turned into pixels, so 6 becomes 96. The width in tiles
                // uses integer division, so a 40-pixel area gives 2 tiles.
                float elevPath = Convert.ToSingle(mo.GetProperty("EndTile"), CultureInfo.InvariantCulture) * 16;
                float elevSpeed = Convert.ToSingle(mo.GetProperty("Speed"), CultureInfo.InvariantCulture);
                Elevator el = new Elevator(mo.Position, mo.Area.Width / 16, elevSpeed, elevPath);
                el.Name = mo.Name;
                this.gameObjectManager.AddGameObject(el);    
            }
            else if (mo.ObjectType.Equals("Stomper"))
            {
                float speed = Convert.ToSingle(mo.GetProperty("Speed"), CultureInfo.InvariantCulture);
                // The stomper gets its height in whole tiles from the object's area.
                Stomper st = new Stomper(mo.Position, mo.Area.Height / 16, speed);
                st.Name = mo.Name;
                this.gameObjectManager.AddGameObject(st);
            }
            else if (mo.ObjectType.Equals("Ladder"))
            {
                Ladder ld = new Ladder(mo.Position, mo.Area.Height / 16);
                ld.Name = mo.Name;
                this.gameObjectManager.AddGameObject(ld);
            }
            else if (mo.ObjectType.Equals("BossDoor"))
            {
                // The open direction defaults to Right, and the boss, miniboss and final door
                // flags default to false when their properties are missing.
                BossDoor.OpenDirection openDir = BossDoor.OpenDirection.Right;
                if(mo.Properties.ContainsKey("Direction"))
                {
                    openDir = (BossDoor.OpenDirection)Enum.Parse(typeof(BossDoor.OpenDirection), mo.GetProperty("Direction"));
                }
                bool isBoss = false;
                bool isMiniboss = false;
                bool isFinalDoor = false;
                if (mo.Properties.ContainsKey("Boss"))
                {
                    isBoss = Convert.ToBoolean(mo.Properties["Boss"]);
                }
                if (mo.Properties.ContainsKey("MinibossDoor"))
                {
                    isMiniboss = Convert.ToBoolean(mo.Properties["MinibossDoor"]);
                }
                if (mo.Properties.ContainsKey("FinalBoss"))
                {
                    isFinalDoor = Convert.ToBoolean(mo.Properties["FinalBoss"]);
                }
                BossDoor newBossDoor = new BossDoor(mo.Position, mo.Area.Width / 16, mo.Area.Height / 16, openDir, isBoss, 0, isMiniboss, isFinalDoor);
                newBossDoor.Name = mo.Name;
                gameObjectManager.AddGameObject(newBossDoor);
            }
            else if (mo.ObjectType.Equals("Boss"))
            {
                // The Boss property must name a BossRoomIntro.Boss value, or Enum.Parse throws.
                BossRoomIntro.Boss boss = (BossRoomIntro.Boss)Enum.Parse(typeof(BossRoomIntro.Boss),mo.GetProperty("Boss"));
                BossRoomIntro newBossIntro = new BossRoomIntro(mo.Position, boss);
                newBossIntro.Name = mo.Name;
                gameObjectManager.AddGameObject(newBossIntro);
            }
            else if (mo.ObjectType.Equals("WaterSurface"))
            {
                string texture = mo.GetProperty("Texture");
                Point source = mo.GetPropertyPoint("Source");
                int frames = mo.GetPropertyInt32("Frames");
                // Offset moves the surface down by that many pixels from the object's position.
                // Width is given in whole tiles.
                int offset = mo.GetPropertyInt32("Offset");
                WaterSurface water = new WaterSurface(mo.Position+new Vector2(0,offset), mo.Area.Width / 16, texture, source, frames);
                water.Name = mo.Name;
                this.gameObjectManager.AddGameObject(water);
            }
            else if (mo.ObjectType.Equals("Water"))
            {
                Water water = new Water(mo.Position, mo.Area.Width, mo.Area.Height);
                water.Name = mo.Name;
                this.gameObjectManager.AddGameObject(water);
            }
            else if (mo.ObjectType.Equals("AcidSwitch"))
            {
                AcidSwitch switcher = new AcidSwitch(mo.Position);
                switcher.Name = mo.Name;
                this.gameObjectManager.AddGameObject(switcher);
            }
            else if (mo.ObjectType.Equals("AcidArea"))
            {
                AcidArea acid = new AcidArea(mo.Position, mo.Area.Width, mo.Area.Height);
                acid.Name = mo.Name;
                this.gameObjectManager.AddGameObject(acid);
            }
            else if (mo.ObjectType.Equals("Spikes"))
            {
                Spikes spikes = new Spikes(mo.Position, mo.Area.Width, mo.Area.Height);
                spikes.Name = mo.Name;
                this.gameObjectManager.AddGameObject(spikes);
            }
            else if (mo.ObjectType.Equals("Item"))
            {
                int id = mo.GetPropertyInt32("ID");
                // Items with an ID above -1 are skipped once they have been collected. An ID of -1
                // or lower bypasses this check, so such an item spawns again each time its area
                // loads.
                if(id > -1 && GameManager.Instance.HasCollectedLevelItem(id))
                {
                    return; //dont spawn an already collected item
                }

                // Item values not listed below create nothing.
                string itemType = mo.GetProperty("Item");
                if (itemType.Equals("HealthBig"))
                {
                    HealthBig newHealthBig = new HealthBig(mo.Position,id);
                    newHealthBig.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newHealthBig);
                }
                else if (itemType.Equals("HealthSmall"))
                {
                    HealthSmall newHealthSmall = new HealthSmall(mo.Position, id);
                    newHealthSmall.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newHealthSmall);
                }
                else if (itemType.Equals("WeaponBig"))
                {
                    WeaponBig newWeaponBig = new WeaponBig(mo.Position, id);
                    newWeaponBig.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newWeaponBig);
                }
                else if (itemType.Equals("WeaponSmall"))
                {
                    WeaponSmall newWeaponSmall = new WeaponSmall(mo.Position, id);
                    newWeaponSmall.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newWeaponSmall);
                }
                else if (itemType.Equals("OneUp"))
                {
                    OneUp newOneUp = new OneUp(mo.Position, id);
                    newOneUp.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newOneUp);
                }
                else if (itemType.Equals("ETank"))
                {
                    ETank newETank = new ETank(mo.Position, id);
                    newETank.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newETank);
                }
                else if (itemType.Equals("BoltSmall"))
                {
                    BoltSmall newBoltSmall = new BoltSmall(mo.Position, id);
                    newBoltSmall.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newBoltSmall);
                }
                else if (itemType.Equals("BoltBig"))
                {
                    BoltBig newBoltBig = new BoltBig(mo.Position, id);
                    newBoltBig.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newBoltBig);
                }
            }
            else if (mo.ObjectType.Equals("SetBorder"))
            {
                // Value holds "Direction,BorderProperty", for example "Down,Death". Both parts
                // must parse, and an empty value spawns nothing.
                string values = mo.GetProperty("Value");
                if (values != string.Empty)
                {
                    string[] splits = values.Split(',');
                    ScreenTransitionDirection direction = (ScreenTransitionDirection)Enum.Parse(typeof(ScreenTransitionDirection), splits[0]);
                    ScreenArea.BorderProperty borderProp = (ScreenArea.BorderProperty)Enum.Parse(typeof(ScreenArea.BorderProperty), splits[1]);
                    SetBorderObject newBorderObject = new SetBorderObject(mo.Position, mo.Area.Width, mo.Area.Height, direction, borderProp);
                    newBorderObject.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newBorderObject);
                }
            }
            else if (mo.ObjectType.Equals("Path"))
            {
                // Points is a space-separated list of x,y pairs relative to the object position.
                // At position (32, 48), "0,0 16,0" becomes (32, 48) and (48, 48).
                Path newPath = new Path(mo.Position);
                newPath.Name = mo.Name;
                string pointsString = mo.GetProperty("Points");
                string[] pathPoints = pointsString.Split(' ');
                foreach (string point in pathPoints)
                {
                    string[] tmp = point.Split(',');
                    int x = Convert.ToInt32(tmp[0]);
                    int y = Convert.ToInt32(tmp[1]);
                    newPath.PathPoints.Add(new Vector2(x,y) + newPath.Position);
                }
                this.gameObjectManager.AddGameObject(newPath);
            }
            else if (mo.ObjectType.Equals("Platform"))
            {
                // Offset defaults to (0, 0) and Mode to Cycle when the properties are absent.
                Vector2 offset = default(Vector2);
                if (mo.Properties.ContainsKey("Offset"))
                {
                    offset = mo.GetPropertyPoint("Offset").ToVector2();
                }
                PathPlatform.Mode mode = PathPlatform.Mode.Cycle;
                if (mo.Properties.ContainsKey("Mode"))
                {
                    mode = (PathPlatform.Mode)Enum.Parse(typeof(PathPlatform.Mode), mo.GetProperty("Mode"));
                }
                PathPlatform newPathPlatform = new PathPlatform(mo.Position, 
                    mo.GetProperty("Path"),
                    mo.GetProperty("Texture"),
                    mo.GetPropertyRectangle("SourceRectangle"),
                    mo.GetPropertyInt32("Speed"),
                    offset,
                    mode);
                newPathPlatform.Name = mo.Name;
                gameObjectManager.AddGameObject(newPathPlatform);
            }
            else if (mo.ObjectType.Equals("DecoSpark"))
            {
                string interval = mo.GetProperty("Interval");
                // The spark height is given in whole tiles, and Interval is passed on as the raw
                // string.
                DecoSpark newDecoSpark = new DecoSpark(mo.Position, mo.Area.Height / 16, interval);
                newDecoSpark.Name = mo.Name;
                this.gameObjectManager.AddGameObject(newDecoSpark);
            }
            else if (mo.ObjectType.Equals("ElectricSpark"))
            {
                string interval = mo.GetProperty("Interval");
                string orientationString = mo.GetProperty("Orientation");
                // Without an Orientation nothing spawns. A Horizontal line takes its tile count
                // from the width, and the other orientation takes it from the height.
                if (orientationString != string.Empty)
                {
                    ElectricSparkLine.Orientation orientation = (ElectricSparkLine.Orientation)Enum.Parse(typeof(ElectricSparkLine.Orientation), orientationString);
                    
                    int tiles = 0;
                    if (orientation == ElectricSparkLine.Orientation.Horizontal)
                        tiles = mo.Area.Width / 16;
                    else
                        tiles = mo.Area.Height / 16;
                    ElectricSparkLine newElectricSpark = new ElectricSparkLine(mo.Position, tiles, interval,orientation);
                    newElectricSpark.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newElectricSpark);
                }
            }
            else if (mo.ObjectType.Equals("MovingSparker"))
            {
                string interval = mo.GetProperty("Interval");
                string orientationString = mo.GetProperty("Orientation");
                string rangeString = mo.GetProperty("Range");
                if (orientationString != string.Empty)
                {
                    int lowerRange = -1;
                    int upperRange = -1;
                    // Range is an optional "lower,upper" pair. Both values stay -1 when it is
                    // empty.
                    if (rangeString != string.Empty)
                    {
                        string[] values = rangeString.Split(',');
                        lowerRange = Convert.ToInt32(values[0]);
                        upperRange = Convert.ToInt32(values[1]);
                    }
                    ElectricSparkLine.Orientation orientation = (ElectricSparkLine.Orientation)Enum.Parse(typeof(ElectricSparkLine.Orientation), orientationString);
                    
                    int tiles = 0;
                    if (orientation == ElectricSparkLine.Orientation.Horizontal)
                        tiles = mo.Area.Width / 16;
                    else
                        tiles = mo.Area.Height / 16;
                    GameObjects.Enemies.EnemyMovingSparkLine newMovingSpark = new GameObjects.Enemies.EnemyMovingSparkLine(mo.Position, tiles, interval, orientation,lowerRange,upperRange);
                    newMovingSpark.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(newMovingSpark);
                }
            }
            else if (mo.ObjectType.Equals("FlamePillar"))
            {
                string interval = mo.GetProperty("Interval");
                GameObjects.Enemies.EnemyFlamePillar newFlamePillar = new GameObjects.Enemies.EnemyFlamePillar(mo.Position, interval);
                newFlamePillar.Name = mo.Name;
                this.gameObjectManager.AddGameObject(newFlamePillar);
            }
            else if (mo.ObjectType.Equals("YokuBlock"))
            {
                int start = mo.GetPropertyInt32("Start");
                int end = mo.GetPropertyInt32("End");
                string texture = mo.GetProperty("Texture");
                // A Yoku block spawns only when Start and End are both above -1 and Texture is not
                // empty.
                if (start > -1 && end > -1 && texture != string.Empty)
                {
                    YokuBlock yoku = new YokuBlock(mo.Position, start, end, texture);
                    yoku.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(yoku);
                }
            }
            else if (mo.ObjectType.Equals("YokuBlockTimer"))
            {
                int range = mo.GetPropertyInt32("Range");
                // The timer spawns only with a Range above -1.
                if (range > -1)
                {
                    YokuBlockTimer dummy = new YokuBlockTimer(mo.Position, range);
                    dummy.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(dummy);
                }
            }
            else if (mo.ObjectType.Equals("LavaPlane"))
            {
                int end = mo.GetPropertyInt32("End");
                // The lava plane spawns only with an End above -1.
                if (end > -1)
                {
                    LavaPlane lava = new LavaPlane(mo.Position, end);
                    lava.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(lava);
                }
            }
            else if (mo.ObjectType.Equals("Event"))
            {
                string command = mo.GetProperty("Command");
                string triggerstring = mo.GetProperty("Trigger");
                EventObject.Trigger trigger = EventObject.Trigger.OnScreenLoaded;
                // Trigger text is read with TryParse, so an unknown trigger does not throw. An
                // event spawns only when Command is not empty.
                Enum.TryParse<EventObject.Trigger>(triggerstring, out trigger);
                if (command != string.Empty)
                {
                    EventObject ev = new EventObject(mo.Position, trigger, command);
                    ev.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(ev);
                }
            }
            else if (mo.ObjectType.Equals("Icicle"))
            {
                Icicle ice = new Icicle(mo.Position);
                ice.Name = mo.Name;
                this.gameObjectManager.AddGameObject(ice);
            }
            else if (mo.ObjectType.Equals("SmallIcicle"))
            {
                SmallIcicle ice = new SmallIcicle(mo.Position);
                ice.Name = mo.Name;
                this.gameObjectManager.AddGameObject(ice);
            }
            else if (mo.ObjectType.Equals("PlasmaBeam"))
            {
                // Start is divided by 10 when it is not negative, so 15 becomes 1.5, while a
                // negative value such as -1 is passed on unchanged.
                float start = mo.GetPropertyInt32("Start");
                if (start > -1)
                {
                    start = start / 10f;
                }
                string dirString = mo.GetProperty("Direction");
                if (dirString != string.Empty)
                {
                    PlasmaBeam.Direction dir = (PlasmaBeam.Direction)Enum.Parse(typeof(PlasmaBeam.Direction), dirString);
                    int length = 0;
                    // Up and Down beams take their length from the area height in pixels, and the
                    // other directions from the width.
                    if (dir == PlasmaBeam.Direction.Down || dir == PlasmaBeam.Direction.Up)
                    {
                        length = mo.Area.Height;
                    }
                    else
                    {
                        length = mo.Area.Width;
                    }
                    string activate = mo.GetProperty("Activate");

                    PlasmaBeam beam = new PlasmaBeam(mo.Position, start, dir, length,activate);
                    beam.Name = mo.Name;
                    this.gameObjectManager.AddGameObject(beam);
                }
            }
            else if (mo.ObjectType.Equals("Teleporter"))
            {
                // A teleporter needs Tile, and Type defaults to AlwaysActive. Either animation
                // tile property turns on the animation, and a tile that is not given stays at
                // Point.Zero.
                if (mo.Properties.ContainsKey("Tile"))
                {
                    Point destination = mo.GetPropertyPoint("Tile");
                    Teleporter.Type type = Teleporter.Type.AlwaysActive;
                    if (mo.Properties.ContainsKey("Type"))
                    {
                        string typeString = mo.GetProperty("Type");
                        type = (Teleporter.Type)Enum.Parse(typeof(Teleporter.Type), typeString);
                    }

                    Teleporter tele = new Teleporter(mo.Position, destination, type, mo.Area.Width, mo.Area.Height);
                    tele.Name = mo.Name;

                    bool hasAnimation = false;
                    Point upper = Point.Zero;
                    Point lower = Point.Zero;
                    if (mo.Properties.ContainsKey("UpperAnimTile"))
                    {
                        hasAnimation = true;
                        upper = mo.GetPropertyPoint("UpperAnimTile");
                    }
                    if (mo.Properties.ContainsKey("LowerAnimTile"))
                    {
                        hasAnimation = true;
                        lower = mo.GetPropertyPoint("LowerAnimTile");
                    }

                    if (hasAnimation)
                    {
                        tele.SetAnimationTiles(upper, lower);
                    }

                    this.gameObjectManager.AddGameObject(tele);
                }
            }
            else if (mo.ObjectType.Equals("FinalBoss"))
            {
                // Unlike the other spawned objects, this one is added without a Name.
                LeakMachine leak = new LeakMachine(mo.Position);
                this.gameObjectManager.AddGameObject(leak);
            }
        }
        /// <summary>
        /// Removes every object except the player through DeleteAllButPlayer.
        /// </summary>
        private void DeleteOldMapObjects()
        {
            gameObjectManager.DeleteAllButPlayer();
        }
        /// <summary>
        /// Acid that is active or fading back in starts to vanish, and acid already vanishing or
        /// gone keeps its state. In every case the return timer goes back to 10 seconds, so using
        /// the switch again while the acid is gone restarts the wait.
        /// </summary>
        public void StartAcidTimer()
        {
            if (acidState == AcidState.AcidActive || acidState == AcidState.AcidReappear)
            {
                acidState = AcidState.AcidVanish;
            }
            AudioPlayer.PlaySoundWhenNotPlaying("acid_switch");
            acidReturnTime = 10;
        }
        /// <summary>
        /// At 2 per second, the fade out and the fade in each take 0.5 seconds. The 10-second
        /// countdown starts only after the fade out ends, and DoesAcidDamage stays false until the
        /// fade in completes, so one switch keeps the acid harmless for about 11 seconds.
        /// </summary>
        private void UpdateAcid(float deltaTime)
        {
            if (acidState == AcidState.AcidVanish)
            {
                acidAlpha -= deltaTime * 2;
                if (acidAlpha <= 0)
                {
                    acidAlpha = 0;
                    acidState = AcidState.Acidless;
                }
            }
            else if (acidState == AcidState.Acidless)
            {
                acidReturnTime -= deltaTime;
                if (acidReturnTime <= 0)
                {
                    acidReturnTime = 0;
                    acidState = AcidState.AcidReappear;
                }
            }
            else if (acidState == AcidState.AcidReappear)
            {
                acidAlpha += deltaTime * 2;
                if (acidAlpha >=1)
                {
                    acidAlpha = 1;
                    acidState = AcidState.AcidActive;
                }
            }

        }
        public float DarknessAlpha
        {
            get { return darknessAlpha; }
            set { this.darknessAlpha = value; }
        }
        /// <summary>
        /// NoChange keeps everything as it is. Controlled only swaps the mode and keeps the
        /// interval timer and the current alpha. Any other mode also stores the interval and
        /// restarts its timer, and Interval begins in the darkening phase.
        /// </summary>
        public void SetDarkness(DarknessMode mode, float interval = 0)
        {
            if (mode == DarknessMode.NoChange)
            {
                return;
            }
            if (mode == DarknessMode.Controlled)
            {
                this.darknessMode = mode;
            }
            else
            {
                this.darknessMode = mode;
                this.darknessInterval = interval;
                darknessIntervalStep = 0;
                if (darknessMode == DarknessMode.Interval)
                {
                    darknessIntervalState = true;
                }
            }
        }
        /// <summary>
        /// Off and StayDark fade toward 0 or 1 at 1 per second. In Interval mode with an interval
        /// of 3, starting from alpha 0, the map is fully dark after 1 second and stays dark until 3
        /// seconds. It then brightens over 1 second and stays bright until 6 seconds.
        /// </summary>
        private void UpdateDarkness(float deltaTime)
        {
            if (darknessMode == DarknessMode.Off)
            {
                darknessAlpha -= deltaTime;
                if (darknessAlpha <= 0)
                {
                    darknessAlpha = 0;
                }
            }
            else if (darknessMode == DarknessMode.StayDark)
            {
                darknessAlpha += deltaTime;
                if (darknessAlpha >= 1)
                {
                    darknessAlpha = 1;
                }
            }
            else if (darknessMode == DarknessMode.Interval)
            {
                darknessIntervalStep += deltaTime;
                if (darknessIntervalStep >= darknessInterval)
                {
                    darknessIntervalStep = 0;
                    darknessIntervalState = !darknessIntervalState;
                }
                if (darknessIntervalState)
                {
                    darknessAlpha += deltaTime;
                    if (darknessAlpha >= 1)
                    {
                        darknessAlpha = 1;
                    }
                }
                else
                {
                    darknessAlpha -= deltaTime;
                    if (darknessAlpha <= 0)
                    {
                        darknessAlpha = 0;
                    }
                }
            }
        }
        private void DrawDarkness(SpriteBatch spriteBatch)
        {
            // Stretches a fixed 2 by 2 region of the GUI texture over the view rectangle, grown by
            // one pixel on each side and tinted by darknessAlpha. The map then draws its own
            // darkness with the same alpha.
            spriteBatch.Draw(GameManager.Instance.GUITexture,
                new Rectangle(CurrentViewRectangle.X - 1, CurrentViewRectangle.Y - 1, CurrentViewRectangle.Width + 2, CurrentViewRectangle.Height + 2),
                new Rectangle(1, 25, 2, 2), Color.White * darknessAlpha); 
            currentMap.DrawDarkness(spriteBatch, darknessAlpha);
        }
        public void ShowMenue()
        {
            AudioPlayer.PlaySound("cursor2");
            // The menu selection is set from the equipped weapon's enum value. The PauseMenue
            // state then freezes the level while only the menu and the GUI update.
            pauseMenue.SetSelection((int)this.player.EquippedWeapon);
            pauseMenue.IsActive = true;
            gameState = GameState.PauseMenue;
        }
        /// <summary>
        /// Always returns to RunningNormally, whatever state came before the menu opened.
        /// </summary>
        public void CloseMenue()
        {
            AudioPlayer.PlaySound("cursor2");
            pauseMenue.IsActive = false;
            gameState = GameState.RunningNormally;
        }
    }
}
