/*
 * A ceiling hazard that hangs still until the player passes beneath, then falls and shatters into
 * three fragments on landing. The player reference is cached once in Initialize, and Update
 * compares horizontal centres to decide when to drop.
 */
using System;

using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects
{
    public class SmallIcicle : EnemyBase
    {
        private Player player;

        private bool falling;

        public SmallIcicle(Vector2 position)
            : base(position)
        {
            sprite = new Sprite("Sprites\\icicle", 16, 16);
            sprite.AddFrame(new Point(16, 0), 0.1f);

            hitBox = new Rectangle(0, 0, 16, 16);

            damage = 3;

            // Player shots cannot destroy it.
            invulnerable = true;
        }

        public override void Initialize()
        {
            // Looked up only once; if no player exists at this point, the icicle never falls.
            player = Utils.GetPlayer();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (!falling)
            {
                if (player != null)
                {
                    // Triggers when the centres are within 20 pixels horizontally, whatever the
                    // vertical distance.
                    if (Math.Abs(player.MovedHitBox.Center.X - MovedHitBox.Center.X) <= 20)
                    {
                        falling = true;
                        AudioPlayer.PlaySound("throwSmall");
                        affectedByGravity = true;
                        // Gravity and solid collision are switched on only now, so the icicle
                        // hangs in place until triggered and OnLanding can fire afterwards.
                        applySolidCollision = true;
                    }
                }
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            AudioPlayer.PlaySound("icicle_landing");

            //spawn icicle pieces

            Sprite sprite1 = new Sprite(@"Sprites\icicle", 8, 12);
            sprite1.AddFrame(new Point(16, 16), 0.1f);
            Sprite sprite2 = new Sprite(@"Sprites\icicle", 8, 8);
            sprite2.AddFrame(new Point(24, 16), 0.1f);
            Sprite sprite3 = new Sprite(@"Sprites\icicle", 8, 8);
            sprite3.AddFrame(new Point(24, 24), 0.1f);

            // The pieces start at the icicle's position, 8 pixels right, and 8 right and 8 down.
            // With gravity and small upward kicks, the first scatters left and the others right.
            EffectObject effect1 = new EffectObject(position, sprite1, true);
            EffectObject effect2 = new EffectObject(new Vector2(position.X + 8, position.Y), sprite2, true);
            EffectObject effect3 = new EffectObject(new Vector2(position.X + 8, position.Y + 8), sprite3, true);

            effect1.DeleteWhenOutsideView = true;
            effect1.AffectedByGravity = true;
            effect1.CurrentMovement = new Vector2(-20, -40f);
            effect2.DeleteWhenOutsideView = true;
            effect2.AffectedByGravity = true;
            effect2.CurrentMovement = new Vector2(20, -50f);
            effect3.DeleteWhenOutsideView = true;
            effect3.AffectedByGravity = true;
            effect3.CurrentMovement = new Vector2(10, -20f);

            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect1);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect2);
            GameManager.Instance.CurrentMapScreen.GameObjectManager.AddGameObject(effect3);

            // Deleted in the same call, so the landing is handled only once.
            delete = true;
        }
    }
}
