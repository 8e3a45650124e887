/*
 * Shared base for racket UI entries. Given a racket record, it finds the record's index, reads the
 * racket's level and skill level from the save data, and uses them to fill the level text, a row
 * of stars and four stat meters. Subclasses override RacketDataSet and DataUpdate and call the
 * base versions first, because this class fills the fields they display. DataUpdate can be called
 * again after the save data changes, but only after RacketDataSet has stored a record, since it
 * reads racketMst.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacketSetBase : MonoBehaviour
{
    [SerializeField] protected Text levelText;                                //レベルを表示する部分
    [SerializeField] protected Text starText;                                 //星を表示する部分
    [SerializeField] protected Image racketIcon;                              //ラケットのアイコン
    [SerializeField] protected Image powerMeter;                              //パワーの表示メーター
    [SerializeField] protected Image speedMeter;                              //スピードの表示メーター
    [SerializeField] protected Image staminaMeter;                            //スタミナの表示メーター
    [SerializeField] protected Image controlMeter;                            //テクニックの表示メーター

    protected float power;                                                    //パワーの数値を入れるためのもの
    protected float speed;                                                    //スピードの数値を入れるためのもの
    protected float stamina;                                                  //スタミナの数値を入れるためのもの
    protected float control;                                                  //テクニックの数値を入れるためのもの
    protected int level;                                                      //ラケットのレベル
    /// <summary>
    /// The level used for display, floored at 1, so a racket the player does not own (level 0)
    /// shows Lv.1 while level itself stays 0.
    /// </summary>
    protected int statusCheckLevel;                                           //ステータスを見るためのレベル情報
    protected int skillLevel;                                                 //ラケットのスキルレベル
    protected RacketMst racketMst;                                            //自分の番号のテニスラケットマスタ
    protected int racketNumber;                                               //自分の番号

    protected float maxStatus = 100f;                                         //数値が増え過ぎないように上限セット

    public RacketMst GetRacketData { get { return racketMst; } }
    public int GetRacketNumber { get { return racketNumber; } }
    public float GetMaxStatus { get { return maxStatus; } }

    ///******************************************/
    //最初にデータっをセット
    public virtual void RacketDataSet(RacketMst racketMst)
    {
        this.racketMst = racketMst;
        // -1 if the id is not in RacketMsts.
        racketNumber = MstData.RacketMstNumberFromId(racketMst.id);

        //データの更新と画像アタッチ
        DataUpdate();
    }

    //更新された時に内容も一緒に呼び出す
    public virtual void DataUpdate()
    {
        //レベルの取得
        level = SaveData.GetRacketLevel(racketMst.id);

        //ステータス参照レベルの取得
        statusCheckLevel = level;
        if (statusCheckLevel <= 0)
        {
            statusCheckLevel = 1;
        }

        //レベルの表示
        levelText.text = "Lv." + statusCheckLevel.ToString();

        //スキルレベル情報
        skillLevel = SaveData.GetRacketSkillLevel(racketMst.id);

        // Floored at 1 like the level, so the stars and the "/10" text in the details view never
        // show zero.
        if (skillLevel <= 0)
        {
            skillLevel = 1;
        }

        //スキルレベルの星を生成する
        string starText = string.Empty;
        for (int loop = 0; loop < skillLevel; loop++)
        {
            starText += "★";
        }
        // The local starText hides the field of the same name, so the field is written through
        // this. The call that follows goes to the private overload with no parameters, not to the
        // virtual one, so it does not loop back into DataUpdate.
        this.starText.text = starText;

        //表示データの計算
        RacketDataSet();
    }

    //レベルをアップさせた時の数値表示
    private void RacketDataSet()
    {
        //レベルから1を引いた数値を計算で使う
        int data = level - 1;

        //マイナスなら数値を０に
        if (data < 0)
        {
            // Levels 0 and 1 both give the base stats with no growth added.
            data = 0;
        }

        //表示する数値の設定
        power = racketMst.power + (racketMst.risePower * data);
        speed = racketMst.speed + (racketMst.riseSpeed * data);
        stamina = racketMst.stamina + (racketMst.riseStamina * data);
        control = racketMst.control + (racketMst.riseControl * data);

        // Example: the Stamina Racket at level 3 has stamina 40 + 0.6 × 2 = 41.2, drawn against a
        // maximum of 100.
        GaugeAction.GaugeFillAmount(power, maxStatus, powerMeter);
        GaugeAction.GaugeFillAmount(speed, maxStatus, speedMeter);
        GaugeAction.GaugeFillAmount(stamina, maxStatus, staminaMeter);
        GaugeAction.GaugeFillAmount(control, maxStatus, controlMeter);
    }
}
