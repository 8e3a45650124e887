/*
 * Decides when to show a rating prompt and drives the dialog chain that follows it. RateCheck
 * checks a once-per-session title flag, a saved already-asked flag, server switches and
 * thresholds, SaveData counters and tutorial completion. Initialize then requires a win value of
 * zero, marks the prompt as used and opens the first dialog. The button handlers move from the
 * first dialog either to the rating dialog or to a feedback input dialog that sends text through
 * FeedBackManager, and from there to a final dialog.
 */
using UnityEngine;
using JALNEDOR.FeedBack;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReviewManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it lasts only for the running session; it limits the title-scene check to one
    /// attempt per launch.
    /// </summary>
    public static bool TitleRateShownFlg;

    public static string secondRateMeesageString = "ボウリングを\n楽しんで頂けてますか？";
    public static string secondRateButtonYString = "はい";
    public static string secondRateButtonNoString = "あんまり";

    public static string secondRateMeesageStringEN = "Do you enjoy bowling?";
    public static string secondRateButtonYStringEN = "Yes";
    public static string secondRateButtonNoStringEN = "No";

    [SerializeField]
    private GameObject dialog1;
    [SerializeField]
    private GameObject dialog2;
    [SerializeField]
    private GameObject dialog3;
    [SerializeField]
    private GameObject rateDialog;

    [SerializeField]
    private InputField inputField;

    [SerializeField]
    private Text secondRateMeesageText;

    [SerializeField]
    private Text secondRateButtonYText;

    [SerializeField]
    private Text secondRateButtonNoText;

    private bool IsTitle
    {
        get
        {
            return Application.loadedLevelName == SceneName.Title.ToString();
        }
    }

    public bool RateCheck(int win)
    {
        if(IsTitle)
        {
            if(TitleRateShownFlg)
            {
                return false;
            }
            // Set before the remaining checks, so a title check that is rejected further down
            // still uses up this session's attempt.
            TitleRateShownFlg = true;
        }

        if(SaveData.SecondAppRateFlg == 1)
        {
            return false;
        }

        if(!IsTitle)
        {
            if(ServerSave.RateDialogUse == 0)
            {
                return false;
            }

            // Counters advance before the tutorial and win checks, so calls that are rejected
            // later still count. With RateDialogShowCount 3, the third call from a count of zero
            // reaches 3 and passes.
            SaveData.AppRateCount++;

            if(SaveData.AppRateCount < ServerSave.RateDialogShowCount)
            {
                return false;
            }
        }
        else
        {
            if(ServerSave.TitleRateDialogUse == 0)
            {
                return false;
            }

            SaveData.TitleAppRateCount++;

            if(SaveData.TitleAppRateCount < ServerSave.TitleRateDialogShowCount)
            {
                return false;
            }
        }

        if (SaveData.TutorialEnd == 0)
        {
            return false;
        }

        return Initialize(win);
    }

    private bool Initialize(int win)
    {
        if (win != 0)
        {
            return false;
        }

        if (SaveData.SecondAppRateFlg == 1)
        {
            return false;
        }

        // Set before the dialog opens, so the prompt shows at most once whatever the player
        // answers; RateCheck and this method both return false once it is 1.
        SaveData.SecondAppRateFlg = 1;

        LanguageSet();

        dialog1.gameObject.SetActive(true);

        return true;
    }

    /// <summary>
    /// Japanese gets the Japanese strings, and every other language falls back to English.
    /// </summary>
    private void LanguageSet()
    {
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            secondRateMeesageText.text = secondRateMeesageString;
            secondRateButtonYText.text = secondRateButtonYString;
            secondRateButtonNoText.text = secondRateButtonNoString;
        }
        else
        {
            secondRateMeesageText.text = secondRateMeesageStringEN;
            secondRateButtonYText.text = secondRateButtonYStringEN;
            secondRateButtonNoText.text = secondRateButtonNoStringEN;
        }
    }

    public void DialogPositive1()
    {
        dialog1.gameObject.SetActive(false);
        rateDialog.gameObject.SetActive(true);
    }

    public void Dialognegative1()
    {
        dialog1.gameObject.SetActive(false);
        dialog2.gameObject.SetActive(true);
    }

    public void DialogPositive2()
    {
        // An empty input keeps dialog2 open and sends nothing.
        if (string.IsNullOrEmpty(inputField.text))
        {
            return;
        }

        dialog2.gameObject.SetActive(false);
        dialog3.gameObject.SetActive(true);

        FeedBackManager.Send(SaveData.GenerateId, 1,
                             inputField.text, Application.version, null, null);
    }

    public void Dialognegative2()
    {
        dialog2.gameObject.SetActive(false);
    }

    public void DialogPositive3()
    {
        dialog3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the first dialog directly, skipping every check and leaving the flags and counters
    /// unchanged.
    /// </summary>
    public void DialogDebugButton()
    {
        dialog1.gameObject.SetActive(true);
    }
}
