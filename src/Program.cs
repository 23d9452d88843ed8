/*
 * Creates the game, runs it, and disposes it when Run returns.
 */
using System;

namespace QuariNia
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (var game = new GameManager())
                game.Run();
        }
    }
}
