// Stand-in for UnityEngine.SceneManagement and AsyncOperation (Unity is not available here): a scene
// is the view Assets/Scenes/<name>.xml. LoadScene builds it at the end of the frame; LoadSceneAsync
// reports progress over a few frames up to 0.9, then builds it and is done.
namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string m_sceneName;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }

        // Called by the engine loop at the end of each frame.
        internal void Advance()
        {
            if (progress < 0.9f)
            {
                progress = System.Math.Min(0.9f, progress + 0.3f);
                return;
            }
            EngineLoop.s_sceneLoads.Remove(this);
            EngineLoop.LoadScene(m_sceneName);
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName).progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation { m_sceneName = sceneName };
            EngineLoop.s_sceneLoads.Add(operation);
            return operation;
        }
    }
}
