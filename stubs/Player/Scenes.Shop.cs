// Stands in for the Unity player's scenes and prefabs of the shop, coupons, ad rewards and the challenge (EFC):
// the prefab values of the shop popup and its rows, the price, notice (CRM offer) and EFC popups, the EFC
// screen (RankingUI) and its rows, and the lobby's buttons wired to the game's screens that open them.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void FillShop(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    // The top menu's resources, each with its shop button (childUI in TopMenu order).
                    LobbyUI[] resources = lobby.topMenuUI.childUI;
                    ShopTap(Child<UIButton>(resources[(int)TopMenuUI.TopMenu.PlayResource], "starShopButton"), resources[(int)TopMenuUI.TopMenu.PlayResource], "OnClickShop");
                    ShopTap(Child<UIButton>(resources[(int)TopMenuUI.TopMenu.Gold], "goldShopButton"), resources[(int)TopMenuUI.TopMenu.Gold], "OnClickShop");
                    ShopTap(Child<UIButton>(resources[(int)TopMenuUI.TopMenu.Cash], "stoneShopButton"), resources[(int)TopMenuUI.TopMenu.Cash], "OnClickShop");
                    ShopTap(Child<UIButton>(lobby.playerInfoUI, "couponButton"), lobby.playerInfoUI, "OnClickCoupon");
                    ShopTap(Child<UIButton>(lobby.playerInfoUI, "adButton"), lobby.playerInfoUI, "OnClickAD");
                    ShopTap(lobby.efcButton.gameObject.AddComponent<UIButton>(), lobby.efcButton, "OnClickBtn");
                    RankingUI ranking = lobby.rankingUI;
                    ranking.rewardInfos.rewardInfos = Children<RewardInfo>(ranking.rewardInfos, "rewardInfo", 3);
                    ShopTap(ranking.resetBtn, ranking, "OnClickResetBtn");
                    ShopTap(Child<UIButton>(ranking, "worldTab"), ranking, "OnClickWorldRankingTap");
                    ShopTap(Child<UIButton>(ranking, "friendTab"), ranking, "OnClickFriendRankingTap");
                    ShopTap(Child<UIButton>(ranking, "infoButton"), ranking, "OnClickInfoBtn");
                    ShopTap(Child<UIButton>(ranking, "rewardButton"), ranking, "OnClickRewardBtn");
                    ShopTap(Child<UIButton>(ranking, "startButton"), ranking, "OnClickStartBtn");
                    break;
                }
                case "UI/Popup/ShopPopup":
                {
                    ProductPopup popup = prefab.GetComponent<ProductPopup>() ?? prefab.AddComponent<ProductPopup>();
                    popup.productGrid.itemPrefab = Resources.Load<GameObject>("UI/Shop/ProductObject").GetComponent<ProductObject>();
                    ShopTap(Child<UIButton>(popup, "closeBtn"), popup, "OnClickCancel");
                    break;
                }
                case "UI/Shop/ProductObject":
                    Button(prefab, "buyButton", "OnClickBuyButton");
                    break;
                case "UI/Popup/YesNoPopup":
                {
                    EarthKeeperPopupUI popup = prefab.GetComponent<EarthKeeperPopupUI>() ?? prefab.AddComponent<EarthKeeperPopupUI>();
                    if (prefab.transform.Find("okBtn") == null) ShopTap(Child<UIButton>(popup, "okBtn"), popup, "OnClickOK");
                    if (prefab.transform.Find("cancelBtn") == null) ShopTap(Child<UIButton>(popup, "cancelBtn"), popup, "OnClickCancel");
                    break;
                }
                case "UI/Popup/EFCInfoPopup":
                case "UI/Popup/EFCRewardPopup":
                    Button(prefab, "closeBtn", "OnClickCancel");
                    break;
                case "UI/Notice/NoticePopup":
                    Button(prefab, "closeBtn", "OnClickClose");
                    Button(prefab, "buyButton", "OnBuyButton");
                    break;
            }
        }

        /// <summary>The button's tap calls method on target.</summary>
        static void ShopTap(UIButton button, MonoBehaviour target, string method)
        {
            button.onClick.Add(new EventDelegate(target, method));
        }
    }
}
