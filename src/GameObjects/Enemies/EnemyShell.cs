/*
 * Runs a turret enemy that stays shut until the player is close horizontally. It then opens, fires
 * a spread of three bullets toward the side it faces, and closes for a cooldown. Update steps
 * through Closed, Open, OpenShoot and ClosedWait in that order, and the first three share timeStep
 * as their timer. Whether the shell can be hurt depends only on which sprite is showing, so shots
 * against the closed shell bounce off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyShell : EnemyBase
    {
        public enum State
        {
            Closed,
            Open,
            OpenShoot,
            ClosedWait,
        }

        private Sprite sprClosed;
        private Sprite sprOpen;

        private Sprite sprBullet;

        private float openTime;
        private float timeStep;

        private State state;

        /// <summary>
        /// variant picks a 20-pixel row of the sheet for all three sprites; variant 2, for example,
        /// reads from y = 40.
        /// </summary>
        public EnemyShell(Vector2 position, int variant = 0) : base(position)
        {
            health = 1;
            damage = 2;
            iFramesNumber = 1;

            hitBox = new Rectangle(3, 4, 14, 16);

            sprClosed = new Sprite("Sprites\\enemy28", 20, 20);
            sprClosed.AddFrame(new Point(0, 20*variant), 0.1f);
            sprOpen = new Sprite("Sprites\\enemy28", 20, 20);
            sprOpen.AddFrame(new Point(20, 20*variant), 0.1f);

            sprBullet = new Sprite("Sprites\\enemy28", 8, 8);
            sprBullet.AddFrame(new Point(40, 20*variant), 0.1f);

            sprite = sprClosed;
        }

        /// <summary>
        /// Faces the player once at initialization, before any state runs.
        /// </summary>
        public override void Initialize()
        {
            LookAtPlayer();
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // The open sprite is shown in both Open and OpenShoot, so those are the only states
            // where damage goes through.
            if (sprite == sprOpen)
            {
                return base.GetHitByPlayer(damage, weaponID, hittingObject);
            }

            // Reflects only when a hitting object is given; with null the call just reports no
            // hit.
            if (hittingObject != null)
            {
                hittingObject.GetReflected();
            }
            return false;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.Closed)
            {
                timeStep += deltaTime;
                // Polls for the player every 0.1 s and ignores vertical distance. It opens when
                // the centers of the player's and the shell's hit boxes are at most 32 pixels
                // apart horizontally.
                if (timeStep >= 0.1f)
                {
                    timeStep = 0;
                    Player p = Utils.GetPlayer();
                    if (p != null)
                    {
                        if (Math.Abs(p.MovedHitBox.Center.X-MovedHitBox.Center.X) <= 32)
                        {
                            LookAtPlayer();
                            sprite = sprOpen;
                            state = State.Open;
                        }
                    }

                }
            }
            else if (state == State.Open)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.25f)
                {
                    timeStep = 0;
                    // Bullets are 8 pixels square, so subtracting 4 centers them on the hit box.
                    // Each bullet gets its own Copy of the bullet sprite rather than sharing
                    // sprBullet.
                    EnemyBullet b = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 4), sprBullet.Copy, 2);
                    EnemyBullet b2 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 4), sprBullet.Copy, 2);
                    EnemyBullet b3 = new EnemyBullet(new Vector2(MovedHitBox.Center.X - 4, MovedHitBox.Center.Y - 4), sprBullet.Copy, 2);
                    b.DeleteWhenOutsideView = true;
                    b2.DeleteWhenOutsideView = true;
                    b3.DeleteWhenOutsideView = true;
                    b.Invulnerable = true;
                    b2.Invulnerable = true;
                    b3.Invulnerable = true;

                    // With flipMode None the spread heads left, and otherwise right. One bullet
                    // flies straight and two angle 150 up and 150 down.
                    if (flipMode == SpriteEffects.None)
                    {
                        b.CurrentMovement = new Vector2(-200, 0);
                        b2.CurrentMovement = new Vector2(-200, -150);
                        b3.CurrentMovement = new Vector2(-200, 150);
                    }
                    else
                    {
                        b.CurrentMovement = new Vector2(200, 0);
                        b2.CurrentMovement = new Vector2(200, -150);
                        b3.CurrentMovement = new Vector2(200, 150);
                    }

                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b2);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(b3);

                    AudioPlayer.PlaySound("enemy_bullet");
                    // timeStep was reset above, so OpenShoot measures 0.75 s from the volley.
                    state = State.OpenShoot;
                }
            }
            else if (state == State.OpenShoot)
            {
                timeStep += deltaTime;
                // timeStep is left at 0.75 or more here. So on the first Closed update after the
                // cooldown it already exceeds 0.1, and the player check runs at once.
                if (timeStep >= 0.75f)
                {
                    sprite = sprClosed;
                    // The shell stays closed for 2 seconds before it looks for the player again.
                    openTime = 2;
                    state = State.ClosedWait;
                }
            }
            else if (state == State.ClosedWait)
            {
                if (openTime > 0)
                {
                    openTime -= deltaTime;
                }
                else
                {
                    state = State.Closed;
                }
            }
        }
    }
}
