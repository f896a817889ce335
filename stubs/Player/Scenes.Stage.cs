// Stands in for the Unity player's scenes and prefabs of the stage part: the scenes Ingame, WorldMap,
// Loading and Synopsys0-3, the scene manager's screens, the battle screen, the tutorial, and the
// lobby's buttons that lead to the world map, the stage and the start, and the ready screen's slots and enemies.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>A tap on the object (given a button) calls method of target.</summary>
        static void Tap(Component target, string method, GameObject on = null)
        {
            GameObject go = on ?? target.gameObject;
            UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
            button.onClick.Add(new EventDelegate((MonoBehaviour)target, method));
        }

        /// <summary>A button named name under parent whose tap sets the lobby state (an inspector's On Click with a parameter).</summary>
        static void Tap(Component parent, string name, LobbyUIManager.LobbyState state)
        {
            GameObject go = EngineHost.PrefabChild(parent.transform, name);
            go.AddComponent<LobbyStateButton>().state = state;
            go.AddComponent<UIButton>();
        }

        static AnimationCurve Blink() { return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f)); }

        /// <summary>An alpha animation on a sprite of its own, blinking once a second.</summary>
        static void Blinking(AutoAlpaAnimte alpha)
        {
            alpha.curveAlpha = Blink();
            alpha.AnimationTIme = 1f;
            alpha.targetSprite = alpha.GetComponent<UIWidget>() ?? alpha.gameObject.AddComponent<UISprite>();
        }

        static partial void BuildStage(string scene)
        {
            switch (scene)
            {
                case "Ingame":
                {
                    // The skeletons' attacks and heals, plain and special, throw and strike half a second in ("throw" and "hit" events), as the units' and camps' Spine data has it.
                    foreach (string swing in new[] { "attack", "attack_special", "heal", "heal_special" }) Spine.SkeletonData.AnimationEvents[swing] = new System.Collections.Generic.List<Spine.Event> { new Spine.Event(0.5f, new Spine.EventData("throw")), new Spine.Event(0.5f, new Spine.EventData("hit")) { Int = 1 } };
                    GameObject stage = Place("StageManager");
                    stage.AddComponent<ObjectManager>();
                    stage.AddComponent<EffectObjectPool>();
                    Place("MapManager");
                    Place("CameraManObject");
                    Place("IngameUIManager");
                    break;
                }
                case "WorldMap":
                    Place("WorldMap/WorldMap");
                    break;
                case "Loading":
                    UIRoot("LoadingRoot");
                    break;
                case "Synopsys0":
                case "Synopsys1":
                case "Synopsys2":
                case "Synopsys3":
                    Place("Synopsys");
                    break;
            }
        }

        static partial void FillStage(string path, GameObject prefab)
        {
            switch (path)
            {
                case "LobbyUIManager":
                {
                    LobbyUIManager lobby = prefab.GetComponent<LobbyUIManager>();
                    Tap(lobby.playerInfoUI, "mapButton", LobbyUIManager.LobbyState.Map);
                    Tap(lobby.friendSelectWindow, "startButton", LobbyUIManager.LobbyState.GameStart);
                    // The ready screen's game-ready slots: three items and the summon (3); a tap takes one off.
                    ItemButton[] slots = Children<ItemButton>(lobby.itemSelectWindow, "itemSlot", 4);
                    for (int i = 0; i < slots.Length; i++)
                    {
                        slots[i].equipSlotId = i;
                        Tap(slots[i], "OnClickClearItem");
                    }
                    // The stage's appearing enemies.
                    lobby.itemSelectWindow.appearUnitIconListUI.unitIcons = Children<AppearUnitIcon>(lobby.itemSelectWindow.appearUnitIconListUI, "unitIcon", 4);
                    break;
                }
                case "WorldMap/WorldMap":
                {
                    WorldMapScript map = prefab.AddComponent<WorldMapScript>();
                    map.stagePoints = new Transform[3];
                    for (int i = 0; i < map.stagePoints.Length; i++)
                    {
                        WorldMapStagePoint point = Child<WorldMapStagePoint>(map, "stage" + (i + 1));
                        point.stageId = i + 1;
                        point.stars = Children<UISprite>(point, "star", 3);
                        Tap(point, "OnClickStage");
                        map.stagePoints[i] = point.transform;
                        map.stagePoints[i].localPosition = new Vector3(200f * i, 0f, 0f);
                    }
                    map.mapIcons = new WorldMapMapIcon[] { Child<WorldMapMapIcon>(map, "nextMapIcon") };
                    map.mapIcons[0].stageIds = new int[] { 4 };
                    map.mapIcons[0].positions = new Vector3[] { new Vector3(600f, 0f, 0f) };
                    break;
                }
                case "WorldMap/FriendsTable":
                {
                    WorldMapFriendsTable table = prefab.AddComponent<WorldMapFriendsTable>();
                    table.fbPhotos = Children<FBPhoto>(table, "photo", 3);
                    foreach (FBPhoto photo in table.fbPhotos) table.friendItems.AlignItems.Add(photo.gameObject.AddComponent<AlignItem>());
                    break;
                }
                case "UI/SceneManager":
                    Blinking(prefab.GetComponent<SceneManager>().loadingTipScreen.loadIcon);
                    break;
                case string weapon when weapon.StartsWith("Commander/") && weapon.Contains("commander_Weapon"):
                    Child<BulletObject>(prefab.AddComponent<WeaponObject>(), "bullet");
                    break;
                case string unit when unit.StartsWith("Unit/") && unit.Split('/')[1] == unit.Split('/')[2] && prefab.GetComponent<SkeletonRenderSize>() == null:
                    prefab.AddComponent<SkeletonRenderSize>();
                    break;
                case "IngameUIManager":
                {
                    IngameUIManager ui = prefab.GetComponent<IngameUIManager>();
                    ui.ManualWidth = 1280;
                    ui.ManualHeight = 720;
                    Blinking(ui.inGameScreenEffect.screenAlphaEffect);
                    ui.hpGagueUI = new HPGauge[] { Child<HPGauge>(ui, "playerHP"), Child<HPGauge>(ui, "enemyHP") };
                    ui.createMenu.createButtons = Children<UnitCreateButton>(ui.createMenu, "createButton", 6);
                    foreach (UnitCreateButton button in ui.createMenu.createButtons) Tap(button, "OnClickButton");
                    ui.itemButtons = Children<ItemButton>(ui, "itemButton", 4);
                    for (int i = 0; i < ui.itemButtons.Length; i++)
                    {
                        ui.itemButtons[i].equipSlotId = i;
                        ui.itemButtons[i].isAutoHide = true;
                        ui.itemButtons[i].gameObject.AddComponent<AlignItem>();
                        Tap(ui.itemButtons[i], "OnClickUseItem");
                    }
                    ui.attackButton.gameObject.AddComponent<UIButton>();
                    ui.attackButton.buttonImg.gameObject.AddComponent<UISprite>();
                    Tap(ui.friendButton, "OnClickButton");
                    UIButtonMessageSender pause = ui.pauseButton.AddComponent<UIButtonMessageSender>();
                    pause.messageType = UIMessageID.OnClickPause;
                    Tap(pause, "SendUIMessage");
                    Tap(ui.pauseScreen, "OnClickResume", EngineHost.PrefabChild(ui.pauseScreen.transform, "resumeButton"));
                    Tap(ui.pauseScreen, "ONClickExit", EngineHost.PrefabChild(ui.pauseScreen.transform, "exitButton"));
                    Tap(ui.pauseScreen, "OnClickHelp", EngineHost.PrefabChild(ui.pauseScreen.transform, "helpButton"));
                    Tap(ui.resuleScreen, "OnClickExit", EngineHost.PrefabChild(ui.resuleScreen.transform, "exitButton"));
                    Tap(ui.resuleScreen, "OnClickRedraw", ui.resuleScreen.redrawButton);
                    ui.resuleScreen.resultStar.stars = Children<SkeletonAnimation>(ui.resuleScreen.resultStar, "star", 3);
                    TimeScaleButton speed = Child<TimeScaleButton>(ui, "timeScaleButton");
                    Tap(speed, "OnClickButton");
                    break;
                }
                case "UI/TutorialScreen":
                {
                    TutorialScreen tutorial = prefab.GetComponent<TutorialScreen>();
                    tutorial.ingameTutorialDescs = Children<TutorialDesc>(tutorial, "page", 2);
                    tutorial.ingameTutorialDescs[0].titile = "TutorialTitle0";
                    tutorial.ingameTutorialDescs[0].subTextureNameList.Add(new TutorialDesc.SubTextureInfo { textureName = "tutorial_summon" });
                    tutorial.ingameTutorialDescs[1].titile = "TutorialTitle1";
                    tutorial.ingameTutorialDescs[1].subTextureNameList.Add(new TutorialDesc.SubTextureInfo { textureName = "tutorial_tower" });
                    Tap(tutorial, "OnCleckNextButton", EngineHost.PrefabChild(prefab.transform, "nextButton"));
                    break;
                }
                case "Synopsys":
                {
                    Synopsys synopsys = prefab.GetComponent<Synopsys>();
                    Tap(synopsys, "OnClickScreen", EngineHost.PrefabChild(prefab.transform, "screen"));
                    Blinking(synopsys.skipButton.gameObject.AddComponent<AutoAlpaAnimte>());
                    Tap(synopsys, "OnClickSkip", synopsys.skipButton.gameObject);
                    synopsys.skipButton.gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
}
