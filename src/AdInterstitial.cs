using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using JALNEDOR;
using JALNEDOR.Ad;
using System;
using CF.Analytics;

public class AdInterstitial : AdEventBase
{
    public static AdInterstitial Instance = null;
    [SerializeField]
    private AdLauncher adLauncher; // ロード用
    private bool adReady = false;   // 完了
    // バグ予防用
    private bool adLoaded = false;
    private bool adFailed = false;
    private bool adClosed = false;
    // 戻る処理
    private System.Action adClosedAction = null; // AdClosed後に処理

    private bool loadStarted = false;
    /// <summary>
    /// Reset to 10 seconds on every show. After that the loading overlay is hidden even if the ad
    /// never reports closing.
    /// </summary>
    private float loadEndTimer = 10.0f; // 広告処理が通常10秒で帰ってこないことはない

    void Start()
    {
        Instance = this;

        Load();
    }

    /// <summary>
    /// Callbacks only set flags, and the work runs here, so the close action and the overlay change
    /// happen in Unity's frame loop, not inside the ad callback.
    /// </summary>
    private void Update()
    {
        // 広告処理が通常10秒で帰ってこないことはない
        if (adLoaded)
        {
            adLoaded = false;
        }
       
        if (adFailed)
        {
            adFailed = false;
        }

        if (adClosed)
        {
            adClosed = false;
            // The caller's action runs before the loading overlay is hidden, and the next ad is
            // loaded.
            EndActionCheck();
            MainManager.Loading(false, 30.0f);
            Load();
        }

        if (loadStarted)
        {
            // Unscaled time keeps the timeout counting even when Time.timeScale is 0.
            loadEndTimer -= Time.unscaledDeltaTime;
            if (loadEndTimer < 0)
            {                
                MainManager.Loading(false, 30.0f);
                loadStarted = false;
                Debug.Log("<color=green>終了</color>");
            }
        }
    }

    /// <summary>
    /// ロード
    /// </summary>
    public void Load()
    {
        adLauncher.LoadAd();
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show()
    {
        Show(null);
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show(Action closedAction = null)
    {
        // WaitForSeconds in ShowRoutine uses scaled time and would never finish with timeScale at
        // 0.
        Time.timeScale = 1.0f;

        // The action is stored before branching, so it runs on every path: skipped, not ready, or
        // after the ad closes.
        adClosedAction = closedAction;      
        if (adReady)
        {
            // The counter grows only while an ad is ready. With AdInterstitialPlayCount 3, calls 1
            // and 2 skip and the third call shows the ad.
            SaveData.InterstitialCount++;

            // 条件より多ければスキップ
            if (ServerSave.AdInterstitialPlayCount > SaveData.InterstitialCount)
            {
                // 処理が完了
                EndActionCheck();
                return;
            }
            // Cleared before the coroutine starts, so a second Show cannot start another show for
            // the same loaded ad.
            adReady = false;
            StartCoroutine(ShowRoutine());
        }
        else
        {
            // 処理が完了
            EndActionCheck();
            // No ad is ready, as when a load failed: one is asked for, for the next show.
            Load();
        }
    }

    /// <summary>
    /// 表示のルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowRoutine()
    {
        loadStarted = true;
        loadEndTimer = 10.0f;
        MainManager.Loading(true, 30.0f);
        yield return new WaitForSeconds(1.0f);

        adLauncher.ShowAd();
    }

    /// <summary>
    /// 終了時の処理チェック
    /// </summary>
    private void EndActionCheck()
    {
        // 指定の処理があれば実行
        if (adClosedAction != null)
        {
            adClosedAction();
            // Cleared after the call, so each stored action runs at most once.
            adClosedAction = null;
        }
    }

    // ロード完了
    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;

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
        adClosed = true;
    }

    // ここまで来たかどうか
    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    // アクション
    public override void OnAdRewarded(params object[] args)
    {
    }
}
