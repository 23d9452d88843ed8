/*
 * Runs a flying enemy that patrols back and forth along a horizontal line with a shield on its
 * leading side. Update eases it between startPosition and targetPosition while flyStep runs from 0
 * to 1, or from 1 to 0, over one second, and at either end it stops and plays a turn animation.
 * Sprite finish callbacks carry on the cycle: the turn animation calls TurnDone, which reverses
 * direction and flips the sprite, and the open animation that follows calls StartFly to resume
 * flight. GetHitByPlayer bounces shots that strike the half facing its direction of travel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyShieldFlyer : EnemyBase
    {
        private Sprite sprFly;
        private Sprite sprTurn;
        private Sprite sprOpen;

        private Vector2 startPosition;
        private Vector2 targetPosition;

        private float flyStep;
        private int direction;

        private bool flying;

        /// <summary>
        /// distance is the length of the patrol. When starting left, the spawn point is the right
        /// end; otherwise it is the left end.
        /// </summary>
        public EnemyShieldFlyer(Vector2 position, int distance, bool startDirectionLeft) : base(position)
        {
            health = 3;
            // 3 applies to any difficulty not named below, while Normal, Hard and GodBot get 4, 6
            // and 8.
            if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Normal)
            {
                health = 4;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.Hard)
            {
                health = 6;
            }
            else if (GameManager.Instance.Gamedata.Difficulty == GameData.DifficultyMode.GodBot)
            {
                health = 8;
            }

            damage = 2 + (int)GameManager.Instance.Gamedata.Difficulty;
            iFramesNumber = 2;

            hitBox = new Rectangle(0, 0, 24, 32);

            if (startDirectionLeft)
            {
                startPosition = new Vector2(position.X-distance, position.Y);
                targetPosition = position;
                direction = -1;
                // flyStep 1 puts it at targetPosition, so moving left runs the factor down to 0 at
                // startPosition.
                flyStep = 1;
            }
            else
            {
                startPosition = position;
                targetPosition = new Vector2(position.X + distance, position.Y);
                direction = 1;
                flyStep = 0;
                flipMode = SpriteEffects.FlipHorizontally;
            }

            CreateSprites();

            sprite = sprFly;
            flying = true;
        }

        private void CreateSprites()
        {
            sprFly = new Sprite("Sprites\\enemy19", 32, 32);
            sprFly.AddFrame(new Point(32, 0), 0.1f);
            sprFly.AddFrame(new Point(64, 0), 0.1f);
            sprFly.AddFrame(new Point(96, 0), 0.1f);

            sprTurn = new Sprite("Sprites\\enemy19", 32, 32);
            sprTurn.AddFrame(new Point(0, 0), 0.3f);
            sprTurn.AddFrame(new Point(0, 32), 0.1f);
            sprTurn.AddFrame(new Point(32, 32), 0.1f);
            sprTurn.AddFrame(new Point(64, 32), 0.1f);
            sprTurn.AddFrame(new Point(96, 32), 0.1f);
            // When this animation ends, TurnDone runs, and the open animation it starts calls
            // StartFly in turn. So the turn-open-fly sequence needs no timers in Update.
            sprTurn.SetActionOnFinished(TurnDone);

            sprOpen = new Sprite("Sprites\\enemy19", 32, 32);
            sprOpen.AddFrame(new Point(32, 32), 0.2f);
            sprOpen.AddFrame(new Point(0, 32), 0.1f);
            sprOpen.AddFrame(new Point(0, 0), 0.1f);
            sprOpen.SetActionOnFinished(StartFly);
        }

        private void StartFly()
        {
            sprite = sprFly;
            flying = true;
        }

        private void TurnDone()
        {
            // Reversing direction here switches which half GetHitByPlayer treats as the shield
            // once the turn animation ends.
            direction = direction * -1;
            sprOpen.Reset();
            sprite = sprOpen;
            if (flipMode == SpriteEffects.None)
            {
                flipMode = SpriteEffects.FlipHorizontally;
                // The 24-pixel hit box sits in a 32-pixel frame, so an offset of 8 aligns it with
                // the right edge when flipped (8 + 24 = 32).
                hitBox = new Rectangle(8, 0, 24, 32);
            }
            else
            {
                flipMode = SpriteEffects.None;
                hitBox = new Rectangle(0, 0, 24, 32);
            }
        }

        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            // Moving left, anything whose right edge is at or left of the hit box center strikes
            // the front half and bounces. Moving right, anything whose left edge is at or right of
            // the center does. Hits on the trailing half fall through to normal damage.
            if (direction == -1)
            {
                if (hittingObject.MovedHitBox.Right <= MovedHitBox.Center.X)
                {
                    hittingObject.GetReflected();
                    return false;
                }
            }
            else
            {
                if (hittingObject.MovedHitBox.X >= MovedHitBox.Center.X)
                {
                    hittingObject.GetReflected();
                    return false;
                }
            }

            return base.GetHitByPlayer(damage, weaponID, hittingObject);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Stays false from reaching an end until StartFly, so the flyer holds still through
            // both animations.
            if (flying)
            {
                if (direction == 1)
                {
                    flyStep += deltaTime;
                    if (flyStep >= 1)
                    {
                        flyStep = 1;
                        position = targetPosition;
                        sprTurn.Reset();
                        sprite = sprTurn;
                        flying = false;
                    } 
                    else
                    {
                        // SmoothStep eases in and out, so at flyStep 0.5 the flyer is exactly
                        // midway and moving fastest.
                        position = Vector2.SmoothStep(startPosition, targetPosition, flyStep);
                    }
                }
                else
                {
                    flyStep -= deltaTime;
                    if (flyStep <= 0)
                    {
                        flyStep = 0;
                        position = startPosition;
                        sprTurn.Reset();
                        sprite = sprTurn;
                        flying = false;
                    }
                    else
                    {
                        position = Vector2.SmoothStep(startPosition, targetPosition, flyStep);
                    }
                }
            }
        }
    }
}
