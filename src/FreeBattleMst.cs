using UnityEngine;

// MasterDataを格納するだけの空クラス

public class FreeBattleMst
{
    /// <summary>
    /// フリーバトルID
    /// </summary>
    public int id;

    /// <summary>
    /// フリーバトル１ゲームのポイント
    /// </summary>
    public int pointCount;

    /// <summary>
    /// フリーバトル総ゲーム数
    /// </summary>
    public int gameCount;

    /// <summary>
    /// フリーバトルシルバー条件
    /// </summary>
    public int silverMedal;

    /// <summary>
    /// フリーバトルゴールド条件
    /// </summary>
    public int goldMedal;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="pointCount">ポイント数</param>
    /// <param name="gameCount">ゲーム数</param>
    /// <param name="silverMedal">シルバー条件</param>
    /// <param name="goldMedal">ゴールド条件</param>
    public FreeBattleMst(int id ,int pointCount ,int gameCount ,int silverMedal ,int goldMedal)
    {
        // Silver and gold thresholds are stored as given; their order is not checked.
        this.id = id;
        this.pointCount = pointCount;
        this.gameCount = gameCount;
        this.silverMedal = silverMedal;
        this.goldMedal = goldMedal;
    }


}
