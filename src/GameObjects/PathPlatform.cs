/*
 * A solid moving platform that travels along a Path found by name. ScreenLoaded snaps it onto the
 * nearest path point and aims it at the next one; until that runs it neither moves nor draws. Each
 * Update then checks whether the target point was reached or passed. If so, it snaps onto the
 * point, carries the player via JumpPosition, and picks the following point according to the mode.
 */
using System;
using System.Windows;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class PathPlatform : SolidMovingPlatform
    {
        public enum Mode
        {
            Once,            // once reached the end the platform stops
            Cycle,           // once reached the end the platform starts at the first node again
            PingPong         // will move forwards and backwards at each end
        }

        #region Fields
        private string pathName;
        private Path path;
        /// <summary>
        /// true walks the indices upward and false walks them downward; only PingPong flips it.
        /// </summary>
        private bool currentDirection = true;
        private bool pathExists;
        private float speed;
        /// <summary>
        /// This is subtracted from every path point, so a point marks the platform position plus
        /// this offset.
        /// </summary>
        private Vector2 offsetToPoint;
        private Vector2 targetPointPosition;
        private int currentPointIndex;
        private Mode mode;
        #endregion

        #region Constructors
        public PathPlatform(Vector2 position, string pathName, string texturePath, Rectangle sourceRectangle, float speed, Vector2 offsetToPoint, Mode mode)
            :base(position)
        {
            this.invisible = true;
            this.mode = mode;
            this.pathName = pathName;
            this.speed = speed;
            this.offsetToPoint = offsetToPoint;
            this.sprite = new Sprite(texturePath, sourceRectangle.Width, sourceRectangle.Height);
            sprite.AddFrame(new Point(sourceRectangle.X, sourceRectangle.Y), 0.1f);

            this.isSolid = true;
            this.isPlatform = true;
            this.hitBox = new Rectangle(0, 0, sourceRectangle.Width, sourceRectangle.Height);
        }

        #endregion

        #region Methods
        public override void ScreenLoaded()
        {
            // The object found is cast to Path. If nothing is found, the platform stays where it
            // was placed and never moves, but still becomes visible.
            this.path = (Path) GameManager.Instance.CurrentMapScreen.GameObjectManager.FindGameObject(this.pathName);
            if (path != null)
            {
                this.position = path.GetNearestPoint(this.position, out currentPointIndex);
                this.position -= this.offsetToPoint;
                this.targetPointPosition = this.position;
                // A single point gives nothing to move toward, so the platform stays parked on it.
                if (path.PathPoints.Count > 1)
                {
                    this.pathExists = true;
                    this.MoveTowardsNextPoint();
                }
                else
                {
                    this.pathExists = false;
                }
            }

            this.invisible = false;
        }

        private void GetNextPointIndex()
        {
            if (currentDirection)
            {
                currentPointIndex++;
                if (currentPointIndex >= path.PathPoints.Count)
                {
                    if (mode == Mode.Cycle)
                    {
                        // Cycle restarts at index 1, not 0. With 4 points the order is 0, 1, 2, 3,
                        // 1, 2, 3 and so on.
                        currentPointIndex = 1;
                    }
                    else if (mode == Mode.PingPong)
                    {
                        currentDirection = false;
                        // PingPong reverses and steps back one point. With 4 points the order is
                        // 0, 1, 2, 3, 2, 1, 0, 1 and so on.
                        currentPointIndex = path.PathPoints.Count - 2;
                    }
                    else if (mode == Mode.Once)
                    {
                        // Once just stops. The index is left out of range, but it is not read
                        // while pathExists is false.
                        pathExists = false;
                    }
                }
            }
            else
            {
                currentPointIndex--;
                if (currentPointIndex < 0)
                {
                    if (mode == Mode.Cycle)
                    {
                        currentPointIndex = path.PathPoints.Count - 1;
                    }
                    else if (mode == Mode.PingPong)
                    {
                        currentDirection = true;
                        currentPointIndex = 1;
                    }
                    else if (mode == Mode.Once)
                    {
                        pathExists = false;
                    }
                }
            }
        }

        protected void MoveTowardsNextPoint()
        {
            GetNextPointIndex();

            if (this.pathExists)
            {
                // The velocity is the unit vector toward the target times speed. For example,
                // speed 40 toward a point due right gives (40, 0).
                this.targetPointPosition = path.PathPoints[currentPointIndex] - this.offsetToPoint;

                Vector2 moveVector = (this.targetPointPosition - this.position);
                moveVector.Normalize();
                moveVector *= this.speed;

                currentMovement = moveVector;
            }
            else
            {
                // When the path is over, the platform stops and rests exactly on the last target.
                this.currentMovement = new Vector2();
                this.position = this.targetPointPosition;
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (this.pathExists)
            {
                UpdatePathMovement(deltaTime);
            }
        }

        private void UpdatePathMovement(float deltaTime)
        {
            float distance = Vector2.Distance(position, this.targetPointPosition);
            // Within one pixel, or once it has moved past it, the platform snaps onto the target point.
            if (distance <= 1f || Vector2.Dot(this.targetPointPosition - this.position, this.currentMovement) < 0f)
            {
                // The leftover gap, within a pixel or the overshoot, is passed to JumpPosition as
                // the same shift the snap makes.
                Vector2 pointDistance = this.targetPointPosition - this.position;
                this.position = this.targetPointPosition;
      
                // necessary to move the player
                JumpPosition(pointDistance);

                // The next point and velocity are set at once, so the platform does not pause at
                // points.
                this.MoveTowardsNextPoint();
            }
        }
        #endregion
        
    }
}
