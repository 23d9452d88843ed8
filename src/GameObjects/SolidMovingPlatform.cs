/*
 * A moving platform that carries, pushes and squeezes other objects before moving itself.
 * UpdateMovement works from this frame's displacement in three passes over every object with
 * AffectedByPlatforms. Riders on top move with it, objects in its horizontal path are pushed
 * sideways, and objects below are pushed down while it descends. Each move is first tested one
 * pixel ahead against the map's solids, ignoring this platform; a blocked push calls
 * GetSqueezedBySolids. The platform's own position changes last, so every check uses its old hit
 * box. JumpPosition moves riders by a fixed offset and snaps any object left inside a solid out
 * sideways.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.GameObjects
{
    public class SolidMovingPlatform : GameObjectBase
    {
        public SolidMovingPlatform(Vector2 position)
            : base(position)
        {
            isPlatform = true;
        }

        protected override void UpdateMovement(float deltaTime)
        {
            Vector2 deltaMovement = currentMovement * deltaTime;

            //move all players
            Rectangle platformCheckRect = this.MovedHitBox;
            // Raising the box by 2 pixels lets it overlap objects standing on the top edge.
            platformCheckRect.Y -= 2;

            foreach (GameObjectBase p in GameManager.Instance.CurrentMapScreen.GameObjectManager.GameObjects)
            {
                if (p != this && p.AffectedByPlatforms)
                {
                    if (p.MovedHitBox.Intersects(platformCheckRect))
                    {
                        // An object counts as a rider only when its centre is above the platform's
                        // top, so objects beside or under it are left to the push passes.
                        if (p.MovedHitBox.Center.Y < this.MovedHitBox.Top)
                        {
                            Rectangle playerRectX = p.MovedHitBox;

                            // The rider's box is nudged one pixel in the direction of travel, and
                            // the rider follows only if that pixel is free.
                            if (deltaMovement.X > 0)
                            {
                                playerRectX.X++;
                            }
                            else if (deltaMovement.X < 0)
                            {
                                playerRectX.X--;
                            }

                            if (!GameManager.Instance.CurrentMapScreen.SolidCollision(playerRectX, this))
                            {
                                p.X += deltaMovement.X;
                            }

                            Rectangle playerRectY = p.MovedHitBox;

                            if (deltaMovement.Y > 0)
                            {
                                playerRectY.Y++;
                            }
                            else if (deltaMovement.Y < 0)
                            {
                                playerRectY.Y--;

                                // While the platform rises, a solid one pixel above the rider's
                                // head squeezes it. The box is narrowed by a pixel on each side so
                                // that side walls do not count.
                                Rectangle headCheck = p.MovedHitBox;
                                headCheck.Y--;
                                headCheck.X++;
                                headCheck.Width -= 2;
                                if (GameManager.Instance.CurrentMapScreen.SolidCollision(headCheck, this))
                                {
                                    //squeeze!
                                    p.GetSqueezedBySolids();
                                }
                            }

                            if (!GameManager.Instance.CurrentMapScreen.SolidCollision(playerRectY, this))
                            {
                                p.Y += deltaMovement.Y;
                            }
                        }
                    }
                }
            }

            if (deltaMovement.X > 0)
            {
                Rectangle hitRect = this.MovedHitBox;
                // Ceiling turns a fraction into a whole-pixel look-ahead: a move of 0.3 tests one
                // pixel ahead, and 2.4 tests three.
                hitRect.X += (int)Math.Ceiling(deltaMovement.X);
                foreach (GameObjectBase p in GameManager.Instance.CurrentMapScreen.GameObjectManager.GameObjects)
                {
                    if (p != this && p.AffectedByPlatforms)
                    {
                        if (p.MovedHitBox.Intersects(hitRect))
                        {
                            Rectangle checkRect = p.MovedHitBox;
                            checkRect.X += 1;
                            if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, this))
                            {
                                p.X += deltaMovement.X;
                            }
                            else
                            {
                                // An object pushed against a wall on its far side is squeezed
                                // instead of moved.
                                p.GetSqueezedBySolids();
                            }
                        }
                    }
                }
            }
            else if (deltaMovement.X < 0)
            {
                Rectangle hitRect = this.MovedHitBox;
                // Floor rounds away from zero for leftward moves, so -0.3 also tests one pixel
                // ahead.
                hitRect.X += (int)Math.Floor(deltaMovement.X);
                foreach (GameObjectBase p in GameManager.Instance.CurrentMapScreen.GameObjectManager.GameObjects)
                {
                    if (p != this && p.AffectedByPlatforms)
                    {
                        if (p.MovedHitBox.Intersects(hitRect))
                        {
                            Rectangle checkRect = p.MovedHitBox;
                            checkRect.X -= 1;
                            if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, this))
                            {
                                p.X += deltaMovement.X;
                            }
                            else
                            {
                                p.GetSqueezedBySolids();
                            }
                        }
                    }
                }
            }

            if (deltaMovement.Y > 0)
            {
                Rectangle hitRect = this.MovedHitBox;
                hitRect.Y += (int)Math.Ceiling(deltaMovement.Y);
                foreach (GameObjectBase p in GameManager.Instance.CurrentMapScreen.GameObjectManager.GameObjects)
                {
                    if (p != this && p.AffectedByPlatforms)
                    {
                        if (p.MovedHitBox.Intersects(hitRect))
                        {
                            // Only objects whose centre is below the platform's bottom are pushed
                            // down; objects above are handled by the rider pass.
                            if (p.MovedHitBox.Center.Y > this.MovedHitBox.Bottom)
                            {
                                Rectangle checkRect = p.MovedHitBox;
                                checkRect.X += 1;
                                // Narrowed by a pixel per side so walls beside the object do not
                                // count as the floor it is pressed against.
                                checkRect.Width -= 2;
                                checkRect.Y += 1;
                                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(checkRect, this))
                                {
                                    p.Y += deltaMovement.Y;
                                }
                                else
                                {
                                    p.GetSqueezedBySolids();
                                }
                            }
                        }
                    }
                }
            }

            // Moved last, after all objects have been carried or pushed.
            this.position += deltaMovement;
        }

        /// <summary>
        /// Finds riders with the same 2-pixel-raised box as UpdateMovement.
        /// </summary>
        public void JumpPosition(Vector2 offset)
        {
            Rectangle platformRect = this.MovedHitBox;
            platformRect.Y -= 2;

            CollisionResult cResult;

            foreach (GameObjectBase p in GameManager.Instance.CurrentMapScreen.GameObjectManager.GameObjects)
            {
                if (p != this && p.AffectedByPlatforms)
                {
                    if (p.MovedHitBox.Intersects(platformRect))
                    {
                        p.Position += offset;
                    }
                    // This overlap test covers every affected object, not only riders.
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(p.MovedHitBox, out cResult, this))
                    {
                        if (cResult.HitRectangle.Center.X < p.MovedHitBox.Center.X)
                        {
                            // If the solid lies to the left, the object's hit-box left edge is set
                            // to the solid's right edge; otherwise its right edge meets the
                            // solid's left edge. HitBox.X is subtracted because X is the object's
                            // position, not its box edge.
                            p.X = cResult.HitRectangle.Right - p.HitBox.X;
                        }
                        else
                        {
                            p.X = cResult.HitRectangle.X - (p.HitBox.X + p.HitBox.Width);
                        }
                    }
                }
            }
        }
    }
}
