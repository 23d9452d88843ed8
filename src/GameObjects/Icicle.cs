/*
 * An icicle enemy that hangs until a player shot hits it, shakes briefly, then falls and becomes a
 * harmless solid block where it lands. State moves forward through Hanging, Shaking, Falling and
 * Solid. GetHitByPlayer starts the shake, Update counts shake ticks and switches on gravity, and
 * OnLanding makes the icicle solid. Draw applies the shake offset to the sprite only and leaves
 * the hit box in place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace QuariNia.GameObjects
{
    public class Icicle : EnemyBase
    {
        public enum State
        {
            Hanging,
            Shaking,
            Falling,
            Solid
        }

        private State state = State.Hanging;
        private int shakeOffset = 0;
        private float timeStep = 0.0f;
        private int shakes = 0;

        public Icicle(Vector2 position)
            : base(position)
        {
            Y -= 1;
            sprite = new Sprite(@"Sprites\icicle", 16, 32);
            sprite.AddFrame(new Point(0, 0), 0.1f);
            hitBox = new Rectangle(3, 0, 10, 32);
            damage = 2;
            health = 99;
        }

        /// <summary>
        /// Every shot is reflected and none deals damage, since false is returned. Only a hit while
        /// hanging changes state, and from then on the icicle stays invulnerable.
        /// </summary>
        public override bool GetHitByPlayer(int damage, int weaponID, GameObjectBase hittingObject)
        {
            hittingObject.GetReflected();
            if (state == State.Hanging)
            {
                invulnerable = true;
                state = State.Shaking;
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (sprite != null)
            {
                sprite.Draw(spriteBatch, new Vector2(this.position.X + shakeOffset, this.position.Y), this.flipMode);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Each 0.04 s tick flips the draw offset between -1 and +1; the first tick gives -1
            // because the offset starts at 0. The shake sound plays on tick 1 and the fall begins
            // on tick 11. The timer resets to 0, so at 60 frames per second each tick takes three
            // frames (0.05 s) and the shake lasts about 0.55 s.
            if (state == State.Shaking)
            {
                timeStep += deltaTime;
                if (timeStep >= 0.04f)
                {
                    if (shakeOffset == -1)
                    {
                        shakeOffset = 1;
                    }
                    else
                    {
                        shakeOffset = -1;
                    }
                    timeStep = 0.0f;
                    shakes++;
                    if (shakes == 1)
                    {
                        AudioPlayer.PlaySound("icicle_shake");
                    }
                    if (shakes > 10)
                    {
                        shakeOffset = 0;
                        // Falling widens the hit box to the full 16 pixels and turns on gravity
                        // and solid collision, so that landing reaches OnLanding.
                        hitBox = new Rectangle(0, 0, 16, 32);
                        affectedByGravity = true;
                        applySolidCollision = true;
                        AudioPlayer.PlaySound("icicle_fall");
                        state = State.Falling;
                    }
                }
            }
        }

        protected override void OnLanding(Rectangle hitSolid)
        {
            // Only a falling icicle converts: it stops hurting, becomes solid, moves down 4 pixels
            // and switches to a 28-pixel-high frame.
            if (state == State.Falling)
            {
                damage = 0;
                isSolid = true;
                this.position.Y += 4;
                sprite = new Sprite(@"Sprites\icicle", 16, 28);
                sprite.AddFrame(new Point(0, 0), 0.1f);
                AudioPlayer.PlaySound("icicle_landing");
                state = State.Solid;
            }
        }
    }
}
