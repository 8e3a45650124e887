/*
 * Shows the end-of-match result screen: the score panel for the outcome, the coins earned, a
 * possible free-battle medal and an optional reward video that pays the same coin amount again.
 * ResultSet drives the sequence and stores getCoin, which RewardCheck later reuses. The video's
 * reward callback only sets videoShown. Update polls RewardCheck every frame; it consumes that
 * flag once and applies the reward, the logging and the dialogs in the component's own frame loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    [SerializeField]
    GameObject resultDialog;

    [SerializeField]
    ResultScore[] resultScores;

    [SerializeField]
    ScoreManager scoreManager;

    [SerializeField]
    Button nextLevelButton;

    [SerializeField]
    MedalDialog medalDialog;

    [SerializeField]
    GameObject tapFilter;

    [SerializeField]
    Text oldHaveCoin;

    [SerializeField]
    Text newHaveCoin;

    /// <summary>
    /// Coins earned in this match, set by GetCoin. The video reward adds this amount a second time.
    /// </summary>
    int getCoin;

    [Header("--- RewardVideo ---")]
    [SerializeField]
    GameObject rewardButton;

    [SerializeField]
    GameObject hintAdMobDialog;

    [SerializeField]
    GameObject rewardGetDialog;

    [SerializeField]
    Text rewardGetNumText;

    [SerializeField]
    Image rewardVideoIconImage;

    [SerializeField]
    Sprite rewardVideoIconSprite;

    [SerializeField]
    Image rewardIconImage;

    [SerializeField]
    Sprite rewardIconSprite;

    /// <summary>
    /// Set by GetItem and cleared by RewardCheck, so each reward grant is handled once.
    /// </summary>
    bool videoShown;

    // Update is called once per frame
    void Update()
    {
        RewardCheck();
    }

    /// <summary>
    /// 結果画面セット
    /// </summary>
    /// <param name="win"></param>
    public void ResultSet(int win, int maxGameCount, int enemyId, Action resultEndAction)
    {
        resultDialog.gameObject.SetActive(true);

        // Exactly one of resultScores is shown: the one whose index equals win. A win value
        // outside the array hides them all.
        for (int i = 0; i < resultScores.Length; i++)
        {
            if (i == win)
            {
                resultScores[i].gameObject.SetActive(true);
                resultScores[i].ScoreSet(scoreManager.Player1GameScores, scoreManager.Player2GameScores, scoreManager.GetGameCount, scoreManager.GetPlayerGameCount(true), scoreManager.GetPlayerGameCount(false), maxGameCount);
            }
            else
            {
                resultScores[i].gameObject.SetActive(false);
            }
        }

        GetCoin(enemyId);

        // The next-level button is hidden when enemyId is at or beyond the id of the last CPU
        // table row.
        if (enemyId >= MstData.CpuMsts[MstData.CpuMsts.Length - 1].id)
        {
            nextLevelButton.gameObject.SetActive(false);
        }

        if (GameController.BattleTypeSet == GameController.BattleType.FreeBattle && win == 0)
        {
            FreeBattleWin(enemyId);
        }

        // resultEndAction runs after coins and medals are set up, but before the reward button
        // state is decided.
        resultEndAction.Invoke();

        VideoInit();
    }

    void GetCoin(int enemyId)
    {
        int haveCoin = SaveData.Coin;

        // Coins per point grow with enemyId and are multiplied by player one's point total over
        // all games. For example, enemyId 20 gives 8 + 3 = 11 per point, and 42 points give 462
        // coins.
        getCoin = (8 + (int)(enemyId * 0.15f)) * scoreManager.Player1AllPoint();
        haveCoin += getCoin;

        // oldHaveCoin shows the amount earned and newHaveCoin the resulting total. The displayed
        // total is computed even when nothing is saved below.
        oldHaveCoin.text = getCoin.ToString();
        newHaveCoin.text = haveCoin.ToString();

        if (MainManager.Instance != null)
        {
            SaveData.CoinAdd(getCoin);
        }
    }

    public void FreeBattleWin(int enemyId)
    {
        // The medal is judged by the opponent's total points, so fewer points conceded give a
        // better medal. With thresholds 10 and 25, conceding 18 points gives silver (2).
        int point = scoreManager.Player2AllPoint();
        int oldMedal = SaveData.GetFreeBattleMedal(enemyId);
        if (oldMedal <= 3)
        {
            FreeBattleMst freeBattleMst = MstData.FreeBattleMsts[SaveData.FreeLastSelectGameTime];
            int medalNum = 0;
            if (freeBattleMst.goldMedal >= point)
            {
                medalNum = 3;
            }
            else if (freeBattleMst.silverMedal >= point)
            {
                medalNum = 2;
            }
            else
            {
                medalNum = 1;
            }

            // A medal is saved and announced only when it beats the stored one. Repeating at the
            // same or a lower grade changes nothing.
            if (oldMedal < medalNum)
            {
                SaveData.SetFreeBattleMedal(enemyId, medalNum);

                PlayerPrefs.Save();

                // tapFilter stays on for the two seconds that MedalGetCheck waits before opening
                // the medal dialog.
                tapFilter.gameObject.SetActive(true);
                StartCoroutine(MedalGetCheck(medalNum, oldMedal));
            }
        }
    }

    public IEnumerator MedalGetCheck(int medalNum, int oldMedal)
    {
        yield return new WaitForSeconds(2.0f);

        tapFilter.gameObject.SetActive(false);

        medalDialog.MedalGetInitialize(medalNum, oldMedal);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void VideoInit()
    {
        // The reward button appears only while today's boost count is below the daily limit and
        // the boost flag is set.
        if (ServerSave.ResultBoostTodayCount < ServerSave.ResultBoostTodayLimit &&
            ServerSave.IsResultBoostParcentRewardUse)
        {
            if (rewardVideoIconImage != null)
            {
                rewardVideoIconImage.sprite = rewardVideoIconSprite;
            }

            rewardButton.gameObject.SetActive(true);
        }
        else
        {
            rewardButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 広告表示
    /// </summary>
    public void VideoShow()
    {
        AdReward.Instance.RewardStart(GetItem, SoundMuteSet, VideoCloseAction);
    }

    /// <summary>
    /// ギブ
    /// </summary>
    public void GetItem()
    {
        videoShown = true;
    }

    /// <summary>
    /// ギブチェック
    /// </summary>
    void RewardCheck()
    {
        if (videoShown)
        {
            // Cleared first so the reward is applied once per grant, even though this method runs
            // every frame.
            videoShown = false;

            if (MainManager.Instance != null)
            {
                SaveData.CoinAdd(getCoin);
            }

            // Counts toward the daily limit checked in VideoInit.
            ServerSave.ResultBoostTodayCount++;

            hintAdMobDialog.gameObject.SetActive(false);
            rewardButton.gameObject.SetActive(false);
            rewardGetDialog.gameObject.SetActive(true);

            if (rewardGetNumText != null)
            {
                rewardGetNumText.text = getCoin.ToString();
            }
            if (rewardIconImage != null)
            {
                rewardIconImage.sprite = rewardIconSprite;
            }

            // Any exception from the history log is caught and dropped, so logging cannot stop the
            // reward from being shown. The title is looked up at the enum value minus one.
            try
            {
                JALNEDOR.GameHistory.VideoType videoType = JALNEDOR.GameHistory.VideoType.ResultCoinBoost;
                JALNEDOR.GameHistory.InsertVideo(JALNEDOR.GameHistory.VideoTitleArray[(int)videoType - 1], (int)videoType, 1, 1, 0, 0, 0, string.Empty, null, null);
            }
            catch { }
        }
    }

    void VideoCloseAction()
    {
        SoundMuteRelease();
    }

    /// <summary>
    /// Passed to RewardStart along with GetItem and VideoCloseAction. It mutes music and effects,
    /// and VideoCloseAction undoes this through SoundMuteRelease.
    /// </summary>
    void SoundMuteSet()
    {
        SoundManager.Mute.Bgm = true;
        SoundManager.Mute.Se = true;
    }

    void SoundMuteRelease()
    {
        SoundManager.ConfigSet();
    }
}
