/*
 * A bubble rises at 40 px/s with solid collision and sways sideways by up to 2 px when drawn. It
 * deletes itself when it touches a WaterSurface hitbox or hits a ceiling. Initialize also removes
 * it at once if a water surface overlaps a 48-px-tall box extending down from its top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class UnderWaterBubble: GameObjectBase
    {
        float offset;
        float offsetStep;
        public UnderWaterBubble(Vector2 position): base(position)
        {
            this.sprite = new Sprite("Sprites\\water_stuff",4,4);
            this.sprite.AddFrame(new Point(85, 6), 0.1f);
            this.hitBox = new Rectangle(0, 0, 4, 4);
            this.applySolidCollision = true;
        }
        
        public override void Initialize()
        {
            MovementY = -40;
            // MovedHitBox is copied into a local, and only the copy's Height is raised to 48. The
            // bubble's real hitbox stays 4×4.
            Rectangle moved = MovedHitBox;
            moved.Height = 48;
            CollisionResult result;
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(moved, typeof(WaterSurface), out result))
            {
                delete = true;
            }
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (sprite != null)
            {
                sprite.Draw(spriteBatch, position + new Vector2(offset, 0), SpriteEffects.None);
            }
        }
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            CollisionResult result;
            // Remove the bubble once it reaches the water surface
            if (GameManager.Instance.CurrentMapScreen.GameObjectManager.IsCollision(MovedHitBox, typeof(WaterSurface), out result))
            {
                delete = true;
            }
            // offsetStep grows by 6 radians per second, so one full sway takes about 1.05 s. The
            // resulting offset stays between -2 and 2 px and only shifts the drawing, not the
            // hitbox.
            offsetStep += 6 * deltaTime;
            offset = (float)Math.Sin(offsetStep) * 2;
        }

        protected override void OnHitCeiling(Rectangle hitSolid)
        {
            delete = true;
        }
    }
}
