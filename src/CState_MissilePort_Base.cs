/*
 * Missile port states share this base. It exposes the FSM owner cast to MissilePort and that
 * port's tower, both cached on first access, and the owner's animation manager, read anew on each
 * access.
 */
using UnityEngine;

public abstract class CState_MissilePort_Base : CState {
	private MissilePort m_ownerMissilePort;
	protected MissilePort ownerMissilePort {
		get {
			if(m_ownerMissilePort == null) {
				m_ownerMissilePort = (MissilePort)ownerFSM.ownerObject;
			}
			return m_ownerMissilePort;
		}
	}

	protected TowerObject ownerTower {
		get {
			if(m_ownerTower == null) {
				m_ownerTower = ownerMissilePort.ownerTower;
			}
			return m_ownerTower;
		}
	}
	
	protected SpineAnimationManager modelAnimationManager {
		get {
			return ownerFSM.ownerObject.modelAnimationManager;
		}
	}
	
	private TowerObject m_ownerTower;
}
