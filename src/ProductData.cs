/*
 * Holds one shop product's id, ordering index, type, payload string, description, price currency
 * and amounts, image name and event flag, all filled through the constructor.
 */
using UnityEngine;

public class ProductData : Entity
{
	public enum ProductType
	{
		Star,
		GameMoney,
		Cash,
		Slot,
		
		Npc,
		OutOfIndex,
	}
	public ProductType productType = ProductType.OutOfIndex;

	/// <summary>
	/// id is written and read only through an SGuard.CSecureVar wrapper, not a plain field.
	/// </summary>
	private SGuard.CSecureVar<int> s_id = new SGuard.CSecureVar<int>();
	public int id
	{
		private set
		{
			s_id.Set(value);
		}
		get
		{
			return s_id.Get();
		}
	}
	public int index {private set; get;}
	public string data { private set; get; }
	public string decript;
	/// <summary>
	/// The constructor always overwrites this initializer, and its own default is gold.
	/// </summary>
	public Wealth.WealthType priceType = Wealth.WealthType.friendPoint;
	public float price { private set; get;}
	public float takePrice { private set; get;}		
	public string imgName {private set; get;}
	public bool eventProduct { private set; get;}


	/// <summary>
	/// price and takePrice arrive as ints and are stored in float properties; the base class is
	/// given null data.
	/// </summary>
	public ProductData (int id, int index, ProductType productType, string productData, string decript, Wealth.WealthType priceType = Wealth.WealthType.gold, int price = 0, int takePrice = 0, string imgName = "", bool eventProduct = false)
		:base(null) {

		this.id = id;
		this.index = index;
		this.productType = productType;
		this.data = productData;
		this.decript = decript;
		this.priceType = priceType;
		this.price = price;
		this.takePrice = takePrice;
		this.imgName = imgName;
		this.eventProduct = eventProduct;
	}

	public override void Init (JSONObject data)	{
	}

	public override void Update (JSONObject data) {
	}

	public void SetBonusEvent (bool isOpen) {
		eventProduct = isOpen;
	}
}
