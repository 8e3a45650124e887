/*
 * Fills one result panel with up to three per-game scores and each player's games won. It hides
 * the slots of games that were not part of the match or were not played.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultScore : MonoBehaviour
{
    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField]
    CanvasGroup[] scores;

    /// <summary>
    /// プレイヤー１のスコア
    /// </summary>
    [SerializeField]
    Text[] player1ScoreTexts;

    /// <summary>
    /// プレイヤー２のスコア
    /// </summary>
    [SerializeField]
    Text[] player2ScoreTexts;

    /// <summary>
    /// プレイヤー１のゲーム数
    /// </summary>
    [SerializeField]
    Text player1GameCountText;

    /// <summary>
    /// プレイヤー２のゲーム数
    /// </summary>
    [SerializeField]
    Text player2GameCountText;

    /// <summary>
    /// スコアセット
    /// </summary>
    /// <param name="player1Scores"></param>
    /// <param name="player2Scores"></param>
    /// <param name="playGameCount"></param>
    /// <param name="player1GameCount"></param>
    /// <param name="player2GameCount"></param>
    public void ScoreSet(List<int> player1Scores, List<int> player2Scores, int playGameCount, int player1GameCount, int player2GameCount, int maxGameCount)
    {
        // Always walks three slots, so scores and both text arrays need at least three entries.
        // The score lists need an entry for each i below maxGameCount.
        for (int i = 0, max = 3; i < max; i++)
        {
            if (i >= maxGameCount)
            {
                scores[i].gameObject.SetActive(false);
                scores[i].alpha = 0;
            }
            else
            {
                player1ScoreTexts[i].text = player1Scores[i].ToString();
                player2ScoreTexts[i].text = player2Scores[i].ToString();

                // A slot within the match length but past the played games still gets its texts
                // written, then is hidden. With maxGameCount 3 and playGameCount 2, slots 0 and 1
                // show and slot 2 is hidden.
                if (i >= playGameCount)
                {
                    scores[i].gameObject.SetActive(false);
                    scores[i].alpha = 0;
                }
                else
                {
                    scores[i].alpha = 1;
                }
            }
        }

        player1GameCountText.text = player1GameCount.ToString();
        player2GameCountText.text = player2GameCount.ToString();
    }
}
