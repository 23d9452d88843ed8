/*
 * Runs a flying enemy that alternates a horizontal and a vertical wiggle around its spawn point,
 * gliding back to that point between phases. It also fires an aimed bullet at the player every 1.5
 * seconds. Update drives a small state machine in which each wiggle phase ramps the velocity on
 * one axis between +100 and -100 and counts four swings. It then records where the flyer stopped
 * and hands over to ReturnToStartPoint, which interpolates back and enters the phase stored in
 * nextState. The shooting timer runs in every state, and health and damage rise with the
 * difficulty setting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyRotoFlyer : EnemyBase
    {
        public enum State
        {
            HWiggle,
            ReturnToStartPoint,
            VWiggle,
        }

        /// <summary>
        /// Defaults to HWiggle, the first enum member, so the horizontal phase comes first.
        /// </summary>
        private State state;
        private bool wiggleDir = true;
        /// <summary>
        /// Counts how often the velocity has reached -100 in the current phase; the fourth time
        /// ends the phase.
        /// </summary>
        private int wiggleTimes;

        private Vector2 returnFromPosition;
        private Vector2 startPosition;
        /// <summary>
        /// Interpolation factor from returnFromPosition to startPosition. It is advanced by elapsed
        /// seconds, so the return always takes 1 second whatever the distance.
        /// </summary>
        private float returnStep;
        private State nextState;

        private float shootStep;

        public EnemyRotoFlyer(Vector2 position) : base(position)
        {
            // Adds the difficulty's integer value to the base of 2 for both health and damage.
            health = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
            damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
            iFramesNumber = 4;

            hitBox = new Rectangle(2, 1, 24, 14);

            CreateSprite();

            dropItemChance = 16;
            itemDropCommon = DropItemType.HealthSmall;
            itemDropMediumRare = DropItemType.BoltSmall;
            itemDropRare = DropItemType.HealthBig;

            startPosition = position;
        }

        private void CreateSprite()
        {
            // 21 frames of 0.1 s each are read down four 26-pixel-wide columns of the sheet, so
            // one loop lasts 2.1 seconds.
            sprite = new Sprite("Sprites\\enemy1", 26, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(0, 16), 0.1f);
            sprite.AddFrame(new Point(0, 32), 0.1f);
            sprite.AddFrame(new Point(0, 48), 0.1f);
            sprite.AddFrame(new Point(0, 64), 0.1f);
            sprite.AddFrame(new Point(0, 80), 0.1f);

            sprite.AddFrame(new Point(26, 0), 0.1f);
            sprite.AddFrame(new Point(26, 16), 0.1f);
            sprite.AddFrame(new Point(26, 32), 0.1f);
            sprite.AddFrame(new Point(26, 48), 0.1f);
            sprite.AddFrame(new Point(26, 64), 0.1f);
            sprite.AddFrame(new Point(26, 80), 0.1f);

            sprite.AddFrame(new Point(52, 0), 0.1f);
            sprite.AddFrame(new Point(52, 16), 0.1f);
            sprite.AddFrame(new Point(52, 32), 0.1f);
            sprite.AddFrame(new Point(52, 48), 0.1f);
            sprite.AddFrame(new Point(52, 64), 0.1f);
            sprite.AddFrame(new Point(52, 80), 0.1f); 

            sprite.AddFrame(new Point(78, 0), 0.1f);
            sprite.AddFrame(new Point(78, 16), 0.1f);
            sprite.AddFrame(new Point(78, 32), 0.1f);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.HWiggle)
            {
                // Velocity changes by 4 per Update call and is not scaled by deltaTime. From rest
                // it takes 25 calls to reach 100 and 50 more to reach -100. Later swings take 50
                // calls each way, so four swings span 75 + 3 × 100 = 375 calls.
                if (wiggleDir)
                {
                    currentMovement.X += 4;
                    if (currentMovement.X >= 100)
                    {
                        wiggleDir = false;
                    }
                }
                else
                {
                    currentMovement.X -= 4;
                    if (currentMovement.X <= -100)
                    {
                        wiggleTimes++;
                        wiggleDir = true;

                        if (wiggleTimes >= 4)
                        {
                            wiggleTimes = 0;
                            // Velocity is zeroed so the interpolation alone sets the position
                            // during the return.
                            currentMovement = new Vector2();
                            returnStep = 0;
                            // The point where the flyer stopped becomes the start of the glide
                            // home, and nextState picks the wiggle that runs afterward.
                            returnFromPosition = position;
                            nextState = State.VWiggle;
                            state = State.ReturnToStartPoint;
                        }
                    }
                }
            }
            else if (state == State.VWiggle)
            {
                if (wiggleDir)
                {
                    currentMovement.Y += 4;
                    if (currentMovement.Y >= 100)
                    {
                        wiggleDir = false;
                    }
                }
                else
                {
                    currentMovement.Y -= 4;
                    if (currentMovement.Y <= -100)
                    {
                        wiggleTimes++;
                        wiggleDir = true;

                        if (wiggleTimes >= 4)
                        {
                            wiggleTimes = 0;
                            currentMovement = new Vector2();
                            returnStep = 0;
                            returnFromPosition = position;
                            nextState = State.HWiggle;
                            state = State.ReturnToStartPoint;
                        }
                    }
                }
            }
            else if (state == State.ReturnToStartPoint)
            {
                returnStep += deltaTime;
                // Clamping to 1 keeps Lerp from overshooting the spawn point; at returnStep 0.5,
                // for example, the flyer sits halfway back.
                if (returnStep >= 1)
                {
                    returnStep = 1;
                }
                position = Vector2.Lerp(returnFromPosition, startPosition, returnStep);
                if (returnStep >= 1)
                {
                    position = startPosition;
                    state = nextState;
                }
            }

            // This timer runs in every state, including the return glide.
            shootStep += deltaTime;
            if (shootStep >= 1.5f)
            {
                shootStep = 0;
                Shoot();
            }
        }

        private void Shoot()
        {
            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                // Fires only while on screen, yet the timer has already reset, so an off-screen
                // flyer skips that shot and waits another 1.5 s.
                if (IsInsideView())
                {
                    Sprite sprite = new Sprite("Sprites\\enemy1", 6, 6);
                    sprite.AddFrame(new Point(78, 80), 0.1f);
                    sprite.AddFrame(new Point(78+6, 80), 0.1f);
                    sprite.AddFrame(new Point(78+12, 80), 0.1f);

                    // The bullet spawns at offset (10, 7) from the flyer's position. Its aim is
                    // taken from the flyer's position to the player's, and the normalized
                    // direction is scaled to a speed of 160.
                    EnemyBullet bullet = new EnemyBullet(new Vector2(position.X+10, position.Y+7), sprite, 2);
                    bullet.Invulnerable = true;

                    Vector2 vectorToPlayer = new Vector2(player.Position.X - position.X, player.Position.Y - position.Y);
                    vectorToPlayer.Normalize();
                    vectorToPlayer *= 160;
                    bullet.CurrentMovement = vectorToPlayer;
                    bullet.DeleteWhenOutsideView = true;
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                    AudioPlayer.PlaySound("enemy_bullet");
                }
            }
        }
    }
}
