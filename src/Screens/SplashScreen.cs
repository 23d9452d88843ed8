/*
 * Shows credit text, plays a sound once after one second, and after five seconds fades to the
 * TitleScreen. Setting Done after the fade request keeps Update from starting the fade again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class SplashScreen : GameScreenBase
    {
        public enum State
        {
            ShowText,
            Done
        }

        private float timeStep = 0;
        private State state = State.ShowText;
        /// <summary>
        /// Makes sure the sound plays only once even though the 1 s check stays true every frame
        /// after.
        /// </summary>
        private bool playedSound = false;

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(GameManager.Instance.GameFont, "Tinroof Pixels", new Vector2(34f, 64f), Color.White);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "Music created by", new Vector2(30f, 88f), Color.CornflowerBlue);
            spriteBatch.DrawString(GameManager.Instance.GameFont, "Lena Ford @ lfsound", new Vector2(30f, 98f), Color.CornflowerBlue);
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (this.state == State.ShowText)
            {
                this.timeStep += deltaTime;   // 5 sec
                if(this.timeStep >= 1f && this.playedSound == false)
                {
                    AudioPlayer.PlaySound("one_up");
                    this.playedSound = true;
                }

                // Moving to Done right after this keeps FadeToScreen from being called again on
                // later frames while the fade runs.
                if (this.timeStep >= 5f)
                {
                    GameManager.Instance.FadeToScreen(new TitleScreen());
                    this.state = State.Done;
                }
            }
        }
    }
}
