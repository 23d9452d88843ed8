/*
 * A block appears and disappears on a timed cycle. OnTick, driven by YokuBlockTimer, makes it
 * appear once the tick reaches start and vanish once the tick reaches end. After vanishing it
 * ignores ticks until StartNewTurn. Appearing plays a sound, makes the block solid and visible,
 * and plays a five-frame build-up animation. When that animation finishes, the block switches to a
 * still solid sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class YokuBlock: GameObjectBase
    {
        int start, end;
        Sprite sprAppear, sprSolid;
        bool active;
        bool waitForNewTurn;
        public YokuBlock(Vector2 position, int start, int end, string texturePath)
            : base(position)
        {
            this.start = start;
            this.end = end;
            sprAppear = new Sprite(texturePath, 16, 16);
            sprAppear.AddFrame(new Point(0, 0), 0.1f);
            sprAppear.AddFrame(new Point(16, 0), 0.1f);
            sprAppear.AddFrame(new Point(32, 0), 0.1f);
            sprAppear.AddFrame(new Point(48, 0), 0.1f);
            sprAppear.AddFrame(new Point(64, 0), 0.1f);
            sprAppear.SetActionOnFinished(new Action(AnimDone));

            sprSolid = new Sprite(texturePath, 16, 16);
            sprSolid.AddFrame(new Point(80, 0), 0.1f);
            
            this.hitBox = new Rectangle(0, 0, 16, 16);
            // The block starts hidden; solidity is only switched on in Appear.
            this.invisible = true;
        }

        private void AnimDone()
        {
            sprite = sprSolid;
        }

        public void OnTick(int tick)
        {
            // Without this latch the tick would still be at or past start after Disappear, and the
            // block would reappear at once. For example, with start 10, end 30 and a range of 40,
            // the block appears at tick 10, vanishes at 30, and ignores ticks 31 to 40 until the
            // next turn.
            if (!waitForNewTurn)
            {
                if (!active)
                {
                    if (tick >= start)
                    {
                        Appear();
                    }
                }
                else
                {
                    if (tick >= end)
                    {
                        Disappear();
                    }
                }
            }
        }
        private void Appear()
        {
            AudioPlayer.PlaySound("yoku");
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                if (MovedHitBox.Intersects(player.MovedHitBox))
                {
                    // A player whose bottom is at or above the block's vertical centre is lifted
                    // to stand on top. Subtracting the hitbox height and its y offset puts the
                    // hitbox bottom on the block's top. For example, with the block at Y 160 and a
                    // player hitbox at y 2 with height 14, player.Y becomes 144 and the hitbox
                    // bottom lands at 160.
                    if (player.MovedHitBox.Bottom <= MovedHitBox.Center.Y)
                    {
                        player.Y = Y - (player.HitBox.Height + player.HitBox.Y);
                    }
                }
            }

            // The reset makes the build-up animation replay from its first frame on every
            // appearance.
            sprAppear.Reset();
            sprite = sprAppear;
            this.invisible = false;
            this.isSolid = true;
            this.active = true;
        }

        private void Disappear()
        {
            waitForNewTurn = true;
            this.isSolid = false;
            this.invisible = true;
            this.active = false;
        }
        /// <summary>
        /// Clears the latch so the next OnTick can start the cycle again.
        /// </summary>
        public void StartNewTurn()
        {
            waitForNewTurn = false;
        }
    }
}
