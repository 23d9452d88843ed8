/*
 * Plays the acid stage from its start to the boss by holding keys and waiting on positions. On the
 * way it shoots once to take the acid out of its active state. It then checks the checkpoint tile
 * and that a full-charge shot costs the boss 2 health.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Bosses;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageAcidTests
    {
        const BossIntroScreen.Boss Stage = BossIntroScreen.Boss.AcidHeadroid;

        /// <summary>
        /// Longer holds are used where more height is needed, such as the 40 frames at the pool
        /// wall.
        /// </summary>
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
            // Controllable is also required, so the player has finished climbing before moving on.
            game.Until(() => game.Player.Y > 800 && game.Player.GetState() == Player.State.Controllable, 15, "ladder bottom");
            game.Release(Keys.Down);
            game.Until(() => game.Player.X >= 845 && game.Player.IsOnGround, 10, "pool right wall");
            Jump(game, 40);
            game.Until(() => game.Player.X >= 920, 10, "before the acid");
            game.Release(Keys.Right);
            // Stands still and shoots once; the acid must leave AcidActive within 3 s.
            game.Press(Keys.S);
            game.Until(() => game.Map.Acidstate != MapScreen.AcidState.AcidActive, 3, "acid switched off");
            game.Hold(Keys.Right);
            game.Until(() => game.Player.X >= 1346, 10, "pipe");
            // The checkpoint must already be set to this tile when the player reaches the pipe.
            Assert.Equal(new Point(74, 52), game.Game.CurrentLevelStartTile);
            Jump(game);
            game.UntilShooting(() => game.Player.Y > 1200 && game.Player.IsOnGround, 20, "lower corridor");
            game.Until(game.BossFightStarted, 40, "boss fight");
            // A full-charge shot (weapon 10) is taken for 2 and reported taken, so it is used up.
            int health = game.Map.BossHealth;
            Assert.True(game.Find<BossBase>().GetHitByPlayer(4, 10, null));
            Assert.Equal(health - 2, game.Map.BossHealth);
        }
    }
}
