/*
 * Nuclear item that appears at the given point, waits one second, then drops straight down to
 * hitHeight over downTime while the camera follows it. On landing it plays the hit effects, calls
 * ObjectManager.HitNuclear once, releases the camera and hides itself 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NuclearItemObject : ItemObject
{
    public ParticleSystem tailParticle;
    public ParticleSystem hitParticle;
    public GameObject nuclear;

    public float downTime = 1.5f;
    public float hitHeight;

    private Vector3 m_startPosition;
    private Vector3 m_endPosition;
    private float m_downTimer;

    private bool m_isMove;

    public override void ShowItem(Vector3 position)
    {
        base.ShowItem(position);
        nuclear.SetActive(true);

    	m_startPosition = position;
        m_endPosition = position;
        // Only y changes, so the drop is vertical, from the shown point to hitHeight.
        m_endPosition.y = hitHeight;
        m_downTimer = 0f;
        tailParticle.Play();
        m_isMove = false;

        CameraManObject.Instance.AttachFollowTarget(this.transform, 12f, 8f, 50f, 9999f, true, 3f);

        // The coroutine is started by name so a repeated ShowItem can first cancel a start that is
        // still pending.
        StopCoroutine("delayStartNuclear");
        StartCoroutine("delayStartNuclear", 1f);
    }

    // 캐릭터 돌아오는 시간과 동기화.
    IEnumerator delayStartNuclear(float time)
    {
        yield return new WaitForSeconds(time);
        SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_2.ToString());
        m_isMove = true;
    }

    public override void HideItem()
    {
        base.HideItem();
        tailParticle.Stop();
        tailParticle.Clear();
        tailParticle.IsAlive();

        hitParticle.Stop();
        hitParticle.Clear();
        hitParticle.IsAlive();
    }

    void Update()
    {
        // The item moves only while shown and after the one-second start delay has set m_isMove.
        if (m_isShow && m_isMove)
        {
            m_downTimer += Time.deltaTime;

            // With a downTime of 1.5, t reaches 0.5 after 0.75 seconds, the halfway point of the
            // drop.
            float t = (m_downTimer / downTime);

            if (t < 1f)
            {
                cachedTransform.position = Vector3.Lerp(m_startPosition, m_endPosition, t);
            }
            else
            {
                cachedTransform.position = m_endPosition;
                tailParticle.Stop();
                tailParticle.Clear();
                tailParticle.IsAlive();

                nuclear.SetActive(false);
                hitParticle.Play();
                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_3.ToString());

                ObjectManager.Instance.HitNuclear();
                CameraManObject.Instance.ReleaseFollowTarget(this.transform, true);
                // Clearing m_isMove makes the landing branch run only once per show.
                m_isMove = false;
                StartCoroutine(delayHide(1.5f));
            }
        }
    }
}
