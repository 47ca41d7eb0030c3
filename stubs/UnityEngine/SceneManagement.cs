// Stand-in for the engine (Unity): SceneManager, loading the scenes the host registered.
using EngineHost;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads a scene at the end of the current frame: every object not kept by DontDestroyOnLoad goes, then
    /// the scene the host registered under that name is built.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.QueueScene(sceneName);
        }
    }
}
