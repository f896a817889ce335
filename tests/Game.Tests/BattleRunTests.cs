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
    }
}
