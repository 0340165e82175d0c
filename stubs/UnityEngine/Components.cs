// Stand-in for the Unity engine's rendering, animation and audio components, written for this
// project's scripts: not Unity's code. Nothing is drawn or heard; each keeps the state the scripts
// set and read (an AudioSource plays for its clip's length, an Animator keeps its parameters and
// plays the clips the host maps to them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>A blank placeholder image: the JPEG start and end markers only.</summary>
        public byte[] EncodeToJPG() { return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        public Texture mainTexture;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name)
        {
            Color c;
            return m_colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }

        internal override Object CopyAsset() { return Copy(); }

        internal Material Copy()
        {
            Material m = new Material { name = name, mainTexture = mainTexture };
            foreach (KeyValuePair<string, Color> c in m_colors) m.m_colors[c.Key] = c.Value;
            foreach (KeyValuePair<string, float> f in m_floats) m.m_floats[f.Key] = f.Value;
            return m;
        }
    }

    /// <summary>As in Unity, reading material gives this renderer its own copy, so a copied
    /// renderer never changes the original's colours.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_materials = { new Material() };
        int m_owner;

        public Material material { get { return Own()[0]; } set { Own()[0] = value; } }
        public Material[] materials { get { return (Material[])Own().Clone(); } set { m_materials = value; m_owner = GetInstanceID(); } }

        Material[] Own()
        {
            if (m_owner == GetInstanceID()) return m_materials;
            m_materials = Array.ConvertAll(m_materials, m => m == null ? null : m.Copy());
            m_owner = GetInstanceID();
            return m_materials;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>A blank placeholder clip: a name and a length, no samples.</summary>
        public static AudioClip Blank(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    /// <summary>Plays nothing; isPlaying holds for the clip's length, or until Stop for a loop.</summary>
    public class AudioSource : Behaviour
    {
        double m_until;
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        /// <summary>The clip started last, by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed;

        public bool isPlaying { get { return Time.s_time < m_until; } }

        public void Play()
        {
            lastPlayed = clip;
            m_until = clip == null ? 0 : loop ? double.MaxValue : Time.s_time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            lastPlayed = oneShot;
            m_until = Math.Max(m_until, Time.s_time + oneShot.length);
        }

        public void Stop() { m_until = 0; }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        /// <summary>The functions the clip calls by name, in order of their times (seconds).</summary>
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationState
    {
        public float time;
    }

    /// <summary>Plays its clip when its object is shown (play automatically), or the clip named;
    /// Playing is the clip last played, which stays at its end pose.</summary>
    public class Animation : Behaviour, ISimulated
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        int m_shownFrame = -2;
        public AnimationClip clip;
        public string Playing { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool Play() { Playing = clip != null ? clip.name : null; return clip != null; }
        public bool Play(string animation) { Playing = animation; return true; }
        public void Stop() { Playing = null; }

        /// <summary>Runs each frame its object is shown: a frame after one hidden shows it anew.</summary>
        void ISimulated.Simulate(float deltaTime)
        {
            if (m_shownFrame != Engine.FrameCount - 1) Play();
            m_shownFrame = Engine.FrameCount;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>
    /// Keeps its parameters. States (the host's controller) maps values of the integer parameter
    /// named StateParameter to clips. Setting the parameter to a mapped value plays that clip once,
    /// to its end whatever the parameter does meanwhile (exit time), and sends its events by name to
    /// the object as its time passes them; played to its end, it stays, its normalized time past 1,
    /// while the parameter keeps the value that started it; otherwise the state shown is the clip of
    /// the parameter's value (the default state), at normalized time 0.
    /// </summary>
    public class Animator : Behaviour, ISimulated
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        AnimationClip m_playing;
        double m_stateStart;
        int m_nextEvent;
        public string StateParameter = "";
        public Dictionary<int, AnimationClip> States = new Dictionary<int, AnimationClip>();

        public bool GetBool(string name) { bool b; return m_bools.TryGetValue(name, out b) && b; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public int GetInteger(string name) { int i; return m_ints.TryGetValue(name, out i) ? i : 0; }

        public void SetInteger(string name, int value)
        {
            AnimationClip clip;
            if (name == StateParameter && GetInteger(name) != value && States.TryGetValue(value, out clip))
            {
                m_playing = clip;
                m_stateStart = Time.s_time;
                m_nextEvent = 0;
            }
            m_ints[name] = value;
        }

        float Elapsed { get { return (float)(Time.s_time - m_stateStart); } }

        AnimationClip Current
        {
            get
            {
                if (m_playing != null) return m_playing;
                AnimationClip c;
                return States.TryGetValue(GetInteger(StateParameter), out c) ? c : new AnimationClip { name = "" };
            }
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = Current } };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = m_playing == null ? 0 : Elapsed / Math.Max(m_playing.length, 1e-3f) };
        }

        void ISimulated.Simulate(float deltaTime)
        {
            while (m_playing != null && m_nextEvent < m_playing.events.Length && m_playing.events[m_nextEvent].time <= Elapsed)
                gameObject.SendMessage(m_playing.events[m_nextEvent++].functionName);
            AnimationClip held;
            if (m_playing != null && Elapsed >= m_playing.length && !(States.TryGetValue(GetInteger(StateParameter), out held) && held == m_playing)) m_playing = null;
        }
    }
}
