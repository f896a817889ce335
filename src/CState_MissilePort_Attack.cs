/*
 * In the attack state, a missile port selects weapon 0, plays the attack animation with an effect
 * and sounds, and wires animation callbacks that throw, show or apply the weapon. Heal ports aim
 * at a recovery target within attackRange and fall back to the owning tower. Other ports use
 * targetObject and act only while AvailableAttack holds. The animation's end event moves the state
 * to END, and OnEnd sends idle with the allotted time not yet spent.
 */
using UnityEngine;

public class CState_MissilePort_Attack : CState_MissilePort_Base {
	private EffectObject attackEffect;
	private Vector3 effectPosition = Vector3.zero;
	public override void OnEnd ()
	{
		attackEffect = null;
		// Leftover time is floored at zero. With m_stateTime 1.0, spending 1.3 s sends 0, and
		// spending 0.4 s sends 0.6.
		CFSM.SendFSMMessage(ownerFSM.ownerObject , FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0f));
	}
	
	public override void OnEnter ()
	{
		ownerMissilePort.SetCurrentWeapon(0);
		// The event callback captures this variable, so each event reassigns the target it uses.
		TObject target = null;
		modelAnimationManager.CrossFadeAuto(StringList.ATTACK, false, 1f);
		effectPosition = ownerMissilePort.cachedTransform.position;
		effectPosition.z += -100f;
		attackEffect = EffectObjectPool.Instance.ShowObject(ownerMissilePort.attackEffect, effectPosition, ownerMissilePort, true, delegate() {
			attackEffect = null;
		});
		if(ownerMissilePort.attackSound != SoundManager.characterSoundName.outofindex) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerMissilePort.attackSound.ToString());
		}
		if(ownerMissilePort.attackVoice != SoundManager.characterSoundName.outofindex) {
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerMissilePort.attackVoice.ToString());
		}
		// Animation events drive the attack. THROW launches a thrown weapon at the target, or, for
		// healers, at the nearest recovery target in range and otherwise at the owning tower. HIT
		// applies the hit, and SHOW displays the weapon at that same target.
		modelAnimationManager.EventTrigger = delegate(string eventName, int param) {
			if(eventName == StringList.THROW) {
				attackEffect = null;
				if(ownerMissilePort.throwSound != SoundManager.characterSoundName.outofindex) {
					SoundManager.instance.PlaySound(SoundManager.SoundType.character, ownerMissilePort.throwSound.ToString());
				}
				if(ownerMissilePort.attackType != UnitData.AttackType.Heal){
					// A non-heal throw needs a current weapon of throw type and AvailableAttack;
					// if any of these is missing, the throw is skipped.
					if(ownerMissilePort.GetCurrentWeapon() != null && ownerMissilePort.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw && ownerMissilePort.AvailableAttack()) {
						ownerMissilePort.GetCurrentWeapon().ThrowWeapon(ownerMissilePort.targetObject);
					}
				}else{
					if(ownerMissilePort.GetCurrentWeapon() != null && ownerMissilePort.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw) {
						target = ownerMissilePort.GetRecoveryTarget(ownerMissilePort.attackRange);
						if(target == null)
							target = ownerTower;

						ownerMissilePort.GetCurrentWeapon().ThrowWeapon(target);
					}
				}
			}else if(eventName == StringList.HIT) {
				attackEffect = null;
				if(ownerMissilePort.attackType != UnitData.AttackType.Heal){
					if(ownerMissilePort.AvailableAttack()) {
						ownerMissilePort.Hit(param);
					}
				}else{
					// Heal ports look the recovery target up again at HIT time rather than reusing
					// the target chosen at THROW.
					target = ownerMissilePort.GetRecoveryTarget(ownerMissilePort.attackRange);
					if(target == null)
						target = ownerTower;

					ownerMissilePort.Hit(target, param);
				}
			}else if(eventName == StringList.SHOW) {
				attackEffect = null;
				if(ownerMissilePort.GetCurrentWeapon() != null && ownerMissilePort.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw) {
					if(ownerMissilePort.attackType != UnitData.AttackType.Heal){
						if(ownerMissilePort.AvailableAttack()) {
							ownerMissilePort.GetCurrentWeapon().ShowWeapon(ownerMissilePort.targetObject);
						}
					}else{
						target = ownerMissilePort.GetRecoveryTarget(ownerMissilePort.attackRange);
						if(target == null)
							target = ownerTower;
						ownerMissilePort.GetCurrentWeapon().ShowWeapon(target);
					}
				}
			}
		};
		// Both callbacks are cleared before ending, so a later animation on the same manager does
		// not run this state's handlers again.
		modelAnimationManager.EndEventTrigger = delegate() {
			modelAnimationManager.EventTrigger = null;
			modelAnimationManager.EndEventTrigger = null;
			SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		// Effect weapons hit immediately on entering the state instead of waiting for an animation
		// event.
		if(ownerMissilePort.GetCurrentWeapon() != null && ownerMissilePort.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Effect) {
			if(ownerMissilePort.attackType != UnitData.AttackType.Heal){
				target = ownerMissilePort.targetObject;
			}else{
				target = ownerMissilePort.GetRecoveryTarget(ownerMissilePort.attackRange);
				if(target == null)
					target = ownerTower;
			}
			Vector3 hitPosition = target.cachedTransform.position;
			// The x of the hit point is clamped to the port's reach. With rightXPos 10,
			// attackRange 5 and a player-camp target at x 18, the hit lands at x 15; for other
			// camps, x is held at least leftXPos minus attackRange.
			if(ownerMissilePort.currentCamp == TObject.CampType.Player) {
				hitPosition.x = Mathf.Min(ownerMissilePort.rightXPos + ownerMissilePort.attackRange, hitPosition.x);
			}else{
				hitPosition.x = Mathf.Max(ownerMissilePort.leftXPos - ownerMissilePort.attackRange, hitPosition.x);
			}
			ownerMissilePort.GetCurrentWeapon().HitWeapon(target, hitPosition);
		}
		m_stateTimer = 0f;
		m_stateTime = ownerMissilePort.currFSMMsg.m_stateTotalTime;
		// OnUpdate only counts elapsed time, so the end of the state comes from the animation end
		// event, not from the timer.
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += Time.deltaTime;
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
		// Only idle, hide and team change inputs leave this state; any other input, including
		// another attack, is refused.
		nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
		FSM_INPUT nInputID = FSMMsg.m_nInputID;
		switch(nInputID){
		case FSM_INPUT.FSM_INPUT_ID_IDLE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_HIDE:
			nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
			return true;
		case FSM_INPUT.FSM_INPUT_ID_CHANGE_TEAM:
			nNextStateID = FSM_STATE.FSM_STATE_ID_CHANGE;
			return true;
		}
		return false;
	}
}
