/*
 * Runs the battlefield's objects as a scene singleton. Init (stage or PVP) clears the pools,
 * builds both base camps and evenly spaced towers, and fills the unit and item pools over several
 * frames. A unit moves between m_unitPool and the active player or enemy list: GetDeactiveUnit
 * picks a pooled unit, ActiveUnit moves it into the list for its camp, and DeactiveUnit or
 * ResetObjectManager hides it and returns it to the pool. Targeting and area queries read the
 * active lists, the cached front units and the base camps, with the player side facing larger x.
 * Skill effects draw their objects from m_itemPool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ObjectManager : MonoBehaviour { 
	//싱글턴 인스턴스 선언
	private static ObjectManager s_instance = null;
	//UnitObject를 관리하기 위한 Dictionary 선언 (Key는 UnitObject와 일치)
	private Dictionary<int, UnitObject> m_cachedUnit = new Dictionary<int, UnitObject>();
	//unit pool 캐싱
	private Dictionary<int, List<UnitObject>> m_unitPool = new Dictionary<int, List<UnitObject>>();
	//item pool 캐싱
	private Dictionary<int, List<ItemObject>> m_itemPool = new Dictionary<int, List<ItemObject>>();

	//깃발병 리스트
	private List<UnitObject> m_activeFlagUnitList = new List<UnitObject>();
	/// <summary>
	/// Active units whose UnitData type is Special. ActiveUnit adds to it, DeactiveUnit removes
	/// from it, and ReTargetFlagMan walks it. The getter returns the live list, so changes made by
	/// callers change the manager's state.
	/// </summary>
	public List<UnitObject> activeFlagUnitList { get { return m_activeFlagUnitList; } }

	//플레이어 생성 유닛들의 유닛 리스트
	private List<UnitObject> m_activePlayerUnitList = new List<UnitObject>();
	/// <summary>
	/// Every activated unit whose camp is not Enemy. ActiveUnit adds to it, and DeactiveUnit and
	/// ResetObjectManager take units out.
	/// </summary>
	public List<UnitObject> activePlayerUnitList { get { return m_activePlayerUnitList; } }
	//적 생성 유닛들의 유닛 리스트
	private List<UnitObject> m_activeEnemyUnitList = new List<UnitObject>();
	/// <summary>
	/// Every activated unit in the Enemy camp, kept in step with m_activePlayerUnitList by the same
	/// methods.
	/// </summary>
	public List<UnitObject> activeEnemyUnitList { get { return m_activeEnemyUnitList; } }

	//플레이어 라인에 가장 앞선 유닛
	private UnitObject m_firstPlayerUnit = null;
	/// <summary>
	/// Live player unit with the greatest rightXPos, as found by UpdateFirstUnit. It is cleared
	/// when that unit is deactivated, and GetTargetUnit refreshes it once it has died.
	/// </summary>
	public UnitObject firstPlayerUnit { get { return m_firstPlayerUnit; } }

	//플레이어 기지
	private BaseCampObject m_playerBaseCamp = null;
	public BaseCampObject playerBaseCamp{ get { return m_playerBaseCamp; } }

	//hero unit
	private UnitObject m_npcUnit = null;
	/// <summary>
	/// Public setter. DeactiveUnit clears it when this unit goes back to the pool, and CheckNpcLive
	/// reads it.
	/// </summary>
	public UnitObject npcUnit { get { return m_npcUnit; } set { m_npcUnit = value; } }

	//적 라인에 앞선 유닛
	private UnitObject m_firstEnemyUnit = null;
	/// <summary>
	/// Live enemy unit with the smallest leftXPos, found by UpdateFirstUnit and cleared the same
	/// way as firstPlayerUnit.
	/// </summary>
	public UnitObject firstEnemyUnit { get { return m_firstEnemyUnit; } }

	//적 기지
	private BaseCampObject m_enemyBaseCamp = null;
	public BaseCampObject enemyBaseCamp{ get { return m_enemyBaseCamp; } }

	//건설타워
	private TowerObject[] m_towerObjects = null;
	/// <summary>
	/// Filled by Init in ascending x order. GetTargetIncludingTower depends on array index order
	/// matching left-to-right position.
	/// </summary>
	public TowerObject[] towerObjects { get { return m_towerObjects; } }

	/// <summary>
	/// Child transform made once in Awake, with an identity local transform, so objects parented
	/// under it take the manager's space.
	/// </summary>
	public Transform weapons { get; private set; }
	public Transform shadow { get; private set; }

	public static ObjectManager Instance { get { return s_instance; } }
	/// <summary>
	/// Each Awake overwrites the singleton, so when more than one ObjectManager exists, the last
	/// one to wake wins.
	/// </summary>
	void Awake() {
		s_instance = this;

		if (null == weapons) {
			weapons = new GameObject("0_Weapons").transform; 
			weapons.transform.parent = transform;
			weapons.transform.localPosition = Vector3.zero;
			weapons.transform.localRotation = Quaternion.identity;
			weapons.transform.localScale = Vector3.one;
		} 

		if (null == shadow) {
			shadow = new GameObject("1_Shadow").transform; 
			shadow.transform.parent = transform;
			shadow.transform.localPosition = Vector3.zero;
			shadow.transform.localRotation = Quaternion.identity;
			shadow.transform.localScale = Vector3.one;
		} 
	}

	void OnDestroy() {
		s_instance = null;	
	}

	/// <summary>
	/// Builds a stage battle and must run as a coroutine. Each yield return 0 waits one frame,
	/// which spreads unit creation over several frames. The steps depend on each other: bases and
	/// towers must exist before SetStartBuilding and SetActiveBuilding, and respawn counts are
	/// reset only after all pre-pooling.
	/// </summary>
	public IEnumerator Init(StageData stageData) {
		// Starts from empty pools and active lists so that units from an earlier battle are not
		// reused.
		Claer();

		for (int a = 0; a < User.myInfo.equipSlot.itemSlots.Length; a++) {
			if (null != User.myInfo.equipSlot.itemSlots[a]) {
				// Equipped skill items go through _CreateActiveObjects, which sets how many copies
				// of each skill type to pool.
				_CreateActiveObjects(User.myInfo.equipSlot.itemSlots[a]);
			}
		}

		RespawnInfo[] playerUnitRespawnInfos = User.GetRespawnInfos();
		m_playerBaseCamp = BaseCampObject.CreateBaseCampObject(User.GetBaseCampObjectData(), playerUnitRespawnInfos, TObject.CampType.Player);
		// The player base sits 2.5 units inside the stage's start x. The enemy base below sits 2.5
		// units inside the end x.
		m_playerBaseCamp.SetPosition(new Vector3(stageData.startXPos + 2.5f, 2.5f, 139));

		BaseCampObjectData enemyBaseCampData = new BaseCampObjectData();
		enemyBaseCampData.SetBaseData(stageData.commandCenterHP, 10, 10, 1f, 1f, 5000, 10f, 10, 10f);
		m_enemyBaseCamp = BaseCampObject.CreateBaseCampObject(enemyBaseCampData, null, TObject.CampType.Enemy);
		m_enemyBaseCamp.SetPosition(new Vector3(stageData.endXPos - 2.5f, 2.5f, 139));

		// Only the enemy base gets the stage-driven AutoRespawnControler. The player base instead
		// receives the user's respawn infos.
		AutoRespawnControler ai = m_enemyBaseCamp.gameObject.AddComponent<AutoRespawnControler>();
		ai.SetStageData(stageData);

		//건설타워 생성
		m_towerObjects = new TowerObject[stageData.towerCnt];
		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a] = TowerObject.CreateTowerObject();
			// Towers split the span into towerCnt + 1 equal gaps. For example, start 0, end 100
			// and 3 towers give a gap of 25, so towers stand at x 25, 50 and 75.
			m_towerObjects[a].Respawn(new Vector3(stageData.startXPos +
				((stageData.endXPos - stageData.startXPos) / (m_towerObjects.Length + 1)) * (a + 1),
				3f, 140f));
		}

		// Buildings are shown but not started. StartBaseCamp later calls SetStartBuilding(true) to
		// begin the battle.
		SetStartBuilding(false);
		SetActiveBuilding(true);

		//기지 캐릭터 생성
		for(int a = 0; a < playerUnitRespawnInfos.Length; a++) {
			if(null != playerUnitRespawnInfos[a]) {
				// Pre-pools up to 20 copies of each base unit. Copies already in the pool count
				// toward the 20.
				_CreateUnitObject(playerUnitRespawnInfos[a].unitItem.unitID, playerUnitRespawnInfos[a].unitItem, 20);
			}
		}

		yield return 0;

		// Sets defaults first so that only Capture and Endure stages override them.
		playerBaseCamp.SetFlagManNpcInfo(-1, 1, 0);
		playerBaseCamp.SetEndureInfo(false, 0);
		//캡쳐 미션일 경우
		if (stageData.vConditionType == StageData.VConditionType.Capture) {
			// vConditionValue packs three fields in decimal digits. For example, 1230510 gives
			// unit id 1230510/10000 = 123, level (1230510/100) % 100 = 12305 % 100 = 5, and spawn
			// time 1230510 % 100 = 10.
			int flagManUnitId = Mathf.FloorToInt(stageData.vConditionValue / 10000f);
			int floaManLv = Mathf.FloorToInt(stageData.vConditionValue / 100f) % 100;
			int floaManSpawnTime = Mathf.FloorToInt(stageData.vConditionValue) % 100;
			UnitData flagManData = UnitTable.GetUnitData(flagManUnitId);
			// An unknown flag man id leaves the defaults (id -1) in place, and no units are pooled
			// for it.
			if(null != flagManData) {
				Unit unitItem = new Unit (-1, flagManUnitId, floaManLv, 0, 0);
				_CreateUnitObject (flagManUnitId, unitItem, 3);
				playerBaseCamp.SetFlagManNpcInfo(flagManUnitId, floaManLv, floaManSpawnTime);
			}		
		} else if (stageData.vConditionType == StageData.VConditionType.Endure) {//견디기일 경우
			playerBaseCamp.SetEndureInfo (true, stageData.vConditionValue);
		}

		//NPC 생성!
		if(0 < stageData.appearNpcUnit && !User.myInfo.stage.gmSuccessStageIds.Contains(stageData.stageID) && Util.Rand(0,99) < stageData.appearNpcUnitRatio) {
			// The NPC appears only if the stage names one, the stage id is not in
			// gmSuccessStageIds, and a Util.Rand(0,99) roll is below appearNpcUnitRatio. Otherwise
			// SetNpcInfo receives -1 ids.
			int npcUnitId = stageData.appearNpcUnit;
			int npcUnitLv = stageData.appearNpcUnitLv;
			int npcUnitTime = stageData.appearNpcUnitTime;

			UnitData npcUnitData = UnitTable.GetUnitData(npcUnitId);
			if(null != npcUnitData) {
				Unit unitItem = new Unit (-1, npcUnitId, npcUnitLv, 0, 0);
				UnitObject npcUnit = _CreateUnitObject (npcUnitId, unitItem);
				// Only one copy is pre-pooled here. The base camp receives the id, level, HP and
				// time through SetNpcInfo.
				playerBaseCamp.SetNpcInfo (npcUnitId, npcUnitLv, stageData.appearNpcUnitHP, npcUnitTime);
			}
		} else {
			playerBaseCamp.SetNpcInfo (-1, -1, 0, 0);
		}

		// Helper setup has two parts: a pooled summon particle, and pre-pooled helper units for
		// the two helperSlot kinds.
		if (null != User.myInfo.equipSlot.helperSlot) {
			// 보조용 캐릭터 소환 파티클 생성
			GameObject chaSummonPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/friend_summon");
			if(null != chaSummonPrefab) {
				GameObject summonParticleObject = Instantiate(chaSummonPrefab) as GameObject;
				summonParticleObject.transform.parent = transform;
				summonParticleObject.transform.localPosition = Vector3.zero;
				summonParticleObject.transform.localScale = Vector3.one;

				m_chaSummon = summonParticleObject.GetComponent<ParticleSystem>();
				// The particle is parked at y 9999 until AppearFriend moves it to the front line
				// and plays it.
				m_chaSummon.transform.position = new Vector3(0f, 9999f, 0f);

				if(null != m_chaSummon) {
					m_chaSummon.Clear();
					m_chaSummon.Stop();
					m_chaSummon.IsAlive();
				}
			}

			// Both helper branches stop after three units, matching the cap AppearFriend applies
			// at summon time.
			int helperCreateCount = 0;
			if (User.myInfo.equipSlot.helperSlot is ProductData) {
				ProductData npc = (ProductData)User.myInfo.equipSlot.helperSlot;
				int[] unitIdArray = null;
				// npc.data is read as unit ids separated by '/'. int.Parse throws on any entry
				// that is not an integer.
				string[] stringList = npc.data.Split ('/');
				if (stringList != null) {
					unitIdArray = new int[stringList.Length];
					for (int b = 0; b < unitIdArray.Length; b++) {
						unitIdArray [b] = int.Parse (stringList [b]);
					}
				}

				if (unitIdArray != null) {
					for (int b = 0;  b < unitIdArray.Length && helperCreateCount < 3; b++) {
						// Product helpers use the player's own level. Friend helpers below keep
						// the level stored in each friend unit slot.
						_CreateUnitObject (unitIdArray [b], new Unit (-1, unitIdArray [b], User.myInfo.level, 0, 0));
						helperCreateCount++;
					}
				}
			} else if (User.myInfo.equipSlot.helperSlot is User.FriendInfo) {
				User.FriendInfo friend = (User.FriendInfo)User.myInfo.equipSlot.helperSlot;
				for (int a = 0; a < friend.equipSlot.unitSlots.Length && helperCreateCount < 3; a++) {
					if (null != friend.equipSlot.unitSlots [a]) {
						_CreateUnitObject (friend.equipSlot.unitSlots [a].unitID, friend.equipSlot.unitSlots [a]);
						helperCreateCount++;
					}
				}
			}
		}

		//소환 캐릭터 등장
		if (null != User.myInfo.equipSlot.summonSlot) {
			// Pre-pools one copy of the summon unit at the player's level. SummonUnit later
			// respawns it from this pool.
			_CreateUnitObject (User.myInfo.equipSlot.summonSlot.unitID, new Unit (-1, User.myInfo.equipSlot.summonSlot.unitID, User.myInfo.level, 0, 0));
		}

		yield return 0;

		//출현 유닛들 로딩
		for(int a = 0; a < stageData.se_appearUnit.Length; a++) {
			UnitData unitData = UnitTable.GetUnitData(stageData.se_appearUnit[a].Get());
			if(null != unitData) {
				Unit unitItem = new Unit(-1, unitData.unitID, stageData.GetAppearUnitLv(a), 0, 0);
				// GetAppearUnitRatio(a) is used as the target pool size for that appearing unit.
				_CreateUnitObject(unitItem.unitID, unitItem, stageData.GetAppearUnitRatio(a));
			}
		}

		yield return 0;

		//중간보스 로딩
		if(null != stageData.se_semiBoss) {
			for (int a = 0; a < stageData.se_semiBoss.Length; a++) {
				UnitData unitData = UnitTable.GetUnitData(stageData.GetSemiBoss(a));
				if(null != unitData) {
					Unit unitItem = new Unit(-1, unitData.unitID, stageData.GetSemiBossLv(a), 0, 0);
					_CreateUnitObject(unitItem.unitID, unitItem);
				} 

				// This yield sits inside the loop, so each semi-boss gets its own frame. Bosses
				// below are all created within one frame.
				yield return 0;
			}
		}

		//보스 로딩
		if(null != stageData.se_boss) {
			for(int a = 0; a < stageData.se_boss.Length; a++) {
				UnitData unitData = UnitTable.GetUnitData(stageData.GetBoss(a));
				if(null != unitData) {
					Unit unitItem = new Unit(-1, unitData.unitID, stageData.GetBossLv(a), 0, 0);
					_CreateUnitObject(unitItem.unitID, unitItem);
				}
			}
		}

		yield return 0;

		// Runs after every pre-pooling step.
		UnitObject.ResetRespawnCount();
	}

	/// <summary>
	/// PVP version of Init. Both bases use the PVP command-center HP, each gets its own
	/// PVPRespawnController fed by its side's slots, and the slot entities are pooled per side.
	/// </summary>
	public IEnumerator Init(PVPInfo pvpInfo) {
		Claer ();

		BaseCampObjectData playerBaseCampData = new BaseCampObjectData();
		playerBaseCampData.SetBaseData(pvpInfo.commandCenterHP, 10, 10, 1f, 1f, 5000, 10f, 10, 10f);
		m_playerBaseCamp = BaseCampObject.CreateBaseCampObject(playerBaseCampData, null, TObject.CampType.Player);
		m_playerBaseCamp.SetPosition(new Vector3(pvpInfo.startXPos + 2.5f, 2.5f, 139));

		PVPRespawnController playerAI = m_playerBaseCamp.gameObject.AddComponent<PVPRespawnController>();
		playerAI.SetAppearEntityInfo (pvpInfo.playerSlotInfos);

		BaseCampObjectData enemyBaseCampData = new BaseCampObjectData();
		enemyBaseCampData.SetBaseData(pvpInfo.commandCenterHP, 10, 10, 1f, 1f, 5000, 10f, 10, 10f);
		m_enemyBaseCamp = BaseCampObject.CreateBaseCampObject(enemyBaseCampData, null, TObject.CampType.Enemy);
		m_enemyBaseCamp.SetPosition(new Vector3(pvpInfo.endXPos - 2.5f, 2.5f, 139));

		PVPRespawnController enemyAI = m_enemyBaseCamp.gameObject.AddComponent<PVPRespawnController>();
		enemyAI.SetAppearEntityInfo (pvpInfo.enemySlotInfos);

		//건설타워 생성
		m_towerObjects = new TowerObject[pvpInfo.towerCount];
		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a] = TowerObject.CreateTowerObject();
			m_towerObjects[a].Respawn(new Vector3(pvpInfo.startXPos +
				((pvpInfo.endXPos - pvpInfo.startXPos) / (m_towerObjects.Length + 1)) * (a + 1),
				3f, 140f));
		}

		SetStartBuilding (false);
		SetActiveBuilding (true);

		// A slot can hold a Unit, which is pre-pooled as a unit, or an Item, which gets the
		// single-copy-rule pooling of _CreateActiveObject. Null slots are skipped.
		for (int a = 0; a < pvpInfo.playerSlotInfos.Length; a++) {
			if (null != pvpInfo.playerSlotInfos[a]) {
				if (pvpInfo.playerSlotInfos[a].equipEntity is Unit) {
					Unit tempUnitItem = (Unit)pvpInfo.playerSlotInfos[a].equipEntity;
					_CreateUnitObject (tempUnitItem.unitID, tempUnitItem);
				} else if (pvpInfo.playerSlotInfos[a].equipEntity is Item) {
					_CreateActiveObject ((Item)pvpInfo.playerSlotInfos[a].equipEntity);
				}
			}
		}

		yield return 0;

		// Enemy slots are pooled one frame after the player slots.
		for (int a = 0; a < pvpInfo.enemySlotInfos.Length; a++) {
			if (null != pvpInfo.enemySlotInfos[a]) {
				if (pvpInfo.enemySlotInfos[a].equipEntity is Unit) {
					Unit tempUnitItem = (Unit)pvpInfo.enemySlotInfos[a].equipEntity;
					_CreateUnitObject (tempUnitItem.unitID, tempUnitItem);
				} else if (pvpInfo.enemySlotInfos[a].equipEntity is Item) {
					_CreateActiveObject ((Item)pvpInfo.enemySlotInfos[a].equipEntity);
				}
			}
		}

		// PVP has no flag man or endure mode, so both stay at their defaults.
		playerBaseCamp.SetFlagManNpcInfo(-1, 1, 0);
		playerBaseCamp.SetEndureInfo(false, 0);

		yield return 0;

		UnitObject.ResetRespawnCount();
	}

	//스테이지 시작
	public void StartBaseCamp() {
		// Resets both bases before starting all buildings. This needs the objects Init created.
		m_enemyBaseCamp.ResetData();
		m_playerBaseCamp.ResetData();

		SetStartBuilding(true);
	}

	/// <summary>
	/// Toggles both bases and every tower. m_towerObjects must already be set by Init, or the loop
	/// throws.
	/// </summary>
	public void SetActiveBuilding(bool isActive) {
		m_enemyBaseCamp.SetActive(isActive);
		m_playerBaseCamp.SetActive(isActive);

		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a].SetActive(isActive);
		}
	}

	//생성한 적 건물들(타워와 기지) Start 설정
	public void SetStartBuilding(bool isActive) {
		m_enemyBaseCamp.SetStart (isActive);
		m_playerBaseCamp.SetStart (isActive);

		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a].SetStart(isActive);
		}
	}

	//게임 일시정지 & 해제
	public void SetPause(bool isPause) {
		// Pauses or resumes every active unit, every tower and both bases. Pooled, inactive units
		// are not touched.
		for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
			m_activeEnemyUnitList [a].SetPause (isPause);
		}

		for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
			m_activePlayerUnitList [a].SetPause (isPause);
		}

		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a].SetPause(isPause);
		}

		m_enemyBaseCamp.SetPause(isPause);
		m_playerBaseCamp.SetPause(isPause);
	}

	//! 풀링을 위한 Object Manager 초기화 함수
	public void ResetObjectManager() {
		//Active Unit 초기화
		for(int a = 0; a < m_activeEnemyUnitList.Count; a++) {
			// Each active unit is returned to the pool (which hides it) and then has its data
			// reset. The lists are cleared only after both loops, so that indexes stay valid while
			// iterating.
			_AddUnitPool(m_activeEnemyUnitList[a].objectTypeId, m_activeEnemyUnitList[a]);
			m_activeEnemyUnitList[a].ResetData();
		}
		
		for(int a = 0; a < m_activePlayerUnitList.Count; a++) {
			_AddUnitPool(m_activePlayerUnitList[a].objectTypeId, m_activePlayerUnitList[a]);
			m_activePlayerUnitList[a].ResetData();
		}
		m_activeEnemyUnitList.Clear();
		m_activePlayerUnitList.Clear();
		m_activeFlagUnitList.Clear();

		//퍼스트 유닛 초기화
		m_firstPlayerUnit = null;
		m_firstEnemyUnit = null;

		SetStartBuilding(false);	

		UnitObject.ResetRespawnCount();

		//타워 초기화
		for(int a = 0; a < m_towerObjects.Length; a++) {
			m_towerObjects[a].ResetData();
			// Every tower and both bases are reset and then sent an IDLE FSM input, so that they
			// restart from their idle state.
			CFSM.SendFSMMessage(m_towerObjects[a], FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		}
			
		//건물 초기화
		m_playerBaseCamp.ResetData();
		m_enemyBaseCamp.ResetData();

		CFSM.SendFSMMessage(m_playerBaseCamp, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
		CFSM.SendFSMMessage(m_enemyBaseCamp, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}

	//! 유닛 생성을 위한 함수
	/*!
		\param objectID 유닛 프리팹 키
		\param unitItem 유닛 데이터 구조체
		\param createCnt 생성 개수
	*/
	private UnitObject _CreateUnitObject(int objectID, Unit unitItem, int createCnt = 1) {
		// createCnt is a target pool size, not a count to add. With 20 requested and 5 already
		// pooled, 15 are created. With 5 requested and 8 pooled, none are created.
		UnitObject tempUnitObject = null;
		//유닛 풀을 정리

		if(m_unitPool.ContainsKey(objectID)) {
			createCnt -= m_unitPool[objectID].Count;
		}
		
		for(int a = 0; a < createCnt; a++) {
			tempUnitObject = UnitObject.CreateUnitObject(objectID, unitItem, false);
			if(null != tempUnitObject) {
				// New units are parented to the manager and hidden in the pool until ActiveUnit
				// takes them out.
				tempUnitObject.transform.parent = transform;
				_AddUnitPool(objectID, tempUnitObject);
			}
		}

		// Returns the unit from the last loop pass. The result is null when no pass ran or the
		// last creation failed.
		return tempUnitObject;
	}

	public void CheckCaptureWin() {
		// Only Capture stages can be won by towers.
		if (Stage.selectStageData.vConditionType != StageData.VConditionType.Capture) {
			return;
		}

		int captureCount = 0;
		for (int a = 0; a < m_towerObjects.Length; a++) {
			if (TObject.CampType.Player == m_towerObjects [a].currentCamp) {
				captureCount += 1;
			}
		}

		// Counts towers held by the player camp, shows the count in the UI, and wins the stage
		// once it reaches the UI's maxTowerCount.
		IngameUIManager.Instance.towerMissionUI.SetTowerCaptureCount (captureCount);
		if (captureCount >= IngameUIManager.Instance.towerMissionUI.maxTowerCount) {
			StageManager.Instance.Win ();
		}
	}

	public bool isNpcLive { get { return m_isNpcLive; } }
	private bool m_isNpcLive = false;
	public void CheckNpcLive() {
		// Caches whether the NPC unit exists and is alive, so isNpcLive can be read without a
		// fresh check.
		m_isNpcLive = null != Instance.npcUnit && Instance.npcUnit.isLive;
	}

	//! 스킬 생성을 위한 함수
	private ItemObject _CreateActiveObject(Item activeItem) {
		ItemObject tempActiveObject = null;
		ItemObject.ItemType pItemType = (ItemObject.ItemType)activeItem.itemId;

		// Pools one copy of each item, except FireBall, which gets 5.
		int createCnt = 1;
		switch (pItemType) {
		case ItemObject.ItemType.FireBall:
			createCnt = 5;
			break;
		}

		for (int i = 0; i < createCnt; i++) {
			if (!m_itemPool.ContainsKey (activeItem.itemId)) {
				tempActiveObject = ItemObject.CreateItemObject (activeItem);
				if (null != tempActiveObject) {
					tempActiveObject.transform.parent = transform;
				}
			} else {
				tempActiveObject = ItemObject.CreateItemObject (activeItem);
				if (null != tempActiveObject) {
					tempActiveObject.transform.parent = transform;
				}
			}

			if (null != tempActiveObject) {
				// The pool key is the item type cast back to int, so it equals activeItem.itemId.
				_AddItemPool ((int)pItemType, tempActiveObject);
			}
		}

		// Returns the object from the last pass, or null if the last creation failed.
		return tempActiveObject;
	}
	//! 스킬 생성을 위한 함수
	private ItemObject _CreateActiveObjects(Item activeItem) {
		ItemObject tempActiveObject = null;
		ItemObject.ItemType pItemType = (ItemObject.ItemType)activeItem.itemId;

		// Unlike _CreateActiveObject, the count starts at 0. Only FireBall (5), Nuclear (1) and
		// WindStorm (2) get pooled; any other item type creates nothing and returns null.
		int createCnt = 0;
		switch (pItemType) {
			case ItemObject.ItemType.FireBall: createCnt = 5; break;
			case ItemObject.ItemType.Nuclear: createCnt = 1; break;
			case ItemObject.ItemType.WindStorm: createCnt = 2; break;
		}

		for (int i = 0; i < createCnt; i++) {
			if (!m_itemPool.ContainsKey (activeItem.itemId)) {
				tempActiveObject = ItemObject.CreateItemObject (activeItem);
				if (null != tempActiveObject) {
					tempActiveObject.transform.parent = transform;
				}
			} else {
				tempActiveObject = ItemObject.CreateItemObject (activeItem);
				if (null != tempActiveObject) {
					tempActiveObject.transform.parent = transform;
				}
			}

			if (null != tempActiveObject) {
				_AddItemPool ((int)pItemType, tempActiveObject);
			}
		}

		return tempActiveObject;
	}

	//! 풀링을 위한 딕셔너리 초기화
	public void Claer() {
		// Empties both pools and both active lists. It leaves m_activeFlagUnitList, the front-unit
		// fields, npcUnit and the buildings as they are.
		m_itemPool.Clear ();
		m_unitPool.Clear();
		m_activeEnemyUnitList.Clear();
		m_activePlayerUnitList.Clear();
	}

	//! 초기화된 데이터를 풀링하기 위한 함수
	/*!
		\param objectId 게임오브젝트 ID
		\param unitObject 유닛 게임오브젝트
	*/
	private void _AddUnitPool(int objectId, UnitObject unitObject) {
		if(null != unitObject) {
			// Hides the object even if it is already pooled. The Contains check keeps each unit in
			// its list at most once.
			unitObject.HideObject();
			if(!m_unitPool.ContainsKey(objectId)) {
				m_unitPool.Add(objectId, new List<UnitObject>());
			}
			if(!(m_unitPool[objectId].Contains(unitObject))) {
				m_unitPool[objectId].Add(unitObject);
			}
		}
	}

	private void _AddItemPool(int itemID, ItemObject itemObject) {
		if(null != itemObject) {
			// Items are hidden on entry, in the same way as units, and duplicates are skipped.
			itemObject.HideItem();
			if(!m_itemPool.ContainsKey(itemID)) {
				m_itemPool.Add(itemID, new List<ItemObject>());
			}
			if(!(m_itemPool[itemID].Contains(itemObject))) {
				m_itemPool[itemID].Add(itemObject);
			}
		}
	}

	//현재 BaseCamp에서 varUnitData 객체를 소환하는 함수
	public UnitObject RespawnUnit(TObject baseCamp, Unit unitItem) {
		// Uses the Unit's own id as the pool key. Camp must be set before ActiveUnit, because
		// ActiveUnit picks the player or enemy list from currentCamp. After activation the level
		// is applied, then the unit respawns at the base.
		UnitObject tempUnit = GetDeactiveUnit(unitItem);
		tempUnit.SetCampType(baseCamp.currentCamp);
		ActiveUnit(tempUnit);
		tempUnit.ChangeStatusLv (unitItem.level);
		tempUnit.Respawn (baseCamp);
		return tempUnit;
	}

	public UnitObject RespawnUnit(TObject baseCamp, int unitId, int unitLv, float unitXPos, bool isCreate = true) {
		// Places the unit at unitXPos instead of the base's default spot. Returns null, changing
		// nothing, when the pool is empty and isCreate is false.
		UnitObject tempUnit = GetDeactiveUnit(unitId, unitId, unitLv, isCreate);
		if (null != tempUnit) {
			tempUnit.SetCampType (baseCamp.currentCamp);
			ActiveUnit (tempUnit);
			tempUnit.ChangeStatusLv (unitLv);
			tempUnit.Respawn (baseCamp, unitXPos);
		}
		return tempUnit;
	}

	public UnitObject RespawnUnit(TObject baseCamp, int unitId, int unitLv, bool isCreate = true) {
		// Same flow as the positional overload, but the unit spawns at the base's default spot.
		UnitObject tempUnit = GetDeactiveUnit(unitId, unitId, unitLv, isCreate);
		if (null != tempUnit) {
			tempUnit.SetCampType (baseCamp.currentCamp);
			ActiveUnit (tempUnit);
			tempUnit.ChangeStatusLv (unitLv);
			tempUnit.Respawn (baseCamp);
		}
		return tempUnit;
	}

	//소환수 전용
	public UnitObject RespawnUnit(TObject baseCamp, int unitId, int unitLv, int unitHp, bool isCreate = true) {
		UnitObject tempUnit = GetDeactiveUnit(unitId, unitId, unitLv, isCreate);
		if (null != tempUnit) {
			tempUnit.SetCampType (baseCamp.currentCamp);
			ActiveUnit (tempUnit);
			tempUnit.ChangeStatusLv (unitLv);
			tempUnit.Respawn (baseCamp);
			// HP is set after Respawn, so a positive unitHp is the value the unit starts with.
			// Zero or less keeps the HP that Respawn gave it.
			if (unitHp > 0) {
				tempUnit.unitObjData.SetCurrentHitPoint (unitHp);
			}
		}
		return tempUnit;
	}
	
	//풀에서 사용 가능한 UnitObject 객체를 반환하는 함수
	public UnitObject GetDeactiveUnit(int objectId, int unitId, int unitLv, bool isCreate = true) {
		// Returns the first pooled unit without removing it from the pool. Calling it twice
		// without ActiveUnit in between returns the same unit. An empty pool creates one unit only
		// when isCreate is true; otherwise it returns null.
		if(!m_unitPool.ContainsKey(objectId)) {
			m_unitPool.Add(objectId, new List<UnitObject>());
		}
		List<UnitObject> unitList = m_unitPool[objectId];
		if(unitList.Count > 0) {
			return unitList[0];
		} else if(isCreate) {
			// The new unit is pooled with a target count of 1, so it is the one returned, and
			// ActiveUnit later takes it out.
			return _CreateUnitObject(objectId, new Unit(-1, unitId, unitLv, 0, 0));
		} 
		
		return null;
	}
	
	public UnitObject GetDeactiveUnit(Unit unitItem) {
		// Always creates when the pool is empty. It returns null only when
		// UnitObject.CreateUnitObject fails.
		if(!m_unitPool.ContainsKey(unitItem.unitID)) {
			m_unitPool.Add(unitItem.unitID, new List<UnitObject>());
		}
		List<UnitObject> unitList = m_unitPool[unitItem.unitID];
		if(unitList.Count > 0) {
			return unitList[0];
		} else {
			return _CreateUnitObject(unitItem.unitID, unitItem);
		} 
	}

	//UnitObject를 활성 상태로 변경
	public void ActiveUnit(UnitObject unit) {
		// Only the Enemy camp goes to the enemy list; every other camp goes to the player list.
		if(TObject.CampType.Enemy == unit.currentCamp) {
			m_activeEnemyUnitList.Add(unit);
		} else {
			m_activePlayerUnitList.Add(unit);
		}

		if (unit.unitItem.unitData.unitType == UnitData.UnitType.Special) {
			m_activeFlagUnitList.Add (unit);
		}

		// Indexes m_unitPool by objectTypeId, so that key must already exist. GetDeactiveUnit and
		// _CreateUnitObject add it under the id they were given.
		m_unitPool[unit.objectTypeId].Remove(unit);
		unit.SetActive(true);
	}

    public void DeactiveUnit(UnitObject unit) {
		// Removes the unit from every list and cached field that may still hold it, then pools and
		// hides it. Calling it on a unit that is already inactive leaves it pooled once.
		int unitType = unit.unitItem.unitID;

		//소환수 비활성
		if (this.npcUnit == unit) {
			this.npcUnit = null;
		}

		if(m_activeEnemyUnitList.Contains(unit)) {
			m_activeEnemyUnitList.Remove(unit);
		} else if(m_activePlayerUnitList.Contains(unit)) {
			m_activePlayerUnitList.Remove(unit);
		}
		if (m_activeFlagUnitList.Contains (unit)) {
			m_activeFlagUnitList.Remove (unit);
		}

		if(unit == m_firstPlayerUnit) {
			m_firstPlayerUnit = null;
		}
		if(unit == m_firstEnemyUnit) {
			m_firstEnemyUnit = null;
		}

		_AddUnitPool(unit.objectTypeId, unit);
    }

	//가장 앞서있는 아군/적군 유닛 정보 변경
	public void UpdateFirstUnit() {
		// Recomputes both front units from live units only. Pooled or dead entries may still be in
		// the lists. On equal positions the earlier list entry is kept.
		m_firstPlayerUnit = null;
		m_firstEnemyUnit = null;
		for (int a = 0; a < m_activePlayerUnitList.Count; a++)
		{
			//메모리 풀 방식일 수 있으니 체크
			if (m_activePlayerUnitList[a].isLive) {
				if (null == m_firstPlayerUnit || m_firstPlayerUnit.rightXPos < m_activePlayerUnitList[a].rightXPos) {
					m_firstPlayerUnit = m_activePlayerUnitList[a];
				}	
			}
		}
		
		for (int a = 0; a < m_activeEnemyUnitList.Count; a++)
		{
			//메모리 풀 방식일 수 있으니 체크
			if (m_activeEnemyUnitList[a].isLive) {
				if (null == m_firstEnemyUnit || m_firstEnemyUnit.leftXPos > m_activeEnemyUnitList[a].leftXPos) {
					m_firstEnemyUnit = m_activeEnemyUnitList[a];
				}	
			}
		}
	}

	//타겟 유닛을 반환하는 함수
	public TObject GetTargetUnit(TObject ownerObject) {
		TObject returnTObject = null;
		// Refreshes the cached front units only when one of them has died, not every call.
		if((null != m_firstEnemyUnit && !m_firstEnemyUnit.isLive) ||
			(null != m_firstPlayerUnit && !m_firstPlayerUnit.isLive)) {
			UpdateFirstUnit();
		}

		if(ownerObject.currentCamp == TObject.CampType.Player) {
			returnTObject = m_firstEnemyUnit;
			// The cached front enemy is used only if it is ahead of the owner (its leftXPos is at
			// or past the owner's rightXPos). Otherwise the nearest live enemy ahead is searched
			// for.
			if(null != returnTObject && returnTObject.leftXPos < ownerObject.rightXPos) {
				returnTObject = null;

				//배틀 라인상에 있는 객체 중 내 앞에 객체를 반환하기.
				for(int a = 0; a < m_activeEnemyUnitList.Count; a++) {
					if(m_activeEnemyUnitList[a].isLive && m_activeEnemyUnitList[a].leftXPos >= ownerObject.rightXPos) {
						if(null == returnTObject || returnTObject.leftXPos > m_activeEnemyUnitList[a].leftXPos) {
							returnTObject = m_activeEnemyUnitList[a];
						}
					}
				}
			}

			//기지가 앞에 있을 경우 기지 선택
			if(m_enemyBaseCamp.isLive && m_enemyBaseCamp.leftXPos >= ownerObject.rightXPos) {
				// The enemy base replaces the unit target when it is alive and ahead, and the
				// unit's left edge is not nearer than the base's centre x.
				if(null == returnTObject || returnTObject.leftXPos >= m_enemyBaseCamp.cachedTransform.position.x) {
					returnTObject = m_enemyBaseCamp;
				}
			}
		} else {
			returnTObject = m_firstPlayerUnit;
			// Mirror of the player case. Enemies face smaller x, so the target must have rightXPos
			// at or below the owner's leftXPos, and the nearest such target has the largest
			// rightXPos.
			if(null != returnTObject && returnTObject.rightXPos > ownerObject.leftXPos) {
				returnTObject = null;

				//배틀 라인상에 있는 객체 중 내 앞에 객체를 반환하기.
				for(int a = 0; a < m_activePlayerUnitList.Count; a++) {
					if(m_activePlayerUnitList[a].isLive && m_activePlayerUnitList[a].rightXPos <= ownerObject.leftXPos) {
						if(null == returnTObject || returnTObject.rightXPos < m_activePlayerUnitList[a].rightXPos) {
							returnTObject = m_activePlayerUnitList[a];
						}
					}
				}
			}

			//기지가 앞에 있을 경우 기지 선택
			if(m_playerBaseCamp.isLive && m_playerBaseCamp.rightXPos <= ownerObject.leftXPos) {
				// The player base wins when the unit's right edge is at or behind the base's
				// centre x.
				if(null == returnTObject || returnTObject.rightXPos <= m_playerBaseCamp.cachedTransform.position.x) {
					returnTObject = m_playerBaseCamp;
				}
			}
		}

		return returnTObject;
	}

	//타겟 유닛을 반환하는 함수
	public TObject GetTargetUnit(TObject.CampType ownerCampType) {
		// Camp-level target with no owner position: the cached front unit or the enemy base,
		// whichever is nearer under the same centre-x rule. Unlike the other overload, it does not
		// refresh dead front units.
		TObject returnTObject = null;

		if(ownerCampType == TObject.CampType.Player) {
			returnTObject = m_firstEnemyUnit;
			if(m_enemyBaseCamp.isLive) {
				if(null == returnTObject || returnTObject.leftXPos >= m_enemyBaseCamp.cachedTransform.position.x) {
					returnTObject = m_enemyBaseCamp;
				}
			}
		} else {
			returnTObject = m_firstPlayerUnit;
			if(m_playerBaseCamp.isLive) {
				if(null == returnTObject || returnTObject.rightXPos <= m_playerBaseCamp.cachedTransform.position.x) {
					returnTObject = m_playerBaseCamp;
				}
			}
		}

		return returnTObject;
	}

	//범위안에 있는 객체를 반환하는 함수
	public List<TObject> GetAreaInUnit(TObject.CampType campType, float areaRange, float hitXPos) {
		//우라질 노가다.. 함수 여러 번 쓰지 말자..
		List<TObject> areaInObject = new List<TObject>();
		// campType names the side being hit, so its own unit list and base are searched.
		List<UnitObject> insertAreaObjectList = campType == TObject.CampType.Player ? m_activePlayerUnitList : m_activeEnemyUnitList;
		TObject tBaseCamp = campType == TObject.CampType.Player ? m_playerBaseCamp : m_enemyBaseCamp;
		bool isDefenceSummonBlock = false;
		for(int a = 0; a < insertAreaObjectList.Count; a++) {
			// A SummonUnitObject of that camp whose current FSM input is DEFENSE shields the whole
			// side. The result is emptied and the base is skipped too.
			if(insertAreaObjectList[a] is SummonUnitObject && 
				insertAreaObjectList[a].currentCamp == campType && insertAreaObjectList[a].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE) {
				isDefenceSummonBlock = true;
				areaInObject.Clear();
				break;
			} else if(insertAreaObjectList[a].isLive && CheckAreaInUnit(insertAreaObjectList[a], areaRange, hitXPos)) {
				areaInObject.Add(insertAreaObjectList[a]);
			}
		}

		// The base is added last, and only if it is alive, in range and not shielded.
		if(!isDefenceSummonBlock && tBaseCamp.isLive && CheckAreaInUnit(tBaseCamp, areaRange, hitXPos)) {
			areaInObject.Add(tBaseCamp);
		}

		return areaInObject;
	}

	private bool CheckAreaInUnit(TObject tObject, float areaRange, float hitXPos) {
		// Strict overlap of the hit span with the object's edges. For example, hitXPos 10 and
		// areaRange 4 give the span (8, 12): an object from 12 to 14 is missed, and one from 11 to
		// 14 is hit.
		return hitXPos - (areaRange / 2) < tObject.rightXPos && hitXPos + (areaRange / 2) > tObject.leftXPos;
	}

	//타겟 유닛을 반환하는 함수
	public TowerObject GetTargetIncludingTower(TObject flagMan) {
		// Returns the nearest tower that is empty or ridden by the other camp. The non-Enemy side
		// scans upward for the first tower at or right of it, and the Enemy side scans downward
		// for the first at or left of it. Returns null if there is none.
		TowerObject returnTObject = null;
		if (flagMan.currentCamp != TObject.CampType.Enemy) {
			for (int a = 0; a < towerObjects.Length; a++) {
				if (null == towerObjects [a].rider || towerObjects [a].rider.currentCamp != flagMan.currentCamp) {
					if (flagMan.cachedTransform.position.x <= towerObjects [a].cachedTransform.position.x) {
						returnTObject = towerObjects [a];
						break;
					}
				}
			}
		} else {
			for (int a = towerObjects.Length - 1; a >= 0; a--) {
				if (null == towerObjects [a].rider || towerObjects [a].rider.currentCamp != flagMan.currentCamp) {
					if (flagMan.cachedTransform.position.x >= towerObjects [a].cachedTransform.position.x) {
						returnTObject = towerObjects [a];
						break;
					}
				}
			}
		}

		return returnTObject;
	}

	//깃발 병사가 쫒는 유닛 갱신 함수
	public void ReTargetFlagMan() {
		// Makes every active Special unit pick its tower target again.
		for (int a = 0; a < m_activeFlagUnitList.Count; a++) {
			m_activeFlagUnitList[a].GetTargetTower ();
		}
	}

	//HP를 채워서 소환
	public void SummonUnit(BaseCampObject baseCampObject) {
		// Goes through the Unit-based RespawnUnit, so a missing pooled copy is always created.
		RespawnUnit (baseCampObject, User.myInfo.equipSlot.summonSlot);
	}

	/// <summary>
	/// Made in Init only when a helper slot exists, so it stays null otherwise.
	/// </summary>
	private ParticleSystem m_chaSummon;
	public void AppearFriend(BaseCampObject baseCampObject) {
		if (null == User.myInfo.equipSlot.helperSlot) {
			return;
		}

		// Helpers appear at the front player unit, or at the base when no front unit is cached.
		Vector3 refPos = Vector3.zero;
		if (null != m_firstPlayerUnit) {
			refPos = m_firstPlayerUnit.cachedTransform.position;
		} else {
			refPos = baseCampObject.cachedTransform.position;
		}

		// The particle is lifted to y 3 at the reference point and played.
		if (m_chaSummon) {
			refPos.y = 3;
			m_chaSummon.transform.position = refPos;
			m_chaSummon.Play();
		}

		int summonCount = 0;
		if (User.myInfo.equipSlot.helperSlot is ProductData) {
			ProductData npc = (ProductData)User.myInfo.equipSlot.helperSlot;
			int[] unitIdArray = null;
			string[] stringList = npc.data.Split ('/');
			if (stringList != null) {
				unitIdArray = new int[stringList.Length];
				for (int b = 0; b < unitIdArray.Length; b++) {
					unitIdArray [b] = int.Parse (stringList [b]);
				}
			}

			if (unitIdArray != null) {
				// At most three helpers. For the player camp they line up at reference x, x-1 and
				// x-2; for the other camp at x, x+1 and x+2.
				for (int a = 0; a < unitIdArray.Length && summonCount < 3; summonCount++, a++) {
					float tempXPos = baseCampObject.cachedTransform.position.x;
					if (baseCampObject.currentCamp == TObject.CampType.Player) {
						tempXPos = refPos.x + (summonCount * -1f);
					} else {
						tempXPos = refPos.x + (summonCount * +1f);
					}
					// The float x selects the positional RespawnUnit overload, which creates a
					// unit when the pool is empty.
					RespawnUnit (baseCampObject, unitIdArray [a], User.myInfo.level, tempXPos); 
				}
			}
		} else if (User.myInfo.equipSlot.helperSlot is User.FriendInfo) {
			User.FriendInfo friend = (User.FriendInfo)User.myInfo.equipSlot.helperSlot;
			for (int a = 0; a < friend.equipSlot.unitSlots.Length && summonCount < 3; a++) {
				if (null != friend.equipSlot.unitSlots [a]) {
					float tempXPos = baseCampObject.cachedTransform.position.x;
					if (baseCampObject.currentCamp == TObject.CampType.Player) {
						tempXPos = refPos.x + (summonCount * -1f);
					} else {
						tempXPos = refPos.x + (summonCount * +1f);
					}
					RespawnUnit (baseCampObject, friend.equipSlot.unitSlots [a].unitID, friend.equipSlot.unitSlots [a].level, tempXPos); 
					// Empty friend slots do not use up a position or count toward the three.
					summonCount++;
				}
			}
		}
	}

	//윈드스톰 생성
	public void ShowWindStorm(TObject.CampType targetType) {
		// The screen effect starts only when no storm is out yet.
		if (null == playerWindStorm && null == enemyWindStorm) {
			CameraManObject.Instance.ShowScreenEffect (EffectType.WindStorm);
		}

		if (TObject.CampType.Player == targetType) {
			// Restarting the coroutine by name cancels a pending show for the same side, while the
			// other side's coroutine keeps running.
			StopCoroutine ("DelayShowWindStorm_Player");
			StartCoroutine("DelayShowWindStorm_Player", targetType);
		} else {
			StopCoroutine ("DelayShowWindStorm_Enemy");
			StartCoroutine ("DelayShowWindStorm_Enemy", targetType);
		}
	}

	/// <summary>
	/// A Player-target storm is stored in enemyWindStorm and an Enemy-target storm in
	/// playerWindStorm. HideWindStorm uses the same pairing.
	/// </summary>
	public WindStormObject playerWindStorm = null;
	public WindStormObject enemyWindStorm = null;
	//공식 API 버젼 변경 시 붕괴 예상..
	IEnumerator DelayShowWindStorm_Player(TObject.CampType targetType) {
		// Waits 0.4 seconds, then places the storm at the player base's left edge for an Enemy
		// target, or at the enemy base's right edge otherwise, at height 2.
		yield return new WaitForSeconds(0.4f);

		Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
		if (TObject.CampType.Enemy == targetType) {
			targetPosition.x = m_playerBaseCamp.leftXPos;
		} else {
			targetPosition.x = m_enemyBaseCamp.rightXPos;
		}
		targetPosition.y = 2f;
		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.WindStorm)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.WindStorm]) {
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.WindStorm].Count; a++) {
					WindStormObject tempWindStormObject = (WindStormObject)m_itemPool [(int)ItemObject.ItemType.WindStorm] [a];
					// Picks the first pooled storm that is not already held in either field. With
					// two pooled, one can be out for each side.
					if (tempWindStormObject != playerWindStorm && tempWindStormObject != enemyWindStorm) {
						tempWindStormObject.targetType = targetType;
						tempWindStormObject.ShowItem (targetPosition, targetType);
						if (TObject.CampType.Player == targetType) {
							enemyWindStorm = tempWindStormObject;
						} else {
							playerWindStorm = tempWindStormObject;
						}
						break;
					}
				}
			}
		}
	}

	//공식 API 버젼 변경 시 붕괴 예상..
	IEnumerator DelayShowWindStorm_Enemy(TObject.CampType targetType) {
		// Same logic as the Player version. The separate name lets one delayed show per side run
		// at the same time.
		yield return new WaitForSeconds(0.4f);
		
		Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
		if (TObject.CampType.Enemy == targetType) {
			targetPosition.x = m_playerBaseCamp.leftXPos;
		} else {
			targetPosition.x = m_enemyBaseCamp.rightXPos;
		}
		targetPosition.y = 2f;
		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.WindStorm)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.WindStorm]) {
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.WindStorm].Count; a++) {
					WindStormObject tempWindStormObject = (WindStormObject)m_itemPool [(int)ItemObject.ItemType.WindStorm] [a];
					if (tempWindStormObject != playerWindStorm && tempWindStormObject != enemyWindStorm) {
						tempWindStormObject.targetType = targetType;
						tempWindStormObject.ShowItem (targetPosition, targetType);
						if (TObject.CampType.Player == targetType) {
							enemyWindStorm = tempWindStormObject;
						} else {
							playerWindStorm = tempWindStormObject;
						}
						break;
					}
				}
			}
		}
	}

	//공식 API 버젼 변경 시 붕괴 예상..
	IEnumerator DelayShowWindStorm(TObject.CampType targetType) {
		yield return new WaitForSeconds(0.4f);

		Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
		if (TObject.CampType.Enemy == targetType) {
			targetPosition.x = m_playerBaseCamp.leftXPos;
		} else {
			targetPosition.x = m_enemyBaseCamp.rightXPos;
		}
		targetPosition.y = 2f;
		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.WindStorm)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.WindStorm]) {
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.WindStorm].Count; a++) {
					WindStormObject tempWindStormObject = (WindStormObject)m_itemPool [(int)ItemObject.ItemType.WindStorm] [a];
					if (tempWindStormObject != playerWindStorm && tempWindStormObject != enemyWindStorm) {
						tempWindStormObject.targetType = targetType;
						tempWindStormObject.ShowItem (targetPosition, targetType);
						if (TObject.CampType.Player == targetType) {
							enemyWindStorm = tempWindStormObject;
						} else {
							playerWindStorm = tempWindStormObject;
						}
						break;
					}
				}
			}
		}
	}

	//윈드스톰 숨기기
	public void HideWindStorm(TObject.CampType targetType) {
		// An Enemy target hides playerWindStorm. In every other case, enemyWindStorm is hidden if
		// it is set.
		if (targetType == TObject.CampType.Enemy && null != playerWindStorm) {
			playerWindStorm.HideItem ();
			playerWindStorm = null;
		} else if (null != enemyWindStorm) {
			enemyWindStorm.HideItem ();
			enemyWindStorm = null;
		}

		// The screen effect ends only after both storms are gone.
		if (null == playerWindStorm && null == enemyWindStorm) {
			CameraManObject.Instance.HideScreenEffect (EffectType.WindStorm);
		}
	}

	//화염구 생성
	public void ShowFireBall(TObject.CampType targetType = TObject.CampType.Player) {
		// With the default Player type, GetTargetUnit returns the front enemy unit or the enemy
		// base. The coroutine is then chosen by the target's camp.
		TObject target = GetTargetUnit (targetType);
		if (null != target) {
			Vector3 showPosition = target.transform.position;
			showPosition.y = 2;
			if(target.currentCamp == TObject.CampType.Player) {
				StopCoroutine ("StartFireBallEffect_Player");
				StartCoroutine ("StartFireBallEffect_Player", target);
			} else {
				StopCoroutine ("StartFireBallEffect_Enemy");
				StartCoroutine ("StartFireBallEffect_Enemy", target);
			}
		}
	}

	IEnumerator StartFireBallEffect_Player(TObject target) {
		Vector3 showPosition = target.transform.position;
		showPosition.y = 2;
		// direction points the fireball row away from the target's own base. The first ball starts 1
		// unit back, and each next ball steps 1.2 units along that direction.
		int direction = target.currentCamp == TObject.CampType.Player ? -1 : 1;
		showPosition.x -= (1 * direction);

		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.FireBall)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.FireBall]) {
				yield return new WaitForSeconds (0.1f);
				int showCount = 0;
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.FireBall].Count; a++) {
					// Skips fireballs that are already showing. Each one shown waits 0.2 seconds
					// before the next, and the loop stops after 5, matching the FireBall pool
					// size.
					if (m_itemPool [(int)ItemObject.ItemType.FireBall] [a] is FireBallItemObject && !m_itemPool [(int)ItemObject.ItemType.FireBall] [a].isShow) {
						((FireBallItemObject)m_itemPool [(int)ItemObject.ItemType.FireBall] [a]).ShowItem (target, showPosition);

						showCount++;
						showPosition.x += 1.2f * direction;
						if (showCount >= 5) {
							break;
						}
						yield return new WaitForSeconds (0.2f);
					}
				}
			}
		}
	}

	IEnumerator StartFireBallEffect_Enemy(TObject target) {
		Vector3 showPosition = target.transform.position;
		showPosition.y = 2;
		// Same steps as the Player version. The separate name allows one fireball run per side at
		// a time.
		int direction = target.currentCamp == TObject.CampType.Player ? -1 : 1;
		showPosition.x -= (1 * direction);

		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.FireBall)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.FireBall]) {
				yield return new WaitForSeconds (0.1f);
				int showCount = 0;
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.FireBall].Count; a++) {
					if (m_itemPool [(int)ItemObject.ItemType.FireBall] [a] is FireBallItemObject && !m_itemPool [(int)ItemObject.ItemType.FireBall] [a].isShow) {
						((FireBallItemObject)m_itemPool [(int)ItemObject.ItemType.FireBall] [a]).ShowItem (target, showPosition);

						showCount++;
						showPosition.x += 1.2f * direction;
						if (showCount >= 5) {
							break;
						}
						yield return new WaitForSeconds (0.2f);
					}
				}
			}
		}
	}

	IEnumerator StartFireBallEffect(TObject target) {
		Vector3 showPosition = target.transform.position;
		showPosition.y = 2;
		int direction = target.currentCamp == TObject.CampType.Player ? -1 : 1;
		showPosition.x -= (1 * direction);

		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.FireBall)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.FireBall]) {
				yield return new WaitForSeconds(0.1f);
				for(int a = 0 ; a < m_itemPool[(int)ItemObject.ItemType.FireBall].Count; a++) {
					if(m_itemPool[(int)ItemObject.ItemType.FireBall][a] is FireBallItemObject) {
						((FireBallItemObject)m_itemPool[(int)ItemObject.ItemType.FireBall][a]).ShowItem(target, showPosition);
					}
					showPosition.x += 1.2f * direction;
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
	}

	//핵폭탄 생성
	public void ShowNuclear() {
		// Shows the first hidden pooled nuke. Each nuke already showing pushes the new one 20
		// units higher and adds 1 second of fall time. For example, with two showing, the third
		// starts at y+40 with downTime 3.5.
		if (m_itemPool.ContainsKey ((int)ItemObject.ItemType.Nuclear)) {
			if (null != m_itemPool [(int)ItemObject.ItemType.Nuclear]) {
				Vector3 showPosition = CameraManObject.Instance.nuclearAppearRoot.position;
				float downTime = 1.5f;
				for (int a = 0; a < m_itemPool [(int)ItemObject.ItemType.Nuclear].Count; a++) {
					if (!m_itemPool [(int)ItemObject.ItemType.Nuclear] [a].isShow) {
						((NuclearItemObject)m_itemPool [(int)ItemObject.ItemType.Nuclear] [a]).downTime = downTime;
						m_itemPool [(int)ItemObject.ItemType.Nuclear] [a].ShowItem (showPosition);
						break;
					} else {
						showPosition.y += 20f;
						downTime += 1f;
					}
				}
			}
		}
	}

	//핵폭탄 타격
	public void HitNuclear() {
		// Starts a 2-second white screen effect, then hits a random 80% of all active units,
		// rounded down.
		IngameUIManager.Instance.inGameScreenEffect.PlayWhiteScreenEffect (2f, 
			1f, IngameScreenEffect.WhiteScreenEffectType.FadeInDelayFadeOut, true);
		UnitObject[] allUnits = Util.ArrayConcat<UnitObject> (m_activePlayerUnitList.ToArray (), m_activeEnemyUnitList.ToArray ());
		allUnits =  Util.Shuffle<UnitObject>(allUnits);
		// For example, 10 active units give floor(8.0) = 8 picks. Summon units among the picks are
		// skipped but still count toward the 8.
		int hitCount = Mathf.FloorToInt (allUnits.Length * 0.8f);
		for (int a = 0; a < hitCount; a++) {
			if (!(allUnits[a] is SummonUnitObject)) {
				allUnits [a].HitNuclear ();
			}
		}
	}

	//공격력 증가
	public void ShowAttackAura(TObject.CampType targetType) {
		// Summon units get no attack aura. Hiding below covers every unit on the side.
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				if (!(m_activePlayerUnitList[a] is SummonUnitObject)) {
					m_activePlayerUnitList [a].ShowAttackAura ();
				}
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				if (!(m_activeEnemyUnitList[a] is SummonUnitObject)) {
					m_activeEnemyUnitList [a].ShowAttackAura ();
				}
			}
		}
	}

	public void HideAttackAura(TObject.CampType targetType) {
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				m_activePlayerUnitList [a].HideAttackAura ();
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				m_activeEnemyUnitList [a].HideAttackAura ();
			}
		}
	}

	//방어력 증가
	public void ShowDefenceAura(TObject.CampType targetType) {
		// Summon units get no defence aura. Hiding below covers every unit on the side.
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				if (!(m_activePlayerUnitList[a] is SummonUnitObject)) {
					m_activePlayerUnitList [a].ShowDefenceAura ();
				}
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				if (!(m_activeEnemyUnitList[a] is SummonUnitObject)) {
					m_activeEnemyUnitList [a].ShowDefenceAura ();
				}
			}
		}
	}

	public void HideDefenceAura(TObject.CampType targetType) {
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				m_activePlayerUnitList [a].HideDefenceAura ();
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				m_activeEnemyUnitList [a].HideDefenceAura ();
			}
		}
	}

	//블리자드 
	public void ShowBlizzard(TObject.CampType targetType) {
		// Applies Cold to every active unit of the given side. HideBlizzard clears it through
		// HideSpriteEffect.
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				m_activePlayerUnitList [a].Cold ();
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				m_activeEnemyUnitList [a].Cold ();
			}
		}
	}

	public void HideBlizzard(TObject.CampType targetType) {
		if (TObject.CampType.Player == targetType) {
			for (int a = 0; a < m_activePlayerUnitList.Count; a++) {
				m_activePlayerUnitList [a].HideSpriteEffect ();
			}
		} else {
			for (int a = 0; a < m_activeEnemyUnitList.Count; a++) {
				m_activeEnemyUnitList [a].HideSpriteEffect ();
			}
		}
	}

	//총알 궤적 resource 리소스로 확보
	[System.Serializable]
	public class BulletGuidLineInfo {
		/// <summary>
		/// Serializable so that the public list below can be edited in the Inspector. id and desc
		/// are plain labels stored with the curve.
		/// </summary>
		public int id = -1;		
		public string desc = string.Empty;
		public AnimationCurve bulletGuideLine = new AnimationCurve();
		/// <summary>
		/// Passing no curve sets bulletGuideLine to null, replacing the empty curve from the field
		/// initializer.
		/// </summary>
		public BulletGuidLineInfo(int id = -1, string desc = "", AnimationCurve bulletGuideLine = null){
			this.id = id;
			this.desc = desc;
			this.bulletGuideLine = bulletGuideLine;
		}
	}

	/// <summary>
	/// Public fields like this and bulletGuideLines are serialized by Unity and set in the
	/// Inspector.
	/// </summary>
	public AnimationCurve unitKnockbackJumpCurve = new AnimationCurve();
	public List<BulletGuidLineInfo> bulletGuideLines = new List<BulletGuidLineInfo> ();

}
