/*
 * Exposes two fonts, taken from serialized Text components, through a static Instance that Awake
 * assigns, so other code can read FontDefault and FontChange without holding a reference.
 * ChinieseSet only returns early on null, and ChinieseSetProp hands back its argument unchanged.
 * ChineseTextRefresh is a coroutine that swaps a Text to a placeholder for one frame and then
 * restores the original string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// *************中国語専用デバック用
/// </summary>
public class FontManager : MonoBehaviour
{
    [SerializeField]
    private Text fontDefault = null;
    [SerializeField]
    private Text fontChange = null;
    
    public static FontManager Instance = null;

    /// <summary>判定リセットのフレームカウント</summary>
    int frameCount = 0;

    List<Text> ChineseTextList = new List<Text>();

    List<string> ChineseStringList = new List<string>();

    /// <summary>
    /// 通常時
    /// </summary>
    public Font FontDefault { get { return fontDefault.font; } }
    /// <summary>
    /// 変更時用
    /// </summary>
    public Font FontChange { get { return fontChange.font; } }

    private void Awake()
    {
        // Each Awake overwrites Instance, so the FontManager that awakes last is the one that
        // Instance points to.
        Instance = this;
    }

    void Update()
    {
    }

    public void ChinieseSet(ref Text text)
    {
        if(text == null)
        {
            return;
        }
    }

    public Text ChinieseSetProp(Text text)
    {
        return text;
    }

    IEnumerator ChineseTextRefresh(Text text)
    {
        // 更新前にテキストを取得して、再代入によるレイアウト更新を行う
        yield return new WaitForEndOfFrame();

        string str = text.text;

        if (text != null)
        {
            text.text = "　";
        }

        yield return new WaitForEndOfFrame();

        if (text != null)
        {
            text.text = str;
        }
    }
}
