/*
 * Runs the scripted scene before the final boss fight as a state machine that moves forward once
 * per Update call. Update walks the player right to x 1456, waits two seconds, drops in a LeakNPC
 * that falls until it lands, then waits one second and opens the first textbox. The states
 * Textbox1, Textbox2 and Textbox3 are left only through the callbacks Textbox1Done, Textbox2Done
 * and Textbox3Done, so the talk, laugh and energy-fill steps follow in the order in which each
 * textbox closes. Once the boss bar is full, the NPC is replaced by a LeakBotForm, control goes
 * back to the player and the cutscene deletes itself.
 */
using QuariNia.GuiObjects;
using QuariNia.GameObjects.Bosses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects
{
    public class CutsceneFinalBossStart : GameObjectBase
    {
        /// <summary>
        /// Update has no branch for Textbox1, Textbox2, Textbox3 or Done, so in those states it
        /// does nothing and waits for a textbox callback to change the state.
        /// </summary>
        public enum State { MovePlayerIn, Wait1, LeakAppear, Wait2, Textbox1, Textbox2, LeakLaughing, Textbox3, FillEnergy, Done }

        State state;

        LeakNPC leakObject;

        Player player;
        /// <summary>
        /// Seconds spent in the current timed state; Wait2, LeakLaughing and FillEnergy reset it on
        /// entry, while Wait1 relies on it starting at zero.
        /// </summary>
        float timeStep;

        public CutsceneFinalBossStart(Vector2 position) : base(position)
        {
            state = State.MovePlayerIn;
        }

            public override void Initialize()
        {
            // Update uses this cached player without a null check, so Initialize must run before
            // the first Update.
            player = Utils.GetPlayer();
            AudioPlayer.StopMusic();
        }

        public override void Update(float deltaTime)
        {
            if (state == State.MovePlayerIn)
            {
                // Lets the player fall and settle first; the walk to the right starts only once
                // the player is on the ground.
                player.UpdateOnlyMovement(deltaTime);
                if (player.IsOnGround == true)
                {
                    // Walks at 50 pixels per second; at 60 updates per second that is about 0.83
                    // pixels per frame.
                    player.X += 50 * deltaTime;
                    player.SetMoveInput();
                    player.UpdateSpriteAnimation(deltaTime);
                    if (player.Position.X >= 1456)
                    {
                        player.ResetMoveInput();
                        player.SetSprite(Player.SpriteIndex.Stand);
                        // Snaps back the overshoot of the last frame so the player always stops
                        // exactly at 1456.
                        player.X = 1456;
                        state = State.Wait1;
                    }
                }                
            }
            else if (state == State.Wait1)
            {
                timeStep += deltaTime;
                if (timeStep >= 2)
                {
                    leakObject = new LeakNPC(new Vector2(1552, 512));
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(leakObject);
                    leakObject.SetSprite(LeakNPC.SpriteIndex.Fall);

                    state = State.LeakAppear;
                }
            }
            else if (state == State.LeakAppear)
            {
                // The NPC is 40 pixels tall, so Y + 40 is its bottom; it keeps falling while that
                // bottom is above the floor line at 704 - 16 = 688. MovementY grows by
                // GravityForce on every call, not scaled by deltaTime.
                if((leakObject.Y + 40) < 704 - 16)
                {
                    leakObject.MovementY += GameManager.Instance.GravityForce;
                }
                else
                {
                    leakObject.MovementY = 0;
                    // Sets Y to 648 so the bottom rests exactly on 688.
                    leakObject.Y = 704 - 16 - 40;
                    leakObject.SetSprite(LeakNPC.SpriteIndex.Stand);
                    AudioPlayer.PlaySound("landing");

                    // Resets the timer because Wait2 counts from zero.
                    timeStep = 0;
                    state = State.Wait2;
                }
            }
            else if (state == State.Wait2)
            {
                timeStep += deltaTime;
                if (timeStep >= 1)
                {
                    // Textbox1Done is passed in as the callback, and the state stays Textbox1
                    // until it runs; \n breaks the text into lines.
                    Textbox textbox = new Textbox("You've come\nfar, TelvoVel!\nBut this is as\nfar as you will\ngo!!", Textbox.Face.LEAK, Color.Violet, Textbox.BoxPosition.Upper, Textbox1Done);
                    GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(textbox);

                    state = State.Textbox1;
                }
            }
            else if (state == State.LeakLaughing)
            {
                timeStep += deltaTime;
                if (timeStep >= 1)
                {
                    // Ends the laugh animation that Textbox2Done started.
                    leakObject.SetSprite(LeakNPC.SpriteIndex.Stand);
                    Textbox textbox = new Textbox("You are a funny\nlittle class C\nheadroid...#I'll crush you!", Textbox.Face.LEAK, Color.Violet, Textbox.BoxPosition.Upper, Textbox3Done);
                    GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(textbox);

                    state = State.Textbox3;
                }
            }
            else if (state == State.FillEnergy)
            {
                timeStep += deltaTime;
                // Every 0.1 seconds this adds one point of boss health with a sound, and the timer
                // resets each time.
                if (timeStep >= 0.1f)
                {
                    timeStep = 0;
                    AudioPlayer.PlaySound("health");
                    GameManager.Instance.CurrentMapScreen.BossHealth += 1;
                    // The fill ends once health passes 19; starting from 0 that takes 20 ticks,
                    // about two seconds.
                    if (GameManager.Instance.CurrentMapScreen.BossHealth > 19)
                    {
                        // The fighting form appears at the NPC's position, and the NPC is flagged
                        // for removal.
                        LeakBotForm leakForm = new LeakBotForm(leakObject.Position);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(leakForm);
                        leakObject.Delete = true;

                        // Flags this cutscene object itself for removal; the Done state also keeps
                        // Update from doing anything more.
                        delete = true;
                        GameManager.Instance.CurrentMapScreen.GetPlayer().SetState(Player.State.Controllable);
                        state = State.Done;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the first textbox closes: it shows the player's reply and chains to
        /// Textbox2Done.
        /// </summary>
        private void Textbox1Done()
        {
            Textbox textbox = new Textbox("I will stop you!\nYour evil\nplans end\nhere and now!", Textbox.Face.TelvoVel, Color.DarkRed, Textbox.BoxPosition.Upper, Textbox2Done);
            GameManager.Instance.CurrentMapScreen.GUIObjectManager.AddGameObject(textbox);

            state = State.Textbox2;

        }
        /// <summary>
        /// Runs when the reply closes: it starts the laugh sound and animation and the one-second
        /// LeakLaughing wait in Update.
        /// </summary>
        private void Textbox2Done()
        {
            timeStep = 0;
            state = State.LeakLaughing;
            AudioPlayer.PlaySound("leak_laugh");
            leakObject.SetSprite(LeakNPC.SpriteIndex.Laugh);
        }

        /// <summary>
        /// Runs when the last textbox closes: it starts the two-part boss music, shows the boss bar
        /// and begins the energy fill.
        /// </summary>
        private void Textbox3Done()
        {
            timeStep = 0;
            AudioPlayer.PlayMusicTwoParts("boss_part1", "boss_part2", 6);
            GameManager.Instance.CurrentMapScreen.SetBossBar(new Point(72, 20));
            state = State.FillEnergy;
        }

        public class LeakNPC : GameObjectBase
        {
            public enum SpriteIndex { Stand, Fall, Laugh}

            Sprite sprStand;
            Sprite sprFalling;
            Sprite sprLaughing;


            public LeakNPC(Vector2 position) : base(position)
            {
                sprStand = new Sprite("Sprites\\leak_bot_form", 40, 40);
                sprStand.AddFrame(new Point(0, 0), 0.1f);

                sprFalling = new Sprite("Sprites\\leak_bot_form", 40, 40);
                sprFalling.AddFrame(new Point(40, 0), 0.1f);

                // The laugh cycles the frames at x 80 and x 120 and then goes back to the standing
                // frame at x 0.
                sprLaughing = new Sprite("Sprites\\leak_bot_form", 40, 40);
                sprLaughing.AddFrame(new Point(80, 0), 0.1f);
                sprLaughing.AddFrame(new Point(120, 0), 0.1f);
                sprLaughing.AddFrame(new Point(0, 0), 0.1f);
            }

            /// <summary>
            /// By default reset restarts the chosen animation; actionOnFinished, if given, is
            /// attached to the newly chosen sprite.
            /// </summary>
            public void SetSprite(SpriteIndex spriteIndex, bool reset = true, System.Action actionOnFinished = null)
            {
                if (spriteIndex == SpriteIndex.Stand)
                {
                    sprite = sprStand;
                }
                else if (spriteIndex == SpriteIndex.Fall)
                {
                    sprite = sprFalling;
                }
                else if (spriteIndex == SpriteIndex.Laugh)
                {
                    sprite = sprLaughing;
                }

                if (reset == true)
                {
                    sprite.Reset();
                }
                if (actionOnFinished != null)
                {
                    sprite.SetActionOnFinished(actionOnFinished);
                }
            }
        }
    }
}
