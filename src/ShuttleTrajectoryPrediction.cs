/*
 * Predicts a shuttle's flight path by sampling a closed-form drag-and-gravity formula at fixed
 * time steps. It then keeps nudging the hit power and angle until the path lands near an aim point
 * and passes just above a reference height near the net, and draws the accepted path into a
 * LineRenderer. Initialize sizes the sample lists and the renderer, and it must run before
 * TrajectoryCheck, which writes samples by index. TrajectoryCheck calls itself again with the
 * adjusted arguments, TrajectoryCheckAction computes one sample, and NearNetCheck picks the sample
 * used for the height test.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シャトルの軌道計算する
/// </summary>
public class ShuttleTrajectoryPrediction : MonoBehaviour
{
    /// <summary>シャトルインスタンス</summary>
    [SerializeField]
    private Shuttle shuttle = null;
    /// <summary>トレイル</summary>
    [SerializeField]
    private LineRenderer trajectory = null;
    /// <summary>軌道の最後の頂点番号</summary>
    private int moveLastPoint = 0;
    /// <summary>デバック用 </summary>
    [SerializeField]
    private float windPower = 0f;
    /// <summary>トレイルレンダラーの頂点の数</summary>
    [SerializeField]
    private int positionCountMax = 20;
    /// <summary>計算した結果入れる場所</summary>
    List<Vector3> movePositonList = new List<Vector3>();
    List<Vector3> moveNodDragPositonList = new List<Vector3>();
    /// <summary>計算終了する際の差分距離</summary>
    [SerializeField]
    private float clearDifference = 0.2f;
    /// <summary>重力(-9.8f)</summary>
    [SerializeField]
    private float gravity = -9.8f;
    /// <summary>制限時間の間隔</summary>
    [SerializeField]
    private float checkTimeDifference = 0.05f;
    /// <summary>角度デバック用</summary>
    [SerializeField]
    private float angleDebug = 20f; 
    /// <summary>強さデバック用</summary>
    [SerializeField]
    private float powerDebug = 20f;

    /// <summary>仮飛ばしの結果</summary>
    public List<Vector3> MovePositonList
    {
        get
        {
            return movePositonList;
        }
    }

    /// <summary>ゲッターセッター</summary>
    public int GetMoveLastPoint { get { return moveLastPoint; } }

    public float GetMoveTime { get { return checkTimeDifference; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // The renderer is sized to positionCountMax here; TrajectoryCheck later shrinks it to the
        // number of points it draws.
        trajectory.positionCount = positionCountMax;

        for (int i = 0; i < positionCountMax; i++)
        {
            // Both lists start with positionCountMax zero entries, so TrajectoryCheck can assign
            // by index without growing them.
            movePositonList.Add(Vector3.zero);
            moveNodDragPositonList.Add(Vector3.zero);
            trajectory.SetPosition(0, Vector3.zero);
        }
    }

    /// <summary>
    /// 軌道計算
    /// </summary>
    /// <param name="power">仮シャトルの強さ</param>
    /// <param name="startPosition">当てられたシャトルの位置</param>
    /// <param name="checkPos">当てたキャラの位置</param>
    /// <param name="aimPos">落下位置予測（制限）</param>
    /// <param name="degAngle">角度</param>
    /// <param name="side1p">プレイヤー１側か</param>
    /// <param name="checkCount">処理回数</param>
    /// <param name="powerAddCount">途中でパワーをあげた回数</param>
    public void TrajectoryCheck(float power,
        Vector3 startPosition, Vector3 checkPos, Vector3 aimPos, float degAngle, bool side1p,
        int checkCount = 0, int powerAddCount = 0)
    {
        // Counts the attempts; outside callers start at 0, and after 300 attempts the path is
        // drawn as it is.
        checkCount++;

        Vector3 addCheckRePos = Vector3.zero;

        bool outCheck = false;

        // 角度をラジアンに変換
        float rotateRad = degAngle * Mathf.Deg2Rad;

        // 打つ方向
        Vector3 strikeVec = new Vector3(0f, (power * Mathf.Sin(rotateRad)), (power * (Mathf.Cos(rotateRad))));

        // 移動する距離をリストに入れていく
        for (int i = 0; i < positionCountMax; i++)
        {
            // Sample i is taken at time i * checkTimeDifference, so steps of 0.05 s with 20
            // samples cover 0 to 0.95 s.
            addCheckRePos = TrajectoryCheckAction(strikeVec, i * checkTimeDifference,
                startPosition, aimPos);

            movePositonList[i] = addCheckRePos;
        }

        bool zCheck = false;
        // Index of the sample used for the net-height test. Samples 0 and 1 always take it; later
        // samples take it only when NearNetCheck accepts them.
        int checkPosCount = 0;
        bool xCheck = false;

        float movePositonZ = 0f;

        for (int i = 0; i < movePositonList.Count; i++)
        {
            // 格納した数だけ計算を行いういる
            // 入れた情報をループをで入れて
            // 最後のリストを見て落下位置が大幅にずれているか              

            // ネットにあたっているかチェック
            if (i <= 1)
            {
                // 通常通り

                checkPosCount = i;
            }
            else
            {
                // ネットチェックを行う

                if (NearNetCheck(movePositonList[i], movePositonList[checkPosCount],
                    side1p))
                {
                    checkPosCount = i;
                }
            }

            // 座標が0以下になったら判定
            if (movePositonList[i].y <= 0f || i == movePositonList.Count - 1)
            {
                // 正面判定
                movePositonZ = movePositonList[i].z - aimPos.z;

                // 落下位置の大幅判定
                if (Mathf.Abs(movePositonZ) <= clearDifference)
                {
                    // The landing sample is the first one at or below y 0, or the last sample if
                    // none reaches the ground. It passes when it lies within clearDifference of
                    // aimPos.z.
                    zCheck = true;
                }
                else
                {
                    // パワー上下を行う

                    if ((side1p && movePositonZ > 0f) || (!side1p && movePositonZ < 0f))
                    {
                        // For side1p, a positive error means the shuttle landed beyond the aim.
                        // For example, landing at 5.5 with the aim at 5.0 and clearDifference 0.2
                        // gives an error of 0.5, so power drops by 1. The other side uses the
                        // opposite sign.
                        power--;
                    }
                    else
                    {
                        power++;
                    }

                    // Any z miss ends this pass, and the next call retries with the changed power.
                    break;
                }

                // ネットのチェック
                float netCheckVec = movePositonList[checkPosCount].y - checkPos.y;

                // 0かどうか
                if (0f <= netCheckVec && netCheckVec <= clearDifference)
                {
                    // The height test passes when the tracked sample lies between 0 and
                    // clearDifference above checkPos.y.
                    xCheck = true;
                }
                else
                {
                    // ネットに引っかかっているかどうか
                    // 角度を少し上げて調整。

                    if (netCheckVec < 0f)
                    {
                        // ネットに下まで入り込んでいるかどうか

                        powerAddCount++;

                        // false + 角度を上げてまったくラケットまでたどり着かない打球を打つ
                        if ((side1p && degAngle >= 70f) || (!side1p && degAngle <= 110f))
                        {
                            // At the angle limit (70 for side1p, 110 for the other side) the angle
                            // is not pushed further; power is lowered instead and the pass is
                            // retried.
                            zCheck = false;
                            power--;
                            break;
                        }

                        if (side1p)
                        {
                            // When the tracked sample is too low, side1p raises the angle and the
                            // other side lowers it, by one degree per pass.
                            degAngle++;
                        }
                        else
                        {
                            degAngle--;
                        }
                    }
                    else
                    {
                        // 自分を超えて行た場合を調整する
                        if (side1p)
                        {
                            // When the tracked sample is too high, the one-degree adjustment runs
                            // the other way.
                            degAngle--;
                        }
                        else
                        {
                            degAngle++;
                        }
                    }

                    break;
                }

                // 落下位置とネットの確認が出来たら計算終了する
                if (xCheck && zCheck)
                {
                    break;
                }
            }
        }

        // 角度を制限する
        if (side1p)
        {
            // For side1p the range is -80 to 70 degrees; for the other side it is 110 to 260
            // degrees.
            degAngle = Mathf.Clamp(degAngle, (360 - 80f) - 360, 70f);
        }
        else
        {
            degAngle = Mathf.Clamp(degAngle, 110f, 360 - 100f);
        }

        // After 300 attempts the latest samples are drawn even if a test still fails.
        if ((zCheck && xCheck) || checkCount >= 300)
        {
            // 飛ばす力（変更あり）、当たる地点、最後に飛ばす位置の制限あり
            // 地面についたら終わらせる

            for (int i = 0; i < movePositonList.Count; i++)
            {
                if (outCheck)
                {
                    // The loop stops one step after the first grounded sample, so that sample is
                    // still drawn and becomes moveLastPoint.
                    break;
                }

                if (movePositonList[i].y <= 0f)
                {
                    outCheck = true;
                }

                if (trajectory.positionCount != i + 1)
                {
                    // positionCount grows with each drawn point. It ends at the points up to
                    // ground contact, or at all samples if none touches the ground.
                    trajectory.positionCount = i + 1;
                }

                trajectory.SetPosition(i, movePositonList[i]);

                moveLastPoint = i;
            }
        }
        else
        {
            // 計算をもう一度行う力を調整して再度行う
            TrajectoryCheck(power,
                startPosition, checkPos, aimPos, degAngle, side1p, checkCount, powerAddCount);
        }
    }

    /// <summary>
    /// 軌道の計算
    /// </summary>
    /// <param name="force"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public Vector3 TrajectoryCheckAction(Vector3 force, float time, Vector3 startPosition, Vector3 aimPos)
    {
        // 空気抵抗の影響を計算できるようdragnを設定
        // 0 ~ 1の値を取るようにしておく
        float dragn = Mathf.Clamp01(1f - (shuttle.GetDrag * Time.fixedDeltaTime));

        // 値 インパルス
        float setN = time / Time.fixedDeltaTime;

        // 飛距離
        float calcPosZ = (force.z
            * Time.fixedDeltaTime
            * dragn
            * (1f - Mathf.Pow(dragn, setN))) / (1f - dragn);

        // 高さ
        float calcPosY = (force.y
            * Time.fixedDeltaTime
            * dragn
            * (1f - Mathf.Pow(dragn, setN))) / (1f - dragn);

        // 重力
        calcPosY += ((dragn
            * gravity
            * Time.fixedDeltaTime
            * Time.fixedDeltaTime
            / (1f - dragn))
            * (setN - ((dragn * (1f - Mathf.Pow(dragn, setN))) / (1f - dragn))));

        // calcPosZ and calcPosY are geometric sums of a velocity scaled by dragn on every fixed
        // step: after n = time / fixedDeltaTime steps the distance is v·dt·d·(1−d^n)/(1−d). For
        // example, a drag of 1 with a 0.02 s step gives a dragn of 0.98. X is not simulated from
        // force.x. Instead, the share of the start-to-aim z span covered so far moves x by the
        // same share toward aimPos.x.
        float checkZ = (calcPosZ / (aimPos.z - startPosition.z));

        // For example, with start (0,1,-5) and aim (2,0,5) the z span is 10, so a sample 5 along z
        // gets an x of 1 before startPosition is added.
        float checkX = (aimPos.x - startPosition.x) * checkZ;

        // 全ての向きを含んで計算
        Vector3 calcPos = new Vector3(checkX, calcPosY, calcPosZ) + startPosition;

        return calcPos;
    }

    /// <summary>
    /// ネット付近にあたってるかどうか
    /// </summary>
    /// <param name="target"></param>
    /// <param name="checkPos"></param>
    /// <param name="side1p"></param>
    /// <returns></returns>
    bool NearNetCheck(Vector3 target, Vector3 checkPos, bool side1p)
    {
        // For side1p a sample qualifies only at z of at most 0.5; for the other side only at z of
        // at least -0.5.
        if ((side1p && (target.z <= 0.5))
            || (!side1p && (target.z >= -0.5)))
        {
            // A sample is accepted only if it is no farther from z 0 than the tracked sample: z
            // 0.3 replaces a tracked 0.8, but does not replace 0.2.
            if (Mathf.Abs(target.z) <= Mathf.Abs(checkPos.z))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 時系列でただしい場所を返す
    /// </summary>
    /// <returns></returns>
    public Vector3 GetMoveLastPos()
    {
        // Returns the grounded sample, or the final drawn sample, of the last drawn path.
        return movePositonList[moveLastPoint];
    }
}
