/*
 * A solid column that rises at a constant speed to a top limit, descends back to its starting Y,
 * and repeats, with a flag that flips at each limit. While descending it tests the area just below
 * itself. There, a player is either killed or placed under the column and sped downward, and a
 * GarbageBlock is destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QuariNia.GameObjects
{
    //This environment object will move up and down.
    //When a player falls on it, it will push the player down and when the player
    //hits the ground it will kill the player.

    //If the player is on the ground while this object hits him he will die.

    public class Stomper : GameObjectBase
    {
        private Sprite sprUpperPart;
        private Sprite sprBottomPart;

        private int heightTiles;
        private float minY;
        private float maxY;
        private float speed;
        /// <summary>
        /// False while rising and true while descending; it starts false, so a new stomper rises
        /// first.
        /// </summary>
        private bool direction;

        public Stomper(Vector2 position, int heightTiles, float speed)
            : base(position)
        {
            // The top limit lies (heightTiles - 1) tiles above the start. With heightTiles 4 at Y
            // 200, minY is 152, so the stomper travels 48 pixels.
            this.minY = position.Y - heightTiles * 16 + 16;
            this.maxY = position.Y;
            this.speed = speed;
            this.heightTiles = heightTiles;

            // 32 pixels wide, with one 16-pixel tile of height per heightTiles.
            hitBox = new Rectangle(0, 0, 32, heightTiles * 16);

            sprUpperPart = new Sprite(@"Sprites\stomper", 32, 16);
            sprUpperPart.AddFrame(new Point(0, 0), 0.1f);
            sprBottomPart = new Sprite(@"Sprites\stomper", 32, 16);
            sprBottomPart.AddFrame(new Point(0, 16), 0.1f);

            isSolid = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Stacks heightTiles - 1 upper segments from the top, then draws the bottom segment in
            // the last tile.
            for (int i = 0; i < heightTiles - 1; i++)
            {
                sprUpperPart.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + i * 16), SpriteEffects.None);
            }
            sprBottomPart.Draw(spriteBatch, new Vector2(this.position.X, this.position.Y + heightTiles * 16 - 16), SpriteEffects.None);
        }

        public override void Update(float deltaTime)
        {
            if (!direction)
            {
                position.Y -= deltaTime * speed;

                if (position.Y <= minY)
                {
                    position.Y = minY;
                    direction = true;
                }
            }
            else
            {
                Rectangle newMovedRect = this.MovedHitBox;
                // The extra pixel makes the test reach just below the stomper's bottom edge.
                newMovedRect.Y += (int)(currentMovement.Y * deltaTime) + 1;

                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                if (player != null)
                {
                    if (newMovedRect.Intersects(player.MovedHitBox))
                    {
                        if (player.IsOnGround)
                        {
                            player.InstantDeath();
                        }
                        else
                        {
                            // Places the player's hit-box top 4 pixels below the stomper's bottom
                            // and gives it a downward speed one above the stomper's, so the player
                            // moves ahead of it.
                            player.Y = this.MovedHitBox.Bottom - player.HitBox.Y + 4;
                            player.MovementY = speed + 1;

                            //squeeze error check
                            Rectangle squeezeRect = player.MovedHitBox;
                            squeezeRect.X -= 1;

                            CollisionResult squeezeCollisionCheck;

                            // Tests one pixel to the left of the pushed player. If that solid is a
                            // game object, the player is stopped and placed against the object's
                            // right edge.
                            if (GameManager.Instance.CurrentMapScreen.SolidCollision(squeezeRect, out squeezeCollisionCheck, this))
                            {
                                if (squeezeCollisionCheck.HitGameObject != null)
                                {
                                    //check object
                                    player.MovementX = 0;
                                    player.X = squeezeCollisionCheck.HitRectangle.Right - player.HitBox.X;
                                }
                            }
                        }
                    }

                    position.Y += deltaTime * speed;

                    // Clamped at the starting height, after which the stomper rises again.
                    if (position.Y >= maxY)
                    {
                        position.Y = maxY;
                        direction = false;
                    }
                }

                CollisionResult crush = new CollisionResult();
                // Any garbage block just below the descending stomper is destroyed.
                if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(newMovedRect, typeof(GarbageBlock), out crush))
                {
                    (crush.HitGameObject as GarbageBlock).DestroyBlock();
                }
            }
        }
    }
}
