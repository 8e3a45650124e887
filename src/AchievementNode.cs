/*
 * Presents one achievement as a list row. The row is shown only when every lower tier of the same
 * type has been claimed; it shows progress and reward, and on a claim it grants the reward, saves
 * the claimed state and asks the manager to refresh every row. AchieveNodeSet must run first,
 * since it sets the master, the shown flag and the pointer data that NodeUpdate uses each frame to
 * hide rows far from the canvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AchievementNode : MonoBehaviour
{
    [SerializeField]
    private AchievementManager achievementManager = null;
    [SerializeField]
    private RectTransform rectTransform = null;
    [SerializeField]
    private GameObject parent = null;
    [SerializeField]
    private Image frame = null;
    [SerializeField]
    private Image clearFrame = null;
    [SerializeField]
    private Text checkCount = null;
    [SerializeField]
    private Text desText = null;
    [SerializeField]
    private GameObject[] rewardObjes = null;
    [SerializeField]
    private Text diaCoinVoluneText = null;
    [SerializeField]
    private Image diaCoinIcon = null;
    [SerializeField]
    private Sprite[] diaCoinSprite = null;
    [SerializeField]
    private Image racketIcon = null;
    [SerializeField]
    private Image statusImage = null;
    [SerializeField]
    private Sprite[] statusSprites = null;
    [SerializeField]
    private Sprite[] statusEngSprites = null;

    private AchievementMst achievementMst;
    public AchievementMst GetAchievementMst
    {
        get { return achievementMst; }
    }

    private bool checkOn = false;
    public bool CheckOn
    {
        get { return checkOn; }
    }
    private int clearNum = 0;
    private int nodeNum = 0;

    [SerializeField]
    private RectTransform canvas = null;
    private PointerEventData eventData;
    private bool active = true;
    public void AchieveNodeSet(int achieveNum, int nodeNum)
    {
        // achieveNum is an index into the master array, not an id.
        achievementMst = MstData.AchievementMsts[achieveNum];
        BeforeAchieveClearCheck();
        // Rows with an unclaimed lower tier are deactivated and skip the rest of setup; NodeUpdate
        // and ClearStatusCheck return early for them.
        gameObject.SetActive(checkOn);
        if (!checkOn)
        {
            return;
        }
        string desStr = achievementMst.achieveGuideJp;
        if (Language.NowLanguage == Language.LANGUAGE.English)
        {
            desStr = achievementMst.achieveGuideEn;
        }
        desText.text = desStr;
        // A saved state of 0 means not yet claimed; GetReward writes 1.
        clearNum = SaveData.GetAchievementState(achievementMst.id);
        ClearStatusCheck();
        RewardCheck();
        eventData = new PointerEventData(EventSystem.current);
    }

    public void NodeUpdate()
    {
        if (!checkOn)
        {
            return;
        }
        if (eventData == null)
            return;
        // The canvas position is converted into this row's local space, so pos.y measures how far
        // the row sits vertically from the canvas.
        eventData.position = canvas.transform.position;
        var pos = transform.InverseTransformPoint(eventData.position);
        // The limit is half the summed heights shifted by the canvas local y: a canvas 800 high
        // and a row 200 high at local y 0 give 500, so the row's content hides beyond 500 units.
        // At exactly the limit neither branch runs and the state stays.
        float posValue = (canvas.sizeDelta.y + rectTransform.sizeDelta.y) / 2;
        posValue += canvas.localPosition.y;
        if (Mathf.Abs(pos.y) < posValue)
        {
            // The active flag keeps SetActive from being called every frame.
            if (!active)
            {
                active = true;
                parent.SetActive(true);
            }
        }
        else if (Mathf.Abs(pos.y) > posValue)
        {
            if (active)
            {
                active = false;
                parent.SetActive(false);
            }
        }

    }

    /// <summary>
    /// 達成前の条件
    /// </summary>
    void BeforeAchieveClearCheck()
    {
        var masters = MstData.AchievementMsts;
        for (int i = 0; i < masters.Length; i++)
        {
            if ((masters[i].achieveType == achievementMst.achieveType) &&
                (masters[i].achieveValue < achievementMst.achieveValue) &&
                SaveData.GetAchievementState(masters[i].id) == 0)
            {
                checkOn = false;
                return;
            }
        }
        checkOn = true;
    }

    /// <summary>
    /// 達成したかの確認
    /// </summary>
    public void ClearStatusCheck()
    {
        if (!checkOn)
        {
            return;
        }
        // Reset first because a claimed row is faded to 0.6 alpha and rows are set up again on
        // every refresh.
        frame.color = Color.white;
        // The sprite index follows the state: 1 for unclaimed but met, with the clear frame and
        // moved to the top; 0 for unclaimed and unmet; 2 for claimed, faded and moved to the
        // bottom. Languages other than Japanese use the English sprites.
        if (clearNum == 0)
        {
            //クリアチェック
            if (ClearCheck())
            {
                transform.SetAsFirstSibling();
                if (Language.NowLanguage == Language.LANGUAGE.Japanese)
                {
                    statusImage.sprite = statusSprites[1];
                }
                else
                {
                    statusImage.sprite = statusEngSprites[1];
                }
                clearFrame.gameObject.SetActive(true);
            }
            else
            {
                clearFrame.gameObject.SetActive(false);
                if (Language.NowLanguage == Language.LANGUAGE.Japanese)
                {
                    statusImage.sprite = statusSprites[0];
                }
                else
                {
                    statusImage.sprite = statusEngSprites[0];
                }
            }
        }
        else
        {
            transform.SetAsLastSibling();
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                statusImage.sprite = statusSprites[2];
            }
            else
            {
                statusImage.sprite = statusEngSprites[2];
            }
            clearFrame.gameObject.SetActive(false);
            frame.color = new Color(1, 1, 1, 0.6f);
            // Called here only to refresh the counter text; its result is ignored.
            ClearCheck();
        }
    }
    /// <summary>
    /// Reads current progress for this master's type, writes the counter text and reports whether
    /// the target is reached; types not listed leave progress at 0.
    /// </summary>
    bool ClearCheck()
    {
        bool isClear = false;
        int maxSum = achievementMst.achieveValue;
        int nowValue = 0;
        switch (achievementMst.achieveType)

        {
            case AchieveType.RallyCountMax:
                nowValue = SaveData.RallyCountMax;
                break;
            case AchieveType.PlayTime:
                // Divided by 3600 and truncated, so 9000 gives 2.5 and counts as 2.
                nowValue = (int)(MainManager.Instance.PlayTime / 3600.0f);
                break;
            case AchieveType.ShuttleHit:
                nowValue = SaveData.ShuttleHitCount;
                break;
            case AchieveType.MedalCount:
                nowValue = SaveData.AllMedalCount();
                break;
            case AchieveType.CoinGet:
                nowValue = SaveData.GetCoinAllCount;
                break;
            case AchieveType.BattleCount:
                nowValue = SaveData.BattleAllCount;
                break;
            case AchieveType.LoginCount:
                nowValue = SaveData.TotalLogin;
                break;
            default:
                break;
        }
        var nowValueInt = nowValue;
        // The shown count is capped at the target, so 120 against 100 reads 100/100.
        if (maxSum <= nowValue)
        {
            isClear = true;
            nowValueInt = maxSum;
        }
        checkCount.text = nowValueInt.ToString() + "/" + maxSum.ToString();
        return isClear;
    }

    /// <summary>
    /// 報酬状態入力
    /// </summary>
    private void RewardCheck()
    {
        // rewardObjes[1] is the racket panel and rewardObjes[0] the diamond and coin panel.
        if (achievementMst.rewardType == RewardType.Racket)
        {
            rewardObjes[0].gameObject.SetActive(false);
            rewardObjes[1].gameObject.SetActive(true);
            racketIcon.sprite = ModelInfomation.Instance.GetRacketIcon(achievementMst.rewardValue);
        }
        else
        {
            rewardObjes[0].gameObject.SetActive(true);
            rewardObjes[1].gameObject.SetActive(false);
            // diaCoinSprite is indexed by the RewardType value, so its order must follow that
            // enum.
            diaCoinIcon.sprite = diaCoinSprite[(int)achievementMst.rewardType];
            diaCoinVoluneText.text = achievementMst.rewardValue.ToString();
        }
    }

    /// <summary>
    /// 報酬取得
    /// </summary>
    public void GetReward()
    {
        var returnNum = achievementMst.rewardValue;

        // Defaults to the diamond or coin icon; the racket case swaps in the racket icon.
        var returnSprite = diaCoinIcon.sprite;
        bool isReward = true;
        switch (achievementMst.rewardType)
        {
            case RewardType.Diamond:
                SaveData.DiamondAdd(returnNum);
                JALNEDOR.GameHistory.InsertDiamondGet("アチーブ", 5, returnNum, SaveData.Diamond);
                break;
            case RewardType.Coin:
                // Coins are added only when MainManager.Instance exists, yet the claim is still
                // saved below.
                if(MainManager.Instance != null)
                {
                    SaveData.CoinAdd(returnNum);
                }
                break;
            case RewardType.Racket:
                {
                    // A racket not yet owned starts at level 1 and skill 1; an owned one gains one
                    // skill level, capped at 10, so 10 stays 10.
                    if (SaveData.GetRacketLevel(returnNum) == 0)
                    {
                        SaveData.SetRacketLevel(returnNum, 1);
                        SaveData.SetRacketSkillLevel(returnNum, 1);
                    }
                    else
                    {
                        int lastSkillLevel = SaveData.GetRacketSkillLevel(returnNum) + 1;
                        if (lastSkillLevel > 10)
                        {
                            lastSkillLevel = 10;
                        }
                        SaveData.SetRacketSkillLevel(returnNum, lastSkillLevel);
                    }
                    returnSprite = racketIcon.sprite;
                    // false hides the amount text in the dialog for a racket reward.
                    isReward = false;

                }             
                break;
            default:
                break;

        }
        // Saved before the manager refresh so that refresh sees this row as claimed and unlocks
        // the next tier.
        SaveData.SetAchievementState(achievementMst.id, 1);
        achievementManager.RewardCheck(returnSprite, isReward, returnNum);
    }
}
