/*
 * Holds the game's master tables as static arrays built once when the class loads, and converts
 * between a record's id and its position in its array. Callers find a record by id with the
 * ...NumberFromId methods, which return the array index, and then index the array themselves. A
 * missing id gives -1, which throws once it is used as an index. The CPU table is generated by a
 * formula instead of being listed, and a skill's strength at a given level is read from its value
 * array through GetSkillValue.
 */
using UnityEngine;

/// <summary>
/// One racket's base stats, the amount each stat grows per level above 1, the id of its skill, and
/// its display names in two languages.
/// </summary>
public class RacketMst
{
    public int id;
    public int rarity;
    public float power;
    public float speed;
    public float stamina;
    public float control;
    /// <summary>
    /// Growth per level, applied in RacketSetBase as base + rise × (level − 1); for example the
    /// Power Racket at level 5 shows 40 + 0.6 × 4 = 42.4 power.
    /// </summary>
    public float risePower;
    public float riseSpeed;
    public float riseStamina;
    public float riseControl;
    /// <summary>
    /// Matched against SkillMst.id and not used as an index into SkillMsts; convert it with
    /// SkillMstNumberFromId.
    /// </summary>
    public int skillId;
    public string nameJp;
    public string nameEn;

    public RacketMst(int id, int rarity, float power, float speed, float stamina, float control, float risePower, float riseSpeed, float riseStamina, float riseControl, int skillId, string nameJp, string nameEn)
    {
        this.id = id;
        this.rarity = rarity;
        this.power = power;
        this.speed = speed;
        this.stamina = stamina;
        this.control = control;
        this.risePower = risePower;
        this.riseSpeed = riseSpeed;
        this.riseStamina = riseStamina;
        this.riseControl = riseControl;
        this.skillId = skillId;
        this.nameJp = nameJp;
        this.nameEn = nameEn;
    }
}

/// <summary>
/// A skill's kind, its strength at each of ten skill levels, its turn range and its display texts.
/// </summary>
public class SkillMst
{
    public int id;
    public RacketSkill racketSkill;
    /// <summary>
    /// One entry per skill level from 1 to 10. GetSkillValue clamps the level to that range before
    /// indexing, so an array shorter than ten would throw at the higher levels.
    /// </summary>
    public float[] skillValues;
    public float subSkillValue;
    public int startTurn;
    public int endTurn;
    public string nameJp;
    public string nameEn;
    public string skillGuideJp;
    public string skillGuideEn;

    public SkillMst(int id, RacketSkill racketSkill, float[] skillValues, float subSkillValue, int startTurn, int endTurn, string nameJp, string nameEn, string skillGuideJp, string skillGuideEn)
    {
        this.id = id;
        this.racketSkill = racketSkill;
        this.skillValues = skillValues;
        this.subSkillValue = subSkillValue;
        this.startTurn = startTurn;
        this.endTurn = endTurn;
        this.nameJp = nameJp;
        this.nameEn = nameEn;
        this.skillGuideJp = skillGuideJp;
        this.skillGuideEn = skillGuideEn;
    }
}

/// <summary>
/// The master tables and their id look-ups. Racket ids run 1..N in array order; index 0 of
/// CpuMsts is the tutorial and bonus-stage opponent.
/// </summary>
public static class MstData
{
    /// <summary>
    /// BuildCpuMsts reads RacketMsts.Length, and static field initializers run in declaration
    /// order. This array must therefore stay declared above CpuMsts, or the build would read a null
    /// array.
    /// </summary>
    public static RacketMst[] RacketMsts = {
        new RacketMst(1, 0, 30f, 30f, 30f, 30f, 0.5f, 0.5f, 0.5f, 0.5f, 1, "ノーマルラケット", "Normal Racket"),
        new RacketMst(2, 0, 40f, 25f, 30f, 25f, 0.6f, 0.4f, 0.5f, 0.4f, 2, "パワーラケット", "Power Racket"),
        new RacketMst(3, 0, 25f, 40f, 25f, 30f, 0.4f, 0.6f, 0.4f, 0.5f, 3, "スピードラケット", "Speed Racket"),
        new RacketMst(4, 1, 35f, 30f, 40f, 30f, 0.5f, 0.5f, 0.6f, 0.5f, 4, "スタミナラケット", "Stamina Racket"),
        new RacketMst(5, 1, 30f, 35f, 30f, 40f, 0.5f, 0.5f, 0.5f, 0.6f, 5, "コントロールラケット", "Control Racket"),
        new RacketMst(6, 2, 40f, 40f, 35f, 35f, 0.6f, 0.6f, 0.5f, 0.5f, 6, "ネットラケット", "Net Racket"),
        new RacketMst(7, 2, 45f, 35f, 35f, 40f, 0.6f, 0.5f, 0.5f, 0.6f, 7, "エコラケット", "Eco Racket"),
        new RacketMst(8, 2, 45f, 40f, 40f, 40f, 0.6f, 0.6f, 0.6f, 0.6f, 8, "リカバリーラケット", "Recovery Racket"),
    };

    /// <summary>
    /// Skill ids 1 to 8 line up with the skillId values of the rackets above, one skill per racket.
    /// </summary>
    public static SkillMst[] SkillMsts = {
        new SkillMst(1, RacketSkill.PowerUp, new float[] { 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 15f }, 0f, 1, 3, "スマッシュUP", "Smash Up", "パワーが上がる", "Power rises"),
        new SkillMst(2, RacketSkill.PowerUp, new float[] { 8f, 9f, 10f, 11f, 12f, 13f, 14f, 15f, 16f, 18f }, 0f, 1, 3, "スマッシュUP", "Smash Up", "パワーが上がる", "Power rises"),
        new SkillMst(3, RacketSkill.SpeedUp, new float[] { 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 15f }, 0f, 1, 3, "移動力UP", "Speed Up", "移動力が上がる", "Speed rises"),
        new SkillMst(4, RacketSkill.StaminaUp, new float[] { 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 15f }, 0f, 1, 0, "スタミナUP", "Stamina Up", "スタミナが上がる", "Stamina rises"),
        new SkillMst(5, RacketSkill.ControlUp, new float[] { 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 15f }, 0f, 1, 3, "操作性UP", "Control Up", "操作性が上がる", "Control rises"),
        new SkillMst(6, RacketSkill.NetNon, new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f }, 0f, 1, 1, "ネット無効", "No Net", "ネットにかからない", "The net lets the shuttle through"),
        new SkillMst(7, RacketSkill.StaminaLow, new float[] { 20f, 20f, 22f, 24f, 26f, 28f, 30f, 32f, 34f, 36f }, 0f, 1, 0, "スタミナ20%OFF", "Stamina 20% off", "スタミナの消費が減る", "Uses less stamina"),
        new SkillMst(8, RacketSkill.StaminaRecovery, new float[] { 10f, 10f, 10f, 10f, 10f, 10f, 10f, 10f, 10f, 10f }, 10f, 1, 0, "スタミナ回復", "Stamina Recovery", "スタミナが回復する", "Stamina recovers"),
    };

    /// <summary>
    /// Built by formula when the class loads, with twenty entries whose ids run 1 to 20, so each id
    /// is its index + 1.
    /// </summary>
    public static CpuMst[] CpuMsts = BuildCpuMsts(20);

    public static GachaMst[] GachaMsts = {
        new GachaMst(1, new int[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 100, "ラケットガチャ", "Racket Gacha", "ラケットが当たる", "Draws a racket"),
    };

    public static FreeBattleMst[] FreeBattleMsts = {
        new FreeBattleMst(1, 5, 1, 3, 1),
        new FreeBattleMst(2, 11, 1, 6, 3),
        new FreeBattleMst(3, 21, 3, 30, 15),
    };

    public static AchievementMst[] AchievementMsts = {
        new AchievementMst(1, RewardType.Diamond, 50, AchieveType.RallyCountMax, 10, "ラリー10回達成", "Rally 10 times"),
        new AchievementMst(2, RewardType.Diamond, 100, AchieveType.RallyCountMax, 30, "ラリー30回達成", "Rally 30 times"),
        new AchievementMst(3, RewardType.Coin, 500, AchieveType.PlayTime, 1, "1時間プレイ", "Play 1 hours"),
        new AchievementMst(4, RewardType.Diamond, 100, AchieveType.PlayTime, 5, "5時間プレイ", "Play 5 hours"),
        new AchievementMst(5, RewardType.Coin, 500, AchieveType.ShuttleHit, 100, "100回打ち返す", "Return 100 shots"),
        new AchievementMst(6, RewardType.Racket, 2, AchieveType.ShuttleHit, 1000, "1000回打ち返す", "Return 1000 shots"),
        new AchievementMst(7, RewardType.Diamond, 50, AchieveType.MedalCount, 1, "メダル1枚獲得", "Get 1 medals"),
        new AchievementMst(8, RewardType.Racket, 3, AchieveType.MedalCount, 10, "メダル10枚獲得", "Get 10 medals"),
        new AchievementMst(9, RewardType.Diamond, 50, AchieveType.CoinGet, 1000, "コイン1000枚獲得", "Get 1000 coins"),
        new AchievementMst(10, RewardType.Diamond, 100, AchieveType.CoinGet, 10000, "コイン10000枚獲得", "Get 10000 coins"),
        new AchievementMst(11, RewardType.Coin, 300, AchieveType.BattleCount, 1, "1回対戦", "Play 1 matches"),
        new AchievementMst(12, RewardType.Diamond, 100, AchieveType.BattleCount, 10, "10回対戦", "Play 10 matches"),
        new AchievementMst(13, RewardType.Diamond, 50, AchieveType.LoginCount, 3, "3日ログイン", "Log in on 3 days"),
        new AchievementMst(14, RewardType.Diamond, 100, AchieveType.LoginCount, 7, "7日ログイン", "Log in on 7 days"),
    };

    /// <summary>
    /// CPU id n plays at level (n + 2) / 3, with a racket and stats that grow with the id.
    /// </summary>
    static CpuMst[] BuildCpuMsts(int count)
    {
        var msts = new CpuMst[count];
        for (int i = 0; i < count; i++)
        {
            int id = i + 1;
            // Grows by 3 per id: id 1 gets 23 and id 20 gets 80. The same value is passed for all
            // four stat arguments.
            float stat = 20f + id * 3f;
            // Integer division puts the ids in groups of three for the level (ids 1–3 → 1, 4–6 →
            // 2, id 20 → 7). The racket id cycles through the table (index 7 → 8, index 8 → 1).
            // The next argument rises every two CPUs, from 1 to 10. The float after the stats runs
            // from 1.02 to 1.4. The last argument is 60 + 2 × id, capped at 100, which only id 20
            // reaches.
            msts[i] = new CpuMst(id, (id + 2) / 3, i % RacketMsts.Length + 1, 1 + i / 2, stat, stat, stat, stat, 1f + id * 0.02f,
                "CPU" + id, "CPU" + id, Mathf.Min(100f, 60f + id * 2f));
        }
        return msts;
    }

    public static int RacketMstNumberFromId(int id)
    {
        // Linear search that returns the array index of the racket with this id, or -1 if none
        // matches; with the ids above it returns id − 1.
        return System.Array.FindIndex(RacketMsts, m => m.id == id);
    }

    public static int RacketIdFromMstNumber(int number)
    {
        // Inverse of RacketMstNumberFromId; an index outside the array throws
        // IndexOutOfRangeException.
        return RacketMsts[number].id;
    }

    public static int SkillMstNumberFromId(int id)
    {
        // Returns -1 for an unknown skill id, and callers that index SkillMsts with the result
        // will throw.
        return System.Array.FindIndex(SkillMsts, m => m.id == id);
    }

    public static int CpuMstNumberFromId(int id)
    {
        // Same search; because CPU ids are index + 1 by construction, id 5 gives 4.
        return System.Array.FindIndex(CpuMsts, m => m.id == id);
    }

    public static int CpuIdFromMstNumber(int number)
    {
        return CpuMsts[number].id;
    }

    public static int GachaMstNumberFromId(int id)
    {
        return System.Array.FindIndex(GachaMsts, m => m.id == id);
    }

    public static int AchievementMstNumberFromId(int id)
    {
        return System.Array.FindIndex(AchievementMsts, m => m.id == id);
    }

    /// <summary>
    /// The value of a skill (index into SkillMsts) at a skill level from 1 to 10.
    /// </summary>
    public static float GetSkillValue(int skillNumber, int skillLevel)
    {
        // A level below 1 reads the first value and a level above 10 reads the last: for skill
        // index 0, level 0 gives 5 and level 12 gives 15. The first argument is an array index and
        // not a skill id, so convert an id with SkillMstNumberFromId first.
        return SkillMsts[skillNumber].skillValues[Mathf.Clamp(skillLevel, 1, 10) - 1];
    }
}
