// The start: does the Unity player's part for the game's scripts, and no more. It registers the
// scenes (Scenes.cs) and the assets Resources hands out, loads the first scene, runs the frames in
// real time and carries out the typed commands that stand for the headset and hands (Commands.cs).
//   dotnet run --project host -- Start_Unity   the game, through its launcher scene
//   dotnet run --project host -- server        the teacher's class server
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool server = Array.IndexOf(args, "server") >= 0;
            string prefs = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
            if (string.IsNullOrEmpty(prefs))
                prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "cooking-class");
            PlayerPrefs.FilePath = Path.Combine(prefs, server ? "server-prefs.json" : "game-prefs.json");
            int lookupPort = int.Parse(Environment.GetEnvironmentVariable("LOOKUP_PORT") ?? "8089");
            AddressLookup.AddressLookupService.TryStart(lookupPort);
            AddressLookup.AddressLookupService.PointHostsAt(lookupPort, Scenes.LookupHosts);
            Scenes.Register();
            Engine.LoadScene(server ? Scenes.Server : Scenes.Launcher);
            // The first frame: the launcher opens the game scene before any typed line runs.
            Engine.Step();

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            });
            reader.IsBackground = true;
            reader.Start();

            Commands commands = new Commands();
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!Engine.QuitRequested)
            {
                string line;
                while (!commands.Waiting && lines.TryTake(out line))
                    commands.Run(line);
                if (Engine.QuitRequested) break;
                Engine.Step();
                // Real time: each frame is due FrameTime after the one before.
                int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            PlayerPrefs.Save();
            // The player's process ends here, whatever threads the scripts started.
            Environment.Exit(0);
            return 0;
        }
    }
}
