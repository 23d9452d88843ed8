/*
 * Plays the level intro and then hands control to the player. After a 1 s pause it spells READY
 * letter by letter three times. A robot sprite then flies up from the bottom of the view to 48 px
 * above the start spot and drops onto it with growing speed. On landing it spawns the player
 * there, adds the GO text to the GUI and flags itself for deletion. Draw shows the robot only from
 * FlyIn onward.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class MapStart : GameObjectBase
    {
        public enum State
        {
            Wait,
            ShowReady,
            FlyIn,
            FallDown,
            Done
        }

        #region Fields
        private State state = State.Wait;

        private Sprite hhbSprite;

        private Vector2 finalPosition;
        private string showText;
        private int readyShownCount;
        private float timeStep;
        private Vector2 hhbPosition;
        private float vspeed;
        private float soundStep;
        #endregion

        #region Constructors
        public MapStart(Point startTile)
            :base(new Vector2(startTile.X, startTile.Y))
        {
            // This is the pixel spot where the robot lands: the tile times 16, raised by the 20 px
            // sprite height so the sprite's bottom meets the tile's top. For example, tile (3, 10)
            // gives (48, 140).
            this.finalPosition = new Vector2(startTile.X * 16, startTile.Y * 16 - 20);

            hhbSprite = new Sprite("Sprites\\playerBot", 16, 20);
            hhbSprite.AddFrame(new Point(80, 20), 0.1f);
            hhbSprite.AddFrame(new Point(96, 20), 0.1f);

            this.showText = "";

            this.state = State.Wait;
        }

        #endregion

        #region Methods
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The text is drawn 16 px left of the view centre, and an empty string draws nothing.
            spriteBatch.DrawString(GameManager.Instance.GameFont, this.showText, new Vector2(GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Center.X - 16, GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Center.Y), Color.White);

            // This compares enum positions, so FlyIn, FallDown and Done must stay declared after
            // ShowReady.
            if ((int)state >= (int)State.FlyIn)
            {
                if (this.hhbSprite != null)
                {
                    this.hhbSprite.Draw(spriteBatch, this.hhbPosition, SpriteEffects.None);
                }
            }
        }

        public override void Update(float deltaTime)
        {
            switch (state)
            {
                case State.Wait:
                    timeStep += deltaTime;
                    if (timeStep >= 1f)
                    {
                        timeStep = 0f;
                        state = State.ShowReady;
                    }
                    break;

                case State.ShowReady:
                    timeStep += deltaTime;
                    // One step runs every 0.08 s: R, RE, REA, READ, READY, then blank.
                    if (timeStep >= 0.08f)
                    {
                        timeStep = 0f;
                        if (this.showText.Length == 0)
                        {
                            showText = "R";
                        }
                        else if (showText.Length == 1)
                        {
                            showText = "RE";
                        }
                        else if (showText.Length == 2)
                        {
                            showText = "REA";
                        }
                        else if (showText.Length == 3)
                        {
                            showText = "READ";
                        }
                        else if (showText.Length == 4)
                        {
                            // Starting the timer at -0.1 keeps READY on screen for 0.18 s instead
                            // of 0.08 s.
                            timeStep = -0.1f;
                            showText = "READY";
                        }
                        else if (showText.Length == 5)
                        {
                            readyShownCount++;
                            showText = "";

                            // The count reaches 3 after the third full spelling. Only then does
                            // the robot start, at the view's bottom edge and the final X.
                            if (readyShownCount > 2)
                            {
                                this.hhbPosition = new Vector2(finalPosition.X, GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Bottom);
                                state = State.FlyIn;
                            }
                        }
                    }
                    break;

                case State.FlyIn:
                    hhbSprite.Update(deltaTime, 1f);
                    hhbPosition.Y -= 100f * deltaTime;
                    // Once the robot rises past finalPosition.Y - 48, the two-frame flying sprite
                    // is swapped for the single frame at (80, 0) and the fall begins.
                    if (hhbPosition.Y < finalPosition.Y - 48f)
                    {
                        hhbSprite = new Sprite("Sprites\\playerBot", 16, 20);
                        hhbSprite.AddFrame(new Point(80, 0), 0.1f);

                        state = State.FallDown;
                    }

                    soundStep += deltaTime;
                    // The jetpack sound repeats every 0.28 s while the robot flies in.
                    if (soundStep >= 0.28f)
                    {
                        soundStep = 0f;
                        AudioPlayer.PlaySound("jetpack");
                    }
                    break;

                case State.FallDown:
                    // vspeed grows by 10 on each update, without scaling by deltaTime, and is then
                    // applied as px per second.
                    vspeed += 10.0f; 
                    hhbPosition.Y +=  vspeed * deltaTime;

                    if (hhbPosition.Y >= finalPosition.Y)
                    {
                        // The robot is clamped to the exact landing Y, and the player is spawned
                        // at finalPosition.
                        hhbPosition.Y = finalPosition.Y;
                        GameManager.Instance.CurrentMapScreen.SpawnPlayer(finalPosition);

                        GuiObjects.MapStartGoText mapStartGoText = new GuiObjects.MapStartGoText(new Vector2());
                        GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(mapStartGoText);
                        if (this.hhbSprite != null)
                        {
                            this.hhbSprite = null;
                        }

                        this.showText = "";
                        this.timeStep = 0f;
                        // After this the object only waits for removal, because Done has no case.
                        this.delete = true;
                        state = State.Done;
                    }

                    break;
            }
        }
        #endregion
    }
}
