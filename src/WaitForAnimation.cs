/*
 * A coroutine yield that waits while an Animator layer stays in the state it was in when this
 * object was created and that state has not reached the end of its first pass. It ends once the
 * state changes or normalizedTime reaches 1.
 */
using UnityEngine;

public class WaitForAnimation : CustomYieldInstruction
{
    private Animator m_animator;
    private int m_lastStateHash=0;
    private int m_layerNo=0;

    public WaitForAnimation( Animator animator, int layerNo )
    {
        Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
    }

    // 共通処理
    private void Init( Animator animator, int layerNo, int hash )
    {
        m_layerNo = layerNo;
        m_animator = animator;
        m_lastStateHash = hash;
    }

    public override bool keepWaiting
    {
        get
        {
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
            // A normalizedTime of 1 is one full pass, so a looping state ends the wait after one
            // loop.
            return info.fullPathHash == m_lastStateHash && info.normalizedTime < 1f;
        }
    }
}
