/*
 * Runs real battle objects frame by frame and checks what they do through their state machines and
 * hit points. The constructor sets up the shared scene once per test: fixed dice, stage data,
 * managers, UI and camera, then ObjectManager.Init and StageManager reaching Play. Each test then
 * places its own units with RespawnUnit and calls Frames to advance the engine until a condition
 * holds, with Watch objects recording the state changes the test compares. Attack timing comes
 * from SkeletonData.AnimationEvents, which the constructor fills and Dispose clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stage 1 of the server's tables, loaded the way the game does it: a registered guest, then
    /// ObjectManager.Init building the camps, the tower and the unit pools, and StageManager in Play.
    /// The enemy's timetable is switched off: each test places its units with ObjectManager.
    /// </summary>
    public sealed class BattleTests : IDisposable
    {
        /// <summary>
        /// Set in the constructor and shared by every test in this class; xUnit builds a new
        /// instance for each test.
        /// </summary>
        readonly ObjectManager objects;
        readonly StageManager stage;

        public BattleTests()
        {
            // A guest must be registered before the stage tables and managers are used below.
            new GameRun().RegisterGuest("Ally");
            // The battle's dice (Util.Rand) from a fixed seed, so that each run takes the same turns.
            System.Random seed = new System.Random(7);
            uint[] dice = new uint[16];
            for (int i = 0; i < dice.Length; i++) dice[i] = (uint)seed.Next();
            // Overwrites private static fields by name; if either field is renamed, GetField
            // returns null and SetValue throws, so the constructor fails. Resetting index to 0
            // makes the draws start at the beginning of the seeded 16-word state.
            typeof(Well512).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, dice);
            typeof(Well512).GetField("index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0u);
            Stage.SelectStage(StageTable.stageDataList[1]);
            GameObject ingame = new GameObject("Ingame");
            stage = ingame.AddComponent<StageManager>();
            objects = ingame.AddComponent<ObjectManager>();
            ingame.AddComponent<EffectObjectPool>();
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("IngameUIManager"));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("CameraManObject"));
            // Init runs as a coroutine, so the camps, tower and pools exist only after the frames
            // that follow.
            objects.StartCoroutine(objects.Init(Stage.selectStageData));
            Frames(5);
            // Done after Init has created the enemy camp, and before Play starts, so no scheduled
            // enemy appears.
            objects.enemyBaseCamp.GetComponent<AutoRespawnControler>().enabled = false;
            stage.ChangeStageState(StageManager.StageState.Ready);
            stage.StartStageManager();
            // Fifteen frames (half a second) is the time allowed to move from Ready to Play; the
            // assert below stops the test if it was not enough.
            Frames(15);
            Assert.Equal(StageManager.StageState.Play, stage.currentState);
            // Every attack animation strikes once, half a second in.
            SkeletonData.AnimationEvents["attack"] = Strike(0.5f);
        }

        /// <summary>
        /// Clears every override, including the "hit" entry the bullet test adds, so no timing
        /// leaks into other tests.
        /// </summary>
        public void Dispose() { SkeletonData.AnimationEvents.Clear(); }

        /// <summary>
        /// Makes an event list with one "hit" event, with Int set to 1, at the given time in
        /// seconds.
        /// </summary>
        static List<Spine.Event> Strike(float at) { return new List<Spine.Event> { new Spine.Event(at, new Spine.EventData("hit")) { Int = 1 } }; }

        /// <summary>Each object's states in the order it took them, noted after every frame.</summary>
        sealed class Watch
        {
            readonly TObject target;
            public readonly List<FSM_STATE> States = new List<FSM_STATE>();
            public Watch(TObject target) { this.target = target; }
            /// <summary>
            /// Adds a state only when it differs from the last one noted, so a run of frames in the
            /// same state counts once. Since it is called after each frame, a state that starts and
            /// ends between two calls is never seen.
            /// </summary>
            public void Note() { if (States.Count == 0 || States[States.Count - 1] != target.fsm.currStateID) States.Add(target.fsm.currStateID); }
        }

        /// <summary>Runs frames of 1/30 s until done holds (at most max frames).</summary>
        static void Frames(int max, Func<bool> done = null, params Watch[] watches)
        {
            // done is checked before each frame, so a condition that is already true runs no
            // frames. Frames(60) is two seconds of game time.
            for (int i = 0; i < max && (done == null || !done()); i++)
            {
                EngineHost.Frame(1 / 30f);
                foreach (Watch w in watches) w.Note();
            }
        }

        [Fact]
        public void UnitAppearsWalksAttacksIsHitAndDiesAtZeroHitPoints()
        {
            UnitObject rookie = objects.RespawnUnit(objects.playerBaseCamp, 23, 30);
            UnitObject raider = objects.RespawnUnit(objects.enemyBaseCamp, 1001, 1);
            float rookieX = rookie.cachedTransform.position.x, raiderX = raider.cachedTransform.position.x;
            Watch seen = new Watch(raider), rookieSeen = new Watch(rookie);
            // Sixty frames (two seconds) lets both units finish appearing and walk more than 1.5
            // units toward each other.
            Frames(60, null, seen, rookieSeen);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_APPEAR, FSM_STATE.FSM_STATE_ID_MOVE }, seen.States);
            Assert.True(rookie.cachedTransform.position.x > rookieX + 1.5f && raider.cachedTransform.position.x < raiderX - 1.5f);

            // It stops when the rookie comes within its attack range.
            Frames(900, () => raider.fsm.currStateID != FSM_STATE.FSM_STATE_ID_MOVE, seen, rookieSeen);
            // The gap between the raider's left edge and the rookie's right edge must be within
            // the raider's attack range when it stops walking.
            Assert.InRange(raider.leftXPos - rookie.rightXPos, 0f, raider.unitObjData.attackRange);
            Frames(1200, () => !raider.isActive, seen, rookieSeen);
            Assert.True(raider.objectData.currentHitPoint <= 0);
            Assert.DoesNotContain(raider, objects.activeEnemyUnitList);
            Assert.Contains(seen.States, s => s == FSM_STATE.FSM_STATE_ID_ATTACK || s == FSM_STATE.FSM_STATE_ID_SPECIAL_ATTACK);
            // Only the last three states are compared, because how many attacks and hits come
            // before the death depends on the seeded dice.
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_HIT, FSM_STATE.FSM_STATE_ID_DIE, FSM_STATE.FSM_STATE_ID_HIDE }, seen.States.Skip(seen.States.Count - 3));
            Assert.Contains(FSM_STATE.FSM_STATE_ID_ATTACK, rookieSeen.States);
            Assert.True(rookie.isLive);

            // A summon stays in APPEAR while its appear animation plays (1 s), then walks too.
            Watch summoned = new Watch(objects.RespawnUnit(objects.playerBaseCamp, 4001, 1, 0));
            // After 25 frames (about 0.83 s) the one-second appear has not ended; 20 more frames
            // bring the total to 1.5 s, after it has.
            Frames(25, null, summoned);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_APPEAR }, summoned.States);
            Frames(20, null, summoned);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_APPEAR, FSM_STATE.FSM_STATE_ID_MOVE }, summoned.States);
        }

        [Fact]
        public void NuclearOnAUnitAlreadyBelowZeroTakesNothingMore()
        {
            UnitObject raider = objects.RespawnUnit(objects.enemyBaseCamp, 1001, 1);
            // Forty-five frames (1.5 s) lets the raider appear before it is damaged.
            Frames(45);
            // Pushes hit points 13 below zero. For example, 100 hit points minus 113 leaves -13,
            // and HitNuclear must leave that value unchanged.
            raider.OnDamage(raider.objectData.currentHitPoint + 13);
            raider.HitNuclear();
            Assert.Equal(-13, raider.objectData.currentHitPoint);
        }

        [Fact]
        public void FlagManCapturesTheTowerWhichStrikesEnemiesInRangeUntilAnEnemyFlagManEmptiesIt()
        {
            TowerObject tower = objects.towerObjects[0];
            Assert.Equal(TObject.CampType.None, tower.currentCamp);
            // The last argument is the x where the unit appears: the player's flag man starts at
            // 17 and the enemy's at 30, so the player's reaches the tower first.
            UnitObject flagMan = objects.RespawnUnit(objects.playerBaseCamp, 48, 1, 17f);
            // An enemy flag man that reaches the tower once the player holds it.
            objects.RespawnUnit(objects.enemyBaseCamp, 48, 1, 30f);
            Watch man = new Watch(flagMan), seen = new Watch(tower);
            // Stops at the first frame where the player holds the tower and it has gone back to
            // IDLE after its CHANGE.
            Frames(600, () => tower.currentCamp == TObject.CampType.Player && tower.fsm.currStateID == FSM_STATE.FSM_STATE_ID_IDLE, man, seen);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_IDLE, FSM_STATE.FSM_STATE_ID_MOVE, FSM_STATE.FSM_STATE_ID_CLIMB, FSM_STATE.FSM_STATE_ID_HIDE }, man.States);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_IDLE, FSM_STATE.FSM_STATE_ID_CHANGE, FSM_STATE.FSM_STATE_ID_IDLE }, seen.States);
            Assert.Same(flagMan, tower.rider);
            Assert.Equal(1, stage.captureCount);

            // An enemy at the tower's foot takes a third of the rider's attack a blow.
            UnitObject raider = objects.RespawnUnit(objects.enemyBaseCamp, 1001, 1, tower.cachedTransform.position.x + 0.5f);
            int hp = raider.objectData.currentHitPoint;
            Frames(90, () => raider.objectData.currentHitPoint < hp, seen);
            // Integer division: an attack of 10 takes 3 hit points, not 3.33.
            Assert.Equal(hp - flagMan.unitObjData.attack / 3, raider.objectData.currentHitPoint);
            Assert.Equal(FSM_STATE.FSM_STATE_ID_ATTACK, seen.States.Last());

            // The enemy flag man riding the held tower empties it.
            Frames(900, () => tower.currentCamp == TObject.CampType.None, seen);
            Assert.Null(tower.rider);
            Assert.Equal(FSM_STATE.FSM_STATE_ID_CHANGE, seen.States.Last());
        }

        [Fact]
        public void MissilePortAppearsWithTheRiderAttacksAndHidesWhenTheTowerIsEmptied()
        {
            TowerObject tower = objects.towerObjects[0];
            MissilePort port = tower.GetComponentInChildren<MissilePort>(true);
            Assert.False(port.isActive);
            Watch seen = new Watch(port);
            // These starting x values (19 and 24) differ from the capture test's.
            objects.RespawnUnit(objects.playerBaseCamp, 48, 1, 19f);
            objects.RespawnUnit(objects.enemyBaseCamp, 48, 1, 24f);
            // The port starts inactive, so the condition also requires a second state; without it
            // the wait would end on the first frame, before the port appears.
            Frames(900, () => seen.States.Count > 1 && !port.isActive, seen);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_HIDE, FSM_STATE.FSM_STATE_ID_APPEAR, FSM_STATE.FSM_STATE_ID_ATTACK, FSM_STATE.FSM_STATE_ID_IDLE, FSM_STATE.FSM_STATE_ID_HIDE }, seen.States);
            Assert.False(port.isActive);
            Assert.Null(tower.rider);
        }

        [Fact]
        public void EnemyCampIsHitAndItsDeathWinsTheStage()
        {
            BaseCampObject camp = objects.enemyBaseCamp;
            Watch seen = new Watch(camp);
            // Placed half a unit left of the camp's left edge, so the rookie can strike the camp
            // without walking.
            UnitObject rookie = objects.RespawnUnit(objects.playerBaseCamp, 23, 30, camp.leftXPos - 0.5f);
            int hp = camp.objectData.currentHitPoint;
            Frames(150, () => camp.objectData.currentHitPoint < hp, seen);
            // The camp takes the rookie's full attack, unlike the third that the tower deals.
            Assert.Equal(hp - rookie.unitObjData.attack, camp.objectData.currentHitPoint);
            Frames(60, null, seen);
            Assert.Equal(new[] { FSM_STATE.FSM_STATE_ID_IDLE, FSM_STATE.FSM_STATE_ID_HIT, FSM_STATE.FSM_STATE_ID_IDLE }, seen.States.Take(3));
            Assert.False(stage.isEnd);

            // Up to 3000 frames (100 s) for the rookie to wear the camp down.
            Frames(3000, () => stage.isEnd, seen);
            Assert.True(camp.objectData.currentHitPoint <= 0);
            Assert.Equal(FSM_STATE.FSM_STATE_ID_DIE, seen.States.Last());
            Assert.True(stage.isWin);
            Assert.False(camp.isActive);
            // Three seconds on, the stage resets: the units go back to their pools.
            Frames(120);
            Assert.Empty(objects.activePlayerUnitList);
            Assert.False(rookie.isActive);
        }

        [Fact]
        public void EffectBulletLandsOnItsTargetWithItsWeaponsDamage()
        {
            // Only the bullet's own hit animation strikes.
            SkeletonData.AnimationEvents.Remove("attack");
            // The "hit" animation's event lands 0.2 s in, so the damage comes only after the
            // bullet has reached its target.
            SkeletonData.AnimationEvents["hit"] = Strike(0.2f);
            BaseCampObject camp = objects.enemyBaseCamp;
            UnitObject rookie = objects.RespawnUnit(objects.playerBaseCamp, 23, 1, camp.leftXPos - 0.5f);
            WeaponObject weapon = rookie.weapons[0];
            BulletObject bullet = weapon.bulletObjects.Single();
            int hp = camp.objectData.currentHitPoint;
            Frames(300, () => bullet.CurrentState == BulletObject.BulletState.Hit);
            // When the bullet enters Hit it stands on the camp's x (to three decimals), while the
            // camp has not yet lost any hit points.
            Assert.Equal(camp.cachedTransform.position.x, bullet.cachedTransform.position.x, 3);
            Assert.Equal(hp, camp.objectData.currentHitPoint);
            Frames(30, () => camp.objectData.currentHitPoint < hp);
            Assert.Equal(rookie.unitObjData.attack, weapon.attack);
            Assert.Equal(hp - weapon.attack, camp.objectData.currentHitPoint);
            // Waits for the bullet to return to Idle; the camp's hit points are checked again to
            // show that the single bullet dealt its damage only once.
            Frames(60, () => bullet.CurrentState == BulletObject.BulletState.Idle);
            Assert.Equal(BulletObject.BulletState.Idle, bullet.CurrentState);
            Assert.Equal(hp - weapon.attack, camp.objectData.currentHitPoint);
        }
    }
}
