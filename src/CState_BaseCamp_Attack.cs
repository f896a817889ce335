/// <summary>
/// 進攻狀態
/// </summary>
public class CState_BaseCamp_Attack : CState_BaseCamp_Base {
    /// <summary>
    /// Queues an Idle input on the owner, which sends the camp back to Idle after the attack.
    /// </summary>
    public override void OnEnd() {
        CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0);
    }

    public override void OnEnter() {
        spineAnimationManager.CrossFadeAuto(StringList.ATTACK, false);
		// The THROW event in the attack animation is when the weapon is released. A throw only
		// happens when a current weapon exists, is a throw type, and AvailableAttack allows it.
		spineAnimationManager.EventTrigger = (eventName, param) => {
            if (eventName == StringList.THROW) {
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.camp_attack.ToString(), false);
                if (ownerBaseCamp.GetCurrentWeapon() && ownerBaseCamp.GetCurrentWeapon().weaponType == WeaponObject.WeaponType.Throw) {
                    if (ownerBaseCamp.AvailableAttack()) {
                        ownerBaseCamp.GetCurrentWeapon().ThrowWeapon(ownerBaseCamp.targetObject);
                    }
                }
            }
		};
		// Both handlers are cleared before the end step is requested, so later animations on the
		// shared manager don't run this state's callbacks.
		spineAnimationManager.EndEventTrigger = ()=>
		{
            spineAnimationManager.EventTrigger = null;
            spineAnimationManager.EndEventTrigger = null;
				SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		// The timer and step are reset on every entry because the FSM keeps one instance of this
		// state and reuses it.
		m_stateTimer = 0;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate() {

    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_ATTACK;
    }

    /// <summary>
    /// ATTACK selects this state again, while HIT has no case and returns false, so a hit does not
    /// interrupt an attack.
    /// </summary>
    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID) {
        nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;

        switch (FSMMsg.m_nInputID) {
            case FSM_INPUT.FSM_INPUT_ID_IDLE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_IDLE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_ATTACK:
                nNextStateID = FSM_STATE.FSM_STATE_ID_ATTACK;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_MOVE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_MOVE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_DIE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_DIE;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_CLIMB_TOWER:
                nNextStateID = FSM_STATE.FSM_STATE_ID_CLIMB;
                return true;
            case FSM_INPUT.FSM_INPUT_ID_HIDE:
                nNextStateID = FSM_STATE.FSM_STATE_ID_HIDE;
                return true;
        }
        return false;
    }
}
