/*
 * Shared helpers for base camp states: the owner object cast to BaseCampObject and cached on first
 * use, and its Spine animation manager, read on each access.
 */
using UnityEngine;

public abstract class CState_BaseCamp_Base : CState {
    private BaseCampObject m_ownerBaseCamp;
    protected BaseCampObject ownerBaseCamp {
        get {
            if (m_ownerBaseCamp == null) {
                m_ownerBaseCamp = (BaseCampObject)ownerFSM.ownerObject;
            }
            return m_ownerBaseCamp;
        }
    }
    protected SpineAnimationManager spineAnimationManager { get { return ownerFSM.ownerObject.modelAnimationManager; } }
}
