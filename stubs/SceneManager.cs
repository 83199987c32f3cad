// Stand-in for the Unity engine's scene loading: the host registers how each scene is built, and
// Engine.Frame loads the asked one at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string activeScene;
        internal static string pending;

        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName)) pending = sceneName;
            else Console.Error.WriteLine($"Scene '{sceneName}' is not registered, nothing loaded");
        }
    }
}
