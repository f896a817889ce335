// Stands in for the Unity player's scenes and prefabs: the friends, ranking and inbox part of the lobby
// (inspector values, array lengths and button wiring, one line each).
using System;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Wires the lobby's friends, ranking and inbox prefabs as they are built. Tap gives an
        /// object a UIButton that calls a named method once, and Drop destroys a field's object and
        /// unsets the field. The LobbyUIManager case sizes the popup array to PopupType.OutOfIndex
        /// and fills each empty slot with an inactive placeholder.
        /// </summary>
        static partial void FillFriends(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    // The main screen's menu: the friends button sets the Friends state, the inbox button sends
                    // ShowLobbyPopup with the message popup, the challenge button is the EFC entrance.
                    Tap(lobby, lobby.playerInfoUI, "friendsButton", "OnClickFriends");
                    UIButtonMessageSender inboxButton = EngineHost.PrefabChild(lobby.playerInfoUI.transform, "messageButton").AddComponent<UIButtonMessageSender>();
                    inboxButton.messageType = UIMessageID.ShowLobbyPopup;
                    inboxButton.subType = (int)LobbyPopupUI.PopupType.MessagePopup;
                    Tap(inboxButton, inboxButton, "", "SendUIMessage");

                    FriendListUI friends = lobby.friendListUI;
                    Tap(friends, friends.friendTap, "", "OnClickFriendTap");
                    Tap(friends, friends.findFriendTap, "", "OnClickFindTap");
                    friends.friendViewUI.friendGrid.itemPrefab = Resources.Load<FriendObject>("UI/Friend/FriendObject");
                    FriendFindUI find = friends.findFriendUI;
                    find.AcceptGrid.itemPrefab = Resources.Load<FriendObject>("UI/Friend/Accept/FriendObject");
                    find.SearchGrid.itemPrefab = Resources.Load<FriendObject>("UI/Friend/Search/FriendObject");
                    find.searchText.onSubmit.Add(new EventDelegate(find, "SearchUser"));
                    Tap(find, find.xBtn.transform, "", "OnClickXBtn");

                    RankingUI ranking = lobby.rankingUI;
                    ranking.filterIcons = Children<UISprite>(ranking, "filterIcon", 2);
                    Tap(ranking, ranking.filterIcons[0], "", "OnClickWorldRankingTap");
                    Tap(ranking, ranking.filterIcons[1], "", "OnClickFriendRankingTap");
                    ranking.rankingGrid.itemPrefab = Resources.Load<RankingObject>("UI/Ranking/RankingObject");

                    // The lobby popups by PopupType: the inbox; a slot that no other part fills holds an idle screen.
                    LobbyPopupUI popups = lobby.lobbyPopupUI;
                    LobbyUI[] slots = popups.popupUIArray;
                    Array.Resize(ref slots, Math.Max(slots.Length, (int)LobbyPopupUI.PopupType.OutOfIndex));
                    MessagePopup inbox = slots[(int)LobbyPopupUI.PopupType.MessagePopup] as MessagePopup ?? Child<MessagePopup>(popups, "messagePopup");
                    slots[(int)LobbyPopupUI.PopupType.MessagePopup] = inbox;
                    inbox.messageGrid.itemPrefab = Resources.Load<MessageObject>("UI/Message/MessageObject");
                    Tap(inbox, inbox.allAcceptBtn, "", "OnClickAllAccept");
                    for (int i = 0; i < slots.Length; i++)
                    {
                        if (slots[i] != null) continue;
                        slots[i] = Child<LobbyUI>(popups, ((LobbyPopupUI.PopupType)i).ToString());
                        slots[i].gameObject.SetActive(false);
                    }
                    popups.popupUIArray = slots;
                    break;
                }
                case "UI/Friend/FriendObject":
                {
                    // A friend: info, a friendship-point gift, delete.
                    FriendObject row = prefab.GetComponent<FriendObject>();
                    Drop(ref row.plusButton);
                    Tap(row, row.viewButton, "", "OnClickInfoBtn");
                    Tap(row, row.sendButton, "", "OnClickSendFriendShipBtn");
                    Tap(row, row, "deleteButton", "OnClickDeleteBtn");
                    break;
                }
                case "UI/Friend/Accept/FriendObject":
                {
                    // A request: accept or refuse.
                    FriendObject row = prefab.GetComponent<FriendObject>();
                    Drop(ref row.plusButton);
                    Drop(ref row.sendButton);
                    Drop(ref row.sendTextImg);
                    Drop(ref row.remainTimeLabel);
                    Tap(row, row.viewButton, "", "OnClickInfoBtn");
                    Tap(row, row, "acceptButton", "OnClickAcceptBtn");
                    Tap(row, row, "rejectButton", "OnClickRejectBtn");
                    break;
                }
                case "UI/Friend/Search/FriendObject":
                {
                    // A found or suggested user: ask to be friends.
                    FriendObject row = prefab.GetComponent<FriendObject>();
                    Drop(ref row.sendButton);
                    Drop(ref row.sendTextImg);
                    Drop(ref row.remainTimeLabel);
                    Tap(row, row.viewButton, "", "OnClickInfoBtn");
                    Tap(row, row.plusButton, "", "OnClickPlusBtn");
                    break;
                }
                case "UI/Ranking/RankingObject":
                {
                    RankingObject row = prefab.GetComponent<RankingObject>();
                    Tap(row, row.viewButton, "", "OnClickInfoBtn");
                    break;
                }
                case "UI/Message/MessageObject":
                {
                    MessageObject row = prefab.GetComponent<MessageObject>();
                    Tap(row, row.acceptButton, "", "OnClickAcceptButton");
                    break;
                }
                case "UI/Popup/FriendInfoPopup":
                {
                    FriendInfoPopup popup = prefab.GetComponent<FriendInfoPopup>();
                    Drop(ref popup.statusPanel);
                    Drop(ref popup.titleLabel);
                    Drop(ref popup.descLabel);
                    Drop(ref popup.descCenterLabel);
                    Drop(ref popup.imgIcon);
                    Drop(ref popup.imgLabel);
                    Drop(ref popup.imgAlign);
                    popup.unitIcons = Children<AppearUnitIcon>(popup, "unitIcon", 6);
                    popup.unitLevelLabels = Children<UILabel>(popup, "unitLevel", 6);
                    Tap(popup, popup, "closeButton", "OnClickCancel");
                    break;
                }
            }

            // A button on the child at path under parent (made where there is none; "" is parent itself) whose tap calls method on target once.
            static void Tap(MonoBehaviour target, Component parent, string path, string method)
            {
                Transform t = path.Length == 0 ? parent.transform : parent.transform.Find(path) ?? EngineHost.PrefabChild(parent.transform, path).transform;
                UIButton button = t.GetComponent<UIButton>() ?? t.gameObject.AddComponent<UIButton>();
                EventDelegate call = new EventDelegate(target, method);
                if (!button.onClick.Contains(call)) button.onClick.Add(call);
            }

            // Leaves a field of the prefab unset, as the prefab of that kind has it.
            static void Drop<T>(ref T field) where T : Component
            {
                UnityEngine.Object.DestroyImmediate(field.gameObject);
                field = null;
            }
        }
    }
}
