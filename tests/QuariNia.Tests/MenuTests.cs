/*
 * Works the title, stage select, shop and save screens by pressing keys through GameDriver and
 * waiting on each screen's private state field, read by enum name. NewGame goes from the title's
 * main menu, through a difficulty row, to the stage select. ToStageSelect waits until the
 * StageSelect object itself is taking input. The save test writes in one driver's folder. A second
 * driver on the same folder then restarts the shared game with fresh GameData and settings, so the
 * loaded values can only come from the saved file.
 */
using Microsoft.Xna.Framework.Input;
using QuariNia.GuiObjects;
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    /// <summary>The title, stage select, bolt shop and save slots, driven by key presses.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Throws MissingFieldException when neither the object's type nor its base types have a
        /// "state" field.
        /// </summary>
        static string State(object o) => GameDriver.Field(o, "state").ToString();

        internal static void ToTitleMenu(GameDriver game)
        {
            // "MainMenue" matches the name used by the title screen's state.
            game.Until(() => game.Screen is TitleScreen t && State(t) == "MainMenue", 20, "title main menu");
        }

        /// <summary>NEW GAME, then the difficulty at the given row, on to the stage select.</summary>
        internal static StageSelect NewGame(GameDriver game, int difficultyRow)
        {
            ToTitleMenu(game);
            game.Press(Keys.Enter);
            // Row 0 is the first difficulty. The tests show that row 1 gives Normal and row 2
            // gives Hard.
            for (int i = 0; i < difficultyRow; i++) game.Press(Keys.Down);
            game.Press(Keys.Enter);
            return ToStageSelect(game);
        }

        internal static StageSelect ToStageSelect(GameDriver game)
        {
            // Waits on the StageSelect inside the screen's GUI manager, not only the screen, so
            // that presses reach the menu once it reads Selection.
            game.Until(() => game.Screen is StageSelectScreen s && s.GUIObjectManager.FindGameObject<StageSelect>() is StageSelect sel && State(sel) == "Selection", 10, "stage select");
            return ((StageSelectScreen)game.Screen).GUIObjectManager.FindGameObject<StageSelect>();
        }

        [Fact]
        public void NewGameSetsTheDifficultyAndQuitEndsTheProgram()
        {
            using var game = new GameDriver();
            NewGame(game, 2);
            Assert.Equal(GameData.DifficultyMode.Hard, game.Game.Gamedata.Difficulty);

            // Goes straight back to the title without using the menu.
            game.Game.FadeToScreen(new TitleScreen());
            ToTitleMenu(game);
            // One Up then Enter must end the program. This is seen through Game's private exit
            // flag, since no window closes in the test.
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
            game.Until(() => game.Exited, 3, "program ends");
        }

        [Fact]
        public void StageSelectNamesStagesShowsTheDemoNoticeAndAsksBeforeTheTitle()
        {
            using var game = new GameDriver();
            var select = NewGame(game, 0);
            // Left then Up lands on THUNDER HEADROID. Choosing it shows the full version notice,
            // and the screen stays StageSelectScreen.
            game.Press(Keys.Left);
            game.Press(Keys.Up);
            Assert.Equal("THUNDER HEADROID", GameDriver.Field(select, "text"));
            game.Press(Keys.Enter);
            game.Until(() => State(select) == "FullVersionMessage", 2, "full version notice");
            game.Press(Keys.Enter);
            game.Until(() => State(select) == "Selection", 2, "back to selection");
            Assert.IsType<StageSelectScreen>(game.Screen);

            // Three Downs and two Rights reach TITLE SCREEN.
            for (int i = 0; i < 3; i++) game.Press(Keys.Down);
            game.Press(Keys.Right); game.Press(Keys.Right);
            Assert.Equal("TITLE SCREEN", GameDriver.Field(select, "text"));
            game.Press(Keys.Enter);
            game.Until(() => State(select) == "TitleScreenQuestion", 2, "title question");
            // The first Enter answers no and keeps the stage select. After asking again, Left
            // moves to yes.
            game.Press(Keys.Enter);
            game.Until(() => State(select) == "Selection", 2, "no keeps the stage select");
            game.Press(Keys.Enter);
            game.Until(() => State(select) == "TitleScreenQuestion", 2, "title question");
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is TitleScreen, 3, "yes goes to the title");
        }

        [Fact]
        public void ShopSellsForBoltsAndRefusesWithoutEnough()
        {
            using var game = new GameDriver();
            var select = NewGame(game, 0);
            // Bolts are set directly, so the shop's prices alone decide what follows.
            game.Game.Gamedata.PlayerBolts = 60;
            game.Press(Keys.Down); game.Press(Keys.Down); game.Press(Keys.Left);
            Assert.Equal("BOLT SHOP", GameDriver.Field(select, "text"));
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is ShopScreen s && State(s) == "Selection", 3, "shop");
            var shop = game.Screen;

            // The item on the right costs 50 here: 60 bolts drop to 10 and one E-tank is added.
            game.Press(Keys.Right);
            game.Press(Keys.Enter);
            game.Until(() => State(shop) == "BuyQuestion" && GameDriver.Field(shop, "messageState").ToString() == "Input", 2, "buy question");
            game.Press(Keys.Enter);
            game.Until(() => State(shop) == "Selection", 2, "bought");
            Assert.Equal(1, game.Game.Gamedata.PlayerETanks);
            Assert.Equal(10, game.Game.Gamedata.PlayerBolts);

            // The item on the left costs more than the 10 bolts left, so a message shows and lives
            // and bolts stay at 2 and 10.
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            game.Until(() => State(shop) == "Message", 2, "not enough bolts");
            Assert.Equal(2, game.Game.Gamedata.PlayerLives);
            Assert.Equal(10, game.Game.Gamedata.PlayerBolts);
        }

        [Fact]
        public void SavedProgressLoadsFromTheTitle()
        {
            using var game = new GameDriver();
            NewGame(game, 1);
            var data = game.Game.Gamedata;
            // Values that differ from a new game, so the load below can prove they came from the
            // save.
            data.PlayerBolts = 123; data.PlayerLives = 5; data.BossDown_GarbageHeadroid = true;
            game.Press(Keys.Down); game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => game.Screen is SaveLoadScreen s && State(s) == "Input", 3, "save screen");
            // Load below uses the same Down and Enter, so both pick the same slot.
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Until(() => State(game.Screen) == "MessageInput", 2, "saved message");

            // Shares the folder, and with it the save file written above.
            using var again = new GameDriver(game.Folder);
            ToTitleMenu(again);
            again.Press(Keys.Down);
            again.Press(Keys.Enter);
            again.Until(() => again.Screen is SaveLoadScreen s && State(s) == "Input", 3, "load screen");
            again.Press(Keys.Down);
            again.Press(Keys.Enter);
            ToStageSelect(again);
            var loaded = again.Game.Gamedata;
            // Normal comes from difficulty row 1 chosen before saving.
            Assert.Equal((123, 5, true, GameData.DifficultyMode.Normal), (loaded.PlayerBolts, loaded.PlayerLives, loaded.BossDown_GarbageHeadroid, loaded.Difficulty));
        }
    }
}
