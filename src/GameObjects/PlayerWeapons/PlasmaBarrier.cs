/*
 * A plasma shot that first opens into two balls moving apart vertically, then turns into a barrier
 * that sweeps sideways. In the MoveOut state, Update widens the gap between the balls by 40 pixels
 * per second up to 16. On reaching 16 it switches to the glowing sprite, sets a 32-pixel-tall
 * hitbox and plays its sound. In the Barrier state it accelerates by 7 per frame towards a speed
 * of 240, and Draw fills the gap between the balls with four plasma segments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PlayerWeapons
{
    /// <summary>
    /// Represents the plasma barrier weapon.
    /// </summary>
    public class PlasmaBarrier : PlayerWeaponShot
    {
        public enum State
        {
            MoveOut,
            Barrier
        }

        private Sprite sprBall;
        private Sprite sprBallGlow;

        private Sprite sprPlasma;

        private float distance = 0.0f;

        /// <summary>
        /// A value of 1 sends the barrier right; any other value sends it left.
        /// </summary>
        private int direction;
        private State state = State.MoveOut;

        public PlasmaBarrier(Vector2 position, int direction)
            : base(position)
        {
            this.direction = direction;

            damage = 2;
            weaponID = 8;

            StrikeThrough = true;

            sprBall = new Sprite("Sprites\\playerBot_Plasma", 8, 8);
            sprBall.AddFrame(new Point(80, 64), 0.1f);

            sprBallGlow = new Sprite("Sprites\\playerBot_Plasma", 8, 8);
            sprBallGlow.AddFrame(new Point(88, 64), 0.1f);
            sprBallGlow.AddFrame(new Point(96, 64), 0.1f);
            sprBallGlow.AddFrame(new Point(104, 64), 0.1f);

            sprPlasma = new Sprite("Sprites\\playerBot_Plasma", 8, 8);
            sprPlasma.AddFrame(new Point(80, 72), 0.1f);
            sprPlasma.AddFrame(new Point(88, 72), 0.1f);
            sprPlasma.AddFrame(new Point(96, 72), 0.1f);
            sprPlasma.AddFrame(new Point(104, 72), 0.1f);

            sprite = sprBall;

            deleteWhenOutsideView = true;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible)
            {
                // The two balls are drawn distance above and below position, so at distance 16
                // they sit 32 pixels apart.
                sprite.Draw(spriteBatch, new Vector2(position.X, position.Y - distance));

                if (state == State.Barrier)
                {
                    // The segments at -10, -2, 6 and 14 are 8 pixels apart, the sprite's height,
                    // so they stack into one unbroken column.
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y - 10));
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y - 2));
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y + 6));
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y + 14));
                }

                sprite.Draw(spriteBatch, new Vector2(position.X, position.Y + distance));
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (state == State.MoveOut)
            {
                if (distance < 16.0f)
                {
                    // The balls reach 16 after about 0.4 s. The value can pass 16 for one frame
                    // before the else branch clamps it.
                    distance += deltaTime * 40;
                }
                else
                {
                    distance = 16.0f;
                    sprite = sprBallGlow;
                    state = State.Barrier;
                    // A top of -16 and a height of 32 cover the full span between the two balls.
                    hitBox = new Rectangle(0, (int)-distance, 8, (int)distance * 2);
                    AudioPlayer.PlaySound("plasma_barrier");
                }
            }
            else if (state == State.Barrier)
            {
                if (direction == 1)
                {
                    if (MovementX < 240)
                    {
                        MovementX += 7;
                    }
                }
                else
                {
                    if (MovementX > -240)
                    {
                        MovementX -= 7;
                    }
                }

                // The plasma segments are drawn separately from sprite, so their animation is
                // advanced here, and only while in the Barrier state.
                sprPlasma.Update(deltaTime, animationSpeed);
            }
        }
    }
}
