/*
 * A switch that reacts to player shots: when a PlayerBullet hits it, the bullet is marked for
 * deletion and the map's acid timer starts. While the map is Acidless, Draw also paints a bar over
 * the switch whose height follows the map's AcidReturnTime.
 */
using QuariNia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class AcidSwitch : GameObjectBase
    {
        public AcidSwitch(Vector2 position) : base(position)
        {
            this.sprite = new Sprite("Sprites\\acid_switch", 24, 24);
            // Eight 0.1 s frames step across the 24-pixel cells from x=0 to x=96 and back without
            // repeating the end cells, giving a 0.8 s back-and-forth loop.
            this.sprite.AddFrame(new Point(0, 0), 0.1f);
            this.sprite.AddFrame(new Point(24, 0), 0.1f);
            this.sprite.AddFrame(new Point(48, 0), 0.1f);
            this.sprite.AddFrame(new Point(72, 0), 0.1f);
            this.sprite.AddFrame(new Point(96, 0), 0.1f);
            this.sprite.AddFrame(new Point(72, 0), 0.1f);
            this.sprite.AddFrame(new Point(48, 0), 0.1f);
            this.sprite.AddFrame(new Point(24, 0), 0.1f);

            // The 14x15 hit box sits inside the 24x24 cell, starting at (5,4).
            this.hitBox = new Rectangle(5, 4, 14, 15);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            this.sprite.Draw(spriteBatch, this.position, SpriteEffects.None);

            if (GameManager.Instance.CurrentMapScreen.Acidstate == MapScreen.AcidState.Acidless)
            {
                // Scaled so a value of 10 maps to 15 pixels; for example 5 gives 7.5, which the
                // cast below truncates to 7 rows.
                float percentage = (GameManager.Instance.CurrentMapScreen.AcidReturnTime / 10f) * 15f;
                // The bar is taken from row 28 of the same texture and drawn at the hit box's
                // (5,4) inset, so it grows downward from the top of that area.
                spriteBatch.Draw(sprite.Texture, new Vector2(position.X + 5, position.Y + 4), new Rectangle(5, 28, 14, (int)percentage), Color.White);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            CheckHit();
        }

        void CheckHit()
        {
            CollisionResult result;
            // Only the one bullet reported in result is consumed on this update.
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(PlayerBullet), out result))
            {
                result.HitGameObject.Delete = true;

                GameManager.Instance.CurrentMapScreen.StartAcidTimer();
            }
        }
    }
}
