/*
 * Builds and tracks modal popups loaded from prefabs named after PopupType. Each Show helper calls
 * CreateUI, which instantiates the prefab under a parent and sets panel depth and sorting order
 * from the current stack size. The helper then fills the popup through a SetPopupInfo overload and
 * pushes it onto the shared static stack. OK and Cancel run their stored callback once and then
 * call HideUI, which plays the TweenPosition backwards when one is assigned and destroys the popup
 * when it finishes. HidePopup closes the top entry, and RefreshAll calls Refresh on every stacked
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EarthKeeperPopupUI : MonoBehaviour {
    /// <summary>
    /// Member names are used as prefab paths under UI/Popup, so renaming one needs a matching
    /// prefab; OutOfIndex is the unset value of m_popupType.
    /// </summary>
    public enum PopupType {
        YesNoPopup = 0,
        StatusPopup,
        RecuInfoPopup,
        ShopPopup,
        FriendShipPopup,
        MissionListPopup,
        FriendListPopup,
        FriendInfoPopup,
        CreditPopup,
        MainNoticePopup,
        ServicePopup_RUS,
        ServicePopup_ENG,
        AttendancePopup,
        EFCInfoPopup,
        EFCRewardPopup,
        StarRewardPopup,
        OutOfIndex,
    }

    public UIPanel popupPanel = null;
    public UILabel titleLabel = null;
    public UILabel descLabel = null;
    public UILabel descCenterLabel = null;
    public UISprite imgIcon = null;
    public UILabel imgLabel = null;
    public AlignTools imgAlign = null;
    public StatusPanel statusPanel = null;
    public TweenPosition movePosition = null;
    protected Action m_okAction = null;
    protected Action m_cancelAction = null;
    /// <summary>
    /// Base draw order; each popup already on the stack adds 10.
    /// </summary>
    protected int defaultDrawOrder = 200;

    protected PopupType m_popupType = PopupType.OutOfIndex;

    /// <summary>
    /// Shared by all popups and kept in open order, so the last entry is the top popup.
    /// </summary>
    protected static List<EarthKeeperPopupUI> s_popupStack = new List<EarthKeeperPopupUI>();
    /// <summary>
    /// Exposes the same list, not a copy, so callers see live changes.
    /// </summary>
    public static List<EarthKeeperPopupUI> popupStack { get { return s_popupStack; } }

    public static EarthKeeperPopupUI CreateUI(PopupType popupType, Transform parent, Vector3 localPosition) {
        // The prefab path is "UI/Popup/" plus the enum name, e.g. "UI/Popup/ShopPopup".
        GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("UI/Popup/{0}", popupType.ToString()));

        if (prefab != null) {
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            go.transform.parent = parent;
            go.transform.localPosition = localPosition;
            go.transform.localScale = Vector3.one;

            EarthKeeperPopupUI ui = go.GetComponent<EarthKeeperPopupUI>();
            // The stack size is read before the caller pushes the new popup, so with the default
            // 200 and two popups open, the new one gets 200 + 20 = 220 and sits above the previous
            // one at 210.
            ui.popupPanel.depth = ui.defaultDrawOrder + 10 * popupStack.Count;
            ui.popupPanel.sortingOrder = ui.defaultDrawOrder + 10 * popupStack.Count;
            return ui;
        }
        // A missing prefab gives null, which every Show helper checks before filling.
        return null;
    }

    /// <summary>
    /// Yes/no popup with a currency icon and the price beside it; only the four listed currencies
    /// get an icon.
    /// </summary>
    public static void ShowPricePopup(string desc, Wealth.WealthType goodsType, float goodsPrice, Action okAction, Action cancelAction, Transform parent) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.YesNoPopup, parent, Vector3.zero);
        if (ui != null) {
            string icon = string.Empty;
            // Maps the currency to a frame sprite; any other type keeps the empty name, which
            // makes SetPopupInfo hide the icon row.
            switch(goodsType) {
                case Wealth.WealthType.gold:
                    icon = "frame_top_gold";
                    break;
                case Wealth.WealthType.friendPoint:
                    icon = "frame_top_friend";
                    break;
                case Wealth.WealthType.stone:
                    icon = "frame_top_godstone";
                    break;
                case Wealth.WealthType.market:
                    icon = "frame_top_dollar";
                    break;
            }

            // The price is shown through float.ToString, so 1200f appears as "1200".
            ui.SetPopupInfo(PopupType.YesNoPopup, string.Empty, desc, icon, goodsPrice.ToString(), okAction, cancelAction);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowAttendancePopup(int attendanceCount, Action okAction, Action cancelAction, Transform parent) {
        // The cast expects the prefab's component to be an AttendancePopup; a null result from
        // CreateUI casts to null and skips the block.
        AttendancePopup ui = (AttendancePopup)CreateUI(PopupType.AttendancePopup, parent, Vector3.zero);
        if (ui != null) {

            ui.SetPopupInfo(PopupType.YesNoPopup, attendanceCount, okAction, cancelAction);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowYesNoPopup(string desc, Action okAction, Action cancelAction, Transform parent) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.YesNoPopup, parent, Vector3.zero);
        if (ui != null) {
            string icon = string.Empty;

            // The empty icon name selects the centered text layout in SetPopupInfo.
            ui.SetPopupInfo(PopupType.YesNoPopup, string.Empty, desc, icon, string.Empty, okAction, cancelAction);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowStatusPopup(Unit unitItem, Action okAction, Transform parent) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.StatusPopup, parent, Vector3.zero);
        if (ui != null) {

            // The Unit overload fills the status panel and keeps only an OK callback.
            ui.SetPopupInfo(PopupType.StatusPopup, unitItem, okAction, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowFriendShipPopup(Transform parent) {
        FriendShipInfoPopup ui = (FriendShipInfoPopup)CreateUI(PopupType.FriendShipPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.FriendShipPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowStarRewardPopup(Transform parent) {
        StarRewardPopup ui = (StarRewardPopup)CreateUI(PopupType.StarRewardPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.StarRewardPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowEFCInfoPopup(Transform parent) {
        EFCInfoPopup ui = (EFCInfoPopup)CreateUI(PopupType.EFCInfoPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.EFCInfoPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowEFCInfoRewardPopup(Transform parent) {
        EFCRewardPopup ui = (EFCRewardPopup)CreateUI(PopupType.EFCRewardPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.EFCRewardPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowFriendListPopup(Transform parent, object param) {
        FriendListPopup ui = (FriendListPopup)CreateUI(PopupType.FriendListPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.FriendListPopup, param);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowFriendInfoPopup(Transform parent, User.FriendInfo param) {
        FriendInfoPopup ui = (FriendInfoPopup)CreateUI(PopupType.FriendInfoPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.FriendInfoPopup, param);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowMissionListPopup(Transform parent) {
        MissionListPopup ui = (MissionListPopup)CreateUI(PopupType.MissionListPopup, parent, Vector3.zero);
        if (ui != null) {
            ui.SetPopupInfo(PopupType.MissionListPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(ui)) {
                s_popupStack.Add(ui);
            }
        }
    }

    public static void ShowRecuInfoPopup(string titleText, string descText, int minGrade, int maxGrade, Transform parent, Vector3 localPosition) {
        // Like the casting helpers, this path skips the popup when the prefab is missing.
        EarthKeeperPopupUI ui = CreateUI(PopupType.RecuInfoPopup, parent, localPosition);
        if (ui == null) return;
        // The prefab must carry UnitThumbScrollViewPopup; without it the instance is destroyed at
        // once and nothing is pushed.
        UnitThumbScrollViewPopup scrollPopup = ui.GetComponent<UnitThumbScrollViewPopup>();
        if (scrollPopup != null) {
            scrollPopup.SetPopupInfo(PopupType.RecuInfoPopup, titleText, descText, minGrade, maxGrade);

            // scrollPopup must derive from EarthKeeperPopupUI to be stacked; it is found on the
            // same GameObject as ui.
            if (!s_popupStack.Contains(scrollPopup)) {
                s_popupStack.Add(scrollPopup);
            }
        } else {
            if (ui) {
                DestroyImmediate(ui.gameObject);
            }
        }
    }

    public static void ShowProductPopup(Transform parent, ProductData.ProductType productType) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.ShopPopup, parent, Vector3.zero);
        if (ui == null) return;
        ProductPopup productPopup = ui.GetComponent<ProductPopup>();
        if (productPopup != null) {
            productPopup.SetPopupInfo(PopupType.ShopPopup, productType);

            if (!s_popupStack.Contains(productPopup)) {
                s_popupStack.Add(productPopup);
            }
        } else {
            if (ui) {
                DestroyImmediate(ui.gameObject);
            }
        }
    }

    public static void ShowMainNoticePopup(Transform parent) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.MainNoticePopup, parent, Vector3.zero);
        if (ui == null) return;
        // Same pattern as ShowRecuInfoPopup: if the component is absent, the instance is
        // destroyed.
        MainNoticePopup noticeUI = ui.GetComponent<MainNoticePopup>();
        if (noticeUI != null) {
            noticeUI.SetPopupInfo(PopupType.MainNoticePopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(noticeUI)) {
                s_popupStack.Add(noticeUI);
            }
        } else {
            if (ui) {
                DestroyImmediate(ui.gameObject);
            }
        }
    }

    public static void ShowCreditPopup(Transform parent) {
        EarthKeeperPopupUI ui = CreateUI(PopupType.CreditPopup, parent, Vector3.zero);
        if (ui == null) return;
        CreditPopup creditePopup = ui.GetComponent<CreditPopup>();
        if (creditePopup != null) {
            creditePopup.SetPopupInfo(PopupType.CreditPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

            if (!s_popupStack.Contains(creditePopup)) {
                s_popupStack.Add(creditePopup);
            }
        } else {
            if (ui) {
                DestroyImmediate(ui.gameObject);
            }
        }
    }

    public static void ShowServicePopup(Transform parent, Action okAction) {
        PopupType popupType = PopupType.ServicePopup_RUS;
        // Korean keeps ServicePopup_RUS; every other language loads ServicePopup_ENG.
        if(LangPack.langType != LangPack.LangType.KOR) {
            popupType = PopupType.ServicePopup_ENG;
        }

        EarthKeeperPopupUI ui = CreateUI(popupType, parent, Vector3.zero);
        if (ui == null) return;
        ServicePopup servicePopup = ui.GetComponent<ServicePopup>();
        if (servicePopup != null) {
            servicePopup.SetPopupInfo(popupType, string.Empty, string.Empty, string.Empty, string.Empty, okAction, null);

            if (!s_popupStack.Contains(servicePopup)) {
                s_popupStack.Add(servicePopup);
            }

            
        } else {
            if (ui) {
                DestroyImmediate(ui.gameObject);
            }
        }
    }

    public static void HidePopup() {
        if (s_popupStack.Count > 0) {
            // Only the top popup is closed; with an empty stack nothing happens.
            s_popupStack[s_popupStack.Count - 1].HideUI();
        }
    }

    /// <summary>
    /// Fills the standard text popup with a title, an optional icon row with caption and a
    /// description, then opens it and stores the callbacks.
    /// </summary>
    public virtual void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null) {
        m_popupType = popupType;
        if (titleLabel != null) {
            titleLabel.text = titleText;
        }

        // A non-empty icon name shows the icon row and prefers descLabel for the text; an empty
        // one hides the row and prefers descCenterLabel, falling back to the other label when one
        // is not assigned.
        if (iconSpriteName != string.Empty) {
            if (imgAlign != null) {
                imgAlign.gameObject.SetActive(true);
            }

            if (imgIcon != null) {
                imgIcon.spriteName = iconSpriteName;
                // Resizes the sprite to its native size before SetAllign lays out icon and label.
                imgIcon.MakePixelPerfect();
            }

            if (imgLabel != null) {
                imgLabel.text = IconText;
            }

            if (imgAlign != null) {
                imgAlign.SetAllign();
            }

            if (descLabel != null) {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;

                if (descCenterLabel != null) {
                    descCenterLabel.gameObject.SetActive(false);
                }
            } else if (descCenterLabel != null) {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;
            }
        } else {
            if (imgAlign != null) {
                imgAlign.gameObject.SetActive(false);
            }

            if (descCenterLabel != null) {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;

                if (descLabel != null) {
                    descLabel.gameObject.SetActive(false);
                }
            } else if (descLabel != null) {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;
            }
        }

        // Plays the open tween forward; HideUI plays the same tween backwards to close.
        if (movePosition != null) {
            movePosition.Play(true);
        }
        // Callbacks are replaced on each call, so a later SetPopupInfo overwrites earlier ones.
        m_okAction = okAction;
        m_cancelAction = cancelAction;
    }

    /// <summary>
    /// This overload sets only the type and plays the open tween; param is not read here, and
    /// overrides can use it.
    /// </summary>
    public virtual void SetPopupInfo(PopupType popupType, object param) {
        m_popupType = popupType;

        if (movePosition != null) {
            movePosition.Play(true);
        }
    }

    /// <summary>
    /// Empty hook that RefreshAll calls for each stacked popup.
    /// </summary>
    protected virtual void Refresh() {

    }

    public static void RefreshAll() {
        for(int i=0; i<s_popupStack.Count; i++) {
            // Runs in stack order, bottom first.
            s_popupStack[i].Refresh();
        }
    }

    public void SetPopupInfo(PopupType popupType, Unit unitItem, Action okAction, Action cancelAction) {
        m_popupType = popupType;

        // statusPanel is optional; when it is unassigned, only the type, the tween and the
        // callbacks are set.
        if (statusPanel != null) {
            statusPanel.ShowUI(unitItem);
        }

        if (movePosition != null) {
            movePosition.Play(true);
        }

        m_okAction = okAction;
        m_cancelAction = cancelAction;
    }

    public void OnClickOK() {
        // The button sound plays before the callback runs.
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

        if (m_okAction != null) {
            m_okAction();
            // Cleared after running so a second click cannot fire it again before the popup is
            // gone.
            m_okAction = null;
        }

        HideUI();
    }

    /// <summary>
    /// Mirrors OnClickOK with the cancel callback; both close the popup afterwards.
    /// </summary>
    public void OnClickCancel() {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

        if (m_cancelAction != null) {
            m_cancelAction();
            m_cancelAction = null;
        }

        HideUI();
    }

    public virtual void HideUI() {
        if (movePosition != null) {
            // Registers _hideUI on the tween's finish and plays the tween backwards, so the popup
            // is removed only after the close movement.
            EventDelegate.Add(movePosition.onFinished, _hideUI);
            movePosition.Play(false);
        } else {
            // Without a tween the popup is removed at once.
            _hideUI();
        }
    }

    public virtual void _hideUI() {
        // Removes this popup wherever it sits in the stack, not only at the top.
        if (s_popupStack.Contains(this)) {
            s_popupStack.Remove(this);
        }

        // Destroys the whole popup GameObject at once, then unloads unused assets and forces a
        // garbage collection on every close.
        DestroyImmediate(base.gameObject);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }	
}
