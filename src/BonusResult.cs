/*
 * Shows the bonus-stage result and turns the score into a diamond reward, which is displayed,
 * added to the save data and recorded in the game history.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusResult : MonoBehaviour
{
    [SerializeField]
    private GameController gameController;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text rewardNumText;
    [SerializeField]
    private float scoreCorrection = 10f;

    public void ResultSet(int score)
    {
        gameObject.SetActive(true);
        scoreText.text = score.ToString();
        // The cast truncates: score 7 with correction 10 gives 70, while a correction of 0.25
        // gives 1 (1.75 cut down).
        int getDiamond = (int)(score * scoreCorrection);
        rewardNumText.text = getDiamond.ToString();
        SaveData.DiamondAdd(getDiamond);
        //保存
        JALNEDOR.GameHistory.InsertDiamondGet("ボーナスステージ", 7, getDiamond, SaveData.Diamond, 0);

        gameObject.SetActive(true);
    }
}
