// Stands in for the Unity engine's scene loading (not rebuilt): scenes are built by what the host
// registered for their names.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
            isLoaded = true;
        }

        public string name { get; }
        public bool isLoaded { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.activeScene;

        /// <summary>
        /// The scene replaces the current one at the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.loading = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            Host.loadingOperation = new AsyncOperation();
            return Host.loadingOperation;
        }
    }
}
