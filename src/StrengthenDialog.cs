/*
 * Shows a racket's current stats beside its stats one level higher, and sells one level for coins
 * through LevelUp or several at once through LevelAdd. Initialize stores maxStatus, the scale
 * every gauge in DataUpdate is drawn against, before loading the racket. Each level change goes
 * through LevelSet, which saves the level, plays the effect and redraws the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The racket level-up (強化) dialog: the racket's stats now and at the next level, and the coin
/// price of one level.
/// </summary>
public class StrengthenDialog : RacketSetBase
{
    private const int MaxLevel = 100;
    /// <summary>1レベル上げるコイン (レベル x 100) </summary>
    private const int PricePerLevel = 100;

    [SerializeField] private RacketSelectManager racketSelectManager;
    [SerializeField] private Image powerNextMeter;
    [SerializeField] private Image speedNextMeter;
    [SerializeField] private Image staminaNextMeter;
    [SerializeField] private Image controlNextMeter;
    [SerializeField] private Text nextLevelText;
    [SerializeField] private Text priceText;
    /// <summary>強化演出のひな形 </summary>
    [SerializeField] private StatusUpParticle statusUpParticle;

    /// <summary>
    /// Cost of the next level is derived from statusCheckLevel: at level 5 it is 5 x 100 = 500
    /// coins.
    /// </summary>
    public int Price { get { return statusCheckLevel * PricePerLevel; } }

    public void Initialize(RacketMst racketMst, float maxStatus)
    {
        this.maxStatus = maxStatus;
        gameObject.SetActive(true);
        RacketDataSet(racketMst);
    }

    public override void DataUpdate()
    {
        base.DataUpdate();

        // The preview stops at MaxLevel, so a racket at 100 is compared with level 100 itself.
        int nextLevel = Mathf.Min(statusCheckLevel + 1, MaxLevel);
        float nextPower, nextSpeed, nextStamina, nextControl;
        RacketInfomation.GetNumberRacketStatus(racketNumber, nextLevel, out nextPower, out nextSpeed, out nextStamina, out nextControl);
        GaugeAction.StatusDifferenceGauge(power, nextPower, maxStatus, powerMeter, powerNextMeter);
        GaugeAction.StatusDifferenceGauge(speed, nextSpeed, maxStatus, speedMeter, speedNextMeter);
        GaugeAction.StatusDifferenceGauge(stamina, nextStamina, maxStatus, staminaMeter, staminaNextMeter);
        GaugeAction.StatusDifferenceGauge(control, nextControl, maxStatus, controlMeter, controlNextMeter);
        nextLevelText.text = "Lv." + nextLevel.ToString();
        // At the cap there is no level left to buy, so the price reads "-".
        priceText.text = level < MaxLevel ? Price.ToString() : "-";
    }

    /// <summary>
    /// 強化ボタン: コインで1レベル上げる
    /// </summary>
    public void LevelUp()
    {
        // Nothing happens below level 1 or at the cap. This check reads level, while Price reads
        // statusCheckLevel.
        if (level <= 0 || MaxLevel <= level)
        {
            return;
        }
        int price = Price;
        // With too few coins, the level and coins stay untouched and the price is passed to
        // NotEnoughCoinMove.
        if (SaveData.Coin < price)
        {
            racketSelectManager.NotEnoughCoinMove(price);
            return;
        }
        // Coins are taken and the daily counters raised before the new level is saved.
        SaveData.Coin -= price;
        SaveData.DailyUseCoin += price;
        SaveData.DailyRacketLevelUpCount++;
        LevelSet(level + 1);
    }

    /// <summary>
    /// レベルをまとめて上げる (動画報酬)
    /// </summary>
    public void LevelAdd(int addLevel)
    {
        // Counts from statusCheckLevel and clamps at MaxLevel, so 98 plus 5 gives 100. It skips
        // LevelUp's coin and range checks.
        LevelSet(Mathf.Min(statusCheckLevel + addLevel, MaxLevel));
    }

    private void LevelSet(int newLevel)
    {
        // PlayerPrefs.Save flushes to disk at once, so the level survives a quit right after.
        SaveData.SetRacketLevel(racketMst.id, newLevel);
        PlayerPrefs.Save();
        SoundManager.PlaySe(SoundName.Se.SE_RacketStrengthen);
        // A copy of the effect template goes under the template's parent and moves toward the
        // level label, with 0.5 passed to MoveStart.
        StatusUpParticle particle = Instantiate(statusUpParticle);
        particle.transform.SetParent(statusUpParticle.transform.parent);
        particle.MoveStart(Vector3.zero, levelText.transform.localPosition, 0.5f);
        // Redraws the gauges, labels and price for the level just saved.
        DataUpdate();
    }
}
