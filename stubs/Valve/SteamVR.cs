// Stand-in for the SteamVR plug-in's input and fade (Valve.VR), written for this project's scripts:
// not Valve's code. There is no headset: the host presses and lets go of the actions for a hand,
// and each press or release is seen for one frame.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum SteamVR_Input_Sources { Any = 0, LeftHand = 1, RightHand = 2 }

    public class SteamVR_Action { }

    public class SteamVR_Action_Boolean : SteamVR_Action
    {
        readonly Dictionary<SteamVR_Input_Sources, int> m_downFrame = new Dictionary<SteamVR_Input_Sources, int>();
        readonly Dictionary<SteamVR_Input_Sources, int> m_upFrame = new Dictionary<SteamVR_Input_Sources, int>();
        readonly HashSet<SteamVR_Input_Sources> m_held = new HashSet<SteamVR_Input_Sources>();

        /// <summary>The host presses (true) or lets go of (false) the action on a hand; seen in the next frame.</summary>
        public void Set(SteamVR_Input_Sources source, bool pressed)
        {
            if (pressed == m_held.Contains(source)) return;
            if (pressed) { m_held.Add(source); m_downFrame[source] = Engine.FrameCount + 1; }
            else { m_held.Remove(source); m_upFrame[source] = Engine.FrameCount + 1; }
        }

        static bool At(Dictionary<SteamVR_Input_Sources, int> frames, SteamVR_Input_Sources source)
        {
            foreach (KeyValuePair<SteamVR_Input_Sources, int> f in frames)
                if ((source == SteamVR_Input_Sources.Any || f.Key == source) && f.Value == Engine.FrameCount) return true;
            return false;
        }

        public bool GetStateDown(SteamVR_Input_Sources source) { return At(m_downFrame, source); }
        public bool GetStateUp(SteamVR_Input_Sources source) { return At(m_upFrame, source); }
    }

    public class SteamVR_ActionSet { }

    public class SteamVR_Input_ActionSet_default_In
    {
        public SteamVR_Action_Boolean GrabPinch = new SteamVR_Action_Boolean();
        public SteamVR_Action_Boolean InteractUI = new SteamVR_Action_Boolean();
        public SteamVR_Action_Boolean Teleport = new SteamVR_Action_Boolean();
    }

    public class SteamVR_Input_ActionSet_default : SteamVR_ActionSet
    {
        public SteamVR_Input_ActionSet_default_In inActions = new SteamVR_Input_ActionSet_default_In();
    }

    public static class SteamVR_Input
    {
        public static SteamVR_Input_ActionSet_default _default = new SteamVR_Input_ActionSet_default();
    }

    /// <summary>Keeps the colour the view fades to; nothing is drawn.</summary>
    public class SteamVR_Fade : MonoBehaviour
    {
        public static Color currentColor = Color.clear;
        public static float duration;

        public static void View(Color newColor, float duration)
        {
            currentColor = newColor;
            SteamVR_Fade.duration = duration;
        }
    }
}
