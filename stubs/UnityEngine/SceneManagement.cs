/*
 * Stand-in for the Unity engine: loading the scenes the host registered.
 */
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene is built again at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
