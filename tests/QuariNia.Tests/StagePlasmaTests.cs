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

        [Theory]
        [InlineData(2, 63)]
        [InlineData(81, 21)]
        [InlineData(94, 28)]
        [InlineData(46, 21)] // checkpoint
        public void StartsAndLandsOnEachStartTile(int x, int y)
        {
            using var game = new GameDriver();
            game.StartStage(BossIntroScreen.Boss.PlasmaHeadroid, new Point(x, y));
            game.Until(() => game.Player.IsOnGround, 5, "player lands");
            Assert.Equal(y * 16, game.Player.MovedHitBox.Bottom);
        }
    }
}
