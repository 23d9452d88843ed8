using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageAcidTests
    {
        const BossIntroScreen.Boss Stage = BossIntroScreen.Boss.AcidHeadroid;

        static void Jump(GameDriver game, int frames = 30)
        {
            game.Hold(Keys.A);
            game.Step(frames);
            game.Release(Keys.A);
        }

        [Fact]
        public void UtilsStartReachesTheBossFight()
        {
            using var game = new GameDriver();
            game.StartStage(Stage);
            game.Hold(Keys.Right);
            game.Until(() => game.Player.X >= 393, 10, "spike pit edge");
            Jump(game);
            game.Until(() => game.Player.Y > 200, 10, "shaft");
            game.Hold(Keys.Down);
            game.Until(() => game.Player.Y > 800 && game.Player.GetState() == Player.State.Controllable, 15, "ladder bottom");
            game.Release(Keys.Down);
            game.Until(() => game.Player.X >= 845 && game.Player.IsOnGround, 10, "pool right wall");
            Jump(game, 40);
            game.Until(() => game.Player.X >= 920, 10, "before the acid");
            game.Release(Keys.Right);
            game.Press(Keys.S);
            game.Until(() => game.Map.Acidstate != MapScreen.AcidState.AcidActive, 3, "acid switched off");
            game.Hold(Keys.Right);
            game.Until(() => game.Player.X >= 1346, 10, "pipe");
            Assert.Equal(new Point(74, 52), game.Game.CurrentLevelStartTile);
            Jump(game);
            game.UntilShooting(() => game.Player.Y > 1200 && game.Player.IsOnGround, 20, "lower corridor");
            game.Until(game.BossFightStarted, 40, "boss fight");
        }
    }
}
