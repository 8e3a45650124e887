/*
 * Makes a UI Button switch to the scene chosen in the Inspector. On each enable it wires its own
 * click listener, but only when the button has no listeners set in the Inspector. Change first
 * tries the FadeInOut transition and falls back to the canvas-group fade if that throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneChangeButton : MonoBehaviour
{
    private Button button;
    [SerializeField] private SceneName sceneName = SceneName.Title;
    private SceneName oldSceneName = SceneName.Title;

    private void OnEnable()
    {
        this.ButtonSetting();
    }

    private void ButtonSetting()
    {
        if (this.button == null)
        {
            this.button = this.GetComponent<Button>();
        }
        // Skipped when Inspector listeners exist, so those keep control. RemoveAllListeners drops
        // code-added listeners, including the one from an earlier OnEnable, so repeated enabling
        // never stacks duplicate Change calls.
        if (this.button != null && this.button.onClick.GetPersistentEventCount() == 0)
        {
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(() =>
            {
                this.Change();
            });
            this.oldSceneName = this.sceneName;
        }
    }

    public void Change()
    {
        try
        {
            // Any exception here, such as one from a missing fade prefab, falls through to the
            // canvas-group transition. An exception raised there propagates to the caller.
            SceneChange.FadeInOut(this.sceneName.ToString());
        }
        catch
        {
            SceneChange.FadeCanvasGroup(this.sceneName.ToString());
        }
    }
}
