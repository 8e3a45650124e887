/*
 * Keeps one manager object alive across scenes that prepares save data, registers or logs in the
 * player, and then moves to the title scene. Awake runs Initialize, which sets the static Instance
 * before RegisterAndLogin, so the static Loading helper can reach this object from the login
 * callbacks. UserCheck registers the player when no generated id is held and logs in otherwise.
 * Both paths feed the server time into the daily counter reset and the limited sale start time.
 * RegisterAndLogin then goes to the title scene or shows the retry dialog, depending on whether an
 * id was saved. Play time grows every frame and is saved, with history sent to the server, on
 * pause and on quit.
 */
using System.Collections;
using System.Collections.Generic;
using JALNEDOR.Ad;
using JALNEDOR.Json;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// この数字をID配布のセーブデータに加算すると正常なDBが配信される
    /// </summary>
    public int DataBaseCheckNumber;

    /// <summary>
    /// DBの配布バージョン
    /// </summary>
    public int DataBaseVersion;

    //===========================================================
    //          local gameobject
    //===========================================================

    [SerializeField] private GameObject loadingObject = default;
    /// <summary>
    /// Handle of the running timeout coroutine; LoadingSet stops it before starting another, so an
    /// older timeout cannot hide a newer overlay.
    /// </summary>
    private Coroutine loadingRoutine = default;

    [SerializeField] private GameObject iOSManager = default;

    [SerializeField] private GameObject communicationFailureDialog = default;

    /// <summary>
    /// ダイアログアニメーション保存用のローカルクラス
    /// </summary>
    [SerializeField] private DialogAnim dialogAnim = new DialogAnim();

    //===========================================================
    //          static object
    //===========================================================

    //マネージャー経由でUserを呼ぶ
    public static JALNEDOR.User User
    {
        // Returns the single static user object created when the class loads, shared by every
        // caller and not tied to Instance.
        get
        {
            return _user;
        }
    }

    //===========================================================
    //          property
    //===========================================================

    //遊んでいる時間
    public float PlayTime
    {
        get
        {
            return playTime;
        }
    }

    //===========================================================
    //          static field
    //===========================================================

    public static MainManager Instance = null;

    //===========================================================
    //          field
    //===========================================================

    private static JALNEDOR.User _user = new JALNEDOR.User();

    /// <summary>
    /// 遊んでいる時間
    /// </summary>
    private float playTime = 0;

    //===========================================================
    //          namespace method
    //===========================================================
    #region Mono Function

    /// <summary>
    /// Awake AwakeStack 0
    /// </summary>
    void Awake()
    {
        // Initialize also starts registration or login, whose callbacks may arrive after Awake has
        // returned.
        Initialize();
        Application.runInBackground = true;
    }

    /// <summary>
    /// 各関数の経由を経てゲームに必要なものを再初期化させます
    /// </summary>
    private void Initialize()
    {
        TitleManager.FirstTitleCheck = true;
        // Instance must be set before RegisterAndLogin below, because the login callback calls the
        // static Loading, which goes through Instance.
        Instance = this; //instance化
        DontDestroyOnLoad(gameObject); // DontDestroy設定

        // First start only: racket 1 gets level 1 and skill level 1, then the flag is set so this
        // block runs once per save data.
        if (SaveData.GameFirstStartUp == 0)
        {
            SaveData.SetRacketLevel(1, 1);
            SaveData.SetRacketSkillLevel(1, 1);
            SaveData.GameFirstStartUp = 1;

            // A balance above 2000 coins or diamonds at the very first start adds 2 to
            // InjusticeCheck, except when GameController.IsDebug is set.
            if (SaveData.Coin > 2000 ||
                SaveData.Diamond > 2000)
                if (!GameController.IsDebug) SaveData.InjusticeCheck += 2;
        }

        //ユーザー登録 or データ見つからなかったら新規登録
        RegisterAndLogin();

        Language.SetLanguage(); // 言語取得する
        AdManager.Initialize();

        // Unity ignores targetFrameRate while vSyncCount is non-zero, so vSync is turned off first
        // to let the 60 fps cap take effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        // Hidden at start; nothing in this class shows it again.
        iOSManager.gameObject.SetActive(false); //iOSの管理オブジェクトを非表示にする

        SetDialogAnimationData();

        var mea = new ContinuousMeasurement(8, 24, "Login_8_24");
        mea.Measure();

        // The saved total is loaded here and Update adds each frame's deltaTime to it, so PlayTime
        // counts across sessions.
        playTime = SaveData.PlayTime;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Time.deltaTime is scaled time, so the counter stops while Time.timeScale is 0.
        playTime += Time.deltaTime;
    }

    /// <summary>
    /// 使用しているマネージャー経由でユーザーIdのチェック
    /// </summary>
    void UserCheck( System.Action<bool> checkEndAction )
    {
        //==============================================
        //          紹介されたゲームかを判定が通る隠し関数
        //==============================================
        var referrer = new JALNEDOR.Referrer();

        //generateIdが空
        if (string.IsNullOrEmpty(User.GenerateId))
        {
            // Registration path: the server returns a new generateId and the server time, and
            // referrer reporting and analytics get that id even when it is empty.
            User.Register(
               (json) =>
               {
                   //============================================
                   //          紹介されたゲームかを判定が通る隠し関数
                   //============================================
                   referrer.SendReferrerTypeUser(json.user.generateId);

                   //============================================
                   //          FireBaseの初期化
                   //============================================
                   InitializeFirebase(json.user.generateId);


                   // An empty id from the server reports failure. RegisterAndLogin then shows the
                   // retry dialog.
                   if (!string.IsNullOrEmpty(json.user.generateId))
                   {
                       // PlayerPrefs.Save flushes stored preferences at once rather than waiting
                       // for a normal quit.
                       SaveData.GenerateId = json.user.generateId;
                       PlayerPrefs.Save();
                       ShowLogGenerateID();

                       checkEndAction?.Invoke(true);
                   }
                   else
                   {
                       ShowLogGenerateID();
                       checkEndAction?.Invoke(false);
                   }


                   // The server time sets the daily reset baseline and, on a fresh registration,
                   // always starts the one-day limited sale window.
                   LoginTimeCheck(json.serverDateTime);

                   SaveData.InstallLimitedSaleStartTime = json.serverDateTime.ToString();
               },
               () =>
               {
                   // A failed registration request reports false; RegisterAndLogin then shows the
                   // retry dialog if no id was saved before.
                   checkEndAction?.Invoke(false);
               });
        }
        else
        {
            // Login path: on success the daily check runs with the server time, and the sale start
            // time is filled only if it was never set.
            User.Login((s) =>
            {
                ShowLogGenerateID();
                
                Debug.Log("【ユーザーログイン】 成功");
                checkEndAction?.Invoke(true);

                LoginTimeCheck( s.serverDateTime );

                //特別オファーの開始時間が空なら、ログイン済みかつ、リミテッドセールセーブデータが空だったので、時間を入れて終了
                if( string.IsNullOrEmpty( SaveData.InstallLimitedSaleStartTime ) )
                {
                    SaveData.InstallLimitedSaleStartTime = s.serverDateTime.ToString();
                }
            }, () =>
            {
                ShowLogGenerateID();
                Debug.Log("<color=yellow>【ユーザーログイン】 失敗 : 接続環境とtbl_userに該当IDがあるかを確認する</color>");
                checkEndAction?.Invoke(false);
            });

            //============================================
            //          紹介されたゲームかを判定が通る隠し関数
            //============================================
            referrer.SendReferrerTypeUser(User.GenerateId);

            //============================================
            //          FireBaseの初期化
            //============================================
            InitializeFirebase(User.GenerateId);

            // These lines run right after the Login call, not inside its callbacks, so the id is
            // copied from User whatever the login result.
            if (!string.IsNullOrEmpty(User.GenerateId))
            {
                SaveData.GenerateId = User.GenerateId;
            }
        }
    }

    /// <summary>
    /// ユーザー登録かログインに関する関数のまとめ
    /// </summary>
    void RegisterAndLogin()
    {
        UserCheck
            (
                (success) =>
                {
                    // Hides the loading overlay, which RetryCommunicationButton shows, before
                    // either outcome is handled.
                    Loading(false);

                    //IDが取得できなかった場合は通信失敗ダイアログを表示させる
                    if (string.IsNullOrEmpty(SaveData.GenerateId))
                    {
                        Debug.LogError("GenerateIDが空");
                        communicationFailureDialog.gameObject.SetActive(true);
                        return;
                    }

                    // With an id saved, the game fades over to the title scene.
                    SceneChange.FadeInOut(SceneName.Title);
                });
    }

    /// <summary>
    /// ログインした日付の確認
    /// </summary>
    /// <param name="nowDate"></param>
    void LoginTimeCheck(string nowDate)
    {
        Debug.Log(nowDate);

        // An unparsable saved or server date is caught and only logged, leaving all daily counters
        // unchanged.
        try
        {            
            //NewPlayDailyが未設定なのでスルー
            if (string.IsNullOrEmpty(SaveData.NewPlayDaily))
            {
                SaveData.NewPlayDaily = nowDate;
            }
            else
            {
                //セーブデータの日付
                var dayTime = System.DateTime.Parse(SaveData.NewPlayDaily);
                //サーバーから送られてきた時間
                var nowTime = System.DateTime.Parse(nowDate);
              
                // Example: a saved day of 14 and a server day of 15 in the same month and year
                // makes this true, so the baseline moves to the server date and all eight daily
                // counters return to 0.
                if (dayTime.Year < nowTime.Year ||
                   dayTime.Month < nowTime.Month||
                   dayTime.Day < nowTime.Day)
                {
                    SaveData.NewPlayDaily = nowDate;
                    SaveData.DailyFreeBattleCount = 0;
                    SaveData.DailyBattleBoardCount = 0;
                    SaveData.DailyRacketLevelUpCount = 0;
                    SaveData.DailyGachaCount = 0;
                    SaveData.DailyGetDiamond = 0;
                    SaveData.DailyUseDiamond = 0;
                    SaveData.DailyGetCoin = 0;
                    SaveData.DailyUseCoin = 0;
                }

            }

        }
        catch
        {
            Debug.LogError("日付確認失敗");
        }
    }

    /// <summary>
    /// Shows or hides activeObje for the install-limited sale using server time rather than the
    /// device clock; once the sale has been bought the object is hidden at once.
    /// </summary>
    public IEnumerator SaleShopCheck( GameObject activeObje, System.Action saleOnAction = null )
    {
        if (SaveData.InstallLimitedSaleBuy == 1)
        {
            activeObje.gameObject.SetActive(false);
            yield break;
        }

        bool checkWaitEnd = false;
        bool loadSuccess = false;
        System.DateTime nowTime = System.DateTime.Now;
        // The callbacks only set flags and hide the object on failure; the loop below waits for
        // them.
        JALNEDOR.BadmintonUser.DataBaseTime((json) =>
        {
            nowTime = System.DateTime.Parse(json.serverDateTime);
            checkWaitEnd = true;
            loadSuccess = true;
        },() =>
        {
            checkWaitEnd = true;
            activeObje.gameObject.SetActive(false);
        });

        int count = 0;
        // Waits one frame per pass and gives up after 1000 passes, about 17 seconds at 60 fps,
        // after which a missing reply leaves the object hidden.
        while ( false == checkWaitEnd )
        {
            count++;
            if ( count >= 1000 || checkWaitEnd ) break;

            yield return null;
        }

        if( loadSuccess )
        {
            // nowTime holds the server time here, because loadSuccess is only set together with
            // it.
            this.SaleShopCheckAction( nowTime, activeObje, saleOnAction );
        }
        else
        {
            activeObje.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows activeObje while the given time is within one day of the stored sale start, and runs
    /// saleOnAction only then. Example: a start at 10:00 keeps it shown up to and including 10:00
    /// the next day; with no start stored it is hidden.
    /// </summary>
    public void SaleShopCheckAction( System.DateTime nowTime, GameObject activeObje, System.Action saleOnAction = null )
    {
        //特別セール中かを判定
        bool isSale = false;
        if(false == string.IsNullOrEmpty(SaveData.InstallLimitedSaleStartTime))
        {
            var saleStart = System.DateTime.Parse(SaveData.InstallLimitedSaleStartTime);
            // TimeSpan(1, 0, 0, 0) is one day, the length of the sale window.
            saleStart += new System.TimeSpan(1, 0, 0, 0);
            
            if( nowTime <= saleStart )
            {
                isSale = true;
            }
        }

        activeObje.gameObject.SetActive( isSale );

        if( true == isSale && null != saleOnAction ) 
        {
            saleOnAction.Invoke();
        }
    }

    /// <summary>
    /// FireBase初期化
    /// </summary>
    private void InitializeFirebase(string userId)
    {
        // The same analytics setup is needed on both branches below, so it is kept in one
        // delegate.
        System.Action initialize = () =>
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            FirebaseAnalytics.SetUserProperty( FirebaseAnalytics.UserPropertySignUpMethod, "Google");
            FirebaseAnalytics.SetUserId(userId);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        };

        DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus == DependencyStatus.Available)
        {
            initialize();
        }
        else
        {
            // When dependencies are missing, tries to fix them asynchronously and checks again; if
            // they are still unavailable only an error is logged and the analytics setup is
            // skipped.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }

    /// <summary>
    /// シーンをまたぐごとに直ぐに呼ばれる 1.初めて呼ばれるシーンの実行後 AwakeStack(?)
    /// </summary>
    void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// ローディング周り
    /// </summary>
    /// <param name="active"></param>
    /// <param name="timeOut"></param>
    public static void Loading( bool active, float timeOut = 30.0f ) {
        // Catches the error raised when Instance is not set yet and only logs it, so callers never
        // see an exception.
        try {
            Instance.LoadingSet(active, timeOut);
        }
        catch {
            Debug.LogError("MainManagerのInstanceが空");
        }

    }

    /// <summary>
    /// ローディング周り
    /// </summary>
    /// <param name="active"></param>
    /// <param name="timeOut"></param>
    private void LoadingSet(bool active, float timeOut)
    {
        // The overlay is toggled first, and any running timeout is cancelled whether showing or
        // hiding.
        loadingObject.gameObject.SetActive(active);
        if (loadingRoutine != null)
        {
            StopCoroutine(loadingRoutine);
            loadingRoutine = null;
        }
        if (active)
            loadingRoutine = StartCoroutine(LoadingRoutine(timeOut));
    }

    /// <summary>
    /// ローディングを閉じる
    /// </summary>
    private IEnumerator LoadingRoutine(float timeOut)
    {
        // Hides the overlay after timeOut seconds, 30 by default, if nothing closed it first.
        yield return new WaitForSeconds(timeOut);
        loadingObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// ダイアログアニメーションセットを一度しか使わないのでここでセット
    /// </summary>
    void SetDialogAnimationData()
    {
        // Copies the animators set in the scene into static DialogOpenClose fields, so dialogs in
        // other scenes can use them.
        DialogOpenClose.dialogFrameOpenAnim = dialogAnim.dialogFrameOpenAnim;
        DialogOpenClose.dialogFrameCloseAnim = dialogAnim.dialogFrameCloseAnim;
        DialogOpenClose.dialogFilterOpenAnim = dialogAnim.dialogFilterOpenAnim;
        DialogOpenClose.dialogFilterCloseAnim = dialogAnim.dialogFilterCloseAnim;
    }

    /// <summary>
    /// ログにgenerateIdを表示させる
    /// </summary>
    public static void ShowLogGenerateID()
    {
        Debug.Log("<color=#00ff7f>【GenerateID】 " + SaveData.GenerateId + "</color>");
    }

    /// <summary>
    /// ゲームをバックした場合はプレイ時間を保存して履歴を送信
    /// </summary>
    /// <param name="pause"></param>
    void OnApplicationPause(bool pause)
    {
        //プレイ時間が5以上開いた場合はバックしたと判定する
        if (pause && PlayTime - SaveData.PlayTime >= 5)
        {
            // Example: a saved 100 s and a current 106.2 s save the new total and send history; at
            // 103 s nothing happens.
            SaveData.PlayTime = playTime;
            HistoryCheck();
        }
    }

    /// <summary>
    /// ゲームが完全に閉じる時にプレイ時間を保存
    /// </summary>
    void OnApplicationQuit()
    {
        // Quitting saves the total unconditionally.
        SaveData.PlayTime = playTime;
        HistoryCheck();
    }

    public void HistoryCheck()
    {
        // Nothing is sent until LoginTimeCheck has stored a date at least once.
        if (string.IsNullOrEmpty(SaveData.NewPlayDaily)) return;

        int id = MstData.RacketIdFromMstNumber(SaveData.SelectRacketNumber);

        // Builds "id_level_skill"; for example racket id 3 at level 5 with skill level 2 gives
        // "3_5_2".
        string data = id.ToString() +
                     "_" + SaveData.GetRacketLevel(id).ToString() +
                     "_" + SaveData.GetRacketSkillLevel(id).ToString();

        // Both requests are sent with no callbacks, so their results are not checked here.
        JALNEDOR.BadmintonUser.UpdateUserData(data, null, null);

        JALNEDOR.GameHistory.DailyUserData(null, null);

        // Sends tutorial completion once: TutorialEndHistorySend becomes 1 only in the success
        // callback, so a failed send is tried again at the next pause or quit.
        if (SaveData.TutorialEndHistorySend == 0 &&
            SaveData.TutorialEnd == 1 &&
            10 < SaveData.TutorialStatusNum)
        {
            if (SaveData.TutorialStatusNum < 100) SaveData.TutorialStatusNum = 100; //チュートリアル中に閉じて、次回もチュートリアルスキップ＋なかったら配布ラケットが貰えない起こってしまうので
            JALNEDOR.GameHistory.SendHstTutorial((json) =>
            {
                SaveData.TutorialEndHistorySend = 1;
            }, null);
        }
    }

    /// <summary>
    /// 通信エラー発生時のボタン
    /// </summary>
    public void RetryCommunicationButton()
    {
        communicationFailureDialog.gameObject.SetActive(false);
        // The overlay is hidden again by the callback in RegisterAndLogin, whatever the result.
        Loading(true);
        RegisterAndLogin();
    }

    /// <summary>
    /// 通信エラー発生時ゲーム終了ボタン
    /// </summary>
    public void GameEndButton()
    {
        Application.Quit();
    }

    /// <summary>
    /// 遊んでいた時間を0にする
    /// </summary>
    public void PlayTimeReset()
    {
        // Only the in-memory counter is cleared; the saved total changes at the next pause or
        // quit.
        playTime = 0;
    }

    #endregion

    /// <summary>
    /// ファイルの圧縮が怖いのでダイアログを移動させるアニメーションを纏める
    /// 複数ダイアログがあることはないのでここだけで纏めた。
    /// </summary>
    [System.Serializable]
    public class DialogAnim
    {
        /// <summary>
        /// Animators set in the scene; SetDialogAnimationData copies all four into DialogOpenClose
        /// at start.
        /// </summary>
        public Animator dialogFrameOpenAnim = null;
        public Animator dialogFrameCloseAnim = null;
        public Animator dialogFilterOpenAnim = null;
        public Animator dialogFilterCloseAnim = null;
    }
}
