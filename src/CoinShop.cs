/*
 * Coin shop entry that maps its list index to a coin product id and sets coin-style labels before
 * the base class fills in the texts.
 */
using UnityEngine;

public class CoinShop : ItemShopBase
{
	[SerializeField] private CoinShopManager purchaseShopManager;
	[SerializeField] private CoinShopManager.CoinProductId billingProductId;


	public override void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum, string nameString)
	{
		// The cast assumes the list index matches the order of the coin product id enum.
		this.billingProductId = (CoinShopManager.CoinProductId)index;
		if (Language.NowLanguage == Language.LANGUAGE.Japanese)
		{
			this.priceString = string.Empty;
			this.bonusString = " 枚\nお得!";
		}
		else
		{
			this.priceString = string.Empty;
			this.bonusString = " \nBonus!";
		}

		base.Initialize(index, sprite, priceNum, getNum, bonusNum, nameString);
	}

	/// <summary>
	/// 購入ボタンの処理.
	/// </summary>
	public override void BuyButton()
	{
		// The stored id is passed on to the coin shop manager.
		this.purchaseShopManager.Buy(this.billingProductId);
	}
}
