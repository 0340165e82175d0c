// The typed commands: what the player's headset, hands and keyboard do (and the teacher's mouse),
// one line each. Objects are named by name or by a path of names ("Cook/Pre_Tomato/knife").
//   move L|R|head <object> | <x> <y> <z>   put a hand (or the headset) there
//   turn L|R|head <x> <y> <z>              turn it to these angles (degrees)
//   grab L|R / release L|R                 close / open the hand
//   click L|R                              press the UI button while the hand points at something
//   click <object>                         click that object's button (a mouse click)
//   key <name>                             press and let go of a key (Escape)
//   wait <seconds>                         let the frames run before the next command
//   print <object>                         show its state: active, position, parent, texts
//   scene / quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

namespace Host
{
    public class Commands
    {
        float m_waitUntil;

        /// <summary>True while a "wait" runs: the frames go on, the next command waits.</summary>
        public bool Waiting { get { return Time.time < m_waitUntil - 1e-4f; } }

        public void Run(string line)
        {
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            try
            {
                switch (w[0])
                {
                    case "move":
                        Part(w[1]).position = w.Length == 5 ? new Vector3(Num(w[2]), Num(w[3]), Num(w[4])) : Locate(w[2]).transform.position;
                        break;
                    case "turn":
                        Part(w[1]).rotation = Quaternion.Euler(Num(w[2]), Num(w[3]), Num(w[4]));
                        break;
                    case "grab":
                        HandOf(w[1]).PressGrab();
                        break;
                    case "release":
                        HandOf(w[1]).ReleaseGrab();
                        break;
                    case "click":
                        if (w[1] == "L" || w[1] == "R") HandOf(w[1]).Click();
                        else Locate(w[1]).GetComponent<Button>().onClick.Invoke();
                        break;
                    case "key":
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                        Input.SetKey(key, true);
                        Input.SetKey(key, false);
                        break;
                    case "wait":
                        m_waitUntil = Time.time + Num(w[1]);
                        break;
                    case "print":
                        Console.WriteLine(Describe(Locate(w[1])));
                        break;
                    case "scene":
                        Console.WriteLine("scene: " + Engine.ActiveScene);
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + w[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
            {
                Console.WriteLine("cannot " + line.Trim() + ": " + e.Message);
            }
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public static Hand HandOf(string side)
        {
            string name = side == "L" ? "LeftHand" : side == "R" ? "RightHand" : throw new ArgumentException("a hand is L or R");
            return Locate(name).GetComponent<Hand>();
        }

        static Transform Part(string side)
        {
            return side == "head" ? Locate("Player/VRCamera").transform : HandOf(side).transform;
        }

        /// <summary>The object with that name or path: an active one first, else an inactive one.</summary>
        public static GameObject Locate(string path)
        {
            GameObject found = Engine.Find(path) ?? Engine.Find(path, true);
            if (found == null) throw new ArgumentException("no object " + path);
            return found;
        }

        public static string Describe(GameObject go)
        {
            StringBuilder s = new StringBuilder(go.name);
            s.Append(": active=").Append(go.activeInHierarchy);
            s.Append(" pos=").Append(go.transform.position);
            s.Append(" parent=").Append(go.transform.parent != null ? go.transform.parent.name : "-");
            foreach (Text t in go.GetComponents<Text>()) s.Append(" text=\"").Append(t.text).Append('"');
            foreach (TMPro.TMP_Text t in go.GetComponents<TMPro.TMP_Text>()) s.Append(" text=\"").Append(t.text).Append('"');
            foreach (Image i in go.GetComponents<Image>())
            {
                s.Append(" image=").Append(i.material.name);
                if (i.material.mainTexture != null) s.Append(" texture=").Append(i.material.mainTexture.name);
            }
            foreach (Animation a in go.GetComponents<Animation>())
                if (go.activeInHierarchy && a.enabled && a.Playing != null) s.Append(" animation=").Append(a.Playing);
            foreach (CanvasGroup g in go.GetComponents<CanvasGroup>()) s.Append(" alpha=").Append(g.alpha.ToString(CultureInfo.InvariantCulture));
            List<string> children = new List<string>();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) children.Add(child.name);
            if (children.Count > 0) s.Append(" showing=").Append(string.Join(",", children));
            return s.ToString();
        }
    }
}
