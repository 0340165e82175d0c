// The scenes of the two programs, built as the Unity editor would have saved them: just the objects
// the scripts look up, with their names, tags, positions, colliders, components and inspector
// references. Build index 0 is the launcher, 1 the game, then the class server.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const string Launcher = "Launcher";
        public const string Game = "Game";
        public const string Server = "Server";

        public static void Register()
        {
            Engine.RegisterScene(Launcher, BuildLauncher);
            Engine.RegisterScene(Game, BuildGame);
            Engine.RegisterScene(Server, BuildServer);
        }

        static void BuildLauncher()
        {
            new GameObject("Launcher").AddComponent<ReadArguments>();
        }

        static void BuildGame()
        {
        }

        static void BuildServer()
        {
        }
    }
}
