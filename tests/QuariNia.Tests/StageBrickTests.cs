/*
 * Runs the brick stage from the start to the boss, riding a moving PathPlatform across a pit. A
 * second test builds a two-point path named TestPath 96 px above the player's start, with two
 * platforms on it. The Once platform must stay at the path's end, and the fast PingPong one must
 * stay within the path's x span on every frame. Go wraps UntilShooting and treats a missing player
 * as not done.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Bosses;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageBrickTests
    {
        const BossIntroScreen.Boss Stage = BossIntroScreen.Boss.BrickHeadroid;

        /// <summary>Holds a direction and taps shoot (S) as a player does, until the condition holds.</summary>
        static void Go(GameDriver g, Keys key, Func<Player, bool> done, float seconds, string what)
            => g.UntilShooting(() => g.Player != null && done(g.Player), seconds, what, key);

        [Fact]
        public void ClimbsCrossesThePitAndDropsToTheBossFight()
        {
            using var g = new GameDriver();
            g.StartStage(Stage);
            Go(g, Keys.Right, p => p.X >= 474, 10, "ladder in the first room");
            Go(g, Keys.Up, p => p.GetState() == Player.State.Controllable && p.IsOnGround && p.Y <= 732, 20, "top of the ladder");
            Go(g, Keys.Right, p => p.X >= 598, 10, "edge of the pit");
            var platform = g.Find<PathPlatform>();
            // The pit is crossed in three waits: the platform reaches the near edge, the player
            // steps past its left x + 9 within 2 s, then the platform reaches the far edge.
            g.Until(() => platform.X <= 628, 5, "platform at the near edge");
            Go(g, Keys.Right, p => p.X >= platform.X + 9, 2, "onto the platform");
            g.Until(() => platform.X >= 684, 5, "platform at the far edge");
            Go(g, Keys.Right, p => g.BossFightStarted(), 90, "boss fight started");
            // A full-charge shot (weapon 10) is taken for 2 and reported taken, so it is used up.
            int health = g.Map.BossHealth;
            Assert.True(g.Find<BossBase>().GetHitByPlayer(4, 10, null));
            Assert.Equal(health - 2, g.Map.BossHealth);
            Assert.Equal(new Point(73, 92), g.Game.CurrentLevelStartTile);
        }

        [Fact]
        public void PathPlatformsStayAtTheEndOfAOncePathAndTurnAtSpeed()
        {
            using var g = new GameDriver();
            g.StartStage(Stage);
            var start = g.Player.Position - new Vector2(0, 96);
            var end = start + new Vector2(64, 0);
            var path = new Path(start) { Name = "TestPath" };
            path.PathPoints.AddRange(new[] { start, end });
            // The Once platform starts at the path's end with speed 40. The fast one starts at the
            // path's start with speed 330 in PingPong.
            var once = new PathPlatform(end, "TestPath", "Sprites\\elevator", new Rectangle(0, 0, 32, 16), 40, Vector2.Zero, PathPlatform.Mode.Once);
            var fast = new PathPlatform(start, "TestPath", "Sprites\\elevator", new Rectangle(0, 0, 32, 16), 330, Vector2.Zero, PathPlatform.Mode.PingPong);
            foreach (var o in new GameObjectBase[] { path, once, fast })
                g.Map.GameObjectManager.AddGameObject(o);
            g.Step();
            once.ScreenLoaded();
            fast.ScreenLoaded();
            // 240 frames are 4 s, checked frame by frame, so a turn that overshoots either end
            // fails at once.
            for (int frame = 0; frame < 240; frame++)
            {
                g.Step();
                Assert.InRange(fast.X, start.X, end.X);
            }
            // Starting at its end, the Once platform must stay exactly there.
            Assert.Equal(end, once.Position);
        }
    }
}
