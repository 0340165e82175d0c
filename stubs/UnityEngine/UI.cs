// Stand-in for Unity's UI and event types (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems),
// written for this project's scripts: not Unity's code. Nothing is drawn; texts, images and buttons
// keep their values, and events call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public override void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public override void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        public Material material = new Material();
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    /// <summary>A button the host clicks: onClick calls what the scene wired to it.</summary>
    public class Button : UnityEngine.EventSystems.UIBehaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}
