/*
 * Defines an acid ball enemy that is fired horizontally and cannot be damaged. Each Update slows
 * it by 2 until it is nearly stopped. It then explodes into four small invulnerable bullets that
 * fly off diagonally and are removed outside the view. The direction field chooses whether the
 * slowdown counts down toward +5 or up toward -5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class PipeAcidBall : EnemyBase
    {
        /// <summary>
        /// Update treats 1 as moving toward positive X and any other value as moving toward
        /// negative X.
        /// </summary>
        int direction;
        Sprite sprSmallBall;
        public PipeAcidBall(Vector2 position, int direction, float speed) : base(position)
        {
            this.direction = direction;
            damage = 3;
            invulnerable = true;
            hitBox = new Rectangle(2, 2, 12, 12);
            // The starting horizontal speed is direction times speed, so a direction of -1 with
            // speed 60 gives -60.
            MovementX = direction * speed;
            sprite = new Sprite("Sprites\\enemy7", 16, 16);
            sprite.AddFrame(new Point(0, 16), 0.1f);
            sprite.AddFrame(new Point(16, 16), 0.1f);
            sprite.AddFrame(new Point(32, 16), 0.1f);
            sprite.AddFrame(new Point(48, 16), 0.1f);
            // This 5x5 sprite is used only as the template for the bullets' sprites in Explode.
            sprSmallBall = new Sprite("Sprites\\enemy7", 5, 5);
            sprSmallBall.AddFrame(new Point(5, 21), 0.1f);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (direction == 1)
            {
                // The slowdown is 2 per Update call and does not scale with deltaTime. Starting at
                // 60, the speed reaches 4 after 28 calls and the ball explodes. A starting speed
                // of 5 or less explodes on the first call.
                this.MovementX -= 2;
                if (this.MovementX <= 5)
                {
                    Explode();
                }
            }
            else
            {
                // This mirrors the branch above for negative movement, exploding once the speed
                // rises to -5 or higher.
                this.MovementX += 2;
                if (this.MovementX >= -5)
                {
                    Explode();
                }
            }
        }

        private void Explode()
        {
            delete= true;
            AudioPlayer.PlaySound("enemy_bullet");
            // All four bullets start 5 pixels in from the ball's corner and move at ±100 on both
            // axes, giving an X pattern. Each bullet gets its own sprSmallBall.Copy and a 6x6 hit
            // box.
            EnemyBullet bullet = new EnemyBullet(new Vector2(position.X + 5f, position.Y + 5f), sprSmallBall.Copy,2);
            bullet.HitBox = new Rectangle(0, 0, 6, 6);
            bullet.MovementX = -100;
            bullet.MovementY = -100;
            bullet.Invulnerable = true;
            bullet.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);

            EnemyBullet bullet2 = new EnemyBullet(new Vector2(position.X + 5f, position.Y + 5f), sprSmallBall.Copy,2);
            bullet2.HitBox = new Rectangle(0, 0, 6, 6);
            bullet2.MovementX = -100;
            bullet2.MovementY = 100;
            bullet2.Invulnerable = true;
            bullet2.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);

            EnemyBullet bullet3 = new EnemyBullet(new Vector2(position.X + 5f, position.Y + 5f), sprSmallBall.Copy, 2);
            bullet3.HitBox = new Rectangle(0, 0, 6, 6);
            bullet3.MovementX = 100;
            bullet3.MovementY = 100;
            bullet3.Invulnerable = true;
            bullet3.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet3);

            EnemyBullet bullet4 = new EnemyBullet(new Vector2(position.X + 5f, position.Y + 5f), sprSmallBall.Copy, 2);
            bullet4.HitBox = new Rectangle(0, 0, 6, 6);
            bullet4.MovementX = 100;
            bullet4.MovementY = -100;
            bullet4.Invulnerable = true;
            bullet4.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet4);
        }

    }
}
