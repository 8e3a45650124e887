/*
 * Moves a shuttle along the points supplied by ShuttleTrajectoryPrediction, one straight segment
 * at a time. It hands the shuttle to rigid-body physics when it enters a box around the z = 0
 * plane. ServeSet places it for a serve, MoveStart reads the point list and begins travel, and the
 * owner calls ShuttleUpdate each frame to advance it. ShuttleMoveCheck reports when the shuttle
 * has landed or finished its path. moveSpeed starts from MoveSpeedSet and loses a little after
 * every segment, while the hit effects and the ground shadow are kept in step with the movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shuttle : MonoBehaviour
{
    [SerializeField]
    Transform modelParent;

    [SerializeField]
    Transform shuttleModel;

    [SerializeField]
    ShuttleTrajectoryPrediction trajectoryPrediction;

    [SerializeField]
    Rigidbody myRd;

    [SerializeField]
    Collider[] colliders;

    [SerializeField]
    SpriteRenderer shadow;

    [SerializeField]
    float mass = 0.0055f;
    /// <summary>
    /// シャトルの重さ
    /// </summary>
    public float GetMass
    {
        get { return mass; }
    }

    [SerializeField]
    float drag = 3.0f;
    /// <summary>
    /// シャトルの空気抵抗
    /// </summary>
    public float GetDrag
    {
        get { return drag; }
    }

    [SerializeField]
    float minMoveSpeed = 1.25f;

    [SerializeField]
    float moveSpeed = 1.0f;

    Vector3 moveStartPos = Vector3.zero;

    Vector3 moveEndPos = Vector3.zero;

    bool smashHit = false;

    int moveCount = 0;

    float moveTime = 0;

    bool moveCheck = false;

    bool moveEnd = false;

    bool netCheck = false;

    /// <summary>
    /// Taken from trajectoryPrediction in MoveStart. MovePosCheck reads entries moveCount and
    /// moveCount + 1 from it.
    /// </summary>
    List<Vector3> movePositonList = new List<Vector3>();

    [SerializeField]
    GameObject hitCheckObje;

    [SerializeField]
    GameObject shuttleHitEffe;

    [SerializeField]
    GameObject shuttleSmashEffe;

    [SerializeField]
    GameObject shuttleLangingEffe;

    [SerializeField]
    GameObject shuttleNetEffe;

    [SerializeField]
    GameObject shuttleSurveWaitEffe;

    [SerializeField]
    float defaultShadowScale = 1.5f;

    IEnumerator hitActionEnd;

    public Transform ModelParent
    {
        get { return modelParent; }
    }

    public bool SmashHit
    {
        get { return smashHit; }
    }

    public bool NetCheck
    {
        get { return netCheck; }
    }

    public bool MoveCheck
    {
        get { return moveCheck; }
        set { moveCheck = value; }
    }

    public bool MoveEnd
    {
        get { return moveEnd; }
    }

    public void ShuttleUpdate()
    {
        if (moveCheck)
        {
            // moveTime grows by deltaTime scaled by moveSpeed and is divided by the prediction's
            // per-segment time to give the fraction of the segment covered. Lerp clamps that
            // fraction at 1, so an overshooting frame stops at the segment end.
            moveTime += Time.deltaTime * moveSpeed;
            Vector3 direction = moveEndPos - moveStartPos;

            modelParent.rotation = Quaternion.LookRotation(direction, Vector3.up);

            float addNum = moveTime / trajectoryPrediction.GetMoveTime;

            Vector3 movePos = Vector3.Lerp(moveStartPos, moveEndPos, addNum);
            transform.position = movePos;

            // On finishing a segment, the shuttle slows slightly. Once moveCount reaches
            // GetMoveLastPoint, it snaps to the last end point, sets moveEnd and returns, skipping
            // the net and shadow updates for this frame.
            if (addNum >= 1)
            {
                moveCount++;
                moveTime = 0;

                MoveSpeedDown();

                if (moveCount >= trajectoryPrediction.GetMoveLastPoint)
                {
                    moveCount = 0;
                    transform.position = moveEndPos;
                    moveCheck = false;
                    moveEnd = true;
                    return;
                }
                else
                {
                    MovePosCheck();
                    transform.position = moveStartPos;
                }
            }
        }

        if (!netCheck)
        {
            // Physics takes over inside |z| ≤ 0.1, y < 1.45 and |x| < 3.2. netCheck stays true
            // afterwards, so this test is skipped until ShuttleRigidChange sets it back to false.
            if (Mathf.Abs(transform.position.z) <= 0.1f)
            {
                if (transform.position.y < 1.45f)
                {
                    if (Mathf.Abs(transform.position.x) < 3.2f)
                    {
                        ShuttleRigidChange(true);
                    }
                }
            }
        }

        ShadowPosSet();
        // The shadow shrinks with height. With defaultShadowScale 1.5, a y of 1 or lower gives 1.5
        // and y = 4 gives 0.5. From y = 4.6 up, the reduction is capped at 1.2, leaving 0.3.
        float shadowSize = defaultShadowScale - Mathf.Clamp((transform.position.y - 1) / 3, 0, defaultShadowScale * 0.8f);
        shadow.transform.localScale = new Vector3(shadowSize, shadowSize, 1);
    }

    /// <summary>
    /// シャトル移動
    /// </summary>
    public void MoveStart(bool isServe)
    {
        shuttleLangingEffe.gameObject.SetActive(false);

        shuttleSurveWaitEffe.gameObject.SetActive(false);

        ShuttleRigidChange(false);

        moveCount = 0;
        moveTime = 0;

        // The list needs at least two points: entry 1 sets the facing, and MovePosCheck reads
        // entries 0 and 1.
        movePositonList = trajectoryPrediction.MovePositonList;

        modelParent.LookAt(movePositonList[1], Vector3.up);

        MovePosCheck();

        transform.position = moveStartPos;
        moveCheck = true;
        moveEnd = false;

        // A first segment that descends counts as a smash. Level or rising segments play the serve
        // or normal hit sound instead.
        if (movePositonList[0].y <= movePositonList[1].y)
        {
            this.smashHit = false;

            if (isServe)
            {
                SoundManager.PlaySe(SoundName.Se.SE_HitServe);
            }
            else
            {
                SoundManager.PlaySe(SoundName.Se.SE_HitNormal);
            }
        }
        else
        {
            this.smashHit = true;

            SoundManager.PlaySe(SoundName.Se.SE_HitSmash);
        }

        HitAction();
    }

    /// <summary>
    /// 移動位置の確認
    /// </summary>
    public void MovePosCheck()
    {
        moveStartPos = movePositonList[moveCount];
        moveEndPos = movePositonList[moveCount + 1];
    }

    /// <summary>
    /// シャトルをサーブの場所にセットする
    /// </summary>
    public void ServeSet(Vector3 servePos)
    {
        shuttleLangingEffe.gameObject.SetActive(false);

        ShuttleRigidChange(false);
        shuttleSurveWaitEffe.gameObject.SetActive(true);
        moveEnd = false;
        moveCheck = false;
        HitCheckActive(false);
        transform.position = servePos;
        transform.localEulerAngles = Vector3.zero;
        modelParent.localEulerAngles = new Vector3(90, 0, 0);
        ShadowPosSet();
    }

    /// <summary>
    /// シャトルの移動の確認
    /// </summary>
    public bool ShuttleMoveCheck()
    {
        bool get = false;
        // Landing means a height at or below 0, or the end of the path. On landing, the body is
        // made kinematic and the landing effect is shown.
        if (transform.position.y <= 0 || MoveEnd)
        {
            get = true;
            myRd.isKinematic = true;
            moveCheck = false;
            shuttleLangingEffe.gameObject.SetActive(true);
        }

        return get;
    }

    private void ShuttleRigidChange(bool on)
    {
        // Velocities are always cleared, but the mode switch happens only when colliders are
        // assigned.
        myRd.velocity = Vector3.zero;
        myRd.angularVelocity = Vector3.zero;

        if (colliders != null && colliders.Length > 0)
        {
            netCheck = on;
            myRd.isKinematic = !on;

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = on;
            }

            if (on)
            {
                moveCheck = false;

                // The impulse acts along z against the travel direction. Moving toward +z gives dx
                // = -0.01, with a torque of dx * 600 = -6 about x.
                float dx = 0.01f;
                if (moveEndPos.z > moveStartPos.z)
                {
                    dx *= -1;
                }

                myRd.AddForce(new Vector3(0, 0, dx), ForceMode.Impulse);
                myRd.AddTorque(new Vector3(dx * 600, 0, 0), ForceMode.Impulse);
            }

            shuttleNetEffe.gameObject.SetActive(on);
        }
    }

    /// <summary>
    /// シャトルの移動スピードの設定
    /// </summary>
    /// <param name="power"></param>
    public void MoveSpeedSet(float power)
    {
        if (power <= 0)
        {
            moveSpeed = minMoveSpeed;
        }
        else
        {
            // power 100 gives 1.25 + 0.5 = 1.75 with the default minimum.
            moveSpeed = minMoveSpeed + power * 0.005f;
        }
    }

    /// <summary>
    /// 移動速度を下げる
    /// </summary>
    void MoveSpeedDown()
    {
        // Each finished segment takes 0.02 off, never going below minMoveSpeed. Starting from
        // 1.75, five segments leave 1.65.
        moveSpeed -= 0.02f;

        if (moveSpeed < minMoveSpeed)
        {
            moveSpeed = minMoveSpeed;
        }
    }

    /// <summary>
    /// 当たり判定の表示
    /// </summary>
    /// <param name="hitCheck"></param>
    public void HitCheckActive(bool hitCheck)
    {
        hitCheckObje.gameObject.SetActive(hitCheck);
    }

    private void HitAction()
    {
        // A hit during a running effect stops its timer and hides both effects first, so the new
        // effect gets a full 0.5 seconds.
        if(hitActionEnd != null)
        {
            StopCoroutine(hitActionEnd);

            shuttleHitEffe.gameObject.SetActive(false);
            shuttleSmashEffe.gameObject.SetActive(false);
        }

        if (smashHit)
        {
            shuttleSmashEffe.gameObject.SetActive(true);
        }
        else
        {
            shuttleHitEffe.gameObject.SetActive(true);
        }

        hitActionEnd = HitActionEnd(0.5f);
        StartCoroutine(hitActionEnd);
    }

    IEnumerator HitActionEnd(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        shuttleHitEffe.gameObject.SetActive(false);
        shuttleSmashEffe.gameObject.SetActive(false);

        hitActionEnd = null;
    }

    public void ShadowPosSet()
    {
        // The shadow stays just above the ground, directly under the shuttle.
        shadow.transform.position = new Vector3(transform.position.x, 0.02f, transform.position.z);
    }
}
