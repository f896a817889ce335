using UnityEngine;

/// <summary>
/// One ProductGrid row of the shop popup: what the product gives (takePrice), its price with the
/// price type's icon, and a mark on event products. Its buy button hands the product to the
/// ProductPopup above it.
/// </summary>
public class ProductObject : ListObjectBase
{
	public UILabel takeLabel;
	public UISprite priceTypeIcon;
	public UILabel priceLabel;
	public GameObject eventMark;

	private ProductData productData { get { return (ProductData)data; } }

	public override void setLoad()
	{
		takeLabel.text = string.Format("{0}", productData.takePrice);
		priceLabel.text = string.Format("{0}", productData.price);

		string iconSpriteName = string.Empty;
		switch (productData.priceType)
		{
		case Wealth.WealthType.gold:
			iconSpriteName = "frame_top_gold";
			break;
		case Wealth.WealthType.friendPoint:
			iconSpriteName = "frame_top_friend";
			break;
		case Wealth.WealthType.stone:
			iconSpriteName = "frame_top_godstone";
			break;
		case Wealth.WealthType.market:
			iconSpriteName = "frame_top_dollar";
			break;
		}
		priceTypeIcon.spriteName = iconSpriteName;

		eventMark.SetActive(productData.eventProduct);
	}

	public void OnClickBuyButton()
	{
		NGUITools.FindInParents<ProductPopup>(gameObject).BuyProduct(productData);
	}
}
