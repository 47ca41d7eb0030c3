// Stand-in for the engine (Unity): SceneManager, loading the scenes the host registered.
using EngineHost;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A loaded scene, as sceneLoaded hands it on.
    /// </summary>
    public struct Scene
    {
    }

    /// <summary>
    /// How a scene was loaded: the host loads each one in place of the last.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>
    /// Loads a scene at the end of the current frame: every object not kept by DontDestroyOnLoad goes, then
    /// the scene the host registered under that name is built.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Raised once a loaded scene's objects have woken, before any of their Start.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Host.QueueScene(sceneName);
        }

        internal static void RaiseSceneLoaded()
        {
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
