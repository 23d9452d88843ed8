/*
 * A timed energy-beam hazard in one of four directions. It waits for a countdown or a call to
 * Activate, then grows 2 px per update up to maxLength and spends two more updates trimming its
 * tip. On finishing it can activate another beam by name, so beams fire in chains. From activation
 * on, including after Done, a rectangle matching the current length deals 20 damage to an
 * overlapping player on each update. Draw builds the beam from a stretched 4 px body slice plus a
 * 16 px tip, animated over six frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class PlasmaBeam : GameObjectBase
    {
        #region Fields
        public enum Direction
        {
            Right,
            Left,
            Up,
            Down
        }

        /// <summary>
        /// Done has no growth case, but a finished beam keeps colliding and drawing.
        /// </summary>
        public enum State
        {
            Waiting,
            Active,
            Done
        }

        private Direction direction;
        /// <summary>
        /// These are seconds until the beam activates itself. At 0 or less it never counts down and
        /// waits for Activate from another beam.
        /// </summary>
        private float activateTime;
        /// <summary>
        /// This names the beam to activate when this one finishes; an empty string means none.
        /// </summary>
        private string activateBeam = string.Empty;
        private Texture2D texture;
        private State state;
        /// <summary>
        /// length is the current length in px. overLength runs from 0 to 4 and is the number of px
        /// trimmed off the tip once full length is reached.
        /// </summary>
        private int length;
        private int maxLength;
        private int overLength;
        private int frame;
        private float animStep;
        #endregion

        #region Constructors
        public PlasmaBeam(Vector2 position, float activateTime, Direction direction, int maxLength, string activateBeam = "")
            :base(position)
        {
            this.direction = direction;
            this.activateTime = activateTime;
            this.activateBeam = activateBeam;
            this.maxLength = maxLength;
            texture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\plasma_beam");
        }
        #endregion

        #region Methods
        public void Activate()
        {
            AudioPlayer.PlaySound("plasma_beam");
            state = State.Active;
        }
        
        public override void Update(float deltaTime)
        {
            switch (state)
            {
                case State.Waiting:
                    if (activateTime > 0)
                    {
                        activateTime -= deltaTime;
                        if (activateTime <= 0)
                        {
                            this.Activate();
                        }
                    }
                    break;

                case State.Active:
                    // Growth is per update. With maxLength 64 the beam is full on update 32, where
                    // overLength reaches 2; update 33 brings it to 4 and ends Active.
                    length += 2;
                    if (length >= maxLength)
                    {
                        // The clamp means an odd maxLength such as 15 still ends at exactly 15.
                        length = maxLength;
                        overLength += 2;
                        if (overLength >= 4)
                        {
                            if (activateBeam != string.Empty)
                            {
                                PlasmaBeam pBeam = GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObject<PlasmaBeam>(activateBeam);
                                if (pBeam != null)
                                {
                                    pBeam.Activate();
                                }
                            }

                            state = State.Done;
                        }
                    }
                    break;
            }

            // Collision runs in both Active and Done.
            if (state != State.Waiting)
            {
                CollisionCheck();
            }

            // Six frames of 0.1 s each cycle in every state, and frame * 16 selects the column of
            // the frame in the sheet.
            animStep += deltaTime;
            if (animStep >= 0.1f)
            {
                animStep = 0f;
                frame += 1;

                if (frame >= 6)
                {
                    frame = 0;
                }
            }
        }

        private void CollisionCheck()
        {
            Player player = Utils.GetPlayer();
            if (player != null)
            {
                // Right extends from X, and Down extends from Y.
                Rectangle r = new Rectangle((int)X, (int)Y, length, 16);
                if (direction == Direction.Down)
                {
                    r = new Rectangle((int)X, (int)Y, 16, length);
                }
                else if (direction == Direction.Left)
                {
                    // Left and Up grow back from their fixed far end at X or Y + maxLength. For
                    // example, maxLength 64 and length 10 cover X+54 to X+64.
                    r = new Rectangle((int)X + maxLength - length, (int)Y, length, 16);
                }
                else if (direction == Direction.Up)
                {
                    r = new Rectangle((int)X, (int)Y + maxLength - length, 16, length);
                }

                if (player.MovedHitBox.Intersects(r))
                {
                    player.GetHitByEnemy(20);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible)
            {
                // Sheet rows by direction: Right at y 0, Left at y 16, Down in y 32 to 48, and Up
                // from y 48.
                if (direction == Direction.Right)
                {
                    this.DrawRight(spriteBatch);
                }
                else if (direction == Direction.Left)
                {
                    this.DrawLeft(spriteBatch);
                }
                else if (this.direction == Direction.Up)
                {
                    this.DrawUp(spriteBatch);
                }
                else if (this.direction == Direction.Down)
                {
                    this.DrawDown(spriteBatch);
                }
            }
        }

        private void DrawDown(SpriteBatch spriteBatch)
        {
            // While growing, up to 16 px only part of the tip shows. Beyond that a stretched body
            // fills length - 16 and the whole tip sits at the end.
            if (length < maxLength)
            {
                // cut short show only the cut beam so that the beam is shortened in the end
                if (length <= 16) // less 16 is okay because of the cut that needs to be smaller as 16 pixels
                {
                    // This uses the bottom rows of the tip cell, from source y 48 - length. For
                    // example, length 6 reads rows 42 to 47.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, length), new Rectangle(frame * 16, 48 - length, 16, length), Color.White);
                }
                else
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, length - 16), new Rectangle(frame * 16, 32, 16, 4), Color.White);
                    spriteBatch.Draw(texture, new Vector2(position.X, position.Y + length - 16), new Rectangle(frame * 16, 32, 16, 16), Color.White);
                }
            }
            else
            {
                // At full length the tip loses overLength rows; once overLength reaches 4, only
                // the stretched body is drawn, over all of maxLength.
                if (overLength < 4)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, length - 16), new Rectangle(frame * 16, 32, 16, 4), Color.White);
                    spriteBatch.Draw(texture, new Vector2(position.X, position.Y + length - 16), new Rectangle(frame * 16, 32 + overLength, 16, 16 - overLength), Color.White);
                }
                else
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, maxLength), new Rectangle(frame * 16, 32, 16, 4), Color.White);
                }
            }
        }

        private void DrawUp(SpriteBatch spriteBatch)
        {
            if (length < maxLength)
            {
                // cut short show only the cut beam so that the beam is shortened in the end
                if (length <= 16) // less 16 is okay because of the cut that needs to be smaller as 16 pixels
                {
                    // This uses the top rows of the Up tip cell, placed maxLength - length below
                    // Y.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y + maxLength - length, 16, length), new Rectangle(frame * 16, 48, 16, length), Color.White);
                }
                else
                {
                    // The body slice starts at y 60 and is stretched below the 16 px tip.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y + maxLength - length + 16, 16, length - 16), new Rectangle(frame * 16, 60, 16, 4), Color.White);
                    spriteBatch.Draw(texture, new Vector2(X, Y + maxLength - length), new Rectangle(frame * 16, 48, 16, 16), Color.White);
                }
            }
            else
            {
                if (overLength < 4)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y + maxLength - length + 16, 16, length - 16), new Rectangle(frame * 16, 60, 16, 4), Color.White);
                    // The tip goes into a fixed 16x16 box at Y, so its shortened source is
                    // stretched to fill that box.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, 16), new Rectangle(frame * 16, 48 + overLength, 16, 16 - overLength), Color.White);
                }
                else
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, 16, maxLength), new Rectangle(frame * 16, 60, 16, 4), Color.White);
                }
            }
        }

        private void DrawLeft(SpriteBatch spriteBatch)
        {
            if (length < maxLength)
            {
                // cut short show only the cut beam so that the beam is shortened in the end
                if (length <= 16) // less 16 is okay because of the cut that needs to be smaller as 16 pixels
                {
                    // This uses the leftmost length columns of the Left tip cell, placed at X +
                    // maxLength - length.
                    spriteBatch.Draw(texture, new Rectangle((int)X + maxLength - length, (int)Y, length, 16), new Rectangle(frame * 16, 16, length, 16), Color.White);
                }
                else
                {
                    // The body is the 4 columns starting 8 px into the frame cell, stretched to
                    // the right of the tip.
                    spriteBatch.Draw(texture, new Rectangle((int)X + maxLength - length + 16, (int)Y, length - 16, 16), new Rectangle(frame * 16 + 8, 16, 4, 16), Color.White);
                    spriteBatch.Draw(texture, new Vector2(X + maxLength - length, Y), new Rectangle(frame * 16, 16, 16, 16), Color.White);
                }
            }
            else
            {
                if (overLength < 4)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X + maxLength - length + 16, (int)Y, length - 16, 16), new Rectangle(frame * 16 + 8, 16, 4, 16), Color.White);
                    // overLength columns are cut from the left of the source, and the rest is
                    // stretched into a 16x16 box.
                    spriteBatch.Draw(texture, new Rectangle((int)X + maxLength - length, (int)Y, 16, 16), new Rectangle(frame * 16 + overLength, 16, 16 - overLength, 16), Color.White);
                }
                else
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, maxLength, 16), new Rectangle(frame * 16 + 8, 16, 4, 16), Color.White);
                }
            }
        }

        private void DrawRight(SpriteBatch spriteBatch)
        {
            if (length < maxLength)
            {
                // cut short show only the cut beam so that the beam is shortened in the end
                if (length <= 16) // less 16 is okay because of the cut that needs to be smaller as 16 pixels
                {
                    // This uses the rightmost columns, starting at source x 16 - length in the
                    // cell. For example, length 6 reads columns 10 to 15.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, length, 16), new Rectangle(16 - length + frame * 16, 0, length, 16), Color.White);
                }
                else
                {
                    // The body is the first 4 columns of the cell, stretched over length - 16,
                    // with the tip drawn after it.
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, length - 16, 16), new Rectangle(frame * 16, 0, 4, 16), Color.White);
                    spriteBatch.Draw(texture, new Vector2(position.X + length - 16, position.Y), new Rectangle(frame * 16, 0, 16, 16), Color.White);
                }
            }
            else
            {
                if (overLength < 4)
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, length - 16, 16), new Rectangle(frame * 16, 0, 4, 16), Color.White);
                    // The tip source is narrowed by overLength on its right and drawn at its
                    // natural size.
                    spriteBatch.Draw(texture, new Vector2(position.X + length - 16, position.Y), new Rectangle(frame * 16, 0, 16 - overLength, 16), Color.White);
                }
                else
                {
                    spriteBatch.Draw(texture, new Rectangle((int)X, (int)Y, length, 16), new Rectangle(frame * 16, 0, 4, 16), Color.White);
                }
            }
        }
        #endregion
    }
}
