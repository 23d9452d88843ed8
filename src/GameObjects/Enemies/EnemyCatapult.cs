/*
 * Runs a stationary brick-throwing enemy as a cycle of five states, driven by Update timers and
 * two animation-finished callbacks. Idle waits 0.6 s, then TryThrow starts the throw animation if
 * the catapult is in view and the player is within 112 px horizontally. When that animation ends,
 * ThrowFinished launches three bricks and holds the last frame. After 0.5 s in ThrownWait the arm
 * plays back, ThrownReturnFinished starts ReloadAmmo, and new ammo grows in over 2 s before Idle
 * resumes. Draw reads the same state and timeStep to place the ammo sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyCatapult : EnemyBase
    {
        public enum CatapultType
        {
            Bricks
        }

        private CatapultType catapultType;
        private Sprite sprIdle;
        private Sprite sprThrow;
        private Sprite sprThrowFinished;
        private Sprite sprThrowReturn;
        private Sprite sprAmmo;
        private Sprite sprBrick;
        /// <summary>
        /// Largest horizontal gap, in pixels, between the player's hit-box centre and this
        /// catapult's for which TryThrow starts a throw.
        /// </summary>
        private const float THROW_DISTANCE = 112;

        public enum FixedDirection
        {
            None,
            Left,
            Right,
        }

        public enum State
        {
            Idle,
            Throwing,
            ThrownWait,
            ThrowReturn,
            ReloadAmmo,
        }

        private State state;
        /// <summary>
        /// Timer shared by the states: seconds in Idle and ThrownWait, and pixels of ammo shown (0
        /// to 16) in ReloadAmmo. Each state change sets it back to 0, and TryThrow may preset it.
        /// </summary>
        private float timeStep;
        private FixedDirection fixedDirection;

        public EnemyCatapult(Vector2 position, CatapultType catapultType, FixedDirection fixedDirection = FixedDirection.None) : base(position)
        {
            this.fixedDirection = fixedDirection;
            this.catapultType = catapultType;

            health = 5;
            damage = 3;
            iFramesNumber = 2;

            // This is the bottom-left 16x16 quarter of the 32x32 frame; Initialize moves it to the
            // bottom-right quarter when the sprite is flipped.
            hitBox = new Rectangle(0, 16, 16, 16);

            if (catapultType == CatapultType.Bricks)
            {
                sprIdle = new Sprite(@"Sprites\enemy12", 32, 32);
                sprIdle.AddFrame(new Point(0, 0), 0.1f);

                sprThrow = new Sprite(@"Sprites\enemy12", 32, 32);
                // The two frames last 0.07 s in total, after which ThrowFinished releases the
                // bricks.
                sprThrow.AddFrame(new Point(0, 32), 0.04f);
                sprThrow.AddFrame(new Point(0, 64), 0.03f);
                sprThrow.SetActionOnFinished(ThrowFinished);

                sprThrowFinished = new Sprite(@"Sprites\enemy12", 32, 32);
                sprThrowFinished.AddFrame(new Point(0, 64), 0.1f);

                sprThrowReturn = new Sprite(@"Sprites\enemy12", 32, 32);
                sprThrowReturn.AddFrame(new Point(0, 64), 0.1f);
                sprThrowReturn.AddFrame(new Point(0, 32), 0.1f);
                sprThrowReturn.AddFrame(new Point(0, 0), 0.1f);
                // Returning the arm takes 0.3 s over three frames and ends on the idle frame; the
                // callback then starts reloading.
                sprThrowReturn.SetActionOnFinished(ThrownReturnFinished);

                sprAmmo = new Sprite(@"Sprites\enemy12", 16, 16);
                sprAmmo.AddFrame(new Point(0, 96), 0.1f);

                // An 8x8 brick animation; SpawnBricks gives each brick its own Copy of it.
                sprBrick = new Sprite(@"Sprites\enemy12", 8, 8);
                sprBrick.AddFrame(new Point(16, 96), 0.1f);
                sprBrick.AddFrame(new Point(24, 96), 0.1f);
                sprBrick.AddFrame(new Point(16, 104), 0.1f);
                sprBrick.AddFrame(new Point(24, 104), 0.1f);
            }

            sprite = sprIdle;

            applySolidCollision = true;
            affectedByPlatforms = true;

            dropItemChance = 20;
            itemDropCommon = DropItemType.WeaponSmall;
            itemDropMediumRare = DropItemType.BoltSmall;
            itemDropRare = DropItemType.BoltBig;
        }

        public override void Initialize()
        {
            // With no fixed direction, LookAtPlayer chooses the orientation. Left leaves flipMode
            // at its default, and Right flips the sprite.
            if (fixedDirection == FixedDirection.None)
            {
                LookAtPlayer();
            }
            else if (fixedDirection == FixedDirection.Right)
            {
                flipMode = SpriteEffects.FlipHorizontally;
            }

            // This runs after the direction is settled, so the hit box follows the flipped artwork
            // into the right half of the frame.
            if(flipMode == SpriteEffects.FlipHorizontally)
            {
                hitBox = new Rectangle(16, 16, 16, 16);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Ammo is drawn before the catapult body at the end of this block, so the body covers
            // it where they overlap.
            if (!invisible)
            {
                if (state == State.Idle)
                {
                    // When unflipped, the loaded ammo sits at the right of the frame (X+17); when
                    // flipped, it moves to X-1.
                    if (flipMode == SpriteEffects.None)
                    {
                        sprAmmo.Draw(spriteBatch, new Vector2(position.X + 17, position.Y + 8), SpriteEffects.None);
                    }
                    else
                    {
                        sprAmmo.Draw(spriteBatch, new Vector2(position.X - 1, position.Y + 8), SpriteEffects.None);
                    }
                }
                else if (state == State.Throwing)
                {
                    // Only the first throw frame shows the ammo, tilted 45 degrees in opposite
                    // directions for each facing. On the second frame no ammo is drawn.
                    if (sprThrow.CurrentFrameIndex == 0)
                    {
                        if (flipMode == SpriteEffects.None)
                        {
                            sprAmmo.Draw(spriteBatch, new Vector2(position.X + 3, position.Y + 7), flipMode, 1, -(float)Math.PI / 4);
                        }
                        else
                        {
                            sprAmmo.Draw(spriteBatch, new Vector2(position.X + 18, position.Y - 5), flipMode, 1, (float)Math.PI / 4);
                        }
                    }
                }
                else if (state == State.ReloadAmmo)
                {
                    if (flipMode == SpriteEffects.None)
                    {
                        // The reload draws the ammo with a height of timeStep pixels and a top
                        // edge at Y+24-timeStep, so the bottom stays at Y+24. For example,
                        // timeStep 8 draws the top 8 rows of the 16x16 ammo tile into Y+16 to
                        // Y+24.
                        spriteBatch.Draw(sprAmmo.Texture, new Rectangle((int)position.X + 17, (int)(position.Y + 8 + 16 - timeStep), 16, (int)timeStep), new Rectangle(0, 96, 16, (int)timeStep), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(sprAmmo.Texture, new Rectangle((int)position.X - 1, (int)(position.Y + 8 + 16 - timeStep), 16, (int)timeStep), new Rectangle(0, 96, 16, (int)timeStep), Color.White);
                    }
                }

                sprite.Draw(spriteBatch, position, flipMode);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.Idle)
            {
                timeStep += deltaTime;
                // Every 0.6 s in Idle, TryThrow is asked to fire; it may preset timeStep so the
                // next check comes at once.
                if (timeStep >= 0.6f)
                {
                    timeStep = 0;
                    TryThrow();
                }
            }
            else if (state == State.ThrownWait)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.5f)
                {
                    timeStep = 0;
                    // Reset restarts the return animation from its first frame, because the same
                    // Sprite object is reused every cycle.
                    sprThrowReturn.Reset();
                    sprite = sprThrowReturn;
                    state = State.ThrowReturn;
                }
            }
            else if (state == State.ReloadAmmo)
            {
                // This advances 8 units per second, so the 16-pixel ammo fills in over 2 s before
                // Idle resumes.
                timeStep += deltaTime * 8;
                if (timeStep >= 16)
                {
                    timeStep = 0;
                    state = State.Idle;
                }
            }
        }

        private void TryThrow()
        {
            // When the catapult is out of view or the player is out of range, timeStep becomes
            // 1.5. That already exceeds Idle's 0.6 s threshold, so the check repeats on the next
            // Update. With no player, timeStep stays 0 and the next try comes 0.6 s later.
            if (IsInsideView())
            {
                if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
                {
                    // Only the horizontal distance counts. For example, centres at X 200 and X 300
                    // are 100 apart, which is within 112, so the throw starts.
                    if (Math.Abs(GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X - MovedHitBox.Center.X) <= THROW_DISTANCE)
                    {
                        sprThrow.Reset();
                        sprite = sprThrow;
                        AudioPlayer.PlaySound("throw");
                        state = State.Throwing;
                    }
                    else
                    {
                        timeStep = 1.5f;
                    }
                }
            }
            else
            {
                timeStep = 1.5f;
            }
        }

        /// <summary>
        /// Called by sprThrow when its last frame finishes; bricks are spawned only for the Bricks
        /// type.
        /// </summary>
        private void ThrowFinished()
        {
            if (catapultType == CatapultType.Bricks)
            {
                SpawnBricks();
            }

            timeStep = 0;
            state = State.ThrownWait;
            sprite = sprThrowFinished;
        }

        private void SpawnBricks()
        {
            // The three bricks start at offsets (4,0), (0,8) and (8,8) from the catapult's
            // position.
            EnemyBullet bullet = new EnemyBullet(new Vector2(position.X + 4, position.Y), sprBrick.Copy, 3);
            bullet.ApplySolidCollision = true;
            bullet.AffectedByGravity = true;
            bullet.DestroyOnSolidCollision = true;

            EnemyBullet bullet2 = new EnemyBullet(new Vector2(position.X, position.Y + 8), sprBrick.Copy, 3);
            bullet2.ApplySolidCollision = true;
            bullet2.AffectedByGravity = true;
            bullet2.DestroyOnSolidCollision = true;

            EnemyBullet bullet3 = new EnemyBullet(new Vector2(position.X + 8, position.Y + 8), sprBrick.Copy, 3);
            bullet3.ApplySolidCollision = true;
            bullet3.AffectedByGravity = true;
            bullet3.DestroyOnSolidCollision = true;

            // All bricks get the same upward speed of 230 and differ only horizontally. Unflipped,
            // they fly towards negative X at 140, 90 and 50. Flipped, the signs turn and bullet2
            // and bullet3 swap speeds. So in both facings the lower brick on the throwing side
            // moves at 90 and the one behind it at 50.
            if (flipMode == SpriteEffects.None)
            {
                bullet.CurrentMovement = new Vector2(-140, -230);
                bullet2.CurrentMovement = new Vector2(-90, -230);
                bullet3.CurrentMovement = new Vector2(-50, -230);
            }
            else
            {
                bullet.CurrentMovement = new Vector2(140, -230);
                bullet2.CurrentMovement = new Vector2(50, -230);
                bullet3.CurrentMovement = new Vector2(90, -230);
            }

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet3);
        }

        /// <summary>
        /// Called by sprThrowReturn when its last frame finishes. The idle sprite is restored
        /// before reloading, so the ammo grows in on the resting catapult.
        /// </summary>
        private void ThrownReturnFinished()
        {
            timeStep = 0;
            sprite = sprIdle;
            state = State.ReloadAmmo;
        }
    }
}
