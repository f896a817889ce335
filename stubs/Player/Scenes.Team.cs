// Stands in for the Unity player's prefabs of the lobby home, my team, unit upgrade and sale, and options:
// the inspector values, array lengths and button wiring those screens need, one line each.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A button on go whose tap calls method on target.</summary>
        static void Tap(GameObject go, MonoBehaviour target, string method)
        {
            (go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>()).onClick.Add(new EventDelegate(target, method));
        }

        static void StateButton(Component parent, string name, LobbyUIManager.LobbyState state)
        {
            Child<LobbyStateButton>(parent, name).state = state;
        }

        /// <summary>n star sprites an AlignTools lays out.</summary>
        static void Stars(AlignTools align, int n)
        {
            foreach (UISprite star in Children<UISprite>(align, "star", n)) align.AlignItems.Add(star.gameObject.AddComponent<AlignItem>());
        }

        /// <summary>A unit list: its rows, the window it belongs to and its sort menu.</summary>
        static void UnitList(InventoryScrollWindow window, MyTeam team)
        {
            window.myTeam = team;
            window.dragObject.gameObject.SetActive(false);
            // The sell window is no InventoryScrollWindow by type, so its grid and sort menu got windows of their own.
            if (window.inventoryGrid.inventoryScrollWindow != null) Object.DestroyImmediate(window.inventoryGrid.inventoryScrollWindow.gameObject);
            if (window.unitSortUI.targetWindow != null) Object.DestroyImmediate(window.unitSortUI.targetWindow.gameObject);
            window.inventoryGrid.inventoryScrollWindow = window;
            window.inventoryGrid.itemPrefab = Resources.Load<InventoryObject>("InventoryObject");
            UnitSortUI sort = window.unitSortUI;
            sort.targetWindow = window;
            sort.sortTypeIcon.gameObject.AddComponent<UIButton>();
            sort.sortItems = Children<UISprite>(sort.listObject.transform, "sortItem", 4);
            sort.selectCheckIcons = Children<UISprite>(sort.listObject.transform, "check", 4);
            Tap(EngineHost.PrefabChild(sort.transform, "sortButton"), sort, "ShowUI");
            Tap(sort.sortTypeIcon.gameObject, sort, "ChangeSortType");
            string[] keys = { "ChangeSortItemForGrade", "ChangeSortItemForLevel", "ChangeSortItemForRecent", "ChangeSortItemForUnitType" };
            for (int i = 0; i < keys.Length; i++) Tap(sort.sortItems[i].gameObject, sort, keys[i]);
        }

        /// <summary>The lobby popups' values: the unit status and level-up popups and the options.</summary>
        static partial void FillTeamPopups(LobbyPopupUI popups)
        {
            StatusPopup status = (StatusPopup)popups.popupUIArray[(int)LobbyPopupUI.PopupType.UnitStatus];
            Tap(status.levelBtn.gameObject, status, "OnClickLevelUPButton");
            StatusPanel(status.statusPanel);
            LevelUpEffectPopup effect = (LevelUpEffectPopup)popups.popupUIArray[(int)LobbyPopupUI.PopupType.LevelUpEffect];
            effect.modelParent = new[] { EngineHost.PrefabChild(effect.transform, "baseUnit").transform, EngineHost.PrefabChild(effect.transform, "materialUnit").transform, EngineHost.PrefabChild(effect.transform, "resultUnit").transform };
            StatusPanel(effect.statusPanel);
            Stars(effect.statusLevelUpPanel.starAlignTool, 6);
            MaxLevel(effect.statusLevelUpPanel.maxLevelInfo);
            Tap(EngineHost.PrefabChild(popups.transform, "backGround"), popups, "OnClickBackGround");

            // The options: switches, buttons, and labels the language pack relabels.
            SettingPopup setting = (SettingPopup)popups.popupUIArray[(int)LobbyPopupUI.PopupType.SettingPopup];
            setting.pushToggle.onChange.Add(new EventDelegate(setting, "OnChangePush"));
            setting.musicToggle.onChange.Add(new EventDelegate(setting, "OnChangeMusic"));
            setting.sfxToggle.onChange.Add(new EventDelegate(setting, "OnChangeSFX"));
            foreach (string method in new[] { "OnClickLanguage", "OnClickNickName", "OnClickCredit", "OnClickService", "OnClickLogout", "OnClickClose" })
                Tap(EngineHost.PrefabChild(setting.transform, method.Substring(7).ToLowerInvariant() + "Button"), setting, method);
            foreach (string key in new[] { "WorldMapUI_Gold", "WorldMapUI_Exp" })
            {
                LangPackUI label = Child<UILabel>(setting, key).gameObject.AddComponent<LangPackUI>();
                label.key = key;
                Object.DestroyImmediate(label.labelBackGround.gameObject);
            }
            Child<SkeletonAnimation>(setting, "titleLogo").gameObject.AddComponent<LangPackSpineUI>().skinNames = new[] { "spa", "eng", "kor", "cha" };
        }

        static void StatusPanel(StatusPanel panel)
        {
            Stars(panel.starAlignTool, 6);
            MaxLevel(panel.maxLevelInfo);
        }

        static void MaxLevel(MaxLevelInfo info)
        {
            info.reinforcementIcons = Children<UISprite>(info, "reinforcement", 4);
            info.helpReinforcementIcons = Children<UISprite>(info.helpObject.transform, "reinforcement", 4);
        }

        static partial void FillTeam(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    // The main screen: the team's units, and the way to my team and the options.
                    SpaceShipUnitButtons team = lobby.spaceShipUnitButtons;
                    team.unitStatusButtons = Children<UnitInfoButtonUI>(team, "unitButton", 6);
                    foreach (UnitInfoButtonUI b in team.unitStatusButtons) { Stars(b.starAlignTool, 6); Tap(b.gameObject, b, "OnClickButton"); }
                    StateButton(lobby.playerInfoUI, "myTeamButton", LobbyUIManager.LobbyState.MyTeam);
                    StateButton(lobby.playerInfoUI, "optionButton", LobbyUIManager.LobbyState.Option);
                    lobby.topMenuUI.backButtonObj.AddComponent<LobbyStateButton>().state = LobbyUIManager.LobbyState.Main;

                    // My team: six slots, the unit list, the sell window.
                    MyTeam myTeam = lobby.myTeam;
                    myTeam.unitSlots = Children<UnitSlot>(myTeam, "unitSlot", 6);
                    for (int i = 0; i < 6; i++)
                    {
                        UnitSlot slot = myTeam.unitSlots[i];
                        slot.index = i;
                        Stars(slot.starAlignTool, 6);
                        foreach (Component part in new Component[] { slot.starAlignTool, slot.unitExpSlider, slot.unitIcon, slot.unitLv, slot.unitEnergy }) part.transform.SetParent(slot.unitInfoObject.transform, false);
                        Object.DestroyImmediate(slot.lobbyDragUI.dragTarget.gameObject);
                        slot.lobbyDragUI.dragTarget = myTeam.inventoryScrollWindow.dragObject;
                        Tap(slot.gameObject, slot, "OnClickItem");
                    }
                    UnitList(myTeam.inventoryScrollWindow, myTeam);
                    UnitList(myTeam.unitSellWindow, myTeam);
                    Tap(EngineHost.PrefabChild(myTeam.transform, "levelUpButton"), myTeam, "OnClickLevelUp");
                    Tap(EngineHost.PrefabChild(myTeam.transform, "sellButton"), myTeam, "OnClickSell");
                    Tap(EngineHost.PrefabChild(myTeam.unitSellWindow.transform, "sellUnitsButton"), myTeam.unitSellWindow, "SellUnits");

                    // The exp bar: a tap shows or hides the exp text on its panel.
                    lobby.playerInfoUI.expLabel.transform.SetParent(lobby.playerInfoUI.expPanel.transform, false);
                    Tap(lobby.playerInfoUI.userExpGauge.gameObject, lobby.playerInfoUI, "ToggleExpValue");

                    break;
                }
                case "InventoryObject":
                {
                    InventoryObject row = prefab.GetComponent<InventoryObject>();
                    row.inventoryItemObject = Children<InventoryItemObject>(row, "cell", 3);
                    foreach (InventoryItemObject cell in row.inventoryItemObject)
                    {
                        Stars(cell.starAlignTool, 6);
                        Tap(cell.gameObject, cell, "OnClickItem");
                        // The list's window hands each cell its drag model and selection mark.
                        Object.DestroyImmediate(cell.dragUI.dragTarget.gameObject);
                        Object.DestroyImmediate(cell.selectUI.selectObject.gameObject);
                    }
                    break;
                }
                case "UI/Popup/YesNoPopup":
                    if (prefab.GetComponent<EarthKeeperPopupUI>() == null)
                    {
                        EarthKeeperPopupUI popup = prefab.AddComponent<EarthKeeperPopupUI>();
                        Tap(EngineHost.PrefabChild(prefab.transform, "okBtn"), popup, "OnClickOK");
                        Tap(EngineHost.PrefabChild(prefab.transform, "cancelBtn"), popup, "OnClickCancel");
                        popup.statusPanel.gameObject.SetActive(false);
                    }
                    break;
                case "UI/SceneManager":
                {
                    // The loading screen's blinking icon, shown while logout goes back to the title.
                    AutoAlpaAnimte icon = prefab.GetComponent<SceneManager>().loadingTipScreen.loadIcon;
                    // A null curve gets a fixed one. Keyframe(time, value) leaves both tangents at
                    // zero, so the alpha eases from 0 to 1 over one unit of time rather than
                    // rising in a straight line.
                    if (icon.curveAlpha == null) icon.curveAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
                    break;
                }
                case "UI/Popup/CreditPopup":
                {
                    CreditPopup credits = prefab.GetComponent<CreditPopup>();
                    Tap(EngineHost.PrefabChild(prefab.transform, "closeBtn"), credits, "OnClickCancel");
                    Button(prefab, "homePageBtn", "OnClickHomePageBtn");
                    Button(prefab, "faceBookBtn", "OnClickFaceBookBtn");
                    // Holding the text area speeds the scroll.
                    UIEventTrigger area = EngineHost.PrefabChild(prefab.transform, "textArea").AddComponent<UIEventTrigger>();
                    area.onPress.Add(new EventDelegate(credits, "OnPressTextArea"));
                    area.onRelease.Add(new EventDelegate(credits, "OnReleaseTextArea"));
                    break;
                }
                case "UI/Popup/ServicePopup_ENG":
                case "UI/Popup/ServicePopup_RUS":
                {
                    // The OK is off until both terms are ticked.
                    ServicePopup popup = prefab.AddComponent<ServicePopup>();
                    Tap(popup.okBtn.gameObject, popup, "OnClickOK");
                    popup.okBtn.isEnabled = false;
                    for (int i = 1; i <= 2; i++)
                    {
                        UIToggle box = Child<UIToggle>(popup, "checkBox" + i);
                        box.onChange.Add(new EventDelegate(popup, "OnChangeCheckBox" + i) { parameters = new[] { new EventDelegate.Parameter(box, "value") } });
                    }
                    break;
                }
            }
        }
    }
}
