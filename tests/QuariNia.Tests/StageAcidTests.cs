using System;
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

        /// <summary>Steps until the condition holds, tapping shoot (S) if asked.</summary>
        static void Go(GameDriver game, Func<bool> until, float seconds, string what, bool shoot = false)
        {
            for (int i = 0; i < seconds * 60 && !until(); i++)
            {
                if (shoot && i % 8 == 0) game.Hold(Keys.S);
                if (shoot && i % 8 == 4) game.Release(Keys.S);
                game.Step();
            }
            game.Release(Keys.S);
            Assert.True(until(), "not reached: " + what);
        }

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
            Go(game, () => game.Player.X >= 393, 10, "spike pit edge");
            Jump(game);
            Go(game, () => game.Player.Y > 200, 10, "shaft");
            game.Hold(Keys.Down);
            Go(game, () => game.Player.Y > 800 && game.Player.GetState() == Player.State.Controllable, 15, "ladder bottom");
            game.Release(Keys.Down);
            Go(game, () => game.Player.X >= 845 && game.Player.IsOnGround, 10, "pool right wall");
            Jump(game, 40);
            Go(game, () => game.Player.X >= 920, 10, "before the acid");
            game.Release(Keys.Right);
            game.Press(Keys.S);
            Go(game, () => game.Map.Acidstate != MapScreen.AcidState.AcidActive, 3, "acid switched off");
            game.Hold(Keys.Right);
            Go(game, () => game.Player.X >= 1346, 10, "pipe");
            Assert.Equal(new Point(74, 52), game.Game.CurrentLevelStartTile);
            Jump(game);
            Go(game, () => game.Player.Y > 1200 && game.Player.IsOnGround, 20, "lower corridor", shoot: true);
            Go(game, game.BossFightStarted, 40, "boss fight");
        }
    }
}
