/*
 * Fills one name and percentage row by setting both labels from the strings given to PercentSet.
 */
using UnityEngine;

using UnityEngine.UI;

public class GachaPercentNode : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text percentText;

    public void PercentSet(string name, string percent)
    {
        nameText.text = name;
        percentText.text = percent;
    }
}
