/*
 * Walks the freeze stage to its boss in legs with Play, then checks the checkpoint tile and the
 * boss type. A second test starts at that checkpoint, beats the boss with direct hits, and checks
 * the weapon screen and the saved boss flag. Play fails like Until when its goal is not met in
 * time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Bosses;
using QuariNia.GameObjects.MiniBosses;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class StageFreezeTests
    {
        const BossIntroScreen.Boss Stage = BossIntroScreen.Boss.FreezeHeadroid;

        /// <summary>
        /// Plays as a player would: holds Right (and Up, which climbs the one ladder), taps shoot,
        /// and stands still to shoot down the Frostoise while it blocks the way.
        /// </summary>
        static void Play(GameDriver game, Func<bool> done, float seconds, string what)
        {
            // Up stays held through the whole leg and is let go only by ReleaseAll.
            game.Hold(Keys.Up);
            for (int i = 0; i < seconds * 60 && !done(); i++)
            {
                var frostoise = game.Find<Frostoise>();
                // Past x 1940, with the Frostoise still alive, Right is let go so the player
                // stands and shoots it. Health > 0 is checked because the object can still be
                // found at zero.
                if (frostoise != null && frostoise.Health > 0 && game.Player != null && game.Player.X >= 1940)
                    game.Release(Keys.Right);
                else
                    game.Hold(Keys.Right);
                // Shoot is held for 4 frames and released for 4.
                if (i % 8 < 4) game.Hold(Keys.S); else game.Release(Keys.S);
                game.Step();
            }
            game.ReleaseAll();
            // done is checked once more, so reaching it on the last frame still passes.
            Assert.True(done(), "not reached within " + seconds + " s: " + what);
        }

        [Fact]
        public void WalksFromStartToTheBossFight()
        {
            using var game = new GameDriver();
            game.StartStage(Stage);
            Play(game, () => game.Map.CurrentScreenArea.Y == 352, 30, "drop down the shaft");
            Play(game, () => game.Player.X > 1800 && game.Player.Y < 430, 40, "climb the ladder");
            Play(game, () => game.Map.CurrentScreenArea.X == 2112, 40, "past the Frostoise");
            Assert.Equal(new Point(141, 28), game.Game.CurrentLevelStartTile);
            Play(game, game.BossFightStarted, 60, "FreezeHeadroid fight");
            Assert.IsType<FreezeHeadroid>(game.Find<BossBase>());
        }

        [Fact]
        public void DefeatingFreezeHeadroidGivesFreezeBullet()
        {
            using var game = new GameDriver();
            game.StartStage(Stage, new Point(141, 28));
            Play(game, game.BossFightStarted, 60, "FreezeHeadroid fight");
            var boss = game.Find<FreezeHeadroid>();
            // Fully charged buster shots (weapon 10, damage 3), landing as often as its i-frames allow.
            game.Until(() => { boss.GetHitByPlayer(3, 10, null); return boss.Health <= 0; }, 20, "boss defeated");
            // The weapon screen may take up to 40 s to appear after the boss's health reaches
            // zero.
            game.Until(() => game.Screen is GetWeaponScreen, 40, "get weapon screen");
            // The screen's private weapon field must name FreezeBullet.
            Assert.Equal(Player.Weapon.FreezeBullet, GameDriver.Field(game.Screen, "weapon"));
            Assert.True(game.Game.Gamedata.BossDown_FreezeHeadroid);
        }
    }
}
