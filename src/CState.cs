/*
 * A finite state machine state holds its state ID and its current step, and each Update call runs
 * the hook for that step: OnEnter, OnUpdate, OnEnd, OnEnter2 or OnUpdate2. Subclasses assign their
 * ID in SetStateID, move between steps themselves, and map input messages to a next state in
 * Transition.
 */
using UnityEngine;

public abstract class CState  {
	private FSM_STATE	m_nStateID	=	FSM_STATE.FSM_STATE_ID_IDLE;
	private STATE_STEP	m_nStateStepID	=	STATE_STEP.STATE_STEP_ENTER;
	public	 FSM_STATE stateID
	{
		set
		{
			m_nStateID = value;
		}
		get
		{
			return this.m_nStateID;
		}
	}
	public STATE_STEP stateStepID
	{
		set
		{
			// Unlike SetStateStep, this setter also mirrors the step onto the owner object, so
			// ownerFSM must be set before it is used.
			m_nStateStepID = value;
			if(m_OwnerFSM.ownerObject != null) {
				m_OwnerFSM.ownerObject.currentStateStep = value;
			}
		}
		get
		{
			return this.m_nStateStepID;
		}
	}
	private CFSM m_OwnerFSM;
	public CFSM ownerFSM
	{
		set
		{
			m_OwnerFSM = value;
		}
		get
		{
			return this.m_OwnerFSM;
		}
	}
	protected float	m_stateTimer;
	protected float	m_stateTime;

	public CState ()
	{
		// State 생성시에 init을 시작으로 SetStateID 호출한다
		this.Init();
		this.SetStateID();
	}
	public void Init()
	{
		m_nStateStepID = STATE_STEP.STATE_STEP_ENTER;
	}
	
	public virtual void OnEnter2()
	{
	}
	public virtual void OnUpdate2()
	{
	}
	
	public abstract void OnEnd();
	public abstract void OnEnter();
	public abstract void OnUpdate();
	public abstract void SetStateID();
	public abstract bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID);
	
	public void Update () 
	{
		switch(m_nStateStepID)
		{
		case STATE_STEP.STATE_STEP_ENTER:
			OnEnter();
			break;
		case STATE_STEP.STATE_STEP_UPDATE:
			OnUpdate();
			break;
		case STATE_STEP.STATE_STEP_END:
			OnEnd();
			break;
		case STATE_STEP.STATE_STEP_ENTER2:
			OnEnter2();
			break;
		case STATE_STEP.STATE_STEP_UPDATE2:
			OnUpdate2();
			break;
		}
	}
	
	public void SetStateStep(STATE_STEP stateStep)
	{
		m_nStateStepID = stateStep;
	}
}
