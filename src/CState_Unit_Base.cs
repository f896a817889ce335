/// <summary>
/// Gives unit states typed access to the FSM's owner. The cast to UnitObject is made once and
/// cached, while both animation managers are read afresh on each access.
/// </summary>
public abstract class CState_Unit_Base : CState
{
	private UnitObject m_ownerUnit;
	protected UnitObject ownerUnit
	{
		get
		{
			if (this.m_ownerUnit == null)
			{
				this.m_ownerUnit = (UnitObject)this.ownerFSM.ownerObject;
			}
			return this.m_ownerUnit;
		}
	}
	protected CState_Unit_Base() : base()
	{
	}
	protected SpineAnimationManager modelAnimationManager
	{
		get
		{
			return this.ownerFSM.ownerObject.modelAnimationManager;
		}
	}
	protected SpineAnimationManager subModelAnimationManager
	{
		get
		{
			return this.ownerFSM.ownerObject.subModelAnimationManager;
		}
	}
	
}
