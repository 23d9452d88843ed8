/*
 * A plasma barrier starts as two balls drawn above and below its position that spread apart until
 * each is 16 px away. It then switches to a glowing ball sprite, sets a tall hitbox, plays a
 * sound, draws four plasma segments between the balls and accelerates sideways. The MoveOut and
 * Barrier states drive this: Update advances the state and the movement, and Draw reads the state
 * to decide whether to draw the plasma.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects.PreviewObjects
{
    public class PlasmaBarrier: PreviewObject
    {
        Sprite sprBall, sprBallGlow, sprPlasma;
        float distance;
        /// <summary>
        /// A value of 1 pushes the barrier right; any other value pushes it left.
        /// </summary>
        int direction;
        State state;
        public enum State
        {
            MoveOut = 0,
            Barrier
        }

        public PlasmaBarrier(Vector2 position, int direction): base(position)
        {
            this.direction = direction;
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
            this.sprite = sprBall;
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible)
            {
                //Top
                sprite.Draw(spriteBatch, new Vector2(position.X, position.Y - distance), SpriteEffects.None);
                if (state == State.Barrier)
                {
                    // The segments at -10, -2, 6 and 14 are 8 px apart, one sprite height each.
                    // They fill the gap between the balls drawn at -16 and +16 as a continuous
                    // column.
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y - 10), SpriteEffects.None);
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y - 2), SpriteEffects.None);
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y + 6), SpriteEffects.None);
                    sprPlasma.Draw(spriteBatch, new Vector2(position.X, position.Y + 14), SpriteEffects.None);
                }
                //Bottom
                sprite.Draw(spriteBatch, new Vector2(position.X, position.Y + distance), SpriteEffects.None);
            }
        }
        public override void Update(float deltaTime)
        {
 	        base.Update(deltaTime);
            switch (state)
            {
                case State.MoveOut:
                    if (distance < 16)
                    {
                        // 30 × 0.7 gives 21 px/s, so reaching 16 takes about 0.76 s. Because the
                        // test comes before the add, distance can overshoot 16 for one frame
                        // before the else branch clamps it.
                        distance += deltaTime * (30 * 0.7f);
                    }
                    else
                    {
                        distance = 16;
                        sprite = sprBallGlow;
                        state = State.Barrier;
                        // After the clamp, (int)distance is 16, so the box is 8 wide and 32 tall.
                        hitBox = new Rectangle(0, 0, 8, (int)distance * 2);
                        AudioPlayer.PlaySound("plasma_barrier");
                    }
                    break;
                case State.Barrier:
                    if (direction == 1)
                    {
                        // Speed changes by 5 per frame up to 200 or down to -200, so reaching full
                        // speed from rest takes 40 frames.
                        if (MovementX < 200)
                        {
                            MovementX += 5;
                        }
                    }
                    else
                    {
                        if (MovementX > -200)
                        {
                            MovementX -= 5;
                        }
                    }
                    // sprPlasma is a separate sprite from the current one, so it is advanced here
                    // explicitly with animationSpeed.
                    sprPlasma.Update(deltaTime, animationSpeed);
                    break;
            }
        }
    }
}
