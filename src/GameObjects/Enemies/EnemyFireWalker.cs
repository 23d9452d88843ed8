/*
 * A walking fire enemy paces back and forth and, when destroyed, leaves a flame that spreads along
 * the floor. GetDestroyed adds a DestroyFlame that hops up and falls under gravity. On landing it
 * removes itself and, on each side, starts an ExtendFlame if the spot 7 px over is open and has
 * floor under it. Each ExtendFlame repeats that test in its one direction after 0.12 s, so the
 * fire crawls 7 px at a time until a wall or a ledge stops it. Each piece deletes itself on its
 * second animation-finished callback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyFireWalker : EnemyBase
    {
        public EnemyFireWalker(Vector2 position) : base(position)
        {
            health = 3;
            damage = 2;
            iFramesNumber = 2;
            affectedByGravity = true;
            applySolidCollision = true;

            hitBox = new Rectangle(3, 2, 14, 18);

            sprite = new Sprite(@"Sprites\enemy18", 20, 20);

            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(20, 0), 0.1f);
            sprite.AddFrame(new Point(40, 0), 0.1f);
        }

        public override void Initialize()
        {
            // The walker starts moving towards negative X with the default unflipped sprite.
            currentMovement.X = -90;
        }

        protected override void OnHitWall(Rectangle hitSolid)
        {
            // It turns away from the wall it hit. A wall whose centre is to the left sends it
            // right with the sprite flipped; any other wall sends it left.
            if (hitSolid.Center.X < MovedHitBox.Center.X)
            {
                flipMode = SpriteEffects.FlipHorizontally;
                currentMovement.X = 90;
            }
            else
            {
                flipMode = SpriteEffects.None;
                currentMovement.X = -90;
            }
        }

        protected override void GetDestroyed()
        {
            // Base destruction runs first, then the flame is added 5 px to the right of the
            // walker's position.
            base.GetDestroyed();

            DestroyFlame destroyFlame = new DestroyFlame(new Vector2(position.X + 5, position.Y));
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(destroyFlame);
        }

        public class DestroyFlame : EnemyBase
        {
            public DestroyFlame(Vector2 position) : base(position)
            {
                sprite = new Sprite(@"Sprites\enemy18", 7, 11);
                sprite.AddFrame(new Point(60, 0), 0.1f);
                sprite.AddFrame(new Point(67, 0), 0.1f);
                sprite.AddFrame(new Point(74, 0), 0.1f);
                sprite.AddFrame(new Point(67, 0), 0.1f);

                affectedByGravity = true;
                applySolidCollision = true;

                hitBox = new Rectangle(0, 0, 7, 11);

                invulnerable = true;
                damage = 2;
                // It is launched upwards with gravity and solid collision, so it lands on the
                // floor below. Being invulnerable, it cannot be shot away before landing.
                currentMovement.Y = -134;
            }

            protected override void OnLanding(Rectangle hitSolid)
            {
                delete = true;
                AudioPlayer.PlaySound("fire1");

                // This local hitBox copy shadows the field and is shifted one flame width (7 px)
                // to the left. The spot must be free of solids, and the same box moved 2 px down
                // must touch solid, meaning the floor continues there. Otherwise no flame is
                // spawned on that side.
                Rectangle hitBox = MovedHitBox;
                hitBox.X -= 7;
                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                {
                    hitBox.Y += 2;
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                    {
                        ExtendFlame extendFlame = new ExtendFlame(new Vector2(position.X - 7, position.Y), true);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(extendFlame);
                    }
                }

                // The same test is made on the right side, starting again from the unshifted hit
                // box.
                hitBox = MovedHitBox;
                hitBox.X += 7;
                if (!GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                {
                    hitBox.Y += 2;
                    if (GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                    {
                        ExtendFlame extendFlame = new ExtendFlame(new Vector2(position.X + 7, position.Y), false);
                        GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(extendFlame);
                    }
                }
            }
        }

        public class ExtendFlame : EnemyBase
        {
            /// <summary>
            /// The direction in which this flame keeps spreading; true means towards negative X.
            /// </summary>
            private bool left = true;

            public ExtendFlame(Vector2 position, bool left) : base(position)
            {
                this.left = left;

                sprite = new Sprite(@"Sprites\enemy18", 7, 11);
                // Four frames at 0.04 s make a 0.16 s cycle, faster than DestroyFlame's.
                sprite.AddFrame(new Point(60, 0), 0.04f);
                sprite.AddFrame(new Point(67, 0), 0.04f);
                sprite.AddFrame(new Point(74, 0), 0.04f);
                sprite.AddFrame(new Point(67, 0), 0.04f);

                sprite.SetActionOnFinished(AnimDone);

                hitBox = new Rectangle(0, 0, 7, 11);

                invulnerable = true;
                damage = 2;
            }

            private int count = 0;
            private bool flameSpawned = false;
            /// <summary>
            /// This counts up to 0.12 s once. After that, flameSpawned stops both the counting and
            /// the spawning, so each flame spawns at most one neighbour.
            /// </summary>
            private float timeStep = 0;

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if (!flameSpawned)
                {
                    timeStep += deltaTime;
                    if (timeStep >= 0.12f)
                    {
                        flameSpawned = true;
                        NextFlame();
                    }
                }
            }

            private void AnimDone()
            {
                count++;

                // Deletion happens on the second call, not the first.
                if (count > 1)
                {
                    delete = true;
                }
            }

            /// <summary>
            /// This is the same open-spot-with-floor test as DestroyFlame.OnLanding, but only in
            /// this flame's direction. A wall or a drop ends the chain.
            /// </summary>
            private void NextFlame()
            {
                if (left)
                {
                    Rectangle hitBox = MovedHitBox;
                    hitBox.X -= 7;
                    if (!GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                    {
                        hitBox.Y += 2;
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                        {
                            ExtendFlame extendFlame = new ExtendFlame(new Vector2(position.X - 7, position.Y), true);
                            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(extendFlame);
                        }
                    }
                }
                else
                {
                    Rectangle hitBox = MovedHitBox;
                    hitBox.X += 7;
                    if (!GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                    {
                        hitBox.Y += 2;
                        if (GameManager.Instance.CurrentMapScreen.SolidCollision(hitBox))
                        {
                            ExtendFlame extendFlame = new ExtendFlame(new Vector2(position.X + 7, position.Y), false);
                            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(extendFlame);
                        }
                    }
                }
            }
        }
    }
}
