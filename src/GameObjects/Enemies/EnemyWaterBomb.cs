/*
 * Underwater enemy that keeps bouncing. The base class applies gravity, and whenever the enemy
 * lands or falls faster than 50 it is given a new random upward speed. The falling-speed trigger
 * also picks a new random sideways speed, and a wall hit sends it away from the wall. When
 * destroyed it plays a sound and fires four bullets at 140 pixels per second on each moving axis.
 * With even odds the bullets fly either diagonally or straight along the axes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // The Water Bomb enemy - lives in sea, bounces back and forth every time
    // it lands. Will explode into four bullets when killed.
    public class EnemyWaterBomb : EnemyBase
    {
        /// <summary>
        /// Each bullet gets sprBullet.Copy rather than this sprite itself.
        /// </summary>
        Sprite sprBullet;

        public EnemyWaterBomb(Vector2 position) : base(position)
        {
            health = 4;
            damage = 3;
            iFramesNumber = 2;
            hitBox = new Rectangle(1, 1, 14, 14);

            sprBullet = new Sprite("Sprites\\enemy8", 16, 16);
            sprBullet.AddFrame(new Point(32, 0), 0.1f);

            sprite = new Sprite("Sprites\\enemy8", 16, 16);
            sprite.AddFrame(new Point(0, 0), 0.25f);
            sprite.AddFrame(new Point(16, 0), 0.25f);

            applySolidCollision = true;
            affectedByGravity = true;
            affectedByWaterGravity = true;
            // The enemy starts flagged as in water, alongside the water-gravity setting.
            inWater = true;

            dropItemChance = 30;
            itemDropCommon = DropItemType.BoltSmall;
            itemDropMediumRare = DropItemType.HealthBig;
            itemDropRare = DropItemType.WeaponBig;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Positive Y speed is downward. Once the fall passes 50, a new upward speed of at
            // least 40 replaces it.
            if (MovementY > 50)
            {
                MovementY = -40 - RandomUtils.GetFloat(40);
                // The sideways speed becomes -30 plus RandomUtils.GetFloat(60), so it can point
                // either way.
                MovementX = -30 + RandomUtils.GetFloat(60);
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // Landing resets only the vertical speed and keeps the current sideways drift.
            MovementY = -40 - RandomUtils.GetFloat(40);
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            // A wall whose centre is left of this enemy's hitbox centre pushes it right, and a
            // wall on the right pushes it left. Both get a random speed of at least 30.
            if (hitSolid.Center.X < MovedHitBox.Center.X)
            {
                MovementX = 30 + RandomUtils.GetFloat(30);
            }
            else
            {
                MovementX = -30 - RandomUtils.GetFloat(30);
            }
        }

        // Spawn new objects when destroyed
        protected override void GetDestroyed()
        {
            // The base destruction runs before the bullets are added.
            base.GetDestroyed();

            AudioPlayer.PlaySound("enemy_bullet");
            // Next(100) is below 50 for 50 of its 100 values, so the two patterns are equally
            // likely.
            if (RandomUtils.RNG.Next(100) < 50)
            {
                // All bullets start at position, the sprite's top-left corner. Their velocities
                // cover all four diagonals, (±140, ±140), one per quadrant, whatever the variable
                // names say.
                EnemyBullet bulletTopLeft = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletTopLeft.CurrentMovement = new Vector2(-140, -140);
                bulletTopLeft.Invulnerable = true;
                bulletTopLeft.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletTopLeft);

                EnemyBullet bulletBottomLeft = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletBottomLeft.CurrentMovement = new Vector2(140, -140);
                bulletBottomLeft.Invulnerable = true;
                bulletBottomLeft.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletBottomLeft);

                EnemyBullet bulletBottomRight = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletBottomRight.CurrentMovement = new Vector2(140, 140);
                bulletBottomRight.Invulnerable = true;
                bulletBottomRight.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletBottomRight);

                EnemyBullet bulletTopRight = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletTopRight.CurrentMovement = new Vector2(-140, 140);
                bulletTopRight.Invulnerable = true;
                bulletTopRight.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletTopRight);
            }
            else
            {
                // The other pattern sends one bullet left, right, up and down.
                EnemyBullet bulletLeft = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletLeft.CurrentMovement = new Vector2(-140, 0);
                bulletLeft.Invulnerable = true;
                bulletLeft.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletLeft);

                EnemyBullet bulletRight = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletRight.CurrentMovement = new Vector2(140, 0);
                bulletRight.Invulnerable = true;
                bulletRight.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletRight);

                EnemyBullet bulletTop = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletTop.CurrentMovement = new Vector2(0, -140);
                bulletTop.Invulnerable = true;
                bulletTop.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletTop);

                EnemyBullet bulletBottom = new EnemyBullet(position, sprBullet.Copy, 2);
                bulletBottom.CurrentMovement = new Vector2(0, 140);
                bulletBottom.Invulnerable = true;
                bulletBottom.DeleteWhenOutsideView = true;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bulletBottom);
            }
        }
    }
}
