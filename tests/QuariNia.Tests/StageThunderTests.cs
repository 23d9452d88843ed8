using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageThunderTests
    {
        const BossIntroScreen.Boss Stage = BossIntroScreen.Boss.ThunderHeadroid;

        [Fact]
        public void ClimbsTheTowerAndStartsTheBossFight()
        {
            using var game = new GameDriver();
            game.StartStage(Stage);
            game.Until(() => game.Player.IsOnGround, 5, "landing at 5,97");
            // lower shaft: one ladder per screen, alternating sides, up to the checkpoint corridor
            foreach (int ladder in new[] { 9, 2, 9 })
                Climb(game, ladder);
            Assert.Equal(new Point(5, 61), game.Game.CurrentLevelStartTile);
            // corridor and Elecolumn arena, then the upper shaft up to the stormy rooftop
            foreach (int ladder in new[] { 46, 38, 45, 38, 45 })
                Climb(game, ladder);
            Assert.Equal(-1, game.Map.StormDirection);
            Walk(game, 100 * 16, () => game.Find<BossRoomIntro>() != null || game.Player.X > 96 * 16);
            game.Until(game.BossFightStarted, 25, "Thunder Headroid fight");
        }

        /// <summary>Walks to the ladder column, then holds Up until the player is off the ladder on the floor above.</summary>
        static void Climb(GameDriver game, int tileX)
        {
            Walk(game, tileX * 16, () => Math.Abs(game.Player.X - tileX * 16) < 3);
            game.Hold(Keys.Up);
            game.Until(() => game.Player.GetState() == Player.State.ControllableLadder, 2, "on ladder " + tileX);
            game.Until(() => game.Player.GetState() != Player.State.ControllableLadder, 20, "top of ladder " + tileX);
            game.Release(Keys.Up);
            game.Until(() => game.Player.IsOnGround, 3, "standing above ladder " + tileX);
        }

        /// <summary>Runs toward x, shooting, and jumps when a wall stops the player.</summary>
        static void Walk(GameDriver game, float x, Func<bool> done)
        {
            float lastX = float.NaN;
            int stuck = 0;
            for (int f = 0; !done(); f++)
            {
                Assert.True(f < 60 * 60, "walking toward x " + x);
                var key = game.Player.X < x ? Keys.Right : Keys.Left;
                game.Release(Keys.Left, Keys.Right);
                game.Hold(key);
                if (f % 8 == 0) game.Hold(Keys.S); else game.Release(Keys.S);
                stuck = game.Player.X == lastX ? stuck + 1 : 0;
                lastX = game.Player.X;
                if (stuck == 6) game.Hold(Keys.A);
                if (stuck == 0 || stuck > 30) game.Release(Keys.A);
                game.Step();
            }
            game.Release(Keys.Left, Keys.Right, Keys.S, Keys.A);
        }
    }
}
