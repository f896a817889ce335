/*
 * Checks the story shown before a new user's first battle, a PVP battle against another registered
 * user's team, and the battle debug components. For the debug test, Battle builds stage 1 directly
 * from components instead of going through the lobby. It registers a guest, selects the stage,
 * adds the stage, object and effect managers to one object, loads the UI and camera prefabs,
 * starts the object manager's Init, and only then stops the enemy respawn and moves the stage to
 * Ready and Play. The other tests drive the whole game through GameRun commands and step frames
 * until scenes change or battles end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The story before the first battle, a PVP battle against another user's team, and the battle's debug components.</summary>
    public class StoryTests
    {
        /// <summary>
        /// Steps the engine in fixed 1/30 s frames directly, without GameRun's command handling.
        /// </summary>
        static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(1 / 30f); }

        /// <summary>Stage 1 loaded as BattleTests loads it, in Play, the enemy's timetable off.</summary>
        static ObjectManager Battle(string nickname)
        {
            new GameRun().RegisterGuest(nickname);
            Stage.SelectStage(StageTable.stageDataList[1]);
            GameObject ingame = new GameObject("Ingame");
            StageManager stage = ingame.AddComponent<StageManager>();
            ObjectManager objects = ingame.AddComponent<ObjectManager>();
            ingame.AddComponent<EffectObjectPool>();
            Object.Instantiate(Resources.Load<GameObject>("IngameUIManager"));
            Object.Instantiate(Resources.Load<GameObject>("CameraManObject"));
            // Init runs as a coroutine, so the five frames after it are needed before the enemy
            // camp exists to be switched off.
            objects.StartCoroutine(objects.Init(Stage.selectStageData));
            Frames(5);
            // With the enemy's respawning off, only units the test creates move about in the
            // battle.
            objects.enemyBaseCamp.GetComponent<AutoRespawnControler>().enabled = false;
            stage.ChangeStageState(StageManager.StageState.Ready);
            stage.StartStageManager();
            Frames(15);
            return objects;
        }

        [Fact]
        public void DebugComponentsOnAUnitShowItsStateKillItAndTintItsSkeleton()
        {
            ObjectManager objects = Battle("Dbg");
            // Unit 23 is spawned in the player camp at level 30, which the debug component's lv
            // reading below confirms.
            UnitObject unit = objects.RespawnUnit(objects.playerBaseCamp, 23, 30);
            DebugUnitStateSetter state = unit.gameObject.AddComponent<DebugUnitStateSetter>();
            DebugSpineSkeletonColor tint = unit.modelSkeleton.gameObject.AddComponent<DebugSpineSkeletonColor>();
            tint.r = 0.25f;
            tint.a = 0.5f;
            // Two frames let both debug components run their updates, copying the unit's state and
            // tinting the skeleton.
            Frames(2);
            Assert.Equal(30, state.lv);
            Assert.Equal(unit.unitObjData.currentHitPoint, state.currentHP);
            Assert.True(state.currentHP > 0 && state.Attack > 0 && state.MoveSpeed > 0);
            Assert.Equal(0.25f, unit.modelSkeleton.skeleton.R);
            Assert.Equal(0.5f, unit.modelSkeleton.skeleton.A);
            // Setting isDie on the debug component kills the unit on its next update.
            state.isDie = true;
            Frames(2);
            Assert.False(unit.isLive);
        }

        [Fact]
        public void NewUserSeesTheStoryAndItsBattleWithTheTutorialBeforeTheFirstStageAndOnlyOnce()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Tale");
            // A new user's first start leads into the Synopsys story instead of stage 1.
            string start = run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "click startButton", "frames 60", "tree Synopsys");
            Assert.Contains("Synopsys\n", start);
            Assert.True(Synopsys.showSynopsys);
            run.Run("frames 500");
            // The story battle is stage 1001, and the server is not told of it, so PlayingStageId
            // stays 0.
            Assert.Equal(1001, Stage.selectStageData.stageID);
            Assert.Contains("TutorialScreen(Clone)", run.Run("tree IngameUIManager"));
            Assert.Equal(0, GameRun.Server.Users.Single(u => u.FullName == "Tale").PlayingStageId);
            // After the two tutorial pages, 1500 frames let the story battle end and return to the
            // lobby's main screen.
            run.Run("click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "frames 1500");
            Assert.False(Synopsys.showSynopsys);
            Assert.Equal(LobbyUIManager.LobbyState.Main, LobbyUIManager.Instance.currentState);
            // Seen: the start now leads into stage 1, without the story or the tutorial.
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "click startButton", "frames 300");
            Assert.Equal(1, Stage.selectStageData.stageID);
            Assert.NotNull(StageManager.Instance);
            Assert.DoesNotContain("TutorialScreen", run.Run("tree IngameUIManager"));
        }

        [Fact]
        public void PvpBattleStartedFromThePlayerRunsAgainstAnotherRegisteredUsersTeamToItsEnd()
        {
            // The rival registers first, in its own run, so its account and team exist on the
            // server before Champ logs in.
            new GameRun().RegisterGuest("Rival");
            GameRun run = new GameRun();
            // The opponent name is set before Champ registers; after 400 frames the stage runs as
            // PVP in the Play state.
            Player.Scenes.pvpOpponentName = "Rival";
            run.RegisterGuest("Champ");
            run.Run("frames 400");
            Assert.True(StageManager.Instance.isPVP);
            Assert.Equal(StageManager.StageState.Play, StageManager.Instance.currentState);
            // The rival's unit slots, as the server keeps them, came to this player through the userInfo entity.
            GameServer.Account stored = GameRun.Server.Users.Single(u => u.FullName == "Rival");
            // The rival's filled slots are mapped from owned-unit ids to unit ids, and both sides
            // are sorted, so only which units appear counts, not their order.
            int[] rivalTeam = stored.Slots.Where(id => id != 0).Select(id => stored.Units.Single(u => u.Id == id).UnitId).ToArray();
            PVPRespawnController enemy = ObjectManager.Instance.enemyBaseCamp.GetComponent<PVPRespawnController>();
            Assert.Equal(rivalTeam.OrderBy(i => i), enemy.appearEntityInfoList.Select(a => ((Unit)a.appearEntity).unitID).OrderBy(i => i));
            // An appear index above zero means at least one rival unit has already been spawned.
            Assert.True(enemy.appearIndex > 0);
            Assert.Contains(Object.FindObjectsOfType<UnitObject>(), u => u.isLive && u.currentCamp == TObject.CampType.Enemy);
            // Both camps' teams come on their own until a camp falls; the result is shown.
            for (int i = 0; i < 20 && !StageManager.Instance.isEnd; i++) run.Run("frames 300");
            Assert.Matches("(win|lose)Object", run.Run("frames 150", "tree IngameUIManager/resuleScreen"));
        }
    }
}
