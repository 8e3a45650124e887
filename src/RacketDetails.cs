/*
 * Fills a details panel for one racket. It lets the base class work out the level, skill level and
 * level-scaled stats, then shows the panel with the name, skill text, icon and stat numbers in the
 * current language. The panel stays open until Close hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacketDetails : RacketSetBase
{
    [SerializeField] Text racketNameText;               //ラケット名テキスト
    [SerializeField] Text skillLevelText;               //スキルレベル表示
    [SerializeField] Text skillGuideText;               //スキル説明表示
    [SerializeField] Text powerStatusText;              //パワーステータスの数値表示
    [SerializeField] Text speedStatusText;              //スピードステータスの数値表示
    [SerializeField] Text staminaStatusText;            //スタミナステータスの数値表示
    [SerializeField] Text controlStatusText;            //テクニックステータスの数値表示

    public override void RacketDataSet(RacketMst racketMst)
    {
        // Must run first, because it stores the record and fills skillLevel and the four stats
        // that are read below.
        base.RacketDataSet(racketMst);

        //表示する
        this.gameObject.SetActive(true);

        string racketName = racketMst.nameJp;
        // Throws if the racket's skillId has no entry in SkillMsts, because the lookup then
        // returns -1.
        SkillMst skillMst = MstData.SkillMsts[MstData.SkillMstNumberFromId(racketMst.skillId)];
        string skillGuide = skillMst.skillGuideJp;

        // Japanese is the default; only English switches the name and guide texts.
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            racketName = racketMst.nameEn;
            skillGuide = skillMst.skillGuideEn;
        }

        //名前のセット
        racketNameText.text = racketName;

        //スキルレベルのセット
        skillLevelText.text = skillLevel + "/10";

        //スキル説明のセット
        skillGuideText.text = skillGuide;

        //画像のセット
        racketIcon.sprite = ModelInfomation.Instance.GetRacketSprite(racketMst.id);
        // Keeps the sprite's proportions inside the icon's rectangle instead of stretching it.
        racketIcon.preserveAspect = true;

        //ステータス数値のセット
        GaugeAction.StatusText(power,speed,stamina,control,powerStatusText,speedStatusText,staminaStatusText,controlStatusText);
    }

    public override void DataUpdate()
    {
        base.DataUpdate();
    }

    //詳細を閉じるボタンが押されたら呼ばれる
    public void Close()
    {
        //自らを非表示にする
        this.gameObject.SetActive(false);
    }
}
