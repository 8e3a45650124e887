/*
 * Shows the localized string for key in a Text, using this object's Text when none is set, and
 * registers that Text so later language changes refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour
{
    public Text text;

    public string key;

	void OnEnable ()
    {
        if(text == null)
        {
            text = GetComponent<Text>();
        }

        Localization.SetLocalizationText(key, ref text);

    }
}
