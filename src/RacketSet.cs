/*
 * Fills in a racket entry after the base setup by setting the racket icon. It also shows the name
 * of the racket's skill, looked up in the skill master by skillId, in Japanese when that is the
 * current language and in English otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacketSet : RacketSetBase
{
    [SerializeField]
    private Text racketName;
    public override void RacketDataSet(RacketMst racketMst)
    {
        base.RacketDataSet(racketMst);
        racketIcon.sprite = ModelInfomation.Instance.GetRacketIcon(racketMst.id);
        SkillMst skillMst = MstData.SkillMsts[MstData.SkillMstNumberFromId(racketMst.skillId)];
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            racketName.text = skillMst.nameJp;
        }
        else
        {
            racketName.text = skillMst.nameEn;
        }
    }

    public override void DataUpdate()
    {
        base.DataUpdate();
    }
}
