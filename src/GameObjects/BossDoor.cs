/*
 * A door built from 4-pixel strips in two rows or columns that stays solid until the player pushes
 * fully against it. It then hides strips one by one, starts a 32-pixel screen transition and shows
 * the strips again behind the player. Update drives a State machine (WaitingForEnter, Opening,
 * MovingPlayerIn, Closing, Closed). The step from MovingPlayerIn to Closing comes only from the
 * ScreenTransitionFinished callback handed to the map screen. currentVisibleParts is shared by
 * both strip animations. Once closed, a plain door returns control to the player; a final-boss
 * door spawns a cutscene object instead.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class BossDoor : GameObjectBase
    {
        public enum OpenDirection
        {
            Right,
            Left,
            Down
        }

        public enum State
        {
            WaitingForEnter,
            Opening,
            MovingPlayerIn,
            Closing,
            Closed
        }

        /// <summary>
        /// Direction the player travels through the door; Down lays the door out horizontally.
        /// </summary>
        OpenDirection openDirection;

        /// <summary>
        /// One flag per 4-pixel strip along the door's length, four strips for each 16-pixel tile.
        /// </summary>
        bool[] partsVisible;
        Sprite partSprite;
        State state;
        /// <summary>
        /// Index of the strip the next opening step hides (counting down) or the next closing step
        /// shows (counting up); -1 means fully open and partsVisible.Length means fully closed.
        /// </summary>
        int currentVisibleParts;
        /// <summary>
        /// Seconds gathered toward the next strip change, reset to 0 at each change.
        /// </summary>
        float openCloseStep;
        bool boss;
        bool miniBoss;
        bool finalBoss;

        public BossDoor(Vector2 position, int widthInTiles, int heightInTiles, OpenDirection openDirection, bool boss = false, int color=0, bool miniBoss = false, bool finalBoss = false) : base(position)
        {
            this.openDirection = openDirection;
            this.boss = boss;
            this.miniBoss = miniBoss;
            this.finalBoss = finalBoss;

            if (openDirection == OpenDirection.Down)
            {
                // For example, a 3-tile-wide Down door gets 12 strips and a 48x32 hit box.
                partsVisible = new bool[widthInTiles * 4];
                this.hitBox = new Rectangle(0, 0, widthInTiles * 16, 32);
            }
            else
            {
                partsVisible = new bool[heightInTiles * 4];
                this.hitBox = new Rectangle(0, 0, 32, heightInTiles * 16);
            }

            // Solid, so the player is blocked while the door is shut.
            this.isSolid = true;

            for (int i = 0; i < partsVisible.Length; i++)
                partsVisible[i] = true;

            // Opening starts at the last strip, so strips disappear from the far end toward index
            // 0.
            this.currentVisibleParts = partsVisible.Length - 1;


            this.partSprite = new Sprite("Sprites\\boss_door", 16, 4);
            // Color picks a 4-pixel-high row of the door texture; color 2 reads from y=8.
            this.partSprite.AddFrame(new Point(0, color * 4), 0.1f);

            this.isPersistent = true;
            this.state = State.WaitingForEnter;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (openDirection == OpenDirection.Down)
            {
                for (int i = 0; i < partsVisible.Length; i++)
                {
                    if (partsVisible[i] == true)
                    {
                        // For Down doors each strip is rotated a quarter turn, and two copies 16
                        // pixels apart cover the 32-pixel depth of the hit box.
                        partSprite.Draw(spriteBatch, new Vector2(position.X + 4 + (i * 4), position.Y), SpriteEffects.None, 1, MathHelper.PiOver2);
                        partSprite.Draw(spriteBatch, new Vector2(position.X + 4 + (i * 4), position.Y + 16), SpriteEffects.None, 1, MathHelper.PiOver2);
                    }
                }
            }
            else
            {
                for (int i = 0; i < partsVisible.Length; i++)
                {
                    if (partsVisible[i])
                    {
                        // Side doors draw two 16-pixel-wide copies of each strip side by side,
                        // matching the 32-pixel-wide hit box.
                        partSprite.Draw(spriteBatch, new Vector2(position.X + 0, position.Y + (i * 4)), SpriteEffects.None);
                        partSprite.Draw(spriteBatch, new Vector2(position.X + 16, position.Y + (i * 4)), SpriteEffects.None);
                    }
                }
            }
        }

        public override void Update(float deltaTime)
        {
            switch (state)
            {
                case State.WaitingForEnter:
                    Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                    if (player != null)
                    {
                        // Rectangle is a struct, so these are copies and shifting them leaves the
                        // real hit boxes unchanged.
                        Rectangle playerHitBox = player.MovedHitBox;
                        Rectangle doorHitBox = this.MovedHitBox;
                        switch (openDirection)
                        {
                            // The door box moves one pixel toward the approaching player so
                            // touching counts as overlap. The player box is pushed 8 pixels onward
                            // and tested with SolidCollision, with this door passed in. The door
                            // therefore opens only when the player touches it and that shifted box
                            // is not reported as blocked.
                            case OpenDirection.Right:
                                doorHitBox.X -= 1;
                                playerHitBox.X += 8;
                                break;
                            case OpenDirection.Left:
                                doorHitBox.X += 1;
                                playerHitBox.X -= 8;
                                break;
                            case OpenDirection.Down:
                                doorHitBox.Y -= 1;
                                playerHitBox.Y += 8;
                                break;
                        }

                        //will open when player hits door and he is fully inside the door
                        if (player.MovedHitBox.Intersects(doorHitBox) && !GameManager.Instance.CurrentMapScreen.SolidCollision(playerHitBox, this))
                        {
                            PlayerEnter(player);
                        }
                    }
                    break;

                case State.Opening:
                    //doors are opening
                    openCloseStep += deltaTime;
                    // With one strip per 0.04 s, a 12-strip door opens in about 0.48 s; time
                    // beyond 0.04 is dropped by the reset.
                    if (openCloseStep >= 0.04f)
                    {
                        openCloseStep = 0;
                        // The strip is hidden before the decrement, so hiding index 0 leaves the
                        // counter at -1 and triggers MovePlayerIn; Update has no case for
                        // MovingPlayerIn, so it idles until the callback.
                        partsVisible[currentVisibleParts] = false;
                        currentVisibleParts -= 1;
                        // The sound plays on every second strip.
                        if (currentVisibleParts % 2 == 0)
                            AudioPlayer.PlaySound("bossDoor");

                        //when finished open move player in boss room and let doors close
                        if (currentVisibleParts < 0)
                        {
                            MovePlayerIn();
                        }
                    }
                    break;

                case State.Closing:
                    //doors are closing
                    openCloseStep += deltaTime;
                    if (openCloseStep >= 0.04f)
                    {
                        openCloseStep = 0;
                        // Closing counts up from 0 (set by ScreenTransitionFinished), showing
                        // strips in the reverse of the opening order, and calls Closed once all
                        // are visible.
                        partsVisible[currentVisibleParts] = true;
                        currentVisibleParts += 1;
                        if (currentVisibleParts % 2 == 0)
                            AudioPlayer.PlaySound("bossDoor");

                        if (currentVisibleParts >= partsVisible.Length)
                        {
                            Closed();
                        }
                    }
                    break;
            }
        }

        void Closed()
        {
            // Only a door with neither flag calls SetState(Controllable) here. A plain boss door
            // does not restore control, and a final-boss door spawns CutsceneFinalBossStart 80
            // pixels right of the door.
            if (finalBoss == false)
            {
                if (boss == false)
                {
                    GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Controllable);
                }
            }
            else
            {
                CutsceneFinalBossStart cutScene = new CutsceneFinalBossStart(new Vector2(this.position.X + 80, this.position.Y));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(cutScene);
            }

            // Update has no case for Closed, so the door stays shut and solid from here on.
            state = State.Closed;
        }

        void MovePlayerIn()
        {
            //start move player
            MapScreen.ScreenTransitionDirection direction = MapScreen.ScreenTransitionDirection.Right;
            // Maps the opening direction to the transition direction, with Right as the default.
            if (openDirection == OpenDirection.Left)
                direction = MapScreen.ScreenTransitionDirection.Left;
            else if (openDirection == OpenDirection.Down)
                direction = MapScreen.ScreenTransitionDirection.Down;
            
            // The 32 passed equals the door's thickness; the callback switches the door to Closing
            // when the transition ends.
            GameManager.Instance.CurrentMapScreen.StartScreenTransition(direction, 32, ScreenTransitionFinished);
            state = State.MovingPlayerIn;
        }

        void PlayerEnter(Player player)
        {
            // A mini-boss door stays shut while EnemiesInRoom reports true; the check repeats on
            // every waiting frame.
            if (miniBoss == true && GameManager.Instance.CurrentMapScreen.EnemiesInRoom())
                return;

            // The player stays in Cutscene state through opening, transition and closing, until
            // Closed changes it.
            player.SetState(Player.State.Cutscene);

            //prepare door opening
            openCloseStep = 0;

            //reset player input and speed, so when player is already walking and touch the boss door it will stop walking into the boss chambers
            player.ResetMoveInput();
            player.CurrentMovement = new Vector2(0, 0);

            state = State.Opening;
        }

        void ScreenTransitionFinished()
        {
            // All strips are hidden at this point, so closing restarts from index 0.
            currentVisibleParts = 0;
            openCloseStep = 0;
            state = State.Closing;
        }
    }
}
