// Stands in for the Unity player's start: `dotnet run --project stubs/Player [-- --server URL] [--prefs DIR] [--pvp NICKNAME]`,
// then commands on standard input, one a line, until `quit` or the end of input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:5080/", prefs = null, scene = "Lobby";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--server") server = args[++i];
                else if (args[i] == "--prefs") prefs = args[++i];
                else if (args[i] == "--scene") scene = args[++i];
                else if (args[i] == "--pvp") Scenes.pvpOpponentName = args[++i];
            }
            Host host = new Host(Console.Out, server, prefs);
            host.Start(scene);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!host.Run(line)) break;
            Console.Out.Flush();
            return 0;
        }
    }
}
