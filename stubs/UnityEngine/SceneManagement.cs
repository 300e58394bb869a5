// Stand-in for the Unity engine (not rebuilt here): scenes, built from the host's build list.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A loaded scene; the default one is invalid.</summary>
    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle, string name, int buildIndex)
        {
            this.handle = handle;
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool IsValid() { return handle != 0; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Player.m_buildList.Count; } }

        public static Scene GetActiveScene() { return Player.m_active; }
        public static Scene GetSceneByName(string name) { return Player.m_loaded.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return Player.m_loaded.FirstOrDefault(s => s.buildIndex == buildIndex); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!Player.m_loaded.Contains(scene)) return false;
            Player.m_active = scene;
            return true;
        }

        /// <summary>Loads one scene alone, at once: every object not kept by DontDestroyOnLoad goes.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var scene in Player.m_loaded.ToArray()) Player.Unload(scene);
            Player.Flush();
            Player.m_active = Player.Build(sceneName, -1);
        }

        /// <summary>Progress rises over a few frames, then the scene is built.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return new AsyncOperation(4, () => Player.Build(sceneName, -1)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return new AsyncOperation(4, () => Player.Build(null, sceneBuildIndex)); }

        /// <summary>Destroys the scene's objects.</summary>
        public static bool UnloadScene(string sceneName)
        {
            var scene = GetSceneByName(sceneName);
            if (!scene.IsValid()) return false;
            Player.Unload(scene);
            return true;
        }
    }
}
