/*
 * Keeps this object at the target's position plus a fixed offset, set in LateUpdate so it follows
 * after the target moves that frame.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        private void LateUpdate()
        {
            PosSet();
        }

        public void PosSet()
        {
            transform.position = target.position + offset;
        }
    }
}
