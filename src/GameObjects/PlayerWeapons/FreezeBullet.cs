/*
 * A straight-flying ice shot that shatters into eight shards the first time it touches a solid.
 * The constructor turns one of eight Direction values into a fixed velocity made of plus or minus
 * 200 on each moving axis. Every collision callback routes to Crack. Crack marks the bullet
 * deleted, plays a sound and adds eight PlayerWeaponShot shards laid out around a 6x6 square. Each
 * shard flies outward along its own compass direction at 1.4 times the per-axis speed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PlayerWeapons
{
    /// <summary>
    /// Represents a Freeze Missile shot.
    /// </summary>
    public class FreezeBullet : PlayerWeaponShot
    {
        public enum Direction
        {
            Right,
            RightDown,
            Down,
            LeftDown,
            Left,
            LeftUp,
            Up,
            RightUp
        }

        /// <summary>
        /// This is a per-axis speed, so a diagonal shot moves at about 283 overall (200 * sqrt 2),
        /// against 200 for a straight shot.
        /// </summary>
        private const float speed = 200;

        private Sprite sprCrack;

        public FreezeBullet(Vector2 position, Direction direction)
            : base(position)
        {
            damage = 2;

            weaponID = 6;

            sprite = new Sprite("Sprites\\playerBot_Freeze", 11, 11);
            sprite.AddFrame(new Point(82, 67), 0.1f);

            hitBox = new Rectangle(0, 0, 11, 11);

            // Positive Y points down, so Down is (0, 200) and RightUp is (200, -200). Each of the
            // enum's eight values has its own branch.
            if (direction == Direction.Down)
            {
                currentMovement = new Vector2(0, speed);
            }
            else if (direction == Direction.Left)
            {
                currentMovement = new Vector2(-speed, 0);
            }
            else if (direction == Direction.Right)
            {
                currentMovement = new Vector2(speed, 0);
            }
            else if (direction == Direction.LeftDown)
            {
                currentMovement = new Vector2(-speed, speed);
            }
            else if (direction == Direction.RightDown)
            {
                currentMovement = new Vector2(speed, speed);
            }
            else if (direction == Direction.RightUp)
            {
                currentMovement = new Vector2(speed, -speed);
            }
            else if (direction == Direction.LeftUp)
            {
                currentMovement = new Vector2(-speed, -speed);
            }
            else if (direction == Direction.Up)
            {
                currentMovement = new Vector2(0, -speed);
            }

            deleteWhenOutsideView = true;
            applySolidCollision = true;

            // The crack sprite is built once here, and each shard receives its own Copy of it.
            sprCrack = new Sprite("Sprites\\playerBot_Freeze", 5, 5);
            sprCrack.AddFrame(new Point(101, 70), 0.1f);
        }

        private void Crack()
        {
            // The delete flag also works as a guard. If more than one collision callback fires
            // before the bullet is removed, only the first one spawns shards.
            if (!delete)
            {
                delete = true;

                AudioPlayer.PlaySound("ice2");

                // Shards start at offsets of 0, 3 or 6 that match their flight direction. For
                // example, the top-left shard at (0, 0) flies at (-280, -280) and the right-middle
                // one at (6, 3) at (280, 0), since 200 * 1.4 = 280.
                PlayerWeaponShot freezeShard1 = new PlayerWeaponShot(new Vector2(position.X, position.Y), sprCrack.Copy);
                // Shards vanish on their first solid contact or once out of view, and they are
                // plain shots, so a crack never triggers another crack.
                freezeShard1.DestroyOnSolidCollision = true;
                freezeShard1.WeaponID = 6;
                freezeShard1.CurrentMovement = new Vector2(-speed * 1.4f, -speed * 1.4f);
                freezeShard1.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShar2 = new PlayerWeaponShot(new Vector2(position.X + 3, position.Y), sprCrack.Copy);
                freezeShar2.DestroyOnSolidCollision = true;
                freezeShar2.WeaponID = 6;
                freezeShar2.CurrentMovement = new Vector2(0, -speed * 1.4f);
                freezeShar2.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard3 = new PlayerWeaponShot(new Vector2(position.X + 6, position.Y), sprCrack.Copy);
                freezeShard3.DestroyOnSolidCollision = true;
                freezeShard3.WeaponID = 6;
                freezeShard3.CurrentMovement = new Vector2(speed * 1.4f, -speed * 1.4f);
                freezeShard3.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard4 = new PlayerWeaponShot(new Vector2(position.X + 6, position.Y + 3), sprCrack.Copy);
                freezeShard4.DestroyOnSolidCollision = true;
                freezeShard4.WeaponID = 6;
                freezeShard4.CurrentMovement = new Vector2(speed * 1.4f, 0);
                freezeShard4.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard5 = new PlayerWeaponShot(new Vector2(position.X + 6, position.Y + 6), sprCrack.Copy);
                freezeShard5.DestroyOnSolidCollision = true;
                freezeShard5.WeaponID = 6;
                freezeShard5.CurrentMovement = new Vector2(speed * 1.4f, speed * 1.4f);
                freezeShard5.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard6 = new PlayerWeaponShot(new Vector2(position.X + 3, position.Y + 6), sprCrack.Copy);
                freezeShard6.DestroyOnSolidCollision = true;
                freezeShard6.WeaponID = 6;
                freezeShard6.CurrentMovement = new Vector2(0, speed * 1.4f);
                freezeShard6.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard7 = new PlayerWeaponShot(new Vector2(position.X, position.Y + 6), sprCrack.Copy);
                freezeShard7.DestroyOnSolidCollision = true;
                freezeShard7.WeaponID = 6;
                freezeShard7.CurrentMovement = new Vector2(-speed * 1.4f, speed * 1.4f);
                freezeShard7.DeleteWhenOutsideView = true;

                PlayerWeaponShot freezeShard8 = new PlayerWeaponShot(new Vector2(position.X, position.Y + 3), sprCrack.Copy);
                freezeShard8.DestroyOnSolidCollision = true;
                freezeShard8.WeaponID = 6;
                freezeShard8.CurrentMovement = new Vector2(-speed * 1.4f, 0);
                freezeShard8.DeleteWhenOutsideView = true;

                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard1);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShar2);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard3);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard4);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard5);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard6);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard7);
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(freezeShard8);
            }
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            Crack();
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            Crack();
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            Crack();
        }
    }
}
