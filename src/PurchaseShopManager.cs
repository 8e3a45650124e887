using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The diamond shop, paid through the store. A paid purchase grants the diamonds, shows the
/// success dialog and runs PurchaseSuccessEnd once.
/// </summary>
public class PurchaseShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// In the order of the shop's slots; sase_1 is the install-limited sale.
    /// </summary>
    public enum BillingProductId
    {
        dia_1,
        dia_2,
        dia_3,
        dia_4,
        dia_5,
        sase_1,
    }

    /// <summary>円価格, 獲得ダイア, おまけダイア (BillingProductId順) </summary>
    private static readonly int[,] PriceTable =
    {
        { 120, 100, 0 },
        { 480, 400, 20 },
        { 980, 800, 80 },
        { 2940, 2400, 360 },
        { 4900, 4000, 800 },
        { 480, 1000, 0 },
    };

    /// <summary>
    /// Run once after the next purchase succeeds; a failed purchase drops it.
    /// </summary>
    public static Action PurchaseSuccessEnd;

    private IStoreController storeController;

    private List<PurchaseShop> nodes = new List<PurchaseShop>();

    /// <summary>生成のひな形 </summary>
    [SerializeField] private PurchaseShop purchaseShopOriginal;
    [SerializeField] private Sprite[] diamondSprites;
    [SerializeField] private PurchaseSuccessDialog purchaseSuccessDialog;

    public void Initialize()
    {
        purchaseShopOriginal.gameObject.SetActive(true);
        // The sale slot is sold in its own panel, so the shop lists the packs before it.
        for (int i = 0; i < (int)BillingProductId.sase_1; i++)
        {
            PurchaseShop node = Instantiate(purchaseShopOriginal);
            node.transform.SetParent(purchaseShopOriginal.transform.parent);
            node.transform.localScale = Vector3.one;
            node.Initialize(i, i < diamondSprites.Length ? diamondSprites[i] : null,
                PriceTable[i, 0], PriceTable[i, 1], PriceTable[i, 2], ((BillingProductId)i).ToString());
            node.MarkerSet(false);
            nodes.Add(node);
        }
        purchaseShopOriginal.gameObject.SetActive(false);

        var builder = ConfigurationBuilder.Instance();
        foreach (BillingProductId id in Enum.GetValues(typeof(BillingProductId)))
        {
            builder.AddProduct(id.ToString(), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Purchase(BillingProductId id)
    {
        if (storeController == null)
        {
            Debug.LogError("購入の準備ができていません");
            return;
        }
        storeController.InitiatePurchase(id.ToString());
    }

    /// <summary>
    /// 足りないダイアを補える一番安いパックに印を付ける。0で消す
    /// </summary>
    public void MarkingPrice(int shortfall)
    {
        ItemShopBase.MarkingCovering(nodes, shortfall);
    }

    public void OnInitialized(IStoreController controller)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("課金の初期化に失敗しました : " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var id = (BillingProductId)Enum.Parse(typeof(BillingProductId), e.purchasedProduct.id);
        int getDiamond = PriceTable[(int)id, 1] + PriceTable[(int)id, 2];
        SaveData.DiamondAdd(getDiamond);
        PlayerPrefs.Save();
        SoundManager.PlaySe(SoundName.Se.SE_PurchaseDia);
        JALNEDOR.GameHistory.InsertDiamondGet("課金", (int)DiamondGetType.Purchase, getDiamond, SaveData.Diamond, 0,
            e.purchasedProduct.id + " " + e.purchasedProduct.transactionID);
        string itemName = Language.NowLanguage == Language.LANGUAGE.Japanese ? "ダイアモンド" : "Diamond";
        purchaseSuccessDialog.Initialize((int)id < diamondSprites.Length ? diamondSprites[(int)id] : null, itemName, getDiamond);
        MarkingPrice(0);

        Action end = PurchaseSuccessEnd;
        PurchaseSuccessEnd = null;
        if (end != null) end();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // 失敗した購入の後処理は次の購入に持ち越さない
        PurchaseSuccessEnd = null;
        Debug.Log("購入できませんでした : " + product.id + " " + reason);
    }
}
