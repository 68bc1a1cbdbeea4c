// Plain stand-in for the Unity engine (UnityEngine.SceneManagement) so the game's scripts can run without it.
// Scenes are the ones the start program registers with Engine.RegisterScene, built in code when loaded.

namespace UnityEngine
{
    // A loaded (or loading) scene.
    internal sealed class SceneData
    {
        public readonly string name;
        public bool isLoaded;

        public SceneData(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(World.activeScene);

        // A loaded scene of that name; an invalid scene (not loaded) if none.
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in World.scenes)
            {
                if (s.name == name)
                    return new Scene(s);
            }
            return new Scene(null);
        }

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => World.QueueLoad(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            World.QueueLoad(sceneBuildIndex.ToString(), LoadSceneMode.Single);
    }
}
