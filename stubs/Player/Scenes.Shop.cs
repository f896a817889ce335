// Stands in for the Unity player's scenes and prefabs of the shop, coupons, ad rewards and the challenge (EFC):
// the prefab values of the shop popup and its rows, the price, notice (CRM offer) and EFC popups, the EFC
// screen (RankingUI) and its rows, and the lobby's buttons that open them.
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The lobby scene's buttons whose tap calls a static method of the game (an inspector target is a script):
    /// the shop of a product type, the coupon input, the ad reward once the ad has been watched (the game shows
    /// no ad itself), and the EFC screen's info and reward popups.
    /// </summary>
    public class ShopButtons : MonoBehaviour
    {
        void OnClickStarShop() { EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.Star); }
        void OnClickGoldShop() { EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.GameMoney); }
        void OnClickStoneShop() { EarthKeeperPopupUI.ShowProductPopup(LobbyUIManager.Instance.uiCamera.transform, ProductData.ProductType.Cash); }
        void OnClickCoupon() { InputPopup.ShowInputPopup(InputPopup.InputType.Coupon, null); }
        void OnClickAdWatched() { User.RequestADReward("rewardedVideo", (httpStatus, result) => LobbyUIManager.Instance.Refresh()); }
        void OnClickEFCInfo() { EarthKeeperPopupUI.ShowEFCInfoPopup(LobbyUIManager.Instance.uiCamera.transform); }
        void OnClickEFCReward() { EarthKeeperPopupUI.ShowEFCInfoRewardPopup(LobbyUIManager.Instance.uiCamera.transform); }
    }

    public static partial class Scenes
    {
        static partial void FillShop(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    ShopButtons buttons = prefab.AddComponent<ShopButtons>();
                    ShopTap(Child<UIButton>(lobby.topMenuUI, "starShopButton"), buttons, "OnClickStarShop");
                    ShopTap(Child<UIButton>(lobby.topMenuUI, "goldShopButton"), buttons, "OnClickGoldShop");
                    ShopTap(Child<UIButton>(lobby.topMenuUI, "stoneShopButton"), buttons, "OnClickStoneShop");
                    ShopTap(Child<UIButton>(lobby.playerInfoUI, "couponButton"), buttons, "OnClickCoupon");
                    ShopTap(Child<UIButton>(lobby.playerInfoUI, "adButton"), buttons, "OnClickAdWatched");
                    ShopTap(lobby.efcButton.gameObject.AddComponent<UIButton>(), lobby.efcButton, "OnClickBtn");
                    RankingUI ranking = lobby.rankingUI;
                    ranking.rewardInfos.rewardInfos = Children<RewardInfo>(ranking.rewardInfos, "rewardInfo", 3);
                    ShopTap(ranking.resetBtn, ranking, "OnClickResetBtn");
                    ShopTap(Child<UIButton>(ranking, "worldTab"), ranking, "OnClickWorldRankingTap");
                    ShopTap(Child<UIButton>(ranking, "friendTab"), ranking, "OnClickFriendRankingTap");
                    ShopTap(Child<UIButton>(ranking, "infoButton"), buttons, "OnClickEFCInfo");
                    ShopTap(Child<UIButton>(ranking, "rewardButton"), buttons, "OnClickEFCReward");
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
