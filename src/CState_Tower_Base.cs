/*
 * Tower states share this base. It exposes the FSM owner cast to TowerObject, cached on first
 * access, and the owner's animation manager.
 */
using UnityEngine;

public abstract class CState_Tower_Base : CState {
	private TowerObject m_ownerTower;
	protected TowerObject ownerTower {
		get {
			if(m_ownerTower == null) {
				m_ownerTower = (TowerObject)ownerFSM.ownerObject;
			}
			return m_ownerTower;
		}
	}
	
	protected SpineAnimationManager spineAnimationManager {
		get {
			return ownerFSM.ownerObject.modelAnimationManager;
		}
	}
}
