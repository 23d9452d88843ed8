/*
 * Runs the closing sequence as a timed state machine. A spinning sprite is launched up and to the
 * right until it leaves the view. After a 2 s pause the victory jingle plays, and 5 s later the
 * player takes its jetpack sprite and rises out of view, which fades to the ending screen. The two
 * timed states share timeStep, which is reset at each handover.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using QuariNia.Screens;

namespace QuariNia.GameObjects
{
    public class LeakFlyAway : GameObjectBase
    {
        public enum State
        {
            FlyAway,
            Wait,
            PlayJingle,
            HHFlyAway,
            Done
        }

        #region Fields
        private State state = State.FlyAway;

        private float angle;

        private float timeStep;
        #endregion

        #region Constructors
        public LeakFlyAway(Vector2 position)
            :base(position)
        {
            this.sprite = new Sprite("Sprites\\ending", 26, 31);
            sprite.AddFrame(new Point(0, 0), 0.1f);

            // The starting velocity is 100 to the right and 300 upward, since negative Y is up on
            // screen.
            this.currentMovement = new Vector2(100f, -300f);
        }
        #endregion

        #region Methods
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (sprite != null)
            {
                // The origin (13, 15) is about the centre of the 26x31 frame, so the sprite spins
                // around its middle.
                sprite.Draw(spriteBatch, this.position, this.flipMode, 1f, this.angle, new Vector2(13f, 15f));
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            switch (state)
            {
                case State.FlyAway:
                    // The sprite spins at 20 radians per second.
                    angle += deltaTime * 20f;
                    if (!IsInsideView())
                    {
                        AudioPlayer.PlaySound("garbageBurst");
                        state = State.Wait;
                    }
                    break;
                    
                case State.Wait:
                    timeStep += deltaTime;
                    if (timeStep >= 2f)
                    {
                        timeStep = 0f;
                        AudioPlayer.PlayMusic("victory", false);
                        state = State.PlayJingle;
                    }
                    break;

                case State.PlayJingle:
                    timeStep += deltaTime;
                    if (timeStep >= 5f)
                    {
                        timeStep = 0f;
                        state = State.HHFlyAway;

                        // The jetpack sprite is set only once, on entering HHFlyAway.
                        Player player = Utils.GetPlayer();
                        if (player != null)
                        {
                            player.SetSprite(Player.SpriteIndex.JetPack);
                        }
                    }
                    break;

                case State.HHFlyAway:
                    Player player1 = Utils.GetPlayer();
                    if (player1 != null)
                    {
                        // In this state the sequence animates and moves the player itself, at 50
                        // px per second upward. The jetpack sound is restarted whenever it is not
                        // already playing.
                        player1.UpdateSpriteAnimation(deltaTime);

                        player1.Y -= 50f * deltaTime;
                        AudioPlayer.PlaySoundWhenNotPlaying("jetpack");

                        if (!player1.IsInsideView())
                        {
                            // State becomes Done before the fade, so FadeToScreen is requested
                            // only once.
                            state = State.Done;
                            GameManager.Instance.FadeToScreen(new EndingScreen());
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
