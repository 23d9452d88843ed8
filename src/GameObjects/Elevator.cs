/*
 * Solid platform that waits until the player stands on it, then moves vertically at a fixed speed
 * to endPositionY and stops there for good. It activates only when the player touches its top and
 * has no other solid ground below, apart from moving platforms. While it moves, it tells the
 * platform logic whether to move the player with it, using mimicScreenTransitionMovement, and
 * plays a repeating sound while on screen. On arrival, finished stops every further Update,
 * including base.Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace QuariNia.GameObjects
{
    public class Elevator : SolidMovingPlatform
    {
        bool active;
        int tileWidth;

        float speed;
        float endPositionY;
        bool finished;

        /// <summary>
        /// Starts at 0.3 against the 0.4 threshold, so the first sound plays 0.1 seconds after the
        /// elevator is in view.
        /// </summary>
        float soundStep = 0.3f;

        public Elevator(Vector2 position, int tileWidth, float speed, float endPositionY) : base(position)
        {
            this.tileWidth = tileWidth;
            this.endPositionY = endPositionY;
            this.speed = speed;

            // One 16-pixel tile high and tileWidth tiles wide; for example, 4 tiles make it 64
            // pixels wide.
            hitBox = new Rectangle(0, 0, 16 * tileWidth, 16);
            isSolid = true;
            isPersistent = true;

            sprite = new Sprite("Sprites\\elevator", 16, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < tileWidth; i++)
            {
                sprite.Draw(spriteBatch, new Vector2(position.X + (i * 16), position.Y), SpriteEffects.None);
            }
        }

        private void Activate()
        {
            // Adds frames to the existing single-frame sprite, giving the cycle 0, 16, 32, 48, 32,
            // 16; active keeps this from running twice.
            sprite.AddFrame(new Point(16, 0), 0.1f);
            sprite.AddFrame(new Point(32, 0), 0.1f);
            sprite.AddFrame(new Point(48, 0), 0.15f);
            sprite.AddFrame(new Point(32, 0), 0.1f);
            sprite.AddFrame(new Point(16, 0), 0.1f);

            // If endPositionY equals the current Y, the elevator moves up, and the upward arrival
            // check stops it on the next Update.
            if (endPositionY > position.Y)
            {
                currentMovement = new Vector2(0, speed);
            }
            else
            {
                currentMovement = new Vector2(0, -speed);
            }
            active = true;
        }
        

        public override void Update(float deltaTime)
        {
            if (finished == false)
            {
                base.Update(deltaTime);

                if (active == false)
                {
                    Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();
                    if (p != null)
                    {
                        Rectangle rectPlatformsCheck = MovedHitBox;
                        // Raising the box by 2 pixels lets a player who only touches the top,
                        // without overlapping, still count.
                        rectPlatformsCheck.Y -= 2;

                        if (rectPlatformsCheck.Intersects(p.MovedHitBox) == true)
                        {
                            Rectangle right = p.MovedHitBox;
                            // Probes 2 pixels below the player's feet.
                            right.Y += 2;

                            // Moving platforms are ignored here, so a hit means the player also
                            // stands on other solid ground, and the elevator stays idle.
                            if (GameManager.Instance.CurrentMapScreen.SolidCollision_IgnoreType(right, typeof(GameObjects.SolidMovingPlatform), null) == true)
                            {
                                return;
                            }

                            Activate();
                        }
                    }
                }
                else
                {
                    Player p = GameManager.Instance.CurrentMapScreen.GetPlayer();
                    if (p != null)
                    {
                        // The player's X must lie between the left edge - 8 and the right edge -
                        // 8, and the player's Y must be no more than 32 pixels above the top; for
                        // a top at 200, that means Y of at least 168.
                        if (p.Position.X >= position.X - 8 && p.Position.X <= (MovedHitBox.Right - 8) && p.Position.Y >= (MovedHitBox.Y - 32))
                        {
                            mimicScreenTransitionMovement = true;
                        }
                        else
                        {
                            mimicScreenTransitionMovement = false;
                        }
                    }
                    UpdateSound(deltaTime);

                    // Arrival counts only in the direction of travel, and setting Y removes any
                    // overshoot.
                    if (currentMovement.Y > 0 && position.Y >= endPositionY)
                    {
                        AudioPlayer.PlaySound("elevator_stop");
                        currentMovement = new Vector2(0, 0);
                        position.Y = endPositionY;
                        finished = true;

                        mimicScreenTransitionMovement = false;
                        // A new single-frame sprite drops the frames added in Activate.
                        sprite = new Sprite("Sprites\\elevator", 16, 16);
                        sprite.AddFrame(new Point(0, 0), 0.1f);
                    }
                    else if (currentMovement.Y < 0 && position.Y <= endPositionY)
                    {
                        AudioPlayer.PlaySound("elevator_stop");
                        currentMovement = new Vector2(0, 0);
                        position.Y = endPositionY;
                        finished = true;

                        mimicScreenTransitionMovement = false;
                        sprite = new Sprite("Sprites\\elevator", 16, 16);
                        sprite.AddFrame(new Point(0, 0), 0.1f);
                    }

                }
            }
        }

        private void UpdateSound(float deltaTime)
        {
            Rectangle camRect = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle;
            // soundStep keeps its value while the elevator is off camera and counts on once it is
            // back in view.
            if (camRect.Contains(MovedHitBox.Center))
            {
                soundStep += deltaTime;
                if (soundStep >= 0.4f)
                {
                    soundStep = 0;

                    AudioPlayer.PlaySound("elevator");
                }
            }
        }
    }
}
