/*
 * Static shortcuts that start a scene load with a fade overlay. Each method instantiates a fresh
 * overlay prefab from Resources and hands it to SceneLoader as the load event. The FadeIn variants
 * go through SceneLoader.FirstScene, while the FadeInOut and FadeCanvasGroup variants go through
 * ChangeScene or ChangeSceneAsync, which ignore requests while a load is already running. The
 * overlay starts inactive, and its own event methods later switch it on and destroy it.
 */
using UnityEngine;

public class SceneChange
{
    public static void FadeIn(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeIn(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(string sceneName)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(SceneName sceneName)
    {
        // Uses the enum member's name as the scene name, so each SceneName member must match a
        // scene name in the build exactly.
        SceneLoader.ChangeScene(sceneName.ToString(), CreateSceneChangeFadeInOut());
    }

    public static void FadeInOutAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOutAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeInOut());
    }

    private static SceneChangeEffect.FadeInOut CreateSceneChangeFadeInOut()
    {
        // Loads the prefab at SceneChangeEffect/FadeInOut under a Resources folder. If it is
        // missing, Instantiate receives null and throws, which SceneChangeButton.Change catches to
        // fall back to the canvas-group fade.
        var original = Resources.Load("SceneChangeEffect/FadeInOut");
        var gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
        // Deactivated at once so the overlay is not drawn before LoadFirst or LoadStart
        // reactivates it.
        gameObject.SetActive(false);
        return gameObject.GetComponent<SceneChangeEffect.FadeInOut>();
    }

    public static void FadeCanvasGroup(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
    }

    public static void FadeCanvasGroup(string sceneName)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeCanvasGroup());
    }

    public static void FadeCanvasGroupAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
    }

    public static void FadeCanvasGroupAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeCanvasGroup());
    }

    private static SceneChangeEffect.FadeCanvasGroup CreateSceneChangeFadeCanvasGroup()
    {
        // Follows the same pattern as the FadeInOut factory with a different prefab. If this
        // prefab is missing the exception propagates, because Change only catches around the
        // FadeInOut path.
        var original = Resources.Load("SceneChangeEffect/FadeCanvasGroup");
        var gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
        gameObject.SetActive(false);
        return gameObject.GetComponent<SceneChangeEffect.FadeCanvasGroup>();
    }
}
