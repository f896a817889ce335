/*
 * In the team change state, the tower takes its new camp from the entering message's parameter.
 * That camp sets the sound, the target shadow size, the rider's skin and the tower's camp. The
 * transform animation plays, or the reverse animation when the camp is None, while OnUpdate blends
 * the shadow scale toward the target. OnEnd shows or hides the target area, counts a capture for
 * the player camp, and returns to idle.
 */
using UnityEngine;

public class CState_Tower_Change : CState_Tower_Base {
	private float m_prevShadowSize;
	private float m_shadowSize;
	public TObject.CampType nextCampType = TObject.CampType.None;
	public override void OnEnd ()
	{
		if(ownerTower.currentCamp != TObject.CampType.None) {
			ownerTower.targetArea.ShowTargetArea();
			if(ownerTower.currentCamp == TObject.CampType.Player) {
				StageManager.Instance.captureCount++;
			}
		}else{
			ownerTower.modelSkeleton.skeleton.SetSkin(StringList.PLAYERGUN);
			ownerTower.targetArea.HideTargetArea();
		}
		// This sets the exact target size, since the blend may not reach a ratio of 1 before the
		// end event fires.
		ownerTower.ChangeShadowScale(m_shadowSize);
		CFSM.SendFSMMessage(ownerFSM.ownerObject, FSM_INPUT.FSM_INPUT_ID_IDLE, 0f);
	}
	
	public override void OnEnter ()
	{
		// The parameter is cast straight to the camp enum, so the sender must pass a CampType
		// value.
		nextCampType = (TObject.CampType)ownerTower.currFSMMsg.m_param;
		bool isNeutralToNeutral = false;
		m_prevShadowSize = ownerTower.shadowTransform.localScale.x;
		m_shadowSize = 1f;
		switch(nextCampType) {
		case TObject.CampType.Player:
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_ready.ToString());
			break;
		case TObject.CampType.Enemy:
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_ready.ToString());
			break;
		case TObject.CampType.None:
			isNeutralToNeutral = true;
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.tower_neutral.ToString());
			m_shadowSize = 0.62f;
			break;
		}
		if(ownerTower.rider != null) {
			// Any rider camp other than Player gives the enemy prefix; for example, a player rider
			// with a slow attack gets the player_iced skin.
			string campName = ownerTower.rider.currentCamp == TObject.CampType.Player ? "player" : "enemy";
			switch(ownerTower.rider.unitItem.GetAttackType()) {
			case UnitData.AttackType.Nomal:
				ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_gun", campName));
				break;
			case UnitData.AttackType.Slow:
				ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_iced", campName));
				break;
			case UnitData.AttackType.Fire:
				ownerTower.modelSkeleton.skeleton.SetSkin(string.Format("{0}_poison", campName));
				break;
			}
		}
		ownerTower.SetCampType(nextCampType);
		if(isNeutralToNeutral) {
			spineAnimationManager.CrossFadeAuto(StringList.REVERSE, false, 1f);
		}else{
			spineAnimationManager.CrossFadeAuto(StringList.TRANSFORM, false, 1f);
		}
		spineAnimationManager.EndEventTrigger = delegate() {
			spineAnimationManager.EndEventTrigger = null;
			SetStateStep(STATE_STEP.STATE_STEP_END);
		};
		m_stateTimer = 0f;
		m_stateTime = spineAnimationManager.currentTrack.endTime;
		stateStepID = STATE_STEP.STATE_STEP_UPDATE;
	}
	
	public override void OnUpdate ()
	{
		m_stateTimer += Time.deltaTime;
		// The ratio is capped at 1, so the scale stops at the target. Going from 1.0 toward 0.62
		// over 2 s, the scale is 0.81 at 1 s.
		float ratio = Mathf.Min(m_stateTimer / m_stateTime, 1f);
		ownerTower.ChangeShadowScale(m_prevShadowSize * (1f - ratio) + m_shadowSize * ratio);
	}
	
	public override void SetStateID ()
	{
		stateID = FSM_STATE.FSM_STATE_ID_CHANGE;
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
		}
		return false;
	}
}
