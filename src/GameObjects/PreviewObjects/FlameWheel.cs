/*
 * A flame wheel rolls right, speeding up from 40 to 100 px/s. Every quarter second it drops a
 * FlameWall into the weapon-preview screen, and it deletes itself once its x passes 192. Each
 * FlameWall draws four stacked copies of its sprite. The copies spread upward to 12 px apart and
 * then collapse back, and the wall deletes itself when they have fully collapsed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PreviewObjects
{
    public class FlameWheel: PreviewObject
    {
        float timeStep;
        public FlameWheel(Vector2 position) : base(position)
        {
            this.currentMovement.X = 40;
            this.sprite = new Sprite("Sprites\\playerBot_Flame", 23, 23);
            this.sprite.AddFrame(new Point(0, 64), 0.1f);
            this.sprite.AddFrame(new Point(23, 64), 0.1f);
            AudioPlayer.PlaySound("fire2");
        }
        
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            // Speed rises by 5 per frame, not per second. Starting from 40, twelve frames reach
            // exactly 100 (40 + 5 × 12), and the check then stops further growth.
            if (this.currentMovement.X < 100)
            {
                this.currentMovement.X += 5;
            }
            // The accumulator is reset to zero rather than reduced by 0.25, so time past the
            // threshold is dropped and spacing stretches slightly on long frames.
            timeStep += deltaTime;
            if (timeStep >= 0.25f)
            {
                timeStep = 0;
                // The wall is placed at a fixed offset of (7, 11) from the wheel's top-left
                // corner, so it follows the wheel's current position.
                FlameWall f = new FlameWall(new Vector2(position.X + 7, position.Y + 11));
                GameManager.Instance.CurrentGetWeaponScreen.GameObjectManager.AddGameObject(f);
            }
            if (position.X > 184 + 8)
            {
                this.delete = true;
            }
        }

        public class FlameWall: PreviewObject
        {
            /// <summary>
            /// Spread factor between copies, running from 0 up to 1 and back to 0.
            /// </summary>
            float step;
            bool direction = true;
            const float speed = 1.6f;
            public FlameWall(Vector2 position): base(position)
            {
                AudioPlayer.PlaySound("fire3");
                this.sprite = new Sprite("Sprites\\playerBot_Flame",8,12);
                sprite.AddFrame(new Point(80, 66), 0.1f);
                sprite.AddFrame(new Point(88, 66), 0.1f);
                sprite.AddFrame(new Point(96, 66), 0.1f);
                sprite.AddFrame(new Point(104, 66), 0.1f);
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                // Copy i is drawn i × step × 12 px above the base. At step 1 the copies sit 0, 12,
                // 24 and 36 px up, stacking the 12-px-tall frames into a 48-px column. At step 0
                // they all overlap.
                for (int i = 0; i < 4; i++)
                    sprite.Draw(spriteBatch, new Vector2(position.X, position.Y - i * step * 12), SpriteEffects.None);
            }

            public override void Update(float deltaTime)
            {
                base.Update(deltaTime);
                if(direction)
                {
                    // At 1.6 per second, rising takes 0.625 s and falling another 0.625 s, so each
                    // wall lives about 1.25 s.
                    step += deltaTime * speed;
                    if(step >= 1)
                    {
                        step = 1;
                        direction = false;
                    }
                }
                else
                {
                    step -= deltaTime * speed;
                    if (step <= 0)
                    {
                        step = 0;
                        delete = true;
                    }
                }
            }
        }
    }
}
