using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shop popup listing the products of one ProductData.ProductType from ProductTable, in their index
/// order, one ProductObject row each. A row's buy button comes back to BuyProduct: store products
/// are paid through billing and the receipt goes to the server; the others are checked against
/// the user's wealth locally, confirmed with a price popup, then bought on the server.
/// </summary>
public class ProductPopup : EarthKeeperPopupUI
{
	public UIPanel scrollPanel;
	public ProductGrid productGrid;

	private ProductData.ProductType m_productType;

	/// <summary>
	/// param must be a ProductData.ProductType.
	/// </summary>
	public override void SetPopupInfo(PopupType popupType, object param)
	{
		base.SetPopupInfo(popupType, param);

		// The list draws one step above the popup panel, in depth and sorting order.
		scrollPanel.depth = popupPanel.depth + 1;
		scrollPanel.sortingOrder = popupPanel.sortingOrder + 1;

		m_productType = (ProductData.ProductType)param;
		productGrid.UpdateList(GetProductList(), 0, false);
	}

	protected override void Refresh()
	{
		productGrid.Refresh();
	}

	List<ListDataBase> GetProductList()
	{
		List<ProductData> products = new List<ProductData>();
		foreach (ProductData productData in ProductTable.itemDataList)
		{
			if (productData.productType == m_productType)
			{
				products.Add(productData);
			}
		}
		products.Sort((ProductData x, ProductData y) => x.index.CompareTo(y.index));

		return new List<ListDataBase>(products.ToArray());
	}

	public void BuyProduct(ProductData productData)
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		if (productData.priceType == Wealth.WealthType.market)
		{
			// Only a failed purchase whose receipt is "error" shows a warning.
			BillingManager.BuyItem(productData.data, (bool buySuccess, string recipt, string payloadId, string token) => {
				if (buySuccess)
				{
					Wealth.BuyProduct(productData.id, recipt, payloadId, token, false, _OnBuyProduct);
				}
				else if (recipt == "error")
				{
					InfoPopup.ShowWarningPopup(string.Empty, true);
				}
			});
		}
		else
		{
			// Price types not listed below are compared against stone.
			int inMy = User.myInfo.wealth.stone;
			switch (productData.priceType)
			{
			case Wealth.WealthType.gold:
				inMy = User.myInfo.wealth.gold;
				break;
			case Wealth.WealthType.stone:
				inMy = User.myInfo.wealth.stone;
				break;
			case Wealth.WealthType.friendPoint:
				inMy = User.myInfo.wealth.friendPoint;
				break;
			}

			// This balance check is local only; the server's answer still decides the purchase.
			if (inMy < productData.price)
			{
				InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", productData.priceType.ToString())), true);
			}
			else
			{
				EarthKeeperPopupUI.ShowPricePopup(LangPack.Get(string.Format("BuyPopup{0}", productData.id)), productData.priceType, productData.price, () => {
					Wealth.BuyProduct(productData.id, _OnBuyProduct);
				}, null, transform.parent);
			}
		}
	}

	void _OnBuyProduct(HttpManager.HttpStatus httpStatus, JSONObject result)
	{
		if (httpStatus == HttpManager.HttpStatus.Ok)
		{
			bool success = result.GetBoolean("success");

			if (success)
			{
				// Buying can complete achievements or missions, so their effects are shown here.
				if (User.myInfo.GetClearAchievements().Count > 0)
				{
					EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
				}
				if (User.myInfo.GetClearMissions().Count > 0)
				{
					EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
				}
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
				LobbyUIManager.Instance.Refresh();
			}
			else
			{
				// The server error may be one object or a list; only the first message of a list
				// is shown.
				string errorMessage = string.Empty;
				if (result.GetJSONObject("error") != null)
				{
					errorMessage = result.GetJSONObject("error").GetString("message");
				}
				else if (result.GetJSONList("error") != null)
				{
					List<JSONObject> errors = result.GetJSONList("error");
					if (errors.Count > 0)
					{
						errorMessage = errors[0].GetString("message");
					}
				}

				InfoPopup.ShowWarningPopup(errorMessage, true);
			}
		}
	}
}
