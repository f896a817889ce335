/*
 * Holds a base camp's combat stats, a resource pool that pays for level-ups, and an attack gauge
 * that pays for attacks. SetBaseData fills the fixed stats and derives the rates, ResetData
 * restores the starting state, and LevelUp trades half the pool for a level while raising the
 * pool's cap and fill rate. Every stat is kept in a CSecureVar and reached only through the
 * properties, whose setters clamp the current level, resource and gauge. Each Set/Reset pair
 * scales a gain or spend rate by a multiplier and later puts it back.
 */
using UnityEngine;

public class BaseCampObjectData : TObjectData
{
    /// <summary>
    /// Top of the attack gauge; the spend and gain rates are derived as fractions of it.
    /// </summary>
    public const float maxAttackCharge = 100.0f;

    protected SGuard.CSecureVar<int> se_currentLevel = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_level = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_defaultMaxResource = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<float> se_currentResource = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_gainResourceTime = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_gainResource = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_currentAttackCharge = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_spendAttackGauge = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<int> se_attackMaxCnt = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<float> se_gainAttackCharge = new SGuard.CSecureVar<float>();
    protected SGuard.CSecureVar<float> se_attackChargeTime = new SGuard.CSecureVar<float>();
    public int currentLevel
    {
        get { return se_currentLevel.Get(); }
        set
        {
            // Clamped to 0..level, so level must already be set; SetBaseData sets level before it
            // writes currentLevel.
            se_currentLevel.Set(Mathf.Clamp(value, 0, level));
        }
    }
    public int level
    {
        get
        {
            return se_level.Get();
        }
        private set
        {
            se_level.Set(value);
        }
    }

    public int defaultMaxResource
    {
        get { return se_defaultMaxResource.Get(); }
        private set
        {
            se_defaultMaxResource.Set(value);
        }
    }

    public float currentResource
    {
        get { return se_currentResource.Get(); }
        set
        {
            // Capped at GetMaxResource, which reads defaultMaxResource and currentLevel, so those
            // must hold their final values before this is written; only the top is capped, so
            // negatives pass through.
            se_currentResource.Set(Mathf.Min(value, GetMaxResource()));
        }

    }

    public float gainResourceTime
    {
        get { return se_gainResourceTime.Get(); }
        private set
        {
            se_gainResourceTime.Set(value);
        }
    }

    public float gainResource
    {
        get { return se_gainResource.Get(); }
        private set
        {
            se_gainResource.Set(value);
        }
    }

    public float currentAttackCharge
    {
        get { return se_currentAttackCharge.Get(); }
        set
        {
            se_currentAttackCharge.Set(Mathf.Min(value, maxAttackCharge));
        }
    }

    public float spendAttackGauge
    {
        get { return se_spendAttackGauge.Get(); }
        private set
        {
            se_spendAttackGauge.Set(value);
        }
    }

    public int attackMaxCnt
    {
        get { return se_attackMaxCnt.Get(); }
        private set
        {
            se_attackMaxCnt.Set(value);
        }
    }

    public float gainAttackCharge
    {
        get { return se_gainAttackCharge.Get(); }
        private set
        {
            se_gainAttackCharge.Set(value);
        }
    }

    public float attackChargeTime
    {
        get { return se_attackChargeTime.Get(); }
        private set
        {
            se_attackChargeTime.Set(value);
        }
    }
    /// <summary>
    /// Order matters here: level comes before currentLevel, and defaultMaxResource and currentLevel
    /// come before currentResource and gainResource. attackRange and specialAttackRange are always
    /// zeroed rather than taken from arguments.
    /// </summary>
    public void SetBaseData( int hitPoint,  int attack,  int specialAttack,  float attackAreaRange,  float spacialAttackAreaRange,  int maxResource,  float gainResourceTime,  int attackMaxCnt,  float attackChargeTime)
    {
        this.hitPoint = hitPoint;

        this.attack = attack;
        this.specialAttack = specialAttack;

        attackRange = 0.0f;
        specialAttackRange = 0.0f;

        this.attackAreaRange = attackAreaRange;
        this.specialAttackAreaRange = spacialAttackAreaRange;

        this.defaultMaxResource = maxResource;
        this.gainResourceTime = gainResourceTime;

        this.attackChargeTime = attackChargeTime;

        this.attackMaxCnt = attackMaxCnt;

        level = 5;

        currentHitPoint = this.hitPoint;
        currentLevel = 0;

        currentResource = 0;
        // Rate that fills an empty pool in gainResourceTime; e.g. a cap of 100 and a time of 20
        // give 5 per unit of time.
        gainResource = GetMaxResource() / this.gainResourceTime;

        currentAttackCharge = 0;
        // E.g. attackMaxCnt 4 gives 25 per attack, so a full gauge pays for four attacks;
        // attackChargeTime 10 gives a gain of 10 per unit of time.
        spendAttackGauge = maxAttackCharge / attackMaxCnt;
        gainAttackCharge = maxAttackCharge / attackChargeTime;

    }

    public void SetDebugData(int hp, int attack)
    {
        hitPoint = hp;
        this.attack = attack;
    }

    public bool CheckPossibleToLeverUP()
    {
        // Needs strictly more than half the current cap and a level below the top; with a cap of
        // 100, 50 is not enough but 50.1 is.
        if( currentResource > GetMaxResource() * 0.5f && currentLevel < level  )
        {
            return true;
        }

        return false;
    }

    public bool CheckPossibleToAttack()
    {
        if (currentAttackCharge >= spendAttackGauge)
            return true;

        return false;
    }

    public bool CheckMaxGauge()
    {
        return currentAttackCharge >= maxAttackCharge;
    }

    public bool LevelUp()
    {
        if (!CheckPossibleToLeverUP())
            return false;



        // Half of the cap at the old level is removed before the level rises, after which the cap
        // grows: cap 100 with 60 stored leaves 10, then level 1 gives a cap of 120.
        currentResource -= GetMaxResource() * 0.5f;

        currentLevel++;

        // The fill rate grows by a sixth of the base per level while GetMaxResource grows by a
        // fifth; e.g. base 100 at level 1 gives (100 + 17) / gainResourceTime.
        gainResource = (defaultMaxResource + Mathf.RoundToInt((defaultMaxResource / 6.0f)) * currentLevel) / gainResourceTime;

        return true;
    }
    public int GetMaxResource()
    {
        // Base plus a rounded fifth of the base per level; the *10, rounding and integer /10 leave
        // that integer unchanged. E.g. base 100 at level 2: 100 + 20 * 2 = 140.
        return Mathf.RoundToInt((defaultMaxResource + Mathf.RoundToInt((defaultMaxResource / 5.0f)) * currentLevel) * 10) / 10;
    }

    public override void ResetData()
    {
        base.ResetData();
        currentHitPoint = hitPoint;
        currentLevel = 0;
        // SetBaseData starts the pool at 0, but a reset starts it full at the level-0 cap.
        currentResource = GetMaxResource();
        gainResource = GetMaxResource() / gainResourceTime;

        currentAttackCharge = 0;
        spendAttackGauge = maxAttackCharge / attackMaxCnt;
        gainAttackCharge = maxAttackCharge / attackChargeTime;
    }

    public void SetSpendAttackGauge(float spendGaugeValue)
    {
        // Multiplier on the per-attack cost; attackMaxCnt 4 with 0.5 gives 12.5, so a full gauge
        // pays for eight attacks.
        spendAttackGauge = maxAttackCharge / attackMaxCnt * spendGaugeValue;
    }
    public void ResetSpendAttackGauge()
    {
        spendAttackGauge = maxAttackCharge / attackMaxCnt;
    }
    public void SetGainAttackCharge(float speedValue)
    {
        // Scales the gauge fill rate; ResetGainAttackCharge restores the unscaled value.
        gainAttackCharge = maxAttackCharge / attackChargeTime * speedValue;
    }
    public void ResetGainAttackCharge()
    {
        gainAttackCharge = maxAttackCharge / attackChargeTime;
    }
    public void SetGainResource(float gainResourceVal)
    {
        // Uses the cap at the current level; a later LevelUp overwrites this scaled rate with its
        // own unscaled formula.
        gainResource = GetMaxResource() / gainResourceTime * gainResourceVal;
    }
    public void ResetGainResource()
    {
        gainResource = GetMaxResource() / gainResourceTime;
    }
}
