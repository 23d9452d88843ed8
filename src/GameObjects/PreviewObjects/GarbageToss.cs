/*
 * A piece of garbage picks one of eight 10×12 frames at random and deletes itself once its y
 * passes 104 (26 × 4).
 */
using Microsoft.Xna.Framework;
namespace QuariNia.GameObjects.PreviewObjects
{
    public class GarbageToss: PreviewObject
    {
        public GarbageToss(Vector2 position): base(position)
        {
            Sprite spr = new Sprite("Sprites\\garbage_headroid", 10, 12);
            int x = RandomUtils.RNG.Next(4);
            int y = RandomUtils.RNG.Next(2);
            // Four columns starting at x 120 and two rows are possible. For example, x = 2 and y =
            // 1 give source (140, 12).
            spr.AddFrame(new Point(120 + x * 10, y * 12), 0.1f);
            this.sprite = spr;
        }

        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            if(position.Y > 26*4)
            {
                delete = true;
            }
        }
    }
}
