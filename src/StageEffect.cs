/*
 * Shows the serve banner and the landing-point markers for points, each hidden by its own
 * coroutine. ServeEffect turns and shows the banner, then waits until SetServeHit is set to true
 * from outside. PointAddeEffect shows one marker, disables its follow component and waits for its
 * animator, then runs a stored hide action. Both methods stop and replace any coroutine still
 * running from an earlier call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// サーブ時にでてくる演出やシャトルがどこにおちいったかわかりやすくする演出を管理する

public class StageEffect : MonoBehaviour
{
    /// <summary>サーブの演出上のアニメーター </summary>
    [SerializeField]
    private Animator changeServe = null;
    /// <summary>サーブが右からか</summary>
    [SerializeField]
    private GameObject singleRServe = null;
    /// <summary>サーブが左からか </summary>
    [SerializeField]
    private GameObject singleLServe = null;
    /// <summary>サーブの演出終了待ち </summary>
    [SerializeField]
    private IEnumerator serveEffeEnd = null;

    /// <summary>内側のシャトルあがるエフェクト演出 </summary>
    [SerializeField]
    private PointEffect shuttleIn = null;
    /// <summary>内側の相手のシャトルあがるエフェクト演出</summary>
    [SerializeField]
    private PointEffect shuttleEnemyIn = null;
    /// <summary>外側のシャトルあがるエフェクト演出</summary>
    [SerializeField]
    private PointEffect shuttleOut = null;
    /// <summary>外側のシャトルあがるエフェクト演出</summary>
    [SerializeField]
    private PointEffect shuttleEnemyOut = null;
    /// <summary>ネット際のエフェクト演出</summary>
    [SerializeField]
    private PointEffect shuttleNet = null;
    /// <summary>ネット際の相手のエフェクト演出</summary>
    [SerializeField]
    private PointEffect shuttleEnemyNet = null;
    /// <summary>落下位置確認の演出終了待機</summary>
    private IEnumerator pointEffectEnd = null;
    /// <summary>落下位置確認の演出表示かしとき</summary>
    private System.Action pointEffectEndAction = null;

    /// <summary>サーブのエフェクト終了待機判定にセットするもの</summary>
    bool serveHit = false;

    /// <summary>シングル左サーブ時の動きを調整する</summary>
    [SerializeField]
    private float singleServePosX = 1.283f;

    /// <summary>サーブの判定タイミングセット</summary>
    public bool SetServeHit
    {
        // Setting this to true ends the serve banner's wait on its next frame.
        set
        {
            serveHit = value;
        }
    }

    /// <summary>
    /// サーブの演出
    /// </summary>
    /// <param name="serveIsRight">右からのサーブか</param>
    /// <param name="serveIsPlayer1">プレイヤー１のサーブか</param>
    public void ServeEffect(bool serveIsRight, bool serveIsPlayer1)
    {
        // In the tutorial, only player 1 serves show the banner.
        if(GameController.BattleTypeSet == GameController.BattleType.Tutorial)
        {
            if (!serveIsPlayer1)
            {
                return;
            }
        }

        if (serveEffeEnd != null)
        {
            // Stops a banner wait that is still running, so it cannot hide the new banner later.
            StopCoroutine(serveEffeEnd);
        }

        // サーブの演出
        // サーブが誰かによってポジションが違うのでセットする

        if (serveIsPlayer1)
        {
            changeServe.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            // For player 2 serves the banner is turned 180 degrees around Y.
            changeServe.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }

        // サーブをだすのが右からか左かによって出現場所を変える
        singleRServe.gameObject.SetActive(serveIsRight);

        // Exactly one of the right and left serve objects is shown.
        singleLServe.gameObject.SetActive(!serveIsRight);

        // 演出がでる
        changeServe.gameObject.SetActive(true);

        // Cleared before the wait starts, so a true value left over from an earlier serve does not
        // end the wait at once.
        serveHit = false;

        serveEffeEnd = ServeEffectEnd();

        StartCoroutine(serveEffeEnd);
    }

    /// <summary>
    /// サーブの終了をまつ
    /// </summary>
    /// <returns></returns>
    IEnumerator ServeEffectEnd()
    {
        while (!serveHit)
        {
            yield return null;
        }

        //終了
        changeServe.gameObject.SetActive(false);

        // Cleared so that the next ServeEffect finds no wait to stop.
        serveEffeEnd = null;
    }

    /// <summary>
    /// シャトルの落下予測の演出
    /// </summary>
    /// <param name="inCheck">正面に落ちたか</param>
    /// <param name="netCheck">ネットに当たったか</param>
    /// <param name="pointIsPlayer1">プレイヤー１側が取ったか</param>
    public void PointAddeEffect(bool inCheck, bool netCheck, bool pointIsPlayer1)
    {
        // A marker that is still animating is stopped and hidden at once through its stored
        // action, before the new one is chosen.
        if (pointEffectEnd != null && pointEffectEndAction != null)
        {
            StopCoroutine(pointEffectEnd);

            pointEffectEndAction();
        }

        Animator setAnimeEffe = null;

        // エフェクト演出
        if (inCheck)
        {
            // 正面
            // 正面のシャトルを点で表している

            // エフェクト演出は、プレイヤー２側が取った場合
            // プレイヤー２側のエフェクトを表示する

            shuttleIn.gameObject.SetActive((!netCheck && pointIsPlayer1));
            // At most one of these four is active. With no net hit, player 1 shows shuttleIn and
            // otherwise shuttleEnemyIn; with a net hit, player 1 shows shuttleEnemyNet and
            // otherwise shuttleNet.
            shuttleEnemyIn.gameObject.SetActive((!netCheck && !pointIsPlayer1));

            // ネットはその逆になる
            shuttleNet.gameObject.SetActive((netCheck && !pointIsPlayer1));
            shuttleEnemyNet.gameObject.SetActive((netCheck && pointIsPlayer1));

            // 永久のアニメーターまで取得しておく
            // シャトルの位置を演出に持ってくる

            UnityStandardAssets.Utility.FollowTarget setEffe = null;
            // The branch below picks the same object that the SetActive calls enabled, so the
            // follow component and animator belong to the marker on screen.
            if (netCheck)
            {
                // ネットに当たった

                // 場所をセット
                if (pointIsPlayer1)
                {
                    setEffe = shuttleEnemyNet.GetFollowTarget;
                    setAnimeEffe = shuttleEnemyNet.GetPointAnimator;
                }
                else
                {
                    setEffe = shuttleNet.GetFollowTarget;
                    setAnimeEffe = shuttleNet.GetPointAnimator;
                }
            }
            else
            {
                // シャトルの落下位置

                // 場所をセット
                if (pointIsPlayer1)
                {
                    setEffe = shuttleIn.GetFollowTarget;
                    setAnimeEffe = shuttleIn.GetPointAnimator;
                }
                else
                {
                    setEffe = shuttleEnemyIn.GetFollowTarget;
                    setAnimeEffe = shuttleEnemyIn.GetPointAnimator;
                }
            }

            // The follow component is disabled so its per-frame updates stop, and PosSet is then
            // called on it once.
            setEffe.enabled = false;

            setEffe.PosSet();

            // The lambda captures setEffe and hides that component's GameObject when the animation
            // ends, or when the next call interrupts it.
            pointEffectEndAction = () =>
            {
                // 終了ならエフェクトを非表示にする
                setEffe.gameObject.SetActive(false);
            };
        }
        else
        {
            // 場外

            // シャトルの落下位置
            shuttleOut.gameObject.SetActive(!pointIsPlayer1);
            // For points outside the court the sides are swapped compared with the in-court case:
            // player 1 shows shuttleEnemyOut, and otherwise shuttleOut is shown.
            shuttleEnemyOut.gameObject.SetActive(pointIsPlayer1);

            UnityStandardAssets.Utility.FollowTarget setEffe = null;

            if (pointIsPlayer1)
            {
                setEffe = shuttleEnemyOut.GetFollowTarget;
                setAnimeEffe = shuttleEnemyOut.GetPointAnimator;
            }
            else
            {
                setEffe = shuttleOut.GetFollowTarget;
                setAnimeEffe = shuttleOut.GetPointAnimator;
            }

            // The same disable and capture steps as in the in-court branch.
            setEffe.enabled = false;

            setEffe.PosSet();

            pointEffectEndAction = () =>
            {
                // 終了ならエフェクトを非表示にする
                setEffe.gameObject.SetActive(false);
            };
        }

        // 演出関数が決まったら終了
        pointEffectEnd = PointEffectEnd(setAnimeEffe);

        // Stored so that a later call can stop this wait.
        StartCoroutine(pointEffectEnd);
    }

    /// <summary>
    /// 点数演出の終了待機
    /// </summary>
    /// <param name="effectAnim">効果の</param>
    /// <returns></returns>
    IEnumerator PointEffectEnd(Animator effectAnim)
    {
        // 演出終了待ち
        yield return new WaitForAnimation(effectAnim, 0);

        // 終了する
        pointEffectEndAction();

        // 判定初期化
        pointEffectEndAction = null;
        // Both fields are cleared, so the interrupt check in PointAddeEffect does not run this
        // action a second time.
        pointEffectEnd = null;
    }
}
