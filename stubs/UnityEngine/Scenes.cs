// Stand-in for UnityEngine.SceneManagement: a scene is a builder the host registers with Player;
// loading destroys what is not kept and builds the next scene at the end of the frame.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Player.QueueScene(sceneName); }
        /// <summary>Progress climbs to 0.9; the scene opens once allowSceneActivation is set.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Player.QueueSceneAsync(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Player.activeScene }; }
    }
}
