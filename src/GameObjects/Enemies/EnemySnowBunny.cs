/*
 * Hopping enemy that, once it has spent a full second on the ground, turns toward the player and
 * jumps up at 280 pixels per second with a sideways speed of 60 toward the side it faces. The jump
 * sprite is shown while airborne. OnLanding stops the sideways motion, plays a sound and puts back
 * the standing sprite. Gravity and solid collision come from the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // The Snow Bunny enemy.
    // Jumps towards the player once every second.
    public class EnemySnowBunny : EnemyBase
    {
        /// <summary>
        /// Seconds spent on the ground since the last jump. It is reset only when a jump starts.
        /// </summary>
        float timeStep;
        Sprite sprStand;
        Sprite sprJump;

        public EnemySnowBunny(Vector2 position) : base(position)
        {
            health = 2;
            damage = 2;
            iFramesNumber = 2;
            hitBox = new Rectangle(2, 1, 16, 18);

            sprStand = new Sprite("Sprites\\enemy21", 20, 20);
            sprStand.AddFrame(new Point(0, 0), 0.1f);
            sprJump = new Sprite("Sprites\\enemy21", 20, 20);
            sprJump.AddFrame(new Point(20, 0), 0.1f);
            sprite = sprStand;

            affectedByGravity = true;
            applySolidCollision = true;
            // Starting on the ground means the first jump comes one second after the bunny
            // appears.
            isOnGround = true;
        }

        public override void ScreenLoaded()
        {
            // Turning toward the player on screen load sets its facing before the first jump.
            LookAtPlayer();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (isOnGround)
            {
                timeStep += deltaTime;
                if (timeStep >= 1.0f)
                {
                    timeStep = 0;
                    LookAtPlayer();
                    // A negative Y speed is upward. Gravity in the base class brings it back down.
                    MovementY = -280; 
                    if (flipMode == SpriteEffects.None)
                    {
                        MovementX = -60;
                    }
                    else
                    {
                        MovementX = 60;
                    }
                    sprite = sprJump;
                    // The jump sound plays only while the bunny is in view, so off-screen bunnies
                    // stay silent.
                    if (IsInsideView())
                    {
                        AudioPlayer.PlaySound("jump");
                    }
                    // The flag is cleared here so the following frames take the airborne branch.
                    isOnGround = false;
                }
            }
            else
            {
                // The sideways speed is set again on every airborne frame, so it always matches
                // flipMode until OnLanding zeroes it.
                if (flipMode == SpriteEffects.None)
                {
                    MovementX = -60;
                }
                else
                {
                    MovementX = 60;
                }
            }
        }
        protected override void OnLanding(Rectangle hitSolid)
        {
            MovementX = 0;
            AudioPlayer.PlaySound("landing");
            sprite = sprStand;
        }
    }
}
