/*
 * In the attack state, a tower plays the sound for its rider's attack type, plus the burn effect
 * for fire. Its attack animation's HIT event calls delayAttack. About 0.18 s in, the target area
 * shows a hit effect for normal riders or a bubble effect for slow riders. The animation's end
 * moves the state to END, where the hit effect is hidden and idle is sent with the unspent time.
 */
using UnityEngine;

public class CState_Tower_Attack : CState_Tower_Base {
	/// <summary>
	/// This flag limits the timed hit effect to one showing per entry; OnEnter clears it.
	/// </summary>
	private bool showHitEffect;
	public override void OnEnd ()
	{
		ownerTower.targetArea.HideHitEffect();
		// The remaining time is floored at zero: with 0.8 s allotted and 0.5 s spent, the message
		// carries 0.3.
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, Mathf.Max(m_stateTime - m_stateTimer, 0f));
	}
	
	public override void OnEnter ()
	{
		showHitEffect = false;
		m_stateTimer = 0f;
		m_stateTime = ownerTower.currFSMMsg.m_stateTotalTime;
		// Without a rider, no sound or effect plays, but the animation and the HIT callback are
		// still set up.
		if(ownerTower.rider != null) {
			switch(ownerTower.rider.unitItem.GetAttackType()){
			case UnitData.AttackType.Fire:
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_poison.ToString());
				ownerTower.targetArea.ShowBurnAttackEffect();
				break;
			case UnitData.AttackType.Nomal:
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_attack.ToString());
				break;
			case UnitData.AttackType.Slow:
				SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_iced.ToString());
				break;
			}
		}

		spineAnimationManager.CrossFadeAuto (StringList.ATTACK, false, 1f);
		
		spineAnimationManager.EventTrigger = delegate(string eventName, int param) {
			if (eventName == StringList.HIT) {
				ownerTower.delayAttack ();
			}
		};
		spineAnimationManager.EndEventTrigger = delegate() {
			spineAnimationManager.EventTrigger = null;
			spineAnimationManager.EndEventTrigger = null;
			SetStateStep (STATE_STEP.STATE_STEP_END);
		};
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += Time.deltaTime;
		if(!showHitEffect && m_stateTimer > 0.18f) {
			showHitEffect = true;
			if(ownerTower.rider != null) {
				if(ownerTower.rider.unitItem.GetAttackType() == UnitData.AttackType.Nomal) {
					ownerTower.targetArea.ShowHitEffect();
				}else if(ownerTower.rider.unitItem.GetAttackType() == UnitData.AttackType.Slow) {
					ownerTower.targetArea.ShowBubbleHitEffect();
				}
			}
		}
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
	}
	
	public override bool Transition (CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
	{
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
