/*
 * Drives the fortress stages through GameDriver, one frame at a time. The tests cover walking from
 * the stage start to the multi-column boss, that boss's defeat moving play to the next map, and a
 * refight teleporter's trip to its boss and back. They also run the final two-form boss through
 * the ending, the credits and the title. Walk holds Right and jumps at the given x positions, and
 * Defeat offers the enemy a hit every frame. Both wait through GameDriver.Until, which fails the
 * test when time runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Bosses;
using QuariNia.Screens;
using Xunit;
using B = QuariNia.Screens.BossIntroScreen.Boss;

namespace QuariNia.Tests
{
    public class FortressTests
    {
        /// <summary>Holds Right, jumps (full height) once past each x in turn, taps A for textboxes if asked.</summary>
        static void Walk(GameDriver g, Func<bool> done, float seconds, bool tapA = false, params int[] jumps)
        {
            // Jumps fire once each, in array order, and only when the player is on the ground past
            // jumps[next], so the x values must rise.
            int next = 0;
            g.Hold(Keys.Right);
            g.Until(() =>
            {
                if (next < jumps.Length && g.Player != null && g.Player.X >= jumps[next] && g.Player.IsOnGround)
                {
                    next++;
                    // These 20 frames run inside a single Until check, so they do not count
                    // against Until's limit, which counts checks rather than frames.
                    g.Hold(Keys.A); g.Step(20); g.Release(Keys.A);
                }
                else if (tapA) { if (g.Frames % 10 < 5) g.Hold(Keys.A); else g.Release(Keys.A); }
                // If no jump fires and tapA is set, A is held for 5 frames and released for 5, by
                // the driver's frame count.
                return done();
            }, seconds, "walk");
            // Clears A as well if done became true while a tap or jump was held, so later steps
            // start with no keys down.
            g.ReleaseAll();
        }

        /// <summary>Lets the enemy take hits (buster damage 4, or the weapon's own) whenever it can, until its health is gone.</summary>
        static void Defeat(GameDriver g, EnemyBase e, int weaponID = 0)
        {
            g.ReleaseAll();
            // The hit is offered every frame whatever GetHitByPlayer returns. The loop ends once
            // the private health field is zero or less, or fails after 60 s.
            g.Until(() => { e.GetHitByPlayer(4, weaponID, null); return (int)GameDriver.Field(e, "health") <= 0; }, 60, "defeat " + e.GetType().Name);
        }

        static bool ColumnsFight(GameDriver g)
        {
            var b = g.Find<FortressBoss_MultiColumn>();
            // Enum values are compared by name as strings. The fight counts as started once the
            // intro reads Done and the boss bar holds at least 20.
            return b != null && GameDriver.Field(b, "introState").ToString() == "Done" && g.Map.BossHealth >= 20;
        }

        [Fact]
        public void Leak1BossFightStartsFromStartTile()
        {
            using var g = new GameDriver();
            // Each jump point sits 22 px before a pit or 26 px before a step listed below, for
            // example 298 for the pit at 320.
            g.StartStage(B.LEAK1);
            // pits at x 320, 960, 1792, 2496; steps at 512, 1216 (two tiles), 1984, 2720 (two tiles)
            Walk(g, () => ColumnsFight(g), 70, false, 298, 486, 938, 1190, 1770, 1958, 2474, 2694);
        }

        [Fact]
        public void MultiColumnDefeatLeadsToLeak2()
        {
            using var g = new GameDriver();
            g.StartStage(B.LEAK1, new Point(204, 20));
            Walk(g, () => ColumnsFight(g), 20);
            // The current screen is kept so that leaving it shows as a different Map instance.
            var room = g.Map;
            Defeat(g, g.Find<FortressBoss_MultiColumn>());
            g.Until(() => g.Map != room && g.Player != null, 40, "LEAK2 map");
            Assert.EndsWith("map011.tmx", g.Game.CurrentLevelMap);
        }

        [Fact]
        public void RefightTeleporterLeadsToItsBossAndBack()
        {
            using var g = new GameDriver();
            // Refight flags are static on MapScreen, so they outlive each driver and would
            // otherwise carry over from earlier tests.
            MapScreen.ResetRefights();
            g.StartStage(B.LEAK3, new Point(103, 9));
            Walk(g, () => g.BossFightStarted(), 20);
            Assert.IsType<ThunderHeadroid>(g.Find<BossBase>());
            Defeat(g, g.Find<BossBase>());
            g.Until(() => MapScreen.RefightDone_Thunder, 10, "refight won");
            // Walks back until the screen area's top is 0 and the player has landed.
            Walk(g, () => g.Map.CurrentScreenArea.Y == 0 && g.Player.IsOnGround, 20);
        }

        [Fact]
        public void FinalBossDefeatRunsEndingCreditsAndTitle()
        {
            using var g = new GameDriver();
            g.StartStage(B.LEAK3, new Point(68, 41));
            Walk(g, () => g.Find<LeakBotForm>() != null && g.Player.GetState() == Player.State.Controllable, 60, true);
            Defeat(g, g.Find<LeakBotForm>());
            Walk(g, () => g.Find<LeakMachine>() != null && g.Player.GetState() == Player.State.Controllable, 60, true);
            var machine = g.Find<LeakMachine>();
            // Beaten by the drill (20 a hit) while its big-ball animation plays, it still goes down.
            g.Until(() => GameDriver.Field(machine, "state").ToString() == "SpawnBigBall", 30, "big ball");
            Defeat(g, machine, 6);
            g.Until(() => g.Screen is EndingScreen, 40, "ending");
            // Down stays held while A is tapped through the screens below.
            g.Hold(Keys.Down);
            // Each screen must appear in this order, with up to 120 s for each.
            foreach (var next in new[] { typeof(EndingScreen2), typeof(CreditsScreen), typeof(TitleScreen) })
                g.Until(() => { if (g.Frames % 10 < 5) g.Hold(Keys.A); else g.Release(Keys.A); return next.IsInstanceOfType(g.Screen); }, 120, next.Name);
        }
    }
}
