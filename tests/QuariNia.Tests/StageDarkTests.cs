/*
 * Runs the dark stage from its start to the boss with a frame-by-frame loop instead of Until,
 * giving up after 7200 frames (120 s). It then checks the checkpoint tile and that no Elevator
 * remains. EnemyAhead scans every EnemyBase in the current object manager for a hitbox inside a
 * box just ahead of the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageDarkTests
    {
        [Fact]
        public void RunsFromStartToTheBossFight()
        {
            using var game = new GameDriver();
            game.StartStage(BossIntroScreen.Boss.DarkHeadroid);
            float lastX = 0;
            int still = 0, jump = 0;
            // Holds Right and Up (for the ladder), keeps shooting, and jumps when blocked, at a
            // gap or with an enemy close ahead.
            for (int f = 0; f < 120 * 60 && !game.BossFightStarted(); f++)
            {
                var p = game.Player;
                game.Hold(Keys.Right, Keys.Up);
                if (f % 10 < 5) game.Hold(Keys.S); else game.Release(Keys.S);
                if (p != null)
                {
                    // Counts frames with an unchanged X; more than 4 counts as blocked.
                    still = p.X == lastX ? still + 1 : 0;
                    lastX = p.X;
                    // A jump holds A for 20 frames. A new jump needs the counter back at 0 and the
                    // player on the ground and controllable. The gap check looks for no solid tile
                    // 26 px ahead and 24 px down.
                    if (jump > 0 && --jump == 0) game.Release(Keys.A);
                    else if (jump == 0 && p.IsOnGround && p.GetState() == Player.State.Controllable
                        && (still > 4 || !game.Map.SolidCollision(new Vector2(p.X + 26, p.Y + 24)) || EnemyAhead(game, p)))
                    {
                        game.Hold(Keys.A);
                        jump = 20;
                    }
                }
                game.Step();
            }
            // The message gives the player's position and screen area to show where the run
            // stopped.
            Assert.True(game.BossFightStarted(), "no boss fight; player at " + game.Player?.Position + " in " + game.Map?.CurrentScreenArea);
            Assert.Equal(new Point(47, 42), game.Game.CurrentLevelStartTile);
            // The checkpoint screen's OnScreenLoaded event deleted the persistent shaft elevator.
            Assert.Null(game.Find<Elevator>());
        }

        static bool EnemyAhead(GameDriver game, Player p)
        {
            foreach (var e in game.Game.CurrentGameObjectManager.FindGameObjectsWithDerived<EnemyBase>())
            {
                var r = e.MovedHitBox;
                // The box runs from X+8 to X+48 across and from Y-8 to Y+20 down. With the player
                // at (100, 200), an enemy spanning x 140..160 and y 190..210 counts.
                if (r.Left < p.X + 48 && r.Right > p.X + 8 && r.Bottom > p.Y - 8 && r.Top < p.Y + 20)
                    return true;
            }
            return false;
        }
    }
}
