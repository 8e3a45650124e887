/*
 * A single entry in the racket selection list. It is shown only for rackets to which the save data
 * gives a level above 0. It highlights itself when its list position is selected or when its
 * racket is the one set, and it lights only the rarity effect that matches the racket's rarity.
 * Holding a press opens the level-based status view after one second. That hold is timed in
 * NodeUpdate, which is not a Unity message, so the owning manager must call it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacketSelectNode : RacketSetBase
{
    /// <summary>
    /// The node's position in the list, set through SetNodeNumber and compared with the selected
    /// position in SelectRacketFrame.
    /// </summary>
    int nodeNumber;                                  //自分が何番目か

    [SerializeField] RacketSelectManager racketSelectManager;       //ラケット選択を管理するスクリプト
    [SerializeField] Image selectFrame;                             //選択中の枠
    [SerializeField] Image setFrame;                                //セットしている枠
    [SerializeField] RacketStatusCheck racketStatusCheck;           //レベルに応じたラケットのステータスを表示するためのスクリプト
    [SerializeField] GameObject[] rarityEffectBack;                 //レア度に応じて表示する、奥側の、エフェクト
    [SerializeField] GameObject[] rarityEffectFront;                //レア度に応じて表示する、手前の、エフェクト

    bool activeOn = false;                  //レベルがあるので、指定されたテニスラケットを表示してもいいか
    bool tapDownCheck = false;              //ステータスを確認するためにタップしているのか
    float downTimeCount = 0f;               //タップ時間リミット


    public int SetNodeNumber
    {
        set { nodeNumber = value; }
    }

    //レベルの表示などを設定
    public override void RacketDataSet(RacketMst racketMst)
    {
        //通常のデータ作成
        base.RacketDataSet(racketMst);

        //レベルがあるならアクティブ状態にしてもいいよ
        if (0 < level)
        {
            activeOn = true;
        }
        else
        {
            activeOn = false;
        }
        // A racket with no level hides the whole node, and NodeUpdate and SelectRacketFrame then
        // do nothing for it.
        this.gameObject.SetActive(activeOn);

        //画像を設定
        //アイコンの取得
        racketIcon.sprite = ModelInfomation.Instance.GetRacketSprite(racketMst.id);

        //最初にレベルに応じたステータス確認
        racketStatusCheck.Initialize(racketMst.id);

        //輝きの設定
        RarityEffectSet(racketMst.rarity, rarityEffectBack);
        RarityEffectSet(racketMst.rarity, rarityEffectFront);
    }

    //レア度に応じて、セットされている番号以外のゲームオブジェクトを非表示化
    void RarityEffectSet(int rarity, GameObject[] effects)
    {
        if (effects == null){ return; }         //セットされていないならスキップ

        for (int index = 0; index < effects.Length; index++)
        {
            if (effects[index] == null) { continue; }

            // Only the effect whose index equals the rarity stays on: with rarity 2 only element 2
            // shows, and a rarity past the end of the array hides them all.
            effects[index].gameObject.SetActive(index == rarity);
        }
    }

    //変更点があったら内容を再設定
    public override void DataUpdate()
    {
        base.DataUpdate();
    }

    //レベルの確認
    public void NodeUpdate()
    {
        if (!activeOn) { return; }

        //もし触ってたらステータスを確認する
        if (tapDownCheck)
        {
            downTimeCount += Time.deltaTime;
            // After 1 second held, shows the racket's details and ends the tap even if the finger
            // has not been lifted.
            if (1f <= downTimeCount)
            {
                //一秒触っていたなら強制的に終了
                RacketStatusCheck();
                DownCheckEnd();
            }
        }
    }

    //ラケットのステータスを一時的に表示
    public void RacketStatusCheck()
    {
        racketStatusCheck.RacketStatusCheckAction();
    }

    //選択している枠セット
    public void SelectRacketFrame(int selectRacket, int setRacket)
    {
        //レベルがないなら実行しない
        if (level <= 0) { return; }

        //今選択していたら
        selectFrame.gameObject.SetActive(selectRacket == nodeNumber);

        //まだセットしていなかったら
        setFrame.gameObject.SetActive(setRacket == racketNumber);
    }

    //左ボタンが押されたら
    public void NodeSelect()
    {
        //袖に選択されたことを伝える
        racketSelectManager.SelectRacketChange(nodeNumber);
    }

    /******************************/
    /*タップ始めと終了の受け取り*/
    public void DownCheckStart()
    {
        if (tapDownCheck) { return; }

        tapDownCheck = true;
    }

    public void DownCheckEnd()
    {
        if (!tapDownCheck) { return; }

        tapDownCheck = false;
        // Clearing the time here makes the next hold count from zero, whether this hold ended on
        // release or at the one-second limit.
        downTimeCount = 0f;
    }
}
