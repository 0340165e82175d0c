// The typed commands: what the player's headset, hands and keyboard do, one line each.
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public class Commands
    {
        float m_waitUntil;

        /// <summary>True while a "wait" runs: the frames go on, the next command waits.</summary>
        public bool Waiting { get { return Time.time < m_waitUntil; } }

        public void Run(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            switch (words[0])
            {
                case "wait":
                    m_waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    break;
                case "scene":
                    Console.WriteLine("scene: " + Engine.ActiveScene);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }
}
