/*
 * Holds one achievement record: a reward type and amount, a goal type and target value, and guide
 * text in Japanese and English, all set once by the constructor and kept in public fields.
 */
using UnityEngine;

// MasterDataを格納するだけの空クラス

public class AchievementMst {
    public int id;
    public RewardType rewardType;
    public int rewardValue;
    public AchieveType achieveType;
    public int achieveValue;
    public string achieveGuideJp;
    public string achieveGuideEn;

    /// <summary>
    /// Stores each argument unchanged with no checks, so a null guide string stays null.
    /// </summary>
    public AchievementMst(int id, RewardType rewardType, int rewardValue, AchieveType achieveType, int achieveValue , string achieveGuideJp, string achieveGuideEn )
    {
        this.id = id;
        this.rewardType = rewardType;
        this.rewardValue = rewardValue;
        this.achieveType = achieveType;
        this.achieveValue = achieveValue;

        this.achieveGuideJp = achieveGuideJp;
        this.achieveGuideEn = achieveGuideEn;
    }
}
