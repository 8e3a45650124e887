using UnityEngine;

// MasterDataを格納するだけの空クラス

public class CpuMst {
    /// <summary>
    /// cpuのID
    /// </summary>
    public int id;

    /// <summary>
    /// cpuの強さ
    /// </summary>
    public int level;

    /// <summary>
    /// cpuのラケットid
    /// </summary>
    public int racketId;

    /// <summary>
    /// cpuのスキルLV
    /// </summary>
    public int skillLevel;

    /// <summary>
    /// cpuのパワー補正値
    /// </summary>
    public float power;

    /// <summary>
    /// cpuのスピード補正値
    /// </summary>
    public float speed;

    /// <summary>
    /// cpuのスタミナ補正値
    /// </summary>
    public float stamina;

    /// <summary>
    /// cpuのコントロール補正値
    /// </summary>
    public float control;

    /// <summary>
    /// cpuのムーブスピード補正値
    /// </summary>
    public float moveSpeed;

    /// <summary>
    /// cpu名
    /// </summary>
    public string nameJp;
    /// <summary>
    /// English counterpart of nameJp.
    /// </summary>
    public string nameEn;

    /// <summary>
    /// Defaults to 100 when left out, so it reads as a percentage.
    /// </summary>
    public float notMissPercent;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="id">CPUのID</param>
    /// <param name="level">CPUの強さ</param>
    /// <param name="racketId">ラケットのID</param>
    /// <param name="skillLevel">スキルLV</param>
    /// <param name="power">Power補正値</param>
    /// <param name="speed">Speed補正値</param>
    /// <param name="stamina">Stamina補正値</param>
    /// <param name="control">control補正値</param>
    /// <param name="moveSpeed">MoveSpeed補正値</param>
    /// <param name="nameJp">CPU名</param>
    /// <param name="nameEn">CPU名英語</param>
    public CpuMst(int id ,int level ,int racketId ,int skillLevel ,float power ,float speed ,float stamina ,float control ,float moveSpeed ,string nameJp ,string nameEn ,float notMissPercent = 100f)
    {
        this.id = id;
        this.level = level;
        this.racketId = racketId;
        this.skillLevel = skillLevel;
        this.power = power;
        this.speed = speed;
        this.stamina = stamina;
        this.control = control;
        this.moveSpeed = moveSpeed;
        this.nameJp= nameJp;
        this.nameEn = nameEn;

        this.notMissPercent = notMissPercent;
    }

}
