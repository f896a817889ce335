/*
 * Creates and drives a missile port owned by a tower. A static factory builds the GameObject,
 * loads its skeleton model and up to three weapon prefabs, and starts it with no camp. Setting a
 * camp turns the loaded weapons left for the enemy side or right for the player side.
 * ShowMissilePort copies the owner tower rider's special-attack data into the port and its
 * weapons, then shows the port and sends an appear message to its state machine. HideMissilePort
 * only sends the hide message, and AvailableAttack looks up and stores a target.
 */
using UnityEngine;


public class MissilePort : TObject
{
    TowerObject m_ownerTower;
    public TowerObject ownerTower {
        get { return m_ownerTower; }
        private set { m_ownerTower = value; }
    }
    
    /// <summary>
    /// These attack values keep their defaults until ShowMissilePort copies them from the rider's
    /// special-attack data.
    /// </summary>
    public EffectType attackEffect { get; private set; }
    public SoundManager.characterSoundName attackSound { get; private set; }
    public SoundManager.characterSoundName attackVoice { get; private set; }
    public SoundManager.characterSoundName throwSound { get; private set; }
    
    public UnitData.AttackType attackType { get; private set; }
    public float attackRange { get; private set; }
    public float attackSpeed { get; private set; }

	/// <summary>
	/// Sets the object type to Missile and creates a dedicated state machine that points back at
	/// this port, so the FSM messages sent by ShowMissilePort and HideMissilePort reach it.
	/// </summary>
	protected override void _Init(){
        
		m_objType = TObject.ObjectType.Missile;

		m_fsm = new CFSM_MissilePort();
		
		m_fsm.ownerObject = this;
	}

	public static MissilePort CreateMissilePort(){
		GameObject go = new GameObject("MissilePort");
		MissilePort	missileport = go.AddComponent<MissilePort>();
        missileport.skeletonRenderSize = go.AddComponent<SkeletonRenderSize>();
        missileport.skeletonRenderSize.modelHalfSize = 3.0f;
		missileport.LoadModel ();
		// Starting with no camp leaves weapon directions as loaded; a later call with Player or
		// Enemy turns them.
		missileport.SetCampType( TObject.CampType.None );
		return missileport;
	}

	public override void SetCampType(TObject.CampType campType){
		// Only a real camp change is acted on, so setting the same camp again leaves the weapons
		// alone. None stores the camp but keeps the current weapon directions.
		if (m_currentCamp != campType){
			m_currentCamp = campType;
            switch(campType){
                case CampType.Enemy:{
                    for (int i = 0; i < weapons.Count; i++) {
                        if (weapons[i] != null) {
                            weapons[i].SetDir(BulletObject.BulletDir.Left);
                        }
                    }
                    break;
                }
                case CampType.Player:{
                    for (int i = 0; i < weapons.Count; i++) {
                        if (weapons[i] != null) {
                            weapons[i].SetDir(BulletObject.BulletDir.Right);
                        }
                    }
                    break;
                }
                case CampType.None: {
                    break;
                }
            }
		}
	}

    public void LoadModel() {
        // 모델 로드
        SetSkeletonModel(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, "Tower/missile/missile"));
        modelSkeleton.initialSkinName = "default";
        modelSkeleton.Reset();

        // 무기 로드
        for (int weaponCount = 0; weaponCount < 3; weaponCount++) {
            // Slot 0 loads missile_weapon, slot 1 loads missile_weapon1 and slot 2 loads
            // missile_weapon2.
            string weaponName = weaponCount == 0 ? "weapon" : string.Format("weapon{0}", weaponCount);
            GameObject weaponObj = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Tower, string.Format("Tower/missile/missile_{0}", weaponName));
            if(weaponObj) {
                GameObject missileWeapons = Instantiate(weaponObj) as GameObject;
                if(missileWeapons != null) {
                    weapons.Add(missileWeapons.GetComponent<WeaponObject>());

                    if(weapons[weaponCount] != null) {
                        // One shared anchor is created for the first loaded weapon and reused by
                        // the rest. It sits at the model origin and follows the target_1 bone only
                        // if the skeleton has that bone.
                        if (weaponParent == null)
                        {
                            GameObject weaponTarget = new GameObject("targetObject");
                            weaponParent = weaponTarget.transform;
                            weaponParent.parent = modelTransform;
                            weaponParent.localPosition = Vector3.zero;
                            weaponParent.localScale = Vector3.one;
                            var bone = modelSkeleton.skeleton.FindBone("target_1");
                            if (bone != null)
                            {
                                BoneFollower boneFollower = weaponTarget.AddComponent<BoneFollower>();
                                boneFollower.skeletonRenderer = modelSkeleton;
                                boneFollower.boneName = "target_1";
                            }
                        }
                        weapons[weaponCount].transform.parent = weaponParent;
                        weapons[weaponCount].transform.localPosition = Vector3.zero;
                        weapons[weaponCount].transform.localScale = Vector3.one;

                        weapons[weaponCount].init(this);
                    }
                }
            } else {
                // A missing prefab still adds a null entry, so list index and slot number stay
                // aligned for the weapons[weaponCount] reads above and in ShowMissilePort.
                weapons.Add(null);
            }
        }
    }
    
    public void SetOwnerTowerObject(TowerObject towerObj) {
        ownerTower = towerObj;
    }
    
    public void ShowMissilePort() {
        // Nothing happens unless the tower has a rider whose special attack rate is above zero.
        if(ownerTower != null && ownerTower.rider != null && ownerTower.rider.unitItem.GetSpecialAttackRate() > 0){
            attackEffect = ownerTower.rider.unitItem.unitData.specialAttackEffect;
            attackSound = ownerTower.rider.unitItem.unitData.specialAttackSound;
            attackVoice = ownerTower.rider.unitItem.unitData.specialAttackVoice;
            throwSound = ownerTower.rider.unitItem.unitData.throwSound;
            attackType = ownerTower.rider.unitItem.unitData.specialAttackType;
            attackRange = ownerTower.rider.unitItem.unitData.specialAttackRange;
            // Unlike the other values, attack speed comes from the rider's object data rather than
            // its unit data.
            attackSpeed = ownerTower.rider.unitObjData.specialAttackRate;

            ShowObject();
            CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_APPEAR, 0, null);
            // Null slots left by LoadModel are skipped. Each loaded weapon gets the special attack
            // value, area range, attack type, hit sound and hit effect.
            for(int weaponCount = 0; weaponCount < 3; weaponCount++) {
                if(weapons[weaponCount] != null) {
                    weapons[weaponCount].SetAttackInfo(ownerTower.rider.unitItem.unitData.specialAttack, ownerTower.rider.unitItem.unitData.specialAttackAreaRange, ownerTower.rider.unitItem.GetSpecialAttackType());
                	weapons[weaponCount].hitSoundName = ownerTower.rider.unitItem.unitData.specialAttackHitSound;
                    weapons[weaponCount].hitEffectType = ownerTower.rider.unitItem.unitData.specialAttackHitEffect;
                }
            }
        }
    }
    
    public void HideMissilePort() {
        CFSM.SendFSMMessage(this, FSM_INPUT.FSM_INPUT_ID_HIDE, 0, null);
    }

	/// <summary>
	/// Returns false when there is no camp or no rider. Otherwise it asks ObjectManager for a
	/// target, stores the result in m_targetObject (null included) and reports whether one was
	/// found.
	/// </summary>
	public override bool AvailableAttack()
	{
        if(currentCamp == CampType.None || ownerTower.rider == null) {
            return false;
        }
        
		m_targetObject = ObjectManager.Instance.GetTargetUnit(this);
		
		if (m_targetObject == null){
			return false;
		}

        return true;
	}

	public void ShowObject() 
	{
        cachedTransform.localPosition = Vector3.zero;
        if(modelTransform != null) {
            modelTransform.localPosition = Vector3.zero;
        }

		SetActive(true);
	}

	public override void HideObject()
	{
		// The port is moved to 9999, 9999 before it is deactivated; ShowObject puts it and its
		// model back at local zero.
		this.cachedTransform.position = new Vector3(9999.0f, 9999.0f, 0.0f);
		SetActive(false);
	}
}
