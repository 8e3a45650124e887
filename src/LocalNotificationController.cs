/*
 * Schedules Android local notifications while the app is in the background and removes them
 * whenever it is in the foreground. Pausing or quitting builds two reminders, one firing when the
 * login bonus timer runs out and one two days later, and picks Japanese or English text from
 * Language.NowLanguage. Starting or resuming the app cancels every pending notification. Update
 * keeps LoginBonusManager.LoginRestTimer counting down in real time, so the first reminder's delay
 * reflects the moment the app is paused. Nothing is scheduled when SaveData.ConfigNotificatioin is
 * 0.
 */
using System;
using UnityEngine;
using Unity.Notifications.Android;

public class LocalNotificationController : MonoBehaviour
{
    //文字列はここに直接書きます
    public static string AppTitleJP = "バドミントン3D";
    public static string AppTitleEN = " Badminton3D";

    public static string Title1JP = "報酬回復";
    public static string Title1EN = "Reward recovery";
    public static string Message1JP = "ログインボーナスを受け取ろう！";
    public static string Message1EN = "Get a login bonus!";

    public static string Title2JP = "オススメ";
    public static string Title2EN = "Recommendation";
    public static string Message2JP = "バドミントンをしませんか？\n手強いCPUがあなたの挑戦を待っています！";
    public static string Message2EN = "Do you play badminton?\nA tough CPU is waiting for your challenge!";

    /// <summary>
    /// Describes one reminder: whether it is enabled, its delay in seconds from scheduling, and its
    /// title and message for each language.
    /// </summary>
    public class NotificationMaster
    {
        public bool isUse;
        public int timeSeconds;
        public string titleJP = string.Empty;
        public string titleEN = string.Empty;
        public string messageJP = string.Empty;
        public string messageEN = string.Empty;

        public NotificationMaster
            (
            bool isUse,
            int timeSeconds,
            string titleJP,
            string titleEN,
            string messageJP,
            string messageEN
            )
        {
            this.isUse = isUse;
            this.timeSeconds = timeSeconds;
            this.titleJP = titleJP;
            this.titleEN = titleEN;
            this.messageJP = messageJP;
            this.messageEN = messageEN;
        }
    }

    private bool check;

    //＝＝＝＝＝＝＝＝＝＝＝＝
    //ユーザが好きなように書き換え可能な部分（ここから）
    public bool Use1
    {
        get
        {
            return true;
        }
    }
    public int Time1
    {
        get
        {
            if (check)
            {
                return 10;
            }
            else
            {
                // The timer is truncated to whole seconds; for example, 0.7 s left becomes 0, and
                // SetNotification then drops the reminder.
                return (int)LoginBonusManager.LoginRestTimer;
            }
        }
    }
    public bool Use2
    {
        get
        {
            return true;
        }
    }
    public int Time2
    {
        get
        {
            if (check)
            {
                return 20;
            }
            else
            {
                // 2 * 24 * 3600 = 172800 seconds, two days after the app is paused or closed.
                return 2 * 24 * 3600;
            }
        }
    }

    //ユーザが好きなように書き換え可能な部分（ここまで）
    //＝＝＝＝＝＝＝＝＝＝＝＝

    private void SetNotification()
    {
        // A setting of 0 turns every reminder off before any is built.
        if(SaveData.ConfigNotificatioin == 0)
        {
            return;
        }
        // Time1 and Time2 are read here, so their values are the ones at the moment of pausing or
        // quitting.
        NotificationMaster[] masters = new NotificationMaster[]
        {
            new NotificationMaster
            (
            Use1,Time1,Title1JP,Title1EN,Message1JP,Message1EN
            ),
            new NotificationMaster
            (
            Use2,Time2,Title2JP,Title2EN,Message2JP,Message2EN
            )
        };

        string buildAppName = AppTitleJP;
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            buildAppName = AppTitleJP;
        }
        else
        {
            buildAppName = AppTitleEN;
        }
        int badgeCount = 0;
        for (int i = 0; i < masters.Length; i++)
        {
            NotificationMaster item = masters[i];
            if (item.isUse)
            {
                //	指定した間隔が0以下ならパス
                int timeSeconds = item.timeSeconds;
                if (timeSeconds <= 0)
                {
                    continue;
                }

                //	ユーザの選択した言語に合わせ、タイトルとメッセージを選択
                string body = string.Empty;
                string title = string.Empty;
                if (Language.NowLanguage == Language.LANGUAGE.Japanese)
                {
                    title = item.titleJP;
                    body = item.messageJP;
                }
                else
                {
                    title = item.titleEN;
                    body = item.messageEN;
                }

                //	通知処理の予約
                badgeCount++;
                ReserveNotification(title, body, item.timeSeconds, badgeCount);
            }
        }
    }


    //----------------------------------------
    //以下、通知実装部（おまじないと思って中身は無視）
    //----------------------------------------
    private string ChannelId = "channelId";

    /// <summary>
    /// Kept per instance, so the channel is registered once for each controller object.
    /// </summary>
    private bool _isInitialized;

    private void InitializeIfNeed()
    {
        if (_isInitialized)
        {
            return;
        }

        _isInitialized = true;

        var c = new AndroidNotificationChannel()
        {
            Id = ChannelId, // java側で定めてたものを指定
            Name = "Badminton3D Channel 1",
            Importance = Importance.High,
            Description = "Badminton3D Channel Number 1", // いらないとv2.8でundefined wordがでる
        };
        AndroidNotificationCenter.RegisterNotificationChannel(c);
    }

    //通知管理部への通知予約コマンドの発行
    private void ReserveNotification(string title, string body, int afterSec, int badgeCount)
    {
        // The channel must exist before SendNotification targets ChannelId, so registration
        // happens first on every reservation.
        InitializeIfNeed();
        // The fire time is the device's local clock plus the delay; for example, pausing at 21:00
        // with a 3600 s delay fires at 22:00.
        var n = new AndroidNotification()
        {
            Title = title,
            Text = body,
            SmallIcon = "icon_0",
            LargeIcon = "icon_1",
            FireTime = System.DateTime.Now.AddSeconds(afterSec)
        };

        AndroidNotificationCenter.SendNotification(n, ChannelId);
    }

    private void NotificationAllCancel()
    {
        // Removes both scheduled and already shown notifications of the app.
        AndroidNotificationCenter.CancelAllNotifications();
    }

    private void Start()
    {
        if (!GameController.IsDebug)
        {
            check = false;
        }
        // Clears reminders left from an earlier session so they do not fire while the game is
        // open.
        NotificationAllCancel();
    }

    private void Update()
    {
        // Unscaled time keeps the count in real seconds regardless of Time.timeScale; a value that
        // falls to zero or below makes Time1 drop the first reminder.
        LoginBonusManager.LoginRestTimer -= Time.unscaledDeltaTime;
    }

    private void OnApplicationPause(bool pause)
    {
        // True when the app goes to the background and false when it returns, so reminders exist
        // only while the app is away.
        if (pause)
        {
            SetNotification();
        }
        else
        {
            NotificationAllCancel();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    private void OnApplicationQuit()
    {
        // Quitting schedules reminders even if no pause came first; those a pause before it set
        // are cleared first, so none is scheduled twice.
        NotificationAllCancel();
        SetNotification();
    }
}
