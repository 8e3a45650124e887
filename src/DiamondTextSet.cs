/*
 * Shows the player's coin or diamond count from SaveData in a Text label, moving the displayed
 * number toward the saved value each frame instead of jumping straight to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondTextSet : MonoBehaviour
{
    public enum ItemType
    {
        Coin,
        Diamond
    }
    public ItemType itemType;
    [SerializeField]
    private Text uILabel;
    private float shownCount;
    void OnValidate()
    {
        if (uILabel == null)
        {
            uILabel = gameObject.GetComponent<Text>();
        }
    }
    void OnEnable()
    {
        if (uILabel == null)
        {
            uILabel = gameObject.GetComponent<Text>();
        }
        if (uILabel != null)
        {
            uILabel.text = HaveNum().ToString();
        }
        // Enabling snaps the shown value to the current count, so only changes made while enabled
        // are animated.
        shownCount = HaveNum();
        
    }
    void Update()
    {
        if (uILabel != null)
        {
            CoinCheck();
        }
    }
    private void CoinCheck()
    {
        if (shownCount < HaveNum())
        {
            // For non-negative counts the step is 1 plus a tenth of the gap: going from 0 toward
            // 100, the shown value goes to 11, then 20.9, and the clamp stops it from
            // overshooting.
            shownCount += (1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(shownCount)) / 10);
            if (shownCount > HaveNum())
            {
                shownCount = HaveNum();
            }
        }
        if (shownCount > HaveNum())
        {
            shownCount -= (1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(shownCount)) / 10);
            if (shownCount < HaveNum())
            {
                shownCount = HaveNum();
            }
        }
        uILabel.text = ((int)shownCount).ToString();
    }
    private int HaveNum()
    {
        if (itemType == ItemType.Coin)
        {
            return SaveData.Coin;
        }
        return SaveData.Diamond;
    }
}
