/*
 * Runs a mini boss built from a tail, a body and a bobbing head, all drawn from one sprite sheet,
 * plus the fire balls it spits. Update first moves the head and swings the tail, then advances a
 * state machine that loops through these steps: wait, open the mouth, spray a burst of BlazeBalls,
 * wait, lower the tail and fire two arcing bullets, then wait again. Every state shares the single
 * timeStep timer, so each state that needs a fresh count resets it before or during its
 * transition. GetDestroyed switches the loop into a death sequence that throws the head and spawns
 * explosions until the object deletes itself.
 */
using QuariNia.GameObjects.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace QuariNia.GameObjects.MiniBosses
{
    public class BlazeDoggo : EnemyBase
    {
        /// <summary>
        /// States are visited in the listed order and wrap from TailShotWait back to WaitForBlaze;
        /// GetDestroyed is entered only from the death override.
        /// </summary>
        public enum State
        {
            WaitForBlaze, BlazingStart, Blazing, WaitForTailShot,
            TailShot, TailShotWait, GetDestroyed
        }

        private State state;
        private float timeStep;

        private Sprite sprHeadNormal;
        private Sprite sprHeadShoot;
        private Sprite sprHeadShoot2;
        private Sprite sprHeadDie;
        private Sprite sprBody;
        private Sprite sprTail;
        private Sprite sprTailShoot;
        private Sprite sprBullet;

        private Vector2 headPosition;
        private Sprite headSprite;
        private bool moveHead = true;
        private float moveHeadSpeed = 1f;
        private float moveHeadStep;
        private Vector2 moveHeadStart;
        private Vector2 moveHeadTarget;
        /// <summary>
        /// Used as two ranges rather than a rectangle: X to Width gives -8..0 and Y to Height gives
        /// -8..-2 for the head's random target offset.
        /// </summary>
        private Rectangle headSpace = new Rectangle(-8, -8, 0, -2);
        private Vector2 headMovement;

        private bool moveTail = true;
        /// <summary>
        /// Pivot near the bottom of the 15x31 tail frame, so rotation swings the tail around its
        /// base.
        /// </summary>
        private Vector2 tailOrigin = new Vector2(4f, 30f);
        private Sprite tailSprite;
        private float tailAngle = 0f;
        private bool tailDirection = true;
        private float tailAngleMax = MathHelper.ToRadians(30f);
        private float tailAngleShoot = MathHelper.ToRadians(-10f);
        private float tailSpeed = 4f;

        private int blazeBalls = 6;
        private float blazeBallMoveUp = 1f;

        private int destroyCount;

        public BlazeDoggo(Vector2 position) : base(position)
        {
            health = 16;
            damage = 4;
            iFramesNumber = 3;

            CreateSprites();

            headPosition = new Vector2(-6, -6);
            moveHeadStart = headPosition;
            moveHeadTarget = RandomUtils.GetVector2(headSpace.X, headSpace.Width, headSpace.Y, headSpace.Height);
            // The 24x24 hit box follows the head offset, so only the head area is hittable.
            hitBox = new Rectangle((int)headPosition.X, (int)headPosition.Y, 24, 24);
            headSprite = sprHeadNormal;

            tailSprite = sprTail;
        }

        private void CreateSprites()
        {
            sprHeadNormal = new Sprite("Sprites\\mini_boss_dog", 24, 30);
            sprHeadNormal.AddFrame(new Point(0, 0), 0.1f);

            sprHeadShoot = new Sprite("Sprites\\mini_boss_dog", 24, 30);
            sprHeadShoot.AddFrame(new Point(24, 0), 0.1f);
            sprHeadShoot.AddFrame(new Point(48, 0), 0.1f);
            // When this two-frame animation finishes it calls BlazeStart, which is the only way
            // out of BlazingStart.
            sprHeadShoot.SetActionOnFinished(BlazeStart);

            sprHeadShoot2 = new Sprite("Sprites\\mini_boss_dog", 24, 30);
            // Single open-mouth frame (the last frame of sprHeadShoot), held while balls are spat.
            sprHeadShoot2.AddFrame(new Point(48, 0), 0.1f);

            sprHeadDie = new Sprite("Sprites\\mini_boss_dog", 24, 30);
            sprHeadDie.AddFrame(new Point(104, 0), 0.1f);
            
            sprBody = new Sprite("Sprites\\mini_boss_dog", 44, 40);
            sprBody.AddFrame(new Point(0, 27), 0.1f);

            sprTail = new Sprite("Sprites\\mini_boss_dog", 15, 31);
            sprTail.AddFrame(new Point(76, 0), 0.1f);

            sprTailShoot = new Sprite("Sprites\\mini_boss_dog", 15, 31);
            sprTailShoot.AddFrame(new Point(76, 32), 0.1f);

            sprBullet = new Sprite("Sprites\\mini_boss_dog", 7, 7);
            sprBullet.AddFrame(new Point(49, 42), 0.1f);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if(!invisible)
            {
                // Tail is drawn first and the head last, so the head overlaps the body and the
                // body overlaps the tail base.
                tailSprite.Draw(spriteBatch, new Vector2(position.X + 40, position.Y + 12), flipMode, 1f, tailAngle, tailOrigin);
                sprBody.Draw(spriteBatch, position, flipMode);
                headSprite.Draw(spriteBatch, position + headPosition, flipMode);
            }
        }

        protected override void GetDestroyed()
        {
            invulnerable = true;
            moveHead = false;
            moveTail = false;
            damage = 0;
            headSprite = sprHeadDie;
            // Random launch velocity: X in -100..100 and Y in -80..-150, so the head always starts
            // moving upward before the per-frame pull in Update brings it down.
            headMovement = RandomUtils.GetVector2(-100f, 100f, -80f, -150f);
            state = State.GetDestroyed;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            #region move head up and down
            if (moveHead)
            {
                // The head eases from start to target over exactly one second, since moveHeadStep
                // is the SmoothStep amount and snaps to the target at 1.
                moveHeadStep += deltaTime;
                if(moveHeadStep >= 1f)
                {
                    headPosition = moveHeadTarget;
                    moveHeadStep = 0f;
                    moveHeadSpeed = RandomUtils.GetFloat(0.5f, 1.2f);
                    moveHeadStart = headPosition;
                    moveHeadTarget = RandomUtils.GetVector2(headSpace.X, headSpace.Width, headSpace.Y, headSpace.Height);
                }
                else
                {
                    headPosition = Vector2.SmoothStep(moveHeadStart, moveHeadTarget, moveHeadStep);
                }
            }
            
            // Keeps the hit box on the head even while it is frozen or flying off during the death
            // sequence.
            hitBox.X = (int)headPosition.X;
            hitBox.Y = (int)headPosition.Y;
            #endregion

            #region move tail
            if (moveTail)
            {
                if (tailDirection)
                {
                    float speed = tailSpeed;
                    // While waiting to blaze the tail swings at a fixed 3 per second, but outside
                    // this state it uses tailSpeed.
                    if (state == State.WaitForBlaze)
                        speed = 3f;

                    tailAngle += deltaTime * speed;
                    if (tailAngle >= tailAngleMax)
                    {
                        tailAngle = tailAngleMax;
                        tailDirection = false;
                    }
                }
                else
                {
                    float speed = tailSpeed;
                    if (state == State.WaitForBlaze)
                        speed = 3f;
                    tailAngle -= deltaTime * speed;
                    // Each full swing goes 0 to 30 degrees and back; on reaching 0 a new speed of
                    // 1.5..2 is rolled for the next swing.
                    if (tailAngle <= 0f)
                    {
                        tailSpeed = RandomUtils.GetFloat(1.5f, 2f);
                        tailAngle = 0f;
                        tailDirection = true;
                    }
                }
            }
            #endregion

            #region update states
            if (state == State.WaitForBlaze)
            {
                timeStep += deltaTime;
                //  on X time start shooting blazeball
                if(timeStep >= 1f)
                {
                    // Starting Blazing at 0.2 instead of 0 makes the first ball fire on its first
                    // frame, because 0.2 already passes the 0.08 threshold.
                    timeStep = 0.2f;
                    moveHead = false;
                    headSprite = sprHeadShoot;
                    state = State.BlazingStart;
                }
            }
            else if(state == State.BlazingStart)
            {
                // Re-rolled every frame until the animation ends, so the final value is 3..7 and
                // is fixed once Blazing starts.
                blazeBalls = 3 + RandomUtils.RNG.Next(5);
                // Only this state advances the head animation, which is what lets sprHeadShoot
                // reach its finished action.
                headSprite.Update(deltaTime, animationSpeed);

            }
            else if(state == State.Blazing)
            {
                timeStep += deltaTime;
                if(timeStep >= 0.08f)
                {
                    timeStep = 0f;
                    SpawnBlazeBall();
                    blazeBalls--;
                    // The count goes below zero only after one extra ball, so the burst is
                    // blazeBalls + 1; for example 3 gives balls at 3, 2, 1 and 0, four in total,
                    // spaced 0.08 seconds apart.
                    if (blazeBalls < 0)
                    {
                        headSprite = sprHeadNormal;
                        moveHead = true;
                        state = State.WaitForTailShot;
                    }
                }
            }
            else if(state == State.WaitForTailShot)
            {

                // timeStep is 0 here because the last Blazing step reset it, so this waits a full
                // second with the head bobbing again.
                timeStep += deltaTime;
                if (timeStep >= 1f)
                {
                    moveHead = false;
                    moveTail = false;
                    state = State.TailShot;
                }
            }
            else if(state == State.TailShot)
            {
                // The tail, already frozen, is lowered at 5 radians per second until it is at or
                // below the negation of tailAngleShoot, about 10 degrees, then snaps to
                // tailAngleShoot and fires once.
                if(tailAngle > -tailAngleShoot)
                {
                    tailAngle -= deltaTime * 5f;

                }
                else
                {
                    tailSprite = sprTailShoot;
                    tailAngle = tailAngleShoot;
                    // Reset so that TailShotWait counts its half second from the shot.
                    timeStep = 0f;
                    SpawnTailShot();
                    state = State.TailShotWait;
                }
            }
            else if(state == State.TailShotWait)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.5f)
                {
                    timeStep = 0f;
                    tailSprite = sprTail;
                    moveHead = true;
                    moveTail = true;
                    // timeStep is 0 here, giving WaitForBlaze a full second before the next burst.
                    state = State.WaitForBlaze;
                }
            }
            else if (state == State.GetDestroyed)
            {
                // The head keeps its random launch velocity while a fixed 5 per frame is added to
                // its vertical speed, so it arcs back down.
                headPosition = headPosition + headMovement * deltaTime;
                headMovement.Y += 5f;
                timeStep += deltaTime;
                // timeStep is not reset on death, so the first explosion can fire on the first
                // frame; after that one pair is spawned every 0.1 seconds.
                if (timeStep >= 0.1f)
                {
                    timeStep = 0f;
                    StandardExplode(position + RandomUtils.GetVector2(headPosition.X - 2, headPosition.X + 10, headPosition.Y - 4, headPosition.Y + 2), false);
                    StandardExplode(RandomUtils.GetVector2(position.X, position.X + 34, position.Y - 2, position.Y + 28), true);
                    destroyCount++;
                    // The object deletes itself after 16 rounds of two explosions, about 1.6
                    // seconds.
                    if (destroyCount > 15)
                    {
                        delete = true;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Both bullets start at the same point behind the body and fall under gravity; the first
        /// has a flatter, faster leftward arc at (-250, -140), the second a higher, shorter one at
        /// (-130, -260).
        /// </summary>
        private void SpawnTailShot()
        {
            EnemyBullet bullet = new EnemyBullet(new Vector2(position.X + 34, position.Y - 10), sprBullet.Copy, 2);
            bullet.AffectedByGravity = true;
            bullet.MovementX = -250f;
            bullet.MovementY = -140f;
            bullet.DeleteWhenOutsideView = true;
            bullet.Invulnerable = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet);
            EnemyBullet bullet2 = new EnemyBullet(new Vector2(position.X + 34, position.Y - 10), sprBullet.Copy, 2);
            bullet2.AffectedByGravity = true;
            bullet2.MovementX = -130f;
            bullet2.MovementY = -260f;
            bullet2.DeleteWhenOutsideView = true;
            bullet2.Invulnerable = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);

            AudioPlayer.PlaySound("enemy_bullet");
        }

        /// <summary>
        /// Invoked by the head animation's finished action rather than from Update; it rolls this
        /// burst's rise value and moves to Blazing.
        /// </summary>
        private void BlazeStart()
        {
            blazeBallMoveUp = RandomUtils.GetFloat(1f, 4f);
            headSprite = sprHeadShoot2;
            state = State.Blazing;
        }

        private void SpawnBlazeBall()
        {
            AudioPlayer.PlaySound("fire3");
            // Spawned just below the head's current offset, so bursts follow the bobbing position.
            BlazeBall blazeBall = new BlazeBall(new Vector2(headPosition.X - 2, headPosition.Y + 17) + position, blazeBallMoveUp);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(blazeBall);
        }

        /// <summary>
        /// A fire ball that drifts left, wobbles side to side and first sinks, then rises.
        /// </summary>
        public class BlazeBall :EnemyBase
        {
            private Vector2 originPosition;
            private float sinValue = 0f;
            private float moveUp;
            private float moveY = 40f;

            /// <summary>
            /// moveUp is the burst value rolled in BlazeStart, so every ball of one burst gets the
            /// same value.
            /// </summary>
            public BlazeBall(Vector2 position, float moveUp) : base(position)
            {
                this.moveUp = moveUp;
                invulnerable = true;
                damage = 3;
                hitBox = new Rectangle(0, 0, 10, 10);
                sprite = new Sprite("Sprites\\mini_boss_dog", 10, 10);
                sprite.AddFrame(new Point(48, 56), 0.1f);
                sprite.AddFrame(new Point(58, 56), 0.1f);
                originPosition = position;
                deleteWhenOutsideView = true;
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                // originPosition carries the straight path: 140 per second to the left plus a
                // vertical speed that starts at 40 downward.
                originPosition.X -= 140f * deltaTime;
                originPosition.Y += moveY * deltaTime;
                sinValue += deltaTime * 4f;
                // position is rebuilt from originPosition each frame, with a sine offset of up to
                // 25 pixels; sinValue grows by 4 per second, so one wobble takes about 1.57
                // seconds.
                position = new Vector2(originPosition.X + (float)Math.Sin(sinValue) * 25f, originPosition.Y);
                // A fixed 1.5 per frame is removed from moveY, so after about 27 frames the ball
                // stops sinking and then climbs ever faster until it leaves the view and is
                // deleted.
                moveY -= 1.5f;
            }
        }
        
    }
}
