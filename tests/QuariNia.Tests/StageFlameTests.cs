using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Enemies;
using QuariNia.GameObjects.MiniBosses;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageFlameTests
    {
        static bool InArea(GameDriver g, int x, int y) => g.Map.CurrentScreenArea.Location == new Point(x, y);

        static bool Controllable(GameDriver g) => g.Player != null && g.Player.GetState() == Player.State.Controllable;

        [Fact]
        public void RunsFromStartPastMinibossAndLavaToTheBoss()
        {
            using var g = new GameDriver();
            g.StartStage(BossIntroScreen.Boss.FlameHeadroid);
            g.Until(() => Controllable(g), 10, "control at start");

            // A0, A1: jump the FireWalker trench (x 256..304).
            g.UntilShooting(() => g.Player.X >= 238, 10, "trench edge", Keys.Right);
            g.Hold(Keys.Right, Keys.A);
            g.Seconds(0.5f);
            g.Release(Keys.A);
            // A2, A3: drop through the hole into the miniboss room B3.
            g.UntilShooting(() => InArea(g, 576, 192), 10, "miniboss room", Keys.Right);
            g.Until(() => g.Player.IsOnGround && g.Find<BlazeDoggo>() != null, 5, "landed by the doggo");

            // The doggo faces left; shoot it from behind until it is gone.
            g.Press(Keys.Left, 1);
            g.UntilShooting(() => g.Find<BlazeDoggo>() == null, 30, "doggo defeated");
            Assert.True(InArea(g, 576, 192));

            // Miniboss door, B4, drop into C4, checkpoint C5, down to C8, then the lava shaft C9.
            g.UntilShooting(() => InArea(g, 768, 192) && Controllable(g), 20, "through the miniboss door", Keys.Right);
            g.UntilShooting(() => InArea(g, 1728, 368), 30, "lava shaft", Keys.Right);
            Assert.Equal(new Point(64, 27), g.Game.CurrentLevelStartTile);

            // Climb the ladder ahead of the lava up to A9, then on to the boss door and room.
            g.UntilShooting(() => InArea(g, 1728, 16) && g.Player.IsOnGround, 20, "top of the shaft", Keys.Right, Keys.Up);
            g.UntilShooting(() => InArea(g, 2112, 16), 20, "boss room", Keys.Right);
            g.Until(() => g.BossFightStarted(), 15, "boss fight started");
            Assert.True(g.Map.PlayerHealth > 0);
        }

        [Fact]
        public void FlamePillarIntervalsReadTheSameUnderACommaDecimalCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var g = new GameDriver();
                g.StartStage(BossIntroScreen.Boss.FlameHeadroid, new Point(64, 27));
                g.UntilShooting(() => g.Find<EnemyFlamePillar>() != null, 10, "flame pillar past the checkpoint", Keys.Right);
                Assert.Equal(new[] { 1.5f, 1f }, (List<float>)GameDriver.Field(g.Find<EnemyFlamePillar>(), "intervals"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
