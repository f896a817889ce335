/*
 * Particle-system effect: showing plays the system and, unless it loops, hides it after start
 * lifetime plus duration; hiding stops and clears it.
 */
using UnityEngine;

public class ParticleEffect : EffectObject {
    private ParticleSystem m_particle;
    private void Awake() {
        m_particle = GetComponent<ParticleSystem>();
        if (m_particle == null) {
            m_particle = gameObject.AddComponent <ParticleSystem>();
        }
    }

    public override void ShowObject(endEventListner eventTrigger = null) {
        base.ShowObject(eventTrigger);
        if (m_particle != null) {
            m_particle.Play();
            if (!m_particle.loop) {
                // Example: a 1 s duration with a 0.5 s start lifetime hides the effect 1.5 s after
                // it is shown.
                StartCoroutine(delayHideObject(m_particle.startLifetime + m_particle.duration));
            }
        }
    }

    System.Collections.IEnumerator delayHideObject(float time) {
        yield return new WaitForSeconds(time);
        HideObject();
    }

    public override void HideObject() {
        // An effect that is already hidden returns early, so the delayed hide after a manual hide
        // does nothing.
        if (!m_isShow) { return; }
        base.HideObject();
        if (m_particle != null) {
            m_particle.Stop();
            m_particle.Clear();
            m_particle.IsAlive();
        }
    }
}
