/*
 * Flying enemy that runs a fixed cycle in Update: a 0.4-second wait, a half-second eased move of
 * 64 pixels on each axis toward the player, and a second half-second move to a random one of the
 * eight neighbouring positions. Then comes a spark attack, in which four antennas slide out,
 * flicker, fire four bullets in the four main directions and slide back in. The cycle then
 * restarts with the move toward the player. StartMove records the start and end points, clamps the
 * end inside the view and resets moveStep, and the Move states ease between those points.
 * antennaStep is changed by Update and read by Draw to place the four antenna copies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    // The Sparky flying enemy
    public class EnemySparky : EnemyBase
    {
        public enum State
        {
            Wait,
            Move1,
            Move2,
            SparkPrepare,
            Sparking,
            SparkEnd
        }

        State state;

        Sprite sprNormal;
        Sprite sprAttacking;
        Sprite sprAntennaNormal;
        Sprite sprAntennaSpark;
        Sprite sprSpark;

        /// <summary>
        /// Seconds timer used by Wait and Sparking. Wait is entered only at creation, so its count
        /// is never reset.
        /// </summary>
        float timeStep;

        /// <summary>
        /// Progress of the current move, from 0 to 1.
        /// </summary>
        float moveStep;

        Vector2 startPosition;
        Vector2 endPosition;

        /// <summary>
        /// How far the antennas are out, in pixels, from 0 to 14.
        /// </summary>
        float antennaStep;

        /// <summary>
        /// Points at either sprAntennaNormal or sprAntennaSpark. Draw uses it for all four antenna
        /// copies.
        /// </summary>
        Sprite antennaSprite;

        public EnemySparky(Vector2 position) : base(position)
        {
            health = 2;
            damage = 2;
            iFramesNumber = 2;
            hitBox = new Rectangle(1, 1, 26, 26);

            CreateSprites();

            // Wait is also the enum's default value.
            state = State.Wait;

            // Drop settings read by the base class. The rare, medium-rare and common drops are set
            // just below.
            dropItemChance = 15;
            itemDropRare = DropItemType.BoltBig;
            itemDropMediumRare = DropItemType.WeaponBig;
            itemDropCommon = DropItemType.HealthSmall;
        }

        private void CreateSprites()
        {
            sprNormal = new Sprite("Sprites\\enemy17", 28, 28);
            sprNormal.AddFrame(new Point(0, 0), 0.1f);
            sprNormal.AddFrame(new Point(28, 0), 0.1f);
            sprNormal.AddFrame(new Point(56, 0), 0.1f);
            sprNormal.AddFrame(new Point(84, 0), 0.1f);

            sprAttacking = new Sprite("Sprites\\enemy17", 28, 28);
            sprAttacking.AddFrame(new Point(0, 28), 0.1f);
            sprAttacking.AddFrame(new Point(28, 28), 0.1f);
            sprAttacking.AddFrame(new Point(56, 28), 0.1f);
            sprAttacking.AddFrame(new Point(84, 28), 0.1f);

            sprAntennaNormal = new Sprite("Sprites\\enemy17", 14, 14);
            sprAntennaNormal.AddFrame(new Point(112, 0), 0.1f);

            sprAntennaSpark = new Sprite("Sprites\\enemy17", 14, 14);
            sprAntennaSpark.AddFrame(new Point(126, 0), 0.1f);
            sprAntennaSpark.AddFrame(new Point(112, 14), 0.1f);
            sprAntennaSpark.AddFrame(new Point(126, 14), 0.1f);

            sprSpark = new Sprite("Sprites\\enemy17", 14, 14);
            sprSpark.AddFrame(new Point(112, 28), 0.1f);
            sprSpark.AddFrame(new Point(126, 28), 0.1f);
            sprSpark.AddFrame(new Point(112, 42), 0.1f);
            sprSpark.AddFrame(new Point(126, 42), 0.1f);

            sprite = sprNormal;
            antennaSprite = sprAntennaNormal;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // While invisible, neither the antennas nor the body is drawn.
            if (!invisible)
            {
                // Antennas are shown only during the three spark states and are drawn before the
                // body, so the body covers any part that overlaps it.
                if (state == State.SparkPrepare 
                    || state == State.Sparking 
                    || state == State.SparkEnd)
                {
                    // Antenna moving up - top
                    antennaSprite.Draw(spriteBatch, new Vector2(position.X + 7, position.Y + 7 + antennaStep), SpriteEffects.None, 1, 0);
                    // Antenna moving down - bottom
                    antennaSprite.Draw(spriteBatch, new Vector2(position.X + 7, position.Y + 7 - antennaStep), SpriteEffects.FlipVertically, 1, 0);
                    // Antenna moving left - right
                    antennaSprite.Draw(spriteBatch, new Vector2(position.X + 21 - antennaStep, position.Y + 7), SpriteEffects.None, 1, MathHelper.Pi / 2);
                    // Antenna moving right - left
                    antennaSprite.Draw(spriteBatch, new Vector2(position.X + 7 + antennaStep, position.Y + 21), SpriteEffects.None, 1, -MathHelper.Pi / 2);
                }

                sprite.Draw(spriteBatch, position, flipMode);
            }
        }

        // Start to move to a new position.
        // Parameter bool: If true, new position will be towards the player.
        //                 If false, new position will be random.
        void StartMove(bool towardsPlayer)
        {
            startPosition = position;
            Vector2 end = position;
            if (towardsPlayer)
            {
                Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                if (player != null)
                {
                    // The player's centre is compared with this enemy's left and top hitbox edges,
                    // not its centre. A player overlapping the body therefore counts as right or
                    // below.
                    if (player.MovedHitBox.Center.X < MovedHitBox.X)
                    {
                        end.X -= 64;
                    }
                    else
                    {
                        end.X += 64;
                    }
                    if (player.MovedHitBox.Center.Y < MovedHitBox.Y)
                    {
                        end.Y -= 64;
                    }
                    else
                    {
                        end.Y += 64;
                    }
                }
            }
            else
            {
                // Next(8) gives 0 to 7. Each value picks one of eight neighbours 64 pixels away:
                // four straight and four diagonal.
                int r = RandomUtils.RNG.Next(8);
                if (r == 0)
                {
                    end.X -= 64;
                }
                else if (r == 1)
                {
                    end.X += 64;
                }
                else if (r == 2)
                {
                    end.Y -= 64;
                }
                else if (r == 3)
                {
                    end.Y += 64;
                }
                else if (r == 4)
                {
                    end.X += 64;
                    end.Y += 64;
                }
                else if (r == 5)
                {
                    end.X -= 64;
                    end.Y += 64;
                }
                else if (r == 6)
                {
                    end.X -= 64;
                    end.Y -= 64;
                }
                else if (r == 7)
                {
                    end.X += 64;
                    end.Y -= 64;
                }
            }

            // Stay inside view
            if (end.X < GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.X)
            {
                end.X = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.X;
            }
            else if (end.X > GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Right - 28)
            {
                end.X = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Right - 28;
            }
            if (end.Y < GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Y)
            {
                end.Y = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Y;
            }
            else if (end.Y > GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Bottom - 28)
            {
                end.Y = GameManager.Instance.CurrentMapScreen.CurrentViewRectangle.Bottom - 28;
            }

            // Resetting to 0 makes the Move states ease from startPosition again. When no player
            // is found, end equals the start and the move still takes half a second.
            moveStep = 0;
            endPosition = end;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Short wait before the first round of moves + sparks
            if (state == State.Wait)
            {
                timeStep += deltaTime;
                // The Wait state is left after 0.4 seconds.
                if (timeStep >= 0.4f)
                {
                    StartMove(true);
                    state = State.Move1;
                }
            }

            // 1st move - towards player
            else if (state == State.Move1)
            {
                // At twice the frame time, each move takes 0.5 seconds.
                moveStep += deltaTime * 2.0f;
                if (moveStep >= 1.0f)
                {
                    moveStep = 1.0f;
                    // Snapping to the exact end before StartMove means the next move starts from
                    // the clamped target, not from an eased point short of it.
                    position = endPosition;
                    StartMove(false);
                    state = State.Move2;
                }
                else
                {
                    position = Vector2.SmoothStep(startPosition, endPosition, moveStep);
                }
            }

            // 2nd move - random position
            else if (state == State.Move2)
            {
                moveStep += deltaTime * 2.0f;

                if (moveStep >= 1.0f)
                {
                    moveStep = 1.0f;
                    position = endPosition;
                    // StartSparkAttack sets the next state itself.
                    StartSparkAttack();
                }
                else
                {
                    position = Vector2.SmoothStep(startPosition, endPosition, moveStep);
                }
            }

            // Antenna extending until max
            else if (state == State.SparkPrepare)
            {
                // At 22 pixels per second, the 14-pixel extension takes about 0.64 seconds.
                antennaStep += deltaTime * 22;
                if (antennaStep >= 14)
                {
                    antennaStep = 14;
                    // The flickering antenna sprite is swapped in, and timeStep is reset for the
                    // 0.25-second spark delay.
                    antennaSprite = sprAntennaSpark;
                    timeStep = 0;
                    state = State.Sparking;
                }
            }

            // Antenna sparkling - spreads 4 sparks away after a short time
            else if (state == State.Sparking)
            {
                // Only the antenna sprite is advanced explicitly in this state.
                antennaSprite.Update(deltaTime, animationSpeed);

                timeStep += deltaTime;
                if (timeStep >= 0.25f)
                {
                    // FireSparks switches the state to SparkEnd, so the sparks fire once.
                    FireSparks();
                }
            }

            // Sparks fired - move antenna back inside body
            else if (state == State.SparkEnd)
            {
                // Retracting at 32 pixels per second takes about 0.44 seconds. Stopping at 1 and
                // snapping to 0 avoids waiting for the last pixel.
                antennaStep -= deltaTime * 32;
                if (antennaStep <= 1)
                {
                    antennaStep = 0;
                    // The next cycle starts straight away with a move toward the player and skips
                    // the Wait state.
                    StartMove(true);
                    state = State.Move1;
                }
            }
        }

        // Fire up, down, left and right sparks
        private void FireSparks()
        {
            AudioPlayer.PlaySound("spark");
            // The plain antenna is put back before retracting, so only the extended antennas
            // flicker.
            antennaSprite = sprAntennaNormal;

            // Each spark starts at an edge of the 28×28 body and flies at 120 pixels per second
            // along one axis.
            EnemyBullet sparkLeft = new EnemyBullet(new Vector2(position.X, position.Y + 7), sprSpark.Copy, 3);
            sparkLeft.CurrentMovement = new Vector2(-120, 0);
            sparkLeft.Invulnerable = true;
            sparkLeft.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(sparkLeft);

            EnemyBullet sparkRight = new EnemyBullet(new Vector2(position.X + 21, position.Y + 7), sprSpark.Copy, 3);
            sparkRight.CurrentMovement = new Vector2(120, 0);
            sparkRight.Invulnerable = true;
            sparkRight.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(sparkRight);

            EnemyBullet sparkUp = new EnemyBullet(new Vector2(position.X + 7, position.Y), sprSpark.Copy, 3);
            sparkUp.CurrentMovement = new Vector2(0, -120);
            sparkUp.Invulnerable = true;
            sparkUp.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(sparkUp);

            EnemyBullet sparkDown = new EnemyBullet(new Vector2(position.X + 7, position.Y + 21), sprSpark.Copy, 3);
            sparkDown.CurrentMovement = new Vector2(0, 120);
            sparkDown.Invulnerable = true;
            sparkDown.DeleteWhenOutsideView = true;
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(sparkDown);

            state = State.SparkEnd;
        }

        // Start the spark attack - the antennas extend out of the body
        void StartSparkAttack()
        {
            state = State.SparkPrepare;
            // Resetting antennaStep makes the antennas start fully retracted before SparkPrepare
            // extends them.
            antennaStep = 0;
            sprite = sprAttacking;
        }
    }

}
