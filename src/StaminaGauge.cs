/*
 * Moves a stamina bar toward the current stamina by a fixed step on each call, and moves a marker
 * with the bar's end while it catches up. MaxStaminaSet must run first; it sets the maximum, the
 * step size and the marker's resting x. NowStaminaSet records the target, and StaminaGaugeUpdate,
 * called from outside on each tick, closes the gap.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームに置けるスタミナゲージを管理する
/// </summary>
public class StaminaGauge : MonoBehaviour
{
    /// <summary>HPのイメージ</summary>
    [SerializeField]
    private Image hpGauge = null;
    /// <summary>現在の体力のイメージ</summary>
    [SerializeField]
    private Image meterMark = null;

    /// <summary>スピードメーターの標準X位置</summary>
    float meterMarkDefaultX = 0f;

    /// <summary>計算用の最大体力</summary>
    float maxStamina = 100f;
    /// <summary>今の体力のセット用</summary>
    float nowStamina = 100f;
    /// <summary>メーターとして動かす体力</summary>
    float gaugeStamina = 100f;
    /// <summary>メーターの動きの制御</summary>
    float moveValue = 0.1f;
    /// <summary>メーターの減る速度</summary>
    [SerializeField]
    private float moveDownSpeed = 100f;

    public void StaminaGaugeUpdate()
    {
        // The marker is shown only while the displayed value differs from the target.
        if (nowStamina != gaugeStamina)
        {
            if (!meterMark.gameObject.activeSelf)
            {
                meterMark.gameObject.SetActive(true);
            }

            if (nowStamina < gaugeStamina)
            {
                gaugeStamina -= moveValue;

                // Clamped so the step never passes the target: a step of 1 from 70.5 toward 70
                // stops at 70.
                if (gaugeStamina < nowStamina)
                {
                    // 減っていく用途なので
                    gaugeStamina = nowStamina;
                }
            }
            else
            {
                gaugeStamina += moveValue;

                if (gaugeStamina > nowStamina)
                {
                    gaugeStamina = nowStamina;
                }
            }

            // メーターをセット
            GaugeSet();
        }
        else
        {
            if (meterMark.gameObject.activeSelf)
            {
                meterMark.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 最大体力のセット
    /// 試合開始時用
    /// </summary>
    /// <param name="maxStamina"></param>
    public void MaxStaminaSet(float maxStamina)
    {
        this.maxStamina = maxStamina;

        nowStamina = maxStamina;
        gaugeStamina = maxStamina;

        // A full drain takes moveDownSpeed calls; a maximum of 100 with a speed of 100 gives a
        // step of 1.
        moveValue = maxStamina / moveDownSpeed;

        // Read before GaugeSet, so the marker's resting x is captured at full stamina.
        meterMarkDefaultX = meterMark.rectTransform.localPosition.x;

        meterMark.gameObject.SetActive(false);

        GaugeSet();
    }

    /// <summary>
    /// ゲーム中の体力セット
    /// </summary>
    /// <param name="nowStamina"></param>
    public void NowStaminaSet(float nowStamina)
    {
        this.nowStamina = nowStamina;
    }

    /// <summary>
    /// ゲージをセットする
    /// </summary>
    private void GaugeSet()
    {
        // フィルをセットする
        float setFillPer = gaugeStamina / maxStamina;

        hpGauge.fillAmount = setFillPer;
        // The marker moves left by the empty share of the bar's width: a 400-wide bar at fill 0.75
        // shifts it 100 from its resting x. Its y and z are set to 0.
        meterMark.transform.localPosition = new Vector3(meterMarkDefaultX - (hpGauge.rectTransform.sizeDelta.x * (1 - setFillPer)), 0);
    }

    /// <summary>
    /// ゲーム終了時の演出
    /// </summary>
    public void GameEndSet()
    {
        meterMark.gameObject.SetActive(false);
    }
}
