// Stand-in for UnityEngine.SceneManagement: scenes are the builders the host adds (see StandIn).
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also offers Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name => StandIn.SceneName(buildIndex);
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = StandIn.ActiveScene };
        public static void LoadScene(int sceneBuildIndex) => StandIn.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => StandIn.LoadScene(StandIn.SceneIndex(sceneName));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) =>
            StandIn.LoadSceneAsync(StandIn.SceneIndex(sceneName));
    }
}
