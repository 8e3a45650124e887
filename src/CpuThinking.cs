/*
 * Chooses where a computer player sends the shuttle and the height at which the shot passes.
 * GetAimPos clears the per-shot flags and tallies. It then either takes a fixed serve aim or, for
 * a rally shot, scores three depth bands from the hit position and the previous aim, picks the
 * highest, and applies sideways placement, level limits and court side. The aim is kept in
 * oldAimPos so the next call can steer away from it. GetPassingPoint then picks a low, normal or
 * high height from the level, the flags and a random roll.
 */
using UnityEngine;

public class CpuThinking : MonoBehaviour
{
    private enum AimPosZ
    {
        NearNet,
        Center,
        Back
    }

    private Vector3 hitPos = new Vector3();
    /// <summary>
    /// This persists between calls, unlike the per-shot flags. Its z is stored as a positive
    /// distance so that shots for both sides compare alike.
    /// </summary>
    private Vector3 oldAimPos = new Vector3();
    private bool isPlayer1;
    private bool forceNearNet;
    private bool smashMiss;
    private bool smashAim;
    private float aimSidePos = 2.7f;
    /// <summary>
    /// Holds a score per depth band, indexed by AimPosZ. It is reset on each call and read by
    /// GetAimPosZ.
    /// </summary>
    private int[] aimPosZCheck = new int[3];

    /// <summary>
    /// A serveHit of true means the serve has been struck, so a rally shot through AimCheck; false
    /// takes the fixed serve aim.
    /// </summary>
    public void GetAimPos(Shuttle shuttle, int level, bool serveHit, bool isPlayer1, float passingPointLow, float passingPointNormal, float passingPointHigh, bool smashMiss, out Vector3 aimPos, out Vector3 passingPoint)
    {
        this.isPlayer1 = isPlayer1;
        this.smashMiss = smashMiss;
        hitPos = shuttle.transform.position;
        forceNearNet = false;
        smashAim = false;
        for (int i = 0; i < aimPosZCheck.Length; i++)
        {
            aimPosZCheck[i] = 0;
        }

        Vector3 targetPos = Vector3.zero;
        if (serveHit)
        {
            targetPos = AimCheck(level, isPlayer1);
        }
        else
        {
            targetPos = ServeCheck();
        }
        passingPoint = GetPassingPoint(level, targetPos, passingPointLow, passingPointNormal, passingPointHigh);
        oldAimPos = targetPos;
        oldAimPos.z = Mathf.Abs(oldAimPos.z);

        aimPos = targetPos;
    }

    private Vector3 AimCheck(int level, bool isPlayer1)
    {
        Vector3 aimPos = Vector3.zero;

        // Depth is taken as distance from the net on either side: z <= 2 counts as front, below 4
        // as centre, and anything else as back.
        hitPos.z = Mathf.Abs(hitPos.z);
        if (hitPos.z <= 2)
        {
            HitPosFront();
        }
        else if (hitPos.z < 4)
        {
            HitPosCenter();
        }
        else
        {
            HitPosBack();
        }
        // A zero z means no earlier aim is recorded, so no band is nudged. Otherwise each band
        // other than the one last aimed at gains 1.
        if (oldAimPos.z != 0)
        {
            if (oldAimPos.z < 2)
            {
                OldAimPosFront();
            }
            else if (oldAimPos.z < 4)
            {
                OldAimPosCenter();
            }
            else
            {
                OldAimPosBack();
            }
        }
        aimPos.z = GetAimPosZ();
        // The sideways limit grows with depth as 2.7 × |z| / 5, clamped to 0.2..1. So z 1.5 gives
        // 0.81, and any z from about 1.85 gives 1.
        float aimSidePosCorrect = Mathf.Clamp(aimSidePos * (Mathf.Abs(aimPos.z) / 5f), 0.2f, 1f);
        aimPos.x = Mathf.Clamp(aimPos.x, -aimSidePosCorrect, aimSidePosCorrect);
        // After a recorded aim, x goes to the side opposite it; with none, x is random across the
        // allowed width.
        if (oldAimPos.x != 0)
        {
            aimPos.x = OldAimXCheck(aimSidePosCorrect);
        }
        else
        {
            aimPos.x = Random.Range(-aimSidePosCorrect, aimSidePosCorrect);
        }
        aimPos = LevelFix(aimPos, level);


        // Aims are built with positive z and flipped when isPlayer1 is false, matching the sign
        // rule in ServeCheck.
        if (!isPlayer1)
        {
            aimPos.z = -aimPos.z;
        }

        // A missed smash has a 50% chance of sending x to 2.7..3.5 on the side opposite the
        // planned aim. In that case smashMiss is cleared here, so GetPassingPoint uses its normal
        // rule; otherwise GetPassingPoint returns the fixed 1.3 height.
        if (smashMiss)
        {
            int check = UnityEngine.Random.Range(0, 2);
            if (check == 0)
            {
                if (aimPos.x > 0)
                {
                    aimPos.x = UnityEngine.Random.Range(-3.5f, -2.7f);
                }
                else
                {
                    aimPos.x = UnityEngine.Random.Range(2.7f, 3.5f);
                }
                smashMiss = false;
            }
        }

        return aimPos;
    }

    private float GetAimPosZ()
    {
        float aimPosZ = 0;
        int max = 0;
        for (int i = 0; i < aimPosZCheck.Length; i++)
        {
            // Index 0 always seeds max, and a later band wins if its tally is strictly higher. A
            // tie is settled by a coin flip against the current leader, so with all three equal,
            // Back is chosen half the time and each other band a quarter of the time.
            if (i == 0 || aimPosZCheck[max] < aimPosZCheck[i])
            {
                max = i;
            }
            else if (aimPosZCheck[max] == aimPosZCheck[i])
            {
                int ram = Random.Range(0, 2);
                if (ram == 0)
                {
                    max = i;
                }
            }
        }
        // The chosen band becomes a random depth inside it; for example, tallies {5, 3, 3} pick
        // NearNet and a z between 1 and 2.
        switch ((AimPosZ)max)
        {
            case AimPosZ.NearNet:
                aimPosZ = UnityEngine.Random.Range(1f, 2f);
                break;
            case AimPosZ.Center:
                aimPosZ = UnityEngine.Random.Range(2f, 4f);
                break;
            case AimPosZ.Back:
                aimPosZ = UnityEngine.Random.Range(4f, 7f);
                break;
            default:
                break;
        }

        return aimPosZ;
    }

    private Vector3 ServeCheck()
    {
        Vector3 serveAimPos = Vector3.zero;
        // The serve aim is 4.5 deep, or 5.5 in the tutorial, and is made positive for player 1. It
        // is placed 1.5 to the side opposite the shuttle's x, while bonus mode serves straight
        // down the middle.
        serveAimPos.z = -4.5f;

        if (GameController.BattleTypeSet == GameController.BattleType.Tutorial)
        {
            serveAimPos.z--;
        }

        if (isPlayer1)
        {
            serveAimPos.z = -serveAimPos.z;
        }

        serveAimPos.x = 1.5f;
        if (hitPos.x > 0)
        {
            serveAimPos.x = -serveAimPos.x;
        }

        if (GameController.BattleTypeSet == GameController.BattleType.BonusMode)
        {
            serveAimPos.x = 0;
        }

        return serveAimPos;
    }

    private void HitPosFront()
    {
        // A hit at z <= 1 or below height 1 adds 5 to NearNet and sets forceNearNet. That flag
        // makes LevelFix skip its deep clamp and makes GetPassingPoint use the low height.
        if (hitPos.z <= 1)
        {
            aimPosZCheck[(int)AimPosZ.NearNet] += 5;
            forceNearNet = true;
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so each of these adds 1 or
            // 2. For example, a hit at z 1.5 and height 2 also gets 5 on Centre below, so Centre
            // wins and smashAim is set.
            aimPosZCheck[(int)AimPosZ.Center] += UnityEngine.Random.Range(1, 3);
            aimPosZCheck[(int)AimPosZ.Back] += UnityEngine.Random.Range(1, 3);
        }
        if (hitPos.y < 1)
        {
            aimPosZCheck[(int)AimPosZ.NearNet] += 5;
            forceNearNet = true;
        }
        else if (hitPos.y >= 1.8f)
        {
            // A high hit favours Centre by 5 and marks a smash aim. The height needed rises with
            // depth: 1.8 at the front, 2 in the centre and 2.2 at the back.
            aimPosZCheck[(int)AimPosZ.Center] += 5;
            smashAim = true;
        }
    }

    private void HitPosCenter()
    {
        if (hitPos.y < 1)
        {
            aimPosZCheck[(int)AimPosZ.Center] += UnityEngine.Random.Range(1, 3);
            aimPosZCheck[(int)AimPosZ.Back] += UnityEngine.Random.Range(1, 3);
        }
        if (hitPos.y >= 2f)
        {
            aimPosZCheck[(int)AimPosZ.Center] += 5;
            smashAim = true;
        }
    }
    private void HitPosBack()
    {
        if (hitPos.y < 1)
        {
            aimPosZCheck[(int)AimPosZ.Center] += UnityEngine.Random.Range(1, 3);
            aimPosZCheck[(int)AimPosZ.Back] += UnityEngine.Random.Range(1, 3);
        }
        if (hitPos.y >= 2.2f)
        {
            aimPosZCheck[(int)AimPosZ.Center] += 5;
            smashAim = true;
        }
    }
    private void OldAimPosFront()
    {
        aimPosZCheck[(int)AimPosZ.Center]++;
        aimPosZCheck[(int)AimPosZ.Back]++;
    }
    private void OldAimPosCenter()
    {
        aimPosZCheck[(int)AimPosZ.NearNet]++;
        aimPosZCheck[(int)AimPosZ.Back]++;
    }
    private void OldAimPosBack()
    {
        aimPosZCheck[(int)AimPosZ.NearNet]++;
        aimPosZCheck[(int)AimPosZ.Center]++;
    }
    private float OldAimXCheck(float sideMaxPos)
    {
        float aimX = 0;
        // With float arguments Random.Range includes both ends, so the offset is 0..sideMaxPos
        // before it is placed opposite the sign of the previous aim's x.
        aimX = UnityEngine.Random.Range(0, sideMaxPos);
        if (oldAimPos.x > 0)
        {
            aimX = -aimX;
        }
        return aimX;
    }
    private Vector3 LevelFix(Vector3 aimPos, int level)
    {
        Vector3 setPos = aimPos;
        // Levels 1 and 2 force a deep aim of 4..7 unless the shot was forced near the net, and
        // level 1 also limits x to ±1. Levels 3 to 6 pull any z of 6.9 or more in to 6.7 and cap
        // x. Other levels pass through unchanged.
        switch (level)
        {
            case 1:
                setPos.x = Mathf.Clamp(setPos.x, -1f, 1f);
                if (!forceNearNet)
                {
                    setPos.z = Mathf.Clamp(setPos.z, 4f, 7f);
                }
                break;
            case 2:
                if (!forceNearNet)
                {
                    setPos.z = Mathf.Clamp(setPos.z, 4f, 7f);
                }
                break;
            case 3:
                setPos.x = Mathf.Clamp(setPos.x, -2.6f, 2.6f);
                if (setPos.z >= 6.9f)
                {
                    setPos.z = 6.7f;
                }
                break;
            case 4:
                setPos.x = Mathf.Clamp(setPos.x, -2.6f, 2.6f);
                if (setPos.z >= 6.9f)
                {
                    setPos.z = 6.7f;
                }
                break;
            case 5:
                setPos.x = Mathf.Clamp(setPos.x, -2.5f, 2.5f);
                if (setPos.z >= 6.9f)
                {
                    setPos.z = 6.7f;
                }
                break;
            case 6:
                setPos.x = Mathf.Clamp(setPos.x, -2.4f, 2.4f);
                if (setPos.z >= 6.9f)
                {
                    setPos.z = 6.7f;
                }
                break;
            default:
                break;
        }

        return setPos;
    }

    private Vector3 GetPassingPoint(int level, Vector3 aimVec, float passingPointLow, float passingPointNormal, float passingPointHigh)
    {
        Vector3 result = Vector3.zero;

        // Tutorial shots always pass high, before any other rule is checked.
        if (GameController.BattleTypeSet == GameController.BattleType.Tutorial)
        {
            return new Vector3(0, passingPointHigh, 0);
        }

        if (smashMiss)
        {
            result.y = 1.3f;
            smashMiss = false;
            return result;
        }

        if (forceNearNet)
        {
            result.y = passingPointLow;
        }
        else
        {
            // Both bounds are ints, so the roll is a whole number from 0 to 99. At level 3 that
            // gives 21 rolls low, 50 normal and 29 high.
            float ram = UnityEngine.Random.Range(0, 100);
            switch (level)
            {
                case 1:
                    result.y = passingPointNormal;
                    break;
                case 2:
                    result.y = passingPointNormal;
                    break;
                case 3:
                    if (ram <= 20)
                    {
                        result.y = passingPointLow;
                    }
                    else if (ram <= 70)
                    {
                        result.y = passingPointNormal;
                    }
                    else
                    {
                        result.y = passingPointHigh;
                    }
                    break;
                case 4:
                    if (smashAim)
                    {
                        result.y = passingPointLow;
                    }
                    else
                    {
                        result.y = passingPointNormal;
                    }
                    break;
                case 5:
                    // Level 5 splits 31/45/24 across low/normal/high, with smashAim forcing low.
                    // Levels 4 and 6 go low only on a smash aim.
                    if (ram <= 30 || smashAim)
                    {
                        result.y = passingPointLow;
                    }
                    else if (ram <= 75)
                    {
                        result.y = passingPointNormal;
                    }
                    else
                    {
                        result.y = passingPointHigh;
                    }
                    break;
                case 6:
                    if (smashAim)
                    {
                        result.y = passingPointLow;
                    }
                    else
                    {
                        result.y = passingPointNormal;
                    }
                    break;
                case 7:
                    // Level 7 splits 41/50/9 across low/normal/high, with smashAim forcing low.
                    // Any level outside 1..7 leaves y at 0, and x and z are always 0.
                    if (ram <= 40 || smashAim)
                    {
                        result.y = passingPointLow;
                    }
                    else if (ram <= 90)
                    {
                        result.y = passingPointNormal;
                    }
                    else
                    {
                        result.y = passingPointHigh;
                    }
                    break;
                default:
                    break;
            }
        }


        return result;

    }
}
