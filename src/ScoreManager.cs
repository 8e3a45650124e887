/*
 * Keeps the score of a match made of several games and mirrors it into on-screen texts and
 * animators. Initialize sizes the per-game score lists, and each point goes through AddScoreCheck.
 * GameGetCheck then decides whether the current game is over, advances nowGame and resets the
 * rally scores, and GameEndNumber reads the list of game winners to report the match result.
 * player1Score and player2Score hold only the current game, while the per-game lists keep every
 * game's final score and feed Result's coin and medal totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スコア
/// </summary>
public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// プレイヤー１のスコア
    /// </summary>
    int player1Score = 0;

    /// <summary>
    /// プレイヤー２のスコア
    /// </summary>
    int player2Score = 0;

    /// <summary>
    /// 各ゲームのスコアリスト
    /// </summary>
    List<int> player1GameScores = new List<int>();

    /// <summary>
    /// 各ゲームのスコアリスト
    /// </summary>
    List<int> player2GameScores = new List<int>();

    /// <summary>
    /// ゲームの取得者
    /// </summary>
    List<bool> gameGetIsPlayer1 = new List<bool>();

    /// <summary>
    /// 現在のゲーム数
    /// </summary>
    int nowGame = 0;

    /// <summary>
    /// ゲームで取得に必要なポイント
    /// </summary>
    [SerializeField]
    int gamePoint = 21;

    /// <summary>
    /// 最大ゲーム数
    /// </summary>
    [SerializeField]
    int maxGame = 3;

    [SerializeField]
    GameController gameController;

    [SerializeField]
    Text player1ScoreText;

    [SerializeField]
    Text player2ScoreText;

    [SerializeField]
    Text player1GameText;

    [SerializeField]
    Text player2GameText;

    [SerializeField]
    Text player1OldScoreText;
    
    [SerializeField]
    Text player2OldScoreText;
    
    [SerializeField]
    Text player1OldGameText;

    [SerializeField]
    Text player2OldGameText;

    [SerializeField]
    Animator score;

    [SerializeField]
    Animator leftScoreAnimator;

    [SerializeField]
    Animator rightScoreAnimator;

    [SerializeField]
    Animator leftGameAnimator;

    [SerializeField]
    Animator rightGameAnimator;

    /// <summary>
    /// Handle of the running ScoreActiveControl coroutine, kept so a new point can stop it and
    /// restart the three-second display.
    /// </summary>
    IEnumerator scoreActiveControl;

    public int GetPlayer1Score
    {
        get { return player1Score; }
    }

    public int GetPlayer2Score
    {
        get { return player2Score; }
    }

    public List<int> Player1GameScores
    {
        get { return player1GameScores; }
    }

    public List<int> Player2GameScores
    {
        get { return player2GameScores; }
    }

    public int GetNowGame
    {
        get { return nowGame; }
    }

    private void OnEnable()
    {
        // The score popup starts hidden each time the component is enabled. ScoreActiveControl
        // shows it after a point.
        score.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(int gamePoint, int maxGame)
    {
        this.gamePoint = gamePoint;
        this.maxGame = maxGame;
        // Appends maxGame zero entries to each list. AddScoreCheck writes into the entry at
        // nowGame, so nowGame must stay below the list length.
        for (int i = 0; i < maxGame; i++)
        {
            player1GameScores.Add(0);
            player2GameScores.Add(0);
        }
        nowGame = 0;
        player1Score = player1GameScores[nowGame];
        player2Score = player2GameScores[nowGame];

        // Animators stay off until a point or a game is won. ScoreActiveControl switches them back
        // off after its delay.
        leftScoreAnimator.enabled = false;
        rightScoreAnimator.enabled = false;
        leftGameAnimator.enabled = false;
        rightGameAnimator.enabled = false;

        player1ScoreText.text = player1Score.ToString();
        player2ScoreText.text = player2Score.ToString();
        player1GameText.text = "0";
        player2GameText.text = "0";

        AllCountCheck();
    }

    /// <summary>
    /// 得点
    /// </summary>
    /// <param name="pointIsPlayer1"></param>
    public void AddScoreCheck(bool pointIsPlayer1, int addPoint = 1)
    {
        if (pointIsPlayer1)
        {
            player1Score += addPoint;
            player1GameScores[nowGame] = player1Score;
            ScoreCountCheck();
            leftScoreAnimator.enabled = true;
        }
        else
        {
            player2Score += addPoint;
            player2GameScores[nowGame] = player2Score;
            ScoreCountCheck();
            rightScoreAnimator.enabled = true;
        }

        // Stopping the earlier coroutine and hiding the popup restarts the three-second display
        // from this point, so two quick points do not hide it early.
        if (scoreActiveControl != null)
        {
            StopCoroutine(scoreActiveControl);
            score.gameObject.SetActive(false);
        }

        scoreActiveControl = ScoreActiveControl();
        StartCoroutine(scoreActiveControl);
    }

    /// <summary>
    /// ゲーム取得のチェック
    /// </summary>
    public bool GameGetCheck()
    {
        bool gameGet = false;

        // A game is won by reaching gamePoint with a lead of two, or outright at 30. With
        // gamePoint 21, 21-19 wins, 21-20 does not, and 30-29 wins. Player one is tested first.
        if ((player1Score >= gamePoint && player1Score - player2Score >= 2) || player1Score >= 30)
        {
            gameGetIsPlayer1.Add(true);
            gameGet = true;
            leftGameAnimator.enabled = true;
        }
        else if ((player2Score >= gamePoint && player2Score - player1Score >= 2) || player2Score >= 30)
        {
            gameGetIsPlayer1.Add(false);
            gameGet = true;
            rightGameAnimator.enabled = true;
        }

        // After a game, the rally scores reset to 0, but the per-game lists keep the finished
        // game's score. nowGame moves on to the next list entry.
        if (gameGet)
        {
            nowGame++;
            player1Score = 0;
            player2Score = 0;
            AllCountCheck();
        }

        return gameGet;
    }

    /// <summary>
    /// エンドゲームの確認
    /// </summary>
    /// <returns></returns>
    public int GameEndNumber()
    {
        int p1Num = 0;
        int p2Num = 0;

        for (int i = 0; i < gameGetIsPlayer1.Count; i++)
        {
            if (gameGetIsPlayer1[i])
            {
                p1Num++;
            }
            else
            {
                p2Num++;
            }
        }

        // The number of games needed to win is a majority of maxGame: 3 gives 2, 5 gives 3 and 1
        // gives 1. Returns 0 when player one has it, 1 for player two and 2 while undecided.
        int winNum = maxGame / 2 + 1;
        
        if (p1Num >= winNum)
        {
            return 0;
        }
        else if (p2Num >= winNum)
        {
            return 1;
        }

        return 2;
    }
    
    public void GameCountCheck()
    {
        // The previous texts are copied into the Old fields before the new values are written, so
        // both the old and the new counts are on screen.
        player1OldGameText.text = player1GameText.text;
        player2OldGameText.text = player2GameText.text;
        int player1 = GetPlayerGameCount(true);
        int player2 = GetPlayerGameCount(false);
        player1GameText.text = player1.ToString();
        player2GameText.text = player2.ToString();
    }

    public int GetPlayerGameCount(bool player1)
    {
        int count = 0;
        for (int i = 0; i < gameGetIsPlayer1.Count; i++)
        {
            if (gameGetIsPlayer1[i] == player1)
            {
                count++;
            }
        }
        return count;
    }

    public int GetGameCount
    {
        get
        {
            return gameGetIsPlayer1.Count;
        }
    }

    /// <summary>
    /// スコアテキストの更新
    /// </summary>
    public void ScoreCountCheck()
    {
        // Same old-then-new copy as GameCountCheck, for the current game's points.
        player1OldScoreText.text = player1ScoreText.text;
        player2OldScoreText.text = player2ScoreText.text;
        player1ScoreText.text = player1Score.ToString();
        player2ScoreText.text = player2Score.ToString();
    }

    IEnumerator ScoreActiveControl()
    {
        // Shows the popup for three seconds, then hides it and turns off all four animators.
        score.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        score.gameObject.SetActive(false);

        leftScoreAnimator.enabled = false;
        rightScoreAnimator.enabled = false;
        leftGameAnimator.enabled = false;
        rightGameAnimator.enabled = false;
    }

    public void AllCountCheck()
    {
        ScoreCountCheck();
        GameCountCheck();
    }

    /// <summary>
    /// メインプレイヤー１合計ポイントの取得
    /// </summary>
    /// <returns></returns>
    public int Player1AllPoint()
    {
        int ret = 0;

        // Sums every entry, including the zeros of games never played.
        for(int i = 0; i < player1GameScores.Count; i++)
        {
            ret += player1GameScores[i];
        }

        return ret;
    }

    /// <summary>
    /// メインプレイヤー２合計ポイントの取得
    /// </summary>
    /// <returns></returns>
    public int Player2AllPoint()
    {
        int ret = 0;

        for (int i = 0; i < player2GameScores.Count; i++)
        {
            ret += player2GameScores[i];
        }

        return ret;
    }

    /// <summary>
    /// 強制ゲーム勝利
    /// </summary>
    public void ForcedWin()
    {
        ForcedGameEnd(true);
    }

    /// <summary>
    /// 強制ゲーム敗北
    /// </summary>
    public void ForcedLose()
    {
        ForcedGameEnd(false);
    }

    /// <summary>
    /// 強制ゲーム終了
    /// </summary>
    /// <param name="win"></param>
    void ForcedGameEnd(bool win)
    {
        // Replaces the winner list with maxGame entries that all go to the same side, and writes
        // gamePoint to 0 for every game. With maxGame 3, gamePoint 21 and win true, this gives
        // three 21-0 games, and GameEndNumber returns 0. nowGame is left unchanged, and the rally
        // scores end at the last game's values.
        gameGetIsPlayer1 = new List<bool>();

        for(int i = 0; i < maxGame; i++)
        {
            if(win)
            {
                player1Score = gamePoint;
                player2Score = 0;
                player1GameScores[i] = gamePoint;
                player2GameScores[i] = 0;
            }
            else
            {
                player1Score = 0;
                player2Score = gamePoint;
                player1GameScores[i] = 0;
                player2GameScores[i] = gamePoint;
            }

            gameGetIsPlayer1.Add(win);
        }

        AllCountCheck();
    }
}
