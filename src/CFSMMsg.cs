/// <summary>
/// One state-machine input with its time and payload; Init resets it to the idle defaults.
/// </summary>
public class CFSMMsg
{
    public FSM_INPUT m_nInputID = FSM_INPUT.FSM_INPUT_ID_IDLE;
    public float m_stateTotalTime = 0;
    public object m_param = null;

    public void Init()
    {
        m_nInputID = FSM_INPUT.FSM_INPUT_ID_IDLE;
        m_stateTotalTime = 0;
        m_param = null;
    }
}
