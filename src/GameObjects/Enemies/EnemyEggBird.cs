/*
 * Extends the brick-carrying bird so that its cargo is an egg that can hatch. CreateCargo builds
 * the egg as a one-health EnemyBullet and registers it with the object manager. CargoDestroy
 * decides how the egg ends: with health left it bursts into five baby birds, otherwise it just
 * explodes. Each baby bird glides out of the egg for 0.5 s, waits 0.45 s, then flies at the player
 * in a straight line.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyEggBird : EnemyBrickBird
    {
        public EnemyEggBird(Vector2 position) : base(position)
        {
            // These assignments run after the EnemyBrickBird constructor, so they replace whatever
            // it set.
            dropDistance = 24;

            dropItemChance = 20;
            itemDropCommon = DropItemType.HealthSmall;
            itemDropMediumRare = DropItemType.BoltSmall;
            itemDropRare = DropItemType.OneUp;
        }

        protected override void CreateCargo()
        {
            Sprite spriteCargo = new Sprite(@"Sprites\enemy13", 17, 16);
            spriteCargo.AddFrame(new Point(4, 16), 0.1f);

            // The egg appears 14 px below the bird. The reference is kept in cargo so CargoDestroy
            // can read its health.
            cargo = new EnemyBullet(new Vector2(position.X, position.Y + 14), spriteCargo, 3);
            cargo.Health = 1;
            cargo.IFramesNumber = 2;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(cargo);
        }

        protected override void CargoDestroy(Vector2 cargoPosition)
        {
            // Positive health means the egg was not brought to zero, so it hatches. An egg with no
            // health left, or no cargo at all, only gives a plain explosion.
            if (cargo != null && cargo.Health > 0)
            {
                AudioPlayer.PlaySound("pop");

                StandardExplode2(new Vector2(cargoPosition.X, cargoPosition.Y), true);

                // All five chicks start at cargoPosition + (4,4). Four of their targets are the
                // diagonal corners (-8,-8), (16,-8), (-8,16) and (16,16); the fifth is (3,4), just
                // 1 px left of the start.
                EnemyBabyBird babyBird = new EnemyBabyBird(new Vector2(cargoPosition.X + 4, cargoPosition.Y + 4), new Vector2(cargoPosition.X - 8, cargoPosition.Y - 8));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(babyBird);

                EnemyBabyBird babyBird2 = new EnemyBabyBird(new Vector2(cargoPosition.X + 4, cargoPosition.Y + 4), new Vector2(cargoPosition.X + 16, cargoPosition.Y - 8));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(babyBird2);

                EnemyBabyBird babyBird3 = new EnemyBabyBird(new Vector2(cargoPosition.X + 4, cargoPosition.Y + 4), new Vector2(cargoPosition.X - 8, cargoPosition.Y + 16));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(babyBird3);

                EnemyBabyBird babyBird4 = new EnemyBabyBird(new Vector2(cargoPosition.X + 4, cargoPosition.Y + 4), new Vector2(cargoPosition.X + 16, cargoPosition.Y + 16));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(babyBird4);

                EnemyBabyBird babyBird5 = new EnemyBabyBird(new Vector2(cargoPosition.X + 4, cargoPosition.Y + 4), new Vector2(cargoPosition.X + 3, cargoPosition.Y + 4));
                GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(babyBird5);
            }
            else
            {
                StandardExplode(new Vector2(cargoPosition.X - 2, cargoPosition.Y - 2), false);
            }
        }

        public class EnemyBabyBird : EnemyBase
        {
            public EnemyBabyBird(Vector2 position, Vector2 moveToPosition) : base(position)
            {
                this.startPosition = position;
                this.moveToPosition = moveToPosition;

                sprite = new Sprite(@"Sprites\enemy13", 9, 8);
                sprite.AddFrame(new Point(53, 16), 0.1f);
                sprite.AddFrame(new Point(63, 16), 0.1f);

                deleteWhenOutsideView = true;

                health = 1;
                damage = 2;

                hitBox = new Rectangle(0, 0, 8, 8);

                dropItemChance = 8;
                itemDropCommon = DropItemType.BoltSmall;
                itemDropMediumRare = DropItemType.HealthBig;
                itemDropRare = DropItemType.OneUp;
            }

            public enum State
            {
                MoveOutFromEgg,
                Wait,
                MoveTowardsPlayer,
            }

            private State state;
            private float moveStep;
            private Vector2 startPosition;
            private Vector2 moveToPosition;

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);

                if(state == State.MoveOutFromEgg)
                {
                    // Time is doubled, so the lerp from start to target takes 0.5 s. moveStep is
                    // clamped to 1 so the bird ends exactly on the target.
                    moveStep += deltaTime * 2;
                    if(moveStep >= 1)
                    {
                        moveStep = 1;
                        state = State.Wait;
                    }

                    position = Vector2.Lerp(startPosition, moveToPosition, moveStep);
                }
                else if(state == State.Wait)
                {
                    // moveStep carries on from 1, so the wait lasts 0.45 s, until it reaches 1.45.
                    moveStep += deltaTime;
                    if (moveStep >= 1.45f)
                    {
                        // The aim is fixed once, from this hit-box centre to the player's, then
                        // scaled to length 100. For example, a player 30 right and 40 below gives
                        // (60, 80). MoveTowardsPlayer does no further steering.
                        Vector2 dir = GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.ToVector2() - MovedHitBox.Center.ToVector2();
                        dir.Normalize();
                        dir *= 100;

                        currentMovement = dir;
                        if (currentMovement.X > 0)
                        {
                            // The sprite is flipped only for rightward flight; leftward or purely
                            // vertical flight keeps the default.
                            flipMode = SpriteEffects.FlipHorizontally;
                        }
                        state = State.MoveTowardsPlayer;
                    }
                }
            }
        }
    }
}
