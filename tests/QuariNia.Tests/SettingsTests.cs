/*
 * Checks the settings screen, reached as the third entry of the title's main menu. Changed values
 * saved with Save and done are written to settings.hhb in the test folder, where a new Settings
 * read finds them. Rebinding a keyboard key refuses a key already in use and accepts a free one,
 * which then drives the input menu.
 */
using Microsoft.Xna.Framework.Input;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The field name can be swapped to read other state fields, such as inputWindowState.
        /// </summary>
        static string State(object o, string field = "state") => GameDriver.Field(o, field).ToString();

        static void ToSettings(GameDriver game)
        {
            MenuTests.ToTitleMenu(game);
            game.Press(Keys.Down); game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is SettingsScreen s && State(s) == "Selection", 3, "settings");
        }

        [Fact]
        public void SaveAndDoneWritesTheSettingsThatTheNextStartReads()
        {
            using var game = new GameDriver();
            ToSettings(game);
            // One row at a time: Left, then Down Left Left, then Down Right, then Down Left.
            // Together these give the 60, 80, false and WindowedX2 read back below.
            game.Press(Keys.Left);
            game.Press(Keys.Down); game.Press(Keys.Left); game.Press(Keys.Left);
            game.Press(Keys.Down); game.Press(Keys.Right);
            game.Press(Keys.Down); game.Press(Keys.Left);
            Assert.Equal(2f, game.Game.ScreenScale);
            // Three more Downs reach Save and done.
            for (int i = 0; i < 3; i++) game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is TitleScreen, 3, "back to the title");

            var read = new Settings("settings.hhb");
            Assert.Equal((60, 80, false, Settings.ScreenMode.WindowedX2), (read.VolumeMusic, read.VolumeSFX, read.DynamicCamera, read.Screenmode));
            // A new driver loads settings without applying the screen mode, so the shared game's
            // window is put back here.
            game.Game.GameSettings.Screenmode = Settings.ScreenMode.WindowedX3;
            game.Game.RefreshScreenMode();
        }

        [Fact]
        public void AKeyIsReboundRefusedWhenTakenAndThenDrivesTheMenus()
        {
            using var game = new GameDriver();
            ToSettings(game);
            for (int i = 0; i < 4; i++) game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is InputSettingsScreen s && State(s) == "Selection", 3, "input settings");
            var screen = game.Screen;
            game.Press(Keys.Enter);
            Assert.Equal("KeyboardSelection", State(screen));
            game.Press(Keys.Enter);
            game.Until(() => State(screen, "inputWindowState") == "WaitInput", 2, "waiting for a key");

            // S is already in use (it is the shoot key in these tests), so it is refused and A
            // stays bound.
            game.Press(Keys.S);
            Assert.Equal("ErrorMessage", State(screen, "inputWindowState"));
            Assert.Equal(Keys.A, game.Game.GameSettings.KeyboardBinding_ActionButton1);
            game.Until(() => State(screen, "inputWindowState") == "WaitInput", 2, "waiting again");
            game.Press(Keys.Z);
            game.Until(() => State(screen) == "KeyboardSelection", 2, "key taken");
            Assert.Equal(Keys.Z, game.Game.GameSettings.KeyboardBinding_ActionButton1);

            // After the rebind, A no longer moves the input screen off KeyboardSelection, while Z
            // takes it back to Selection.
            for (int i = 0; i < 7; i++) game.Press(Keys.Down);
            game.Press(Keys.A);
            Assert.Equal("KeyboardSelection", State(screen));
            game.Press(Keys.Z);
            Assert.Equal("Selection", State(screen));
        }
    }
}
