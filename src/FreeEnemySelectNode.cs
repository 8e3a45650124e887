/*
 * Shows one CPU opponent in the free-battle list, with the opponent's id as its level label and
 * its earned medals. It highlights itself when it is the selected CPU and passes its CPU number to
 * FreeBattleManager when chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeEnemySelectNode : MonoBehaviour
{
    [SerializeField]
    private FreeBattleManager freeBattleManager;
    private CpuMst cpuMst;
    private int cpuNum;
    private int nodeNumber;
    
    [SerializeField]
    private Image frame;
    [SerializeField]
    private Sprite[] frameSprite;
    [SerializeField]
    private Image[] medals;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Color[] levelTextColor;
    public void NodeSet(CpuMst cpuMst, int nodeNumber, int selectCpuNum)
    {
        this.cpuMst = cpuMst;
        this.nodeNumber = nodeNumber;
        cpuNum = MstData.CpuMstNumberFromId(cpuMst.id);
        SelectCheck(selectCpuNum);
        int clearCount = SaveData.GetFreeBattleMedal(cpuMst.id);
        for (int i = 0; i < medals.Length; i++)
        {
            // Shows the first clearCount medals: 2 clears with three medal images shows the first
            // two, and 0 hides them all.
            medals[i].gameObject.SetActive(i+1 <= clearCount);
        }
        levelText.text = cpuMst.id.ToString();

    }

    public void SelectCheck(int selectCpuNum)
    {
        // Index 1 is the selected look and 0 the normal one, for both the frame sprite array and
        // the text colour array.
        int colorNum = cpuNum == selectCpuNum ? 1 : 0;
        frame.sprite = frameSprite[colorNum];
        levelText.color = levelTextColor[colorNum];
    }

    public void CpuSelect()
    {
        freeBattleManager.CpuSelect(cpuNum);
    }
}
