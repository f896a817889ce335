using UnityEngine;
using SGuard;

/// <summary>
/// A unit's battle stats for one level, taken from its Unit (UnitTable values grown by level, grade
/// and reinforcement). Held in CSecureVar like the other object data.
/// </summary>
public class UnitObjectData : TObjectData
{
	protected CSecureVar<int> se_lv = new CSecureVar<int>();
	public int lv { get { return se_lv.Get(); } set { se_lv.Set(value); } }

	protected CSecureVar<float> se_attackSpeed = new CSecureVar<float>();
	public float attackSpeed { get { return se_attackSpeed.Get(); } set { se_attackSpeed.Set(value); } }

	protected CSecureVar<float> se_moveSpeed = new CSecureVar<float>();
	public float moveSpeed { get { return se_moveSpeed.Get(); } set { se_moveSpeed.Set(value); } }

	/// <summary>
	/// Seconds of super armor a unit gets after it recovers from a hit or a fly.
	/// </summary>
	protected CSecureVar<float> se_superArmorTime = new CSecureVar<float>();
	public float superArmorTime { get { return se_superArmorTime.Get(); } set { se_superArmorTime.Set(value); } }

	/// <summary>
	/// Sets every stat and starts at full hit points.
	/// </summary>
	public void SetBaseData(int lv, int hitPoint, int attack, float attackSpeed, float attackRange, float attackAreaRange, int specialAttackRate, int specialAttack,
	                        float specialAttackRange, float specialAttackAreaRange, float moveSpeed, float superArmorTime)
	{
		this.lv = lv;
		this.hitPoint = hitPoint;

		this.attack = attack;
		this.attackSpeed = attackSpeed;
		this.attackRange = attackRange;
		this.attackAreaRange = attackAreaRange;

		this.specialAttackRate = specialAttackRate;
		this.specialAttack = specialAttack;
		this.specialAttackRange = specialAttackRange;
		this.specialAttackAreaRange = specialAttackAreaRange;

		this.moveSpeed = moveSpeed;
		this.superArmorTime = superArmorTime;

		ResetData();
	}

	/// <summary>
	/// Replaces the current hit points and makes them the maximum too, so a unit spawned with a
	/// stage-given HP shows a full gauge.
	/// </summary>
	public void SetCurrentHitPoint(int hitPoint)
	{
		currentHitPoint = hitPoint;
		currentMaxHitPoint = hitPoint;
	}
}
