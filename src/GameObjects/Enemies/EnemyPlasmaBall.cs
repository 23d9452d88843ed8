/*
 * Drives a small enemy that crawls around the edges of solid map tiles at a fixed speed. It turns
 * onto a wall when it meets one at an inner corner, and wraps round an outer corner when the
 * surface under it runs out. Update works on two pieces of state, the direction of travel and the
 * side where the clinging surface lies, and these always change together in fixed pairs. After
 * each turn a short timer suspends the probes so the ball can move on from the corner. Player
 * shots never hurt it; they are bounced back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyPlasmaBall : EnemyBase
    {
        /// <summary>
        /// Used both for the direction of travel and for the side of the ball where its surface
        /// lies; Y grows downward, so Down with speed gives a positive Y movement.
        /// </summary>
        public enum Direction
        {
            Down,
            Up,
            Right,
            Left,
        }

        /// <summary>
        /// Every assignment keeps this and attachedSolidDirection in one of four pairs: Left with
        /// Down, Down with Right, Right with Up, and Up with Left. So the attached-side tests
        /// inside Update always match the current direction.
        /// </summary>
        private Direction currentDirection;
        private Direction attachedSolidDirection;

        /// <summary>
        /// Seconds left before the corner probes run again; while above zero, Update only counts it
        /// down.
        /// </summary>
        private float waitForCheck;

        private float speed = 50;

        public EnemyPlasmaBall(Vector2 position) : base(position)
        {
            health = 1;
            damage = 3;
            iFramesNumber = 2;

            hitBox = new Rectangle(0, 0, 16, 16);

            sprite = new Sprite("Sprites\\enemy26", 16, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(16, 0), 0.1f);
            sprite.AddFrame(new Point(32, 0), 0.1f);
            sprite.AddFrame(new Point(48, 0), 0.1f);

            // The first pair assumes a surface below the ball, so it sets off leftward along a
            // floor.
            currentDirection = Direction.Left;
            currentMovement = new Vector2(-speed, 0);
            attachedSolidDirection = Direction.Down;
        }

        /// <summary>
        /// Always bounces the hitting object back and reports no hit, so the player cannot damage
        /// the ball.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            hittingObject.GetReflected();
            return false;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Each direction runs the same two probes. The first looks 1 pixel ahead, and a wall
            // found there turns the ball onto it at an inner corner. The second looks 2 pixels
            // toward its surface, and if nothing is there the ball turns round the edge at an
            // outer corner.
            if (waitForCheck <= 0)
            {
                if (currentDirection == Direction.Left)
                {
                    Rectangle checkBox = MovedHitBox;
                    checkBox.X -= 1;
                    // Blocked on the left while on a floor, it climbs the wall, which is now on
                    // its left.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkBox))
                    {
                        if (attachedSolidDirection == Direction.Down)
                        {
                            attachedSolidDirection = Direction.Left;
                            currentDirection = Direction.Up;
                            currentMovement = new Vector2(0, -speed);
                            // Each turn sets a 0.05 s pause so the ball moves away from the corner
                            // before probing again.
                            waitForCheck = 0.05f;
                        }
                    }
                    else
                    {
                        Rectangle checkSolid = MovedHitBox;
                        checkSolid.Y += 2;
                        // No floor 2 pixels below means it has passed the end of a ledge, so it
                        // drops down the far side with that solid now on its right.
                        if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkSolid))
                        {
                            attachedSolidDirection = Direction.Right;
                            currentDirection = Direction.Down;
                            currentMovement = new Vector2(0, speed);
                            waitForCheck = 0.05f;
                        }
                    }
                }
                else if (currentDirection == Direction.Down)
                {
                    Rectangle checkBox = MovedHitBox;
                    checkBox.Y += 1;
                    // Moving down with the wall on its right, reaching a floor turns it left along
                    // that floor.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkBox))
                    {
                        if (attachedSolidDirection == Direction.Right)
                        {
                            attachedSolidDirection = Direction.Down;
                            currentDirection = Direction.Left;
                            currentMovement = new Vector2(-speed, 0);
                            waitForCheck = 0.05f;
                        }
                    }
                    else
                    {
                        Rectangle checkSolid = MovedHitBox;
                        checkSolid.X += 2;
                        // Nothing 2 pixels to the right means the wall has ended, so it turns
                        // right beneath the wall's bottom, which is now above it.
                        if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkSolid))
                        {
                            attachedSolidDirection = Direction.Up;
                            currentDirection = Direction.Right;
                            currentMovement = new Vector2(speed, 0);
                            waitForCheck = 0.05f;
                        }
                    }
                }
                else if (currentDirection == Direction.Right)
                {
                    Rectangle checkBox = MovedHitBox;
                    checkBox.X += 1;
                    // Moving right under a ceiling, a wall ahead sends it down that wall, which is
                    // now on its right.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkBox))
                    {
                        if (attachedSolidDirection == Direction.Up)
                        {
                            attachedSolidDirection = Direction.Right;
                            currentDirection = Direction.Down;
                            currentMovement = new Vector2(0, speed);
                            waitForCheck = 0.05f;
                        }
                    }
                    else
                    {
                        Rectangle checkSolid = MovedHitBox;
                        checkSolid.Y -= 2;
                        // With nothing above, the ball has passed an outer edge, so it wraps up
                        // round the corner.
                        if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkSolid))
                        {
                            attachedSolidDirection = Direction.Left;
                            currentDirection = Direction.Up;
                            currentMovement = new Vector2(0, -speed);
                            waitForCheck = 0.05f;
                        }
                    }
                }
                else
                {
                    Rectangle checkBox = MovedHitBox;
                    checkBox.Y -= 1;
                    // Moving up with the wall on its left, a ceiling above turns it right along
                    // the ceiling.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(checkBox))
                    {
                        if (attachedSolidDirection == Direction.Left)
                        {
                            attachedSolidDirection = Direction.Up;
                            currentDirection = Direction.Right;
                            currentMovement = new Vector2(speed, 0);
                            waitForCheck = 0.05f;
                        }
                    }
                    else
                    {
                        Rectangle checkSolid = MovedHitBox;
                        checkSolid.X -= 2;
                        // Nothing 2 pixels to the left means it has risen past the wall's top, so
                        // it turns left along that top with the solid now below.
                        if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkSolid))
                        {
                            attachedSolidDirection = Direction.Down;
                            currentDirection = Direction.Left;
                            currentMovement = new Vector2(-speed, 0);
                            waitForCheck = 0.05f;
                        }
                    }
                }
            }
            else
            {
                // The countdown runs only while waiting; once it reaches zero or below, the next
                // Update runs the probes again.
                waitForCheck -= deltaTime;
            }
        }
    }
}
