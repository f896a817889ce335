// Stands in for the Unity player's prefabs of missions, achievements, star rewards, attendance and
// notices: the inspector values and buttons their jobs need, one line each.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void FillMissions(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    lobby.playerInfoUI.missionButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(lobby.playerInfoUI, "OnClickMission"));
                    Child<UIButton>(lobby.playerInfoUI, "achievementButton").onClick.Add(new EventDelegate(lobby.playerInfoUI, "OnClickAchievement"));
                    lobby.achievementUI.achievementGridGrid.itemPrefab = Resources.Load<GameObject>("UI/Achievement/AchievementObject").GetComponent<AchievementObject>();
                    Child<UIButton>(lobby.achievementUI, "starRewardButton").onClick.Add(new EventDelegate(lobby.achievementUI, "OnClickStarReward"));
                    break;
                }
                case "UI/Achievement/AchievementObject":
                case "UI/Popup/MissionObject":
                case "UI/Popup/StarRewardObject":
                    Button(prefab, "acceptButton", "OnClickAcceptButton");
                    break;
                case "UI/Popup/MissionListPopup":
                    prefab.GetComponent<MissionListPopup>().missionGrid.itemPrefab = Resources.Load<GameObject>("UI/Popup/MissionObject").GetComponent<MissionObject>();
                    Button(prefab, "todayTapImg", "OnClickToDayTap");
                    Button(prefab, "weeklyTapImg", "OnClickWeeklyTap");
                    Button(prefab, "closeBtn", "OnClickCancel");
                    break;
                case "UI/Popup/StarRewardPopup":
                    prefab.GetComponent<StarRewardPopup>().starRewardGrid.itemPrefab = Resources.Load<GameObject>("UI/Popup/StarRewardObject").GetComponent<StarRewardObject>();
                    Button(prefab, "closeBtn", "OnClickCancel");
                    break;
                case "UI/Popup/AttendancePopup":
                {
                    // The seven days and the reward each gives, as the server's attendance rewards are.
                    AttendancePopup popup = prefab.GetComponent<AttendancePopup>();
                    popup.attendanceItems = Children<AttendanceItem>(popup, "day", 7);
                    string[] icons = { "frame_top_gold", "frame_top_gold", "frame_top_godstone", "frame_top_gold", "frame_top_friend", "frame_top_gold", "frame_top_godstone" };
                    string[] values = { "100", "200", "5", "300", "50", "500", "10" };
                    for (int i = 0; i < 7; i++)
                    {
                        popup.attendanceItems[i].wealthIcon.spriteName = icons[i];
                        popup.attendanceItems[i].wealthValue.text = values[i];
                    }
                    Button(prefab, "okButton", "OnClickOK");
                    break;
                }
                case "UI/Popup/MainNoticePopup":
                    Button(prefab, "closeBtn", "OnClickCancel");
                    break;
                case "UI/Notice/NoticePopup":
                {
                    NoticePopup popup = prefab.GetComponent<NoticePopup>();
                    Button(prefab, "closeBtn", "OnClickClose");
                    popup.checkBox.onChange.Add(new EventDelegate(popup, "OnChangeCheckBox") { parameters = new[] { new EventDelegate.Parameter(popup.checkBox, "value") } });
                    break;
                }
                case "UI/FullScreenPopup":
                    Button(prefab, "buttonTexture", "HideUI");
                    break;
                case "UI/UnitInfo":
                    prefab.AddComponent<UnitInfoUI>();
                    break;
            }
        }
    }
}
