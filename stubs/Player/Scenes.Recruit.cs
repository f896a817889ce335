// Stands in for the Unity player's scenes and prefabs of the recruit, collection and tactics screens:
// the lobby's menu buttons that open them, the recruit buttons and slot machine popup, the collection
// grids and pages, the tactics rows, the unit models and price popup that they show, a unit's status
// popup and a recruit's info popup with the units of its grades.
using System;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static class Recruit
        {
            /// <summary>A button at path under the target's object whose tap calls method on target.</summary>
            public static void Button(MonoBehaviour target, string path, string method)
            {
                Transform t = target.transform.Find(path) ?? EngineHost.PrefabChild(target.transform, path).transform;
                UIButton button = t.GetComponent<UIButton>() ?? t.gameObject.AddComponent<UIButton>();
                button.onClick.Add(new EventDelegate(target, method));
            }

            public static LobbyUI Hidden(LobbyUI ui)
            {
                ui.gameObject.SetActive(false);
                return ui;
            }

            /// <summary>A list row: the blank prefab of that name (not part of the scene).</summary>
            public static T Row<T>(string name) where T : Component
            {
                return Resources.Load<GameObject>("UI/Lobby/" + name).GetComponent<T>();
            }
        }

        static partial void FillRecruit(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    StateButton(lobby.playerInfoUI, "recruitMenu", LobbyUIManager.LobbyState.Recruit);
                    StateButton(lobby.playerInfoUI, "collectMenu", LobbyUIManager.LobbyState.Collect);
                    StateButton(lobby.playerInfoUI, "tacticMenu", LobbyUIManager.LobbyState.Tatic);
                    // The lobby popups by PopupType; the recruit popup is slot RecruitPopup, the others stand empty until their part sets them.
                    LobbyPopupUI popups = lobby.lobbyPopupUI;
                    LobbyUI[] slots = popups.popupUIArray;
                    Array.Resize(ref slots, (int)LobbyPopupUI.PopupType.OutOfIndex);
                    RecruitPopup recruitPopup = slots[(int)LobbyPopupUI.PopupType.RecruitPopup] as RecruitPopup ?? Child<RecruitPopup>(popups, "recruitPopup");
                    slots[(int)LobbyPopupUI.PopupType.RecruitPopup] = recruitPopup;
                    for (int i = 0; i < slots.Length; i++)
                        if (slots[i] == null) slots[i] = Recruit.Hidden(Child<LobbyUI>(popups, ((LobbyPopupUI.PopupType)i).ToString()));
                    popups.popupUIArray = slots;
                    RecruitPanel panel = recruitPopup.recruitPanel;
                    panel.slotImages = Children<UITexture>(panel, "slotImage", 1);
                    Recruit.Button(panel, "closeButton", "OnClickClose");
                    // The tactics rows.
                    lobby.tacticUI.tacticsGrid.itemPrefab = Recruit.Row<TacticsObject>("TacticsObject");
                    break;
                }
                case "UI/Lobby/TacticsObject":
                    Recruit.Button(prefab.GetComponent<TacticsObject>(), "priceButton", "OnClickUpgradeButton");
                    break;
                case "UI/Lobby/RecruitUI":
                {
                    RecruitUI ui = prefab.GetComponent<RecruitUI>();
                    ui.recruitButtonUIs = Children<RecruitButtonUI>(ui, "recruitButton", 3);
                    for (int i = 0; i < ui.recruitButtonUIs.Length; i++)
                    {
                        ui.recruitButtonUIs[i].productID = i + 1;
                        ui.recruitButtonUIs[i].productName = new[] { "Friend Recruit", "Gold Recruit", "Stone Recruit" }[i];
                        Recruit.Button(ui.recruitButtonUIs[i], "buyButton", "OnClickBuyButton");
                        Recruit.Button(ui.recruitButtonUIs[i], "infoButton", "OnClickInfoButton");
                    }
                    break;
                }
                case "UI/Lobby/CollectUI":
                {
                    CollectUI ui = prefab.GetComponent<CollectUI>();
                    CollectUnitScrollWindow window = ui.collectUnitScrollWindow;
                    window.filterIcons = Children<UISprite>(window, "filterIcon", 2);
                    Recruit.Button(window, "filterIcon0", "OnClickEarthKeeperTap");
                    Recruit.Button(window, "filterIcon1", "OnClickEnemyTap");
                    Stars(window.unitInfoUI.starAlignTool, 6);
                    Recruit.Button(ui, "statusButton", "ShowStatusPopup");
                    window.CollectUnitGrid.CollectUnitScrollWindow = window;
                    window.CollectUnitGrid.itemPrefab = Recruit.Row<CollectUnitObject>("CollectUnitObject");
                    ui.collectionPageGrid.itemPrefab = Recruit.Row<CollectionPageObject>("CollectionPageObject");
                    break;
                }
                case "UI/Lobby/CollectUnitObject":
                {
                    CollectUnitObject row = prefab.GetComponent<CollectUnitObject>();
                    row.CollectUnitItemObject = Children<CollectUnitItemObject>(row, "unit", 6);
                    foreach (CollectUnitItemObject cell in row.CollectUnitItemObject)
                    {
                        Stars(cell.starAlignTool, 6);
                        Tap(cell.gameObject, cell, "OnClickItem");
                        // The selection mark is the window's, shown on the selected cell only.
                        UnityEngine.Object.DestroyImmediate(cell.selectUI.selectObject.gameObject);
                        cell.selectUI.gameObject.SetActive(false);
                    }
                    break;
                }
                case "UI/Lobby/CollectionPageObject":
                {
                    CollectionPageObject row = prefab.GetComponent<CollectionPageObject>();
                    row.unitInfoUIs = Children<UnitInfoUI>(row, "unitInfo", 2);
                    row.lockIcon = Children<UISprite>(row, "lockIcon", 2);
                    foreach (UnitInfoUI info in row.unitInfoUIs) Stars(info.starAlignTool, 6);
                    Recruit.Button(row, "rewardButton", "OnClickReward");
                    break;
                }
                case "UI/Popup/StatusPopup":
                {
                    // A popup (EarthKeeperPopupUI), not the lobby's StatusPopup screen whose name the blank prefab took.
                    UnityEngine.Object.DestroyImmediate(prefab.GetComponent<StatusPopup>());
                    while (prefab.transform.childCount > 0) UnityEngine.Object.DestroyImmediate(prefab.transform.GetChild(0).gameObject);
                    EarthKeeperPopupUI popup = prefab.AddComponent<EarthKeeperPopupUI>();
                    StatusPanel(popup.statusPanel);
                    Recruit.Button(popup, "okBtn", "OnClickOK");
                    break;
                }
                case "UI/Popup/RecuInfoPopup":
                {
                    UnitThumbScrollViewPopup popup = prefab.AddComponent<UnitThumbScrollViewPopup>();
                    CollectUnitGrid grid = popup.CollectUnitGrid;
                    // The popup's grid lists units with no collection window to select them in.
                    UnityEngine.Object.DestroyImmediate(grid.CollectUnitScrollWindow.gameObject);
                    grid.CollectUnitScrollWindow = null;
                    grid.itemPrefab = Recruit.Row<CollectUnitObject>("CollectUnitObject");
                    Recruit.Button(popup, "closeBtn", "OnClickCancel");
                    popup.statusPanel.gameObject.SetActive(false);
                    break;
                }
                case "UI/Popup/YesNoPopup":
                    if (prefab.GetComponent<EarthKeeperPopupUI>() == null)
                    {
                        EarthKeeperPopupUI popup = prefab.AddComponent<EarthKeeperPopupUI>();
                        Recruit.Button(popup, "okBtn", "OnClickOK");
                        Recruit.Button(popup, "cancelBtn", "OnClickCancel");
                    }
                    break;
            }
        }
    }
}
