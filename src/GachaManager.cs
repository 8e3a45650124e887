/*
 * Runs the paid draw flow for the shop. GachaConfirmOpen stores the chosen master, the node index
 * and the single-or-eleven mode. GachaStart reads that stored selection to check and charge
 * diamonds, draw racket ids through the GachaAction, update racket levels and counters in
 * SaveData, and log the result. GachaResultCheck then hands the ids to the matching play
 * animation, and GachaOneMorePlay reopens the confirmation with the same selection. GachaHelpCheck
 * separately fills a reusable list of rows that show an equal percentage share for each listed
 * racket. ShopManager is told when a draw ends and is asked to mark any missing diamonds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaManager : MonoBehaviour {

    [SerializeField]
    ShopManager shopManager;
    [SerializeField]
    GachaAction gacha;
    [SerializeField]
    GachaNode[] gachaNodes;

    [SerializeField]
    GameObject uiParent;

    [SerializeField]
    ScrollRect scrollRect;


    // 確認ダイアログ
    [SerializeField]
    DialogOpenClose gachaConfirmDialog;
    [SerializeField]
    Text confirmTurnCountText;
    [SerializeField]
    Text confirmGachaNameText;
    [SerializeField]
    Text confirmUseDiamondText;

    [SerializeField]
    DialogOpenClose notEnoughDialog;
    [SerializeField]
    Text notEnoughText;

    [SerializeField]
    GameObject gachaPlayDialog;
    [SerializeField]
    GachaPlayAnimation gachaPlayAnimation;
    [SerializeField]
    ElevenGachaPlayAnimation elevenGachaPlayAnimation;


    [SerializeField]
    Image getRacketIcon;

    [SerializeField]
    DialogOpenClose gachaHelpDialog;
    [SerializeField]
    GachaPercentNode percentNodeOriginal;
    List<GachaPercentNode> percentNodes = new List<GachaPercentNode>();
    [SerializeField]
    ScrollRect percentScrollRect;

    /// <summary>
    /// GachaStart, GachaResultCheck and GachaOneMorePlay all read this selection, so
    /// GachaConfirmOpen must run first; otherwise GachaStart reads useDiamond from a null master.
    /// </summary>
    GachaMst selectGachaMst;
    int selectNodeNum;

    bool elevenOpen;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // Each node receives its array index, and GachaResultCheck later looks up gachaNodes with
        // selectNodeNum.
        for (int i = 0; i < gachaNodes.Length; i++)
            gachaNodes[i].Initialize(i);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void GachaManagerUpdate() {

    }

    /// <summary>
    /// ガチャ確認ダイアログを開く処理
    /// </summary>
    /// <param name="gachaMst">使用したいガチャ</param>
    /// <param name="elevenOpen">ボタンの方で分岐して引数で値引き渡す必要あり</param>
    public void GachaConfirmOpen(GachaMst gachaMst, int nodeNum, bool elevenOpen) {
        selectGachaMst = gachaMst;
        selectNodeNum = nodeNum;

        this.elevenOpen = elevenOpen;

        // The Japanese name is the default, and only English switches to gachaNameEn.
        string str = gachaMst.gachaNameJp;

        // 英語表記
        if (Language.NowLanguage == Language.LANGUAGE.English) 
            str = gachaMst.gachaNameEn;

        confirmGachaNameText.text = str;

        // 11回ガチャガチャ
        if (elevenOpen) {
            // The eleven-draw mode charges ten times the single price for eleven draws, so a
            // master costing 30 shows 300.
            confirmUseDiamondText.text = (gachaMst.useDiamond * 10).ToString();

            confirmTurnCountText.text = Localization.GetText("100") /*"10回ガチャ？"*/;
        }
        // 1回ガチャガチャ
        else {
            confirmUseDiamondText.text = gachaMst.useDiamond.ToString();

            confirmTurnCountText.text = Localization.GetText("37") /*"ガチャを回しますか？"*/;
        }

        gachaConfirmDialog.Open();
    }

    /// <summary>
    /// ガチャを引くメソッド(イベントにして押すと引けるようにしておく)
    /// </summary>
    public void GachaStart() {
        // The dialog is closed up front, so it is also closed when the diamond check fails.
        GachaConfirmClose();

        int useDiamond = selectGachaMst.useDiamond;

        // 11回なら10倍
        if (elevenOpen) 
            useDiamond *= 10;

        // ダイアを持っているかどうかのチェック
        if (SaveData.Diamond < useDiamond) {
            notEnoughDialog.Open();

            string str = "ダイアモンド";

            // 英語表記
            if (Language.NowLanguage == Language.LANGUAGE.English)
                str = "Diamond";

            notEnoughText.text = string.Format(Localization.GetText("52") /*"{0}が足りません。"*/, str);

            shopManager.DiamondShopMarking(useDiamond, true);
            return;
        }

        SoundManager.PlayMe(SoundName.Se.ME_Gacha, 0.2f);

        // マスタIDを入れていくリスト
        List<int> getRacketIds = new List<int>();

        // The current list is passed to each draw, and a returned id of 0 is treated as a failed
        // draw.
        getRacketIds.Add(gacha.GachaStart(selectGachaMst, getRacketIds));

        // A zero id ends the method before any diamonds or levels change, and a zero during the
        // ten extra draws does the same.
        if (getRacketIds[0] == 0) {
            Debug.Log(getRacketIds[0]);

            Debug.LogError("ガチャ失敗");
            return;
        }

        // 11回ガチャガチャ
        if (elevenOpen) {
            for (int i = 0; i < 10; i++) {
                int mstNum = gacha.GachaStart(selectGachaMst, getRacketIds);

                if (mstNum == 0) {
                    Debug.LogError("ガチャ失敗");
                    return;
                }

                getRacketIds.Add(mstNum);
            }
        }

        // A racket with no level yet gets level 1 and skill level 1; otherwise its skill level
        // rises by one. Because each entry reads the value saved by the previous one, a new racket
        // drawn twice in one eleven-draw ends at skill level 2.
        for(int i = 0; i < getRacketIds.Count; i++) {
            // 1回目のガチャなのでレベルを1に
            if (SaveData.GetRacketLevel(getRacketIds[i]) <= 0) {
                SaveData.SetRacketLevel(getRacketIds[i], 1);
                SaveData.SetRacketSkillLevel(getRacketIds[i], 1);
            }
            else
                SaveData.SetRacketSkillLevel(getRacketIds[i], SaveData.GetRacketSkillLevel(getRacketIds[i]) + 1);
        }

        // Diamonds are charged only after every draw has succeeded, and the counters add the
        // number of rackets drawn, which is 1 or 11.
        SaveData.Diamond -= useDiamond;
        SaveData.DailyUseDiamond += useDiamond;

        // 引いたガチャの回数を加算
        SaveData.SetGachaEachCount(selectGachaMst.id, SaveData.GetGachaEachCount(selectGachaMst.id) + getRacketIds.Count);
        SaveData.GachaAllCount += getRacketIds.Count;
        SaveData.DailyGachaCount += getRacketIds.Count;
        JALNEDOR.GameHistory.InsertDiamondUse("ガチャ", 1, useDiamond, SaveData.Diamond, 0, string.Empty, null, null);

        // Save data is persisted before the history call and the result screen.
        PlayerPrefs.Save();

        // データベースに送信
        int id = 0;
        int skillLevel = 0;
        string ids = string.Empty;

        // 1回ガチャガチャ
        if (!elevenOpen) {
            id = getRacketIds[0];
            skillLevel = SaveData.GetRacketSkillLevel(getRacketIds[0]);
        }
        // 11回ガチャガチャ
        else {
            // Builds "id_skill" pairs joined by commas, so ids 12 and 5 with skill levels 1 and 3
            // give "12_1,5_3"; in this mode id and skillLevel stay 0.
            for (int i = 0; i < getRacketIds.Count; i++) {
                ids += getRacketIds[i].ToString() + '_';
                ids += SaveData.GetRacketSkillLevel(getRacketIds[i]);

                if (i != getRacketIds.Count - 1)
                    ids += ",";
            }
        }

        JALNEDOR.GameHistory.InsertGacha(selectGachaMst.id, id, skillLevel, SaveData.GachaAllCount, useDiamond, SaveData.Diamond, 0, ids, null, null);

        // The nodes re-evaluate their remaining state after the save data has changed.
        GachaRemainingCheck();

        GachaResultCheck(getRacketIds);

        shopManager.GachaEndAction();
    }

    /// <summary>
    /// ガチャガチャの結果画面に飛ぶときに行われる一連の処理
    /// </summary>
    /// <param name="getRacketIds"></param>
    void GachaResultCheck(List<int> getRacketIds) {
        gachaPlayAnimation.gameObject.SetActive(false);
        elevenGachaPlayAnimation.gameObject.SetActive(false);

        bool gachaPlay = false;

        // 11回ガチャガチャ
        if (elevenOpen) {
            // Replay is offered only if the diamonds left cover another draw of the same size and
            // the node's flag allows it.
            if (selectGachaMst.useDiamond * 10 <= SaveData.Diamond && gachaNodes[selectNodeNum].GetElevenGachaPlay)
                gachaPlay = true;

            elevenGachaPlayAnimation.GachaPlaySet(getRacketIds, gachaPlay);
        }
        // 1回ガチャガチャ
        else {
            if (selectGachaMst.useDiamond <= SaveData.Diamond && gachaNodes[selectNodeNum].GetGachaPlay)
                gachaPlay = true;

            gachaPlayAnimation.GachaPlaySet(getRacketIds[0], gachaPlay);
        }

        gachaPlayDialog.gameObject.SetActive(true);
    }

    public void GachaRemainingCheck() {
        for (int i = 0; i < gachaNodes.Length; i++)
            gachaNodes[i].GachaRemainingCheck();
    }

    public void GachaConfirmClose() {
        gachaConfirmDialog.Close();
    }



    /// <summary>
    /// 排出確率表示する画面の処理
    /// </summary>
    /// <param name="getRacketIds"></param>
    public void GachaHelpCheck(List<int> getRacketIds) {
        // UIの教示
        RacketMst[] racketMsts = MstData.RacketMsts;

        // Each listed racket gets an equal share floored to three decimals, so 3 ids give 33.333%.
        float sharePercent = 100.0f / getRacketIds.Count;

        sharePercent = Mathf.Floor(sharePercent * 1000) / 1000;

        string str = sharePercent.ToString() + "%";

        int k = 0;
        for (int i = 0; i < getRacketIds.Count; i++) {
            // Rows are created by cloning the hidden template only when needed. The template is
            // switched on just for cloning so the clone starts active, then hidden again, and the
            // clone goes under the template's parent with unit scale and zero position.
            if (percentNodes.Count <= i) {
                percentNodeOriginal.gameObject.SetActive(true);

                GachaPercentNode obje = Instantiate(percentNodeOriginal);
                obje.transform.SetParent(percentNodeOriginal.transform.parent);
                obje.transform.localScale = Vector3.one;
                obje.transform.localPosition = Vector3.zero;

                percentNodeOriginal.gameObject.SetActive(false);

                percentNodes.Add(obje);
            }

            string racketName = string.Empty;

            // 日本語
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
                racketName = racketMsts[MstData.RacketMstNumberFromId(getRacketIds[i])].nameJp;
            // 英語
            else
                racketName = racketMsts[MstData.RacketMstNumberFromId(getRacketIds[i])].nameEn;

            percentNodes[i].PercentSet(racketName, str);
            percentNodes[i].gameObject.SetActive(true);

            // k ends as the last filled index, so rows beyond it that an earlier, longer call
            // created are hidden.
            k = i;
        }

        if (k < percentNodes.Count) {
            for (int i = k + 1; i < percentNodes.Count; i++)
                percentNodes[i].gameObject.SetActive(false);
        }

        gachaHelpDialog.Open();
        // The list scrolls back to the top each time it opens.
        percentScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// ガチャをもう一度引くボタンを押したらもう一度ガチャが引けるメソッド
    /// </summary>
    public void GachaOneMorePlay() {
        // Reopens the confirmation instead of drawing directly, so the price display and the
        // diamond check run again.
        GachaConfirmOpen(selectGachaMst, selectNodeNum, elevenOpen);
    }


}
