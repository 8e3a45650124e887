/*
 * Static settings store backed by PlayerPrefs: each property reads or writes one key and returns a
 * default when the key is absent, covering a link button's titles and URL, an interstitial play
 * counter, result-boost limits, and diamond ring chances and amounts. Three Is...Use properties
 * turn a stored percentage into a random yes or no on each read. Setters call SetInt or SetString
 * without PlayerPrefs.Save, so flushing to disk is left to Unity or other code. The rate-dialog
 * counters and thresholds are plain static fields and are not persisted.
 */
using UnityEngine;

public class ServerSave : MonoBehaviour
{
    // プリファレンスファイルに格納するデータのキー
    public static int RateDialogUse = 0;                   // RateUs表示タイミング用
    /// <summary>
    /// Like RateDialogUse, a static field that starts at 0 on each launch instead of persisting.
    /// </summary>
    public static int TitleRateDialogUse = 0;              // Title-RateUs表示タイミング用
    /// <summary>
    /// PlayerPrefs key names; renaming a string orphans values already saved under the old key.
    /// </summary>
    private const string ServerUrlButtonUse2Save = "ServerUrlButtonUse2Save";
    private const string ServerButtonTitleString2Save = "ServerButtonTitleString2Save";
    private const string ServerButtonTitleStringEN2Save = "ServerButtonTitleStringEN2Save";
    private const string ServerButtonUrlString2Save = "ServerButtonUrlString2Save";
    private const string AdInterstitialPlayCountSave = "AdInterstitialPlayCountSave";
    private const string ResultBoostParcentRewardSave = "ResultBoostParcentRewardSave";
    private const string ResultBoostTodayLimitSave = "ResultBoostTodayLimitSave";
    private const string ResultBoostTodayCountSave = "ResultBoostTodayCountSave";
    private const string DiamondRingParcentPointSave = "DiamondRingParcentPointSave";
    private const string DiamondRingParcentRewardSave = "DiamondRingParcentRewardSave";
    private const string DiamondRingMinGetDiamontSave = "DiamondRingMinGetDiamontSave";
    private const string DiamondRingMaxGetDiamontSave = "DiamondRingMaxGetDiamontSave";
    private const string DiamondRingVideoInsCountSave = "DiamondRingVideoInsCountSave";

    /// <summary>
    /// Thresholds for the two counters above; static fields, not stored in PlayerPrefs.
    /// </summary>
    public static int RateDialogShowCount = 3;       // RateUsダイアログを表示するタイミング
    public static int TitleRateDialogShowCount = 3;  // Title-RateUsダイアログを表示するタイミング

    // 下のボタンの有無
    public static int ServerUrlButtonUse2
    {
        get
        {
            // Returns 0 when the key has never been set.
            return PlayerPrefs.GetInt(ServerUrlButtonUse2Save, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ServerUrlButtonUse2Save, value);
        }
    }
    public static string ServerButtonTitleString2
    {
        get
        {
            // Empty string when no title has been saved.
            return PlayerPrefs.GetString(ServerButtonTitleString2Save, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonTitleString2Save, value);
        }
    }
    public static string ServerButtonTitleStringEN2
    {
        get
        {
            return PlayerPrefs.GetString(ServerButtonTitleStringEN2Save, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonTitleStringEN2Save, value);
        }
    }
    public static string ServerButtonUrlString2
    {
        get
        {
            return PlayerPrefs.GetString(ServerButtonUrlString2Save, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonUrlString2Save, value);
        }
    }
    public static int AdInterstitialPlayCount
    {
        get
        {
            return PlayerPrefs.GetInt(AdInterstitialPlayCountSave, 0);
        }
        set
        {
            PlayerPrefs.SetInt(AdInterstitialPlayCountSave, value);
        }
    }

    public static int ResultBoostParcentReward
    {
        get
        {
            return PlayerPrefs.GetInt(ResultBoostParcentRewardSave, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ResultBoostParcentRewardSave, value);
        }
    }

    /// <summary>
    /// Rolls afresh on every read, so two reads can disagree. Random.Range(0, 100) gives 0 to 99;
    /// with ResultBoostParcentReward 30, rolls 0 to 29 return true, a 30 percent chance; 0 or less
    /// never returns true, 100 or more always does.
    /// </summary>
    public static bool IsResultBoostParcentRewardUse
    {
        get
        {
            int random = Random.Range(0, 100);
            if (ResultBoostParcentReward > random)
                return true;

            return false;
        }
    }

    public static int ResultBoostTodayLimit
    {
        get
        {
            // Defaults to 10 when no limit has been saved.
            return PlayerPrefs.GetInt(ResultBoostTodayLimitSave, 10);
        }
        set
        {
            PlayerPrefs.SetInt(ResultBoostTodayLimitSave, value);
        }
    }

    /// <summary>
    /// Nothing in this class resets this count or compares it with ResultBoostTodayLimit.
    /// </summary>
    public static int ResultBoostTodayCount
    {
        get
        {
            return PlayerPrefs.GetInt(ResultBoostTodayCountSave, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ResultBoostTodayCountSave, value);
        }
    }

    public static int DiamondRingParcentPoint
    {
        get
        {
            return PlayerPrefs.GetInt(DiamondRingParcentPointSave, 0);
        }
        set
        {
            PlayerPrefs.SetInt(DiamondRingParcentPointSave, value);
        }
    }

    /// <summary>
    /// Same roll against DiamondRingParcentPoint; for example, 75 returns true on rolls 0 to 74.
    /// </summary>
    public static bool IsDiamondRingParcentPointUse
    {
        get
        {
            int random = Random.Range(0, 100);
            if (DiamondRingParcentPoint > random)
                return true;

            return false;
        }
    }

    public static int DiamondRingParcentReward
    {
        get
        {
            return PlayerPrefs.GetInt(DiamondRingParcentRewardSave, 0);
        }
        set
        {
            PlayerPrefs.SetInt(DiamondRingParcentRewardSave, value);
        }
    }

    /// <summary>
    /// Same roll against DiamondRingParcentReward, fresh on each read.
    /// </summary>
    public static bool IsDiamondRingParcentRewardUse
    {
        get
        {
            int random = Random.Range(0, 100);
            if (DiamondRingParcentReward > random)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Defaults to 5, the max to 10; nothing here checks that min stays at or below max.
    /// </summary>
    public static int DiamondRingMinGetDiamont
    {
        get
        {
            return PlayerPrefs.GetInt(DiamondRingMinGetDiamontSave, 5);
        }
        set
        {
            PlayerPrefs.SetInt(DiamondRingMinGetDiamontSave, value);
        }
    }

    public static int DiamondRingMaxGetDiamont
    {
        get
        {
            return PlayerPrefs.GetInt(DiamondRingMaxGetDiamontSave, 10);
        }
        set
        {
            PlayerPrefs.SetInt(DiamondRingMaxGetDiamontSave, value);
        }
    }

    public static int DiamondRingVideoInsCount
    {
        get
        {
            // Defaults to 5 when unset.
            return PlayerPrefs.GetInt(DiamondRingVideoInsCountSave, 5);
        }
        set
        {
            PlayerPrefs.SetInt(DiamondRingVideoInsCountSave, value);
        }
    }
}
