/*
 * Each InlineData row starts a stage at one of its further start tiles. The test checks that the
 * player lands on that tile's floor within the current screen area.
 */
using Microsoft.Xna.Framework;
using Xunit;
using B = QuariNia.Screens.BossIntroScreen.Boss;

namespace QuariNia.Tests
{
    /// <summary>
    /// Every further start tile the code names (DebugScreen and the checkpoints) starts its stage and
    /// the player lands on the floor of that tile.
    /// </summary>
    public class StartTileTests
    {
        /// <summary>
        /// One row per start tile: the stage, then the tile's x and y.
        /// </summary>
        [Theory]
        [InlineData(B.GarbageHeadroid, 68, 29)] [InlineData(B.GarbageHeadroid, 81, 62)]
        [InlineData(B.AcidHeadroid, 37, 52)] [InlineData(B.AcidHeadroid, 142, 77)]
        [InlineData(B.DarkHeadroid, 47, 42)] [InlineData(B.DarkHeadroid, 101, 53)]
        [InlineData(B.BrickHeadroid, 61, 47)] [InlineData(B.BrickHeadroid, 73, 92)]
        [InlineData(B.ThunderHeadroid, 5, 61)] [InlineData(B.ThunderHeadroid, 90, 6)]
        [InlineData(B.FlameHeadroid, 64, 27)] [InlineData(B.FlameHeadroid, 105, 33)]
        [InlineData(B.FreezeHeadroid, 2, 9)] [InlineData(B.FreezeHeadroid, 60, 28)] [InlineData(B.FreezeHeadroid, 141, 28)]
        [InlineData(B.PlasmaHeadroid, 2, 63)] [InlineData(B.PlasmaHeadroid, 94, 28)] [InlineData(B.PlasmaHeadroid, 81, 21)]
        [InlineData(B.LEAK1, 5, 20)] [InlineData(B.LEAK1, 204, 20)]
        [InlineData(B.LEAK2, 4, 7)] [InlineData(B.LEAK2, 89, 17)]
        [InlineData(B.LEAK3, 5, 5)] [InlineData(B.LEAK3, 103, 9)] [InlineData(B.LEAK3, 68, 41)]
        public void StartTileStartsTheStageOnItsFloor(B stage, int x, int y)
        {
            using var game = new GameDriver();
            game.StartStage(stage, new Point(x, y));
            // Waits for the landing, since the player may start in the air.
            game.Until(() => game.Player.IsOnGround, 5, "player landed");
            // The hitbox bottom must equal the tile's top edge. For (68,29) that is 29 × 16 = 464.
            Assert.Equal(y * 16, game.Player.MovedHitBox.Bottom);
            // The point one pixel above the floor, (1088,463) for tile (68,29), must lie inside
            // the shown screen area.
            Assert.True(game.Map.CurrentScreenArea.Contains(x * 16, y * 16 - 1));
        }
    }
}
