/*
 * A heavy jumping enemy whose health and damage depend on the game's difficulty setting. Update
 * waits 1.5 seconds, then plays a wind-up animation whose finish callback picks one of two jumps
 * toward the player. OnLanding turns a jump into a landing animation, whose finish callback fires
 * three bullets and returns to waiting. The state field keeps landings outside a jump from
 * triggering a volley, and timeStep only counts while waiting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyBigMomma : EnemyBase
    {
        /// <summary>
        /// Waiting, as the first value, is the starting state since the constructor never sets it.
        /// </summary>
        public enum State
        {
            Waiting,
            WillJump,
            Jumping,
            Shooting
        }
        private State state;

        private Sprite sprIdle;
        private Sprite sprWillJump;
        private Sprite sprJump;
        private Sprite sprLanding;
        private Sprite sprBullet;

        private float timeStep;

        public EnemyBigMomma(Vector2 position)
            : base(position)
        {
            iFramesNumber = 2;
            // Each listed difficulty sets its own health and damage; any other difficulty value
            // leaves them as they were before these checks.
            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Easy)
            {
                health = 10;
                damage = 4;
                

            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                health = 14;
                damage = 5;
                
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                health = 18;
                damage = 6;
                
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                health = 24;
                damage = 8;
                
            }

            
            // The hitbox is narrower than the 48-pixel sprite, spanning x 7 to 41 and y 3 to 48.
            hitBox = new Rectangle(7, 3, 34, 45);

            affectedByGravity = true;

            applySolidCollision = true;

            sprIdle = new Sprite("Sprites\\enemy27", 48, 48);
            sprIdle.AddFrame(new Point(0, 0), 0.1f);
            sprIdle.AddFrame(new Point(48, 0), 0.1f);

            sprWillJump = new Sprite("Sprites\\enemy27", 48, 48);
            sprWillJump.AddFrame(new Point(0, 0), 0.06f);
            sprWillJump.AddFrame(new Point(48, 0), 0.06f);
            sprWillJump.AddFrame(new Point(96, 0), 0.06f);
            sprWillJump.AddFrame(new Point(48, 0), 0.06f);
            sprWillJump.SetActionOnFinished(Jump);

            sprJump = new Sprite("Sprites\\enemy27", 48, 48);
            sprJump.AddFrame(new Point(0, 0), 0.06f);

            sprLanding = new Sprite("Sprites\\enemy27", 48, 48);
            sprLanding.AddFrame(new Point(48, 0), 0.06f);
            sprLanding.AddFrame(new Point(96, 0), 0.06f);
            sprLanding.AddFrame(new Point(48, 0), 0.06f);
            sprLanding.SetActionOnFinished(Landed);

            sprBullet = new Sprite("Sprites\\enemy27", 8, 8);
            sprBullet.AddFrame(new Point(144, 0), 0.1f);

            sprite = sprIdle;
        }

        /// <summary>
        /// Turns to face the player once when placed, before the first jump.
        /// </summary>
        public override void Initialize()
        {
            LookAtPlayer();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.Waiting)
            {
                timeStep += deltaTime;
                // Leaving the wait zeroes the timer, and since it only grows while waiting it is
                // back at zero at the start of the next wait.
                if (timeStep >= 1.5f)
                {
                    timeStep = 0;
                    state = State.WillJump;
                    sprite = sprWillJump;
                }
            }
        }

        /// <summary>
        /// Called when the wind-up animation finishes. It faces the player first because the jump
        /// direction is read from flipMode.
        /// </summary>
        private void Jump()
        {
            LookAtPlayer();

            // Values below 50 out of 100 give a low, long jump (up 200, sideways 100); the rest
            // give a high, short one (up 400, sideways 50).
            if (RandomUtils.RNG.Next(100) < 50)
            {
                MovementY = -200;
                // No flip means facing left, so horizontal speed is negative.
                if (flipMode == SpriteEffects.None)
                    MovementX = -100;
                else
                    MovementX = 100;
            }
            else
            {
                MovementY = -400;
                if (flipMode == SpriteEffects.None)
                    MovementX = -50;
                else
                    MovementX = 50;
            }

            sprite = sprJump;

            state = State.Jumping;
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            base.OnLanding(hitSolid);

            // Only a landing from a jump starts shooting, so the fall after spawning does nothing.
            if (state == State.Jumping)
            {
                // Clearing all movement stops any slide after touchdown.
                this.currentMovement = Vector2.Zero;

                AudioPlayer.PlaySound("big_landing");

                // Reset replays the landing from its first frame, so its finish callback fires on
                // each landing.
                sprLanding.Reset();
                sprite = sprLanding;

                state = State.Shooting;
            }
        }

        /// <summary>
        /// Called when the landing animation finishes; it returns to waiting and fires the volley.
        /// </summary>
        private void Landed()
        {
            state = State.Waiting;
            sprite = sprIdle;

            // X of +20 centres the 8-pixel bullet on the 48-pixel body (20 + 4 = 24), and Y of -4
            // starts it just above. Damage is 1 plus the difficulty's numeric enum value.
            EnemyBullet bullet1 = new EnemyBullet(new Vector2(position.X + 20, position.Y - 4), sprBullet.Copy, 1 + (int)GameManager.Instance.Gamedata.Difficulty);
            bullet1.AffectedByGravity = true;
            bullet1.DeleteWhenOutsideView = true;
            // The three bullets go up-left, up-right and straight up at a higher speed. They fall
            // under gravity and are removed off screen, and no solid collision is set for them.
            bullet1.CurrentMovement = new Vector2(-100, -300);
            bullet1.Invulnerable = true;

            EnemyBullet bullet2 = new EnemyBullet(new Vector2(position.X + 20, position.Y - 4), sprBullet.Copy, 1 + (int)GameManager.Instance.Gamedata.Difficulty);//this is big mommas bullet 
            bullet2.AffectedByGravity = true;
            bullet2.DeleteWhenOutsideView = true;
            bullet2.CurrentMovement = new Vector2(100, -300);
            bullet2.Invulnerable = true;

            EnemyBullet bullet3 = new EnemyBullet(new Vector2(position.X + 20, position.Y - 4), sprBullet.Copy, 1 + (int)GameManager.Instance.Gamedata.Difficulty);//this is big mommas third bullet
            bullet3.AffectedByGravity = true;
            bullet3.DeleteWhenOutsideView = true;
            bullet3.CurrentMovement = new Vector2(0, -400);
            bullet3.Invulnerable = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet3);

            AudioPlayer.PlaySound("enemy_bullet");
        }
    }
}
