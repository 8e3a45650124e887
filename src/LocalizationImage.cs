/*
 * Swaps an Image's sprite to match the current language, with imageList holding one sprite per
 * language in the order of Localization.Languages. On enable, in the editor as well, it registers
 * with Localization so that a later language change calls ChangeImage again.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
[ExecuteInEditMode]
public class LocalizationImage : MonoBehaviour
{
    public Image image;

    public int index;

    public System.Collections.Generic.List<Sprite> imageList = new System.Collections.Generic.List<Sprite>();

    void OnEnable()
    {
        // An empty list skips registration, so this component is not refreshed on language
        // changes.
        if(imageList.Count == 0)
            return;
        
        Localization.SetLocalizationImage(this);

        ChangeImage();

    }

    /// <summary>
    /// Finds the position of the current language; if the language is not in the list, the sprite
    /// stays as it is.
    /// </summary>
    public void ChangeImage()
    {
        for(int i = 0, iMax = Localization.Languages.Length; i < iMax; ++i)
        {
            if(Localization.Languages[i] == Localization.CurrentLanguage)
            {
                ChangeImage(i);
                break;
            }
        }
    }

    public void ChangeImage(int index)
    {
        // Falls back to the Image on this object when none is assigned.
        if(this != null && image == null)
        {
            image = GetComponent<Image>();
        }

        // A language past the end of imageList keeps the current sprite.
        if(image != null && index < imageList.Count)
        {
            image.sprite = imageList[index];
        }
    }
}
