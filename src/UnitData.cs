/*
 * Describes one unit type: its identity, localized name and description, sounds, normal and
 * special attack settings, movement and cost. Most numeric stats are kept in SGuard.CSecureVar
 * wrappers, and their properties read and write through Get and Set. The other values sit in
 * auto-properties or public fields. The constructor sets every value; property setters are private
 * except the protected one on isDrawUnit, while the name arrays and sound fields stay public
 * fields.
 */
using UnityEngine;

public class UnitData
{
    /// <summary>
    /// The wrappers are created here, before the constructor body runs, so the property setters it
    /// calls always have an object to store into.
    /// </summary>
    private SGuard.CSecureVar<int> se_unitID = new SGuard.CSecureVar<int>();
    /// <summary>
    /// unitType is stored as its int value and cast back to the enum on each read.
    /// </summary>
    private SGuard.CSecureVar<int> se_unitType = new SGuard.CSecureVar<int>();
    private SGuard.CSecureVar<int> se_hitPoint = new SGuard.CSecureVar<int>();

    private SGuard.CSecureVar<int> se_attack = new SGuard.CSecureVar<int>();
    private SGuard.CSecureVar<float> se_attackSpeed = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<float> se_attackRange = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<float> se_attackAreaRange = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<int> se_specialAttackRate = new SGuard.CSecureVar<int>();
    private SGuard.CSecureVar<int> se_specialAttack = new SGuard.CSecureVar<int>();
    private SGuard.CSecureVar<float> se_specialAttackRange = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<float> se_specialAttackAreaRange = new SGuard.CSecureVar<float>();

    private SGuard.CSecureVar<float> se_moveSpeed = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<float> se_delayTime = new SGuard.CSecureVar<float>();
    private SGuard.CSecureVar<int> se_spendResource = new SGuard.CSecureVar<int>();

    /// <summary>
    /// Holds one entry per language, indexed by the int value of LangPack.langType. The array
    /// passed to the constructor is stored as is, not copied.
    /// </summary>
    public string[] m_name;
    public string[] m_desc;

    /// <summary>
    /// These are public fields, so unlike the stat properties they can be reassigned after
    /// construction.
    /// </summary>
    public SoundManager.characterSoundName appearVoice;
    public SoundManager.characterSoundName attackSound;
    public SoundManager.characterSoundName attackVoice;
    public SoundManager.characterSoundName attackHitSound;
    public SoundManager.characterSoundName specialAttackSound;
    public SoundManager.characterSoundName specialAttackVoice;
    public SoundManager.characterSoundName specialAttackHitSound;
    public SoundManager.characterSoundName damageVoice;
    public SoundManager.characterSoundName throwSound;
    public SoundManager.characterSoundName specialThrowSound;
    
	public enum UnitType
	{
		Attack, Defense, Speed, Balance, Range, Special, Summon, SupportL, SupportM
	};
	
	public enum GrowthType
	{
        Defense,
        Attack_S,
        Attack_L,
        Balance_S,
        Balance_L,
        Speed_S,
        Speed_L,
        Range_S,
        Range_L,
		Flag
    };

	public enum AttackType
	{    	
    	Nomal,
    	Defense,
    	Fire,
		Slow,
		Heal
    };

/// <summary>
/// Takes every value by position. The spacialAttackSound, spacialAttackVoice and
/// spacialAttackHitSound parameters feed the specialAttack sound fields, and decript becomes
/// m_desc.
/// </summary>
public UnitData
     (  int unitID
        , bool isDrawUnit
        , int grade
        , string[] name
        , string[] decript
        , UnitData.UnitType unitType
        , int hitPoint
        , UnitData.GrowthType growthType
        , SoundManager.characterSoundName appearVoice
        , SoundManager.characterSoundName attackSound
        , SoundManager.characterSoundName attackVoice
        , SoundManager.characterSoundName attackHitSound
        , SoundManager.characterSoundName spacialAttackSound
        , SoundManager.characterSoundName spacialAttackVoice
        , SoundManager.characterSoundName spacialAttackHitSound
        , SoundManager.characterSoundName damageVoice
        , SoundManager.characterSoundName throwSound
        , SoundManager.characterSoundName specialThrowSound
        , UnitData.AttackType attackType
	    , WeaponObject.WeaponType bulletType
	    , int bulletGuideLine
	    , int bulletSpeed
	    , EffectType attackEffect
	    , EffectType attackHitEffect
	    , int attack
	    , float attackSpeed
	    , float attackRange
	    , float attackAreaRange
	    , UnitData.AttackType specialAttackType
	    , WeaponObject.WeaponType specialBulletType
	    , int specialBulletGuideLine
	    , int specialBulletSpeed
	    , EffectType specialAttackEffect
	    , EffectType specialAttackHitEffect
        , int specialAttackRate
        , int specialAttack
        , float specialAttackRange
        , float specialAttackAreaRange
        , float moveSpeed
        , float delayTime
        , int spendResource
        , int depth
        , float size
        , string model
        , string skin
        )
    {
        // Assignments to wrapped stats go through the private setters into their CSecureVar
        // fields, not into backing fields.
        this.unitID = unitID;
        this.isDrawUnit = isDrawUnit;
        this.grade = grade;
        this.m_name = name;
        this.m_desc = decript;
        this.unitType = unitType;
        this.hitPoint = hitPoint;
        this.growthType = growthType;

        this.appearVoice = appearVoice;
        this.attackSound = attackSound;
        this.attackVoice = attackVoice;
        this.attackHitSound = attackHitSound;
        this.specialAttackSound = spacialAttackSound;
        this.specialAttackVoice = spacialAttackVoice;
        this.specialAttackHitSound = spacialAttackHitSound;
        this.damageVoice = damageVoice;
        this.throwSound = throwSound;
        this.specialThrowSound = specialThrowSound;

        this.attackType = attackType;
        this.bulletType = bulletType;
        this.bulletGuideLine = bulletGuideLine;
        this.bulletSpeed = bulletSpeed;
        this.attackEffect = attackEffect;
        this.attackHitEffect = attackHitEffect;
        this.attack = attack;
        this.attackSpeed = attackSpeed;
        this.attackRange = attackRange;
        this.attackAreaRange = attackAreaRange;

        this.specialAttackType = specialAttackType;
        this.specialBulletType = specialBulletType;
        this.specialBulletGuideLine = specialBulletGuideLine;
        this.specialBulletSpeed = specialBulletSpeed;
        this.specialAttackEffect = specialAttackEffect;
        this.specialAttackHitEffect = specialAttackHitEffect;
        this.specialAttackRate = specialAttackRate;
        this.specialAttack = specialAttack;
        this.specialAttackRange = specialAttackRange;
        this.specialAttackAreaRange = specialAttackAreaRange;

        this.moveSpeed = moveSpeed;
        this.delayTime = delayTime;
        this.spendResource = spendResource;
        this.depth = depth;
        this.size = size;
        this.model = model;
        this.skin = skin;
    }

    /// <summary>
    /// Read back from its wrapper on every access, with no cached copy.
    /// </summary>
    public int unitID
    {
        get { return se_unitID.Get(); }
        private set { se_unitID.Set(value); }
    }

    // 드로우 유닛 여부.
    public bool isDrawUnit
    {
        get;
        protected set;
    }

    public UnitType unitType
    {
		get { return (UnitType)se_unitType.Get(); }
		private set { se_unitType.Set((int)value); }
    }

    public int grade
    {
        get;
        private set;
    }

    public string name
    {
        // The lookup happens on every read, so changing LangPack.langType changes the result
        // without rebuilding the unit. A null slot gives null, and an array shorter than the
        // language index throws.
        get { return m_name[(int)LangPack.langType]; }
    }

    public string descript
    {
        // Uses the same per-read language lookup as name, over m_desc.
        get { return m_desc[(int)LangPack.langType]; }
    }
    public int depth
    {
        get;
        private set;
    }
    public float size
    {
        get;
        private set;
    }
    public int hitPoint
    {
        get { return se_hitPoint.Get(); }
        private set { se_hitPoint.Set(value); }
    }
    
    public GrowthType growthType
    {
        get;
        private set;
    }

    public AttackType attackType
    {
        get;
        private set;
    }

    public WeaponObject.WeaponType bulletType
    {
        get;
        private set;
    }

    public int bulletGuideLine
    {
        get;
        private set;
    }

    public int bulletSpeed
    {
        get;
        private set;
    }

    public EffectType attackEffect
    {
        get;
        private set;
    }

    public EffectType attackHitEffect
    {
        get;
        private set;
    }

    public int attack
    {
        get { return se_attack.Get(); }
        private set { se_attack.Set(value); }
    }

    public float attackSpeed
    {
        get { return se_attackSpeed.Get(); }
        private set { se_attackSpeed.Set(value); }
    }

    public float attackRange
    {
        get { return se_attackRange.Get(); }
        private set { se_attackRange.Set(value); }
    }

    public float attackAreaRange
    {
        get { return se_attackAreaRange.Get(); }
        private set { se_attackAreaRange.Set(value); }
    }

    public UnitData.AttackType specialAttackType
    {
        get;
        private set;
    }

    public WeaponObject.WeaponType specialBulletType
    {
        get;
        private set;
    }

    public int specialBulletGuideLine
    {
        get;
        private set;
    }

    public int specialBulletSpeed
    {
        get;
        private set;
    }

    public EffectType specialAttackEffect
    {
        get;
        private set;
    }

    public EffectType specialAttackHitEffect
    {
        get;
        private set;
    }

    public int specialAttackRate
    {
        get { return se_specialAttackRate.Get();}
        private set { se_specialAttackRate.Set(value); }
    }

    public int specialAttack
    {
        get { return se_specialAttack.Get(); }
        private set { se_specialAttack.Set(value); }
    }

    public float specialAttackRange
    {
        get { return se_specialAttackRange.Get(); }
        private set { se_specialAttackRange.Set(value); }
    }

    public float specialAttackAreaRange
    {
        get { return se_specialAttackAreaRange.Get(); }
        private set { se_specialAttackAreaRange.Set(value); }
    }

    public float moveSpeed
    {
        get { return se_moveSpeed.Get(); }
        private set { se_moveSpeed.Set(value); }
    }

    public float delayTime
    {
        get { return se_delayTime.Get(); }
        private set { se_delayTime.Set(value); }
    }

    public int spendResource
    {
        get { return se_spendResource.Get(); }
        private set { se_spendResource.Set(value); }
    }

    /// <summary>
    /// model and skin are plain auto-properties that keep the strings passed to the constructor.
    /// </summary>
    public string model
    {
        get;
        private set;
    }

    public string skin
    {
        get;
        private set;
    }
}
