/*
 * A thunder bolt travels with the movement it is given, cycles through four 16×16 frames with a
 * 14×14 hitbox and is deleted once it leaves the view; its Update adds nothing beyond the base
 * update.
 */
using Microsoft.Xna.Framework;

namespace QuariNia.GameObjects.PreviewObjects
{
    public class ThunderBolt: PreviewObject
    {
        public ThunderBolt(Vector2 position, Vector2 initialMovement): base(position)
        {
            sprite = new Sprite("Sprites\\playerBot_Thunder", 16, 16);
            sprite.AddFrame(new Point(0, 60), 0.1f);
            sprite.AddFrame(new Point(16, 60), 0.1f);
            sprite.AddFrame(new Point(32, 60), 0.1f);
            sprite.AddFrame(new Point(48, 60), 0.1f);
            currentMovement = initialMovement;
            hitBox = new Rectangle(1, 1, 14, 14);
            deleteWhenOutsideView = true;
        }
        
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
        }
    }
}
