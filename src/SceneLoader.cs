/*
 * A static entry point for scene loads. With no ISceneLoadEvent it calls SceneManager directly,
 * and with one it hands the load to a single SceneLoaderThread component that runs the transition.
 * That component is created lazily on a new GameObject kept across scene loads and is shared by
 * every call. ChangeScene and ChangeSceneAsync drop the request while that component reports
 * IsActive, whereas FirstScene forwards without checking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    private static SceneLoaderThread sceneLoaderThread;
    private static SceneLoaderThread SceneLoaderThread
    {
        get
        {
            // Creates the host object on first access. Unity's overloaded null check also treats a
            // destroyed component as null, so a new one would be made in that case.
            if (sceneLoaderThread == null)
            {
                var sceneLoaderThreadGo = new GameObject("SceneLoaderThread");
                UnityEngine.Object.DontDestroyOnLoad(sceneLoaderThreadGo);
                sceneLoaderThread = sceneLoaderThreadGo.AddComponent<SceneLoaderThread>();
            }
            return sceneLoaderThread;
        }
    }

    public static bool IsActive
    {
        get
        {
            // Reading this creates the loader object if none exists yet.
            return SceneLoaderThread.IsActive;
        }
    }

    /// <summary>
    /// 初回のみ実行
    /// </summary>
    public static void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // Without an event the scene loads at once in Single mode, replacing all loaded scenes,
        // with no overlay.
        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.FirstScene(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    /// <summary>
    /// 初回のみ実行
    /// </summary>
    public static void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // Like the index overload, this does not consult IsActive before forwarding.
        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.FirstScene(sceneName, iSceneLoadEvent);
        }
    }

    public static void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // A request made while a transition is running returns without loading and without any
        // signal to the caller.
        if (SceneLoaderThread.IsActive)
        {
            return;
        }
        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.ChangeScene(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    public static void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        // Performs the same busy check as the index overload before choosing between a direct load
        // and a transition.
        if (SceneLoaderThread.IsActive)
        {
            return;
        }
        if (iSceneLoadEvent == null)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.ChangeScene(sceneName, iSceneLoadEvent);
        }
    }

    public static void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
        if (SceneLoaderThread.IsActive)
        {
            return;
        }
        if (iSceneLoadEvent == null)
        {
            // Without an event the async load is started and its operation is not kept, so the
            // scene activates by itself when loading finishes.
            SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.ChangeSceneAsync(sceneBuildIndex, iSceneLoadEvent);
        }
    }

    public static void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
        if (SceneLoaderThread.IsActive)
        {
            return;
        }
        if (iSceneLoadEvent == null)
        {
            // As in the index overload, the returned operation is discarded and nothing waits on
            // it.
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }
        else
        {
            SceneLoaderThread.ChangeSceneAsync(sceneName, iSceneLoadEvent);
        }
    }
}
