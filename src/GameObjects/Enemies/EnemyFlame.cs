/*
 * Launches a fireball upward at 420 under gravity. Once it starts falling, gravity is switched off
 * and it drifts down with slowly growing speed, steering sideways towards the player every 0.4 s.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyFlame : EnemyBase
    {
        public EnemyFlame(Vector2 position) : base(position)
        {
            health = 1;
            damage = 2;

            hitBox = new Rectangle(1, 1, 14, 14);

            MovementY = -420;

            affectedByGravity = true;

            deleteWhenOutsideView = true;

            sprite = new Sprite(@"Sprites\enemy20", 16, 16);

            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(16, 0), 0.1f);
            sprite.AddFrame(new Point(32, 0), 0.1f);
        }

        /// <summary>
        /// It starts at the threshold, so the first steering check happens on the first falling
        /// update.
        /// </summary>
        private float timeStep = 0.4f;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (currentMovement.Y > 0)
            {
                affectedByGravity = false;

                timeStep += deltaTime;
                if (timeStep >= 0.4f)
                {
                    timeStep = 0;

                    Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                    if (player != null)
                    {
                        // There is an 8 px dead zone on each side of the fireball's centre; inside
                        // it the previous horizontal speed is kept.
                        if (player.MovedHitBox.Center.X < MovedHitBox.Center.X - 8)
                        {
                            currentMovement.X = -40;
                        }
                        else if(player.MovedHitBox.Center.X > MovedHitBox.Center.X + 8)
                        {
                            currentMovement.X = 40;
                        }
                    }
                }

                // This adds 2 per update, not scaled by deltaTime, so the descent speeds up frame
                // by frame.
                MovementY += 2f;
            }
        }
    }
}
