/*
 * Runs a stationary turret enemy, in a rocket or a bullet variant, that hides behind a shield,
 * turns toward the player and periodically opens up to fire. Update drives the cycle through the
 * shielded flag and whichever sprite is showing. While shielded and idle it counts timeStep and
 * opens the shield after 2 seconds, and the sprite finish callbacks ShieldOpened and Closed clear
 * the flag and reset the timer. While open, the per-type routine fires its shots, waits a second
 * and starts closing. The nested RocketBullet is the rocket variant's projectile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyShieldShooter : EnemyBase
    {
        public enum Type
        {
            RocketLauncher,
            BulletShooter
        }

        /// <summary>
        /// Chooses both the sprite sheet and which shooting routine runs while the shield is open.
        /// </summary>
        protected Type type;

        protected Sprite sprShielded;
        protected Sprite sprOpenShield;
        protected Sprite sprOpened;
        protected Sprite sprShooting;
        protected Sprite sprCloseShield;

        protected float timeStep;
        protected float turnStep;

        protected int currentShots;

        /// <summary>
        /// False from the end of the opening animation until the shots and the 1 s wait after them
        /// are done. GetHitByPlayer uses it to choose between the shield check and plain damage.
        /// </summary>
        protected bool shielded = true;

        public EnemyShieldShooter(Vector2 position, Type type) : base(position)
        {
            this.type = type;

            health = 5;
            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                health = 7;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                health = 9;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                health = 12;
            }

            damage = 3;
            iFramesNumber = 2;

            hitBox = new Rectangle(2, 1, 18, 23);

            string filePath = "";
            if (type == Type.RocketLauncher)
            {
                filePath = "Sprites\\enemy23";
            }
            else if (type == Type.BulletShooter)
            {
                filePath = "Sprites\\enemy25";
            }

            sprShielded = new Sprite(filePath, 24, 24);
            sprShielded.AddFrame(new Point(0, 0), 0.1f);
            sprOpenShield = new Sprite(filePath, 24, 24);
            sprOpenShield.AddFrame(new Point(24, 0), 0.05f);
            sprOpenShield.AddFrame(new Point(48, 0), 0.05f);
            sprOpenShield.AddFrame(new Point(72, 0), 0.05f);
            // Finishing the opening animation calls ShieldOpened, which is what lets the shooting
            // routines run.
            sprOpenShield.SetActionOnFinished(ShieldOpened);
            sprOpened = new Sprite(filePath, 24, 24);
            sprOpened.AddFrame(new Point(96, 0), 0.1f);
            sprShooting = new Sprite(filePath, 24, 24);
            sprShooting.AddFrame(new Point(120, 0), 0.1f);
            sprCloseShield = new Sprite(filePath, 24, 24);
            sprCloseShield.AddFrame(new Point(72, 0), 0.1f);
            sprCloseShield.AddFrame(new Point(48, 0), 0.1f);
            sprCloseShield.AddFrame(new Point(24, 0), 0.1f);
            sprCloseShield.AddFrame(new Point(0, 0), 0.1f);
            // Finishing the closing animation calls Closed, which restores the idle sprite and
            // restarts the 2 s count.
            sprCloseShield.SetActionOnFinished(Closed);

            sprite = sprShielded;
            // Starting at 1 makes the first opening come 1 s after the turret is in view; later
            // openings come 2 s after each close.
            timeStep = 1;
        }

        public override void Initialize()
        {
            LookAtPlayer();
        }

        private void ShieldOpened()
        {
            shielded = false;
            sprite = sprOpened;
        }

        private void Closed()
        {
            timeStep = 0;
            sprite = sprShielded;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Requiring the idle sprite keeps this block from running during the opening and
            // closing animations, and the count only advances while on screen.
            if (IsInsideView() && shielded && sprite == sprShielded)
            {
                turnStep += deltaTime;
                if (turnStep >= 0.1f)
                {
                    turnStep = 0;
                    LookAtPlayer();
                }
                timeStep += deltaTime;
                // timeStep is not reset here, so it is still 2 or more when the shield opens, and
                // the first shot fires on the first shooting update.
                if (timeStep >= 2)
                {
                    currentShots = 0;
                    sprOpenShield.Reset();
                    sprite = sprOpenShield;
                }
            }

            if (!shielded)
            {
                if (type == Type.RocketLauncher)
                {
                    UpdateRocketLauncherShooting(deltaTime);
                }
                else if (type == Type.BulletShooter)
                {
                    UpdateBulletShooting(deltaTime);
                }
            }
        }

        /// <summary>
        /// Fires three bullets 0.1 s apart. Then, 1 s after the last shot, it sets shielded again
        /// and starts the closing animation.
        /// </summary>
        private void UpdateBulletShooting(float deltaTime)
        {
            timeStep += deltaTime;
            if (currentShots < 3)
            {
                if (timeStep >= 0.1f)
                {
                    timeStep = 0;
                    ShootBullet();
                }
            }
            else
            {
                if (timeStep >= 1)
                {
                    shielded = true;
                    sprCloseShield.Reset();
                    sprite = sprCloseShield;
                }
            }
        }

        private void ShootBullet()
        {
            currentShots++;
            AudioPlayer.PlaySound("enemy_bullet");
            int direction = -1;
            // Bullets start 8 pixels left of the turret and move left at 200. When flipped they
            // start 8 pixels to the right (-8 + 16) and move right.
            Vector2 bulletPos = new Vector2(X - 8, Y + 10);
            if (flipMode == SpriteEffects.FlipHorizontally)
            {
                direction = 1;
                bulletPos.X += 16;
            }

            Sprite spr = new Sprite("Sprites\\enemy25", 8, 8);
            spr.AddFrame(new Point(144, 0), 0.1f);
            EnemyBullet bullet = new EnemyBullet(bulletPos, spr, 2);
            bullet.MovementX = direction * 200;
            bullet.DeleteWhenOutsideView = true;
            bullet.Invulnerable = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
        }

        /// <summary>
        /// Follows the same pattern as the bullet routine, but fires a single rocket.
        /// </summary>
        private void UpdateRocketLauncherShooting(float deltaTime)
        {
            timeStep += deltaTime;
            if (currentShots < 1)
            {
                if (timeStep >= 0.1f)
                {
                    timeStep = 0;
                    ShootRocket();
                }
            }
            else
            {
                if (timeStep >= 1)
                {
                    shielded = true;
                    sprCloseShield.Reset();
                    sprite = sprCloseShield;
                }
            }
        }

        protected void ShootRocket()
        {
            currentShots++;
            AudioPlayer.PlaySound("enemy_die");
            int direction = -1;
            Vector2 bulletPos = new Vector2(X - 8, Y + 7); 
            if (flipMode == SpriteEffects.FlipHorizontally)
            {
                direction = 1;
                bulletPos.X += 16;
            }

            RocketBullet bullet = new RocketBullet(bulletPos, direction);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // While shielded, only a 10-pixel strip of the hit box can be hurt. With flipMode
            // None, where shots fly left, the strip sits at offset 12 on the side away from the
            // fire; a hit box at X 100 gives a strip from 112 to 122. When flipped, the strip
            // covers the first 10 pixels, and anything outside it bounces back.
            if (shielded)
            {
                Rectangle shieldCheck = MovedHitBox;
                shieldCheck.Width = 10;
                if (flipMode == SpriteEffects.None)
                {
                    shieldCheck.X += 12;
                }
                if (shieldCheck.Intersects(hittingObject.MovedHitBox))
                {
                    return base.GetHitByPlayer(damage, weaponID, hittingObject);
                }
                else
                {
                    hittingObject.GetReflected();
                    return false;
                }
            }
            else
            {
                return base.GetHitByPlayer(damage, weaponID, hittingObject);
            }
        }

        /// <summary>
        /// A projectile built as an enemy; it moves horizontally and cannot be shot down, because
        /// every hit is reflected.
        /// </summary>
        public class RocketBullet : EnemyBase
        {
            private int direction;

            public RocketBullet(Vector2 position, int direction) : base(position)
            {
                this.direction = direction;
                sprite = new Sprite("Sprites\\enemy23", 16, 12);
                sprite.AddFrame(new Point(144, 0), 0.1f);
                sprite.AddFrame(new Point(144, 12), 0.1f);
                damage = 3;
                health = 1;
                iFramesNumber = 1;
                hitBox = new Rectangle(0, 3, 15, 7);
                if (direction == 1)
                {
                    flipMode = SpriteEffects.FlipHorizontally;
                }
                // Starts slow at 40 in its direction. Update adds 2 per call, so it reaches 120
                // after 40 calls and stays there.
                MovementX = direction * 40;
                deleteWhenOutsideView = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (direction == -1)
                {
                    if (MovementX > -120)
                    {
                        MovementX -= 2;
                    }
                }
                else
                {
                    if (MovementX < 120)
                    {
                        MovementX += 2;
                    }
                }
            }

            public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
            {
                hittingObject.GetReflected();
                return false;
            }
        }
    }
}
