/*
 * Works like a keyed label but with a numeric key, whose decimal form is the lookup key, so 12
 * looks up "12". After setting the text, it passes the Text to FontManager's ChinieseSet when an
 * instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
[ExecuteInEditMode]
public class LocalizationUGUICustom : MonoBehaviour
{
    public Text text;

    public int key;

    void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        Localization.SetLocalizationText(key.ToString(), ref text);

        if (FontManager.Instance != null)
        {
            FontManager.Instance.ChinieseSet(ref text);
        }


    }
}
