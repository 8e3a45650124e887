using UnityEngine;

/// <summary>
/// One racket's master record; the four base stats apply at level 1 and each rise value is added
/// once per level above 1.
/// </summary>
public class RacketMst
{
    public int id;
    public int rarity;
    public float power;
    public float speed;
    public float stamina;
    public float control;
    public float risePower;
    public float riseSpeed;
    /// <summary>
    /// Rise values grow linearly, e.g. power 20 with risePower 2 gives 20 + 2*(5-1) = 28 at level
    /// 5.
    /// </summary>
    public float riseStamina;
    public float riseControl;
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
/// One skill's master record, looked up by id through MstData.SkillMstNumberFromId.
/// </summary>
public class SkillMst
{
    public int id;
    public RacketSkill racketSkill;
    /// <summary>
    /// The array is stored as passed, so changes to the caller's array show up here.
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
