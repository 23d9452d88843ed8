/*
 * Penguin enemy that slides sideways at a fixed 100 pixels per second and reverses when it hits a
 * wall or reaches either edge of the current screen area. Initialize turns it toward the player
 * and picks its direction from the facing that results. Every reversal sets flipMode and MovementX
 * together: None always goes with -100 and FlipHorizontally with 100, so the sprite faces the way
 * it moves.
 */
using QuariNia;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // A penguin on a slide
    public class EnemySlidePenguin : EnemyBase
    {
        public EnemySlidePenguin(Vector2 position) : base(position)
        {
            health = 1;
            damage = 3;
            hitBox = new Rectangle(1, 1, 14, 14);
            sprite = new Sprite("Sprites\\enemy22", 20, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);

            affectedByGravity = true;
            applySolidCollision = true;
        }

        public override void Initialize()
        {
            LookAtPlayer();

            // LookAtPlayer sets flipMode first. In this class, None means facing left, so it gets
            // a negative speed.
            if (flipMode == SpriteEffects.None)
            {
                MovementX = -100;
            }
            else
            {
                MovementX = 100;
            }
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            // If the wall's centre is right of this enemy's hitbox centre, the wall is on the
            // right, so the penguin turns left.
            if (hitSolid.Center.X > MovedHitBox.Center.X)
            {
                flipMode = SpriteEffects.None;
                MovementX = -100;
            }
            else
            {
                flipMode = SpriteEffects.FlipHorizontally;
                MovementX = 100;
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Stay inside view
            if (X >= GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Right - 16)
            {
                // The right bound keeps the 16-pixel body inside the area and snaps one pixel
                // inside the trigger. For example, with Right = 256 the check fires at X >= 240
                // and X becomes 239, so the next frame does not fire it again.
                X = GameManager.Instance.CurrentMapScreen.CurrentScreenArea.Right - 16 - 1;
                flipMode = SpriteEffects.None;
                MovementX = -100;
            }
            else if (X <= GameManager.Instance.CurrentMapScreen.CurrentScreenArea.X)
            {
                // Snapping one pixel past the left bound stops the X <= left check from firing
                // again on the next frame while the penguin moves right.
                X = GameManager.Instance.CurrentMapScreen.CurrentScreenArea.X + 1;
                flipMode = SpriteEffects.FlipHorizontally;
                MovementX = 100;
            }
        }
    }
}
