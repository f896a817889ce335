// Stands in for the game's server: the console start. `dotnet run --project stubs/GameServer [-- --port N] [--level N] [--notices] [--start FILE]`
// serves on http://127.0.0.1:N/ (default 5080) until the process is ended; new users start at --level (default 1),
// with two running events and a first day to attend when --notices is given, and with what FILE names (StartState.cs).
// --season FROM TO (yyyyMMddHHmmss, UTC) sets the challenge (EFC) season; by default this week's, from Monday 00:00.
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = Server.DefaultPort;
            string start = null;
            DateTime seasonStart = DateTime.MinValue, seasonEnd = DateTime.MinValue;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) i++;
                else if (args[i] == "--level" && i + 1 < args.Length && int.TryParse(args[i + 1], out Account.StartLevel)) i++;
                else if (args[i] == "--notices") Account.StartWithNotices = true;
                else if (args[i] == "--start" && i + 1 < args.Length) start = args[++i];
                else if (args[i] == "--season" && i + 2 < args.Length && Time(args[i + 1], out seasonStart) && Time(args[i + 2], out seasonEnd)) i += 2;
                else if (args[i] == "--port" || args[i] == "--level" || args[i] == "--start" || args[i] == "--season")
                {
                    Console.Error.WriteLine("usage: GameServer [--port N] [--level N] [--notices] [--start FILE] [--season FROM TO]");
                    return 2;
                }
            }

            Server server = new Server(port);
            if (start != null) server.StartState = StartState.Load(start);
            if (seasonEnd > seasonStart)
            {
                server.SeasonStart = seasonStart;
                server.SeasonEnd = seasonEnd;
            }
            server.Start();
            Console.WriteLine("GameServer listening on " + server.BaseUrl + "/");

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
            quit.WaitOne();
            server.Stop();
            return 0;
        }

        // A time as yyyyMMddHHmmss (UTC).
        static bool Time(string text, out DateTime time)
        {
            return DateTime.TryParseExact(text, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
        }
    }
}
