/*
 * Spine-animated effect: showing plays its "animation" clip, plus a sound for the world map bomb
 * type. A non-looping clip runs the stored end callback once and then hides the effect a frame
 * later.
 */
using UnityEngine;

public class SpineEffect : EffectObject {
    private SpineAnimationManager m_spineAnimationManager;
    public bool isLoop = false;

    private void Awake() {
        m_spineAnimationManager = GetComponent<SpineAnimationManager>();
        if (m_spineAnimationManager == null) {
            m_spineAnimationManager = gameObject.AddComponent<SpineAnimationManager>();
        }
    }

    public override void ShowObject(endEventListner eventTrigger = null) {
        base.ShowObject(eventTrigger);

        switch (effectType) {
            case EffectType.WorldMapBombEffect:
                SoundManager.instance.PlaySound(SoundManager.SoundType.character, SoundManager.characterSoundName.hit_yellow.ToString(), false);
                break;
        }
        

        m_spineAnimationManager.CrossFadeAuto("animation", isLoop, 1.0f, 0);
        if (!isLoop) {
            // The handler removes itself and clears m_eventTrigger after calling it, so the
            // callback fires only once per show.
            m_spineAnimationManager.EndEventTrigger = () => {
                m_spineAnimationManager.EndEventTrigger = null;
                if (m_eventTrigger != null) {
                    m_eventTrigger();
                    m_eventTrigger = null;
                }
                StartCoroutine(delayHideObject());
            };
        }
        
    }

    System.Collections.IEnumerator delayHideObject() {
        // Hiding is deferred one frame, out of the animation end callback.
        yield return null;
        HideObject();
    }

    public override void HideObject() {
        if (!m_isShow) { return; }
        base.HideObject();
        m_spineAnimationManager.Stop();
    }
}
