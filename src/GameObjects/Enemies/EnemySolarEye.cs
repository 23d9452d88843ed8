/*
 * Floating enemy that eases back and forth along a 32-pixel horizontal span centred on where it
 * spawned, and switches between floating and shooting on a single timer. After 1.5 seconds of
 * floating it shows the shooting sprite and holds still. At 2.0 seconds it fires one bullet aimed
 * at the player and goes back to floating. When destroyed, it adds four PlasmaBurst objects that
 * spiral outward from its position. PlasmaBurst is a nested enemy type that moves on a widening,
 * turning spiral around a fixed point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // Solar Eye enemy - only moves back and forth, shoots energy bullet and bursts into 4 bullets when killed.
    public class EnemySolarEye : EnemyBase
    {
        public enum State
        {
            Floating,
            Shooting
        }

        State state;

        Sprite sprNormal;
        Sprite sprShoot;
        Sprite sprBullet;
        /// <summary>
        /// True while moveStep is rising toward the `to` end.
        /// </summary>
        bool direction = true;
        /// <summary>
        /// The path ends are 16 pixels left and right of the spawn position, taken in the
        /// constructor.
        /// </summary>
        Vector2 from;
        Vector2 to;
        /// <summary>
        /// Shared by both states and reset only after a shot. Shooting therefore lasts from 1.5 to
        /// 2.0 seconds, half a second.
        /// </summary>
        float shootStep;
        /// <summary>
        /// Starting at 0.5 puts the first eased position at the midpoint of from and to, which is
        /// the spawn point.
        /// </summary>
        float moveStep = 0.5f;

        public EnemySolarEye(Vector2 position) : base(position)
        {
            health = 2;
            damage = 3;
            iFramesNumber = 2;
            hitBox = new Rectangle(1, 1, 18, 18);
            sprNormal = new Sprite("Sprites\\enemy24", 20, 20);
            sprNormal.AddFrame(new Point(0, 0), 0.1f);
            sprNormal.AddFrame(new Point(20, 0), 0.1f);
            sprNormal.AddFrame(new Point(40, 0), 0.1f);
            sprNormal.AddFrame(new Point(60, 0), 0.1f);
            sprNormal.AddFrame(new Point(20, 0), 0.1f);
            sprShoot = new Sprite("Sprites\\enemy24", 20, 20);
            sprShoot.AddFrame(new Point(0, 20), 0.1f);
            sprShoot.AddFrame(new Point(20, 20), 0.1f);
            sprShoot.AddFrame(new Point(40, 20), 0.1f);
            sprShoot.AddFrame(new Point(60, 20), 0.1f);
            sprShoot.AddFrame(new Point(20, 20), 0.1f);

            sprBullet = new Sprite("Sprites\\enemy24", 8, 8);
            sprBullet.AddFrame(new Point(81, 1), 0.1f);

            from = new Vector2(position.X - 16, position.Y);
            to = new Vector2(position.X + 16, position.Y);

            sprite = sprNormal;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Whichever of the two sprites is not currently assigned to sprite is advanced here.
            if (sprite == sprNormal)
            {
                sprShoot.Update(deltaTime, animationSpeed);
            }
            else
            {
                sprNormal.Update(deltaTime, animationSpeed);
            }

            if ((state == State.Floating))
            {
                shootStep += deltaTime;
                // This is the first time through Floating after a shot, since shootStep starts at
                // 0. Floating lasts 1.5 seconds.
                if (shootStep >= 1.5f)
                {
                    state = State.Shooting;
                    sprite = sprShoot;
                }
                else
                {
                    // moveStep bounces between 0 and 1 at one unit per second, clamped at each
                    // end, so one crossing takes a second.
                    if (direction)
                    {
                        moveStep += deltaTime;
                        if (moveStep >= 1.0f)
                        {
                            moveStep = 1.0f;
                            direction = false;
                        }
                    }
                    else
                    {
                        moveStep -= deltaTime;
                        if (moveStep <= 0)
                        {
                            moveStep = 0.0f;
                            direction = true;
                        }
                    }
                    // SmoothStep slows the movement near both ends. Position is overwritten on
                    // every floating frame, so it always stays on the from–to line.
                    position = Vector2.SmoothStep(from, to, moveStep);
                }
            }
            else if (state == State.Shooting)
            {
                shootStep += deltaTime;
                if (shootStep >= 2.0f)
                {
                    shootStep = 0;
                    Shoot();
                    sprite = sprNormal;
                    state = State.Floating;
                }
            }
        }

        // When the Solar Eye is killed, four PlasmaBursts fly away in four directions
        public override void Destroy()
        {
            // All four bursts start at the same point, 5 pixels in from the corner, at angles 0,
            // π/2, π and 3π/2.
            PlasmaBurst burst1 = new PlasmaBurst(new Vector2(position.X + 5, position.Y + 5), 0);
            PlasmaBurst burst2 = new PlasmaBurst(new Vector2(position.X + 5, position.Y + 5), MathHelper.Pi / 2);
            PlasmaBurst burst3 = new PlasmaBurst(new Vector2(position.X + 5, position.Y + 5), MathHelper.Pi);
            PlasmaBurst burst4 = new PlasmaBurst(new Vector2(position.X + 5, position.Y + 5), MathHelper.Pi * 3 / 2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(burst1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(burst2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(burst3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(burst4);
        }

        // Fire a bullet towards the player
        private void Shoot()
        {
            Player player = Utils.GetPlayer();
            if (player != null)
            {
                // Subtracting 4 centres the 8×8 bullet sprite on this enemy's hitbox centre.
                EnemyBullet bullet = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 4), sprBullet.Copy, 2);
                bullet.Invulnerable = true;
                bullet.DeleteWhenOutsideView = true;
                // The aim vector runs from this enemy's centre to the player's centre. It is
                // normalised to length 1 and scaled to 180 pixels per second.
                Vector2 aim = player.MovedHitBox.Center.ToVector2() - MovedHitBox.Center.ToVector2();
                aim.Normalize();
                aim *= 180;
                bullet.CurrentMovement = aim;
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
                AudioPlayer.PlaySound("enemy_bullet");
            }
        }

        // The object spawned when a Solar Eye enemy is killed.
        public class PlasmaBurst : EnemyBase
        {
            /// <summary>
            /// The fixed centre of the spiral.
            /// </summary>
            Vector2 origin;
            float angle;
            float radius;

            /// <summary>
            /// Angle grows by 3 radians per second.
            /// </summary>
            const float rotateSpeed = 3.0f;
            const float extendSpeed = 28;
            /// <summary>
            /// Scales radial growth. It ramps from 0.1 by 3 per second until it reaches 3, so the
            /// radius grows at 2.8 pixels per second at first and about 84 after roughly one
            /// second.
            /// </summary>
            float factor = 0.1f;

            public PlasmaBurst(Vector2 position, float startAngle) : base(position)
            {
                origin = position;
                angle = startAngle;
                sprite = new Sprite("Sprites\\enemy24", 10, 10);
                sprite.AddFrame(new Point(80, 10), 0.1f);
                sprite.AddFrame(new Point(80, 20), 0.1f);
                sprite.AddFrame(new Point(80, 30), 0.1f);
                sprite.AddFrame(new Point(80, 20), 0.1f);
                hitBox = new Rectangle(1, 1, 8, 8);

                damage = 2;
                invulnerable = true;
                deleteWhenOutsideView = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                // The position uses the angle and radius from before this frame's increase, so the
                // first frame sits on the origin. The sine term is subtracted because screen Y
                // grows downward.
                position = new Vector2(origin.X + (float)Math.Cos(angle) * radius, origin.Y - (float)Math.Sin(angle) * radius);
                angle += deltaTime * rotateSpeed;
                radius += deltaTime * extendSpeed * factor;
                if (factor < 3)
                {
                    factor += deltaTime * 3f;
                }
            }
        }

    }
}
