/*
 * A stationary tortoise mini-boss drawn from three legs, a body, a bobbing head and a rocket on
 * its back. Update bobs the head and runs a random blink. It also cycles the back rocket through
 * LoadedWaiting, Flying and Reloading, launching a homing FrostRocket and later a five-bullet
 * spray. While the boss lives, the player's X is clamped so they cannot pass it. GetDestroyed
 * makes the boss harmless and starts a flashing explosion sequence that ends by setting the delete
 * flag. FrostRocket flies up, then steers toward the player for a limited time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QuariNia.GameObjects.Enemies;


namespace QuariNia.GameObjects.MiniBosses
{
    public class Frostoise : EnemyBase
    {
        /// <summary>
        /// True while the head moves down toward Y 21, false while it moves back up to 18.
        /// </summary>
        private bool headDirection = true;
        private Sprite headSprite;
        private Sprite sprHead;
        private Sprite sprHeadBlink;
        private Sprite sprHeadEyesClosed;
        private Sprite sprBody;
        private Sprite sprLeg;
        private Sprite sprFrostRocket;
        private float bodyOffset;
        private Vector2 headPosition;

        private bool drawRocket = true;
        /// <summary>
        /// How far the back rocket is drawn above its lowest spot: 16 when loaded, 0 right after
        /// launch, rising again during Reloading.
        /// </summary>
        private float rocketOffset = 16.0f;
        /// <summary>
        /// Starts at LoadedWaiting, the first enum member, so the fight begins with a loaded
        /// rocket.
        /// </summary>
        private RocketState rocketState;
        private float rocketFlyStep;

        private bool canBlink = true;
        private float blinkTime = 1.0f;

        /// <summary>
        /// Countdown to the next launch: 1 s for the first shot, 0.3 s after each reload.
        /// </summary>
        private float rocketFireStep = 1.0f;
        private bool hasShot;

        private bool defeating;
        private float defeatStep;
        private int defeatCount;
       
        public Frostoise(Vector2 position) : base(position)
        {
            // A difficulty outside these four leaves health, damage and iFramesNumber at the
            // base-class values.
            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Easy)
            {
                health = 20;
                damage = 3;
                iFramesNumber = 2;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                health = 25;
                damage = 4;
                iFramesNumber = 2;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                health = 35;
                damage = 5;
                iFramesNumber = 2;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                health = 50;
                damage = 8;
                iFramesNumber = 2;
            }

            CreateSprites();
            headPosition = new Vector2(1, 18);
            // Built from the head's starting offset (1, 18), the box covers only the 24x24 head.
            // The bob in Update moves headPosition but not this rectangle.
            hitBox = new Rectangle((int)headPosition.X, (int)headPosition.Y, 24, 24);

        }

        private void CreateSprites()
        {
            sprHead = new Sprite("Sprites\\mini_boss_frostoise", 24, 24);
            sprHead.AddFrame(new Point(0, 40), 0.1f);
            sprHeadBlink = new Sprite("Sprites\\mini_boss_frostoise", 24, 24);
            sprHeadBlink.AddFrame(new Point(24, 40), 0.05f);
            sprHeadBlink.AddFrame(new Point(48, 40), 0.15f);
            sprHeadBlink.AddFrame(new Point(24, 40), 0.05f);
            sprHeadBlink.AddFrame(new Point(0, 40), 0.05f);
            sprHeadBlink.SetActionOnFinished(BlinkDone);
            sprHeadEyesClosed = new Sprite("Sprites\\mini_boss_frostoise", 24, 24);
            sprHeadEyesClosed.AddFrame(new Point(48, 40), 0.1f);

            sprBody = new Sprite("Sprites\\mini_boss_frostoise", 64, 40);
            sprBody.AddFrame(new Point(0, 0), 0.1f);
            sprLeg = new Sprite("Sprites\\mini_boss_frostoise", 21, 24);
            sprLeg.AddFrame(new Point(76, 40), 0.1f);

            sprFrostRocket = new Sprite("Sprites\\mini_boss_frostoise", 16, 30);
            sprFrostRocket.AddFrame(new Point(64, 0), 0.05f);
            sprFrostRocket.AddFrame(new Point(80, 0), 0.05f);

            headSprite = sprHead;
        }

        protected override void GetDestroyed()
        {
            // Instead of deleting the boss now, this makes it harmless, stops blinking, closes the
            // eyes and hands over to the defeat sequence in Update.
            invulnerable = true;
            damage = 0;
            canBlink = false;
            headSprite = sprHeadEyesClosed;
            defeating = true; // Activate defeat effect
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible)
            {
                // Draw order sets the layering: back leg, rocket, body over the rocket's lower
                // part, two front legs, and the head last on top.
                sprLeg.Draw(spriteBatch, new Vector2(position.X + 6, position.Y + 24), flipMode);
                if (drawRocket)
                {
                    // At rocketOffset 16 the rocket is drawn at Y - 15, the same point where
                    // UpdateRocket spawns the FrostRocket.
                    sprFrostRocket.Draw(spriteBatch, new Vector2(position.X + 31, position.Y + 1 - rocketOffset), flipMode);
                }
                sprBody.Draw(spriteBatch, new Vector2(position.X, position.Y + bodyOffset), flipMode);
                sprLeg.Draw(spriteBatch, new Vector2(position.X + 24, position.Y + 24), flipMode);
                sprLeg.Draw(spriteBatch, new Vector2(position.X + 48, position.Y + 24), flipMode);
                
                headSprite.Draw(spriteBatch, position + headPosition, flipMode);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // The head's Y moves 2 units per second between 18 and 21, so each sweep takes 1.5 s.
            // Clamping at the ends keeps a long frame from overshooting.
            if (headDirection)
            {
                headPosition.Y += deltaTime * 2;
                if (headPosition.Y >= 21)
                {
                    headPosition.Y = 21;
                    headDirection = false;
                }
            }
            else
            {
                headPosition.Y -= deltaTime * 2;
                if (headPosition.Y <= 18)
                {
                    headPosition.Y = 18;
                    headDirection = true;
                }
            }

            // The countdown runs only while the plain head is shown, so time spent blinking or
            // with eyes closed is not counted.
            if (canBlink && headSprite == sprHead)
            {
                blinkTime -= deltaTime;
                if (blinkTime <= 0)
                {
                    sprHeadBlink.Reset();
                    headSprite = sprHeadBlink;
                }
            }

            headSprite.Update(deltaTime, animationSpeed);

            // Once defeating, no new rocket or bullets start; a FrostRocket already launched is a
            // separate object and keeps going.
            if (!defeating)
            {
                UpdateRocket(deltaTime);
            }            

            // While health is above 0, the player's X is held at X + 16 or less.
            if (health > 0)
            {
                Player player = Utils.GetPlayer();
                if (player != null && player.X > X + 16)
                {
                    player.X = X + 16;
                }
            }

            // Defeate effect
            if (defeating)
            {
                defeatStep += deltaTime;
                // Every 0.08 s this spawns an explosion at a random point around the body and
                // toggles visibility. Resetting to 0 drops leftover time. The 16th burst makes
                // defeatCount 16, which passes 15, so deletion comes about 1.28 s after defeat
                // began.
                if (defeatStep >= 0.08f)
                {
                    defeatStep = 0;
                    StandardExplode2(RandomUtils.GetVector2(position.X - 4, position.X + 60, position.Y - 4, position.Y + 36), false);
                    defeatCount++;
                    invisible = !invisible;
                    if (defeatCount > 15)
                    {
                        delete = true;
                    }
                }
            }
        }

        private void UpdateRocket(float deltaTime)
        {
            // After the first shot the cycle is: 0.3 s wait, launch, spray at 1.5 s of flight, and
            // reload once flight time passes 3 s. The reload then raises the offset from 0 to 16
            // at 10 per second, which takes 1.6 s.
            if (rocketState == RocketState.LoadedWaiting)
            {
                rocketFireStep -= deltaTime;
                if (rocketFireStep <= 0)
                {
                    // The back rocket is hidden and offset and flight time are zeroed in the same
                    // step as the spawn, so the drawn rocket appears to leave the shell.
                    drawRocket = false;
                    rocketOffset = 0;
                    rocketFlyStep = 0;
                    FrostRocket frostRocket = new FrostRocket(new Vector2(position.X + 31, position.Y - 15), sprFrostRocket.Copy);
                    GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(frostRocket);
                    AudioPlayer.PlaySound("fist_shot");
                    rocketState = RocketState.Flying;
                }
            }
            else if (rocketState == RocketState.Flying)
            {
                rocketFlyStep += deltaTime;
                if (!hasShot)
                {
                    // hasShot limits the spray to once per flight; it is cleared when reloading
                    // begins.
                    if (rocketFlyStep >= 1.5f)
                    {
                        ShootBullets();
                    }
                }
                else
                {
                    if (rocketFlyStep > 3)
                    {
                        rocketState = RocketState.Reloading;
                        drawRocket = true;
                        hasShot = false;
                    }
                }
            }
            else if (rocketState == RocketState.Reloading)
            {
                if (rocketOffset < 16)
                {
                    rocketOffset += deltaTime * 10;
                }
                else
                {
                    rocketOffset = 16;
                    rocketFireStep = 0.3f;
                    rocketState = RocketState.LoadedWaiting;
                }
            }
        }

        private void ShootBullets()
        {
            // All five bullets leave from (X + 35, Y) with an upward speed of 220. Their
            // horizontal speeds are -120, -60, 0, 60 and 120, so gravity bends them into a fan.
            hasShot = true;
            AudioPlayer.PlaySound("enemy_bullet");

            Sprite bulletSpr = new Sprite("Sprites\\mini_boss_frostoise", 8, 8);
            bulletSpr.AddFrame(new Point(64, 32), 0.1f);

            Vector2 bulletPos = new Vector2(position.X + 35, position.Y);
            EnemyBullet bullet = new EnemyBullet(bulletPos, bulletSpr.Copy, 2);
            bullet.AffectedByGravity = true;
            bullet.DeleteWhenOutsideView = true;
            bullet.CurrentMovement = new Vector2(-120, -220);

            EnemyBullet bullet2 = new EnemyBullet(bulletPos, bulletSpr.Copy, 2);
            bullet2.AffectedByGravity = true;
            bullet2.DeleteWhenOutsideView = true;
            bullet2.CurrentMovement = new Vector2(0, -220);

            EnemyBullet bullet3 = new EnemyBullet(bulletPos, bulletSpr.Copy, 2);
            bullet3.AffectedByGravity = true;
            bullet3.DeleteWhenOutsideView = true;
            bullet3.CurrentMovement = new Vector2(120, -220);

            EnemyBullet bullet4 = new EnemyBullet(bulletPos, bulletSpr.Copy, 2);
            bullet4.AffectedByGravity = true;
            bullet4.DeleteWhenOutsideView = true;
            bullet4.CurrentMovement = new Vector2(-60, -220);

            EnemyBullet bullet5 = new EnemyBullet(bulletPos, bulletSpr.Copy, 2);
            bullet5.AffectedByGravity = true;
            bullet5.DeleteWhenOutsideView = true;
            bullet5.CurrentMovement = new Vector2(60, -220);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet3);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet4);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet5);
        }

        private void BlinkDone()
        {
            // The next blink comes after 0.5 s plus RandomUtils.GetFloat(1f).
            blinkTime = 0.5f + RandomUtils.GetFloat(1f);
            headSprite = sprHead;
        }

        /// <summary>
        /// The homing rocket starts in FlyUp, then Chase steers it toward the player at 60 units
        /// per second for 4 s of chaseTime. After that no branch runs, so it keeps its last
        /// movement until deleted outside the view.
        /// </summary>
        public class FrostRocket : EnemyBase
        {
            /// <summary>
            /// Rotation pivot inside the sprite. Draw adds it to position so the unrotated sprite
            /// still lands at position.
            /// </summary>
            private Vector2 origin = new Vector2(8, 8);
            private State state;
            private float rotation;
            private float chaseTime = 4;
            private float targetAngle;

            public FrostRocket(Vector2 position, Sprite spr) : base(position)
            {
                sprite = spr;
                health = 2;
                damage = 3;
                iFramesNumber = 2;
                hitBox = new Rectangle(0, 0, 16, 16);
                deleteWhenOutsideView = true;
                MovementY = -20;
            }
            
            public override void Draw(SpriteBatch spriteBatch)
            {
                if (sprite != null && !invisible)
                {
                    sprite.Draw(spriteBatch, position + origin, flipMode, 1, rotation, origin);
                }
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                // Fly up a little
                if (state == State.FlyUp)
                {
                    // MovementY grows by 4 each Update, not each second. Starting from -20 it
                    // reaches -60 after 10 updates, and the next update stops the rocket and
                    // switches to Chase.
                    if (MovementY > -60)
                    {
                        MovementY -= 4;
                    }
                    else
                    {
                        CurrentMovement = new Vector2();
                        state = State.Chase;
                    }
                }
                // Steer towards player
                else if (state == State.Chase && chaseTime > 0)
                {
                    chaseTime -= deltaTime;

                    Player player = Utils.GetPlayer();
                    if (player != null)
                    {
                        // Within 16 units of the player the previous target angle is kept.
                        if (Vector2.Distance(player.MovedHitBox.Center.ToVector2(), MovedHitBox.Center.ToVector2()) > 16)
                        {                            
                            Vector2 relVector = player.MovedHitBox.Center.ToVector2() - MovedHitBox.Center.ToVector2();
                            targetAngle = (float)(Math.Atan2(relVector.Y, relVector.X));
                            // Atan2 measures from the +X axis. Adding π/2 gives 0 for a player
                            // straight above: relVector (0, -1) gives -π/2 + π/2 = 0. A player
                            // straight right gives π/2. A player straight left gives π + π/2,
                            // which the wrap maps to -π/2.
                            targetAngle += (float)Math.PI / 2;
                            if (targetAngle < -Math.PI)
                            {
                                targetAngle += (float)Math.PI * 2;
                            }
                            if (targetAngle > Math.PI)
                            {
                                targetAngle -= (float)Math.PI * 2;
                            }
                        }
                    }

                    // Rotation moves 20% of the way to the target each Update. The same value
                    // drives both Draw and the direction below.
                    rotation = MathHelper.Lerp(rotation, targetAngle, 0.2f);

                    Vector2 direction = Utils.Vector2FromAngle(rotation);
                    direction.Normalize();
                    // Speed is fixed at 60 along whatever direction Utils.Vector2FromAngle returns
                    // for the rotation.
                    direction = direction * 60;
                    currentMovement = direction;                    
                }             
            }

            public enum State
            {
                FlyUp,
                Chase
            }
        }

        public enum RocketState
        {
            LoadedWaiting,
            Flying,
            Reloading
        }
    }
    
}
