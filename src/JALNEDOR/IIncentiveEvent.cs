/*
 * Callback receiving a true or false judgement with an IncentiveController.
 */
using JALNEDOR;
using UnityEngine;

namespace JALNEDOR
{
    public interface IIncentiveEvent
    {
        void OnJudge(bool judge, IncentiveController incentiveController);
    }
}
