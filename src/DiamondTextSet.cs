using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Label eases toward the saved coin or diamond count instead of jumping.
/// </summary>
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
    private float nowDiamon;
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
        // Starts at the real count so enabling shows no count-up.
        nowDiamon = HaveNum();
        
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
        if (nowDiamon < HaveNum())
        {
            // Step is 1 plus a tenth of the gap, e.g. 0 toward 100 moves by 11 first, then smaller
            // steps; clamped so it never overshoots.
            nowDiamon += (1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10);
            if (nowDiamon > HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }
        if (nowDiamon > HaveNum())
        {
            nowDiamon -= (1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10);
            if (nowDiamon < HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }
        // Shows the truncated whole number while easing.
        uILabel.text = ((int)nowDiamon).ToString();
    }
    private int HaveNum()
    {
        int num = 0;
        if (itemType == ItemType.Coin)
        {
            num = SaveData.Coin;
        }
        else
        {
            num = SaveData.Diamond;
        }
        return num;
    }
}
