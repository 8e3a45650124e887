/*
 * Keeps the game's persistent player state in Unity PlayerPrefs behind static properties and
 * methods, with no in-memory cache, so every getter reads the store and every setter writes it at
 * once. Each value has its own private key string. Per-item values such as racket levels, medals,
 * achievements, gacha counts and sale slots append the item id to a base key, giving one entry per
 * id. Getters supply defaults for keys never written, and those defaults make up a new player's
 * starting state. DiamondAdd and CoinAdd update a balance together with its earned tallies, and
 * AllMedalCount sums medals across the CPU table in MstData.
 */
using UnityEngine;

public class SaveData
{
    public const string MarketURL = "market://details?id=com.obveza.badminton";
    /// <summary>
    /// Unlike the other keys, this one is a public static field rather than a const. Other code can
    /// read the same entry directly, and assigning the field changes which entry LanguageKey reads
    /// and writes.
    /// </summary>
    public static string LanguageKeySave = "LanguageKeySave";
    /// <summary>
    /// GenerateId passes no default, so PlayerPrefs returns an empty string for this key until
    /// something is stored.
    /// </summary>
    private const string GenerateIdKeySave = "CF.User.GenerateId.Key";
    private const string DiamondSave = "DiamondSave";
    private const string CoinSave = "CoinSave";
    private const string ConfigBGMSave = "ConfigBGMSave";
    private const string ConfigSESave = "ConfigSESave";
    private const string ConfigQualitySave = "ConfigQualitySave";
    private const string ConfigNotificatioinSave = "ConfigNotificatioinSave";
    private const string GameFirstStartUpSave = "GameFirstStartUpSave";
    private const string TutorialEndSave = "TutorialEndSave";
    private const string TutorialStatusNumSave = "TutorialStatusNumSave";
    private const string TutorialEndHistorySendSave = "TutorialEndHistorySendSave";
    private const string InjusticeCheckSave = "InjusticeCheckSave";
    private const string SelectRacketNumberSave = "SelectRacketNumberSave";
    /// <summary>
    /// This is a base key only. GetRacketLevel and SetRacketLevel append the racket id, so racket 3
    /// is stored under RacketLevelSave3, and RacketSkillLevelSave works the same way for skill
    /// levels.
    /// </summary>
    private const string RacketLevelSave = "RacketLevelSave";
    private const string RacketSkillLevelSave = "RacketSkillLevelSave";
    private const string FreeBattleMedalSave = "FreeBattleMedalSave";
    private const string FreeLastSelectNumberSave = "FreeLastSelectNumberSave";
    private const string FreeLastSelectGameTimeSave = "FreeLastSelectGameTimeSave";
    private const string FreeBattleCountSave = "FreeBattleCountSave";
    private const string AchievementStateSave = "AchievementStateSave";
    private const string PlayTimeSave = "PlayTimeSave";
    private const string BattleAllCountSave = "BattleAllCountSave";
    private const string RallyCountMaxSave = "RallyCountMaxSave";
    private const string ShuttleHitCountSave = "ShuttleHitCountSave";
    private const string GetCoinAllCountSave = "GetCoinAllCountSave";
    private const string GachaAllCountSave = "GachaAllCountSave";
    private const string GachaEachCountSave = "GachaEachCountSave";
    private const string NewPlayDailySave = "NewPlayDailySave";
    private const string DailyFreeBattleCountSave = "DailyFreeBattleCountSave";
    private const string DailyBattleBoardCountSave = "DailyBattleBoardCountSave";
    private const string DailyRacketLevelUpCountSave = "DailyRacketLevelUpCountSave";
    private const string DailyGachaCountSave = "DailyGachaCountSave";
    private const string DailyGetDiamondSave = "DailyGetDiamondSave";
    private const string DailyUseDiamondSave = "DailyUseDiamondSave";
    private const string DailyGetCoinSave = "DailyGetCoinSave";
    private const string DailyUseCoinSave = "DailyUseCoinSave";
    private const string DailyUpdateTimeSave = "DailyUpdateTimeSave";
    /// <summary>
    /// This key is used alone by the DailySaleLineup property and also as a base for numbered
    /// slots. DailySaleLineupSave and DailySaleLineupSave0 are therefore separate entries.
    /// </summary>
    private const string DailySaleLineupSave = "DailySaleLineupSave";
    private const string InterstitialCountSave = "InterstitialCountSave";
    private const string LoginBonusGetCheckSave = "LoginBonusGetCheckSave";
    private const string ContinuousLoginSave = "ContinuousLoginSave";
    private const string TotalLoginSave = "TotalLoginSave";
    private const string FirstLoginActionSave = "FirstLoginActionSave";
    private const string ContinuousLoginSubSave = "ContinuousLoginSubSave";
    private const string InstallLimitedSaleStartTimeSave = "InstallLimitedSaleStartTimeSave";
    private const string InstallLimitedSaleBuySave = "InstallLimitedSaleBuySave";
    private const string RacketLevelUpVideoTimeSave = "RacketLevelUpVideoTimeSave";
    private const string BonusModeTimeSave = "BonusModeTimeSave";
    private const string BonusModeTimeVideoCheckSave = "BonusModeTimeVideoCheckSave";
    /// <summary>
    /// The app-rate keys are public, so other code can query or delete these entries through
    /// PlayerPrefs directly as well as through the properties below.
    /// </summary>
    public const string AppRateFlgSave = "AppRateFlgSave";
    public const string AppRateCountSave = "AppRateCountSave";
    public const string FirstAppRateFlgSave = "FirstAppRateFlgSave";
    public const string SecondAppRateFlgSave = "SecondAppRateFlgSave";
    public const string SecondAppRateCountSave = "SecondAppRateCountSave";
    public const string TitleAppRateCountSave = "TitleAppRateCountSave";

    /// <summary>
    /// Returns the literal 0 on every call and reads no stored value.
    /// </summary>
    public static int PlatformID
    {
        get
        {
            return (0);
        }
    }

    public static string GenerateId
    {
        get { return (PlayerPrefs.GetString(GenerateIdKeySave)); }
        set { PlayerPrefs.SetString(GenerateIdKeySave, value); }
    }

    public static int LanguageKey
    {
        // Returns -1 when nothing is stored, so callers can tell that no language was ever chosen,
        // provided no valid choice is itself -1.
        get { return (PlayerPrefs.GetInt(LanguageKeySave, -1)); }
        set { PlayerPrefs.SetInt(LanguageKeySave, value); }
    }

    public static int Diamond
    {
        get { return (PlayerPrefs.GetInt(DiamondSave, 0)); }
        set { PlayerPrefs.SetInt(DiamondSave, value); }
    }

    /// <summary>
    /// Adds to the balance and to the daily earned tally in two separate read-then-write steps, and
    /// leaves DailyUseDiamond alone. A negative argument therefore lowers the earned tally rather
    /// than raising the used one. Example: with Diamond at 50 and DailyGetDiamond at 5,
    /// DiamondAdd(10) leaves them at 60 and 15.
    /// </summary>
    public static void DiamondAdd(int getDiamond)
    {
        Diamond += getDiamond;
        DailyGetDiamond += getDiamond;
    }

    public static int Coin
    {
        // A player with no stored value reads 1000 coins. The first write replaces that default
        // with a real entry.
        get { return (PlayerPrefs.GetInt(CoinSave, 1000)); }
        set { PlayerPrefs.SetInt(CoinSave, value); }
    }

    /// <summary>
    /// Updates three counters: the balance, the daily earned tally and the lifetime total. Example:
    /// with Coin 1000, DailyGetCoin 0 and GetCoinAllCount 200, CoinAdd(50) leaves 1050, 50 and 250.
    /// A negative argument lowers all three, including both earned tallies.
    /// </summary>
    public static void CoinAdd(int getCoin)
    {
        Coin += getCoin;
        DailyGetCoin += getCoin;
        GetCoinAllCount += getCoin;
    }

    public static int ConfigBGM
    {
        // BGM and SE both default to 1 when unset, while ConfigQuality defaults to 0.
        get { return (PlayerPrefs.GetInt(ConfigBGMSave, 1)); }
        set { PlayerPrefs.SetInt(ConfigBGMSave, value); }
    }

    public static int ConfigSE
    {
        get { return (PlayerPrefs.GetInt(ConfigSESave, 1)); }
        set { PlayerPrefs.SetInt(ConfigSESave, value); }
    }

    public static int ConfigQuality
    {
        get { return (PlayerPrefs.GetInt(ConfigQualitySave, 0)); }
        set { PlayerPrefs.SetInt(ConfigQualitySave, value); }
    }

    public static int ConfigNotificatioin
    {
        // Defaults to 1 like the sound settings, so a missing entry reads the same as a stored 1.
        get { return (PlayerPrefs.GetInt(ConfigNotificatioinSave, 1)); }
        set { PlayerPrefs.SetInt(ConfigNotificatioinSave, value); }
    }

    public static int GameFirstStartUp
    {
        // Reads 0 on a fresh install until some code writes it.
        get { return (PlayerPrefs.GetInt(GameFirstStartUpSave, 0)); }
        set { PlayerPrefs.SetInt(GameFirstStartUpSave, value); }
    }

    /// <summary>チュートリアル終わったかどうか</summary>
    public static int TutorialEnd
    {
        get { return (PlayerPrefs.GetInt(TutorialEndSave, 0)); }
        set { PlayerPrefs.SetInt(TutorialEndSave, value); }
    }

    public static int TutorialStatusNum
    {
        get { return (PlayerPrefs.GetInt(TutorialStatusNumSave, 0)); }
        set { PlayerPrefs.SetInt(TutorialStatusNumSave, value); }
    }

    public static int TutorialEndHistorySend
    {
        get { return (PlayerPrefs.GetInt(TutorialEndHistorySendSave, 0)); }
        set { PlayerPrefs.SetInt(TutorialEndHistorySendSave, value); }
    }

    /// <summary>不正チェック満了の数字</summary>
    public static int InjusticeCheck
    {
        get { return (PlayerPrefs.GetInt(InjusticeCheckSave, 0)); }
        set { PlayerPrefs.SetInt(InjusticeCheckSave, value); }
    }

    public static int SelectRacketNumber
    {
        get { return (PlayerPrefs.GetInt(SelectRacketNumberSave, 0)); }
        set { PlayerPrefs.SetInt(SelectRacketNumberSave, value); }
    }

    public static int GetRacketLevel(int racketId)
    {
        // Returns 0 for any racket id never written, including ids that do not exist in the game
        // data.
        return (PlayerPrefs.GetInt(RacketLevelSave + racketId, 0));
    }

    public static void SetRacketLevel(int racketId, int value)
    {
        PlayerPrefs.SetInt(RacketLevelSave + racketId, value);
    }

    public static int GetRacketSkillLevel(int racketId)
    {
        return (PlayerPrefs.GetInt(RacketSkillLevelSave + racketId, 0));
    }

    public static void SetRacketSkillLevel(int racketId, int value)
    {
        PlayerPrefs.SetInt(RacketSkillLevelSave + racketId, value);
    }

    public static int GetFreeBattleMedal(int enemyId)
    {
        // Stores the medal count per enemy id. AllMedalCount reads these entries using the ids in
        // the CPU table.
        return (PlayerPrefs.GetInt(FreeBattleMedalSave + enemyId, 0));
    }

    public static void SetFreeBattleMedal(int enemyId, int value)
    {
        PlayerPrefs.SetInt(FreeBattleMedalSave + enemyId, value);
    }

    public static int FreeLastSelectNumber
    {
        get { return (PlayerPrefs.GetInt(FreeLastSelectNumberSave, 0)); }
        set { PlayerPrefs.SetInt(FreeLastSelectNumberSave, value); }
    }

    public static int FreeLastSelectGameTime
    {
        // Defaults to 1, not 0, when unset, unlike FreeLastSelectNumber.
        get { return (PlayerPrefs.GetInt(FreeLastSelectGameTimeSave, 1)); }
        set { PlayerPrefs.SetInt(FreeLastSelectGameTimeSave, value); }
    }
    
    public static int FreeBattleCount
    {
        get { return (PlayerPrefs.GetInt(FreeBattleCountSave, 0)); }
        set { PlayerPrefs.SetInt(FreeBattleCountSave, value); }
    }

    /// <summary>全メダル枚数</summary>
    public static int AllMedalCount()
    {
        // Sums the stored medals of every entry in MstData.CpuMsts, with one PlayerPrefs read per
        // entry. An empty table gives 0, and medals saved under ids absent from the table are not
        // counted. Example: ids 1 and 2 holding 3 and 0 medals give 3.
        var result = 0;
        var cpuMsts = MstData.CpuMsts;
        for (int i = 0; i < cpuMsts.Length; i++)
        {
            result += SaveData.GetFreeBattleMedal(cpuMsts[i].id);
        }
        return (result);
    }

    public static int GetAchievementState(int achievementId)
    {
        // Stores an integer state per achievement id, which reads 0 when never set. The key is the
        // base plus the id, e.g. AchievementStateSave7.
        return (PlayerPrefs.GetInt(AchievementStateSave + achievementId, 0));
    }

    public static void SetAchievementState(int achievementId, int value)
    {
        PlayerPrefs.SetInt(AchievementStateSave + achievementId, value);
    }

    public static float PlayTime
    {
        // This is the only float entry in this class. It is read and written with GetFloat and
        // SetFloat and defaults to 0.
        get { return (PlayerPrefs.GetFloat(PlayTimeSave, 0f)); }
        set { PlayerPrefs.SetFloat(PlayTimeSave, value); }
    }

    public static int BattleAllCount
    {
        get { return (PlayerPrefs.GetInt(BattleAllCountSave, 0)); }
        set { PlayerPrefs.SetInt(BattleAllCountSave, value); }
    }

    public static int RallyCountMax
    {
        // Stores whatever is assigned without comparing against the old value, so keeping a true
        // maximum depends on the caller checking first.
        get { return (PlayerPrefs.GetInt(RallyCountMaxSave, 0)); }
        set { PlayerPrefs.SetInt(RallyCountMaxSave, value); }
    }

    public static int ShuttleHitCount
    {
        get { return (PlayerPrefs.GetInt(ShuttleHitCountSave, 0)); }
        set { PlayerPrefs.SetInt(ShuttleHitCountSave, value); }
    }
    
    /// <summary>コインを獲得した総数</summary>
    public static int GetCoinAllCount
    {
        // CoinAdd raises this total alongside Coin, but writing Coin directly leaves it unchanged,
        // so spending never lowers it.
        get { return (PlayerPrefs.GetInt(GetCoinAllCountSave, 0)); }
        set { PlayerPrefs.SetInt(GetCoinAllCountSave, value); }
    }

    /// <summary>ガチャで当てた回数</summary>
    public static int GachaAllCount
    {
        get { return (PlayerPrefs.GetInt(GachaAllCountSave, 0)); }
        set { PlayerPrefs.SetInt(GachaAllCountSave, value); }
    }

    /// <summary>ガチャごとの当てた回数</summary>
    public static int GetGachaEachCount(int gachaId)
    {
        // The key is the base plus the gacha id, so gacha 5 is stored under GachaEachCountSave5.
        // GachaAllCount is a separate entry and is not updated here.
        return (PlayerPrefs.GetInt(GachaEachCountSave + gachaId, 0));
    }

    public static void SetGachaEachCount(int gachaId, int value)
    {
        PlayerPrefs.SetInt(GachaEachCountSave + gachaId, value);
    }

    /// <summary>デイリー計測のためのデータ保存</summary>
    public static string NewPlayDaily
    {
        get { return (PlayerPrefs.GetString(NewPlayDailySave, string.Empty)); }
        set { PlayerPrefs.SetString(NewPlayDailySave, value); }
    }

    /// <summary>デイリー対戦数</summary>
    public static int DailyFreeBattleCount
    {
        // The daily counters below are plain stored ints, and nothing in this class resets them.
        // DiamondAdd and CoinAdd raise DailyGetDiamond and DailyGetCoin automatically, while the
        // use counters change only through direct assignment.
        get { return (PlayerPrefs.GetInt(DailyFreeBattleCountSave, 0)); }
        set { PlayerPrefs.SetInt(DailyFreeBattleCountSave, value); }
    }

    /// <summary>デイリー対戦数</summary>
    public static int DailyBattleBoardCount
    {
        get { return (PlayerPrefs.GetInt(DailyBattleBoardCountSave, 0)); }
        set { PlayerPrefs.SetInt(DailyBattleBoardCountSave, value); }
    }

    /// <summary>デイリーラケット強化数</summary>
    public static int DailyRacketLevelUpCount
    {
        get { return (PlayerPrefs.GetInt(DailyRacketLevelUpCountSave, 0)); }
        set { PlayerPrefs.SetInt(DailyRacketLevelUpCountSave, value); }
    }

    /// <summary>デイリーガチャ数</summary>
    public static int DailyGachaCount
    {
        get { return (PlayerPrefs.GetInt(DailyGachaCountSave, 0)); }
        set { PlayerPrefs.SetInt(DailyGachaCountSave, value); }
    }

    /// <summary>デイリーダイヤ獲得数</summary>
    public static int DailyGetDiamond
    {
        get { return (PlayerPrefs.GetInt(DailyGetDiamondSave, 0)); }
        set { PlayerPrefs.SetInt(DailyGetDiamondSave, value); }
    }

    /// <summary>デイリーダイヤ使用数</summary>
    public static int DailyUseDiamond
    {
        get { return (PlayerPrefs.GetInt(DailyUseDiamondSave, 0)); }
        set { PlayerPrefs.SetInt(DailyUseDiamondSave, value); }
    }

    /// <summary>デイリーコイン獲得数</summary>
    public static int DailyGetCoin
    {
        // This tally moves together with Coin whenever CoinAdd is used.
        get { return (PlayerPrefs.GetInt(DailyGetCoinSave, 0)); }
        set { PlayerPrefs.SetInt(DailyGetCoinSave, value); }
    }

    /// <summary>デイリーコイン使用数</summary>
    public static int DailyUseCoin
    {
        get { return (PlayerPrefs.GetInt(DailyUseCoinSave, 0)); }
        set { PlayerPrefs.SetInt(DailyUseCoinSave, value); }
    }

    public static string DailyUpdateTime
    {
        // Holds a string in whatever format its writer uses, and reads empty when never set. The
        // other time-like entries in this class are stored the same way.
        get { return (PlayerPrefs.GetString(DailyUpdateTimeSave, string.Empty)); }
        set { PlayerPrefs.SetString(DailyUpdateTimeSave, value); }
    }

    /// <summary>デイリーで購入したセールのラインナップ</summary>
    public static string DailySaleLineup
    {
        get { return (PlayerPrefs.GetString(DailySaleLineupSave, string.Empty)); }
        set { PlayerPrefs.SetString(DailySaleLineupSave, value); }
    }
    
    public static string GetDailySaleLineup(int num)
    {
        // Reads a numbered slot of the sale lineup, keyed as base plus num, so slot 2 is
        // DailySaleLineupSave2. It shares no storage with the DailySaleLineup property.
        return (PlayerPrefs.GetString(DailySaleLineupSave + num, string.Empty));
    }

    public static void SetDailySaleLineup(int num, string value)
    {
        // Writing slot 0 overwrites only DailySaleLineupSave0 and leaves the unnumbered
        // DailySaleLineup entry untouched.
        PlayerPrefs.SetString(DailySaleLineupSave + num, value);
    }

    /// <summary>インタースティシャル表示数</summary>
    public static int InterstitialCount
    {
        get { return (PlayerPrefs.GetInt(InterstitialCountSave, 0)); }
        set { PlayerPrefs.SetInt(InterstitialCountSave, value); }
    }

    /// <summary>ログインボーナス取得チェック</summary>
    public static int LoginBonusGetCheck
    {
        get { return (PlayerPrefs.GetInt(LoginBonusGetCheckSave, 0)); }
        set { PlayerPrefs.SetInt(LoginBonusGetCheckSave, value); }
    }

    /// <summary>連続ログイン数</summary>
    public static int ContinuousLogin
    {
        // Called without a default, so a missing key reads as 0, the same as passing 0 explicitly.
        // The same holds for TotalLogin, FirstLoginAction, ContinuousLoginSub, AppRateFlg and
        // AppRateCount.
        get { return (PlayerPrefs.GetInt(ContinuousLoginSave)); }
        set { PlayerPrefs.SetInt(ContinuousLoginSave, value); }
    }

    /// <summary>累計ログイン数</summary>
    public static int TotalLogin
    {
        get { return (PlayerPrefs.GetInt(TotalLoginSave)); }
        set { PlayerPrefs.SetInt(TotalLoginSave, value); }
    }

    /// <summary>ログインボーナス1番ざめの挙動</summary>
    public static int FirstLoginAction
    {
        get { return (PlayerPrefs.GetInt(FirstLoginActionSave)); }
        set { PlayerPrefs.SetInt(FirstLoginActionSave, value); }
    }

    /// <summary>連続ログイン番号</summary>
    public static int ContinuousLoginSub
    {
        get { return (PlayerPrefs.GetInt(ContinuousLoginSubSave)); }
        set { PlayerPrefs.SetInt(ContinuousLoginSubSave, value); }
    }

    /// <summary>閉店セール開始時間</summary>
    public static string InstallLimitedSaleStartTime
    {
        get { return (PlayerPrefs.GetString(InstallLimitedSaleStartTimeSave, string.Empty)); }
        set { PlayerPrefs.SetString(InstallLimitedSaleStartTimeSave, value); }
    }

    /// <summary>閉店セールを購入していたら1 </summary>
    public static int InstallLimitedSaleBuy
    {
        // Reads 0 on a fresh install. Any other stored int is returned as it is.
        get { return (PlayerPrefs.GetInt(InstallLimitedSaleBuySave, 0)); }
        set { PlayerPrefs.SetInt(InstallLimitedSaleBuySave, value); }
    }

    /// <summary>ラケットレベルアップ広告配信時間</summary>
    public static string RacketLevelUpVideoTime
    {
        get { return (PlayerPrefs.GetString(RacketLevelUpVideoTimeSave, string.Empty)); }
        set { PlayerPrefs.SetString(RacketLevelUpVideoTimeSave, value); }
    }

    /// <summary>ボーナスモードの登場日付情報保存</summary>
    public static string BonusModeTime
    {
        get { return (PlayerPrefs.GetString(BonusModeTimeSave, string.Empty)); }
        set { PlayerPrefs.SetString(BonusModeTimeSave, value); }
    }

    /// <summary>ボーナスモードで動画を見たかどうかのチェック</summary>
    public static int BonusModeTimeVideoCheck
    {
        // Defaults to 0 when unset and holds whatever int the caller assigns.
        get { return (PlayerPrefs.GetInt(BonusModeTimeVideoCheckSave, 0)); }
        set { PlayerPrefs.SetInt(BonusModeTimeVideoCheckSave, value); }
    }

    /// <summary>アプリレートを終わらせるかどうか</summary>
    public static int AppRateFlg
    {
        get { return (PlayerPrefs.GetInt(AppRateFlgSave)); }
        set { PlayerPrefs.SetInt(AppRateFlgSave, value); }
    }

    /// <summary>アプリレートのカウント数</summary>
    public static int AppRateCount
    {
        get { return (PlayerPrefs.GetInt(AppRateCountSave)); }
        set { PlayerPrefs.SetInt(AppRateCountSave, value); }
    }


    public static int FirstAppRateFlg
    {
        // These last four app-rate entries pass an explicit 0 default, which gives the same result
        // as the app-rate getters above that pass none.
        get { return (PlayerPrefs.GetInt(FirstAppRateFlgSave, 0)); }
        set { PlayerPrefs.SetInt(FirstAppRateFlgSave, value); }
    }


    public static int SecondAppRateFlg
    {
        get { return (PlayerPrefs.GetInt(SecondAppRateFlgSave, 0)); }
        set { PlayerPrefs.SetInt(SecondAppRateFlgSave, value); }
    }


    public static int SecondAppRateCount
    {
        get { return (PlayerPrefs.GetInt(SecondAppRateCountSave, 0)); }
        set { PlayerPrefs.SetInt(SecondAppRateCountSave, value); }
    }


    public static int TitleAppRateCount
    {
        get { return (PlayerPrefs.GetInt(TitleAppRateCountSave, 0)); }
        set { PlayerPrefs.SetInt(TitleAppRateCountSave, value); }
    }
}
