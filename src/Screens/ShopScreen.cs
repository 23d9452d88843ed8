/*
 * Runs a shop where the player spends bolts on four items or leaves through a DONE button. Two
 * state machines work together: State picks browsing, a yes/no buy question, an info message or
 * finished, and MessageState animates the popup box through growing, taking input and shrinking.
 * Update sends each frame to UpdateSelection or UpdateMessage. Cursor moves call RefreshTexts to
 * rebuild the strings that Draw shows. DecideSelection checks price and stock, then opens either a
 * buy question or a ShowMessage notice, and BuyItem changes the shared Gamedata before the box
 * closes back to Selection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class ShopScreen : GameScreenBase
    {
        /// <summary>
        /// Selection is browsing. BuyQuestion and Message both show the popup box. Done is set when
        /// leaving, and Update then handles no more input.
        /// </summary>
        public enum State
        {
            Selection,
            BuyQuestion,
            Message,
            Done
        }

        /// <summary>
        /// Only meaningful while State is BuyQuestion or Message: Open grows the box, Input accepts
        /// keys, and Close shrinks it and then returns State to Selection.
        /// </summary>
        public enum MessageState
        {
            None,
            Open,
            Input,
            Close
        }

        private State state = State.Selection;
        private MessageState messageState = MessageState.None;

        private Texture2D shopTexture, itemTexture, msgTexture;
        private string messageText = "";
        /// <summary>
        /// Pulses between 0 and 1 at 2.5 per second, so each fade in or out takes 0.4 s; it scales
        /// the selection cursor's opacity.
        /// </summary>
        private float cursorAlpha = 1.0f;
        private int cursorPosition = 0;
        /// <summary>
        /// True while cursorAlpha is rising, false while it is falling.
        /// </summary>
        private bool cursorDirection = false;
        /// <summary>
        /// Each rel flag is true once its button has been seen released; a press is acted on only
        /// while the flag is true and clears it, so holding a button fires once.
        /// </summary>
        private bool relRight = false;
        private bool relLeft = false;
        private bool relDown = false;
        private bool relUp = false;
        /// <summary>
        /// relAction1 and relStart are shared by UpdateSelection and UpdateMessage, so the press
        /// that opens a popup cannot also confirm it on the next frame while still held.
        /// </summary>
        private bool relAction1 = false;
        private bool relStart = false;

        private BGObject[] bgObjects;
        /// <summary>
        /// One 192x192 background tile drifting up and left; the screen uses four of them in a 2x2
        /// grid so the pattern wraps endlessly.
        /// </summary>
        public class BGObject : GameObjectBase
        {
            public BGObject(Vector2 position) : base(position)
            {
                sprite = new Sprite("Sprites\\shop_screen", 192, 192);
                sprite.AddFrame(new Point(0, 212), 0.1f);

                CurrentMovement = new Vector2(-8f, -8f);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // A tile that has moved a full tile width past the left edge jumps to 192, behind
                // the other tile in its row; e.g. the tile starting at X 0 reaches -192 and
                // reappears at 192.
                if (X <= -192f)
                {
                    X = 192f;
                }

                if (Y <= -192f)
                {
                    Y = 192f;
                }
            }
        }

        /// <summary>
        /// Open fraction of the popup, 0 to 1; it scales both the box height and its opacity, and
        /// at 4 per second a full open or close takes 0.25 s.
        /// </summary>
        private float messageStep = 0f;
        /// <summary>
        /// 0 means YES and 1 means NO in the buy question; DecideSelection resets it to YES each
        /// time.
        /// </summary>
        private int buyItemCursor = 0;
        /// <summary>
        /// Frame 0 to 2 of the yes/no arrow animation, advanced every 0.1 s by UpdateMessage.
        /// </summary>
        private int cursorFrame = 0;
        private float cursorStep = 0;

        /// <summary>
        /// These strings are cached for Draw and rebuilt only by RefreshTexts and
        /// RefreshBoltString, so any change to Gamedata must be followed by those calls.
        /// </summary>
        private string boltStr = "";
        private string itemNameStr = "ONE UP";
        private string priceStr = "40";
        private string descStr = "";
        private bool soldOut = false;

        public ShopScreen() : base()
        {
            shopTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\shop_screen");
            itemTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\items");
            msgTexture = GameManager.Instance.Content.Load<Texture2D>("Sprites\\titlescreen_box");

            // setup bg items
            bgObjects = new BGObject[4];
            bgObjects[0] = new BGObject(new Vector2(0f, 0f));
            bgObjects[1] = new BGObject(new Vector2(192f, 0f));
            bgObjects[2] = new BGObject(new Vector2(0f, 192f));
            bgObjects[3] = new BGObject(new Vector2(192f, 192f));

            RefreshTexts();
            RefreshBoltString();
        }

        /// <summary>
        /// D3 pads to at least three digits, e.g. 7 bolts shows as "007"; values over 999 print
        /// with more digits.
        /// </summary>
        private void RefreshBoltString()
        {
            this.boltStr = GameManager.Instance.Gamedata.PlayerBolts.ToString("D3");
        }

        /// <summary>
        /// Maps cursorPosition 0 to 4 onto the name, price and description texts. The prices here
        /// are separate literals from the checks in DecideSelection and the deductions in BuyItem,
        /// so all three must change together.
        /// </summary>
        private void RefreshTexts()
        {
            // Cleared first so that only the two one-time upgrades, positions 2 and 3, can mark
            // themselves sold out.
            soldOut = false;

            // one up
            if (this.cursorPosition == 0)
            {
                this.itemNameStr = "ONE UP";
                this.priceStr = "40";
                // The stock count is read when this runs, which is why BuyItem calls RefreshTexts
                // after changing the lives.
                this.descStr = "Gives you an extra\nlife.\n\n\nStock: " + GameManager.Instance.Gamedata.PlayerLives + " / 9";
            }
            // energy tank
            else if (this.cursorPosition == 1)
            {
                this.itemNameStr = "E-TANK";
                this.priceStr = "50";
                this.descStr = "Fully restores your\nhealth once.\nUse in menue.\n\n" + "Stock: " + GameManager.Instance.Gamedata.PlayerETanks + " / 9";
            }
            // i-enhancer
            else if (this.cursorPosition == 2)
            {
                this.itemNameStr = "I-ENHANCER";
                this.priceStr = "450";

                this.descStr = "Upgrades your\ndefensive module.\nYou stay \ninvulnerable longer\nafter getting hit.";

                if (GameManager.Instance.Gamedata.PlayerHasIEnhancer == true)
                {
                    this.soldOut = true;
                }
            }
            // power chip
            else if (this.cursorPosition == 3)
            {
                this.itemNameStr = "POWER CHIP";
                this.priceStr = "999";

                this.descStr = "Upgrades your\noffensive module.\nYou can charge up\nyour shot. Hold\nthe SHOOT button.";

                if (GameManager.Instance.Gamedata.PlayerHasPowerChip == true)
                {
                    this.soldOut = true;
                }
            }
            // leave shop
            else if (this.cursorPosition == 4)
            {
                this.itemNameStr = "LEAVE THE SHOP.";
                this.priceStr = "";

                this.descStr = "";
            }
        }

        /// <summary>
        /// World and GUI drawing use the same uniform scale, so all coordinates in Draw are in the
        /// unscaled screen space.
        /// </summary>
        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        /// <summary>
        /// Draws in layers: the scrolling background, then the shop frame, bolt count, item icons
        /// and labels, the pulsing cursor, and the popup box on top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            foreach (BGObject bg in bgObjects)
            {
                bg.Draw(spriteBatch);
            }

            if (this.shopTexture != null && this.itemTexture != null)
            {
                spriteBatch.Draw(shopTexture, new Vector2(0f, 0f), new Rectangle(0, 0, 192, 176), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, this.boltStr, new Vector2(33f, 159f), Color.White);

                // draw the items:
                spriteBatch.Draw(itemTexture, new Vector2(19f, 42f), new Rectangle(0, 64, 16, 16), Color.White);      // one up
                spriteBatch.Draw(itemTexture, new Vector2(65f, 42f), new Rectangle(0, 96, 16, 16), Color.White);      // e-tank

                // An upgrade the player already owns is drawn half-transparent gray, matching the
                // SOLD OUT label.
                if (GameManager.Instance.Gamedata.PlayerHasIEnhancer == false)
                {
                    spriteBatch.Draw(itemTexture, new Vector2(111f, 42f), new Rectangle(0, 128, 16, 16), Color.White);      // i-enhancer
                }
                else
                {
                    spriteBatch.Draw(itemTexture, new Vector2(111f, 42f), new Rectangle(0, 128, 16, 16), Color.Gray * 0.5f);      // i-enhancer
                }

                if (GameManager.Instance.Gamedata.PlayerHasPowerChip == false)
                {
                    spriteBatch.Draw(itemTexture, new Vector2(157f, 42f), new Rectangle(16, 128, 16, 16), Color.White);      // power chip
                }
                else
                {
                    spriteBatch.Draw(itemTexture, new Vector2(157f, 42f), new Rectangle(16, 128, 16, 16), Color.Gray * 0.5f);      // power chip
                }

                spriteBatch.DrawString(GameManager.Instance.GameFont, "BOLT SHOP", new Vector2(60f, 10f), Color.White);
                spriteBatch.DrawString(GameManager.Instance.GameFont, "DONE!", new Vector2(122f, 159f), Color.White);

                spriteBatch.DrawString(GameManager.Instance.GameFont, this.itemNameStr, new Vector2(18f, 82f), Color.CornflowerBlue);

                // Item cursor x is 11 + position * 46. Item 2 gives 103, 8 px left of its icon at
                // 111; the icons sit at 19, 65, 111 and 157.
                if (this.cursorPosition <= 3)
                {
                    if (this.soldOut == false)
                    {
                        spriteBatch.DrawString(GameManager.Instance.GameFont, "Cost: " + this.priceStr, new Vector2(103f, 82f), Color.Yellow);
                    }
                    else
                    {
                        spriteBatch.DrawString(GameManager.Instance.GameFont, "SOLD OUT", new Vector2(103f, 82f), Color.DarkGreen);
                    }

                    spriteBatch.DrawString(GameManager.Instance.GameFont, this.descStr, new Vector2(18f, 94f), Color.White);

                    // selection cursor:
                    spriteBatch.Draw(shopTexture, new Vector2(11f + this.cursorPosition * 46f, 34f), new Rectangle(2, 180, 32, 32), Color.White * cursorAlpha);
                }
                else if (this.cursorPosition == 4)
                {
                    // draw cursor around the done text
                    spriteBatch.Draw(shopTexture, new Vector2(99f, 151f), new Rectangle(38, 180, 82, 23), Color.White * cursorAlpha);
                }

                if (this.state == State.Message || this.state == State.BuyQuestion)
                {
                    // Box height follows messageStep, e.g. at 0.5 it is 29 of its 58 px tall.
                    spriteBatch.Draw(msgTexture, new Rectangle(7, 50, 177, (int)(58f * messageStep)), Color.White * messageStep);

                    // Text appears only once the box is fully open, so it is never drawn over a
                    // half-grown box.
                    if (this.messageState == MessageState.Input)
                    {
                        spriteBatch.DrawString(GameManager.Instance.GameFont, this.messageText, new Vector2(16f, 60f), Color.White);

                        if (this.state == State.BuyQuestion)
                        {
                            spriteBatch.DrawString(GameManager.Instance.GameFont, "YES", new Vector2(32f, 88f), Color.White);
                            // The arrow's x is 22 + buyItemCursor * 39, which gives 22 before YES
                            // and 61 before NO. Its source rectangle steps 10 px per cursorFrame.
                            spriteBatch.DrawString(GameManager.Instance.GameFont, "NO", new Vector2(72f, 88f), Color.White);

                            // draw cursor
                            spriteBatch.Draw(shopTexture, new Vector2(22f + buyItemCursor * 39f, 87f), new Rectangle(128 + this.cursorFrame * 10, 180, 10, 10), Color.White);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only while State is BuyQuestion or Message. It advances the box animation, reads
        /// confirm and yes/no input in the Input phase, and animates the arrow.
        /// </summary>
        private void UpdateMessage(float deltaTime)
        {
            // update the message window
            if (this.messageState == MessageState.Open)
            {
                // resize message box
                this.messageStep += deltaTime * 4.0f;

                if (this.messageStep >= 1f)
                {
                    this.messageStep = 1f;
                    // The box only accepts input after it reaches full size.
                    this.messageState = MessageState.Input;
                }
            }
            else if (this.messageState == MessageState.Input)
            {
                // check player input
                // check continue input
                if ((InputManager.IsKeyDown_Action1() == true))
                {
                    if (this.relAction1 == true)
                    {
                        this.relAction1 = false;

                        if (this.state == State.Message)
                        {
                            AudioPlayer.PlaySound("decide1");
                            this.messageState = MessageState.Close;
                        }
                        else if (this.state == State.BuyQuestion)
                        {
                            // YES buys without checking the price again; DecideSelection already
                            // checked it before opening the question. BuyItem sets Close itself.
                            if (this.buyItemCursor == 0)
                            {
                                // yes
                                BuyItem();
                            }
                            else
                            {
                                // no
                                AudioPlayer.PlaySound("decide1");
                                this.messageState = MessageState.Close;
                            }
                        }

                        // Returning here keeps the Start check and the arrow keys from acting in
                        // the same frame as the confirm.
                        return;
                    }
                }
                else
                {
                    this.relAction1 = true;
                }

                // Start works the same way as Action1, so either button confirms.
                if ((InputManager.IsKeyDown_Start() == true))
                {
                    if (this.relStart == true)
                    {
                        this.relStart = false;

                        if (this.state == State.Message)
                        {
                            AudioPlayer.PlaySound("decide1");
                            this.messageState = MessageState.Close;
                        }
                        else if (this.state == State.BuyQuestion)
                        {
                            if (this.buyItemCursor == 0)
                            {
                                // yes
                                BuyItem();
                            }
                            else
                            {
                                // no
                                AudioPlayer.PlaySound("decide1");
                                this.messageState = MessageState.Close;
                            }
                        }

                        return;
                    }
                }
                else
                {
                    this.relStart = true;
                }

                if (this.state == State.BuyQuestion)
                {
                    // Not edge-triggered, but the cursor only changes when it is on the other
                    // choice, so holding a direction plays the sound once.
                    if ((InputManager.IsKeyDown_DirectionRight() == true))
                    {
                        if (this.buyItemCursor == 0)
                        {
                            AudioPlayer.PlaySound("cursor1");
                            this.buyItemCursor = 1;
                        }
                    }
                    else if ((InputManager.IsKeyDown_DirectionLeft() == true))
                    {
                        if (this.buyItemCursor == 1)
                        {
                            AudioPlayer.PlaySound("cursor1");
                            this.buyItemCursor = 0;
                        }
                    }
                }
            }
            else if (this.messageState == MessageState.Close)
            {
                // resize message box
                this.messageStep -= deltaTime * 4.0f;

                if (this.messageStep <= 0f)
                {
                    this.messageStep = 0f;
                    this.messageState = MessageState.None;
                    // Browsing resumes only after the box has fully shrunk.
                    this.state = State.Selection;
                }
            }

            // update cursor sprite
            this.cursorStep += deltaTime;

            // Runs in every message phase, cycling frames 0, 1, 2, 0.
            if (this.cursorStep >= 0.1f)
            {
                this.cursorStep = 0f;
                this.cursorFrame += 1;

                if (this.cursorFrame > 2)
                {
                    this.cursorFrame = 0;
                }
            }
        }

        /// <summary>
        /// Assumes DecideSelection already checked bolts and stock for the current cursorPosition.
        /// It deducts that item's price and grants it in the shared Gamedata.
        /// </summary>
        private void BuyItem()
        {
            if (this.cursorPosition == 0)
            {
                AudioPlayer.PlaySound("one_up");
                GameManager.Instance.Gamedata.PlayerLives += 1;
                GameManager.Instance.Gamedata.PlayerBolts -= 40;
            }
            else if (this.cursorPosition == 1)
            {
                AudioPlayer.PlaySound("one_up");
                GameManager.Instance.Gamedata.PlayerETanks += 1;
                GameManager.Instance.Gamedata.PlayerBolts -= 50;
            }
            else if (this.cursorPosition == 2)
            {
                AudioPlayer.PlaySound("decide1");
                GameManager.Instance.Gamedata.PlayerHasIEnhancer = true;
                GameManager.Instance.Gamedata.PlayerBolts -= 450;
            }
            else if (this.cursorPosition == 3)
            {
                AudioPlayer.PlaySound("decide1");
                GameManager.Instance.Gamedata.PlayerHasPowerChip = true;
                GameManager.Instance.Gamedata.PlayerBolts -= 999;
            }

            // Refreshing after the change makes the new bolt count, stock number or SOLD OUT label
            // show at once.
            RefreshBoltString();
            RefreshTexts();

            // Only the box is told to close; UpdateMessage's Close phase later returns State to
            // Selection.
            this.messageState = MessageState.Close;
        }

        /// <summary>
        /// The cursor pulse and background scroll run in every state, including Done during the
        /// fade-out.
        /// </summary>
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (this.cursorDirection == true)
            {
                this.cursorAlpha += deltaTime * 2.5f;

                if (this.cursorAlpha >= 1f)
                {
                    this.cursorAlpha = 1f;
                    this.cursorDirection = false;
                }
            }
            else
            {
                this.cursorAlpha -= deltaTime * 2.5f;

                if (this.cursorAlpha <= 0f)
                {
                    this.cursorAlpha = 0f;
                    this.cursorDirection = true;
                }
            }

            // update bg items
            foreach (BGObject bg in bgObjects)
            {
                bg.Update(deltaTime);
            }

            // Done matches neither branch, so no input is read after leaving.
            if (this.state == State.Selection)
            {
                UpdateSelection(deltaTime);
            }
            else if (this.state == State.BuyQuestion || this.state == State.Message)
            {
                UpdateMessage(deltaTime);
            }
        }

        /// <summary>
        /// Positions 0 to 3 form a row of items and 4 is the DONE button. Down from any item jumps
        /// to 4, Up from 4 jumps to 0, Right stops at 3, and Left works only within the item row.
        /// </summary>
        private void UpdateSelection(float deltaTime)
        {
            // check confirm button
            if (InputManager.IsKeyDown_Action1())
            {
                if (this.relAction1 == true)
                {
                    this.relAction1 = false;

                    DecideSelection();
                    // Returning keeps direction keys from moving the cursor in the same frame a
                    // decision opened a popup or left the shop.
                    return;
                }
            }
            else
            {
                this.relAction1 = true;
            }

            // check start button
            if (InputManager.IsKeyDown_Start())
            {
                if (this.relStart == true)
                {
                    this.relStart = false;

                    DecideSelection();
                    return;
                }
            }
            else
            {
                this.relStart = true;
            }

            if (InputManager.IsKeyDown_DirectionDown())
            {
                if (this.relDown == true)
                {
                    this.relDown = false;

                    // Only items move down; when already on DONE the press is consumed and nothing
                    // happens.
                    if (this.cursorPosition < 4)
                    {
                        this.cursorPosition = 4;
                        AudioPlayer.PlaySound("cursor2");
                        RefreshTexts();
                        return;
                    }
                }
            }
            else
            {
                this.relDown = true;
            }

            if (InputManager.IsKeyDown_DirectionUp())
            {
                if (this.relUp == true)
                {
                    this.relUp = false;

                    // Up always goes to item 0, e.g. item 2 then Down then Up lands on 0, not 2.
                    if (this.cursorPosition > 3)
                    {
                        this.cursorPosition = 0;
                        AudioPlayer.PlaySound("cursor2");
                        RefreshTexts();
                        return;
                    }
                }
            }
            else
            {
                this.relUp = true;
            }

            if (InputManager.IsKeyDown_DirectionRight())
            {
                if (this.relRight == true)
                {
                    this.relRight = false;

                    if (this.cursorPosition < 3)
                    {
                        this.cursorPosition += 1;
                        AudioPlayer.PlaySound("cursor2");
                        RefreshTexts();
                    }
                }
            }
            else
            {
                this.relRight = true;
            }

            if (InputManager.IsKeyDown_DirectionLeft())
            {
                if (this.relLeft == true)
                {
                    this.relLeft = false;

                    // The upper bound stops Left from moving DONE (4) into the item row.
                    if (this.cursorPosition > 0 && this.cursorPosition < 4)
                    {
                        this.cursorPosition -= 1;
                        AudioPlayer.PlaySound("cursor2");
                        RefreshTexts();
                    }
                }
            }
            else
            {
                this.relLeft = true;
            }
        }

        /// <summary>
        /// For items it checks bolts first and stock or ownership second. A player who owns an
        /// upgrade but lacks bolts therefore sees the not-enough-bolts message.
        /// </summary>
        private void DecideSelection()
        {
            if (this.cursorPosition >= 4)
            {
                AudioPlayer.PlaySound("decide1");
                this.state = State.Done;
                // Setting Done first stops further input while the fade runs.
                GameManager.Instance.FadeToScreen(new StageSelectScreen());
            }
            else
            {
                this.buyItemCursor = 0;

                // check if player already bought the item and / or cannot afford it
                if (this.cursorPosition == 0)
                {
                    if (GameManager.Instance.Gamedata.PlayerBolts < 40)
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("YOU DON'T HAVE\nENOUGH BOLTS TO\nBUY THIS ITEM!");
                    }
                    else
                    {
                        // The limit of 9 matches the "/ 9" shown by RefreshTexts.
                        if (GameManager.Instance.Gamedata.PlayerLives >= 9)
                        {
                            AudioPlayer.PlaySound("wrong_input");
                            ShowMessage("YOU CAN'T CARRY\nMORE OF THIS ITEM!");
                        }
                        else
                        {
                            // Opens the box like ShowMessage but in BuyQuestion, so UpdateMessage
                            // offers YES/NO instead of a plain close.
                            AudioPlayer.PlaySound("decide1");
                            this.messageText = "BUY THE ONE-UP?";
                            this.messageState = MessageState.Open;
                            this.messageStep = 0f;

                            this.state = State.BuyQuestion;
                        }
                    }
                }
                else if (this.cursorPosition == 1)
                {
                    if (GameManager.Instance.Gamedata.PlayerBolts < 50)
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("YOU DON'T HAVE\nENOUGH BOLTS TO\nBUY THIS ITEM!");
                    }
                    else
                    {
                        if (GameManager.Instance.Gamedata.PlayerETanks >= 9)
                        {
                            AudioPlayer.PlaySound("wrong_input");
                            ShowMessage("YOU CAN'T CARRY\nMORE OF THIS ITEM!");
                        }
                        else
                        {
                            AudioPlayer.PlaySound("decide1");
                            this.messageText = "BUY THE E-TANK?";
                            this.messageState = MessageState.Open;
                            this.messageStep = 0f;

                            this.state = State.BuyQuestion;
                        }
                    }
                }
                else if (this.cursorPosition == 2)
                {
                    if (GameManager.Instance.Gamedata.PlayerBolts < 450)
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("YOU DON'T HAVE\nENOUGH BOLTS TO\nBUY THIS ITEM!");
                    }
                    else
                    {
                        if (GameManager.Instance.Gamedata.PlayerHasIEnhancer == true)
                        {
                            AudioPlayer.PlaySound("wrong_input");
                            ShowMessage("YOU HAVE ALREADY\nPURCHASED THIS ITEM!");
                        }
                        else
                        {
                            AudioPlayer.PlaySound("decide1");
                            this.messageText = "BUY THE I-ENHANCER?";
                            this.messageState = MessageState.Open;
                            this.messageStep = 0f;

                            this.state = State.BuyQuestion;
                        }
                    }
                }
                else if (this.cursorPosition == 3)
                {
                    if (GameManager.Instance.Gamedata.PlayerBolts < 999)
                    {
                        AudioPlayer.PlaySound("wrong_input");
                        ShowMessage("YOU DON'T HAVE\nENOUGH BOLTS TO\nBUY THIS ITEM!");
                    }
                    else
                    {
                        if (GameManager.Instance.Gamedata.PlayerHasPowerChip == true)
                        {
                            AudioPlayer.PlaySound("wrong_input");
                            ShowMessage("YOU HAVE ALREADY\nPURCHASED THIS ITEM!");
                        }
                        else
                        {
                            AudioPlayer.PlaySound("decide1");
                            this.messageText = "BUY THE POWER CHIP?";
                            this.messageState = MessageState.Open;
                            this.messageStep = 0f;

                            this.state = State.BuyQuestion;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens an information popup; confirming only closes it, and State returns to Selection
        /// when the box has shrunk.
        /// </summary>
        private void ShowMessage(string text)
        {
            this.messageStep = 0f;
            this.messageState = MessageState.Open;
            this.messageText = text;
            this.state = State.Message;
        }
    }
}
