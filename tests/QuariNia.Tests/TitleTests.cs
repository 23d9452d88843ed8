/*
 * Starts the game and waits until the title screen's private state reports its main menu.
 */
using QuariNia.Screens;
using Xunit;

namespace QuariNia.Tests
{
    public class TitleTests
    {
        [Fact]
        public void StartsAndReachesTheTitleMenu()
        {
            using var game = new GameDriver();
            game.Until(() => game.Screen is TitleScreen screen && GameDriver.Field(screen, "state").ToString() == "MainMenue", 20, "title main menu");
        }
    }
}
