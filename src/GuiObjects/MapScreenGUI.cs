/*
 * Draws the heads-up bars on a map screen: player health, a second bar for jet power or the
 * equipped weapon's energy, and a boss health bar once SetBossBar has been called. Every value is
 * read from GameManager.Instance on each Draw, so this object keeps only layout positions, the
 * boss bar's sheet column and the blink state. While the current map screen reports rocket boost
 * as disabled, Update drains jet power and toggles a blinking cross, and Draw shows that cross
 * only on its visible phase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//------------------------------------------------------------------------------------------------------------------------

namespace QuariNia.GuiObjects
{
    /// <summary>
    /// Class for the gui during a map screen, i.e. health bars
    /// </summary>
    public class MapScreenGUI : GameObjectBase
    {
        /// <summary>
        /// GUI sprite sheet; each bar is cut from an 8 pixel wide column of it, chosen by the
        /// sheetPosition passed to DrawBar.
        /// </summary>
        private Texture2D texture;

        // player health bar
        private Vector2 playerHealthBarPosition;

        // player jet bar
        private Vector2 playerJetBarPosition;

        // boss health bar
        private bool bossBarVisible;
        /// <summary>
        /// The boss bar is drawn here only while bossBarVisible is true.
        /// </summary>
        private Vector2 bossHealthBarPosition;
        /// <summary>
        /// Top-left of the boss bar's column in the sheet, supplied by SetBossBar so the caller
        /// picks the bar graphic.
        /// </summary>
        private Point bossSheetPosition;

        /// <summary>
        /// Visible phase of the blinking cross, flipped every 0.2 seconds of Update time while
        /// rocket boost is disabled.
        /// </summary>
        private bool rocketBoostDisabledCross;
        /// <summary>
        /// Seconds toward the next flip. It is not reset when boost is enabled again, so a later
        /// blink period can start part-way through.
        /// </summary>
        private float rocketBoostDisabledStep;

        //------------------------------------------------------------------------------------------------------------------------
        #region --- CONSTRUCTOR ---

        public MapScreenGUI()
            : base (new Vector2(0,0))
        {
            texture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\gui");
            // Positions are in screen pixels and each bar is 8 wide, so the jet bar at x 14 sits 2
            // pixels right of the health bar spanning x 4 to 11.
            this.playerHealthBarPosition = new Vector2(4, 4);
            this.playerJetBarPosition = new Vector2(14, 4);
            this.bossHealthBarPosition = new Vector2(180, 4);
        }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- DRAW ---

        /// <summary>
        /// Draws this instance.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Every branch below calls GetPlayer() again, so drawing stops here when the map has
            // no player.
            if (GameManager.Instance.CurrentMapScreen.GetPlayer() == null)
                return;

            // player health bar
            this.DrawBar(spriteBatch, playerHealthBarPosition, new Point(0, 0),
                GameManager.Instance.CurrentMapScreen.PlayerHealth);

            // player jet power bar
            if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.HyperHeadBuster)
            {
                // Jet power uses sheet column 8. It appears only with HyperHeadBuster, so it
                // shares playerJetBarPosition with the weapon bars below without overlapping them.
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(8, 0),
                    GameManager.Instance.CurrentMapScreen.PlayerJetPower);

                // draw rocket boost disabled cross
                if (GameManager.Instance.CurrentMapScreen.RocketBoostDisabled)
                {
                    // The cross blinks because Update flips rocketBoostDisabledCross. At (14, 47)
                    // it lies inside the jet bar's 8 by 8 lower edge, which starts at y 46.
                    if (rocketBoostDisabledCross)
                        spriteBatch.Draw(texture, new Vector2(14, 47), new Rectangle(8, 20, 8, 8), Color.White);
                }
            }
                
            // thunderbolt bar
            if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.ThunderBolt)
            {
                // Each weapon's energy comes from Gamedata and uses its own 8 pixel sheet column.
                // The columns are not in chain order; for example, flame uses 32 and brick uses
                // 64. The else-if chain draws at most one of these bars.
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(16, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Thunder);
            }
            // garbage spinner bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.GarbageSpinner)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(24, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Garbage);
            }
            // dark piercer bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.DarkPiercer)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(40, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Dark);
            }
            // acid splash bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.AcidSplash)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(48, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Acid);
            }
            // brick orbit bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.BrickOrbit)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(64, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Brick);
            }
            // flame burner bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.FlameBurner)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(32, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Flame);
            }
            // freeze bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.FreezeBullet)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(56, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Freeze);
            }
            // plasma cannon bar
            else if (GameManager.Instance.CurrentMapScreen.GetPlayer().EquippedWeapon == GameObjects.Player.Weapon.PlasmaCannon)
            {
                this.DrawBar(spriteBatch, playerJetBarPosition, new Point(72, 0),
                    GameManager.Instance.Gamedata.PlayerWeapon_Plasma);
            }

            // boss health bar
            if (this.bossBarVisible)
                this.DrawBar(spriteBatch, bossHealthBarPosition, this.bossSheetPosition, GameManager.Instance.CurrentMapScreen.BossHealth);
        }

        /// <summary>
        /// Draws one of the gui bars.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="upperLeftPosition">The upper left position.</param>
        /// <param name="sheetPosition">The sheet position.</param>
        /// <param name="value">The value.</param>
        private void DrawBar(SpriteBatch spriteBatch, Vector2 upperLeftPosition, Point sheetPosition, int value)
        {
            // upper edge
            spriteBatch.Draw(texture, upperLeftPosition, new Rectangle(sheetPosition.X, sheetPosition.Y, 8, 2), Color.White);

            // base
            spriteBatch.Draw(texture, new Rectangle((int)upperLeftPosition.X, (int)upperLeftPosition.Y + 2, 8, 40),
                new Rectangle(sheetPosition.X, sheetPosition.Y + 2, 8, 2), Color.White);

            // lower edge
            spriteBatch.Draw(texture, new Vector2(upperLeftPosition.X, upperLeftPosition.Y + 42), new Rectangle(sheetPosition.X, sheetPosition.Y + 9, 8, 8), Color.White);

            // inner value
            for (int i = 0; i < value; i++)
            {
                // The 2 pixel base slice above is stretched to 40 pixels, and segment i is drawn 2
                // pixels higher than i-1, so the fill grows upward. Example: a bar at (4, 4) with
                // value 20 draws segments from y 44 up to y 6, exactly filling the base; a value
                // of 21 reaches the upper edge at y 4.
                spriteBatch.Draw(texture, new Vector2(upperLeftPosition.X + 2, upperLeftPosition.Y + 40 - (i * 2)), new Rectangle(sheetPosition.X + 2, sheetPosition.Y + 18, 4, 2), Color.White);
            }
        }

        /// <summary>
        /// Sets the boss bar, to make it visible.
        /// </summary>
        /// <param name="sheetPosition">The sheet position.</param>
        public void SetBossBar(Point sheetPosition)
        {
            // Only the sheet column is stored; the value is read from CurrentMapScreen.BossHealth
            // on every Draw.
            this.bossSheetPosition = sheetPosition;
            this.bossBarVisible = true;
        }

        /// <summary>
        /// Only clears visibility; bossSheetPosition keeps its value.
        /// </summary>
        public void HideBossBar()
        {
            bossBarVisible = false;
        }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- UPDATE *** METHODE ---

        public override void Update(float deltaTime)
        {
            // Acts only while rocket boost is disabled. Jet power then drops by one per Update
            // call until it reaches 0, so the drain rate follows the call rate, not deltaTime.
            if (GameManager.Instance.CurrentMapScreen.RocketBoostDisabled)
            {
                // decrease rocket boost
                if (GameManager.Instance.CurrentMapScreen.PlayerJetPower > 0)
                    GameManager.Instance.CurrentMapScreen.PlayerJetPower--;

                // update cross step
                rocketBoostDisabledStep += deltaTime;
                if (rocketBoostDisabledStep >= 0.2f)
                {
                    // Resetting to zero instead of subtracting 0.2 drops any overshoot, so each
                    // blink phase lasts at least 0.2 seconds.
                    rocketBoostDisabledStep = 0.0f;
                    rocketBoostDisabledCross = !rocketBoostDisabledCross;
                }
            }
        }

        #endregion
    }
}
