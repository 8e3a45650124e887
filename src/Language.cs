/*
 * Picks the game language from the saved key, or from the device's system language when the key is
 * -1, then initializes Localization with the enum's name.
 */
using UnityEngine;

public class Language : MonoBehaviour
{
    /// <summary>
    /// 日本語と英語の２つで設定を行う
    /// </summary>
    public enum LANGUAGE
    {
        Japanese,           // 日本語
        English             // 英語         
    }

    /// <summary>現在の言語</summary>
    public static LANGUAGE NowLanguage = LANGUAGE.Japanese;

    public static void SetLanguage()
    {
        if(SaveData.LanguageKey == -1)
        {
            // システム言語から値を取得
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                NowLanguage = Language.LANGUAGE.Japanese;
            }
            else
            {
                NowLanguage = Language.LANGUAGE.English;
            }
        }
        else
        {
            // Saved keys are cast straight to the enum, so 0 is Japanese and 1 is English.
            NowLanguage = (LANGUAGE)SaveData.LanguageKey;
        }

        Localization.Initialize(NowLanguage.ToString());

        Debug.Log("言語設定完了");
    }
}
