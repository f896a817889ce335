/*
 * Copies the live stats of a UnitObject or BaseCampObject on the same GameObject into public
 * fields every frame, so they can be watched in the inspector. The components are looked up once
 * in Start. If both are present, the base camp values are written second and overwrite the shared
 * fields such as currentHP, HP, Attack, AttackRange and targetObject. Setting isDie kills a living
 * unit.
 */
using UnityEngine;

public class DebugUnitStateSetter : MonoBehaviour 
{
	private UnitObject 		m_unitObject;
	private BaseCampObject	m_baseObject;

	public int		lv = 0;
	public int		currentHP = 0;
	public int		currentMaxHP = 0;
	public int		HP = 0;
	
	public int		Attack = 0;
	public float		AttackSpeed = 0;
	public float		AttackRange = 0;
	public float		AttackAreaRange = 0;
	
	public int		SpecialAttackRate = 0;
	public int		SpecialAttack = 0;
	public float		SpecialAttackRange = 0;
	public float		SpecialAttackAreaRange = 0;
	
	public float		MoveSpeed = 0;
	
	public bool		ApplyStatus = false;

	public GameObject	targetObject;
	
	/// <summary>
	/// While this is set and the unit is alive, Update deals damage every frame until isLive turns
	/// false.
	/// </summary>
	public bool 	isDie = false;

	// Use this for initialization
	void Start () {

		m_unitObject			= GetComponent<UnitObject>();
		m_baseObject			= GetComponent<BaseCampObject>();

	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( m_unitObject )
		{
			lv						= m_unitObject.unitObjData.lv;
			currentHP				= m_unitObject.unitObjData.currentHitPoint;
			currentMaxHP			= m_unitObject.unitObjData.currentMaxHitPoint;
			HP 						= m_unitObject.unitObjData.hitPoint;
			
			Attack 					= m_unitObject.unitObjData.attack;
			AttackSpeed				= m_unitObject.unitObjData.attackSpeed;
			AttackRange				= m_unitObject.unitObjData.attackRange;
			AttackAreaRange			= m_unitObject.unitObjData.attackAreaRange;
			
			MoveSpeed				= m_unitObject.unitObjData.moveSpeed;
			
			if ( m_unitObject.targetObject )
			{
				targetObject = m_unitObject.targetObject.gameObject;
			}
			else
			{
				targetObject = null;
			}
			
			// currentMaxHP was copied from the unit a few lines above, so the damage always equals
			// the unit's current maximum HP for this frame.
			if (m_unitObject.isLive && isDie)
			{
				m_unitObject.OnDamage(currentMaxHP, false);
			}
			
		}
		
		if ( m_baseObject )
		{
			currentHP				= m_baseObject.baseCampObjectData.currentHitPoint;
			HP 						= m_baseObject.baseCampObjectData.hitPoint;
			
			Attack 					= m_baseObject.baseCampObjectData.attack;
			AttackRange				= m_baseObject.baseCampObjectData.attackRange;

			if ( m_baseObject.targetObject )
			{
				targetObject = m_baseObject.targetObject.gameObject;
			}
			else
			{
				targetObject = null;
			}
		}
	}
}
