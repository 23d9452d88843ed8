/*
 * A horizontal menu picker: it draws a caption, then the current item centred between a left and a
 * right arrow sprite, and steps through a list of strings. Callers fill the list through a
 * constructor or AddItem, then may call Select to choose the starting item and compute its
 * centring offset. Input is routed to SelectLeft and SelectRight, which move the index by one,
 * recompute the offset, pass the new index and text to the callback, and play a cursor sound. The
 * index stops at either end rather than wrapping. Draw greys out the arrow on any side that has no
 * further item.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.GuiObjects
{
    public class ArrowSelect : GameObjectBase
    {
        private bool active;
        private Texture2D guiTexture;

        private string captionText;
        private List<string> items;
        /// <summary>
        /// Index into items of the shown entry. It starts at 0 and changes only through Select,
        /// SelectLeft and SelectRight, each of which keeps it inside the list.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// selectionLeft is the x distance from position to the left arrow. selectionWidth spans
        /// from there to the right edge of the right arrow.
        /// </summary>
        private float selectionLeft;
        private float selectionWidth;
        /// <summary>
        /// Horizontal shift from selectionLeft that centres the selected text. It stays 0 until
        /// Select or an arrow step computes it, so the text sits at the left edge if neither has
        /// run.
        /// </summary>
        private float selTextOffset;

        private Action<int, string> actionSelect;

        /// <summary>
        /// Constructor of an arrow select (for volume changes, framerate locks, etc)
        /// </summary>
        public ArrowSelect(Vector2 position, string captionText, float selectionLeft, float selectionWidth, Action<int, string> actionSelect)
            : base(position)
        {
            this.guiTexture = GameManager.Instance.GUITexture;

            items = new List<string>();

            this.actionSelect = actionSelect;

            this.captionText = captionText;
            this.selectionLeft = selectionLeft;
            this.selectionWidth = selectionWidth;
        }
        
        /// <summary>
        /// Constructor of an arrow select (for volume changes, framerate locks, etc)
        /// </summary>
        public ArrowSelect(Vector2 position, string captionText, List<string> items, float selectionLeft, float selectionWidth, Action<int, string> actionSelect)
            : base(position)
        {
            this.guiTexture = GameManager.Instance.GUITexture;

            this.captionText = captionText;
            // The caller's list is stored as is, not copied, so the caller and AddItem change the
            // same list.
            this.items = items;

            this.actionSelect = actionSelect;

            this.selectionLeft = selectionLeft;
            this.selectionWidth = selectionWidth;
        }

        /// <summary>
        /// Adds an item to the selection
        /// </summary>
        public void AddItem(string text)
        {
            items.Add(text);
        }

        /// <summary>
        /// Selects a certain item. Index determines which index in the items array
        /// </summary>
        public void Select(int index)
        {
            // Out-of-range indexes are ignored, as is any index on an empty list, and the current
            // selection and offset stay as they were. Unlike the arrow steps, this neither calls
            // the select action nor plays a sound.
            if (index < items.Count && index > -1)
            {
                selectedIndex = index;
                SetSelectionTextOffset();
            }
        }

        /// <summary>
        /// Changes the offset of the selected text.
        /// </summary>
        private void SetSelectionTextOffset()
        {
            // Estimates the text width at 8 pixels per character and centres it in the span. With
            // selectionWidth 100 and the item "High" (4 characters), the offset is 100/2 - 32/2 =
            // 34.
            float containerWidth = this.selectionWidth / 2f;
            float stringWidth = this.items[selectedIndex].Length * 8f;
            selTextOffset = containerWidth - (stringWidth / 2f);
        }

        /// <summary>
        /// Draws this item to the screen.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(GameManager.Instance.GameFont, this.captionText, this.position, Color.White);
            // Guards against an empty item list, where index 0 is not valid; in that case only the
            // caption is drawn.
            if (this.selectedIndex > -1 && this.selectedIndex < this.items.Count)
            {
                // left arrow
                if (this.selectedIndex > 0)
                {
                    // An arrow is drawn greyed and partly transparent when no item lies in that
                    // direction, matching the limits that SelectLeft and SelectRight enforce.
                    spriteBatch.Draw(this.guiTexture, new Vector2(this.position.X + this.selectionLeft, this.position.Y - 1), new Rectangle(70, 50, 10, 10), Color.White);
                }
                else
                {
                    spriteBatch.Draw(this.guiTexture, new Vector2(this.position.X + this.selectionLeft, this.position.Y - 1), new Rectangle(70, 50, 10, 10), Color.DarkGray * 0.8f);
                }
                spriteBatch.DrawString(GameManager.Instance.GameFont, this.items[this.selectedIndex], new Vector2(this.position.X + this.selectionLeft + this.selTextOffset, this.position.Y), Color.White);
                // right arrow
                if (this.selectedIndex < this.items.Count - 1)
                {
                    // The right arrow is placed 10 pixels before the end of the span, which is the
                    // width of its source sprite, so it ends exactly at selectionLeft +
                    // selectionWidth.
                    spriteBatch.Draw(this.guiTexture, new Vector2(this.position.X + this.selectionLeft + this.selectionWidth - 10, this.position.Y - 1), new Rectangle(70, 40, 10, 10), Color.White);
                }
                else
                {
                    spriteBatch.Draw(this.guiTexture, new Vector2(this.position.X + this.selectionLeft + this.selectionWidth - 10, this.position.Y - 1), new Rectangle(70, 40, 10, 10), Color.DarkGray * 0.8f);
                }
            }
        }

        /// <summary>
        /// No use for this yet.
        /// </summary>
        public void SetActive(bool active)
        {
            this.active = active;
        }

        /// <summary>
        /// Switches an item left, and calls the select action
        /// </summary>
        public void SelectLeft()
        {
            // At the first item this does nothing: there is no wraparound, no callback and no
            // sound.
            if (selectedIndex > 0)
            {
                selectedIndex--;
                SetSelectionTextOffset();
                if (actionSelect != null)
                {
                    // The callback receives the new index and its text only after the offset has
                    // been updated.
                    actionSelect(this.selectedIndex, this.items[this.selectedIndex]);
                }
                AudioPlayer.PlaySound("cursor1");
            }
        }

        /// <summary>
        /// Switches an item right, and calls the select action
        /// </summary>
        public void SelectRight()
        {
            // Count - 1 stops the step at the last item. On an empty list Count - 1 is -1, so the
            // step never happens.
            if (selectedIndex < items.Count - 1)
            {
                selectedIndex++;
                SetSelectionTextOffset();
                if (actionSelect != null)
                {
                    actionSelect(this.selectedIndex, this.items[this.selectedIndex]);
                }
                AudioPlayer.PlaySound("cursor1");
            }
        }
    }
}
