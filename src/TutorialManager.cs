/*
 * Runs the tutorial as a series of stages in enum order (Hit, SideHit, AroundHit, Serve, Smash),
 * each needing a set number of successful points. TutorialStart registers an end callback and
 * shows the first stage. TutorialSet resets the counters and texts and pauses the game until
 * StartTap plays the description animation and StartWait unpauses. TutorialCount scores each
 * point, NextTutortial moves to the next stage or ends the tutorial, and first-run progress and
 * completion are written to SaveData and GameHistory.
 */
using JALNEDOR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルの進行を管理する
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>ボタンからどのチュートリアルかをセットする</summary>
    public static TutorialType StartTutorialType = TutorialType.Hit;
    /// <summary>トレーニングのチュートリアルのみ動作させる</summary>
    public static bool OnlyTutorial = false;

    /// <summary>ゲームのコントローラー</summary>
    [SerializeField]
    private GameController gameController = null;
    /// <summary>チュートリアルのUI親</summary>
    [SerializeField]
    private GameObject tutorialUiParent = null;
    /// <summary>チュートリアルのモノ親</summary>
    [SerializeField]
    private GameObject tutorialObje = null;
    /// <summary>範囲指定するチュートリアルのエフェクト</summary>
    [SerializeField]
    private GameObject tutorialSideArea = null;
    /// <summary>範囲指定するチュートリアルのエフェクト</summary>
    [SerializeField]
    private GameObject tutorialAroundArea = null;

    /// <summary>シャトル</summary>
    [SerializeField]
    private Shuttle shuttle = null;

    #region UI

    /// <summary>ポーズボタン</summary>
    [SerializeField]
    private GameObject pauseButton = null;
    /// <summary>開始時の表示アニメーション</summary>
    [SerializeField]
    private Animator startAnimation = null;
    /// <summary>最初に表示されるタイトル</summary>
    [SerializeField]
    private Text startTitleText = null;
    /// <summary>説明終了時のアニメーション</summary>
    [SerializeField]
    private Animator descriptionAnimation = null;
    /// <summary>関連物を移動させるもの</summary>
    [SerializeField]
    private GameObject descriptionMoveObje = null;
    /// <summary>画面にタップを促す</summary>
    [SerializeField]
    private GameObject tutorialTapFilter = null;
    /// <summary>最初に表示されるタイトル</summary>
    [SerializeField]
    private Text desTitleText = null;
    /// <summary>最初に表示される説明</summary>
    [SerializeField]
    private Text desText = null;
    /// <summary>達成数</summary>
    [SerializeField]
    private GameObject judge = null;
    /// <summary>達成数</summary>
    [SerializeField]
    private Text countText = null;
    /// <summary>獲得状態</summary>
    [SerializeField]
    private Text stateText = null;
    /// <summary>次へボタン</summary>
    [SerializeField]
    private GameObject nextButton = null;
    /// <summary>次へボタンテキスト</summary>
    [SerializeField]
    private Text nextText = null;
    /// <summary>チュートリアル終了ダイアログ</summary>
    [SerializeField]
    private DialogOpenClose tutorialEndDialog = null;
    #endregion

    /// <summary>表示場所</summary>
    TutorialType tutorialTypeSet = TutorialType.Hit;
    /// <summary>チュートリアルタイプ</summary>
    public TutorialType NowTutorialType { get { return tutorialTypeSet; } }
    /// <summary>達成状態確認(獲得数)</summary>
    int[] tutorialTypeNumber = new int[] { 1, 11, 21, 31, 41 };

    /// <summary>回数だけ判定処理が行われる</summary>
    int checkCount = 0;
    /// <summary>クリアカウント</summary>
    int clearCount = 0;
    /// <summary>クリア数</summary>
    int clearMaxCount = 0;

    /// <summary>ボーナス時の演出</summary>
    [SerializeField]
    private GameObject surveEffect = null;

    /// <summary>
    /// These localization keys are indexed by the TutorialType value, so their order must match the
    /// enum.
    /// </summary>
    string[] titleSts = new string[] { "tu1",  "tu3", "tu11", "tu5", "tu7"};
    string[] desSts = new string[] { "tu2", "tu4", "tu12", "tu6", "tu8" };
    string[] judgeSts = new string[] { "81", "82", "83", "84", "85", "86", "87", "88" };

    /// <summary>
    /// 次のシーンに移る処理
    /// </summary>
    private System.Action tutorialEndAction = null;

    /// <summary>側面チュートリアルの残り判定</summary>
    bool[] sideTutorialClearCheck = new bool[4];
    /// <summary>側面チュートリアルの残りビジュ</summary>
    [SerializeField]
    private GameObject[] sideTutorialClearObje = null;

    /// <summary>判定</summary>
    private IEnumerator judgeOffWaitPlay = null;

    /// <summary>チュートリアルが終了してるかどうか</summary>
    bool tutorialNotEnd = false;

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    public void TutorialStart(System.Action tutorialEndAction = null)
    {
        // 終了時の処理登録
        this.tutorialEndAction = tutorialEndAction;

        // チュートリアル終了してるかどうかをチェック
        tutorialNotEnd = SaveData.TutorialEnd == 0;

        // ポーズボタンを非表示
        pauseButton.gameObject.SetActive(false);
        // このゲームオブジェクトを表示
        this.gameObject.SetActive(true);

        // UIに表示関連のゲームオブジェクトを表示
        tutorialUiParent.gameObject.SetActive(true);
        // フィールドに配置するゲームオブジェクトを表示
        tutorialObje.gameObject.SetActive(true);

        // 説明に使用する回数をセットする
        tutorialTypeSet = StartTutorialType;

        // OnlyTutorial picks the label for the next button, matching the scene change that
        // NextTutortial performs in that mode.
        if (!OnlyTutorial)
        {
            // 独自の処理のため
            nextText.text = Localization.GetText("64");
        }
        else
        {
            // メニュー
            nextText.text = Localization.GetText("5");
        }

        // 各チュートリアルのセット数値を入力する
        TutorialSet();
    }

    /// <summary>
    /// チュートリアルのタイプ
    /// </summary>
    public enum TutorialType
    {
        /// <summary>
        /// The order matters: NextTutortial advances with ++, and the value indexes titleSts,
        /// desSts and tutorialTypeNumber.
        /// </summary>
        Hit,
        SideHit,
        AroundHit,
        Serve,
        Smash,
    }

    /// <summary>
    /// 各チュートリアルの処理の更新
    /// </summary>
    /// <param name="pointIsPlayer1"></param>
    public void TutorialCount(bool pointIsPlayer1,out bool clear)
    {
        clear = false;

        // チュートリアル処理をまわす回数
        checkCount++;

        // A point lost by player 1 counts as a miss. Once checkCount, which counts every call for
        // the stage, reaches 1.5 times clearMaxCount, the next button opens anyway; with 3 clears
        // required, a miss on the fifth call does this (5 ≥ 4.5).
        if (!pointIsPlayer1)
        {
            // ミスしたときは、少しフェアに近づく処理を行う

            if(checkCount >= (clearMaxCount * 1.5f))
            {
                // 一定回数ミスが続いたら次にいく
                nextButton.SetActive(true);
                clear = true;
            }

            // Misses return before countText is updated, since clearCount does not change.
            JudgeTextSet(false);

            // リターンで終了させる
            return;
        }

        // 各チュートリアル判定
        bool doIt = false;

        switch (tutorialTypeSet)
        {
            case TutorialType.Hit:
                doIt = true;
                break;
            case TutorialType.SideHit:
                {
                    int sideNum = 0;

                    // An x of exactly 0 credits slot 0 first, or slot 1 once slot 0 is cleared.
                    if (shuttle.transform.position.x >= 0f && !sideTutorialClearCheck[0])
                    {
                        sideNum = 0;
                        doIt = true;
                    }
                    else if (shuttle.transform.position.x <= 0f && !sideTutorialClearCheck[1])
                    {
                        sideNum = 1;
                        doIt = true;
                    }

                    // Only a hit on a side not yet cleared counts; a repeat on a side already
                    // cleared is judged a miss.
                    if (doIt)
                    {
                        // 左右処理
                        sideTutorialClearCheck[sideNum] = true;
                        // Hides the marker for the slot just cleared.
                        sideTutorialClearObje[sideNum].gameObject.SetActive(false);
                    }
                    else
                    {
                        // Once both sides are done, every further point counts as a success.
                        if (sideTutorialClearCheck[0] && sideTutorialClearCheck[1])
                        {
                            doIt = true;
                        }
                    }
                }
                break;
            case TutorialType.AroundHit:
                {
                    int sideNum = 0;

                    // The same scheme, split at z 2, using slots 2 and 3 so it stays apart from
                    // the side stage.
                    if (shuttle.transform.position.z <= 2f && !sideTutorialClearCheck[2])
                    {
                        sideNum = 2;
                        doIt = true;
                    }
                    else if (shuttle.transform.position.z >= 2f && !sideTutorialClearCheck[3])
                    {
                        sideNum = 3;
                        doIt = true;
                    }

                    if (doIt)
                    {
                        sideTutorialClearCheck[sideNum] = true;
                        sideTutorialClearObje[sideNum].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (sideTutorialClearCheck[2] && sideTutorialClearCheck[3])
                        {
                            doIt = true;
                        }
                    }

                }
                break;
            case TutorialType.Serve:
                doIt = true;
                break;
            case TutorialType.Smash:
                // Only points scored while the shuttle's SmashHit is set count.
                if (shuttle.SmashHit)
                {
                    doIt = true;
                }
                break;
            default:
                break;
        }

        if (doIt)
        {
            clearCount++;
        }

        JudgeTextSet(doIt);

        countText.text = clearCount + "/" + clearMaxCount;

        // Reaching the target, for example 3/3 for Hit, opens the next button and reports clear.
        if (clearCount >= clearMaxCount)
        {
            nextButton.SetActive(true);
            clear = true;
        }
    }

    /// <summary>
    /// 評価文をセットする
    /// </summary>
    /// <param name="clear"></param>
    private void JudgeTextSet(bool clear)
    {
        // Stops a pending hide, so the previous message's timer cannot hide this one early.
        if (judgeOffWaitPlay != null)
        {
            StopCoroutine(judgeOffWaitPlay);
        }

        // チュートリアルを達成したかどうかで値を変える
        int randomRange = Random.Range(0, 4);

        // Successes pick judgeSts index 0 to 3 at random. On a miss, a shuttle at z below 0 always
        // uses index 6; otherwise the index is 4 to 7.
        if (!clear)
        {
            // プレイヤー１側だったら
            if (shuttle.transform.position.z < 0)
            {
                randomRange = 6;
            }
            else
            {
                randomRange += 4;
            }
        }

        stateText.text = Localization.GetText(judgeSts[randomRange]);
        stateText.gameObject.SetActive(true);

        judgeOffWaitPlay = JudgeOffWait();

        StartCoroutine(judgeOffWaitPlay);
    }

    /// <summary>
    /// 評価文を消す
    /// </summary>
    /// <returns></returns>
    IEnumerator JudgeOffWait()
    {
        // The message stays for one second, unless a new message restarts the timer.
        yield return new WaitForSeconds(1f);
        stateText.gameObject.SetActive(false);

        judgeOffWaitPlay = null;
    }

    /// <summary>
    /// メニュー画面に行くかチュートリアルを進めるかを判断する。
    /// </summary>
    public void NextTutortial()
    {
        // In tutorial-only mode, the next button of any stage leaves for the Setting scene.
        if (OnlyTutorial)
        {
            // スムーズな処理ではないが、チュートリアル完了時に呼ばれるので、
            // ダイアログ等を開かない処理にする。
            SceneChange.FadeInOut(SceneName.Setting);
        }
        else
        {
            if (tutorialTypeSet == TutorialType.Smash)
            {
                // ゲームスタートダイアログ表示（スマッシュまで覚えられたらチュートリアル終了とする）
                tutorialEndDialog.Open();
                judge.gameObject.SetActive(false);
                gameController.pause = true;

                // The reward and completion flags are written only on the first completion.
                // TutorialEndHistorySend is set only when the history send's callback runs.
                if (SaveData.TutorialEnd == 0)
                {
                    SaveData.TutorialEnd = 1;
                    // 100 is above every tutorialTypeNumber entry, so the progress check in
                    // TutorialSet no longer passes.
                    SaveData.TutorialStatusNum = 100;

                    // チュートリアル完了

                    int addGetDiamond = 1000;

                    SaveData.DiamondAdd(addGetDiamond);

                    GameHistory.InsertDiamondGet("チュートリアル", 3, addGetDiamond, SaveData.Diamond, 0,"",null,null);

                    GameHistory.SendHstTutorial(
                        (JALNEDOR.Json.JsonBase json) =>
                        {
                            SaveData.TutorialEndHistorySend = 1;
                        }, null);
                }
            }
            else
            {
                // Smash is handled above, so this increment stays within the enum.
                tutorialTypeSet++;

                TutorialSet();

                bool serveIsPlayer1 = false;

                // serveIsPlayer1 is true only for the Serve stage.
                if (tutorialTypeSet == TutorialType.Serve)
                {
                    serveIsPlayer1 = true;
                }

                // 判定を初期化する
                gameController.ServeSet(serveIsPlayer1, false,false);
            }
        }
    }

    /// <summary>
    /// チュートリアルの表示
    /// </summary>
    private void TutorialSet()
    {
        // Both area effects are hidden first; the switch below shows again the one the stage
        // needs.
        tutorialSideArea.gameObject.SetActive(false);
        tutorialAroundArea.gameObject.SetActive(false);

        // Pauses play until StartWait clears the pause after the description finishes.
        TutorialDialogActive(true);

        startTitleText.text = Localization.GetText(titleSts[(int)tutorialTypeSet]);
        desTitleText.text = Localization.GetText(titleSts[(int)tutorialTypeSet]);
        desText.text = Localization.GetText(desSts[(int)tutorialTypeSet]);

        // Deactivating the object, disabling the animator and resetting the moved object puts the
        // description back at its start, where it waits for StartTap to enable the animator.
        descriptionAnimation.gameObject.SetActive(false);
        descriptionAnimation.enabled = false;

        descriptionMoveObje.transform.localPosition = Vector3.zero;

        descriptionAnimation.gameObject.SetActive(true);
        tutorialTapFilter.gameObject.SetActive(true);

        judge.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);

        stateText.gameObject.SetActive(false);

        if (judgeOffWaitPlay != null)
        {
            StopCoroutine(judgeOffWaitPlay);
            judgeOffWaitPlay = null;
        }

        // 値を初期化する

        clearCount = 0;

        switch (tutorialTypeSet)
        {
            case TutorialType.Hit:
                clearMaxCount = 3;
                break;
            case TutorialType.SideHit:
                {
                    clearMaxCount = 2;

                    tutorialSideArea.gameObject.SetActive(true);

                    sideTutorialClearObje[0].gameObject.SetActive(true);
                    sideTutorialClearObje[1].gameObject.SetActive(true);
                }
                break;
            case TutorialType.AroundHit:
                {
                    clearMaxCount = 2;

                    tutorialAroundArea.gameObject.SetActive(true);

                    sideTutorialClearObje[2].gameObject.SetActive(true);
                    sideTutorialClearObje[3].gameObject.SetActive(true);
                }
                break;
            case TutorialType.Serve:
                clearMaxCount = 3;
                break;
            case TutorialType.Smash:
                clearMaxCount = 5;
                break;
            default:
                break;
        }

        // checkCount restarts for each stage, so the miss allowance applies to each stage on its
        // own.
        checkCount = 0;
        countText.text = clearCount + "/" + clearMaxCount;

        // Progress is stored only during a run that began before the tutorial was completed.
        if (tutorialNotEnd)
        {
            // 最後に表示したチュートリアルを表示していく
            if (SaveData.TutorialStatusNum <= tutorialTypeNumber[(int)tutorialTypeSet])
            {
                // Saves only when the stage is not behind the stored value. For example, a stored
                // 11 with AroundHit (21) saves 21 and sends history, while going back to Hit (1)
                // leaves 11 in place.
                SaveData.TutorialStatusNum = tutorialTypeNumber[(int)tutorialTypeSet];

                GameHistory.SendHstTutorial(null, null);
            }
        }
    }

    /// <summary>
    /// チュートリアル中のダイアログの表示・非表示
    /// </summary>
    /// <param name="active"></param>
    public void TutorialDialogActive(bool active)
    {
        // The dialog state sets the game controller's pause flag directly.
        gameController.pause = active;
    }

    /// <summary>
    /// タップして説明を終わらせる
    /// </summary>
    public void StartTap()
    {
        descriptionAnimation.enabled = true;

        tutorialTapFilter.gameObject.SetActive(false);

        StartCoroutine(StartWait());
    }

    /// <summary>
    /// 説明終了まで待つ
    /// </summary>
    /// <returns></returns>
    IEnumerator StartWait()
    {
        // Showing the judge area and unpausing wait until WaitForAnimation on the description
        // animator completes.
        yield return new WaitForAnimation(descriptionAnimation, 0);

        judge.gameObject.SetActive(true);
        TutorialDialogActive(false);
    }

    /// <summary>
    /// 次のシーンに移る処理
    /// </summary>
    public void TutorialEndButton()
    {
        // Runs the callback that was passed to TutorialStart.
        tutorialEndAction();
    }
}
