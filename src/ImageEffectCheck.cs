/*
 * Cycles through a set of image-effect components so that at most one is enabled at a time, and
 * shows the active effect's name in a Text. checkNum selects the enabled index, with -1 meaning
 * all are off; EffectChange advances it and EffectChangeAction applies it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 関連付けた画像効果を変更する
/// デバック用　エフェクトの結果確認用に変更する
/// </summary>
public class ImageEffectCheck : MonoBehaviour
{
    /// <summary>
    /// 変更する画像効果
    /// </summary>
    [SerializeField]
    private MonoBehaviour[] effects = null;

    /// <summary>
    /// 効果の名前
    /// </summary>
    [SerializeField]
    private string[] effectsNames = null;

    /// <summary>
    /// 現在のエフェクト確認用テキスト
    /// </summary>
    [SerializeField]
    private Text nowEffectText = null;

    /// <summary>現在のエフェクトチェック値</summary>
    int checkNum = -1;
    /// <summary>エフェクトネーム</summary>
    bool nameNonSet = false;

    private void Start()
    {
        // Having fewer names than effects sets a flag that replaces every name with the fixed
        // missing-name notice.
        if(effects.Length > effectsNames.Length)
        {
            nameNonSet = true;
        }

        EffectChangeAction();
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// エフェクトの変更
    /// </summary>
    public void EffectChange()
    {
        checkNum++;

        // With three effects the sequence is -1, 0, 1, 2, then back to -1.
        if (checkNum >= effects.Length)
        {
            checkNum = -1;
        }

        EffectChangeAction();
    }

    /// <summary>
    /// 入れ替え処理を関数化
    /// </summary>
    private void EffectChangeAction()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].enabled = (i == checkNum);

            if (i == checkNum && !nameNonSet)
            {
                nowEffectText.text = effectsNames[i];
            }
        }

        if (nameNonSet)
        {
            nowEffectText.text = "名前未設定あり";
        }

        // This is checked last, so the no-effect text overrides the missing-name notice.
        if (checkNum == -1)
        {
            nowEffectText.text = "エフェクトなし";
        }
    }
}
