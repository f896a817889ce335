/*
 * Holds an object's combat stats. Each stat is stored in a CSecureVar wrapper behind a plain
 * property that calls Get and Set. Hit points start at 1000, and ResetData refills the current and
 * current maximum hit points from hitPoint. TObject.isLive reads currentHitPoint to decide whether
 * the object is alive.
 */
using UnityEngine;
using SGuard;

public class TObjectData
{
	protected CSecureVar<int> se_attack = new CSecureVar<int>();
	public int attack { get { return se_attack.Get(); } set { se_attack.Set(value); } }
	
	protected CSecureVar<float> se_attackRange = new CSecureVar<float>();
	public float attackRange { get { return se_attackRange.Get(); } set { se_attackRange.Set(value); } }
	
	private CSecureVar<float> se_attackAreaRange = new CSecureVar<float>();
	public float attackAreaRange { get { return se_attackAreaRange.Get(); } set { se_attackAreaRange.Set(value); } }
	
	protected CSecureVar<int> se_specialAttackRate = new CSecureVar<int>();
	public int specialAttackRate { get { return se_specialAttackRate.Get(); } set { se_specialAttackRate.Set(value); } }
	
	protected CSecureVar<int> se_specialAttack = new CSecureVar<int>();
	public int specialAttack { get { return se_specialAttack.Get(); } set { se_specialAttack.Set(value); } }
	
	protected CSecureVar<float> se_specialAttackRange = new CSecureVar<float>();
	public float specialAttackRange { get { return se_specialAttackRange.Get(); } set { se_specialAttackRange.Set(value); } }
	
	private CSecureVar<float> se_specialAttackAreaRange = new CSecureVar<float>();
	public float specialAttackAreaRange { get { return se_specialAttackAreaRange.Get(); } set { se_specialAttackAreaRange.Set(value); } }
	
	protected CSecureVar<int> se_currentHitPoint = new CSecureVar<int>();
	/// <summary>
	/// Nothing here clamps it, so it can reach zero or below, and TObject treats zero or below as
	/// dead.
	/// </summary>
	public int currentHitPoint { get { return se_currentHitPoint.Get(); } set { se_currentHitPoint.Set(value); } }

	/// <summary>
	/// Not wrapped like the others, and only set from hitPoint by the constructor and ResetData.
	/// </summary>
	public int currentMaxHitPoint { get; protected set; }

	protected CSecureVar<int> se_hitPoint = new CSecureVar<int>();
	public int hitPoint { get { return se_hitPoint.Get(); } set { se_hitPoint.Set(value); } }
	
	public TObjectData()
	{
		// Maximum, current and current maximum hit points all default to 1000.
		hitPoint = 1000;
		currentHitPoint = hitPoint;
		currentMaxHitPoint = hitPoint;
	}
	
	public virtual void ResetData()
	{
		// Changing hitPoint does not touch the current values until this runs. For example,
		// setting hitPoint to 500 and then calling ResetData gives 500 current out of 500 maximum.
		currentHitPoint = hitPoint;
		currentMaxHitPoint = hitPoint;
	}

	public void SetAttack(int attack)
	{
		this.attack = attack;
	}
}
