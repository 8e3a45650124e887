/*
 * Represents a bonus target that waits for the shuttle. BonusTargetSet shows one child variant
 * picked by score type, starts the movement animation once the child's layer-0 animation wait
 * ends, and arms the hit test. Update then checks each frame whether the shuttle is inside the
 * target's box while player 1 holds the last hit. A hit scores once, stops movement and plays the
 * child's vanish. After that, DestroySet has the manager respawn this slot and removes this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusTargetParent : MonoBehaviour
{
    [SerializeField]
    private BonusModePlayManager bonusModeManager;
    [SerializeField]
    private GameController gameController;
    [SerializeField]
    private Shuttle shuttle;
    [SerializeField]
    private Animator moveAnimator;
    [SerializeField]
    private BonusTargetChild[] bonusTargetChildren;
    private int number;
    private BonusTargetChild nowTarget;
    private bool checkStart;
    private bool getScoreCheck;
    private int scoreType;


    public void BonusTargetSet(int num, int scoreType)
    {
        gameObject.SetActive(true);
        number = num;
        this.scoreType = scoreType;
        if (bonusTargetChildren == null)
        {
            Destroy(gameObject);
        }
        for (int i = 0; i < bonusTargetChildren.Length; i++)
        {
            bonusTargetChildren[i].gameObject.SetActive(false);
        }

        // This assigns the parameter, not the field, so only the child choice is clamped; the
        // stored scoreType stays as passed and sets the speed in MoveStartWait.
        scoreType = Mathf.Clamp(scoreType, 0, bonusTargetChildren.Length - 1);
        bonusTargetChildren[scoreType].gameObject.SetActive(true);

        nowTarget = bonusTargetChildren[scoreType];
        moveAnimator.enabled = false;
        StartCoroutine(MoveStartWait());
        checkStart = true;
    }

    public void Update()
    {
        if (!checkStart)
        {
            return;
        }
        // getScoreCheck latches after the first hit, so a target can score only once.
        if (getScoreCheck || !gameController.nowHitIsPlayer1)
        {
            return;
        }
        // The offset is measured from the moving animator's transform. It must be within 0.3 in z
        // and within the child's half-size in x and y, for example 0.5 for a child sprite of x
        // scale 1.
        Vector3 zahyou = shuttle.transform.position - moveAnimator.transform.position;
        if (Mathf.Abs(zahyou.z) <= 0.3f && Mathf.Abs(zahyou.x) <= nowTarget.GetTargetSize && Mathf.Abs(zahyou.y) <= nowTarget.GetTargetSize)
        {
            getScoreCheck = true;
            Vanish();
        }

    }

    IEnumerator MoveStartWait()
    {
        yield return new WaitForAnimation(nowTarget.TargetAnimator, 0);
        moveAnimator.enabled = true;
        // This is float division: scoreType 3 gives 1 + 0.1 × 1.5 = 1.15, and scoreType 0 keeps 1.
        moveAnimator.speed = 1f + 0.1f*(scoreType / 2f);
    }

    public void Vanish()
    {
        moveAnimator.enabled = false; 
        bonusModeManager.nowScore += nowTarget.getScore;
        nowTarget.VanishSet();
    }

    public void DestroySet()
    {
        StartCoroutine(DestroyWait());
    }

    IEnumerator DestroyWait()
    {
        yield return new WaitForSeconds(0.1f);
        // The replacement is spawned before this object is destroyed, and VanishIns overwrites
        // this slot's list entry.
        bonusModeManager.VanishIns(number);
        Destroy(gameObject);
    }
}
