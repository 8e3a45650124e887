/*
 * Drives one gacha entry in a scrolling list. Initialize looks up its master record by the
 * serialized gachaId, shows the guide text for the current language and works out which draws are
 * still available. GachaRemainingCheck rebuilds the remaining racket list from save data. It then
 * shows or hides the single and eleven draw buttons with their diamond prices, and sets the play
 * flags that the getters expose. NodeUpdate toggles the node by scroll position, and the start and
 * help actions pass this node's record, index and remaining rackets to GachaManager. Initialize
 * must run first, because the other methods read gachaMst.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

using UnityEngine.UI;

public class GachaNode : MonoBehaviour
{
    [SerializeField]
    private GachaManager gachaManager;
    [SerializeField]
    private Text gachaGuide;
    [SerializeField]
    private int gachaId = 1;
    [SerializeField]
    private Button gachaButton;
    [SerializeField]
    private Image soldOut;
    [SerializeField]
    private Text useDiamondText;
    [SerializeField]
    private Button gachaButton11;
    [SerializeField]
    private Image soldOut11;
    [SerializeField]
    private Text useDiamondText11;
    [SerializeField]
    private Button helpButton;

    /// <summary>
    /// Scroll threshold: at or above this content Y the node is hidden, and below it the node is
    /// shown.
    /// </summary>
    [SerializeField]
    private float activeCheckY = 500f;

    private GachaMst gachaMst;
    private int nodeNum;
    private bool gachaPlay;
    private bool elevenGachaPlay;
    private bool uiActive = true;
    /// <summary>
    /// Rackets in this gacha whose skill level is not 10; an empty list means the gacha is sold
    /// out.
    /// </summary>
    private List<int> getRacketIds = new List<int>();
    public GachaMst GetGachaMst
    {
        get
        {
            return gachaMst;
        }
    }
    public bool GetGachaPlay
    {
        get
        {
            return gachaPlay;
        }
    }

    public bool GetElevenGachaPlay
    {
        get
        {
            return elevenGachaPlay;
        }
    }

    public void Initialize(int nodeNum)
    {
        this.nodeNum = nodeNum;
        gachaMst = MstData.GachaMsts[MstData.GachaMstNumberFromId(gachaId)];
        string gachaNameText = gachaMst.gachaNameJp;
        string gachaGuideText = gachaMst.gachaGuideJp;
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            gachaNameText = gachaMst.gachaNameEn;
            gachaGuideText = gachaMst.gachaGuideEn;
        }
        gachaGuide.text = gachaGuideText;
        GachaRemainingCheck();
    }

    /// <summary>
    /// SetActive is called only when the position crosses to the other side of the threshold,
    /// tracked by uiActive. With the default of 500, a position of 520 hides the node and 480 shows
    /// it again.
    /// </summary>
    public void NodeUpdate(float contentPosY)
    {
        if (contentPosY >= activeCheckY && uiActive)
        {
            uiActive = false;
            gameObject.SetActive(uiActive);
        }
        else if (contentPosY < activeCheckY && !uiActive)
        {
            uiActive = true;
            gameObject.SetActive(uiActive);
        }
    }

    public void GachaStartCheck(bool elevenOpen)
    {
        gachaManager.GachaConfirmOpen(gachaMst, nodeNum, elevenOpen);
    }

    public void GachaRemainingCheck()
    {
        GachaRemainingChange();
        bool soldOutCheck = (getRacketIds.Count > 0);
        gachaButton.gameObject.SetActive(soldOutCheck);
        helpButton.gameObject.SetActive(soldOutCheck);
        soldOut.gameObject.SetActive(!soldOutCheck);
        if (soldOutCheck)
        {
            useDiamondText.text = gachaMst.useDiamond.ToString();
        }
        else
        {
            // When sold out the ten-pull is also hidden, and neither draw is playable.
            gachaButton11.gameObject.SetActive(soldOutCheck);
            soldOut11.gameObject.SetActive(!soldOutCheck);
            gachaPlay = false;
            elevenGachaPlay = false;
            return;
        }
        gachaPlay = soldOutCheck;

        // Sums how many draws the remaining rackets can still give: 10 for an unowned racket
        // (level 0), otherwise 10 minus its skill level. For example, one unowned racket plus one
        // at skill 9 gives 10 + 1 = 11, which enables the eleven draw. A single racket alone never
        // reaches 11, and a skill above 10 adds nothing.
        int checkCount = 0;
        bool allGacha = false;
        for (int i = 0; i < getRacketIds.Count; i++) {
            if(SaveData.GetRacketLevel(getRacketIds[i]) == 0)
            {
                checkCount += 10;
            }
            else
            {
                if(SaveData.GetRacketSkillLevel(getRacketIds[i]) < 10)
                {
                    checkCount += 10-SaveData.GetRacketSkillLevel(getRacketIds[i]);
                }
            }
            if(checkCount >= 11)
            {
                allGacha = true;
                break;
            }
        }

        gachaButton11.gameObject.SetActive(allGacha);
        soldOut11.gameObject.SetActive(!allGacha);
        if (allGacha)
        {
            // The eleven draw is priced at ten single draws, so a useDiamond of 30 shows 300.
            useDiamondText11.text = (gachaMst.useDiamond * 10).ToString();
        }
        elevenGachaPlay = allGacha;
    }

    public void GachaRemainingChange()
    {
        // A fresh list is assigned rather than the old one cleared, so a list already handed to
        // GachaHelpCheck is not changed by this method.
        getRacketIds = new List<int>();
        for (int i = 0; i < gachaMst.racketIds.Length; i++)
        {
            if (SaveData.GetRacketSkillLevel(gachaMst.racketIds[i]) != 10)
            {
                getRacketIds.Add(gachaMst.racketIds[i]);
            }
        }
    }

    public void GachaHelp()
    {
        gachaManager.GachaHelpCheck(getRacketIds);
    }
}
