/*
 * Binds one skill from the master skill table to a racket and applies or clears its effect on that
 * racket's skill fields. SkillSet must run first: it stores the racket, finds the table row and
 * copies the row's start and end turns onto the racket. SkillOn then writes the level-scaled value
 * into the one field that matches the skill kind, and SkillOff sets that same field back to zero.
 */
using UnityEngine;

public class RacketSkillAction : MonoBehaviour
{
    Racket racket;
    [SerializeField]
    RacketSkill skill;
    [SerializeField]
    SkillMst skillMst;
    [SerializeField]
    int skillLevel;
    [SerializeField]
    int skillNum;

    /// <summary>
    /// スキルセット
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillLevel"></param>
    public void SkillSet(Racket racket, int skillId, int skillLevel)
    {
        this.racket = racket;

        // A level of zero or below is raised to 1 before it is stored, so GetSkillValue always
        // receives a level of at least 1.
        if (skillLevel <= 0)
        {
            skillLevel = 1;
        }

        this.skillLevel = skillLevel;

        SkillMst[] skillMsts = MstData.SkillMsts;

        // Linear search by id. The first match wins, and its index is kept as skillNum, which
        // SkillOn passes to GetSkillValue. If no row matches, skill, skillMst and skillNum keep
        // whatever they held before.
        for (int i = 0; i < skillMsts.Length; i++)
        {
            if (skillMsts[i].id == skillId)
            {
                skill = MstData.SkillMsts[i].racketSkill;
                skillMst = skillMsts[i];
                skillNum = i;
                break;
            }
        }

        racket.skillStartTurn = skillMst.startTurn;
        racket.skillEndTurn = skillMst.endTurn;
    }

    /// <summary>
    /// スキル有効
    /// </summary>
    public void SkillOn()
    {
        // addValue is read fresh on each call from the stored table index and level. Each case
        // below uses it in its own way.
        float addValue = MstData.GetSkillValue(skillNum, skillLevel);

        switch (skill)
        {
            case RacketSkill.PowerUp:

                racket.skillAddPower = addValue;

                break;

            case RacketSkill.SpeedUp:

                racket.skillAddSpeed = addValue;

                break;

            case RacketSkill.StaminaUp:

                racket.skillAddStamina = addValue;

                break;

            case RacketSkill.ControlUp:

                racket.skillAddControl = addValue;

                break;

            case RacketSkill.NetNon:

                // addValue is treated as a percent and then halved: an addValue of 40 gives 0.5 *
                // 0.4 = 0.2.
                racket.skillNetCheckDown = 0.5f * (addValue / 100);

                break;

            case RacketSkill.StaminaLow:

                // Converts a percent to a fraction: 25 becomes 0.25.
                racket.skillStaminaDownPercent = addValue / 100;

                break;

            case RacketSkill.StaminaRecovery:

                // Random.Range with floats includes both ends, so addValue acts as the percent
                // chance of recovery on this call. With 30, roughly 30 calls in 100 set recovery
                // to subSkillValue / 100, and the rest set it to 0.
                float per = Random.Range(0f, 100f);

                if (per < addValue)
                {
                    racket.skillStaminaRecovery = skillMst.subSkillValue / 100f;
                }
                else
                {
                    racket.skillStaminaRecovery = 0;
                }

                break;


            default:
                break;
        }
    }

    /// <summary>
    /// スキル無効
    /// </summary>
    public void SkillOff()
    {
        // Clears only the field of the current skill kind, mirroring SkillOn. Fields belonging to
        // other kinds are left as they are.
        switch (skill)
        {
            case RacketSkill.PowerUp:

                racket.skillAddPower = 0;
                
                break;

            case RacketSkill.SpeedUp:

                racket.skillAddSpeed = 0;

                break;

            case RacketSkill.StaminaUp:

                racket.skillAddStamina = 0;

                break;

            case RacketSkill.ControlUp:

                racket.skillAddControl = 0;

                break;
            
            case RacketSkill.NetNon:
                
                racket.skillNetCheckDown = 0;

                break;

            case RacketSkill.StaminaLow:

                racket.skillStaminaDownPercent = 0;

                break;

            case RacketSkill.StaminaRecovery:

                racket.skillStaminaRecovery = 0;

                break;


            default:
                break;
        }
    }
}
