// Stands in for the Unity player's scenes and prefabs, which are not in the repository: the scene table
// (each scene's root objects, their components and the inspector values its jobs need) and the table of
// prefab inspector values, one line each.
using System;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public static string serverUrl = "http://127.0.0.1:5080/";

        public static readonly string[] Names = Enum.GetNames(typeof(SceneManager.SceneType));

        /// <summary>A scene object made from the blank prefab of that name, under parent.</summary>
        static GameObject Place(string prefab, Transform parent = null)
        {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab));
            // Unity's Object.Instantiate names a copy after its source with "(Clone)" appended.
            // Here the copy takes the last segment of the resource path instead, the name an
            // object placed in a scene from that prefab carries.
            go.name = prefab.Substring(prefab.LastIndexOf('/') + 1);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static Camera UIRoot(string name)
        {
            GameObject root = new GameObject(name);
            root.AddComponent<UIRoot>();
            GameObject cam = new GameObject("Camera");
            cam.tag = "MainCamera";
            cam.transform.SetParent(root.transform, false);
            Camera camera = cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            return camera;
        }

        public static void Build(string scene)
        {
            Place("GameConfig");
            BuildStage(scene);
            switch (scene)
            {
                case "Lobby":
                {
                    Camera camera = UIRoot("UI Root");
                    LobbyUIManager lobby = Place("LobbyUIManager", camera.transform.parent).GetComponent<LobbyUIManager>();
                    lobby.uiCamera = camera;
                    break;
                }
            }
        }

        /// <summary>A button at path under the prefab (made where the prefab has none) whose tap calls method on the prefab's script.</summary>
        static void Button(GameObject prefab, string path, string method)
        {
            Transform t = prefab.transform.Find(path);
            if (t == null)
            {
                t = new GameObject(path).transform;
                t.SetParent(prefab.transform, false);
            }
            UIButton button = t.GetComponent<UIButton>() ?? t.gameObject.AddComponent<UIButton>();
            button.onClick.Add(new EventDelegate((MonoBehaviour)prefab.GetComponent(prefab.name), method));
        }

        /// <summary>A child of the prefab holding a new T, its fields filled as a blank prefab's are.</summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            return EngineHost.PrefabChild(parent.transform, name).AddComponent<T>();
        }

        static T[] Children<T>(Component parent, string name, int count) where T : Component
        {
            T[] list = new T[count];
            for (int i = 0; i < count; i++) list[i] = Child<T>(parent, name + i);
            return list;
        }

        // The prefab values of each part of the game, one file each (Scenes.<Part>.cs).
        static partial void FillTeam(string path, GameObject prefab);
        static partial void FillTeamPopups(LobbyPopupUI popups);
        static partial void FillRecruit(string path, GameObject prefab);
        static partial void FillFriends(string path, GameObject prefab);
        static partial void FillMissions(string path, GameObject prefab);
        static partial void FillShop(string path, GameObject prefab);
        static partial void FillStage(string path, GameObject prefab);
        static partial void FillAssets(string path, GameObject prefab);
        static partial void FillStory(string path, GameObject prefab);
        static partial void FillBattle(string path, GameObject prefab);

        // The scenes other than the Lobby (Scenes.<Part>.cs).
        static partial void BuildStage(string scene);

        /// <summary>Inspector values of prefabs, set when Resources builds the blank prefab.</summary>
        public static void FillPrefab(string path, GameObject prefab)
        {
            switch (path)
            {
                case "GameConfig":
                {
                    GameConfig config = prefab.GetComponent<GameConfig>();
                    config.BASE_URL = serverUrl.TrimEnd('/');
                    config.VERSION_URL = "";
                    config.CURRENT_GAME_VERSION = "1.0.0";
                    break;
                }
                case "LobbyUIManager":
                {
                    TopMenuUI top = prefab.GetComponent<LobbyUIManager>().topMenuUI;
                    PlayResourceUI stars = Child<PlayResourceUI>(top, "playResource");
                    stars.StarIcons = Children<UISprite>(stars, "star", 5);
                    top.childUI = new LobbyUI[] { stars, Child<GoldInfoUI>(top, "goldInfo"), Child<JwelInfoUI>(top, "jwelInfo"), Child<friendPointUI>(top, "friendPointInfo") };
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    lobby.tacticUI.tacticsGrid.itemPrefab = Resources.Load<TacticsObject>("TacticsObject");
                    lobby.itemSelectWindow.isItemWindow = true;
                    lobby.itemSelectWindow.selectGrid.selectWindow = lobby.itemSelectWindow;
                    lobby.itemSelectWindow.selectGrid.itemPrefab = Resources.Load<SelectObject>("SelectObject");
                    lobby.friendSelectWindow.selectGrid.selectWindow = lobby.friendSelectWindow;
                    lobby.friendSelectWindow.selectGrid.itemPrefab = Resources.Load<SelectObject>("SelectObject");
                    LobbyPopupUI popups = lobby.lobbyPopupUI;
                    // Slots in PopupType order; the unit popups' values are in Scenes.Team.cs.
                    popups.popupUIArray = new LobbyUI[] { Child<StatusPopup>(popups, "statusPopup"), Child<LevelUpEffectPopup>(popups, "levelUpEffectPopup"), Child<RecruitPopup>(popups, "recruitPopup"), Child<MessagePopup>(popups, "messagePopup"), Child<SettingPopup>(popups, "settingPopup") };
                    FillTeamPopups(popups);
                    ((MessagePopup)popups.popupUIArray[3]).messageGrid.itemPrefab = Resources.Load<MessageObject>("MessageObject");
                    break;
                }
                case "SelectObject":
                {
                    SelectObject row = prefab.GetComponent<SelectObject>();
                    row.selectSubObject = Children<SelectSubObject>(row, "cell", 3);
                    foreach (SelectSubObject cell in row.selectSubObject) cell.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(cell, "OnClickButton"));
                    break;
                }
                case "UI/InputPopup/InputPopup":
                    Button(prefab, "okButton", "OnClickOK");
                    Button(prefab, "closeBtn", "OnClickClose");
                    break;
                case "UI/InfoPopup/InfoPopup":
                    Button(prefab, "closeBtn", "OnClickClose");
                    break;
                case "UI/ConnectErrorPopup/ConnectErrorPopup":
                    Button(prefab, "okBtn", "OnClickOkButton");
                    Button(prefab, "noBtn", "OnClickCancelButton");
                    break;
                case "ParticleSystem/BaseCampDie":
                    prefab.AddComponent<ParticleSystem>();
                    break;
                case "Commander/playercommander/playercommander":
                case "Commander/enemycommander/enemycommander":
                    prefab.AddComponent<SkeletonRenderSize>();
                    prefab.AddComponent<SkeletonAnimation>();
                    break;
                case "Tower/neutral_tower/neutral_tower":
                case "Tower/lift/lift":
                case "Tower/missile/missile":
                    prefab.AddComponent<SkeletonAnimation>();
                    break;
                // A unit's model and its grey one (X/X_gray): the Spine skeleton and its size.
                case string unit when unit.StartsWith("Unit/") && unit.Split('/')[2].Replace("_gray", "") == unit.Split('/')[1]:
                    prefab.AddComponent<SkeletonAnimation>();
                    prefab.AddComponent<SkeletonRenderSize>();
                    break;
                case "Unit/Rookie/Rookie_Weapon":
                    Child<BulletObject>(prefab.AddComponent<WeaponObject>(), "bullet");
                    break;
                case "UI/SceneManager":
                {
                    SceneManager manager = prefab.GetComponent<SceneManager>();
                    manager.ManualWidth = 1280;
                    manager.ManualHeight = 720;
                    break;
                }
            }
            FillTeam(path, prefab);
            FillRecruit(path, prefab);
            FillFriends(path, prefab);
            FillMissions(path, prefab);
            FillShop(path, prefab);
            FillStage(path, prefab);
            FillAssets(path, prefab);
            FillStory(path, prefab);
            FillBattle(path, prefab);
        }
    }
}
