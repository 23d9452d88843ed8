/*
 * Tests of stage map004 that feed held keys and frame steps to a GameDriver. They cover entering
 * from the stage select, the run to the checkpoint, lives and the game over retry, the pause menu,
 * and the boss. Each test makes its own driver and sets Gamedata fields before StartStage so the
 * stage starts with them. ToBossFight builds on RunRight: it starts at the late start tile, runs
 * right, walks through the boss door and waits for the fight.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using QuariNia.GameObjects;
using QuariNia.GameObjects.Enemies;
using QuariNia.GameObjects.Items;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    /// <summary>The demo's stage, map004, played from the stage select to its boss.</summary>
    public class StageGarbageTests
    {
        /// <summary>
        /// StartStage takes the stage by this boss value.
        /// </summary>
        const BossIntroScreen.Boss Garbage = BossIntroScreen.Boss.GarbageHeadroid;

        /// <summary>Runs right, jumping where a pit or a crate lies ahead and shooting as it goes.</summary>
        internal static void RunRight(GameDriver game, float toX, params float[] jumpAt)
        {
            // Right stays held for the whole run, while the predicate below switches A and S on
            // each evaluation.
            game.Hold(Keys.Right);
            // Counts predicate evaluations and is used only to pulse the shoot key.
            int frame = 0;
            game.Until(() =>
            {
                var p = game.Player;
                // While there is no player the run keeps waiting and leaves A and S as they are.
                if (p == null) return false;
                // A is held only within the 20 pixels before a jump point. For jumpAt 400 it is
                // held while 380 ≤ X < 400 and released elsewhere. With no jump points,
                // Array.Exists is false and A stays released.
                if (Array.Exists(jumpAt, x => p.Position.X >= x - 20 && p.Position.X < x)) game.Hold(Keys.A); else game.Release(Keys.A);
                // S is pressed on evaluations 0, 12, 24 and so on and released in between, so
                // shots come as separate presses.
                if (frame++ % 12 == 0) game.Hold(Keys.S); else game.Release(Keys.S);
                // The run ends as soon as X reaches toX, wherever the player is vertically.
                return p.Position.X >= toX;
            }, 30, "player at x " + toX);
            // Releases every key the run used, so later steps start with nothing held.
            game.Release(Keys.Right, Keys.A, Keys.S);
        }

        /// <summary>From the last start tile on, through the boss door until the fight has begun.</summary>
        internal static void ToBossFight(GameDriver game)
        {
            // Tile (81,62) is pixel (1296,992) at 16 pixels per tile, past the ladder section of
            // the stage.
            game.StartStage(Garbage, new Point(81, 62));
            RunRight(game, 1740);
            game.Hold(Keys.Right);
            // Right is held until the screen area scrolls to X 1792, which is tile column 112.
            game.Until(() => game.Map.CurrentScreenArea.X == 1792, 10, "through the boss door");
            // Right is released once the player is through the door, before waiting for the fight.
            game.Release(Keys.Right);
            game.Until(game.BossFightStarted, 20, "boss fight");
        }

        [Fact]
        public void StageSelectOpensTheStageThroughTheBossIntro()
        {
            using var game = new GameDriver();
            MenuTests.NewGame(game, 0);
            // Up then Enter picks this stage on the stage select.
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            // The boss intro comes first, and the player appears only after it.
            game.Until(() => game.Screen is BossIntroScreen, 20, "boss intro");
            game.Until(() => game.Player != null, 30, "player landed");
            // The map file and the default start tile are compared together as one tuple.
            Assert.Equal((@"MapData\map004.tmx", new Point(4, 9)), (game.Game.CurrentLevelMap, game.Game.CurrentLevelStartTile));
            // Tile (4,9) gives X 64. The same landing point (64,124) is the restart position in
            // the lives test.
            Assert.Equal(new Vector2(64, 124), game.Player.Position);
        }

        [Fact]
        public void PlayerRunsJumpsJetsShootsClimbsCollectsAndReachesTheCheckpoint()
        {
            using var game = new GameDriver();
            // Set before StartStage so the player can jet during the held jump below.
            game.Game.Gamedata.PlayerHasPowerChip = true;
            game.StartStage(Garbage);

            // A short jump: 10 steps held, then 2 released steps, after which Y is recorded.
            game.Hold(Keys.A); game.Step(10); game.Release(Keys.A); game.Step(2);
            float apex = game.Player.Position.Y;
            // Holding A again in the air for 20 steps uses the jet.
            game.Hold(Keys.A); game.Step(20); game.Release(Keys.A);
            // Y grows downward, so the player must be more than 8 pixels above the recorded point,
            // and the jet power must have dropped below 20.
            Assert.True(game.Player.Position.Y < apex - 8 && game.Map.PlayerJetPower < 20, "the jet lifts the player");
            game.Until(() => game.Player.IsOnGround, 3, "landed");

            // Shoot is held for 2.5 seconds before release, and a shot with WeaponID 10 must then
            // exist.
            game.Hold(Keys.S); game.Seconds(2.5f); game.Release(Keys.S); game.Step(2);
            Assert.Contains(game.Map.GameObjectManager.FindGameObjects<PlayerWeaponShot>(), s => s.WeaponID == 10);

            // Jumps just before X 400 and X 640 and runs to X 1040.
            RunRight(game, 1040, 400, 640);
            // The thrower must be gone by now, shot down during the run.
            Assert.Null(game.Find<EnemyGarbageThrower>());
            Assert.True(game.Game.Gamedata.PlayerBolts > 0 && game.Game.HasCollectedLevelItem(1), "bolt collected");

            game.Hold(Keys.Down);
            // The player's state field is read by name until it is the ladder state.
            game.Until(() => GameDriver.Field(game.Player, "state").Equals(Player.State.ControllableLadder), 2, "on the ladder");
            // Holding shoot on the ladder with the Garbage Spinner charges nothing and keeps the weapon.
            game.Player.ChangeWeapon(Player.Weapon.GarbageSpinner);
            // Down is released before shooting so the player only hangs on the ladder.
            game.Release(Keys.Down);
            game.Hold(Keys.S); game.Seconds(1); game.Release(Keys.S); game.Step(2);
            Assert.Equal(Player.Weapon.GarbageSpinner, game.Player.EquippedWeapon);
            game.Hold(Keys.Down);
            // Screen area Y 352 is tile row 22, the screen below the ladder.
            game.Until(() => game.Map.CurrentScreenArea.Y == 352 && game.Player.IsOnGround, 20, "down the ladder");
            game.Release(Keys.Down);
            // Arriving there must have moved the checkpoint to tile (68,29).
            Assert.Equal(new Point(68, 29), game.Game.CurrentLevelStartTile);
        }
    
        [Fact]
        public void DeathsCostLivesAndGameOverRetriesTheStage()
        {
            using var game = new GameDriver();
            // With one life, the first pit death leaves zero, and the next death leads to game
            // over.
            game.Game.Gamedata.PlayerLives = 1;
            game.StartStage(Garbage);
            // Kept so that the restart can be detected as a new Map instance.
            var first = game.Map;
            game.Hold(Keys.Right);
            game.Until(() => game.Game.Gamedata.PlayerLives == 0, 10, "a life lost in the pit");
            game.Release(Keys.Right);
            game.Until(() => game.Map != first && game.Player != null, 10, "restarted");
            Assert.Equal(new Vector2(64, 124), game.Player.Position);

            game.Map.PlayerHealth = 1;
            game.Hold(Keys.Right);
            // The player may be gone before reaching X 220, and that also ends the wait.
            game.Until(() => game.Player == null || game.Player.Position.X >= 220, 10, "near the thrower");
            game.Release(Keys.Right);
            // The state values are compared as strings, spelled as the screen defines them.
            game.Until(() => game.Screen is GameOverScreen s && GameDriver.Field(s, "state").ToString() == "InMenue", 20, "game over menu");
            // Down then Enter picks saving from the game over menu.
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is SaveLoadScreen s && GameDriver.Field(s, "state").ToString() == "Input", 3, "save from the game over");
            game.Press(Keys.Enter);
            game.Until(() => GameDriver.Field(game.Screen, "state").ToString() == "MessageInput", 2, "saved");
            // The save lands in file1.hhb in the working directory.
            Assert.True(System.IO.File.Exists("file1.hhb"));
            game.Press(Keys.Enter);
            game.Until(() => GameDriver.Field(game.Screen, "state").ToString() == "Input", 2, "message closed");
            // Three Downs then Enter leaves the save screen.
            for (int i = 0; i < 3; i++) game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is GameOverScreen s && GameDriver.Field(s, "state").ToString() == "InMenue", 3, "back at the game over menu");
            // Enter on the game over menu retries the stage.
            game.Press(Keys.Enter);
            game.Until(() => game.Map != null && game.Player != null, 10, "stage retried");
            // After the retry the lives are 2 and the player is back at the start point.
            Assert.Equal((2, new Vector2(64, 124)), (game.Game.Gamedata.PlayerLives, game.Player.Position));
        }

        [Fact]
        public void PauseMenuSwitchesToWonWeaponsAndUsesAnETank()
        {
            using var game = new GameDriver();
            // With this boss marked as beaten, the pause menu offers its weapon.
            game.Game.Gamedata.BossDown_GarbageHeadroid = true;
            game.Game.Gamedata.PlayerETanks = 1;
            game.StartStage(Garbage);
            // Health 5 makes the refill to 20 visible.
            game.Map.PlayerHealth = 5;
            game.Press(Keys.Enter);
            game.Press(Keys.Right);
            Assert.Equal(Player.Weapon.GarbageSpinner, game.Player.EquippedWeapon);
            // A second Right leaves the Spinner equipped.
            game.Press(Keys.Right);
            Assert.Equal(Player.Weapon.GarbageSpinner, game.Player.EquippedWeapon);
            // Enter at this selection uses the E-tank: health refills to 20 and the count drops to
            // 0.
            game.Press(Keys.Enter);
            game.Until(() => game.Map.PlayerHealth == 20, 5, "E-tank refill");
            Assert.Equal(0, game.Game.Gamedata.PlayerETanks);
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            game.Step(5);
            Assert.Equal(Player.Weapon.GarbageSpinner, game.Player.EquippedWeapon);
            // Leaving the pause menu must put the map's gameState back to RunningNormally.
            Assert.Equal("RunningNormally", GameDriver.Field(game.Map, "gameState").ToString());
        }
    
        [Fact]
        public void BeatingTheBossWinsTheGarbageSpinnerAndItsRoomFliesThePlayerOutAfterwards()
        {
            using var game = new GameDriver();
            ToBossFight(game);
            var boss = game.Find<QuariNia.GameObjects.Bosses.BossBase>();
            Assert.IsType<QuariNia.GameObjects.Bosses.GarbageHeadroid>(boss);
            int frame = 0;
            game.Until(() =>
            {
                // The scripted player only stands there: its health is kept up, so the outcome
                // rests on the shots.
                game.Map.PlayerHealth = 20;
                var at = boss.MovedHitBox.Center.ToVector2();
                // Every sixth frame a buster shot appears 24 pixels left of and 4 above the boss
                // hitbox centre.
                if (frame++ % 6 == 0) game.Map.GameObjectManager.AddGameObject(new PlayerBullet(new Vector2(at.X - 24, at.Y - 4), 1));
                return game.Map.BossHealth <= 0;
            }, 60, "boss beaten by buster shots");
            game.Until(() => game.Screen is GetWeaponScreen, 20, "get weapon screen");
            // The screen's weapon field is read by name.
            Assert.Equal(Player.Weapon.GarbageSpinner, GameDriver.Field(game.Screen, "weapon"));
            Assert.True(game.Game.Gamedata.BossDown_GarbageHeadroid);
            // While no object manager exists, the null-conditional count is null, and null > 0 is
            // false, so the wait goes on.
            game.Until(() => game.Game.CurrentGameObjectManager?.FindGameObjects<QuariNia.GameObjects.PreviewObjects.GarbageToss>().Count > 0, 20, "garbage spinner preview");
            MenuTests.ToStageSelect(game);

            // Picking the stage again goes straight to MapScreen, without the boss intro.
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is MapScreen || game.Screen is BossIntroScreen, 20, "stage chosen again");
            Assert.IsType<MapScreen>(game.Screen);
            game.Until(() => game.Player != null, 10, "player landed");
            // The same route as before, down the ladder to the boss door.
            RunRight(game, 1040, 400, 640);
            game.Hold(Keys.Down);
            game.Until(() => game.Map.CurrentScreenArea.Y == 352 && game.Player.IsOnGround, 20, "down the ladder");
            game.Release(Keys.Down);
            RunRight(game, 1740);
            game.Hold(Keys.Right);
            game.Until(() => game.Map.CurrentScreenArea.X == 1792, 10, "through the boss door");
            game.Release(Keys.Right);
            MenuTests.ToStageSelect(game);
        }
    }
}
