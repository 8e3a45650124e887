/*
 * Pages through six help pages in a dialog, filling the title and description from paired
 * localization keys and showing the position, such as 3/6.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpCheck : MonoBehaviour
{
    [SerializeField]
    private Text dialogTitle;
    [SerializeField]
    private Text desText;
    [SerializeField]
    private Text helpCountText;
    private int helpNum;
    private string[] titleLocalizationKeys =
    {
        "h3",
        "h5",
        "h1",
        "h7",
        "h9",
        "h11"
    };
    private string[] desLocalizationKeys =
    {
        "h4",
        "h6",
        "h2",
        "h8",
        "h10",
        "h12"
    };

    public void HelpStart()
    {
        helpNum = 0;
        gameObject.SetActive(true);
        SetText();
    }
    public void HelpChange(bool next)
    {
        if (next)
        {
            helpNum++;
        }
        else
        {
            helpNum--;
        }
        // Paging wraps both ways: going back from the first page shows 6/6, and going forward from
        // the last returns to 1/6.
        if (helpNum < 0)
        {
            helpNum = titleLocalizationKeys.Length -1;
        }
        else if(titleLocalizationKeys.Length <= helpNum)
        {
            helpNum = 0;
        }
        SetText();
    }
    private void SetText()
    {
        dialogTitle.text = Localization.GetText(titleLocalizationKeys[helpNum]);
        // Both key arrays are indexed by helpNum, so they need the same length; the wrap uses the
        // title array's length.
        desText.text = Localization.GetText(desLocalizationKeys[helpNum]);
        helpCountText.text = (helpNum + 1).ToString() + "/" + titleLocalizationKeys.Length.ToString();
    }
}
