/*
 * Plays the ending scene: a stretched background patch, eight clouds that rise and wrap from the
 * bottom, and a spinning L.E.A.K. figure that descends, pauses, speaks through a textbox, then
 * falls off screen and fades to EndingScreen2. World objects live in gameObjectManager and the
 * textbox in guiObjectManager. Leak is handed the GUI manager so it can add the textbox there,
 * where it is drawn under the GUI matrix. Update runs Update on both managers before LateUpdate on
 * either.
 */
using QuariNia.GuiObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.Screens
{
    public class EndingScreen : GameScreenBase
    {
        /// <summary>
        /// Two separate managers, so the clouds and Leak draw in Draw while the textbox draws in
        /// DrawGUI.
        /// </summary>
        GameObjectManager gameObjectManager;
        GameObjectManager guiObjectManager;

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        public GameObjectManager GameObjectManager
        {
            get { return gameObjectManager; }
        }

        /// <summary>
        /// Gets the GUI object manager.
        /// </summary>
        public GameObjectManager GUIObjectManager
        {
            get { return guiObjectManager; }
        }

        Texture2D endingTexture;

        public EndingScreen()
        {
            this.endingTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\ending");

            // Create object managers.
            gameObjectManager = new GameObjectManager();
            guiObjectManager = new GameObjectManager();
        }

        public override void Initialize()
        {
            // Four small and four large clouds at fixed positions; each picks its own random
            // upward speed in its constructor.
            Cloud cloud1 = new Cloud(new Vector2(10, 10), true);
            Cloud cloud2 = new Cloud(new Vector2(30, 50), false);
            Cloud cloud3 = new Cloud(new Vector2(20, 100), false);
            Cloud cloud4 = new Cloud(new Vector2(60, 40), true);
            Cloud cloud5 = new Cloud(new Vector2(120, 80), false);
            Cloud cloud6 = new Cloud(new Vector2(180, 40), true);
            Cloud cloud7 = new Cloud(new Vector2(60, 150), false);
            Cloud cloud8 = new Cloud(new Vector2(160, 140), false);

            gameObjectManager.AddGameObject(cloud1);
            gameObjectManager.AddGameObject(cloud2);
            gameObjectManager.AddGameObject(cloud3);
            gameObjectManager.AddGameObject(cloud4);
            gameObjectManager.AddGameObject(cloud5);
            gameObjectManager.AddGameObject(cloud6);
            gameObjectManager.AddGameObject(cloud7);
            gameObjectManager.AddGameObject(cloud8);

            // Starts 40 pixels above the top edge at x 96, so it descends into view.
            Leak leak = new Leak(new Vector2(96f, -40f), guiObjectManager);
            gameObjectManager.AddGameObject(leak);
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Stretches the 6 by 6 patch at (37,1) of the ending sheet over a 193 by 177 area,
            // drawn before the game objects.
            spriteBatch.Draw(endingTexture, new Rectangle(0, 0, 193, 177), new Rectangle(37, 1, 6, 6), Color.White);

            gameObjectManager.Draw(spriteBatch);
        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            guiObjectManager.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            // Every object in both managers gets Update before any gets LateUpdate.
            base.Update(deltaTime);
            gameObjectManager.Update(deltaTime);
            guiObjectManager.Update(deltaTime);

            gameObjectManager.LateUpdate(deltaTime);
            guiObjectManager.LateUpdate(deltaTime);
        }

        public class Cloud : GameObjectBase
        {
            public Cloud(Vector2 position, bool smallCloud) : base(position)
            {
                if (!smallCloud)
                {
                    sprite = new Sprite("Sprites\\ending", 32, 16);
                    sprite.AddFrame(new Point(36, 8), 0.1f);
                }
                else
                {
                    sprite = new Sprite("Sprites\\ending", 16, 16);
                    sprite.AddFrame(new Point(68, 8), 0.1f);
                }
                // A negative Y speed moves the cloud upward. The speed is 180 plus
                // RandomUtils.GetFloat(80), so clouds drift at different rates rather than in
                // lockstep.
                currentMovement.Y = -(180 + RandomUtils.GetFloat(80));
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Once a cloud is more than 16 above the top, the height of both cloud sprites, it
                // restarts at VIRTUAL_SCREEN_HEIGHT, so the clouds loop for as long as the screen
                // runs.
                if (Y < -16)
                    Y = GameManager.VIRTUAL_SCREEN_HEIGHT;
            }
        }

        public class Leak : GameObjectBase
        {
            /// <summary>
            /// Runs ComeIn, then Wait, Textbox, FlyOut and Done. Update acts only in ComeIn, Wait
            /// and FlyOut; Textbox waits for the TextboxDone callback.
            /// </summary>
            private State state = State.ComeIn;

            private float rotation = 0;
            private float timeStep;

            private GameObjectManager guiManager;

            public enum State
            {
                ComeIn,
                Wait,
                Textbox,
                FlyOut,
                Done,
            }

            public Leak(Vector2 position, GameObjectManager guiManager) : base(position)
            {
                this.guiManager = guiManager;
                sprite = new Sprite("Sprites\\ending", 26, 31);
                sprite.AddFrame(new Point(0, 0), 0.1f);

                MovementY = 20;
                state = State.ComeIn;
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                // The origin (13,15) is roughly the centre of the 26 by 31 frame, so the figure
                // spins about its middle.
                if (sprite != null)
                    sprite.Draw(spriteBatch, position, flipMode, 1, rotation, new Vector2(13, 15));
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Rotation keeps growing in every state, so the spin never stops.
                rotation += 7f * deltaTime;

                if (state == State.ComeIn)
                {
                    // It falls at MovementY 20 from y -40 and stops once Y reaches 76.
                    if (Y >= 76)
                    {
                        MovementY = 0;
                        state = State.Wait;
                    }
                }
                else if (state == State.Wait)
                {
                    // timeStep is only counted in Wait, so the textbox appears 1.5 after the
                    // figure stops.
                    timeStep += deltaTime;

                    if (timeStep >= 1.5f)
                    {
                        Textbox textbox = new Textbox("Crap...\n" +
                            "I hate that\n" +
                            "little piece of\n" +
                            "junk! How could\n" +
                            "I lose?!#" +
                            "At least I was\n" +
                            "lucky enough to\n" +
                            "not get\n" +
                            "captured!\n" +
                            "Mwahaha!",
                            Textbox.Face.LEAK, Color.Violet, Textbox.BoxPosition.Lower, TextboxDone);
                        // Added to the GUI manager, so it draws with DrawGUI. TextboxDone is
                        // passed in as the callback that ends the Textbox state.
                        guiManager.AddGameObject(textbox);

                        state = State.Textbox;
                    }
                }
                else if (state == State.FlyOut)
                {
                    if (Y > GameManager.VIRTUAL_SCREEN_HEIGHT)
                    {
                        // Switching to Done right after the call stops FadeToScreen from being
                        // called again on later frames.
                        GameManager.Instance.FadeToScreen(new EndingScreen2());
                        state = State.Done;
                    }
                }
            }

            private void TextboxDone()
            {
                // Called by the textbox when it finishes. It sends the figure downward at 30,
                // faster than its entry, until FlyOut sees it pass the bottom.
                MovementY = 30;
                state = State.FlyOut;
            }
        }
    }
}
