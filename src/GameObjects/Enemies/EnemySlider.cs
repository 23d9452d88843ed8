/*
 * Ground enemy that patrols left and right by probing single points ahead of it and below it. It
 * speeds up from 50 to 100 pixels per second, with a burner flame drawn behind it, while the
 * player's hitbox centre is within a vertical band around it. A hit from weapon 0 is sent back:
 * the enemy freezes for one second with its animation stopped and takes no damage. While stopTime
 * is positive, Update returns early, so no speed is chosen, no movement happens and the burners do
 * not animate. Draw also hides the flame during the freeze.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // The Slider enemy - walks on the ground and, when the player is at about the same height,
    // turns on the fire jet thrusters and moves quicker.
    // Cannot be harmed by small weapon; reflects the shot.
    public class EnemySlider : EnemyBase
    {
        /// <summary>
        /// -1 walks left. Update treats every other value as walking right.
        /// </summary>
        int direction = -1;

        /// <summary>
        /// Pixels per second. Update sets it to 50 or 100 on each unfrozen frame when a player
        /// exists; otherwise it keeps its last value.
        /// </summary>
        float speed = 50;

        // Burners enabled and burner sprites
        bool faster = false;
        Sprite burnerRight;
        Sprite burnerLeft;

        /// <summary>
        /// Seconds left in the freeze after a reflected shot. Any value above zero means frozen.
        /// </summary>
        float stopTime = 0;

        public EnemySlider(Vector2 position) : base(position)
        {
            health = 2;
            // Difficulty is cast to int and added, so a difficulty value of 1 gives 3 damage.
            damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
            iFramesNumber = 3;
            // The hitbox covers only the lower 9 rows of the 16×16 sprite.
            hitBox = new Rectangle(1, 7, 14, 9);
            sprite = new Sprite("Sprites\\enemy6", 16, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(16, 0), 0.1f);
            sprite.AddFrame(new Point(32, 0), 0.1f);
            sprite.AddFrame(new Point(48, 0), 0.1f);
            sprite.AddFrame(new Point(64, 0), 0.1f);

            // The burner sprites share the enemy's sheet. Each is an 8×8, two-frame flame, one for
            // each side of the body.
            burnerLeft = new Sprite("Sprites\\enemy6", 8, 8);
            burnerLeft.AddFrame(new Point(80, 0), 0.1f);
            burnerLeft.AddFrame(new Point(88, 0), 0.1f);

            burnerRight = new Sprite("Sprites\\enemy6", 8, 8);
            burnerRight.AddFrame(new Point(80, 8), 0.1f);
            burnerRight.AddFrame(new Point(88, 8), 0.1f);

            dropItemChance = 5;
            itemDropCommon = DropItemType.BoltSmall;
            itemDropMediumRare = DropItemType.BoltBig;
            itemDropRare = DropItemType.OneUp;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw burner flame
            if (faster && stopTime <= 0)
            {
                // Moving right puts the flame 8 pixels left of the body. Moving left puts it at
                // +16, just past the 16-pixel body. Both are 8 pixels down, level with the hitbox.
                if (direction == 1)
                {
                    burnerLeft.Draw(spriteBatch, new Vector2(position.X - 8, position.Y + 8), SpriteEffects.None);
                }
                else 
                {
                    burnerRight.Draw(spriteBatch, new Vector2(position.X + 16, position.Y + 8), SpriteEffects.None);
                }
            }

            // The body is drawn after the flame, so it covers any overlap.
            base.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (stopTime > 0)
            {
                stopTime -= deltaTime;
                if (stopTime <= 0)
                {
                    // Animation resumes only on the frame the timer crosses zero. GetHitByPlayer
                    // set it to 0.
                    animationSpeed = 1.0f;
                }
                // The early return skips the speed choice, both probes, movement and the burner
                // updates for the whole freeze.
                return;
            }

            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                int py = player.MovedHitBox.Center.Y;
                // The band runs from Y-8 to Y+24. For example, at Y = 100 a player centre between
                // 92 and 124 switches the burners on.
                if (py <= Y + 24 && py >= Y - 8)
                {
                    faster = true;
                    speed = 100;
                }
                else
                {
                    faster = false;
                    speed = 50;
                }
            }

            // Move left
            if (direction == -1)
            {
                // The step is worked out first but only applied when both probes allow it.
                float moveX = -speed * deltaTime;

                // Raycast to the left
                Vector2 origPoint = new Vector2(position.X - 1, position.Y + 8);
                // This point is one pixel left of the sprite, halfway down. A solid tile there
                // means a wall ahead.
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(origPoint, null))
                {
                    // Facing obstacle, turning around
                    direction = 1;
                }
                else
                {
                    // Raycast below the enemy
                    origPoint.Y = Y + 24;
                    // The second probe sits 8 pixels below the 16-pixel sprite at the leading
                    // edge. An empty point there means a ledge. A frame that turns around does not
                    // move, so the enemy pauses one frame at each reversal.
                    if (!GameManager.Instance.CurrentMapScreen.SolidCollision(origPoint, null))
                    {
                        // No ground below, turning around
                        direction = 1;
                    }
                    else
                    {
                        // Walk
                        position.X += moveX;
                    }
                }
            }

            // Move right
            else
            {
                // Moving right mirrors the left branch, with the probe at X+17, one pixel past the
                // 16-pixel body.
                float moveX = speed * deltaTime;

                // Raycast to the right
                Vector2 origPoint = new Vector2(position.X + 17, position.Y + 8);
                if (GameManager.Instance.CurrentMapScreen.SolidCollision(origPoint, null))
                {
                    // Facing obstacle, turning around
                    direction = -1;
                }
                else
                {
                    // Raycast below the enemy
                    origPoint.Y = Y + 24;
                    if (!GameManager.Instance.CurrentMapScreen.SolidCollision(origPoint, null))
                    {
                        // No ground below, turning around
                        direction = -1;
                    }
                    else
                    {
                        // Walk
                        position.X += moveX;
                    }
                }
            }

            // The flames animate only while the burners are on, so they restart from wherever they
            // stopped.
            if (faster)
            {
                burnerLeft.Update(deltaTime, animationSpeed);
                burnerRight.Update(deltaTime, animationSpeed);
            }
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // Reflect small weapon
            if (weaponID == 0)
            {
                // The freeze lasts one second, with the body animation stopped until Update counts
                // stopTime down.
                stopTime = 1.0f;
                animationSpeed = 0.0f;
                hittingObject.GetReflected();
                // Returning without calling the base handler means this hit does not reduce
                // health.
                return false;
            }
            // Every weapon ID except 0 goes through the normal damage handling.
            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }
    }
}
