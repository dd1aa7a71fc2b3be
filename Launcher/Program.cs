using System;

namespace Launcher
{
    /// <summary>
    /// The program's start. It does Unity's part: it sets the engine stand-in going and builds the scenes.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("Launcher: the engine stand-in is not in the build yet; nothing to start.");
            return 0;
        }
    }
}
