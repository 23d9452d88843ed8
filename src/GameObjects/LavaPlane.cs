/*
 * Rising lava hazard: it sits still for two seconds, then climbs faster and faster until its
 * surface reaches a set tile row, where it stops. On every update, whatever the state, a player
 * whose hitbox bottom lies below the surface takes 20 damage. It is drawn as a row of animated
 * flame tiles over a stretched fill that reaches down below the surface.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.GameObjects
{
    public class LavaPlane : GameObjectBase
    {
        /// <summary>
        /// The order is Wait, then GoUp, then Done. Done has no case in Update, so the lava stays
        /// at its end height.
        /// </summary>
        public enum State
        {
            Wait,
            GoUp,
            Done
        }

        #region Fields
        private State state = State.Wait;
        /// <summary>
        /// This is the pixel Y where the surface stops (endTile * 16). If it lies below the start
        /// Y, the first GoUp update snaps the lava down to it.
        /// </summary>
        private float endPositionY;
        private float timeStep;

        const float maxSpeed = 30f;
        #endregion
        
        #region Constructors
        public LavaPlane(Vector2 position, int endTile)
            :base(position)
        {
            this.endPositionY = endTile * 16;

            this.sprite = new Sprite("Tilesets\\tiles_flame", 16, 16);
            sprite.AddFrame(new Point(199, 127), 0.1f);
            sprite.AddFrame(new Point(217, 127), 0.1f);
            sprite.AddFrame(new Point(235, 127), 0.1f);

            isPersistent = true;
        }
	    #endregion

        #region Methods
       public override void Draw(SpriteBatch spriteBatch)
        {
            if (!invisible && this.sprite != null)
            {
                // The fill is an 8x8 source patch stretched to 192x176. It starts 10 px below the
                // surface, so the 16 px tall flames overlap its top by 6 px.
                spriteBatch.Draw(sprite.Texture, new Rectangle((int) position.X, (int) position.Y + 10, 192, 176), new Rectangle(307, 1, 8, 8), Color.White);
                // Twelve 16 px flame tiles span the same 192 px width as the fill.
                this.sprite.Draw(spriteBatch, new Vector2(position.X, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 16f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 32f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 48f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 64f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 80f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 96f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 112f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 128f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 144f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 160f, position.Y), this.flipMode);
                this.sprite.Draw(spriteBatch, new Vector2(position.X + 176f, position.Y), this.flipMode);
            }
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            switch (state)
            {
                case State.Wait:
                    timeStep += deltaTime;
                    if (timeStep >= 2f)
                    {
                        state = State.GoUp;
                    }
                    break;

                case State.GoUp:
                    // Speed grows by 1 per update, not per second, so going from 0 to the cap of
                    // -30 takes 30 updates whatever the frame time.
                    if (MovementY > -maxSpeed)
                    {
                        MovementY -= 1.0f;
                    }

                    // On reaching or passing the end row, the lava is pinned to endPositionY and
                    // its movement is zeroed.
                    if (position.Y <= endPositionY)
                    {
                        MovementY = 0f;
                        position.Y = endPositionY;
                        state = State.Done;
                    }

                    break;
            }

            Player player = GameManager.Instance.CurrentMapScreen.GetPlayer();
            if (player != null)
            {
                // Screen Y grows downward, so a surface above the hitbox bottom means the player
                // is submerged.
                if (position.Y < player.MovedHitBox.Bottom)
                {
                    player.GetHitByEnemy(20);
                }
            }
        }
        #endregion
    }
}
