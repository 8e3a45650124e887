/*
 * Shows the result of one draw with its icon, rarity effects and status-check hook, and keeps the
 * close and draw-again buttons unclickable until ButtonOn runs.
 */
using UnityEngine;

using UnityEngine.UI;

public class GachaPlayAnimation : MonoBehaviour
{
    [SerializeField]
    private RacketStatusCheck racketStatusCheck;
    [SerializeField]
    private Image resultRacketIcon;
    [SerializeField]
    private GameObject[] rarityObjes0;
    [SerializeField]
    private GameObject[] rarityObjes1;
    [SerializeField]
    private GameObject[] rarityObjes2;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button oneMorePlayButton;

    /// <summary>
    /// Only the effect group matching rarity 0, 1 or 2 is shown and the other groups are hidden;
    /// any other rarity value hides all three.
    /// </summary>
    public void GachaPlaySet(int getRacketId, bool oneMore)
    {
        //ラケットアイコン
        resultRacketIcon.sprite = ModelInfomation.Instance.GetRacketSprite(getRacketId);
        RacketMst racketMst = MstData.RacketMsts[MstData.RacketMstNumberFromId(getRacketId)];
        int rarity = racketMst.rarity;
        //演出
        for (int i = 0; i < rarityObjes0.Length; i++)
        {
            rarityObjes0[i].gameObject.SetActive(rarity == 0);
        }
        for (int i = 0; i < rarityObjes1.Length; i++)
        {
            rarityObjes1[i].gameObject.SetActive(rarity == 1);
        }
        for (int i = 0; i < rarityObjes2.Length; i++)
        {
            rarityObjes2[i].gameObject.SetActive(rarity == 2);
        }

        //ステ情報
        racketStatusCheck.Initialize(getRacketId);

        //オブジェクト表示
        gameObject.SetActive(true);

        //押しても大丈夫ですかボタン
        oneMorePlayButton.gameObject.SetActive(oneMore);

        // Disables the Button components rather than hiding them, so both stay visible but ignore
        // taps until ButtonOn.
        closeButton.enabled = false;
        oneMorePlayButton.enabled = false;
    }

    /// <summary>
    /// Re-enables both buttons; the draw-again button is visible only if oneMore was true.
    /// </summary>
    public void ButtonOn()
    {
        closeButton.enabled = true;
        oneMorePlayButton.enabled = true;
    }
}
