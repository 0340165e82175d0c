using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AddressLookup;
using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Starts a program's scene as the host does and plays typed commands into it.</summary>
    public static class Play
    {
        static Commands s_commands;
        public static readonly int LookupPort;

        /// <summary>The look-up service's stand-in, on a free port of 127.0.0.1, with the code's host
        /// names pointed at it (no test asks the real names).</summary>
        static Play()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            LookupPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            AddressLookupService.TryStart(LookupPort);
            AddressLookupService.PointHostsAt(LookupPort, Scenes.LookupHosts);
        }

        /// <summary>A fresh start of the game (or the server) with new, or the last run's, settings.</summary>
        public static void Start(string scene = Scenes.Game, bool keepSettings = false)
        {
            Engine.Reset();
            VRConfig.gamemode = -1;
            VRConfig.playmode = VRConfig.gametype = VRConfig.grade = 0;
            VRConfig.isPlay = VRConfig.isServer = VRConfig.bCheat = false;
            VRConfig.gameno = VRConfig.sceneno = 0;
            Obi.ObiColliderBase.idToCollider = new System.Collections.Generic.Dictionary<int, Component>();
            if (!keepSettings) PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
            Scenes.Register();
            Engine.LoadScene(scene);
            s_commands = new Commands();
            Engine.Step();
        }

        /// <summary>Runs the commands; a wait lets its frames pass.</summary>
        public static void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                s_commands.Run(line);
                while (s_commands.Waiting && !Engine.QuitRequested) Engine.Step();
            }
        }

        public static GameObject Find(string path) { return Commands.Locate(path); }

        public static bool Shown(string path) { return Find(path).activeInHierarchy; }
    }
}
