// The start: does Unity's part for the game in src/. It builds the scene (Scene.cs), runs the player
// loop on simulated time and reads input lines from standard input (see README.md).
using System;

namespace Play
{
    internal static class Program
    {
        private static int Main()
        {
            var session = new Session();
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line)) break;
            }
            return 0;
        }
    }
}
