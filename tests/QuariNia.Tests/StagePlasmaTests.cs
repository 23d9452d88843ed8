using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    /// <summary>Plasma Headroid stage, MapData/map009.tmx.</summary>
    public class StagePlasmaTests
    {
        [Fact]
        public void WalksAndClimbsFromTheStartIntoThePlasmaHeadroidFight()
        {
            using var game = new GameDriver();
            game.StartStage(BossIntroScreen.Boss.PlasmaHeadroid);
            // Right along the floor to the ladder, Up climbs the shaft; Right then runs the upper
            // corridor, drops into the boss corridor and walks into the boss door.
            game.Hold(Keys.Right, Keys.Up);
            game.Until(() => game.Game.CurrentLevelStartTile == new Point(46, 21), 25, "checkpoint at the top of the ladder");
            game.Until(game.BossFightStarted, 30, "Plasma Headroid fight");
        }
    }
}
