/*
 * Shop entry for a paid product that maps its list index to a billing product id, sets
 * yen-prefixed labels, and sends the id to the purchase manager when bought.
 */
using UnityEngine;

public class PurchaseShop : ItemShopBase
{
	[SerializeField] private PurchaseShopManager purchaseShopManager;
	[SerializeField] private PurchaseShopManager.BillingProductId billingProductId;
	
	public override void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum, string nameString)
	{
		// The cast assumes the list index follows the order of the billing product id enum.
		this.billingProductId = (PurchaseShopManager.BillingProductId)index;
		if (Language.NowLanguage == Language.LANGUAGE.Japanese)
		{
			priceString = "￥";
			// Both languages use the same yen prefix and differ only in the bonus suffix.
			bonusString = " 個\nお得!";
		}
		else
		{
			priceString = "￥";
			bonusString = " \nBonus!";
		}

		base.Initialize(index, sprite, priceNum, getNum, bonusNum, nameString);
	}

	/// <summary>
	/// 購入ボタンの処理.
	/// </summary>
	public override void BuyButton()
	{
		purchaseShopManager.Purchase(billingProductId);
	}
}
