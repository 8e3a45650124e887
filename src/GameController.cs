/*
 * Runs a single racket-and-shuttle match against a CPU opponent and routes each rally to the
 * scoring rules of the selected battle type. Initialize reads the static BattleTypeSet to set the
 * point and game limits, then calls ServeSet, whose ServeSetAction coroutine places the shuttle
 * and rackets and, after a delay, clears rallyEnd to open the rally. Each frame Update moves the
 * rackets and shuttle, switches the side due to hit when the shuttle crosses z = 0, and detects
 * the landing. At the landing it decides the point and passes it through RallyEndWait to RallyEnd,
 * which either finishes the match or serves again. The flags rallyEnd, hitIsPlayer1, hitCheck,
 * reachCheck and serveHit are shared by these steps, and AreaCheck rewrites the landing box that
 * OutCheck and the aim-correction methods read. The button handlers save statistics, usually show
 * an interstitial ad first, and then change scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player 1 is the mouse-driven racket on the negative-z half of the court, and player2 is the CPU
/// chosen by cpuId.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// The value is read in Initialize, RallyEnd, SceneReset and SendHistory to pick a
    /// mode-specific path. None keeps the field defaults for pointCount and maxGameCount and scores
    /// like FreeBattle.
    /// </summary>
    public enum BattleType
    {
        None,
        FreeBattle,
        Tutorial,
        BonusMode,
    }

    /// <summary>
    /// When this is false, a serve by player 2 gets one extra second of wait in ServeSetAction.
    /// </summary>
    private bool online;

    /// <summary>
    /// These fields are static, so they keep their values when SceneReset loads this scene again.
    /// </summary>
    public static bool IsDebug;
    public static BattleType BattleTypeSet;

    [SerializeField] private Racket player1;
    [SerializeField] private Racket player2;
    [SerializeField] private Transform player1ServePos;
    [SerializeField] private Transform player2ServePos;
    public Transform[] ShuttlePassingPoints
    {
        get
        {
            return shuttlePassingPoints;
        }
    }
    [SerializeField] private Transform[] shuttlePassingPoints;
    [SerializeField] private Shuttle shuttle;
    [SerializeField] private ShuttleTrajectoryPrediction trajectoryPrediction;
    [SerializeField] private CameraMove cameraMove;
    [SerializeField] private ScoreManager scoreManager;
    [SerializeField] private GameObject normalStage;
    [SerializeField] private GameObject targetStage;
    [SerializeField] private Result result;
    [SerializeField] private BonusResult bonusResult;
    [SerializeField] private TutorialManager tutorialManager;
    [SerializeField] private BonusModePlayManager bonusModeManager;
    [SerializeField] private ReviewManager reviewManager;
    [SerializeField] private DialogOpenClose diamondRingAdDialog;
    [SerializeField] private DiamondRing diamondRingOriginal;
    /// <summary>
    /// This counts serves that have finished their setup; it goes up once at the end of each
    /// ServeSetAction.
    /// </summary>
    public int nowTurn;
    /// <summary>
    /// This is the side that must play the shuttle next. ServeSet sets it to the server, and Update
    /// flips it when the shuttle crosses z = 0.
    /// </summary>
    public bool hitIsPlayer1;
    /// <summary>
    /// True while the side in hitIsPlayer1 may strike the shuttle. It is set when a serve opens and
    /// when the shuttle crosses the net, and cleared by HitAction.
    /// </summary>
    public bool hitCheck;
    /// <summary>
    /// This caches the last racket ReachCheck result, so ShuttleHitCheck runs only when the result
    /// changes.
    /// </summary>
    public bool reachCheck;
    /// <summary>
    /// Stays false until the serve is struck. AreaCheck uses it to choose the narrow service box
    /// instead of the full court.
    /// </summary>
    public bool serveHit;
    /// <summary>
    /// True from the landing until ServeSetAction finishes. While it is set, Update stops moving
    /// the shuttle and the rackets.
    /// </summary>
    public bool rallyEnd;
    public bool pause;
    public bool battleEnd;
    /// <summary>
    /// This is the side that made the last hit. Diamond rings are hit-tested only while player 1
    /// was the last hitter.
    /// </summary>
    public bool nowHitIsPlayer1;
    /// <summary>
    /// Both chairs are mirrored across x and turned 180 degrees at every game change or mid-game
    /// court change.
    /// </summary>
    [SerializeField] private Transform prpeChair;
    [SerializeField] private Transform chair;
    [SerializeField] private StageEffect stageEffect;
    [SerializeField] private PlayEffect playEffect;

    /// <summary>
    /// Counts unpaused seconds. Bonus mode compares it with maxPlayTime, and SendHistory reports it
    /// truncated to int.
    /// </summary>
    private float playTime;
    private float maxPlayTime;
    /// <summary>
    /// Counts hits in the current rally. It is reset at each serve after it has been compared with
    /// SaveData.RallyCountMax.
    /// </summary>
    private int rallyCount;
    public bool serverIsPlayer1 = true;

    /// <summary>
    /// The current landing box is fallAreaCenter plus or minus these half-widths in x and z.
    /// AreaCheck rewrites them for the serve and for open play.
    /// </summary>
    [SerializeField] private float sideMaxPos = 2.6f;          //サイド幅の最大値
    [SerializeField] private float backMaxPos = 5.94f;         //バック幅の最大値
    [SerializeField] private Vector3 fallAreaCenter = Vector3.zero;

    /// <summary>
    /// Initialize overwrites these with the inspector values of sideMaxPos and backMaxPos, so these
    /// initializers never take effect.
    /// </summary>
    private float defaultSideMaxPos = 2.6f;
    private float defaultBackMaxPos = 6.1f;

    public int GetRallyCount
    {
        get
        {
            return rallyCount;
        }
    }
    public float GetSideMaxPos
    {
        get
        {
            return sideMaxPos;
        }
    }
    public float GetBackMaxPos
    {
        get
        {
            return backMaxPos;
        }
    }
    public Vector3 GetFallAreaCenter
    {
        get
        {
            return fallAreaCenter;
        }
    }

    private Vector3 fallAreaSize = Vector3.zero;
    /// <summary>
    /// This property has only a setter, and assigning to it adds to the running total: assigning 3
    /// twice gives 6. SendHistory reports the total and resets it to zero.
    /// </summary>
    public int GetDiamondAdd
    {
        set
        {
            getDiamond += value;
        }
    }

    /// <summary>
    /// Holds the rings spawned this match. Rings that have been destroyed compare equal to null in
    /// Unity and are pruned in Update.
    /// </summary>
    private List<DiamondRing> diamondRings = new List<DiamondRing>();

    private void Awake()
    {
        // The debug UI root is shown only when the static debug flag is set.
        debugParent.SetActive(IsDebug);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (TitleManager.ScreenFix)
        {
            // The screen is set to 75 percent of the stored size in fullscreen; for example,
            // 1920x1080 becomes 1440x810.
            Screen.SetResolution((int)(TitleManager.ScreenWidth * 0.75f), (int)(TitleManager.ScreenHeight * 0.75f), true);
        }
        Initialize();
    }
    private void Initialize()
    {
        // This coin baseline lets SendHistory report the coins earned during the match.
        oldCoin = SaveData.Coin;

        // Passed to ServeSet as waitSkip. When true, the first serve skips the 1.5 second
        // hidden-shuttle wait, so only FreeBattle starts without that wait.
        bool waitCutIn = true;
        switch (BattleTypeSet)
        {
            case BattleType.FreeBattle:
                SoundManager.PlayBgm(SoundName.Bgm.BGM_BattleFree);
                // The match settings are indexed by the last chosen game-time option, and the
                // opponent comes from the last chosen CPU number.
                FreeBattleMst mst = MstData.FreeBattleMsts[SaveData.FreeLastSelectGameTime];
                pointCount = mst.pointCount;
                maxGameCount = mst.gameCount;
                player2.cpuId = MstData.CpuIdFromMstNumber(SaveData.FreeLastSelectNumber);
                //デフォルトのメダル数
                oldStageMedalSend = SaveData.GetFreeBattleMedal(player2.cpuId);
                FirstServerIsPlayer1 = true;
                // With the ad reward enabled, the match stays paused behind the ad dialog. The
                // start effect then runs from RingVideoCancel or RingVideoReward, which also clear
                // pause.
                if (ServerSave.IsDiamondRingParcentRewardUse)
                {
                    pause = true;
                    diamondRingAdDialog.Open();
                }
                else
                {
                    CpuCheckEffect();
                }
                break;
            case BattleType.Tutorial:
                pointCount = 21;
                maxGameCount = 3;
                player2.cpuId = MstData.CpuIdFromMstNumber(0);
                // The CPU serves first in tutorials, except in the serve tutorial, where the
                // player serves.
                FirstServerIsPlayer1 = false;
                if (TutorialManager.StartTutorialType == TutorialManager.TutorialType.Serve)
                {
                    FirstServerIsPlayer1 = true;
                }
                tutorialManager.TutorialStart(()=> {
                    TitleMove();
                    return; });
                waitCutIn = false;
                break;
            case BattleType.BonusMode:
                pointCount = 21;
                maxGameCount = 3;
                player2.cpuId = MstData.CpuIdFromMstNumber(0);
                FirstServerIsPlayer1 = false;
                waitCutIn = false;
                // This limit is in seconds of playTime, but it is checked only when a rally ends,
                // so a rally in progress can run past 40 seconds.
                maxPlayTime = 40;
                bonusModeManager.BonusModeStartSet();
                // Bonus mode swaps the normal court for the target stage.
                normalStage.gameObject.SetActive(false);
                targetStage.gameObject.SetActive(true);
                break;
            default:
                break;
        }
        Time.timeScale = 1f;
        battleEnd = false;
        // Keeps Update from moving the shuttle until ServeSetAction opens the first rally.
        rallyEnd = true;
        scoreManager.Initialize(pointCount, maxGameCount);
        // Captures the inspector box sizes as the full-court defaults before AreaCheck narrows the
        // live values for a serve.
        defaultSideMaxPos = sideMaxPos;
        defaultBackMaxPos = backMaxPos;

        trajectoryPrediction.Initialize();
        player1.Initialize();
        player2.Initialize();
        DebugInitialize();
        // The score manager is initialized above because ServeSet reads both scores to pick the
        // service side.
        serverIsPlayer1 = FirstServerIsPlayer1;
        hitIsPlayer1 = serverIsPlayer1;
        ServeSet(serverIsPlayer1, false, waitCutIn);

        SoundManager.PlayMe(SoundName.Se.ME_GameStart, 0.2f);
        diamondRingOriginal.gameObject.SetActive(false);
    }
    private void CpuCheckEffect()
    {
        // The title shows the CPU id, and the localized text is formatted with the point and game
        // limits.
        string title = "CPU LV."+player2.cpuId.ToString();
        string pointText = string.Format(Localization.GetText("60"), pointCount, maxGameCount);
        playEffect.GameStartEffe(title, pointText);
    }

    // Update is called once per frame
    void Update()
    {
        // While paused or finished, nothing advances, including playTime and the camera.
        if(pause || battleEnd)
        {
            return;
        }
        playTime += Time.deltaTime;
        if (!rallyEnd)
            if (shuttle.ShuttleMoveCheck())
            {
                rallyEnd = true;
                shuttle.ShadowPosSet();
                // By default the point goes to the side that did not have to hit. A landing off
                // the net line then overrides this: z < 0 is player 1's half, so the point goes to
                // player 2, and z > 0 gives it to player 1.
                bool shuttlePointIsPlayer1 = !hitIsPlayer1;
                bool netCheck = false;
                if (!hitCheck && shuttle.NetCheck)
                {
                    netCheck = true;
                }
                if (shuttle.transform.position.z < 0)
                {
                    shuttlePointIsPlayer1 = false;
                }
                else if (shuttle.transform.position.z > 0)
                {
                    shuttlePointIsPlayer1 = true;
                }
                Vector3 shuttlePos = shuttle.transform.position;
                bool areaOut = OutCheck(shuttlePos);
                // An out landing gives the point to the other side. For example, a landing at z =
                // -3 inside the box scores for player 2, but outside the box it scores for player
                // 1.
                if(areaOut && !netCheck)
                {
                    shuttlePointIsPlayer1 = !shuttlePointIsPlayer1;
                }
                StartCoroutine(RallyEndWait(areaOut, netCheck, shuttlePointIsPlayer1));
            }
        cameraMove.CameraUpdate();
        if (rallyEnd)
        {
            return;
        }
        // When the shuttle crosses z = 0, the opposing side becomes due to hit and the hit is
        // enabled again. Shuttles stopped by the net are excluded.
        if (!hitCheck && !shuttle.NetCheck)
        {
            if (shuttle.transform.position.z < 0 && !hitIsPlayer1)
            {
                hitIsPlayer1 = true;
                HitChange(true);
            }
            else if (shuttle.transform.position.z > 0 && hitIsPlayer1)
            {
                hitIsPlayer1 = false;
                HitChange(true);
            }
        }
        bool bReach = false;
        if (hitIsPlayer1)
        {
            bReach = player1.ReachCheck();
        }
        else
        {
            bReach = player2.ReachCheck();
        }
        // ReachCheckChange is called only when the reach result changes, so the shuttle hit zone
        // is not reset every frame.
        if (reachCheck && !bReach)
        {
            ReachCheckChange(false);
        }
        else if (!reachCheck && bReach)
        {
            ReachCheckChange(true);
        }


        bool mouseInput = false;
        if (Input.GetMouseButton(0))
        {
            mouseInput = true;
        }
        Vector3 mousePos = Input.mousePosition;
        // Both rackets get the same mouse state each frame, and each racket decides for itself
        // whether to use it.
        player1.RacketUpdate(mousePos, mouseInput);
        player2.RacketUpdate(mousePos, mouseInput);
        if (!rallyEnd)
        {
            shuttle.ShuttleUpdate();
        }
        // The loop walks backwards so that RemoveAt does not skip the element that moves into the
        // freed slot.
        for (int i = diamondRings.Count - 1; i >= 0;i--)
        {
            if (diamondRings[i] == null)
            {
                diamondRings.RemoveAt(i);
            }
            else if(nowHitIsPlayer1)
            {
                diamondRings[i].HitCheckUpdate();
            }
        }
    }

    //ラリー終了時の待ち時間
    private IEnumerator RallyEndWait(bool outCheck, bool netCheck, bool pointIsPlayer1)
    {
        // A one-frame delay comes before the point effect and scoring.
        yield return null;


        if (BattleTypeSet != BattleType.BonusMode)
        {
            stageEffect.PointAddeEffect(!outCheck, netCheck, pointIsPlayer1);
            // When the receiver wins the point, the serve changes hands, and this adds one second
            // on top of the point effect.
            if (serverIsPlayer1 != pointIsPlayer1 && BattleTypeSet != BattleType.Tutorial && BattleTypeSet != BattleType.BonusMode)
            {
                //レシーブ抜かれたので、ここで待ち時間を増やす
                yield return new WaitForSeconds(1f);
            }
        }
        RallyEnd(pointIsPlayer1);
        yield break;
    }
    private void RallyEnd(bool pointIsPlayer1)
    {
        // Each battle type has its own rally-end handler. The debug point buttons also enter here,
        // without the RallyEndWait delay.
        switch (BattleTypeSet)
        {
            case BattleType.None:
            case BattleType.FreeBattle:
                GameRallyEnd(pointIsPlayer1);
                break;
            case BattleType.Tutorial:
                TutorialRallyEnd(pointIsPlayer1);
                break;
            case BattleType.BonusMode:
                BonusStageRallyEnd();
                break;
            default:
                break;
        }
    }

    private void GameRallyEnd(bool pointIsPlayer1)
    {
        // The point is added first, so the game and match checks below see the new score.
        scoreManager.AddScoreCheck(pointIsPlayer1, 1);
        // The value 2 means the match continues. GameEndNumber is asked only when a game has just
        // ended, and any other result ends the match; 0 is shown as a player win in Result.
        int gamePointGetNum = 2;
        bool checkBool = scoreManager.GameGetCheck();
        if (checkBool)
        {
            gamePointGetNum = scoreManager.GameEndNumber();
        }
        if (gamePointGetNum != 2)
        {
            battleEnd = true;
            StartCoroutine(Result(gamePointGetNum));
            player1.GameEndSet();
            player2.GameEndSet();
        }
        else
        {
            if (pointIsPlayer1)
            {
                playEffect.UserPointEffe();
                SoundManager.PlaySe(SoundName.Se.SE_PlayerPoint);
                // In free battle with the point-reward flag set, each point won by the player
                // spawns one diamond ring.
                if (BattleTypeSet == BattleType.FreeBattle && ServerSave.IsDiamondRingParcentPointUse)
                {
                    DiamondRingIns();
                }
            }
            else
            {
                SoundManager.PlaySe(SoundName.Se.SE_EnemyPoint);
            }
            // The point winner serves next. checkBool tells ServeSetAction to show the game-won
            // effect and swap the chairs.
            ServeSet(pointIsPlayer1, checkBool);
            player1.RallyEndAction();
            player2.RallyEndAction();
        }
    }
    private void TutorialRallyEnd(bool pointIsPlayer1)
    {
        bool clear = false;
        tutorialManager.TutorialCount(pointIsPlayer1, out clear);
        bool nextServeIsPlayer1 = false;
        // The player serves only during the serve tutorial; otherwise the CPU always serves.
        if (tutorialManager.NowTutorialType == TutorialManager.TutorialType.Serve)
        {
            nextServeIsPlayer1 = true;
        }
        else
        {
            nextServeIsPlayer1 = false;
        }
        ServeSet(nextServeIsPlayer1, false);
    }
    private void BonusStageRallyEnd()
    {
        // The CPU always serves in bonus mode. The mode ends at the first rally end after playTime
        // reaches maxPlayTime.
        bool nextServeIsPlayer1 = false;
        if(playTime >= maxPlayTime)
        {
            battleEnd = true;
            StartCoroutine(BonusResult());
        }
        else
        {
            ServeSet(nextServeIsPlayer1, false);
        }
    }

    /// <summary>
    /// This runs before each serve, with the new score, and returns whether a deuce, game point or
    /// match point effect was played. With pointCount 21, a score of 20-20 or 21-21 is deuce, and
    /// 20-15 is game point.
    /// </summary>
    public bool PointEffectCheck()
    {
        bool effeOn = false;
        int oneScore = scoreManager.GetPlayer1Score;
        int twoScore = scoreManager.GetPlayer2Score;
        if (oneScore == twoScore && oneScore >= pointCount - 1)
        {
            playEffect.DeuceEffe();
            effeOn = true;
        }
        else if ((oneScore >= pointCount - 1 && oneScore > twoScore) || (twoScore >= pointCount - 1 && twoScore > oneScore))
        {
            int oneGameCount = scoreManager.GetPlayerGameCount(true);
            int twoGameCount = scoreManager.GetPlayerGameCount(false);
            int nowGame = scoreManager.GetNowGame;
            // This is integer division: with 3 games, maxGame is 1. A leader who already holds
            // that many games is at match point, for example at 1-0 in games and 20-15 in points.
            int maxGame = maxGameCount / 2;
            if ((oneGameCount == maxGame && oneScore>twoScore) 
                || (twoGameCount == maxGame && twoScore>oneScore))
            {
                playEffect.MatchPointEffe();
            }
            else
            {
                playEffect.GamePointEffe();
            }
            effeOn = true;
        }
        return effeOn;
    }
    /// <summary>
    /// Court changes happen only in the game whose index equals maxGameCount - 1. The change comes
    /// when the point winner's score first reaches pointCount / 2 + 1 while leading. With 21 points
    /// this is 11, and with 3 or fewer points it never happens.
    /// </summary>
    public bool CourtChange(bool pointIsPlayer1)
    {
        if(pointCount<=3)
        {
            return false;
        }
        if (scoreManager.GetNowGame == (maxGameCount - 1))
        {
            int oneScore = scoreManager.GetPlayer1Score;
            int twoScore = scoreManager.GetPlayer2Score;
            if ((pointIsPlayer1 && oneScore > twoScore && oneScore == pointCount / 2+1) 
                || (!pointIsPlayer1 && twoScore > oneScore && twoScore == pointCount / 2+1) )
            {
                playEffect.ChangeEndEffe();
                return true;
            }
        }
        return false;
    }

    bool serveIsRight;
    //サーブ前アニメーション
    public void ServeSet(bool nextServeIsPlayer1, bool gameChange, bool waitSkip = false)
    {
        shuttle.MoveCheck = false;
        if (serverIsPlayer1 != nextServeIsPlayer1)
        {
            playEffect.ServeChangeEffe();
        }
        serverIsPlayer1 = nextServeIsPlayer1;
        hitIsPlayer1 = serverIsPlayer1;
        Vector3 servePos = player1ServePos.position;
        if (!hitIsPlayer1)
        {
            servePos = player2ServePos.position;
        }

        serveIsRight = false;
        // serveIsRight is set only for the parities that are each server's own right side, so it
        // names the server's right or left, not the sign of x.
        if ((hitIsPlayer1 && scoreManager.GetPlayer1Score % 2 == 0)
            || (!hitIsPlayer1 && scoreManager.GetPlayer2Score % 2 != 0))
        {
            servePos.x += defaultSideMaxPos / 2;
            if (hitIsPlayer1)
            {
                serveIsRight = true;
            }
        }
        else
        {
            servePos.x -= defaultSideMaxPos / 2;
            if (!hitIsPlayer1)
            {
                serveIsRight = true;
            }
        }
        // Any serve coroutine still running is stopped and replaced, so only one ServeSetAction
        // can open a rally.
        if (serveSetAction != null)
            StopCoroutine(serveSetAction);
        serveSetAction = null;
        serveSetAction = ServeSetAction(nextServeIsPlayer1, servePos, serveIsRight, gameChange, waitSkip);
        StartCoroutine(serveSetAction);
    }
    [System.NonSerialized]
    public System.Collections.IEnumerator serveSetAction;
    /// <summary>
    /// The rally is closed, the shuttle is hidden while the previous point settles, the effects
    /// play, the chairs and camera move, and the rally reopens after a wait.
    /// </summary>
    private IEnumerator ServeSetAction(bool nextServeIsPlayer1, Vector3 servePos, bool serveIsRight, bool gameChange, bool waitSkip = false)
    {
        rallyEnd = true;
        if (!waitSkip)
        {
            shuttle.ModelParent.gameObject.SetActive(false);
            yield return new WaitForSeconds(1.5f);
        }
        //ポイント演出オン
        bool pointEffectOn = PointEffectCheck();

        if (BattleTypeSet != BattleType.BonusMode)
        {
            stageEffect.ServeEffect(serveIsRight, serverIsPlayer1);
        }
        //コート変更チェック
        bool courtChange = false;
        if (gameChange)
        {
            // When a game has just ended, the server is the player who won it, so the server's
            // name is shown as the game winner.
            string nextServePlayerName = string.Empty;
            if(serverIsPlayer1)
            {
                nextServePlayerName = "You";
            }
            else
            {
                nextServePlayerName = "CPU";
            }
            playEffect.GameWonByEffe(nextServePlayerName);
        }
        else
        {
            courtChange = CourtChange(serverIsPlayer1);
        }
        //ゲームチェンジ時の動作
        if (gameChange || courtChange)
        {
            // The chair position is mirrored by negating x, and its yaw is turned 180 degrees. The
            // pos variable is reused for the Euler angles, and two changes bring a chair back to
            // where it started.
            Vector3 pos = prpeChair.position;
            pos.x = -pos.x;
            prpeChair.transform.position = pos;
            pos = prpeChair.transform.localEulerAngles;
            pos.y += 180;
            prpeChair.localEulerAngles = pos;

            pos = chair.position;
            pos.x = -pos.x;
            chair.transform.position = pos;
            pos = chair.transform.localEulerAngles;
            pos.y += 180;
            chair.localEulerAngles = pos;
        }
        shuttle.ModelParent.gameObject.SetActive(true);
        shuttle.ServeSet(servePos);
        player1.ServeSet();
        player2.ServeSet();
        // The camera sits 2 units behind a player-1 serve. For a CPU serve it uses mirrored x and
        // a fixed z of -7, and in bonus mode it is centered in x.
        Vector3 cameraMovePos = new Vector3(servePos.x, 0, servePos.z - 2);
        if (!serverIsPlayer1)
        {
            cameraMovePos = new Vector3(-servePos.x, 0, -7);
            if(BattleTypeSet == BattleType.BonusMode)
            {
                cameraMovePos.x = 0;
            }
        }
        CameraMove(cameraMovePos, false);
        //ポイント演出を行っているかいないかで、CPUサーブでの間を調整する
        float waitTime = 0;
        if (pointEffectOn || courtChange)
        {
            waitTime += 1.5f;
        }
        if (gameChange)
        {
            waitTime += 2.5f;
        }
        else if (!nextServeIsPlayer1 && !online)
        {
            waitTime += 1;
        }
        else
        {
            waitTime += 0.5f;
        }
        yield return new WaitForSeconds(waitTime);
        // This block opens the rally. It records the best rally length, resets the counters,
        // enables hitting and marks the coroutine as finished.
        if(serveSetAction != null)
        {
            if (SaveData.RallyCountMax < rallyCount)
            {
                SaveData.RallyCountMax = rallyCount;
            }
            serverIsPlayer1 = nextServeIsPlayer1;
            rallyCount = 0;
            rallyEnd = false;
            serveHit = false;
            HitChange(true);
            nowTurn++;
            serveSetAction = null;
        }
        yield break;
    }
    public void HitAction(bool isPlayer1)
    {
        // Hitting is disabled, so the same side cannot strike again until the shuttle crosses z =
        // 0.
        HitChange(false);
        playEffect.RacketHitEffe(isPlayer1);
        if (isPlayer1)
        {
            // The receiving racket is given the hitter's aim point. Only player 1's hits outside
            // the tutorial add to the lifetime hit count.
            player2.MoveCheck(player1.GetAimPos, true);
            if (BattleTypeSet != BattleType.Tutorial)
            {
                SaveData.ShuttleHitCount++;
            }
        }
        else
        {
            player1.MoveCheck(player2.GetAimPos, true);
        }
        // MoveStart gets true only for the stroke that serves.
        shuttle.MoveStart(!serveHit);
        rallyCount++;
        if (!serveHit)
        {
            serveHit = true;
            stageEffect.SetServeHit = true;
        }
        nowHitIsPlayer1 = isPlayer1;
    }
    /// <summary>
    /// The serve box example uses inspector values 2.6 and 5.94. serveMaxEdge is 1.98 and the half
    /// diameter is 0.38. The box then has half-widths 1.3 and 2.36 around the center (±1.3, 0,
    /// ±4.34). In z it spans 1.98 to 6.70, and it lies in the half diagonally opposite the server.
    /// </summary>
    public void AreaCheck()
    {
        float normalBallDiameter = 0.76f;
        if (!serveHit)
        {
            float serveMaxEdge = defaultBackMaxPos / 3;
            normalBallDiameter = normalBallDiameter / 2;
            sideMaxPos = defaultSideMaxPos / 2;
            backMaxPos = serveMaxEdge + normalBallDiameter;

            fallAreaCenter = new Vector3(sideMaxPos, 0, serveMaxEdge * 2 + normalBallDiameter);
            if (!hitIsPlayer1)
            {
                fallAreaCenter.z = -fallAreaCenter.z;
            }
            if ((hitIsPlayer1 && scoreManager.GetPlayer1Score % 2 == 0)
            || (!hitIsPlayer1 && scoreManager.GetPlayer2Score % 2 != 0))
            {
                fallAreaCenter.x = -fallAreaCenter.x;
            }
        }
        else
        {
            // After the serve, the box is the whole court centered at the origin. Its back limit
            // is 5.94 + 0.76 = 6.70, the same far line as the serve box.
            fallAreaCenter = Vector3.zero;
            sideMaxPos = defaultSideMaxPos;
            backMaxPos = defaultBackMaxPos + normalBallDiameter;
        }
    }
    private void HitChange(bool hit)
    {
        hitCheck = hit;
        ShuttleHitCheck();
    }
    private void ReachCheckChange(bool reachCheck)
    {
        this.reachCheck = reachCheck;
        ShuttleHitCheck();
    }
    /// <summary>
    /// The shuttle hit zone is active only when the shuttle is hittable, within reach and due to
    /// player 1. It stays off until a rally has at least one hit.
    /// </summary>
    private void ShuttleHitCheck()
    {
        bool passCheck = true;
        if (!hitCheck || !reachCheck || !hitIsPlayer1 || rallyCount <= 0)
        {
            passCheck = false;
        }
        shuttle.HitCheckActive(passCheck);
    }

    public void CameraMove(Vector3 toMovePos, bool centerBack)
    {
        cameraMove.MoveStart(toMovePos, centerBack);
    }

    //着弾予測がエリアの外かを判定
    public bool OutCheck(Vector3 checkPos)
    {
        bool outCheck = false;
        if ((checkPos.x > sideMaxPos + fallAreaCenter.x || checkPos.x < -sideMaxPos + fallAreaCenter.x ||
            checkPos.z > backMaxPos + fallAreaCenter.z || checkPos.z < -backMaxPos + fallAreaCenter.z))
        {
            outCheck = true;
        }
        return outCheck;
    }

    /// <summary>
    /// This returns a negative correction when the aim is beyond a limit 0.3 inside the right line,
    /// and zero otherwise. For example, with a limit of 2.3, an aim at 2.8 returns -0.5, and adding
    /// it brings the aim back to 2.3.
    /// </summary>
    public float HorizontalPlusFix(float aimPosX)
    {
        float plusCheck = 0;
        float searchColTemp = (sideMaxPos) - 0.3f + fallAreaCenter.x;
        if (aimPosX > searchColTemp)
        {                                                                       //limit2より右にあったら
            plusCheck = searchColTemp - aimPosX;                                //limit2より引いた数がマイナス幅で表示
        }
        else
        {
            return 0;
        }
        return plusCheck;
    }
    /// <summary>
    /// This mirrors the right-side check for the left line and returns a positive amount to add.
    /// With a limit of -2.3, an aim at -2.8 returns 0.5.
    /// </summary>
    public float HorizontalMinusFix(float aimPosX)
    {
        float minusCheck = 0;
        float searchColTemp = -((sideMaxPos) - 0.3f) + fallAreaCenter.x;
        if (aimPosX < searchColTemp)
        {                                                                          //limitより左にあったら
            minusCheck = searchColTemp - aimPosX;                                //limitからマイナスな数値を引いた値をplusにし、足す
        }
        else
        {
            return 0;
        }
        return minusCheck;
    }
    /// <summary>
    /// This works like the horizontal fixes but uses a 0.5 margin inside the end lines.
    /// </summary>
    public float VerticalPlusFix(float aimPosZ)
    {
        float plusCheck = 0;
        float searchColTemp = (backMaxPos) - 0.5f + fallAreaCenter.z;
        if (aimPosZ > searchColTemp)
        {
            plusCheck = searchColTemp - aimPosZ;
        }
        else
        {
            return 0;
        }
        return plusCheck;
    }
    public float VerticalMinusFix(float aimPosZ)
    {
        float minusCheck = 0;
        float searchColTemp = -(backMaxPos - 0.5f) + fallAreaCenter.z;
        if (aimPosZ < searchColTemp)
        {
            minusCheck = searchColTemp - aimPosZ;
        }
        else
        {
            return 0;
        }
        return minusCheck;
    }
    /// <summary>
    /// The result is the smaller of the distances to the nearest side line and the nearest end
    /// line. For example, with the full-court box, a drop at (2.0, 0, -6.0) gives min(0.6, 0.7) =
    /// 0.6.
    /// </summary>
    public float GetNearOutDifference(Vector3 dropPos)
    {
        float rtn = 0;
        float right = 0;
        // The nearer side and end lines of the landing box, which sits around fallAreaCenter.
        if (dropPos.x >= fallAreaCenter.x)
        {
            right = sideMaxPos + fallAreaCenter.x;
        }
        else
        {
            right = -sideMaxPos + fallAreaCenter.x;
        }
        float height = 0;
        float defaultHeight = 0;
        if (dropPos.z >= fallAreaCenter.z)
        {
            defaultHeight = backMaxPos + fallAreaCenter.z;
        }
        else
        {
            defaultHeight = -backMaxPos + fallAreaCenter.z;
        }
        float x = Mathf.Abs(right - dropPos.x);
        float y = Mathf.Abs(defaultHeight - dropPos.z);
        if (x < y)
        {
            rtn = x;
        }
        else
        {
            rtn = y;
        }
        return rtn;
    }

    private IEnumerator Result(int winNumber)
    {
        string winPlayerName = string.Empty;
        if (winNumber == 0)
        {
            winPlayerName = "You";
            SoundManager.PlayMe(SoundName.Se.ME_ResultWin, 0.2f);
        }
        else
        {
            winPlayerName = "CPU";
            SoundManager.PlayMe(SoundName.Se.ME_ResultLose, 0.2f);
        }

        playEffect.MatchWonByEffe(winPlayerName);
        // The result screen waits for the match-won animation. History and review checks run only
        // from the callback that the result screen invokes.
        yield return new WaitForAnimation(playEffect.GetMatchWonBy, 0);

        result.ResultSet(winNumber, maxGameCount, player2.cpuId,
            ()=> 
            {
                SendHistory(winNumber);
                reviewManager.RateCheck(winNumber);
            });
    }

    private IEnumerator BonusResult()
    {
        // This waits one frame before the bonus result shows the score.
        yield return null;
        bonusResult.ResultSet(bonusModeManager.nowScore);
    }

    #region Button
    /// <summary>
    /// Pausing only stops Update through the pause flag; Time.timeScale is left unchanged.
    /// </summary>
    public void PauseAction(bool pause)
    {
        this.pause = pause;
        pauseDialog.gameObject.SetActive(pause);
    }

    public void PauseFreeMove()
    {
        AdInterstitial.Instance.Show(() => {
            // Quitting a match is recorded with result code 2, which is separate from the 0 or 1
            // winner values used for finished matches.
            SendHistory(2);
            FreeSelectMove();
        });
    }

    public void PauseReset()
    {
        AdInterstitial.Instance.Show(() => {
            SendHistory(2);
            SceneReset();
        });
    }
    public void PauseTitle()
    {
        AdInterstitial.Instance.Show(() => {
            SendHistory(2);
            TitleMove();
        });
    }
    public void NextLevel()
    {
        AdInterstitial.Instance.Show(() => {
            switch (BattleTypeSet)
            {
                case BattleType.FreeBattle:
                    // The next CPU index is clamped, so at the last CPU a retry uses the same
                    // opponent.
                    SaveData.FreeLastSelectNumber = Mathf.Clamp(SaveData.FreeLastSelectNumber + 1, 0, MstData.CpuMsts.Length - 1);
                    break;
                default:
                    break;
            }
            SceneReset();
        });
    }
    public void BackButton()
    {
        AdInterstitial.Instance.Show(() => {
            SceneChange.FadeInOut(SceneName.FreeBattle);
        });
    }
    public void RetryButton()
    {
        AdInterstitial.Instance.Show(() => {
            SceneReset();
        });
    }
    public void TitleButton()
    {
        AdInterstitial.Instance.Show(() => {
            SceneChange.FadeInOut(SceneName.Title);
        });
    }
    /// <summary>
    /// Play counters go up before the game scene is loaded again. Static settings such as
    /// BattleTypeSet carry over to the reloaded scene.
    /// </summary>
    public void SceneReset()
    {
        switch (BattleTypeSet)
        {
            case BattleType.None:
                break;
            case BattleType.FreeBattle:
                SaveData.FreeBattleCount++;
                SaveData.DailyFreeBattleCount++;
                break;
            default:
                break;
        }
        SaveData.BattleAllCount++;
        SceneChange.FadeInOut(SceneName.Game.ToString());
    }
    public void TitleMove()
    {
        // Time.timeScale is reset to 1 before leaving the scene.
        Time.timeScale = 1f;
        SceneChange.FadeInOut(SceneName.Title.ToString());
    }
    public void FreeSelectMove()
    {
        Time.timeScale = 1f;
        SceneChange.FadeInOut(SceneName.FreeBattle.ToString());
    }
    #endregion

    /// <summary>
    /// Each non-None mode sets this in Initialize before it is copied into serverIsPlayer1.
    /// </summary>
    public static bool FirstServerIsPlayer1 = true;
    public int pointCount = 3;
    public int maxGameCount = 3;


    private int getDiamond;
    /// <summary>
    /// Only free battles are recorded. The racket string joins id, level and skill level with
    /// underscores, and the medal gain is clamped to between 0 and 3.
    /// </summary>
    private void SendHistory(int resultSend)
    {
        int opponentId = 0;
        int racketId = MstData.RacketIdFromMstNumber(SaveData.SelectRacketNumber);
        string seller = racketId + "_" + SaveData.GetRacketLevel(racketId) + "_" + SaveData.GetRacketSkillLevel(racketId);

        int medalCountGet = 0;
        switch (BattleTypeSet)
        {
            default:
            case BattleType.None:
                break;
            case BattleType.FreeBattle:
                opponentId = player2.cpuId;
                //メダルの数
                medalCountGet = SaveData.GetFreeBattleMedal(opponentId) - oldStageMedalSend;
                medalCountGet = Mathf.Clamp(medalCountGet, 0, 3);
                int allMedalCount = AllMedalCount();

                int coinSet = SaveData.Coin;
                JALNEDOR.GameHistory.InsertBattleFree(opponentId, resultSend, (int)playTime, SaveData.FreeLastSelectGameTime,
                    oldStageMedalSend, medalCountGet, allMedalCount, coinSet - oldCoin, coinSet,seller, null, null);
                // Diamonds are reported only when some were earned, and the total is cleared so a
                // second call does not report them again.
                if (getDiamond != 0)
                {
                    JALNEDOR.GameHistory.InsertDiamondGet("ダイアモンドリング", 6,
                        getDiamond, SaveData.Diamond, 0, string.Empty, null, null);
                    getDiamond = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Sums the saved medals over every CPU entry.
    /// </summary>
    private int AllMedalCount()
    {
        int allCount = 0;
        CpuMst[] cpuMsts = MstData.CpuMsts;
        for (int i = 0; i < cpuMsts.Length; i++)
        {
            allCount += SaveData.GetFreeBattleMedal(cpuMsts[i].id);
        }
        return allCount;
    }

    #region DiamondRing
    private void DiamondRingIns()
    {
        // The clone shares the original's parent and scale. Its x is random between -2 and 2, and
        // its y keeps the original's value or becomes 2.5, each with even odds, since the integer
        // Random.Range excludes 2.
        DiamondRing instanceObject = Instantiate(diamondRingOriginal);
        instanceObject.transform.SetParent(diamondRingOriginal.transform.parent);
        instanceObject.transform.localScale = diamondRingOriginal.transform.localScale;
        Vector3 createRandomX = diamondRingOriginal.transform.localPosition;
        createRandomX.x = Random.Range(-2f, 2f);
        int randomY = Random.Range(0, 2);
        if (randomY == 1)
        {
            createRandomX.y = 2.5f;
        }
        instanceObject.transform.localPosition = createRandomX;
        instanceObject.Initialize();
        diamondRings.Add(instanceObject);
        instanceObject.gameObject.SetActive(true);
    }

    public void RingVideoShow()
    {
        // The sound is muted when the video starts, and SoundManager.ConfigSet restores it when
        // the video closes.
        AdReward.Instance.RewardStart(RingVideoReward, SoundMuteSet, VideoCloseAction);
    }

    //動画再生せずにゲーム開始時の処理
    public void RingVideoCancel()
    {
        diamondRingAdDialog.Close();
        pause = false;
        CpuCheckEffect();
    }

    /// <summary>
    /// The rings are spawned and play starts before the history entry is written. The try block
    /// keeps a logging failure from reaching this handler. VideoTitleArray is indexed by the enum
    /// value minus one.
    /// </summary>
    public void RingVideoReward()
    {
        RingVideoAction();
        diamondRingAdDialog.Close();
        pause = false;
        CpuCheckEffect();
        try
        {
            JALNEDOR.GameHistory.VideoType vt = JALNEDOR.GameHistory.VideoType.DiamondRingGenerate;
            JALNEDOR.GameHistory.InsertVideo(JALNEDOR.GameHistory.VideoTitleArray[(int)vt - 1],
                (int)vt, 1, 1, 0, 0, 0, string.Empty, null, null);
        }
        catch { }
    }

    public void RingVideoAction()
    {
        // The server setting gives how many rings one rewarded video spawns. A count of zero or
        // less spawns none.
        int number = ServerSave.DiamondRingVideoInsCount;
        for (int i = 0; i < number; i++)
        {
            DiamondRingIns();
        }
    }
    #endregion

    #region AserReward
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
    #endregion

    #region
    [SerializeField] private GameObject pauseDialog;

    private int oldStageMedalSend;
    private int oldCoin;

    #endregion

    #region Debug
    [Header("Debug")]
    [SerializeField] private GameObject trajectoryParent;
    [SerializeField] private GameObject subCamera;
    [SerializeField] private GameObject debugParent;
    [SerializeField] private GameObject debugUis;
    [SerializeField] private Toggle subCameraToggle;
    [SerializeField] private Toggle trajectoryParentToggle;
    /// <summary>
    /// Debug views take their stored static states, which persist across reloads, and the toggles
    /// are synced to match. Outside debug mode, the sub camera, trajectory view and reference
    /// shuttle are hidden.
    /// </summary>
    private void DebugInitialize()
    {
        if (IsDebug)
        {
            debugUis.gameObject.SetActive(debugUiActive);
            subCamera.gameObject.SetActive(subCameraActiveOn);
            subCameraToggle.isOn = subCamera.gameObject.activeSelf;
            trajectoryParent.gameObject.SetActive(trajectoryActiveOn);
            trajectoryParentToggle.isOn = trajectoryParent.gameObject.activeSelf;
            SubCameraActiveChange();
            TrajectoryParentActiveChange();

            defaultSizeShuttle.gameObject.SetActive(defaultSizeShuttleActive);
            defaultSizeShuttleToggle.isOn = defaultSizeShuttle.gameObject.activeSelf;
        }
        else
        {
            subCamera.gameObject.SetActive(false);
            trajectoryParent.gameObject.SetActive(false);
            defaultSizeShuttle.gameObject.SetActive(false);
        }
    }
    private static bool trajectoryActiveOn;
    private static bool subCameraActiveOn;
    private static bool debugUiActive;

    public void SubCameraActiveChange()
    {
        subCameraActiveOn = subCameraToggle.isOn;
        subCamera.gameObject.SetActive(subCameraActiveOn);
    }
    public void TrajectoryParentActiveChange()
    {
        trajectoryActiveOn = trajectoryParentToggle.isOn;
        trajectoryParent.gameObject.SetActive(trajectoryActiveOn);
    }

    [SerializeField] private GameObject defaultSizeShuttle;
    [SerializeField] private Toggle defaultSizeShuttleToggle;
    private static bool defaultSizeShuttleActive;

    public void DefaultSizeShuttleCheck()
    {
        defaultSizeShuttleActive = defaultSizeShuttleToggle.isOn;
        defaultSizeShuttle.gameObject.SetActive(defaultSizeShuttleActive);
    }

    //デバッグ用勝ち負けボタン
    public void ForcedWin()
    {
        rallyEnd = true;
        scoreManager.ForcedWin();
        StartCoroutine(Result(0));
    }

    public void ForcedLose()
    {
        rallyEnd = true;
        scoreManager.ForcedLose();
        StartCoroutine(Result(1));
    }
    public void Player1PointAdd()
    {
        RallyEnd(true);
    }
    public void Player2PointAdd()
    {
        RallyEnd(false);
    }
    public void DebugUiActiveChange()
    {
        debugUiActive = !debugUiActive;
        debugUis.gameObject.SetActive(debugUiActive);
    }
    #endregion

    #region Tutorial用終了処理
    /// <summary>
    /// The tutorial status is written only the first time the tutorial is completed; later runs
    /// just return to the title.
    /// </summary>
    public void TutorialEnd()
    {
        if (SaveData.TutorialEnd == 0)
        {
            SaveData.TutorialStatusNum = 100;
            SaveData.TutorialEnd = 1;
        }

        SceneChange.FadeInOut(SceneName.Title);
    }

    #endregion
}
