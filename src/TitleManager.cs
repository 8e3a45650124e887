/*
 * Runs the title scene. On Start it sets up the debug controls, fixes the screen resolution, plays
 * the title music and marks any reachable achievement or unfinished tutorial. One server-time
 * request then shows the sale marker and sets up the bonus mode button. Start next fetches general
 * data before offering the rating dialog, then initializes incentives and finally the login bonus.
 * Update forwards every frame to the bonus countdown and toggles the exit dialog on Escape.
 * Navigation methods write static fields that the next scene reads, such as the battle type or the
 * scene to return to, before fading out. The remaining public methods are debug buttons that edit
 * SaveData and PlayerPrefs directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.Json;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    private LoginBonusManager loginBonusManager;
    [SerializeField]
    private GameObject exitDialog;
    [SerializeField]
    private HelpCheck helpCheck;
    [SerializeField]
    private GameObject achieveCheck;
    [SerializeField]
    private DialogOpenClose tutorialDialog;
    [SerializeField]
    private DialogOpenClose diamondReturnDialog;//11ラケGacha不具合の為
    [SerializeField]
    private Image specialSaleFlag;
    [SerializeField]
    private BonusModeManager bonusModeManager;
    [SerializeField]
    private GeneralController generalController;
    [SerializeField]
    private ReviewManager secondRateDialog;
    [SerializeField]
    private IncentiveManager incentiveManager;

    /// <summary>
    /// Static, so the size measured on the first title load is kept for later loads in the same
    /// run.
    /// </summary>
    public static int ScreenHeight;
    public static int ScreenWidth;
    public static bool ScreenFix;



    public static bool FirstTitleCheck = false;

    [Header("Debug用")]
    [SerializeField]
    private GameObject debugParent;
    [SerializeField]
    private GameObject debugUis;
    [SerializeField]
    private GameObject debugActiveChangeButton;
    /// <summary>
    /// Static, so the debug panel's shown or hidden state survives returning to the title.
    /// </summary>
    private static bool debugUiActive = false;

    [SerializeField]
    private int addCoin = 1000;
    [SerializeField]
    private int addDiamod = 1000;

    private void Awake()
    {
    }

    private void Start()
    {
        DebugInitialize();
        StartCoroutine(GetScreenValue());
        Initialize();
        if (FirstTitleCheck)
        {
            // Cleared before FirstInitialize runs, so the correction runs once each time the flag
            // is set.
            FirstTitleCheck = false;
            FirstInitialize();
        }
        // The rating check runs only after the general data request reports back through this
        // callback.
        generalController.GeneralGet(() =>
        {
            secondRateDialog.RateCheck(0);
        });
        incentiveManager.Initialize();
        //特売、ログインボーナスは最新の情報見てから
        //キャンペーン広告類も内蔵しているため
        loginBonusManager.Initialize(); 
    }



    public IEnumerator GetScreenValue()
    {
        // Waits one frame before reading Screen; after the first measurement, the stored size is
        // reapplied as full screen on every load.
        yield return null;
        if (!ScreenFix)
        {
            ScreenHeight = Screen.height;
            ScreenWidth = Screen.width;
            ScreenFix = true;
        }
        Screen.SetResolution(ScreenWidth, ScreenHeight, true);
    }


    private void Initialize()
    {
        Input.multiTouchEnabled = false;
        SoundManager.PlayBgm(SoundName.Bgm.BGM_Title);
        AchieveClearCheck();

        // 0 means the tutorial is unfinished, so the tutorial dialog opens and a tutorial history
        // record is sent with no callbacks.
        if (SaveData.TutorialEnd == 0)
        {
            tutorialDialog.gameObject.SetActive(true);
            JALNEDOR.GameHistory.SendHstTutorial(null, null);
        }
        // Server time drives both the sale marker and the bonus cooldown; on failure only the sale
        // marker is hidden, and BonusModeSet is not called.
        JALNEDOR.BadmintonUser.DataBaseTime(
                (json) =>
                {
                    // DateTime.Parse throws on a malformed server string.
                    DateTime now = DateTime.Parse(json.serverDateTime);
                    MainManager.Instance.SaleShopCheckAction(now, specialSaleFlag.gameObject, null);
                    bonusModeManager.BonusModeSet(now);
                    return;
                },
                () =>
                {
                    specialSaleFlag.gameObject.SetActive(false);
                    return;
                }
                );
    }

    private void FirstInitialize()
    {
        ElevenGachaBugCheck();
    }

    private void Update()
    {
        // BonusModeManager has no Update of its own, so its countdown advances only through this
        // call.
        bonusModeManager.BobuModeManagerUpdate();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackEndDialog();
        }
    }

    //11ラケ未合成ガチャの不具合補正(11ラケ確登場前に他ラケまで11に)
    private void ElevenGachaBugCheck()
    {
        RacketMst[] msts = MstData.RacketMsts;
        int returnDiamondCount = 0;
        // Any skill level above 10 is cut to 10 and refunded at 1000 diamonds per excess level;
        // for example, levels 12 and 11 give 3 excess levels, 3000 diamonds, and the dialog opens.
        for (int i = 0; i < msts.Length; i++)
        {
            int racketSkilllevel = SaveData.GetRacketSkillLevel(msts[i].id);
            if (racketSkilllevel > 10)
            {
                returnDiamondCount += racketSkilllevel - 10;
                SaveData.SetRacketSkillLevel(msts[i].id, 10);
            }
        }
        // When no level is above 10, no save data changes and no dialog appears.
        if (returnDiamondCount > 0)
        {
            SaveData.Diamond += returnDiamondCount * 1000;
            diamondReturnDialog.gameObject.SetActive(true);
        }
    }


    public void GameMove()
    {
        SceneChange.FadeInOut(SceneName.Game.ToString());
    }

    public void BonusStageMove()
    {
        // The static battle type must be set before the fade so the game scene runs bonus mode;
        // BonusModeManager.BonusModeStart calls this.
        GameController.BattleTypeSet = GameController.BattleType.BonusMode;
        SceneChange.FadeInOut(SceneName.Game);
    }

    public void HelpCheck()
    {
        helpCheck.HelpStart();
    }

    public void AchieveMove()
    {
        AchievementManager.BackScene = SceneName.Title;
        SceneChange.FadeInOut(SceneName.Achievement);
    }

    //返るボタンを押したときの処理
    private void BackEndDialog()
    {
        // Escape opens the exit dialog if it is closed and closes it if it is open.
        exitDialog.gameObject.SetActive(!exitDialog.gameObject.activeSelf);
    }

    public void ExitAction()
    {
    }

    public void RacketSelectMove()
    {
        // Tells the racket selection scene to return to the title.
        RacketSelectManager.backSceneName = SceneName.Title;
        SceneChange.FadeInOut(SceneName.RacketSelect);
    }

    private void AchieveClearCheck()
    {
        AchievementMst[] achievementMsts = MstData.AchievementMsts;
        bool check = false;
        // Achievements with state 1 or more are skipped; the first remaining one whose current
        // value reaches its target shows the marker and ends the loop.
        for (int i = 0; i < achievementMsts.Length; i++)
        {
            int achieveValue = achievementMsts[i].achieveValue;
            int value = 0;
            if (SaveData.GetAchievementState(achievementMsts[i].id) >= 1)
            {
                continue;
            }
            switch (achievementMsts[i].achieveType)
            {
                case AchieveType.RallyCountMax:
                    value = SaveData.RallyCountMax;
                    break;
                case AchieveType.PlayTime:
                    // Play time is divided by 3600 and truncated; for example, 5400 gives 1.
                    value = (int)(MainManager.Instance.PlayTime / 3600f);
                    break;
                case AchieveType.ShuttleHit:
                    value = SaveData.ShuttleHitCount;
                    break;
                case AchieveType.MedalCount:
                    int allMedalCount = SaveData.AllMedalCount();
                    value = allMedalCount;
                    break;
                case AchieveType.CoinGet:
                    value = SaveData.GetCoinAllCount;
                    break;
                case AchieveType.BattleCount:
                    value = SaveData.BattleAllCount;
                    break;
                case AchieveType.LoginCount:
                    value = SaveData.TotalLogin;
                    break;
                // Unknown types keep value 0, so they count as reached only when the target is 0
                // or less.
                default:
                    break;
            }
            if (achieveValue <= value)
            {
                check = true;
                break;
            }
        }
        // When there are no achievements or none is reached, the marker is hidden.
        achieveCheck.gameObject.SetActive(check);
    }


    public void TutorialStart()
    {
        GameController.BattleTypeSet = GameController.BattleType.Tutorial;
        TutorialManager.StartTutorialType = TutorialManager.TutorialType.Hit;
        TutorialManager.OnlyTutorial = false;
        SceneChange.FadeInOut(SceneName.Game);
    }

    public void TutorialSkip()
    {
        SaveData.TutorialEnd = 1;
        SaveData.TutorialStatusNum = 101;
        // Only a successful send sets TutorialEndHistorySend; no failure callback is given, so the
        // flag stays unchanged on failure.
        JALNEDOR.GameHistory.SendHstTutorial(
                                (json) =>
                                {
                                    SaveData.TutorialEndHistorySend = 1;
                                    return;
                                },
                                null
                                );
        tutorialDialog.gameObject.SetActive(false);
        // Start has already called this once; it is called again here after the tutorial flags are
        // saved.
        loginBonusManager.Initialize();
    }

    private void DebugInitialize()
    {
        debugParent.gameObject.SetActive(GameController.IsDebug);
        // The remembered inner panel state applies only in debug mode; otherwise the whole debug
        // parent is hidden.
        if (GameController.IsDebug)
        {
            debugUis.gameObject.SetActive(debugUiActive);
        }
    }

    //デバッグ用のボタン
    public void CoinAdd()
    {

        // Coins are added only when MainManager exists.
        if (MainManager.Instance != null)
        {
            SaveData.CoinAdd(addCoin);
        }
    }

    //コインとダイアの０にするボタン
    public void CoinReset()
    {
        SaveData.Coin = 0;
    }

    public void DiamondAdd()
    {
        SaveData.DiamondAdd(addDiamod);
    }

    public void DiamondReset()
    {
        SaveData.Diamond = 0;
    }

    public void GameReset()
    {
        // The generated id is read before DeleteAll wipes every PlayerPrefs key and is written
        // back afterwards, so it survives the reset; racket 1 is restored to level 1 and
        // everything is saved at once.
        string generateId = SaveData.GenerateId;
        MainManager.Instance.PlayTimeReset();
        PlayerPrefs.DeleteAll();
        SaveData.GenerateId = generateId;
        SaveData.SetRacketLevel(1, 1);
        PlayerPrefs.Save();
    }

    public void DebugActiveChange()
    {
        debugUiActive = debugUiActive ? false : true;
        debugUis.gameObject.SetActive(debugUiActive);
    }

    public void DebugModeChange()
    {
        bool check = GameController.IsDebug ? false : true;
        GameController.IsDebug = check;
        // The panel shows only when debug mode is on and the panel was left open.
        debugUis.gameObject.SetActive(check && debugUiActive);
        debugActiveChangeButton.gameObject.SetActive(check);
    }

    public void AllRacketOpen()
    {
        // Racket ids are taken as 1 up to the number of master entries; only levels at 0 are
        // raised to 1, and higher levels are left as they are.
        for (int i = 0; i < MstData.RacketMsts.Length; i++)
        {
            if (SaveData.GetRacketLevel(i + 1) == 0)
            {
                SaveData.SetRacketLevel(i + 1, 1);
            }
            if (SaveData.GetRacketSkillLevel(i + 1) == 0)
            {
                SaveData.SetRacketSkillLevel(i + 1, 1);
            }
        }
    }

    public void AllRacketReset()
    {
        // Every level and skill level is zeroed, then racket 1 gets level 1 back and the selection
        // index returns to 0.
        for (int i = 0; i < MstData.RacketMsts.Length; i++)
        {
            if (SaveData.GetRacketLevel(i + 1) > 0)
            {
                SaveData.SetRacketLevel(i + 1, 0);
            }
            if (SaveData.GetRacketSkillLevel(i + 1) > 0)
            {
                SaveData.SetRacketSkillLevel(i + 1, 0);
            }
        }
        SaveData.SetRacketLevel(1, 1);
        SaveData.SelectRacketNumber = 0;
        // PlayerPrefs.Save writes the changes to storage immediately instead of waiting for the
        // app to quit.
        PlayerPrefs.Save();
    }

}
