/*
 * Runs rewarded ads on request. RewardStart stores up to three callbacks and starts a load behind
 * a loading overlay. The ad event overrides only set flags, and Update acts on them in a later
 * frame. When a load completes while a request is pending, Update fires the start action and shows
 * the ad. A reward fires the reward action, and a close fires the close action and loads the next
 * ad. A failure, or a 15-second timer, hides the overlay. Each callback runs once and is then
 * cleared. FirstLoad preloads an ad one second after Start.
 */
using System.Collections;
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Ad;
using System;
using CF.Analytics;

public class AdReward : AdEventBase
{
    /// <summary>
    /// Assigned in Start, so the most recently started instance is the one reachable here.
    /// </summary>
    public static AdReward Instance = null;
    [SerializeField]
    private AdLauncher adLauncher; // ロード用

    /// <summary>
    /// Stays true from RewardStart until the loaded ad is shown, including after the overlay timer
    /// has run out.
    /// </summary>
    private bool showStart = false; // リクエスト完了
    // バグ予防用
    private bool adLoaded = false;
    private bool adFailed = false;
    private bool adClosed = false;
    private bool adRewarded = false;
    // ヴえんとアクション
    private System.Action adRewardAction = null; // ご褒美
    private System.Action adStartAction = null; // 開始時
    private System.Action adCloseAction = null; // 終了時

    private bool loadStarted = false;
    /// <summary>
    /// Counts down in scaled time (Time.deltaTime), so it does not advance while Time.timeScale is
    /// 0.
    /// </summary>
    private float loadEndTimer = 15.0f; // 広告処理が通常10秒で帰ってこないことはない

    bool isDebug = false;

    void Start()
    {
        Instance = this;
        StartCoroutine(FirstLoad());
    }

    private void Update()
    {
        // 広告処理が通常10秒で帰ってこないことはない
        if (adLoaded)
        {
            // A load that finishes with no request pending leaves adLoaded set. Example: FirstLoad
            // finishes, then RewardStart sets showStart, Load skips LoadAd because the status is
            // Loaded, and the next Update shows that ad.
            if (showStart)
            {
                adLoaded = false;
                showStart = false;
                Show();
                if (isDebug)
                {
                    Debug.Log("<color=yellow>ロード完了</color>");
                }
            }
        }

        if (adFailed)
        {
            adFailed = false;
            MainManager.Loading(false, 30.0f);
            if (isDebug)
            {
                Debug.Log("<color=red>ロード失敗</color>");
            }
        }

        // After a close the next ad is requested, so a later RewardStart can find one already
        // Loaded.
        if (adClosed)
        {
            adClosed = false;
            MainManager.Loading(false, 30.0f);
            adLauncher.LoadAd();
            CloseActionCheck();
            if (isDebug)
            {
                Debug.Log("<color=red>広告閉じた</color>");
            }
        }

        // This block runs after the close block, so if both flags arrive in the same frame, the
        // close action runs before the reward action.
        if (adRewarded)
        {
            adRewarded = false;
            RewardActionCheck();
            MainManager.Loading(false, 30.0f);
            if (isDebug)
            {
                Debug.Log("<color=green>終了</color>");
            }
        }

        if (loadStarted)
        {
            loadEndTimer -= Time.deltaTime;
            // Only the overlay is hidden here; showStart stays set, so an ad that loads after the
            // timeout is still shown.
            if (loadEndTimer < 0)
            {
                MainManager.Loading(false, 30.0f);
                loadStarted = false;
                if (isDebug)
                {
                    Debug.Log("<color=green>終了</color>");
                }
            }
        }
    }

    private IEnumerator FirstLoad()
    {
        // シーン開始待機
        yield return new WaitForSeconds(1.0f);

        adLauncher.LoadAd();
    }

    /// <summary>
    /// リワード開始
    /// </summary>
    /// <param name="rewardAction"></param>
    /// <param name="startAction"></param>
    /// <param name="closeAction"></param>
    public void RewardStart(System.Action rewardAction, System.Action startAction = null, System.Action closeAction = null)
    {
        // A second call before the ad shows replaces all three callbacks, and any callback passed
        // as null is left unset.
        showStart = true; // リクエスト完了

        adRewardAction = rewardAction;
        adCloseAction = closeAction;
        adStartAction = startAction;

        Load();
    }

    /// <summary>
    /// 取得
    /// </summary>
    private void Load()
    {

        loadStarted = true;
        loadEndTimer = 15.0f;
        MainManager.Loading(true, 30.0f);
        // LoadAd is skipped while an ad is loading or already loaded, so a preloaded ad is reused
        // rather than requested again.
        if (adLauncher.CurrentAdView.AdStatus != AdStatus.Loading && adLauncher.CurrentAdView.AdStatus != AdStatus.Loaded)
        {
            adLauncher.LoadAd();
        }
        if (isDebug)
        {
            Debug.Log("<color=blue>ロード開始</color>");
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    private void Show()
    {
        // The start action runs before ShowAd, while the overlay shown by Load is still up.
        StartActionCheck();
        adLauncher.ShowAd();
    }

    /// <summary>
    /// リワードの処理チェック
    /// </summary>
    private void RewardActionCheck()
    {
        // Clearing the callback after it runs means each request pays out at most once, even if
        // the event repeats.
        if (adRewardAction != null)
        {
            adRewardAction();
            adRewardAction = null;
        }
    }

    /// <summary>
    /// 開始時の処理チェック
    /// </summary>
    private void StartActionCheck()
    {
        if (adStartAction != null)
        {
            adStartAction();
            adStartAction = null;
        }
    }

    /// <summary>
    /// 終了時の処理チェック
    /// </summary>
    private void CloseActionCheck()
    {
        if (adCloseAction != null)
        {
            adCloseAction();
            adCloseAction = null;
        }
    }

    // ロード完了
    public override void OnAdLoaded(params object[] args)
    {
        // バグ予防用
        adLoaded = true;
    }

    // 失敗
    public override void OnAdFailedToLoad(params object[] args)
    {
        // バグ予防用
        adFailed = true;
    }

    // Opening
    public override void OnAdOpening(params object[] args)
    {
        
    }

    // 処理が戻ってきた
    public override void OnAdClosed(params object[] args)
    {
        // バグ予防用
        adClosed = true;
    }

    // ここまで来たかどうか
    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    // アクション
    public override void OnAdRewarded(params object[] args)
    {
        // バグ予防用
        adRewarded = true;
    }
}
