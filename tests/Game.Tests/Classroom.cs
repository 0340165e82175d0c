using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The class server and a student's game side by side in this process, each in its own world,
    /// talking TCP on 127.0.0.1 and finding each other through the look-up service.
    /// </summary>
    public sealed class Classroom
    {
        public readonly World Server, Client;
        readonly Commands m_server = new Commands(), m_client = new Commands();

        public Classroom()
        {
            Server = World.Create();
            Play.Start(Scenes.Server);
            Client = World.Create();
            Play.Start(Scenes.Game);
        }

        public void AtServer(params string[] lines) { Server.Enter(); foreach (string l in lines) m_server.Run(l); }
        public void AtClient(params string[] lines) { Client.Enter(); foreach (string l in lines) m_client.Run(l); }

        /// <summary>Both programs run for the seconds (or only the client, as when the server hangs);
        /// a millisecond of real time every few frames lets the sockets and look-up requests move.</summary>
        public void Wait(float seconds, bool serverRuns = true)
        {
            Until(() => false, seconds, serverRuns);
        }

        /// <summary>Both programs run until the condition holds (seen from the world it names) or the
        /// seconds pass; true if it held.</summary>
        public bool Until(System.Func<bool> condition, float seconds, bool serverRuns = true)
        {
            for (int frame = 0; frame * Engine.FrameTime < seconds; frame++)
            {
                if (frame % 4 == 0) System.Threading.Thread.Sleep(1);
                if (serverRuns) { Server.Enter(); Engine.Step(); }
                Client.Enter();
                Engine.Step();
                if (condition()) return true;
            }
            return false;
        }

        /// <summary>The server starts and has published its address (the teacher starts first); the
        /// client chooses online play and opens the lesson list, which connects it.</summary>
        public void ConnectStudent()
        {
            const string UI = "Player_Canvas/UI/";
            AtServer("click Canvas/Title/BtnStart");
            using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
            {
                string ask = "http://127.0.0.1:" + Play.LookupPort + "/virtualkitchen/srv_canada.php?ssid=lorvetix%206G";
                for (int i = 0; i < 100 && !http.GetAsync(ask).Result.IsSuccessStatusCode; i++) Wait(0.1f);
            }
            AtClient("move L " + UI + "Menu/BtnSetting", "click L");
            Wait(0.2f);
            AtClient("move L " + UI + "Setting/BtnOnline", "click L");
            Wait(0.2f);
            AtClient("move L " + UI + "Setting/BtnBack", "click L");
            Wait(0.2f);
            AtClient("move L " + UI + "Menu/BtnSolo", "click L");
            Until(() => { Server.Enter(); return Play.Shown("Canvas/Monitor/User0"); }, 30);
        }

        /// <summary>Stops both programs' network sides, so the next test finds the port free.</summary>
        public void Close()
        {
            Client.Enter();
            Play.Find("Player_Canvas/UI").GetComponent<VRSceneManager>().DisconnectToServer();
            Server.Enter();
            Object.Destroy(Play.Find("ServerManager"));
            Engine.Step();
        }
    }
}
