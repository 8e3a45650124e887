/// <summary>
/// Members are numbered from 0 in order. Inserting or reordering one shifts the number of every
/// later member.
/// </summary>
public enum SceneName
{
    Main,               //リザルト画面
    Title,              //タイトル画面
    Game,               //ゲーム画面
    FreeBattle,         //フリー対戦画面
    RacketSelect,       //ラケットセレクト画面
    Shop,               //ショップ画面
    Setting,            //設定画面
    Achievement,        //実績一覧画面
    BattleBoard,        //フリー対戦くん
}

/// <summary>
/// ラケットスキル
/// </summary>
public enum RacketSkill
{
    /// <summary>
    /// None is 0, so it is also the default value of a RacketSkill field.
    /// </summary>
    None,           //スキルなし
    PowerUp,        //スマッシュUP
    SpeedUp,        //移動力up
    StaminaUp,      //スタミナup
    ControlUp,      //操作性up
    NetNon,         //ネット無効化
    StaminaLow,     //スタミナ20%off
    StaminaMin,     //スタミナ50%off
    StaminaRecovery,//10秒回復
}

/// <summary>
/// 品質設定
/// </summary>
public enum Quality
{
    /// <summary>
    /// High is 0 and therefore the default Quality.
    /// </summary>
    High,           //HIGH
    Normal,         //Normal
    Low,            //Low
}

/// <summary>
/// 実績の種類
/// </summary>
public enum AchieveType
{
    RallyCountMax,
    PlayTime,
    ShuttleHit,
    MedalCount,
    CoinGet,
    BattleCount,
    LoginCount,
}

/// <summary>
/// 報酬タイプの定義
/// </summary>
public enum RewardType
{
    Diamond,
    Coin,
    Racket,
}

/// <summary>
/// ダイアモンドの獲得方法
/// </summary> 
public enum DiamondGetType
{
    Purchase,
    LoginBonus,
    ReLoginBonus,
    Tutorial,
    DailySale,
    Achieve,
    DiamondRing,
    BonusStage,
}

/// <summary>
/// デイリーボーナスを定義
/// </summary>
public enum DailyItemType
{
    Diamond,
    Coin,
    Racket,
}
