/*
 * Defines a thrown garbage enemy that falls under gravity, collides with solids and is removed
 * once it leaves the view. Touching a wall or landing on a floor calls Explode. Explode deletes
 * the object, plays a burst sound and adds four SubGarbage pieces to the current map's object
 * manager. Each piece is a smaller, weaker enemy that also falls under gravity and is deleted on
 * its first floor or wall contact.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.Enemies
{
    public class GarbageToss : EnemyBase
    {
        public GarbageToss(Vector2 position, Vector2 movement) : base(position)
        {
            // Damage is 3 plus the game difficulty cast to int, so harder settings hit harder;
            // health 2 and two invulnerability frames stay fixed.
            damage = 3 + (int)GameManager.Instance.Gamedata.Difficulty;
            health = 2;
            iFramesNumber = 2;

            sprite = new Sprite("Sprites\\enemy2", 20, 24);
            sprite.AddFrame(new Point(120, 0), 0.1f);
            // The hit box sits 1 pixel in and 5 pixels down inside the 20x24 frame; OnLanding uses
            // these offsets to rest the object on a surface.
            hitBox = new Rectangle(1, 5, 18, 17);

            currentMovement = movement;

            affectedByGravity = true;
            applySolidCollision = true;
            deleteWhenOutsideView = true;
        }
        protected override void OnHitWall(Rectangle hitSolid)
        {
            Explode();
        }
        protected override void OnLanding(Rectangle hitSolid)
        {
            // Places the bottom of the hit box exactly on top of the solid. With solid Y 100, hit
            // box Y 5 and height 17, position.Y becomes 78, so the pieces spawn from the resting
            // spot.
            position.Y = hitSolid.Y - hitBox.Height - hitBox.Y;
            Explode();
        }
        private void Explode()
        {
            // The object is only flagged for deletion here, and the pieces are created from its
            // current position.
            delete = true;
            AudioPlayer.PlaySound("garbageBurst");
            // The pieces split the 20-wide body into quadrants 10 pixels apart, matching the 2x2
            // frame grid that spriteIndex selects. The top pair moves sideways at 40 and the
            // bottom pair wider at 60, and all start with negative Y velocity, which is upward in
            // XNA screen space.
            SubGarbage garbage1 = new SubGarbage(new Vector2(position.X, position.Y), new Vector2(-40, -50), 0);
            SubGarbage garbage2 = new SubGarbage(new Vector2(position.X + 10, position.Y), new Vector2(40, -50), 1);
            SubGarbage garbage3 = new SubGarbage(new Vector2(position.X, position.Y + 10), new Vector2(-60, -40), 2);
            SubGarbage garbage4 = new SubGarbage(new Vector2(position.X + 10, position.Y + 10), new Vector2( 60, -40), 3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbage1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbage2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbage3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(garbage4);
        }
        public class SubGarbage : EnemyBase
        {
            public SubGarbage(Vector2 position, Vector2 movement, int spriteIndex) : base(position)
            {
                hitBox = new Rectangle(1, 1, 8, 10);
                currentMovement = movement;

                sprite = new Sprite("Sprites\\enemy2", 10, 12);
                // spriteIndex picks one 10x12 cell at column 140 or 150 and row 0 or 12; a value
                // outside 0 to 3 adds no frame.
                if (spriteIndex == 0)
                {
                    sprite.AddFrame(new Point(140, 0), 0.1f);
                }
                else if (spriteIndex == 1)
                {
                    sprite.AddFrame(new Point(150, 0), 0.1f);
                }
                else if (spriteIndex == 2)
                {
                    sprite.AddFrame(new Point(140, 12), 0.1f);
                }
                else if (spriteIndex == 3)
                {
                    sprite.AddFrame(new Point(150, 12), 0.1f);
                }
                damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
                health = 1;
                iFramesNumber = 1;


                affectedByGravity = true;
                applySolidCollision = true;

                
            }
            /// <summary>
            /// A piece vanishes on its first floor or wall contact and does not split again.
            /// </summary>
            protected override void OnLanding(Rectangle hitSolid)
            {
                delete = true;
            }
            protected override void OnHitWall(Rectangle hitSolid)
            {
                delete = true;
            }
        }
    }
}
