/*
 * Builds the achievement list by cloning one template row per achievement master entry, then
 * drives those rows each frame and after a reward claim. Initialize gives each clone the master at
 * its own index, Update lets each row toggle its own visibility, and RewardCheck fills the reward
 * dialog and re-runs setup on every row before opening it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
public class AchievementManager : MonoBehaviour
{
    [SerializeField]
    private AchievementNode achievementNodeOriginal = null;

    [SerializeField]
    private DialogOpenClose rewardReceivedDialog = null;

    [SerializeField]
    private Image rewardIcon = null;

    [SerializeField]
    private Text rewardVolume = null;

    private List<AchievementNode> achievementNodes = new List<AchievementNode>();
    [SerializeField]
    private GameObject debugParent = null;

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize()
    {
        debugParent.gameObject.SetActive(GameController.IsDebug);
        // The template is active only while cloning so the copies start active, then hidden again
        // so it never shows in the list itself.
        achievementNodeOriginal.gameObject.SetActive(true);
        for (int i = 0; i < MstData.AchievementMsts.Length; i++)
        {
            AchievementNode node = Instantiate(achievementNodeOriginal);
            node.transform.SetParent(achievementNodeOriginal.transform.parent);
            node.transform.localScale = Vector3.one;
            node.transform.localPosition = Vector3.zero;
            achievementNodes.Add(node);
        }
        achievementNodeOriginal.gameObject.SetActive(false);
        for (int i = 0; i < achievementNodes.Count; i++)
        {

            achievementNodes[i].AchieveNodeSet(i, i);
        }
    }

    private void Update()
    {
        for (int i = 0; i < achievementNodes.Count; i++)
        {
            achievementNodes[i].NodeUpdate();
        }
    }

    public void RewardCheck(Sprite rewardSprite, bool volumeActive, int volume)
    {
        rewardIcon.sprite = rewardSprite;
        rewardVolume.gameObject.SetActive(volumeActive);
        if (volumeActive)
        {
            rewardVolume.text = volume.ToString();
        }
        // The refresh runs before the dialog opens, so the list already shows this claim and any
        // tier it unlocks.
        AchieveStateUpdate();
        rewardReceivedDialog.Open();
    }

    public void AchieveStateUpdate()
    {
        for (int i = 0; i < achievementNodes.Count; i++)
        {
            // Looking up the master index from the row's current id keeps each row on the same
            // achievement, so this only re-reads saved state.
            achievementNodes[i].AchieveNodeSet(MstData.AchievementMstNumberFromId(achievementNodes[i].GetAchievementMst.id), i);
        }
    }

    /// <summary>
    /// Static, so its value outlives this component; BackMove fades to whatever scene it holds,
    /// Title by default.
    /// </summary>
    public static SceneName BackScene = SceneName.Title;
    public void BackMove()
    {
        SceneChange.FadeInOut(BackScene);
    }
}
