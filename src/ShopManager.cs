/*
 * Sets up the shop screen by initializing the gacha, daily sale, purchase and coin shops. It then
 * applies any pending shortfall-marking request that was left in the static fields before the shop
 * loaded. Shortfall marking works out how much currency is missing and can scroll the matching
 * shop into view; GachaManager calls the diamond version when a draw cannot be paid. Each frame it
 * updates the daily sale and the install sale banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// These are static so they persist until the next Initialize, which consumes them once and
    /// then resets all three.
    /// </summary>
    static public bool InitializeDiaShop = false;
    static public bool InitializeCoinShop;
    static public int UsePrice;

    [SerializeField]
    ScrollRect scrollRect;

    [SerializeField]
    GachaManager gachaManager;

    [SerializeField]
    DailySaleManager dailySaleManager;

    [SerializeField]
    PurchaseShopManager purchaseShopManager;

    [SerializeField]
    CoinShopManager coinShopManager;

    [SerializeField]
    ScrollSet scrollSet;

    [SerializeField]
    ShopSaleManager installSaleObje;

    [SerializeField]
    GameObject debugParent;

    [SerializeField]
    float scrollSpeed = 1;

    private void Start() {
        debugParent.gameObject.SetActive(GameController.IsDebug);

        Initialize();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Initialize() {
        gachaManager.Initialize();
        dailySaleManager.DailySaleInitialize();

        purchaseShopManager.Initialize();
        coinShopManager.Initialize();

        // ガチャ確認ダイアログから来ていた場合ポイントを表示しながらスクロールする - ダイア
        if (InitializeDiaShop) {
            DiamondShopMarking(UsePrice, true);
        }
        // ガチャ確認ダイアログから来ていた場合ポイントを表示しながらスクロールする - コイン
        else if (InitializeCoinShop) {
            CoinShopMarking(UsePrice, true);
        }

        UsePrice = 0;
        InitializeDiaShop = InitializeCoinShop = false;

        installSaleObje.gameObject.SetActive(false);
        // Any exception thrown while starting the sale check is swallowed, so Initialize still
        // completes.
        try {
            // インストール特別セール実行
            StartCoroutine(MainManager.Instance.SaleShopCheck(installSaleObje.gameObject, installSaleObje.SaleSet));
        }
        catch { }
    }

    // Update is called once per frame
    void Update()
    {
        dailySaleManager.DailySaleUpdate();
        installSaleObje.SaleUpdate();
    }

    /// <summary>
    /// ガチャが終了したときに行われる処理
    /// </summary>
    public void GachaEndAction() {
        dailySaleManager.GachaEndCheck();
    }

    /// <summary>
    /// ドリンク購入が終了したときに行われる処理
    /// </summary>
    public void DailyBuyEndAction() {
        gachaManager.GachaRemainingCheck();
    }

    // ----------------------------------------------------------------------------

    /// <summary>
    /// ポイントマーキング処理 - ダイア
    /// </summary>
    public void DiamondShopMarking(int useDiamond, bool scrollMove = false) {
        // The shortfall is the price minus the amount held, so 300 needed with 120 held marks 180.
        // No shortfall, or a price of zero or less, clears the mark with 0 and skips scrolling.
        int minusDiamond = useDiamond - SaveData.Diamond;
        if(minusDiamond <= 0 || useDiamond <= 0) {
            purchaseShopManager.MarkingPrice(0);
            return;
        }

        if(scrollMove) {
            scrollSet.AdjusVerticalScroll(scrollRect, purchaseShopManager.gameObject, scrollSpeed);
        }

        purchaseShopManager.MarkingPrice(minusDiamond);
    }

    /// <summary>
    /// ポイントマーキング処理 - コイン
    /// </summary>
    public void CoinShopMarking(int useCoin, bool scrollMove = false) {
        int minusCoin = useCoin - SaveData.Coin;
        if (minusCoin <= 0 || useCoin <= 0) {
            coinShopManager.MarkingPrice(0);
            return;
        }

        if(scrollMove) {
            scrollSet.AdjusVerticalScroll(scrollRect, coinShopManager.gameObject, scrollSpeed);
        }

        coinShopManager.MarkingPrice(minusCoin);
    }

    /// <summary>
    /// マーキングを消す
    /// </summary>
    public void MarkingReset() {
        // Passing 0 sends both calls to the clearing branch.
        DiamondShopMarking(0);
        CoinShopMarking(0);
    }
}
