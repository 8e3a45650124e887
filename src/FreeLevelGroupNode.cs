/*
 * Provides one level-range option in a dropdown. When picked, it hands its group number and label
 * to FreeBattleManager and closes the dropdown, and its frame shows when its group is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeLevelGroupNode : MonoBehaviour
{
    [SerializeField]
    private FreeBattleManager freeBattleManager;
    [SerializeField]
    private GameObject dropDown;
    [SerializeField]
    private Image selectFrame;
    [SerializeField]
    private Text levelText;
    private int groupNumber;


    public void LevelGroupSet(int groupNumber, int nodeMaxCont)
    {
        this.groupNumber = groupNumber;
        // Groups are zero-based blocks of nodeMaxCont levels: with 10 per group, group 0 gives
        // Lv.1～Lv.10 and group 2 gives Lv.21～Lv.30.
        int min = groupNumber * nodeMaxCont + 1;
        int max = (groupNumber + 1) * nodeMaxCont;
        levelText.text = "Lv." + min.ToString() + "～Lv." + max.ToString();
    }

    public void GroupSelect()
    {
        freeBattleManager.LevelGroupSelect(groupNumber, levelText.text);
        dropDown.gameObject.SetActive(false);
    }

    public void SelectFrameCheck(int selectGroupNumber)
    {
        selectFrame.gameObject.SetActive(selectGroupNumber == groupNumber);
    }
}
