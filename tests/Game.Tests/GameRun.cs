using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// One game server for the whole run (the game keeps its server address in statics), and a fresh
    /// player a test: the engine reset, a new prefs folder, the Player's scene table, a command log.
    /// </summary>
    public sealed class GameRun
    {
        static GameServer.Server server;

        public static GameServer.Server Server
        {
            get
            {
                if (server == null)
                {
                    server = new GameServer.Server(GameServer.Server.FreePort());
                    server.Start();
                }
                return server;
            }
        }

        /// <summary>A server of its own, whose new users start as start/veteran.json (or another start file) gives them (the --start setting).</summary>
        public static GameServer.Server StartVeteranServer(string start = "veteran.json")
        {
            string file = Path.Combine(Path.GetDirectoryName(GameServer.StartState.Veteran), start);
            GameServer.Server veteran = new GameServer.Server(GameServer.Server.FreePort()) { StartState = GameServer.StartState.Load(file) };
            veteran.Start();
            return veteran;
        }

        public readonly Player.Host Host;
        public readonly StringWriter Output = new StringWriter();

        public GameRun(string prefs = null, string serverUrl = null)
        {
            EngineHost.Reset();
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.None);
            typeof(User).GetProperty("myInfo").SetValue(null, null);
            // PlayerPrefsManager caches the prefs once a process: a fresh player reads its own folder.
            typeof(PlayerPrefsManager).GetField("isGetData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // GameConfig copies its server address into Config once a process: a fresh player copies anew.
            typeof(GameConfig).GetField("mInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Config.BASE_URL = null;
            // PlayerPrefsManager caches the prefs once a process: a fresh player reads its own folder's.
            typeof(PlayerPrefsManager).GetField("isGetData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The game's clock as it starts (a test may have synced it to another time).
            Timef.timeSyncPrefix = -62135629200000L;
            Host = new Player.Host(Output, serverUrl ?? Server.BaseUrl + "/", prefs ?? NewPrefs());
        }

        public static string NewPrefs()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            int start = Output.GetStringBuilder().Length;
            foreach (string c in commands) Host.Run(c);
            return Output.ToString().Substring(start);
        }

        /// <summary>What the action printed to the console (the engine's Debug log).</summary>
        public static string Logged(Action action)
        {
            StringWriter log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try { action(); } finally { Console.SetOut(console); }
            return log.ToString();
        }

        /// <summary>From the title: a guest signs in and registers under the nickname, ending on the lobby's main screen.</summary>
        public string RegisterGuest(string nickname)
        {
            Host.Start("Lobby");
            return Run("frames 60", "click guestButton", "frames 30", "type inputText " + nickname, "click okButton", "frames 120");
        }
    }
}
