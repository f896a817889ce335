/*
 * Runs a queued-message state machine for a game object. Subclasses register their states in
 * SetupState, which the constructor runs through Init. Update applies queued inputs by asking the
 * current state for a next state and switching when that state is registered. It then updates the
 * current state and calls the Run hook.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CFSM {
    public CState currState {
        get { return m_CurrState; }
        set { this.m_CurrState = value; }
    }
    public FSM_STATE currStateID {
        get { return m_nCurrStateID; }
        set { m_nCurrStateID = value; }
    }
    public TObject ownerObject {
        get { return m_ownerObject; }
        set { m_ownerObject = value; }
    }
    
    private CState m_CurrState = null;
    private FSM_STATE m_nCurrStateID = FSM_STATE.FSM_STATE_ID_NONE;
    private TObject m_ownerObject = null;

    private List<CFSMMsg> m_List_FSMMsg = new List<CFSMMsg>();
    private Dictionary<FSM_STATE, CState> m_Map_State = new Dictionary<FSM_STATE, CState>();

    public int m_nTrolTemplateID = 10507;

    public CFSM()
    {
        Init();
    }

    public void AddFSMMsg(CFSMMsg FSMMsg)
    {
        m_List_FSMMsg.Add(FSMMsg);
    }

    public void AddState(CState state)
    {
        // Dictionary.Add throws on a repeated stateID, so each registered state needs a distinct
        // ID.
        m_Map_State.Add(state.stateID, state);
    }

    public CState GetState(FSM_STATE nStateID)
    {
        if (!m_Map_State.ContainsKey(nStateID))
        {
            return null;
        }
        return m_Map_State[nStateID];
    }

    public void Init()
    {
        SetupState();
        foreach (var keyValue in m_Map_State)
        {
            // This runs after SetupState, so every registered state can reach this machine.
            keyValue.Value.ownerFSM = this;
        }
    }

    public static void SendFSMMessage(TObject tObject, FSM_INPUT nInputID, float stateTotalTime = 0, object param = null)
    {
        if(tObject != null)
        {
            CFSMMsg FSMMsg = new CFSMMsg() { m_nInputID = nInputID, m_param = param, m_stateTotalTime = stateTotalTime };
            tObject.PushFSMMsg(FSMMsg);

        }
        
    }

    public abstract void SetupState();

    private void ProcessFSMMsg()
    {
        foreach (var FSMMsg in m_List_FSMMsg)
        {
            FSM_STATE nNextStateID = FSM_STATE.FSM_STATE_ID_NONE;
            // Each message is judged by the state that is current at that point, so after a switch
            // the following messages go to the new state.
            if (Transition(FSMMsg, out nNextStateID))
            {
                CState s = GetState(nNextStateID);
                // Unregistered targets are skipped: the base camp's Attack state maps MOVE to
                // FSM_STATE_ID_MOVE, which CFSM_BaseCamp never adds.
                if (s == null)
                {
                    continue;
                }
                currState = s;
                currStateID = nNextStateID;
                currState.Init();
                ownerObject.currFSMMsg = FSMMsg;
            }
        }
        m_List_FSMMsg.Clear();
    }

	public void Release(){
		// Afterwards the message list and state map are null, so this machine cannot be updated or
		// fed again.
		m_List_FSMMsg.Clear();
		m_List_FSMMsg = null;
		m_Map_State.Clear();
		m_Map_State = null;
	}
	public virtual void Run(){}

    private bool Transition(CFSMMsg FSMMsg, out FSM_STATE nNextStateID)
    {
        return currState.Transition(FSMMsg, out nNextStateID);
    }

    public void Update()
    {
        ProcessFSMMsg();
        if (currState != null)
        {
            currState.Update();
        }

		Run ();

    }

}
