using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージに関するアクション
/// </summary>
public class GaugeAction
{
    /// <summary>
    /// ゲージ用
    /// 0 ~ 1
    /// フィルターに使用する数値
    /// </summary>
    /// <param name="status"></param>
    /// <param name="maxStatus"></param>
    /// <param name="statusGauge"></param>
    public static void GaugeFillAmount(float status,float maxStatus,Image statusGauge)
    {
        float percent = 0f;

        // maxStatus of 0 gives infinity or NaN before clamping.
        percent = status / maxStatus;

        FillAmountSet(percent, statusGauge);
    }

    /// <summary>
    /// パーセンテージをとれるやつ
    /// </summary>
    /// <param name="status"></param>
    /// <param name="maxStatus"></param>
    /// <param name="statusGauge"></param>
    /// <param name="outPercent"></param>
    public static void GaugeFillAmount(float status, float maxStatus, Image statusGauge, out float outPercent)
    {
        float percent = 0f;

        percent = status / maxStatus;

        FillAmountSet(percent, statusGauge);

        outPercent = percent;
    }

    /// <summary>
    /// ステータスのセット
    /// </summary>
    /// <param name="power"></param>
    /// <param name="speed"></param>
    /// <param name="stamina"></param>
    /// <param name="control"></param>
    /// <param name="powerText"></param>
    /// <param name="speedText"></param>
    /// <param name="staminaText"></param>
    /// <param name="controlText"></param>
    public static void StatusText(float power, float speed, float stamina, float control, 
        Text powerText, Text speedText, Text staminaText, Text controlText)
    {
        // Stats are shown times ten and truncated: 1.27 shows as 12.
        powerText.text = ((int)(power * 10)).ToString();
        speedText.text = ((int)(speed * 10)).ToString();
        staminaText.text = ((int)(stamina * 10)).ToString();
        controlText.text = ((int)(control * 10)).ToString();
    }

    /// <summary>
    /// ステータスを見やすくする
    /// </summary>
    /// <param name="status"></param>
    /// <param name="checkStatus"></param>
    /// <param name="maxStatus"></param>
    /// <param name="statusGauge"></param>
    /// <param name="checkStatusGauge"></param>
    public static void StatusDifferenceGauge(float status, float checkStatus,
        float maxStatus,
        Image statusGauge, Image checkStatusGauge)
    {
        float percent = 0f;

        percent = status / maxStatus;

        FillAmountSet(percent, statusGauge);

        percent = checkStatus / maxStatus;

        FillAmountSet(percent, checkStatusGauge);
    }

    /// <summary>
    /// ゲージのフィルをセットする
    /// </summary>
    /// <param name="percent"></param>
    /// <param name="setGauge"></param>
    private static void FillAmountSet(float percent,Image setGauge)
    {
        // Fill is clamped to 0..1, so status above max shows as full.
        percent = Mathf.Clamp(percent, 0f, 1f);

        setGauge.fillAmount = percent;
    }
}
