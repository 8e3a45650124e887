/*
 * Provides one match-length option in a dropdown, labelled from the free-battle master row at its
 * index. When picked, it reports that index and label to FreeBattleManager and closes the
 * dropdown. Its frame shows only when it matches the current selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGameTimeNode : MonoBehaviour
{
    [SerializeField]
    private FreeBattleManager freeBattleManager;
    [SerializeField]
    private GameObject dropDown;
    [SerializeField]
    private Image selectFrame;
    [SerializeField]
    private Text gameTimeTaxt;
    private int gameTimeNum;


    public void GameTimeNodeSet(int gameTimeNum)
    {
        this.gameTimeNum = gameTimeNum;
        FreeBattleMst freeBattleMst = MstData.FreeBattleMsts[gameTimeNum];
        int pointCount = freeBattleMst.pointCount;
        int gameCount = freeBattleMst.gameCount;
        // The "60" text takes the point count as argument 0 and the game count as argument 1.
        gameTimeTaxt.text = string.Format(Localization.GetText("60"), pointCount, gameCount);
  
    }

    public void GameTimeSelect()
    {
        freeBattleManager.GameTimeSelect(gameTimeNum, gameTimeTaxt.text);
        dropDown.gameObject.SetActive(false);
    }

    public void SelectFrameCheck(int selectGameTimeNum)
    {
        // Only a node whose stored index equals selectGameTimeNum shows its frame; all others hide
        // theirs.
        selectFrame.gameObject.SetActive(selectGameTimeNum == gameTimeNum);
    }
}
