using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle part through the real scenes: the ready screen's choices carried into the stage start
    /// and onto the Ingame scene's buttons, and the battle's items, towers and camera.
    /// </summary>
    public class BattleRunTests
    {
        static GameServer.Account Stored(string name) { return GameRun.Server.Users.Single(u => u.FullName == name); }

        /// <summary>The battle's dice (Util.Rand) from a fixed seed, as BattleTests has them, so that the enemy's units come the same way each run.</summary>
        static void SeedDice()
        {
            System.Random seed = new System.Random(7);
            uint[] dice = new uint[16];
            for (int i = 0; i < dice.Length; i++) dice[i] = (uint)seed.Next();
            typeof(Well512).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, dice);
            typeof(Well512).GetField("index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0u);
        }

        const string Items = "itemSelectWindow/selectGrid/", Helpers = "friendSelectWindow/selectGrid/";

        [Fact]
        public void ChosenItemsSummonAndHelperArePaidAtTheStartAndShowOnTheBattleButtons()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Picker");
            PlayerPrefsManager.SetSeenSynopsys();
            // Fire Ball (two held), Wind Storm (none held: 250 gold), the Golem summon, the mercenaries (300 gold).
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30",
                "click " + Items + "SelectObject0/cell1", "click " + Items + "SelectObject0/cell2",
                "click " + Items + "SelectObject2/cell0", "click " + Helpers + "SelectObject0/cell0",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton");
            GameServer.Account stored = Stored("Picker");
            Assert.Equal(1000 - 250 - 300, stored.Gold);
            Assert.Equal(1, stored.Items[2]);
            Assert.Equal(0, stored.Items[3]);
            string screen = run.Run("tree IngameUIManager");
            Assert.Contains("itemButton0 (button)\n    itemIcon [texture item_item_fireball]", screen);
            Assert.Contains("itemButton1 (button)\n    itemIcon [texture item_item_windstorm]", screen);
            Assert.DoesNotContain("itemButton2", screen);
            Assert.Contains("itemButton3 (button)\n    itemIcon [texture item_Golem]", screen);
        }

        [Fact]
        public void TheFireBallButtonBurnsTheEnemysFront()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Burner");
            PlayerPrefsManager.SetSeenSynopsys();
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "click " + Items + "SelectObject0/cell1",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "frames 300");
            ObjectManager objects = ObjectManager.Instance;
            System.Func<int> enemyHP = () => objects.activeEnemyUnitList.Sum(u => u.objectData.currentHitPoint) + objects.enemyBaseCamp.objectData.currentHitPoint;
            int before = enemyHP();
            run.Run("click itemButton0", "frames 60");
            // Each of the five balls hits (the item's 200 and 13 a level) within 2 units of where it falls
            // (the enemy's front unit or its camp).
            Assert.True(enemyHP() < before, before + " " + enemyHP());
            Assert.Equal(new[] { 2 }, StageManager.Instance.useItemId.ToArray());
        }

        [Fact]
        public void ATouchDragScrollsTheBattleCamera()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Scroller");
            PlayerPrefsManager.SetSeenSynopsys();
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "frames 30");
            Transform camera = CameraManObject.Instance.transform;
            // At the stage's start the camera stands half a view (1136 / 90 / 2) in from x 0.
            Assert.Equal(6.31f, camera.position.x, 2);
            // The camera follows the finger's x (a drag to the right scrolls toward the enemy's camp).
            run.Run("touch 200 400 Began", "touch 400 400 Moved", "touch 600 400 Moved", "touch 600 400 Ended", "frames 60");
            Assert.True(camera.position.x > 15f, camera.position.x.ToString());
        }

        [Fact]
        public void TheNuclearFallsOnTheFieldAndFellsFourFifthsOfTheUnits()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Nuker");
            PlayerPrefsManager.SetSeenSynopsys();
            SeedDice();
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "click " + Items + "SelectObject1/cell0",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "frames 300");
            Assert.Equal(1000 - 600, Stored("Nuker").Gold);
            ObjectManager objects = ObjectManager.Instance;
            // No unit of ours is out: the hit's picks (80% of the field's units, rounded down) are all the enemy's.
            Assert.Empty(objects.activePlayerUnitList);
            UnitObject[] field = objects.activeEnemyUnitList.ToArray();
            int enemies = field.Length, camp = objects.enemyBaseCamp.objectData.currentHitPoint;
            Assert.True(enemies >= 2, enemies.ToString());
            // The bomb waits a second, falls for 1.5 seconds, then takes all a picked unit's hit points; the camp is left.
            run.Run("click itemButton0", "frames 60");
            Assert.Equal(enemies, field.Count(u => u.objectData.currentHitPoint > 0));
            run.Run("frames 30");
            Assert.Equal(enemies - enemies * 4 / 5, field.Count(u => u.objectData.currentHitPoint > 0));
            Assert.Equal(camp, objects.enemyBaseCamp.objectData.currentHitPoint);
        }

        /// <summary>A new guest (of the given server, else the shared one) in stage 1 past the tutorial (the story seen).</summary>
        static GameRun InStage(string nickname, GameServer.Server server = null)
        {
            GameRun run = new GameRun(null, server == null ? null : server.BaseUrl + "/");
            run.RegisterGuest(nickname);
            PlayerPrefsManager.SetSeenSynopsys();
            SeedDice();
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30",
                "click startButton", "frames 210", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton");
            return run;
        }

        [Fact]
        public void TheCampsStrikeFailsShortOfChargeAndAFullGaugeThrowsItAtTheEnemysFront()
        {
            GameRun run = InStage("Striker");
            ObjectManager objects = ObjectManager.Instance;
            BaseCampObject camp = objects.playerBaseCamp;
            BaseCampObjectData charge = camp.baseCampObjectData;
            // Short of a strike's charge (a tenth of the gauge), the tap shows the fail and spends nothing.
            Assert.True(charge.currentAttackCharge < charge.spendAttackGauge);
            Assert.Contains("attackFailImg", run.Run("click attackButton", "frames 1", "tree IngameUIManager/attackButton"));
            Assert.True(charge.currentAttackCharge > 0);
            Assert.NotEqual(FSM_STATE.FSM_STATE_ID_ATTACK, camp.fsm.currStateID);
            // The gauge fills in 20 seconds; the strike's bullet meets the enemy's front and hits all within 2 units of it.
            run.Run("frames 600");
            UnitObject[] field = objects.activeEnemyUnitList.ToArray();
            System.Func<int> enemyHP = () => field.Sum(u => u.objectData.currentHitPoint) + objects.enemyBaseCamp.objectData.currentHitPoint;
            int before = enemyHP();
            run.Run("click attackButton", "frames 60");
            Assert.DoesNotContain("attackFailImg", run.Run("tree IngameUIManager/attackButton"));
            int lost = before - enemyHP();
            Assert.True(lost > 0 && lost % camp.objectData.attack == 0, lost.ToString());
        }

        [Fact]
        public void ARookiesSpecialAttackLandsWithItsSpecialDamage()
        {
            GameRun run = InStage("Special");
            // The enemy's timetable stops after its first raider: the rookie fells it and goes on to the enemy's camp.
            ObjectManager.Instance.enemyBaseCamp.GetComponent<AutoRespawnControler>().enabled = false;
            run.Run("click createButton0");
            UnitObject rookie = ObjectManager.Instance.activePlayerUnitList.Single();
            Assert.Equal(23, rookie.unitItem.unitData.unitID);
            for (int i = 0; i < 1800 && rookie.fsm.currStateID != FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK; i++) run.Run("frames 1");
            // Only the rookie fights for us: its target, the enemy's camp, loses the special attack's damage half a second in.
            BaseCampObject camp = ObjectManager.Instance.enemyBaseCamp;
            Assert.Same(camp, rookie.targetObject);
            int hp = camp.objectData.currentHitPoint;
            run.Run("frames 20");
            Assert.Equal(hp - rookie.unitObjData.specialAttack, camp.objectData.currentHitPoint);
        }

        [Fact]
        public void TheLevelUpButtonSpendsHalfTheFullEnergyForTheNextLevel()
        {
            GameRun run = InStage("Leveller");
            string shown = run.Run("frames 300", "tree IngameUIManager/statusUI", "click statusUI/levelUpButton", "tree IngameUIManager/statusUI");
            Assert.Contains("resourceLabel \"400/400\"\n  resourceGauge\n  levelLabel \"Lv.1\"\n  levelUpButton (button)\n", shown);
            Assert.Contains("resourceLabel \"200/480\"\n  resourceGauge\n  levelLabel \"Lv.2\"\n  levelUpButton (button, disabled)\n", shown);
        }

        [Fact]
        public void TheMedicsMissilePortHealsOurUnitsAroundTheTower()
        {
            // The start file start/medic.json (--start) puts the Medic (unit 48) in the fourth team slot.
            GameServer.Server server = GameRun.StartVeteranServer("medic.json");
            GameRun run = InStage("Healer", server);
            run.Run("click createButton3");
            // Rookies fight by the tower while the Medic rides it; the port's first missile heals a hurt one within a unit of the tower by 60% of its hit points.
            ObjectManager objects = ObjectManager.Instance;
            System.Collections.Generic.Dictionary<UnitObject, int> hp = new System.Collections.Generic.Dictionary<UnitObject, int>();
            bool healed = false;
            for (int i = 0; i < 600 && !healed; i++)
            {
                if (i % 90 == 0) run.Run("click createButton0");
                run.Run("frames 1");
                foreach (UnitObject u in objects.activePlayerUnitList)
                {
                    healed |= hp.TryGetValue(u, out int was) && u.objectData.currentHitPoint > was;
                    hp[u] = u.objectData.currentHitPoint;
                }
            }
            server.Stop();
            Assert.True(healed);
        }

        [Fact]
        public void TheFlagManCapturesTheTowerAndItsMissilePortAppears()
        {
            // The veteran's fourth team slot holds the Medic (the server's starting-state setting).
            GameServer.Server server = GameRun.StartVeteranServer();
            string prefs = GameRun.NewPrefs();
            new GameRun(prefs, server.BaseUrl + "/").RegisterGuest("Climber");
            PlayerPrefsManager.SetSeenSynopsys();
            GameRun run = new GameRun(prefs, server.BaseUrl + "/");
            run.Host.Start("Lobby");
            string root = System.IO.Directory.GetCurrentDirectory();
            while (!System.IO.File.Exists(System.IO.Path.Combine(root, "Game.sln"))) root = System.IO.Path.GetDirectoryName(root);
            string shown = run.Run(System.IO.File.ReadAllLines(System.IO.Path.Combine(root, "examples", "Battle-towers.txt")));
            server.Stop();
            Assert.Contains("unitTexture [texture Medic_Medic]", shown);
            TowerObject tower = Object.FindObjectOfType<TowerObject>();
            MissilePort port = Object.FindObjectOfType<MissilePort>();
            Assert.Equal(TObject.CampType.Player, tower.currentCamp);
            Assert.Equal(48, tower.rider.unitItem.unitData.unitID);
            Assert.Equal(1, StageManager.Instance.captureCount);
            // The port takes the rider's special attack (the Medic's heal) and stands ready.
            Assert.Equal(TObject.CampType.Player, port.currentCamp);
            Assert.Equal(UnitData.AttackType.Heal, port.attackType);
            Assert.NotEqual(FSM_STATE.FSM_STATE_ID_HIDE, port.fsm.currStateID);
        }

        [Fact]
        public void TheWindStormKnocksTheEnemysFrontBack()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Blower");
            PlayerPrefsManager.SetSeenSynopsys();
            SeedDice();
            run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "click " + Items + "SelectObject0/cell2",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "frames 300");
            UnitObject front = ObjectManager.Instance.activeEnemyUnitList.OrderBy(u => u.transform.position.x).First();
            // The storm sets out from our camp after 1.4 seconds and sweeps right; its trigger meets the front unit's circle.
            run.Run("click itemButton0", "frames 100");
            float x = front.transform.position.x;
            Assert.NotEqual(FSM_STATE.FSM_STATE_ID_FLY, front.fsm.currStateID);
            run.Run("frames 20");
            Assert.Equal(FSM_STATE.FSM_STATE_ID_FLY, front.fsm.currStateID);
            Assert.True(front.transform.position.x > x, x + " " + front.transform.position.x);
        }
    }
}
