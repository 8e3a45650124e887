/*
 * Controls when the bonus stage may be entered, using a cooldown that starts from a server
 * timestamp stored in SaveData.BonusModeTime. The title screen calls BonusModeSet once with the
 * server time to choose the playable or cooldown layout. It then calls BobuModeManagerUpdate every
 * frame to count the remaining seconds down until the playable layout returns. Starting the stage
 * first makes a new server-time request, and its result becomes the new cooldown start. During a
 * cooldown one rewarded video can open the stage instead, and SaveData.BonusModeTimeVideoCheck
 * records that it was used.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.UI;
using System;
using JALNEDOR.Json;

public class BonusModeManager : MonoBehaviour
{
    [SerializeField] private TitleManager titleManager;
    [SerializeField] private GameObject bonusButtonParent;
    [SerializeField] private Button bonusModeButton;
    [SerializeField] private GameObject timerObje;
    [SerializeField] private Text bonusStageTimeCountText;
    [SerializeField] private GameObject videoCheckButton;
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject coolTime;
    [SerializeField] private Text coolTimeCountText;

    /// <summary>
    /// True only in the cooldown layout; the per-frame countdown runs only while it is set.
    /// </summary>
    private bool bonusStateTimerOn = false;
    public float bonusStageTimeCount = 999999;
    /// <summary>
    /// Cooldown length in seconds: 28800 s is 8 hours after the stored start time.
    /// </summary>
    private int bonusModeWaitTime = 28800;


    public GameObject GetBonusButtonParent
    {
        get
        {
            return bonusButtonParent;
        }
    }

    public void BonusModeSet(DateTime nowTime)
    {
        if (!string.IsNullOrEmpty(SaveData.BonusModeTime))
        {
            // DateTime.Parse throws if the stored string is not a valid date, so it must hold a
            // value written by PlayTimeGetWait.
            DateTime dt = DateTime.Parse(SaveData.BonusModeTime);
            DateTime nextTime = dt + new TimeSpan(0, 0, bonusModeWaitTime);
            // Example: stored 10:00 and server time 15:00 give nextTime 18:00, so the else branch
            // sets the countdown to 10800 seconds.
            if (nowTime >= nextTime)
            {
                SaveData.BonusModeTimeVideoCheck = 0;
                BonusModeCanPlay();
            }
            else
            {
                NotBonusModePlay();
                bonusStageTimeCount = (float)(nextTime - nowTime).TotalSeconds;
                bonusStageTimeCountText.text = TimeCheck.TimeStringCheck((int)bonusStageTimeCount);
                coolTimeCountText.text = TimeCheck.TimeStringCheck((int)bonusStageTimeCount);
            }

        }
        else
        {
            // No stored start means the stage has not been started since the time was cleared, so
            // it is playable at once.
            BonusModeCanPlay();
        }
    }

    public void BobuModeManagerUpdate()
    {
        // The countdown is frozen while the button parent is hidden, so the shown time can lag the
        // real cooldown until BonusModeSet runs again.
        if(bonusStateTimerOn && GetBonusButtonParent.activeSelf)
        {
            // Unscaled delta time keeps the countdown in real seconds even when Time.timeScale is
            // changed.
            bonusStageTimeCount -= Time.unscaledDeltaTime;
            bonusStageTimeCountText.text = TimeCheck.TimeStringCheck((int)bonusStageTimeCount);
            coolTimeCountText.text = TimeCheck.TimeStringCheck((int)bonusStageTimeCount);
            if (bonusStageTimeCount <= 0)
            {
                bonusStateTimerOn = false;
                BonusModeCanPlay();
            }
        }
    }

    private void BonusModeCanPlay()
    {
        bonusModeButton.image.color = Color.white;
        bonusModeButton.enabled = true;
        timerObje.gameObject.SetActive(false);
        videoCheckButton.gameObject.SetActive(false);
        bonusStateTimerOn = false;
        playButton.gameObject.SetActive(true);
        coolTime.gameObject.SetActive(false);
        // Clearing the flag lets the next cooldown offer the video again.
        SaveData.BonusModeTimeVideoCheck = 0;
    }
    
    private void NotBonusModePlay()
    {
        timerObje.gameObject.SetActive(true);
        bonusStateTimerOn = true;
        playButton.gameObject.SetActive(false);
        coolTime.gameObject.SetActive(true);
        // 0 means the video has not been used in this cooldown, so the video button shows and the
        // bonus button stays clickable; after a video the button is disabled and tinted.
        if (SaveData.BonusModeTimeVideoCheck == 0)
        {
            videoCheckButton.gameObject.SetActive(true);
            bonusModeButton.image.color = Color.white;
            bonusModeButton.enabled = true;
        }
        else
        {
            videoCheckButton.gameObject.SetActive(false);
            bonusModeButton.image.color = Color.white;
            bonusModeButton.enabled = false;
            string colorCode = "#A6A6A6";
            Color color;
            if (ColorUtility.TryParseHtmlString(colorCode, out color))
            {
                bonusModeButton.image.color = color;
            }
            else
            {
                bonusModeButton.image.color = new Color(0.8f, 0.8f, 0.8f);
            }
        }
    }

    public void PlayBonusMode()
    {
        StartCoroutine(PlayTimeGetWait());
    }

    private IEnumerator PlayTimeGetWait()
    {
        yield return null;
        string nowTime = string.Empty;
        bool canPlay = false;
        bool waitEnd = false;
        // Success stores the server time and allows the start; failure only ends the wait, so a
        // failed request leaves the cooldown untouched and the stage is not entered.
        JALNEDOR.BadmintonUser.DataBaseTime(
        (json) =>
        {
            nowTime = json.serverDateTime;
            canPlay = true;
            waitEnd = true;
            return;
        },
        () =>
        {
            waitEnd = true;
            return;
        }
        );

        // Polls one frame at a time; a reply that arrives after the limit is ignored because
        // nothing reads the flags afterwards.
        int timeCount = 0;
        while (!waitEnd)
        {
            yield return null;
            timeCount++;
            if(timeCount >= 1000 || waitEnd)// 1000フレームで終了
            {//タイムアウト処理
                break;
            }
        }
        if (canPlay)
        {
            // The server time, not the device clock, becomes the new cooldown start that
            // BonusModeSet adds the wait to.
            SaveData.BonusModeTime = nowTime;
            BonusModeStart();
        }
    }

    public void BonusModeStart()
    {
        titleManager.BonusStageMove();
    }

    public void BonusModeVideoShow()
    {
        // Audio is muted when the ad starts and the saved sound settings are reapplied when it
        // closes; BonusModeVideoReward is passed as the reward callback.
        AdReward.Instance.RewardStart(BonusModeVideoReward, SoundMuteSet, VideoCloseAction);
    }


    public void BonusModeVideoReward()
    {
        BonusModeStart();
        // The stage opens without touching BonusModeTime, so the running cooldown continues; the
        // flag makes the next cooldown layout disable the button.
        SaveData.BonusModeTimeVideoCheck = 1;
        // The history record is best effort: any exception from it is swallowed so it cannot stop
        // the reward.
        try
        {
            var _type = JALNEDOR.GameHistory.VideoType.RacketLevelUp;
            // The title array is indexed by the enum value minus one.
            JALNEDOR.GameHistory.InsertVideo(JALNEDOR.GameHistory.VideoTitleArray[(int)_type - 1],
                (int)_type,
                1,
                1,
                0,
                0,
                0);
        }
        catch { }
    }

    private void VideoCloseAction()
    {
        SoundMuteRelease();
    }

    private void SoundMuteSet()
    {
        SoundManager.Mute.Bgm = true;
        SoundManager.Mute.Se = true;
    }

    private void SoundMuteRelease()
    {
        SoundManager.ConfigSet();
    }

    public void BonusTimeReset()
    {
        SaveData.BonusModeTime = string.Empty;
        SaveData.BonusModeTimeVideoCheck = 0;
        // With the stored time cleared, BonusModeSet takes the playable branch, so the device time
        // passed here is never compared.
        BonusModeSet(DateTime.Now);
    }



}
