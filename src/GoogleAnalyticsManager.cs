/*
 * Reports each newly loaded scene by its active-scene name as a screen view to
 * JALNEDOR.GoogleAnalytics, skipping the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoogleAnalyticsManager : MonoBehaviour
{
    void OnLevelWasLoaded(int level)
    {
        var sceneName = SceneManager.GetActiveScene().name;

        if (sceneName == SceneName.Main.ToString())
        {
            return;
        }

        JALNEDOR.GoogleAnalytics.LogScreen(sceneName);
    }
}
