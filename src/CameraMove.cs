/*
 * Eases the camera toward a requested ground point and turns it toward a weighted centre of
 * tracked objects. MoveStart schedules the move after a short delay and replaces any pending one.
 * The delayed coroutine then sets the end point and enables motion. The owner calls CameraUpdate
 * each frame; it does nothing until the first move has started, and after that it moves and
 * rotates on every call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve moveAnimationCurve;
    [SerializeField]
    private AnimationCurve centerBuckAnimationCurve;
    [SerializeField]
    private Transform[] targetObjes;


    [SerializeField]
    private float moveSpeed = 1f;
    [SerializeField]
    private float angleMoveSpeed = 1f;
    private bool angleMoveWait;
    private bool moveCheck;
    private Vector3 moveStartPos = Vector3.zero;
    private Vector3 moveEndPos = Vector3.zero;
    private Vector3 moveEndPosCheck = Vector3.zero;
    private float moveTime;
    private float moveWaitTime = 0.1f;
    private IEnumerator moveStartWait;
    public float angleSpeed;
    public Quaternion setRotation = new Quaternion();

    public void CameraUpdate()
    {
        if (moveCheck)
        {
            Move();
            TargetLook();
        }
    }

    private void Move()
    {
        if (!moveCheck)
        {
            return;
        }

        // A frame-scaled Lerp factor closes a fixed fraction of the remaining gap each frame. The
        // camera therefore slows as it nears the end point and, while the factor stays at or below
        // 1, never passes it.
        transform.position = Vector3.Lerp(transform.position, moveEndPos, Time.deltaTime * moveSpeed);
    }

    private void TargetLook()
    {
        if (targetObjes == null || targetObjes.Length == 0)
        {
            return;
        }
        Vector3 target = Vector3.zero;
        int targetCount = 0;
        for (int i = 0; i < targetObjes.Length; i++)
        {
            target += targetObjes[i].position;
            targetCount++;
            if (i == 0)
            {
                // The first object is added three times and counted three times, so it weighs
                // triple. For example, the first at (0,0,0) and one more at (4,0,0) give (4,0,0) /
                // 4 = (1,0,0).
                target += targetObjes[i].position * 2;
                targetCount += 2;
            }
        }

        target /= targetCount;
        // The turn rate grows with distance to the look point. Quaternion.Lerp clamps the factor
        // to 1, so a large value snaps straight to the target rotation.
        angleSpeed = angleMoveSpeed * Vector3.Distance(target, transform.position) * Time.deltaTime;
        setRotation = Quaternion.LookRotation(target - transform.position);
        transform.rotation = Quaternion.Lerp(transform.rotation, setRotation, angleSpeed);
    }



    public void MoveStart(Vector3 moveEndPosCheck, bool centerBack)
    {
        if (moveStartWait != null)
        {
            // Cancels a move that is still waiting, so only the latest request takes effect.
            StopCoroutine(moveStartWait);
        }

        if (centerBack)
        {
            moveWaitTime = 0.1f;
        }
        else
        {
            moveWaitTime = 0.1f;
        }
        // Keeps the camera's current height; only the x and z of the request are used.
        this.moveEndPosCheck = new Vector3(moveEndPosCheck.x, transform.position.y, moveEndPosCheck.z);
        moveStartWait = MoveStartWait();
        StartCoroutine(moveStartWait);
    }

    IEnumerator MoveStartWait()
    {
        yield return new WaitForSeconds(moveWaitTime);
        moveCheck = false;
        moveTime = 0;
        moveStartPos = transform.position;
        moveEndPos = moveEndPosCheck;
        moveCheck = true;
    }
}
