/*
 * Represents one visual variant of a bonus target. It supplies its point value and hit-box
 * half-size to its parent, and on a hit it plays its vanish animation and then tells the parent to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusTargetChild : MonoBehaviour
{
    [SerializeField]
    private BonusTargetParent parent;
    [SerializeField]
    private Animator targetAnimator;
    [SerializeField]
    private SpriteRenderer targetImage;
    public int getScore = 1;
    public Animator TargetAnimator
    {
        get
        {
            return targetAnimator;
        }
    }

    public float GetTargetSize
    {
        get
        {
            // Half the sprite's local x scale is used as the hit half-extent on both x and y;
            // scale 1 gives 0.5.
            return targetImage.transform.localScale.x / 2f;
        }
    }

    public void VanishSet()
    {
        TargetAnimator.speed = 1f;
        TargetAnimator.SetBool("vanish", true);
        StartCoroutine(VanishEnd());

    }

    IEnumerator VanishEnd()
    {
        yield return new WaitForAnimation(targetAnimator, 0);
        parent.DestroySet();
    }
}
