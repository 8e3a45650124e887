/*
 * Base for one shop list entry. A subclass sets the price prefix and bonus suffix strings, then
 * calls Initialize, which stores the numbers and writes them into the UI texts. MarkingCovering
 * marks the first entry whose count plus bonus covers a shortfall.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemShopBase : MonoBehaviour
{
	protected int priceNum, getNum, bonusNum;
	[SerializeField] protected Image image;
	[SerializeField] protected Text priceNumText;
	[SerializeField] protected Text getNumText;
	[SerializeField] protected Text bonusNumText;
	[SerializeField] protected Text nameText;
	[SerializeField]	protected	GameObject	marker	= null;
	[SerializeField]	protected	GameObject	particle	= null;
	[SerializeField]	protected	ParticleController	particleController	= null;
	protected string nameString = string.Empty;
	protected string priceString = "￥";
	protected string bonusString = "個\nお得!";



	/// <summary>
	/// 生成時のイニシャライズ.
	/// </summary>
	public virtual void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum, string nameString)
	{
		this.image.sprite = sprite;
		this.priceNum = priceNum;
		this.getNum = getNum;
		this.bonusNum = bonusNum;
		this.nameString = nameString;
		// priceString and bonusString must already be set here, which is why subclasses assign
		// them before calling this.
		this.priceNumText.text = this.priceString + this.priceNum.ToString();
		this.getNumText.text = "×" + this.getNum.ToString() + string.Empty;
		this.bonusNumText.text = string.Empty + this.bonusNum.ToString() + this.bonusString;

		// A zero bonus hides the parent object that holds the bonus text.
		if ( this.bonusNum == 0 )
		{
			this.bonusNumText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.bonusNumText.transform.parent.gameObject.SetActive(true);
		}
		this.nameText.text = nameString;

		if( particle != null ) {
			// Particles show only for index 3 and above, and are registered with the controller
			// only when shown.
			particle.gameObject.SetActive(index >= 3);
			if( particle.gameObject.activeSelf && particleController != null ) {
				particleController.AddParticle(particle);
			}
		}
	}

	public void	MarkerSet( bool active )
	{
		this.marker.gameObject.SetActive(active);
	}

	/// <summary>
	/// 足りない数を補える一番安い商品 (並び順の最初) に印を付ける。0で消す.
	/// </summary>
	public static void MarkingCovering( System.Collections.Generic.IEnumerable<ItemShopBase> nodes, int shortfall )
	{
		bool marked = false;
		foreach( ItemShopBase node in nodes )
		{
			// Only the first entry in enumeration order can be marked; for example, a shortfall of
			// 50 with totals 30, 60 and 120 marks the 60 entry. A shortfall of zero or less clears
			// every marker.
			bool mark = !marked && 0 < shortfall && shortfall <= node.getNum + node.bonusNum;
			node.MarkerSet(mark);
			marked |= mark;
		}
	}

	/// <summary>
	/// 購入ボタンの処理.
	/// </summary>
	public abstract void BuyButton();
}
