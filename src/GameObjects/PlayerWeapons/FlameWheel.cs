/*
 * A fire wheel that rolls along surfaces and leaves flame walls behind it. Its Direction decides
 * which axis Update pushes by 5 per frame, up to a speed of 100. The three collision callbacks
 * rotate that direction, so the wheel climbs walls, runs along ceilings and drops back down, with
 * gravity switched off while it climbs or follows a ceiling. Every quarter second
 * GetFlameDirection probes 2 pixels around the hitbox for a solid; if it finds one, a FlameWall is
 * spawned pointing away from it. The wheel deletes itself after five seconds, and each FlameWall
 * grows to full length, shrinks back and deletes itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PlayerWeapons
{
    /// <summary>
    /// Represents the FlameWeapon.
    /// </summary>
    public class FlameWheel : PlayerWeaponShot
    {
        public enum Direction
        {
            Right,
            Left,
            Up,
            Down
        }

        /// <summary>
        /// The wheel's current travel direction along its surface; after construction only the
        /// collision callbacks change it.
        /// </summary>
        private Direction currentDirection;

        /// <summary>
        /// Seconds since the last flame-wall spawn check.
        /// </summary>
        private float timeStep;

        /// <summary>
        /// Seconds left before the wheel marks itself deleted.
        /// </summary>
        private float lifeTime = 5.0f;


        public FlameWheel(Vector2 position, Direction startDirection)
            : base(position)
        {
            weaponID = 3;
            currentMovement.X = 40.0f;

            sprite = new Sprite("Sprites\\playerBot_Flame", 23, 23);
            sprite.AddFrame(new Point(0, 64), 0.1f);
            sprite.AddFrame(new Point(23, 64), 0.1f);

            damage = 3;

            StrikeThrough = true;

            hitBox = new Rectangle(1, 1, 21, 21);

            AudioPlayer.PlaySound("fire2");

            currentDirection = startDirection;

            // Only Right starts the wheel moving right. Every other start direction, including Up
            // and Down, starts it at -40.
            if (startDirection == Direction.Right)
            {
                MovementX = 40;
            }
            else
            {
                MovementX = -40;
            }
            

            affectedByGravity = true;
            applySolidCollision = true;
            deleteWhenOutsideView = true;

        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);


            // The push is per frame, not per second. A wheel starting at 40 reaches the 100 cap
            // after 12 frames (40 + 12 * 5). No branch handles Down, so while falling only gravity
            // and the existing velocity move the wheel.
            if (currentDirection == Direction.Right)
            {
                if (MovementX < 100.0f)
                {
                    MovementX += 5.0f;
                }
            }
            else if (currentDirection == Direction.Left)
            {
                if (MovementX > -100.0f)
                {
                    MovementX -= 5.0f;
                }
            }
            else if (currentDirection == Direction.Up)
            {
                if (MovementY > -100.0f)
                {
                    MovementY -= 5.0f;
                }
            }


            // The timer is reset to zero rather than reduced by 0.25, so any leftover time is
            // dropped and at most one check happens per frame.
            timeStep += deltaTime;

            if (timeStep >= 0.25f)
            {
                timeStep = 0.0f;

                bool canSpawn = false;

                FlameWall.Direction flameDir = GetFlameDirection(out canSpawn);

                if (canSpawn)
                {
                    // The offset (7, 11) places the wall near the centre of the 23x23 wheel. X 7
                    // is the centre 11 minus half of the wall's 8-pixel width.
                    FlameWall flameWall = new FlameWall(new Vector2(position.X + 7, position.Y + 11), flameDir);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(flameWall);
                }

            }

            lifeTime -= deltaTime;

            if (lifeTime <= 0.0f)
            {
                delete = true;
            }
        }

        /// <summary>
        /// For horizontal travel it probes below (Y + 2) first, then above (Y - 2). A floor gives a
        /// wall pointing Up and a ceiling gives one pointing Down. For vertical travel it probes
        /// left first, then right, and a solid on the left gives a wall pointing Right. The first
        /// probe that hits wins. With no contact, canSpawn is false and the returned Up is ignored
        /// by the caller.
        /// </summary>
        private FlameWall.Direction GetFlameDirection(out bool canSpawn)
        {
            if (currentDirection == Direction.Right || currentDirection == Direction.Left)
            {
                Rectangle checkRect = MovedHitBox;
                checkRect.Y += 2;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect))
                {
                    canSpawn = true;
                    return FlameWall.Direction.Up;
                }

                checkRect = MovedHitBox;
                checkRect.Y -= 2;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect))
                {
                    canSpawn = true;
                    return FlameWall.Direction.Down;
                }
            }
            else
            {
                Rectangle checkRect = MovedHitBox;
                checkRect.X -= 2;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect))
                {
                    canSpawn = true;
                    return FlameWall.Direction.Right;
                }

                checkRect = MovedHitBox;
                checkRect.X += 2;
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect))
                {
                    canSpawn = true;
                    return FlameWall.Direction.Left;
                }
            }

            canSpawn = false;

            return FlameWall.Direction.Up;
        }

        /// <summary>
        /// A wall hit while rolling sideways tests the point (4, 25), just under the wheel's
        /// 23-pixel bottom edge. Ground there means the wheel is on a floor, so it starts climbing
        /// with gravity off. Otherwise it is in mid-air, so Down turns gravity back on and it
        /// falls. A wall hit while moving vertically changes nothing.
        /// </summary>
        protected override void OnHitWall(Rectangle hitSolid)
        {
            if (currentDirection == Direction.Left || currentDirection == Direction.Right)
            {
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(position.X + 4, position.Y + 25)))
                {
                    affectedByGravity = false;
                    currentDirection = Direction.Up;
                }
                else
                {
                    affectedByGravity = true;

                    currentDirection = Direction.Down;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Climbing into a ceiling tests (-4, 8), just left of the wheel. A solid there means the
        /// climbed wall is on the left, so the wheel turns Right along the ceiling; otherwise it
        /// turns Left. Gravity stays off in both cases, and the upward velocity built while
        /// climbing is left as it is.
        /// </summary>
        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            if (currentDirection == Direction.Up)
            {
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(position.X - 4, position.Y + 8)))
                {
                    affectedByGravity = false;
                    currentDirection = Direction.Right;
                }
                else
                {
                    affectedByGravity = false;
                    currentDirection = Direction.Left;
                }
            }
        }

        /// <summary>
        /// Landing after a fall uses the same left-side probe to choose Right or Left, and turns
        /// gravity back on for travel along the floor.
        /// </summary>
        protected override void OnLanding(Rectangle hitSolid)
        {
            if (currentDirection == Direction.Down)
            {
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(new Vector2(position.X - 4, position.Y + 8)))
                {
                    affectedByGravity = true;
                    currentDirection = Direction.Right;
                }
                else
                {
                    affectedByGravity = true;
                    currentDirection = Direction.Left;
                }
            }
        }

        /// <summary>
        /// Represents the flame wall.
        /// </summary>
        public class FlameWall : PlayerWeaponShot
        {
            public enum Direction
            {
                Up,
                Down,
                Right,
                Left
            }

            /// <summary>
            /// Set once by the constructor; it picks both the draw layout and the hitbox shape.
            /// </summary>
            private Direction flameDirection;

            /// <summary>
            /// Runs from 0 up to 1 and back down, scaling both the drawn column and the hitbox.
            /// </summary>
            private float step = 0.0f;

            /// <summary>
            /// At 1.6 per second a full grow takes 0.625 s, so a wall lives about 1.25 s in total.
            /// </summary>
            private const float speed = 1.6f;

            /// <summary>
            /// True while the wall is growing, false while it is shrinking; it flips once, when
            /// step reaches 1.
            /// </summary>
            private bool direction = true;

            public FlameWall(Vector2 position, Direction flameDirection)
                : base(position)
            {
                this.flameDirection = flameDirection;

                AudioPlayer.PlaySound("fire3");

                sprite = new Sprite("Sprites\\playerBot_Flame", 8, 12);
                sprite.AddFrame(new Point(80, 66), 0.1f);
                sprite.AddFrame(new Point(88, 66), 0.1f);
                sprite.AddFrame(new Point(96, 66), 0.1f);
                sprite.AddFrame(new Point(104, 66), 0.1f);

                damage = 1;

                weaponID = 3;
            }

            /// <summary>
            /// Draws four copies of the sprite spaced step * 12 apart. At step 1 the first and last
            /// copies are 36 pixels apart, and at step 0 all four overlap. Down, Right and Left
            /// rotate the sprite by pi, pi/2 and -pi/2, with extra 8- or 4-pixel shifts to place
            /// the rotated copies.
            /// </summary>
            public override void Draw(SpriteBatch spriteBatch)
            {
                if (flameDirection == Direction.Up)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X, position.Y - i * step * 12));
                    }
                }
                else if (flameDirection == Direction.Down)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X + 8, position.Y + i * step * 12), SpriteEffects.None, 1.0f, (float)Math.PI);
                    }
                }
                else if (flameDirection == Direction.Right)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X + 4 + i * step * 12, position.Y), SpriteEffects.None, 1.0f, (float)Math.PI / 2);
                    }
                }
                else if (flameDirection == Direction.Left)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        sprite.Draw(spriteBatch, new Vector2(position.X + 4 - i * step * 12, position.Y + 8), SpriteEffects.None, 1.0f, -(float)Math.PI / 2);
                    }
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (direction)
                {
                    step += deltaTime * speed;

                    if (step >= 1.0f)
                    {
                        step = 1.0f;
                        direction = false;
                    }
                }
                else
                {
                    step -= deltaTime * speed;

                    if (step <= 0.0f)
                    {
                        step = 0.0f;
                        // Deletion happens only on the way back down, so the wall always finishes
                        // shrinking before it is removed.
                        delete = true;
                    }
                }

                // The hitbox length is step * 48, which is four 12-pixel flames. For example, at
                // step 0.5 an Up wall gets (0, 12 - 24, 8, 24) = (0, -12, 8, 24), growing upward
                // from the sprite's 12-pixel bottom edge.
                if (flameDirection == Direction.Up)
                {
                    hitBox = new Rectangle(0, 12 - (int)(step * 48), 8, (int)(step * 48));
                }
                else if (flameDirection == Direction.Down)
                {
                    hitBox = new Rectangle(0, -12, 8, (int)(step * 48));
                }
                else if (flameDirection == Direction.Right)
                {
                    hitBox = new Rectangle(-4, 0, (int)(step * 48), 8);
                }
                else if (flameDirection == Direction.Left)
                {
                    hitBox = new Rectangle((int)(step * -48) + 12, 0, (int)(step * 48), 8);
                }
            }

            public override void GetReflected()
            {
                // Empty because it shouldn't get reflected.
            }
        }
    }
}
