/*
 * Runs the map screen's pause menu: a framed grid of up to nine weapon slots plus three boxes for
 * lives, energy tanks and bolts. Draw shows only weapons whose boss Gamedata records as defeated
 * and highlights selectedIndex, where 0 to 8 are weapons and 9 is the energy-tank box. Update
 * reads edge-triggered input, moves the selection through SelectNext and SelectPrevious, equips
 * each weapon as soon as it is selected, and on Start either closes the menu or begins an
 * energy-tank refill. During a refill, UpdateETankUsage replaces input handling until health
 * reaches 20.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using QuariNia.GuiObjects;
using QuariNia.GameObjects;

//------------------------------------------------------------------------------------------------------------------------

namespace QuariNia.GuiObjects
{
    /// <summary>
    /// The pause menue for the map screen.
    /// </summary>
    public class MapScreenPauseMenue : GameObjectBase
    {
        /// <summary>
        /// GUI sheet for frames, weapon icons and power cells.
        /// </summary>
        private Texture2D texture;
        /// <summary>
        /// Item sheet for the lives, energy-tank and bolt icons.
        /// </summary>
        private Texture2D itemTexture;

        // input handling
        private int selectedIndex;
        /// <summary>
        /// Each flag becomes true once its key is seen up during an Update, so a held key acts only
        /// once per press. They start false, so a key already held when the menu is created is
        /// ignored until it is released.
        /// </summary>
        private bool keyStartReleased;
        private bool keyRightReleased;
        private bool keyLeftReleased;
        private bool keyDownReleased;
        private bool keyUpReleased;

        // used to refill health via energy tanks
        private bool usingETank;
        private float refillStep;

        //------------------------------------------------------------------------------------------------------------------------
        #region --- PROPERTIES ---

        public bool IsActive { get; set; }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- CONSTRUCTOR ---

        /// <summary>
        /// Initializes a new instance of the <see cref="MapScreenPauseMenue"/> class.
        /// </summary>
        public MapScreenPauseMenue()
            : base(Vector2.Zero)
        {
            texture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\gui");
            itemTexture = GameManager.Instance.Content.Load<Texture2D>(@"Sprites\items");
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
            // draw frames
            int slotWidth = 64; // width of the three slots: lives, etanks, bolts

            // Outer frame of 192 by 128 pixels at the top-left. Every frame uses the frame graphic
            // at (0, 49) in the GUI sheet.
            Frame.Draw(spriteBatch, new Point(0, 49), new Rectangle(0, 0, 192, 128));
            // Three 64 by 48 boxes sit side by side below it, at x 0, 64 and 128: lives, energy
            // tanks and bolts.
            Frame.Draw(spriteBatch, new Point(0, 49), new Rectangle(0, 128, slotWidth, 48));
            Frame.Draw(spriteBatch, new Point(0, 49), new Rectangle(slotWidth, 128, slotWidth, 48));
            Frame.Draw(spriteBatch, new Point(0, 49), new Rectangle(slotWidth * 2, 128, slotWidth, 48));

            // standard
            this.DrawWeaponSlot(spriteBatch, new Vector2(6, 6),
                 0, new Point(0, 62), GameManager.Instance.CurrentMapScreen.PlayerHealth, new Point(6, 143), "H.CANNON");

            // thunder
            if (GameManager.Instance.Gamedata.BossDown_ThunderHeadroid)
            {
                // Each slot is drawn only after its boss is defeated, matching the checks in
                // SelectNext and SelectPrevious. The index argument is the selectedIndex value for
                // this slot, and Update casts it to Player.Weapon, so this numbering must follow
                // that enum's order. Even indices sit at x 6 and odd ones at x 102, with rows 18
                // pixels apart, which is why up and down move by 2.
                this.DrawWeaponSlot(spriteBatch, new Vector2(102, 6),
                    1, new Point(32, 62), GameManager.Instance.Gamedata.PlayerWeapon_Thunder, new Point(12, 143), "H.THUND.");
            }
            // garbage
            if (GameManager.Instance.Gamedata.BossDown_GarbageHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(6, 24),
                    2, new Point(0, 78), GameManager.Instance.Gamedata.PlayerWeapon_Garbage, new Point(18, 143), "G.SPINNER");
            }
            // flame
            if (GameManager.Instance.Gamedata.BossDown_FlameHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(102, 24),
                    3, new Point(32, 78), GameManager.Instance.Gamedata.PlayerWeapon_Flame, new Point(24, 143), "F.WHEEL");
            }
            // dark
            if (GameManager.Instance.Gamedata.BossDown_DarkHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(6, 42),
                    4, new Point(0, 94), GameManager.Instance.Gamedata.PlayerWeapon_Dark, new Point(30, 143), "D.PIERCER");
            }
            // acid
            if (GameManager.Instance.Gamedata.BossDown_AcidHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(102, 42),
                    5, new Point(32, 94), GameManager.Instance.Gamedata.PlayerWeapon_Acid, new Point(36, 143), "A.SPLASH");
            }
            // freeze
            if (GameManager.Instance.Gamedata.BossDown_FreezeHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(6, 60),
                    6, new Point(0, 110), GameManager.Instance.Gamedata.PlayerWeapon_Freeze, new Point(42, 143), "F.BULLET");
            }
            // brick
            if (GameManager.Instance.Gamedata.BossDown_BrickHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(102, 60),
                    7, new Point(32, 110), GameManager.Instance.Gamedata.PlayerWeapon_Brick, new Point(48, 143), "B.ORBIT");
            }
            // plasma
            if (GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid)
            {
                this.DrawWeaponSlot(spriteBatch, new Vector2(6, 78),
                    8, new Point(0, 126), GameManager.Instance.Gamedata.PlayerWeapon_Plasma, new Point(54, 143), "P.SHOOTER");
            }

            // draw other stats
            spriteBatch.Draw(itemTexture, new Vector2(slotWidth / 2.0f - 24, 144), new Rectangle(0, 64, 16, 16), Color.White);
            // A literal 0 is prefixed, so 3 lives show as 03.
            spriteBatch.DrawString(GameManager.Instance.GameFont, "0" + GameManager.Instance.Gamedata.PlayerLives, new Vector2(slotWidth / 2 - 6, 150), Color.White);

            // The energy-tank icon switches from the sheet row at y 112 to the one at y 96 while
            // index 9 is selected; this is the box's highlight.
            if (selectedIndex != 9)
                spriteBatch.Draw(itemTexture, new Vector2(slotWidth + slotWidth / 2.0f - 20, 146), new Rectangle(0, 112, 16, 16), Color.White);
            else
                spriteBatch.Draw(itemTexture, new Vector2(slotWidth + slotWidth / 2.0f - 20, 146), new Rectangle(0, 96, 16, 16), Color.White);
            // D2 pads to two digits, so 4 tanks show as 04.
            spriteBatch.DrawString(GameManager.Instance.GameFont, GameManager.Instance.Gamedata.PlayerETanks.ToString("D2"), new Vector2(slotWidth + slotWidth / 2 - 2, 150), Color.White);

            spriteBatch.Draw(itemTexture, new Vector2(slotWidth * 2 + slotWidth / 2.0f - 24, 142), new Rectangle(0, 80, 16, 16), Color.White);
            // D3 pads to three digits, so 7 bolts show as 007.
            spriteBatch.DrawString(GameManager.Instance.GameFont, GameManager.Instance.Gamedata.PlayerBolts.ToString("D3"),
                new Vector2(slotWidth * 2 + slotWidth / 2 - 6, 150), Color.White);
        }

        /// <summary>
        /// Draws the weapon slot.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">The index.</param>
        /// <param name="iconSource">The icon source.</param>
        /// <param name="power">The power.</param>
        /// <param name="powerBarSource">The power bar source.</param>
        /// <param name="text">The text.</param>
        private void DrawWeaponSlot(SpriteBatch spriteBatch, Vector2 position, int index, Point iconSource, int power, Point powerBarSource, string text)
        {
            // if active
            if (this.selectedIndex == index)
            {
                // icon
                spriteBatch.Draw(texture, position, new Rectangle(iconSource.X + 16, iconSource.Y, 16, 16), Color.White);

                // font
                spriteBatch.DrawString(GameManager.Instance.GameFont, text, new Vector2(position.X + 20, position.Y), Color.White);

                // track
                for (int i = 0; i < 20; i++)
                {
                    // The track has 20 cells, each 2 pixels wide with a 1 pixel gap, spanning 60
                    // pixels from x + 20. A selected slot takes its empty cell at powerBarSource
                    // and its filled cell 3 pixels to the right.
                    spriteBatch.Draw(texture, new Vector2(position.X + 20 + (i * 3), position.Y + 8), new Rectangle(powerBarSource.X, powerBarSource.Y, 2, 8), Color.White);
                }

                // power
                for (int i = 0; i < power; i++)
                {
                    // Filled cells are drawn over the first track cells. Example: power 12 fills
                    // cells 0 to 11, covering x + 20 to x + 55; values above 20 run past the
                    // track.
                    spriteBatch.Draw(texture, new Vector2(position.X + 20 + (i * 3), position.Y + 8), new Rectangle(powerBarSource.X + 3, powerBarSource.Y, 2, 8), Color.White);
                }
            }
            else
            {
                // icon
                spriteBatch.Draw(texture, position, new Rectangle(iconSource.X, iconSource.Y, 16, 16), Color.White);

                // font
                spriteBatch.DrawString(GameManager.Instance.GameFont, text, new Vector2(position.X + 20, position.Y), Color.Gray);

                // track
                for (int i = 0; i < 20; i++)
                {
                    // Unselected slots ignore powerBarSource and use the shared cells at (0, 143)
                    // and (3, 143). They also take the icon from iconSource itself rather than 16
                    // pixels to its right, and draw the text in gray.
                    spriteBatch.Draw(texture, new Vector2(position.X + 20 + (i * 3), position.Y + 8), new Rectangle(0, 143, 2, 8), Color.White);
                }

                // power
                for (int i = 0; i < power; i++)
                {
                    spriteBatch.Draw(texture, new Vector2(position.X + 20 + (i * 3), position.Y + 8), new Rectangle(3, 143, 2, 8), Color.White);
                }

            }
        }

        #endregion

        //------------------------------------------------------------------------------------------------------------------------
        #region --- UPDATE *** METHODE ---

        /// <summary>
        /// Updates the specified delta time.
        /// </summary>
        /// <param name="deltaTime">The delta time.</param>
        public override void Update(float deltaTime)
        {
            // All input is ignored while an energy-tank refill runs.
            if (!this.usingETank)
            {
                #region --- Input ---

                if (InputManager.IsKeyDown_Start())
                {
                    if (keyStartReleased)
                    {
                        this.keyStartReleased = false;

                        // Index 9 is the energy-tank box; any other selection closes the menu with
                        // that weapon already equipped.
                        if (this.selectedIndex != 9)
                            GameManager.Instance.CurrentMapScreen.CloseMenue();
                        else
                        {
                            // A tank is spent only when one is held and health is below 20.
                            // Otherwise Start on this box does nothing and the menu stays open.
                            if (GameManager.Instance.Gamedata.PlayerETanks > 0 && GameManager.Instance.CurrentMapScreen.PlayerHealth < 20)
                            {
                                GameManager.Instance.Gamedata.PlayerETanks--;
                                this.usingETank = true;
                            }
                        }

                        // Returning skips the direction checks for this Update, so their released
                        // flags keep their old values until the next call.
                        return;
                    }
                }
                else
                    this.keyStartReleased = true;

                // right
                if (InputManager.IsKeyDown_DirectionRight())
                {
                    if (keyRightReleased)
                    {
                        this.keyRightReleased = false;
                        AudioPlayer.PlaySound("cursor1");
                        // Right and left step by 1. From the right column this moves to the next
                        // row's left slot, for example from 1 to 2.
                        SelectNext(1);

                        // The weapon is equipped as soon as the cursor lands on it, with no
                        // confirmation. Index 9 is not a weapon, so nothing is equipped there.
                        if (this.selectedIndex != 9)
                            GameManager.Instance.CurrentMapScreen.GetPlayer().ChangeWeapon((Player.Weapon)this.selectedIndex);
                    }
                }
                else
                    this.keyRightReleased = true;

                // left
                if (InputManager.IsKeyDown_DirectionLeft())
                {
                    if (keyLeftReleased)
                    {
                        this.keyLeftReleased = false;
                        AudioPlayer.PlaySound("cursor1");
                        this.SelectPrevious(1);

                        if (this.selectedIndex != 9)
                            GameManager.Instance.CurrentMapScreen.GetPlayer().ChangeWeapon((Player.Weapon)this.selectedIndex);
                    }
                }
                else
                    this.keyLeftReleased = true;

                // down
                if (InputManager.IsKeyDown_DirectionDown())
                {
                    if (keyDownReleased)
                    {
                        this.keyDownReleased = false;
                        AudioPlayer.PlaySound("cursor1");
                        // Down steps by 2 to reach the slot below in the same column.
                        this.SelectNext(2);

                        if (this.selectedIndex != 9)
                            GameManager.Instance.CurrentMapScreen.GetPlayer().ChangeWeapon((Player.Weapon)this.selectedIndex);
                    }
                }
                else
                    this.keyDownReleased = true;

                // up
                if (InputManager.IsKeyDown_DirectionUp())
                {
                    if (keyUpReleased)
                    {
                        this.keyUpReleased = false;
                        AudioPlayer.PlaySound("cursor1");
                        this.SelectPrevious(2);

                        if (this.selectedIndex != 9)
                            GameManager.Instance.CurrentMapScreen.GetPlayer().ChangeWeapon((Player.Weapon)this.selectedIndex);
                    }
                }
                else
                    this.keyUpReleased = true;

                #endregion
            }
            else
                this.UpdateETankUsage(deltaTime);
        }

        /// <summary>
        /// Runs each Update in place of input while usingETank is set; the tank was already
        /// deducted when Start was pressed.
        /// </summary>
        private void UpdateETankUsage(float deltaTime)
        {
            this.refillStep += deltaTime;
            
            // One health point is added per 0.1 seconds, so a refill from 12 takes eight steps,
            // about 0.8 seconds.
            if (this.refillStep >= 0.1f)
            {
                // Resetting to zero drops leftover time, so each step waits at least 0.1 seconds.
                this.refillStep = 0;
                GameManager.Instance.CurrentMapScreen.PlayerHealth++;
                AudioPlayer.PlaySound("health");

                // finished?
                if (GameManager.Instance.CurrentMapScreen.PlayerHealth >= 20)
                {
                    // Clamps at 20 and ends the refill, handing control back to input handling in
                    // Update.
                    GameManager.Instance.CurrentMapScreen.PlayerHealth = 20;
                    this.usingETank = false;
                }
            }
        }

        /// <summary>
        /// Selects the next selection in the weapons. Skips indices who are unavailable.
        /// </summary>
        /// <param name="incrementIndex">Index of the increment.</param>
        private void SelectNext(int incrementIndex)
        {
            // find next available index
            int calculatedIndex = this.selectedIndex;
            // Adds incrementIndex up to ten times, which is enough to reach 9 from any index 0 to
            // 9 even with a step of 1.
            for (int i = 0; i < 10; i++)
            {
                calculatedIndex += incrementIndex;

                // check if index is valid
                if (calculatedIndex == 0 ||
                    (calculatedIndex == 1 && GameManager.Instance.Gamedata.BossDown_ThunderHeadroid) ||
                    (calculatedIndex == 2 && GameManager.Instance.Gamedata.BossDown_GarbageHeadroid) ||
                    (calculatedIndex == 3 && GameManager.Instance.Gamedata.BossDown_FlameHeadroid) ||
                    (calculatedIndex == 4 && GameManager.Instance.Gamedata.BossDown_DarkHeadroid) ||
                    (calculatedIndex == 5 && GameManager.Instance.Gamedata.BossDown_AcidHeadroid) ||
                    (calculatedIndex == 6 && GameManager.Instance.Gamedata.BossDown_FreezeHeadroid) ||
                    (calculatedIndex == 7 && GameManager.Instance.Gamedata.BossDown_BrickHeadroid) ||
                    (calculatedIndex == 8 && GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid))
                {
                    // Stops only on a slot that Draw shows, so the cursor never lands on a hidden
                    // weapon.
                    break;
                }

                // begin from start
                if (calculatedIndex >= 9)
                {
                    // Passing the last shown weapon lands on the energy-tank box, and moving on
                    // from that box wraps to 0. Example: at 7 with plasma locked, SelectNext(1)
                    // tries 8, then 9, and selects 9; from 9 it tries 10 and selects 0.
                    if (this.selectedIndex != 9)
                        calculatedIndex = 9;
                    else
                        calculatedIndex = 0;

                    break;
                }
            }

            this.selectedIndex = calculatedIndex;
        }
        /// <summary>
        /// Selects the previous selection in the weapons. Skips indices who are unavailable.
        /// </summary>
        /// <param name="incrementIndex">Index of the increment.</param>
        private void SelectPrevious(int incrementIndex)
        {
            // find previous available index
            int calculatedIndex = this.selectedIndex;
            // Mirrors SelectNext, except that 9 counts as valid and 0 is reached only through the
            // wrap check below.
            for (int i = 0; i < 10; i++)
            {
                calculatedIndex -= incrementIndex;

                // check if index is valid
                if (calculatedIndex == 9 ||
                    (calculatedIndex == 8 && GameManager.Instance.Gamedata.BossDown_PlasmaHeadroid) ||
                    (calculatedIndex == 7 && GameManager.Instance.Gamedata.BossDown_BrickHeadroid) ||
                    (calculatedIndex == 6 && GameManager.Instance.Gamedata.BossDown_FreezeHeadroid) ||
                    (calculatedIndex == 5 && GameManager.Instance.Gamedata.BossDown_AcidHeadroid) ||
                    (calculatedIndex == 4 && GameManager.Instance.Gamedata.BossDown_DarkHeadroid) ||
                    (calculatedIndex == 3 && GameManager.Instance.Gamedata.BossDown_FlameHeadroid) ||
                    (calculatedIndex == 2 && GameManager.Instance.Gamedata.BossDown_GarbageHeadroid) ||
                    (calculatedIndex == 1 && GameManager.Instance.Gamedata.BossDown_ThunderHeadroid))
                {
                    break;
                }

                // begin from end
                if (calculatedIndex <= 0)
                {
                    // Going below the first slot lands on 0, unless the cursor is already at 0, in
                    // which case it wraps to 9. Example: at 1, SelectPrevious(2) reaches -1 and
                    // selects 0; at 0, SelectPrevious(1) reaches -1 and selects 9.
                    if (this.selectedIndex != 0)
                        calculatedIndex = 0;
                    else
                        calculatedIndex = 9;

                    break;
                }
            }

            this.selectedIndex = calculatedIndex;
        }

        /// <summary>
        /// Sets the selection.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetSelection(int index)
        {
            // Stores the index with no availability check and without equipping a weapon; Draw
            // highlights it and the next move starts from it.
            this.selectedIndex = index;
        }

        #endregion
    }
}
