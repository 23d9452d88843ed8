/*
 * An ice bullet flies in one of eight directions at 200 px/s on each moving axis. Once its x
 * reaches 190 it shatters: it deletes itself, plays a sound and launches eight small crack
 * fragments outward in a ring. The fragments are plain PreviewObjects, each given a Copy of one
 * crack sprite. They are added through CurrentGameObjectManager.
 */
using Microsoft.Xna.Framework;
namespace QuariNia.GameObjects.PreviewObjects
{
    public class FreezeBullet: PreviewObject
    {
        /// <summary>
        /// Diagonal directions set both axes to this value, so diagonal shots move about 1.41 times
        /// faster overall, roughly 283 px/s.
        /// </summary>
        const float speed = 200;
        Sprite sprCrack;
        /// <summary>
        /// In screen coordinates, where y grows downward, the members run clockwise starting from
        /// Right. The constructor matches on the names only; the numeric values are not used here.
        /// </summary>
        public enum Direction
        {
            Right = 0,
            RightDown,
            Down,
            LeftDown,
            Left,
            LeftUp,
            Up,
            RightUp
        }

        public FreezeBullet(Vector2 position, Direction direction): base(position)
        {
            this.sprite = new Sprite("Sprites\\playerBot_Freeze",11, 11);
            this.sprite.AddFrame(new Point(82, 67), 0.1f);
            // A value outside the eight named members matches none of these checks, so
            // currentMovement keeps whatever the base constructor left.
            if (direction == Direction.Down) currentMovement = new Vector2(0, speed);
            if (direction == Direction.Left) currentMovement = new Vector2(-speed, 0);
            if (direction == Direction.Right) currentMovement = new Vector2(speed, 0);
            if (direction == Direction.LeftDown) currentMovement = new Vector2(-speed, speed);
            if (direction == Direction.RightDown) currentMovement = new Vector2(speed, speed);
            if (direction == Direction.RightUp) currentMovement = new Vector2(speed, -speed);
            if (direction == Direction.LeftUp) currentMovement = new Vector2(-speed, -speed);
            if (direction == Direction.Up) currentMovement = new Vector2(0, -speed);

            sprCrack = new Sprite("Sprites\\playerBot_Freeze", 5, 5);
            sprCrack.AddFrame(new Point(101, 70), 0.1f);
        }

        public override void Update(float deltaTime)
        {
            // Movement stops once the bullet is deleted, so a bullet waiting for removal cannot
            // reach the crack check again.
            if (!delete)
            {
                base.Update(deltaTime);
                // Only x is tested, so the shatter point is a vertical line. Shots moving straight
                // up, down or leftward from a start left of 190 never reach it.
                if (position.X >= 190)
                {
                    Crack();
                }
            }
        }

        void Crack()
        {
            // Setting delete first makes a second call produce no more fragments.
            if (!delete)
            {
                this.delete = true;
                AudioPlayer.PlaySound("ice2");
                // Fragments start at offsets 0, 3 and 6 px around a 6×6 square. Corner fragments
                // fly diagonally at 280 on each axis and edge-middle fragments fly straight out,
                // so the eight spread as a ring. For example, obj1 at the top-left moves
                // (-280,-280), while obj2 at the top-middle moves (0,-280).
                PreviewObject obj1 = new PreviewObject(new Vector2(position.X, position.Y));
                obj1.SetSprite(sprCrack.Copy, true);
                obj1.CurrentMovement = new Vector2(-280, -280);

                PreviewObject obj2 = new PreviewObject(new Vector2(position.X + 3, position.Y));
                obj2.SetSprite(sprCrack.Copy, true);
                obj2.CurrentMovement = new Vector2(0, -280);

                PreviewObject obj3 = new PreviewObject(new Vector2(position.X + 6, position.Y));
                obj3.SetSprite(sprCrack.Copy, true);
                obj3.CurrentMovement = new Vector2(280, -280);

                PreviewObject obj4 = new PreviewObject(new Vector2(position.X + 6, position.Y + 3));
                obj4.SetSprite(sprCrack.Copy, true);
                obj4.CurrentMovement = new Vector2(280, 0);

                PreviewObject obj5 = new PreviewObject(new Vector2(position.X + 6, position.Y + 6));
                obj5.SetSprite(sprCrack.Copy, true);
                obj5.CurrentMovement = new Vector2(280, 280);

                PreviewObject obj6 = new PreviewObject(new Vector2(position.X + 3, position.Y + 6));
                obj6.SetSprite(sprCrack.Copy, true);
                obj6.CurrentMovement = new Vector2(0, 280);

                PreviewObject obj7 = new PreviewObject(new Vector2(position.X, position.Y + 6));
                obj7.SetSprite(sprCrack.Copy, true);
                obj7.CurrentMovement = new Vector2(-280, 280);

                PreviewObject obj8 = new PreviewObject(new Vector2(position.X, position.Y + 3));
                obj8.SetSprite(sprCrack.Copy, true);
                obj8.CurrentMovement = new Vector2(-280, 0);

                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj1);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj2);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj3);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj4);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj5);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj6);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj7);
                GameManager.Instance.CurrentGameObjectManager.AddGameObject(obj8);
            }
            
        }
    }
}
