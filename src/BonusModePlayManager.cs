/*
 * Runs the bonus stage's targets by keeping one target clone alive per slot, each copied from a
 * disabled template and placed by its slot index. BonusModeStartSet fills the slots in order. When
 * a target is hit, its BonusTargetParent calls VanishIns with its slot, and a replacement is
 * spawned at the same list position. Hit targets add their points straight into nowScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusModePlayManager : MonoBehaviour
{
    /// <summary>
    /// Running total that BonusTargetParent.Vanish adds to for each hit target.
    /// </summary>
    public int nowScore;
    [SerializeField]
    private BonusTargetParent bonusTargetParentOriginal;
    private List<BonusTargetParent> bonusTargetParents = new List<BonusTargetParent>();
    private int maxTargetCount = 2;

    public void BonusModeStartSet()
    {
        gameObject.SetActive(true);
        // Hides the template so only clones are seen; each clone is re-activated in InsTarget.
        bonusTargetParentOriginal.gameObject.SetActive(false);
        for (int i = 0; i < maxTargetCount; i++)
        {
            StartIns(i);
        }
    }

    private void StartIns(int num)
    {
        int scoreType = GetScoreType(num);
        bonusTargetParents.Add(InsTarget(num, scoreType));

    }

    public void VanishIns(int num)
    {
        int scoreType = GetScoreType(num);
        // Overwrites the slot's entry, so num must be an index the list already holds, which
        // BonusModeStartSet provides.
        bonusTargetParents[num] = InsTarget(num, scoreType);
    }

    /// <summary>
    /// Slot 1 starts from 2 and other slots from 0, then a coin flip may add 1: slot 0 gives 0 or
    /// 1, and slot 1 gives 2 or 3.
    /// </summary>
    private int GetScoreType(int num)
    {
        int scoreType = 0;
        if (num == 1)
        {
            scoreType = 2;
        }
        int full = Random.Range(0, 2);
        if (full == 1)
        {
            scoreType++;
        }
        return scoreType;
    }

    public BonusTargetParent InsTarget(int num, int scoreType)
    {
        BonusTargetParent clone = Instantiate(bonusTargetParentOriginal);
        clone.transform.SetParent(bonusTargetParentOriginal.transform.parent);
        // The value goes into the y component: slot 1 sits at y -0.4 and other slots at -1.
        float posZ = -1f;
        if (num == 1)
        {
            posZ = -0.4f;
        }
        clone.transform.position = new Vector3(0, posZ, 0);
        clone.transform.localScale = bonusTargetParentOriginal.transform.localScale;
        clone.gameObject.SetActive(true);

        // BonusTargetSet runs one frame later through the coroutine, so the clone is returned and
        // stored before its child target is chosen.
        StartCoroutine((TargetSetWait(clone, num, scoreType)));

        return clone;
    }
    IEnumerator TargetSetWait(BonusTargetParent clone, int num, int scoreType)
    {
        yield return null;
        clone.BonusTargetSet(num, scoreType);
    }

}
