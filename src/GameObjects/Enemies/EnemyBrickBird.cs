/*
 * A flying enemy that carries a brick and drops it when the player passes beneath. Initialize
 * sends it horizontally toward the player and spawns the cargo as its own object. Update keeps the
 * cargo pinned under the bird until the player is close, then turns on gravity and collision so it
 * falls. On hitting a solid the cargo breaks into two fragments through the CargoDestroy callback.
 * The cargo fields are protected and CreateCargo and CargoDestroy virtual, so subclasses can swap
 * the payload.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.Enemies
{
    public class EnemyBrickBird : EnemyBase
    {
        /// <summary>
        /// A separate game object that follows the bird only while hasCargo is true and its health
        /// is above zero.
        /// </summary>
        protected EnemyBullet cargo;

        /// <summary>
        /// Cleared on release, so the cargo is let go only once.
        /// </summary>
        protected bool hasCargo = true;

        /// <summary>
        /// Horizontal distance in pixels between the centres that triggers the drop.
        /// </summary>
        protected float dropDistance = 30;

        public EnemyBrickBird(Vector2 position)
            : base(position)
        {
            health = 1;

            damage = 3;

            iFramesNumber = 2;

            hitBox = new Rectangle(3, 0, 19, 16);

            sprite = new Sprite("Sprites\\enemy13", 24, 16);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            sprite.AddFrame(new Point(24, 0), 0.1f);
            sprite.AddFrame(new Point(48, 0), 0.1f);
            sprite.AddFrame(new Point(24, 0), 0.1f);

            dropItemChance = 16;
            itemDropRare = DropItemType.OneUp;
            itemDropMediumRare = DropItemType.HealthSmall;
            itemDropCommon = DropItemType.WeaponSmall;
        }

        public override void Initialize()
        {
            if (GameManager.Instance.CurrentMapScreen.GetPlayer() != null)
            {
                // Direction is chosen once; the bird keeps flying at 90 that way. An equal centre
                // X sends it right, and with no player no speed is set here.
                if (GameManager.Instance.CurrentMapScreen.GetPlayer().MovedHitBox.Center.X < this.MovedHitBox.Center.X)
                {
                    flipMode = SpriteEffects.None;
                    MovementX = -90;
                }
                else
                {
                    flipMode = SpriteEffects.FlipHorizontally;
                    MovementX = 90;
                }
            }

            CreateCargo();
        }

        protected virtual void CreateCargo()
        {
            Sprite cargoSprite = new Sprite("Sprites\\enemy13", 16, 16);
            cargoSprite.AddFrame(new Point(28, 16), 0.1f);

            // The cargo has its own 2 health, so it can be shot; it deals 3 damage.
            cargo = new EnemyBullet(new Vector2(position.X, position.Y + 14), cargoSprite, 3);
            cargo.Health = 2;
            cargo.IFramesNumber = 2;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(cargo);
        }

        protected override void GetDestroyed()
        {
            base.GetDestroyed();

            // Killing the bird while it still carries the cargo releases the cargo the same way
            // the proximity drop does.
            if (hasCargo)
            {
                hasCargo = false;

                cargo.DeleteWhenOutsideView = true;
                cargo.ApplySolidCollision = true;
                cargo.AffectedByGravity = true;
                cargo.DestroyOnSolidCollision = true;
                cargo.DestroyAction = CargoDestroy;
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (hasCargo)
            {
                if (cargo != null)
                {
                    // Once the cargo's health is 0 the bird stops moving it and never releases it.
                    if (cargo.Health > 0)
                    {
                        // Placed 4 pixels right and 14 down so it hangs under the bird each frame.
                        cargo.Position = new Vector2(position.X + 4, position.Y + 14);

                        Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
                        if (player != null)
                        {
                            // Example: a bird centre X of 200 and a player centre X of 225 differ
                            // by 25, which is within 30, so the cargo drops.
                            if (Math.Abs(player.MovedHitBox.Center.X - this.MovedHitBox.Center.X) <= dropDistance)
                            {
                                hasCargo = false;

                                cargo.DeleteWhenOutsideView = true;
                                cargo.ApplySolidCollision = true;
                                cargo.AffectedByGravity = true;
                                cargo.DestroyOnSolidCollision = true;
                                cargo.DestroyAction = CargoDestroy;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void CargoDestroy(Vector2 cargoPosition)
        {

            // The explosion is offset 2 pixels up and left of the cargo's position.
            StandardExplode(new Vector2(cargoPosition.X - 2, cargoPosition.Y - 2), false);

            Sprite bSprite = new Sprite("Sprites\\enemy13", 9, 9);
            bSprite.AddFrame(new Point(44, 16), 0.1f);

            // The two fragments start at the cargo's left and right and fly outward at 50 sideways
            // and 100 up, breaking on solids; both use the same bSprite instance.
            EnemyBullet bullet1 = new EnemyBullet(new Vector2(cargoPosition.X - 1, cargoPosition.Y + 4), bSprite, 2);
            bullet1.AffectedByGravity = true;
            bullet1.ApplySolidCollision = true;
            bullet1.CurrentMovement = new Vector2(-50, -100);
            bullet1.DestroyOnSolidCollision = true;

            EnemyBullet bullet2 = new EnemyBullet(new Vector2(cargoPosition.X + 8, cargoPosition.Y + 4), bSprite, 2);
            bullet2.AffectedByGravity = true;
            bullet2.ApplySolidCollision = true;
            bullet2.CurrentMovement = new Vector2(50, -100);
            bullet2.DestroyOnSolidCollision = true;

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(bullet2);
        }


    }
}
