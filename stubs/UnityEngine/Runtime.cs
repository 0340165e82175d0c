// Stand-in for the Unity engine's runtime services (Time, Input, Debug, Application, PlayerPrefs,
// Resources, coroutine instructions, WWW, Screen, XR settings), written for this project's scripts:
// not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        public static float deltaTime;
        public static float time { get { return (float)s_time; } }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>The keyboard the host presses; there is no mouse, so its button is never down.</summary>
    public static class Input
    {
        static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static List<KeyValuePair<KeyCode, bool>> s_queued = new List<KeyValuePair<KeyCode, bool>>();

        public static Vector3 mousePosition;

        /// <summary>The host presses (true) or lets go of (false) a key; one change a frame, from
        /// the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { s_queued.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }

        internal static void BeginFrame()
        {
            s_up.Clear();
            if (s_queued.Count == 0) return;
            KeyValuePair<KeyCode, bool> next = s_queued[0];
            s_queued.RemoveAt(0);
            if (next.Value) s_held.Add(next.Key);
            else if (s_held.Remove(next.Key)) s_up.Add(next.Key);
        }

        internal static void Reset()
        {
            s_held = new HashSet<KeyCode>();
            s_up = new HashSet<KeyCode>();
            s_queued = new List<KeyValuePair<KeyCode, bool>>();
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>Ends the host's frame loop.</summary>
        public static void Quit()
        {
            Engine.Log("Application.Quit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>Player settings kept in a JSON file between runs, as Unity keeps them per program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_values;
        static string s_file = "playerprefs.json";

        /// <summary>The file the settings live in; the host picks one per program.</summary>
        public static string FilePath
        {
            get { return s_file; }
            set { s_file = value; s_values = null; }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values == null)
                    s_values = File.Exists(s_file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_file))
                        : new Dictionary<string, JsonElement>();
                return s_values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static int GetInt(string key)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0;
        }

        public static string GetString(string key)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
        }

        public static void Save()
        {
            if (s_values == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_values));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadAsset(path); }

        public static T Load<T>(string path) where T : Object { return Engine.LoadAsset(path) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.LoadFolder(path))
                if (o is T) list.Add((T)o);
            return list.ToArray();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal Coroutine child;
        internal double resumeAt;
        internal int startedFrame;
        internal bool done;
    }

    /// <summary>
    /// A real HTTP GET. Host names listed in HostMap (a setting) are sent to the address given
    /// there instead, so the look-up service's names reach this machine.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        /// <summary>
        /// Requests give up after ten seconds, and error then holds the failure's message. Unity's
        /// WWW sets no such time limit.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> m_request;
        string m_text, m_error;

        public WWW(string url)
        {
            UriBuilder uri = new UriBuilder(url.Replace(" ", "%20"));
            string target;
            if (HostMap.TryGetValue(uri.Host, out target))
            {
                string[] hostPort = target.Split(':');
                uri.Host = hostPort[0];
                if (hostPort.Length > 1) uri.Port = int.Parse(hostPort[1]);
            }
            m_request = s_client.GetAsync(uri.Uri);
        }

        public bool isDone { get { return m_request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { Finish(); return m_error; } }
        public string text { get { Finish(); return m_text ?? ""; } }

        void Finish()
        {
            if (!m_request.IsCompleted || m_text != null || m_error != null) return;
            try
            {
                HttpResponseMessage response = m_request.Result;
                if (response.IsSuccessStatusCode) m_text = response.Content.ReadAsStringAsync().Result;
                else m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { m_error = (e.InnerException ?? e).Message; }
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex)); }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
