/*
 * Shows one daily-sale entry. NodeSet fills either the racket panel (icon and four stat gauges at
 * the player's current racket level) or the currency panel (sprite and amount), then the price,
 * the free badge and the sold-out state. Later button handlers use what NodeSet stored:
 * PurchaseCheck sends the stored node index to dailySaleManager, and RacketStatusCheck uses
 * racketStatusCheck after NodeSet has initialized it with the item id. DownCheckStart and
 * DownCheckEnd toggle a tap flag and reset a timer only on an actual change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySaleNode : MonoBehaviour
{
    [SerializeField]
    private DailySaleManager dailySaleManager;

    /// <summary>通貨</summary>
    [SerializeField]
    private GameObject currencyObjes;

    /// <summary>ラケット</summary>
    [SerializeField]
    private GameObject racketObjes;

    /// <summary>通貨のアイコン</summary>
    [SerializeField]
    private Image currencyIcon;

    /// <summary>通貨のスプライト</summary>
    [SerializeField]
    private Sprite[] currencySprite;

    /// <summary>通貨の獲得数</summary>
    [SerializeField]
    private Text currencyGetCount;

    [SerializeField]
    private Image freeIcon;

    /// <summary>ラケットのアイコン</summary>
    [SerializeField]
    private Image racketIcon;

    /// <summary>ラケットのパワーゲージ</summary>
    [SerializeField]
    private Image powerGauge;

    /// <summary>ラケットのスピードゲージ</summary>
    [SerializeField]
    private Image speedGauge;

    /// <summary>ラケットのスタミナゲージ</summary>
    [SerializeField]
    private Image staminaGauge;

    /// <summary>ラケットのコントロールゲージ</summary>
    [SerializeField]
    private Image controlGauge;

    /// <summary>使うダイヤ</summary>
    [SerializeField]
    private Text useDiaText;

    /// <summary>売り切れオブジェクト</summary>
    [SerializeField]
    private GameObject[] soldOutObjes;

    [SerializeField]
    private RacketStatusCheck racketStatusCheck;
    
    /// <summary>
    /// Copied from dailyInfo.id; in the racket branch it is the racket id used for the master-data
    /// lookup, the saved level, the icon and the status check.
    /// </summary>
    private int itemId;
    /// <summary>
    /// Index of this entry, passed back unchanged to the manager in PurchaseCheck; only NodeSet
    /// sets it.
    /// </summary>
    private int nodeNum;

    /// <summary>
    /// Kept so SoldOutActive can read the price after NodeSet has finished.
    /// </summary>
    public DailyInfo dailyInfo;

    /// <summary>
    /// True between a tap start and its end, so repeated start or end calls do nothing.
    /// </summary>
    private bool tapDownCheck;

    /// <summary>ラケットのアイコン</summary>
    public Image RacketIcon
    {
        get { return racketIcon; }
    }

    /// <summary>通貨のアイコン</summary>
    public Image CurrencyIcon
    {
        get { return currencyIcon; }
    }

    private float downTimeCount;

    /// <summary>
    /// デイリーセールのノードに情報を設定
    /// </summary>
    public void NodeSet(DailyInfo dailyInfo, int nodeNum)
    {
        itemId = dailyInfo.id;

        this.nodeNum = nodeNum;
        this.dailyInfo = dailyInfo;

        // Item type 2 is shown as a racket; every other value is treated as a currency and used
        // directly as an index into currencySprite.
        if (dailyInfo.itemType == 2)
        {
            currencyObjes.gameObject.SetActive(false);
            racketObjes.gameObject.SetActive(true);

            int number = MstData.RacketMstNumberFromId(itemId);

            RacketMst racketMst = MstData.RacketMsts[number];

            racketIcon.sprite = ModelInfomation.Instance.GetRacketIcon(itemId);

            int level = SaveData.GetRacketLevel(itemId);
            // Stats grow once per level above 1, e.g. level 3 gives riseCount 2; a level of 0 or
            // below is clamped to 0 so the base stats are shown.
            int riseCount = level - 1;
            if (riseCount < 0)
            {
                riseCount = 0;
            }

            // Each gauge gets base plus growth times riseCount against a maximum of 100f, e.g.
            // power 40, risePower 5 and riseCount 2 pass 50.
            GaugeAction.GaugeFillAmount(racketMst.power + racketMst.risePower * riseCount, 100f, powerGauge);
            GaugeAction.GaugeFillAmount(racketMst.speed + racketMst.riseSpeed * riseCount, 100f, speedGauge);
            GaugeAction.GaugeFillAmount(racketMst.stamina + racketMst.riseStamina * riseCount, 100f, staminaGauge);
            GaugeAction.GaugeFillAmount(racketMst.control + racketMst.riseControl * riseCount, 100f, controlGauge);

            racketStatusCheck.Initialize(itemId);            
        }
        else
        {
            currencyObjes.gameObject.SetActive(true);
            racketObjes.gameObject.SetActive(false);

            // currencySprite needs an element at every currency itemType used, or this indexing
            // throws.
            currencyIcon.sprite = currencySprite[dailyInfo.itemType];
            currencyGetCount.text = dailyInfo.count.ToString();
        }

        // The diamond price is shown for both item kinds.
        useDiaText.text = dailyInfo.price.ToString();

        // Only soldOut equal to 1 counts as sold out.
        SoldOutActive(dailyInfo.soldOut == 1);
    }

    /// <summary>
    /// 売り切れ表示切替
    /// </summary>
    private void SoldOutActive(bool soldOut)
    {
        for (int i = 0; i < soldOutObjes.Length; i++)
        {
            soldOutObjes[i].gameObject.SetActive(soldOut);
        }

        // The free icon appears only for an entry that is still available and costs 0.
        freeIcon.gameObject.SetActive(!soldOut && dailyInfo.price == 0);
    }

    /// <summary>
    /// ラケットのステータス確認
    /// </summary>
    public void RacketStatusCheck()
    {
        racketStatusCheck.RacketStatusCheckAction();
    }

    /// <summary>
    /// 購入確認へ移行
    /// </summary>
    public void PurchaseCheck()
    {
        // The manager identifies which entry to buy by this index.
        dailySaleManager.PurchaseCheck(nodeNum);
    }

    /// <summary>
    /// タップ押下判定開始
    /// </summary>
    public void DownCheckStart()
    {
        // A second start while already pressed is ignored.
        if (tapDownCheck)
        {
            return;
        }

        tapDownCheck = true;
    }

    /// <summary>
    /// タップ押下判定終了
    /// </summary>
    public void DownCheckEnd()
    {
        if (!tapDownCheck)
        {
            return;
        }

        // Ending clears the flag and resets the elapsed press time to 0.
        tapDownCheck = false;
        downTimeCount = 0f;
    }
}
