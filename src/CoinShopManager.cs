/*
 * Sells coin packs for diamonds through one shop slot per PriceTable row. Initialize clones a
 * template node for each row and must run before Buy or MarkingPrice, because both rely on the
 * nodes list it fills. Buy takes one of two paths. If the player is short, it hands the price to
 * the shop manager and spends nothing. Otherwise it deducts the diamonds, credits base plus bonus
 * coins, saves, logs the spend to the server history and resets the pack marking.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin shop: coin packs bought with diamonds.
/// </summary>
public class CoinShopManager : MonoBehaviour
{
    /// <summary>
    /// In the order of the shop's slots.
    /// </summary>
    public enum CoinProductId
    {
        /// <summary>
        /// The integer value of each id is its PriceTable row, so Buy casts the id straight to a
        /// row index and Initialize names slot i by casting i back.
        /// </summary>
        coin_1,
        coin_2,
        coin_3,
        coin_4,
        coin_5,
    }

    /// <summary>ダイア価格, 獲得コイン, おまけコイン (CoinProductId順) </summary>
    private static readonly int[,] PriceTable =
    {
        { 10, 1000, 0 },
        { 50, 5000, 500 },
        { 100, 10000, 2000 },
        { 300, 30000, 9000 },
        { 500, 50000, 20000 },
    };

    /// <summary>
    /// One node per PriceTable row, in row order, so node i sells CoinProductId i.
    /// </summary>
    private List<CoinShop> nodes = new List<CoinShop>();

    /// <summary>生成のひな形 </summary>
    [SerializeField] private CoinShop coinShopOriginal;
    [SerializeField] private Sprite[] coinSprites;
    [SerializeField] private ShopManager shopManager;

    public void Initialize()
    {
        // The template is shown while cloning so each copy starts active, then hidden again at the
        // end so only the copies appear.
        coinShopOriginal.gameObject.SetActive(true);
        for (int i = 0; i < PriceTable.GetLength(0); i++)
        {
            CoinShop node = Instantiate(coinShopOriginal);
            node.transform.SetParent(coinShopOriginal.transform.parent);
            node.transform.localScale = Vector3.one;
            // Sprites match rows by index; a row past the end of coinSprites gets a null sprite
            // instead of an out-of-range error.
            node.Initialize(i, i < coinSprites.Length ? coinSprites[i] : null,
                PriceTable[i, 0], PriceTable[i, 1], PriceTable[i, 2], ((CoinProductId)i).ToString());
            node.MarkerSet(false);
            nodes.Add(node);
        }
        coinShopOriginal.gameObject.SetActive(false);
    }

    /// <summary>
    /// ダイアでコインを買う。足りなければダイアショップに印を付ける
    /// </summary>
    public void Buy(CoinProductId id)
    {
        int i = (int)id;
        int price = PriceTable[i, 0];
        // When diamonds run short, the price goes to the shop manager's diamond-shop marking and
        // the method returns before anything is spent.
        if (SaveData.Diamond < price)
        {
            shopManager.DiamondShopMarking(price, true);
            return;
        }
        SaveData.Diamond -= price;
        SaveData.DailyUseDiamond += price;
        // Base and bonus coins are credited together, e.g. coin_3 costs 100 diamonds and gives
        // 10000 + 2000 = 12000 coins.
        SaveData.CoinAdd(PriceTable[i, 1] + PriceTable[i, 2]);
        PlayerPrefs.Save();
        SoundManager.PlaySe(SoundName.Se.SE_PurchaseCoin);
        JALNEDOR.GameHistory.InsertDiamondUse("コイン", 2, price, SaveData.Diamond, 0, id.ToString(), null, null);
        // After a successful purchase the shortfall marking on the coin packs is reset.
        MarkingPrice(0);
    }

    /// <summary>
    /// 足りないコインを補える一番安いパックに印を付ける。0で消す
    /// </summary>
    public void MarkingPrice(int shortfall)
    {
        ItemShopBase.MarkingCovering(nodes, shortfall);
    }
}
