/*
 * Hosts the stage selection menu as one StageSelect GUI object inside its own GameObjectManager,
 * and hands Update and DrawGUI straight to that manager. Initialize clears the items collected in
 * a level and starts the stage-select music only if that song is not already playing, so a song
 * already running goes on without restarting.
 */
using QuariNia.GuiObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuariNia.Screens
{
    public class StageSelectScreen : GameScreenBase
    {
        /// <summary>
        /// Owned by this screen and created in the constructor, so it exists before Initialize adds
        /// the menu object.
        /// </summary>
        private GameObjectManager guiObjectManager;
        public GameObjectManager GUIObjectManager
        {
            get
            {
                return this.guiObjectManager;
            }
        }

        public StageSelectScreen() : base()
        {
            this.guiObjectManager = new GameObjectManager();
        }

        public override void Initialize()
        {
            QuariNia.GuiObjects.StageSelect e = new QuariNia.GuiObjects.StageSelect();
            this.guiObjectManager.AddGameObject(e);

            // Collected level items are cleared each time this screen initializes.
            GameManager.Instance.ClearCollectedLevelItems();

            // Checking first lets a song already playing continue instead of restarting from the
            // beginning.
            if (AudioPlayer.IsSongPlaying("stage_select") == false)
            {
                AudioPlayer.PlayMusic("stage_select", true);
            }
        }

        public override void DrawGUI(SpriteBatch spriteBatch)
        {
            this.guiObjectManager.Draw(spriteBatch);
        }

        public override void Update(float deltaTime)
        {
            this.guiObjectManager.Update(deltaTime);
        }

        public override Matrix GetTransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }

        public override Matrix GetGUITransformationMatrix()
        {
            return Matrix.CreateScale(GameManager.Instance.ScreenScale);
        }
    }
}
