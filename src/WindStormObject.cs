/*
 * A wind storm item that waits a short delay, then slides along x toward the opposing base. Attack
 * damages units in range, and units it touches get a fly message. It stops at the base edge, and
 * ObjectManager is asked to hide it half a second later. HideItem resets the particles, the camera
 * follow and the start flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindStormObject : ItemObject
{
    public ParticleSystem particleObj;
    float moveSpeed = 8.0f;
    float m_delayTime = 1.0f;
    float m_delayHideTime = 0.5f;
    bool m_isStart = false;
	float m_moveDistance;
	
	public WindStormObject()
    {
    }

	/// <summary>
	/// The actual x step of the last frame. It is zero once the storm is pinned at the base edge.
	/// </summary>
	public float moveDistance
	{
		get { return m_moveDistance; }
	}

	int targetLayer;

    /// <summary>
    /// The target camp sets both the physics layer that OnTriggerEnter2D reacts to and the
    /// direction the particles face.
    /// </summary>
    public void ShowItem(Vector3 position, TObject.CampType targetCampType)
    {
        gameObject.SetActive(true);
        targetType = targetCampType;
        if (targetType == TObject.CampType.Player)
        {
            targetLayer = LayerMask.NameToLayer("Player");
            particleObj.transform.localRotation = Quaternion.Euler(new Vector3(-90, -90f, 0));
        }else
        {
            targetLayer = LayerMask.NameToLayer("Enemy");
            particleObj.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0f, 0));
        }

        ShowItem(position);

        CameraManObject.Instance.AttachFollowTarget(cachedTransform, 12f, 8f, 50f, 999, true, 5f);
    }

    public override void ShowItem(Vector3 position)
    {
        base.ShowItem(position);
        particleObj.Play();
        m_isStart = true;
        // The timers and distance are reset so that a reused object waits the full delay again.
        m_delayTimer = 0;
        m_moveDistance = 0;
        m_delayHideTimer = 0;
    }

    public override void Attack()
    {
        List<TObject> targetObjects = ObjectManager.Instance.GetAreaInUnit(targetType, range, m_targetPosition.x);
        for (int i = 0; i < targetObjects.Count; i++)
        {
            targetObjects[i].OnDamage(Mathf.RoundToInt(damage), isPowful);
        }
    }

    float m_delayTimer = 0;
    float m_delayHideTimer = 0;
    private void Update()
    {
        if (m_isStart)
        {
            m_delayTimer += Time.deltaTime;
            if (m_delayTimer > m_delayTime)
            {
                // Against the enemy, the storm moves toward positive x and cannot pass
                // enemyBaseCamp.leftXPos. Against the player, it moves toward negative x and
                // cannot pass playerBaseCamp.rightXPos. At 8 units per second, a 0.02 second frame
                // gives a step of 0.16.
                float xPos = cachedTransform.position.x + (targetType == TObject.CampType.Enemy ? 1 : -1) * moveSpeed * Time.deltaTime;
                if (targetType == TObject.CampType.Enemy)
                {
                    xPos = Mathf.Min(xPos, ObjectManager.Instance.enemyBaseCamp.leftXPos);
                }
                else
                {
                    xPos = Mathf.Max(xPos, ObjectManager.Instance.playerBaseCamp.rightXPos);

                }

                m_moveDistance = (xPos - cachedTransform.position.x);
                cachedTransform.Translate(new Vector3(m_moveDistance, 0f, 0));

                // The hide timer counts only frames with no movement, so the storm stays 0.5
                // seconds at the base edge before ObjectManager hides it.
                if (m_moveDistance == 0)
                {
                    m_delayHideTimer += Time.deltaTime;
                    if (m_delayHideTimer > m_delayHideTime)
                    {
                        ObjectManager.Instance.HideWindStorm(targetType);
                    }

                }



            }

        }
    }

    public override void HideItem()
    {
        base.HideItem();
        particleObj.Stop();
        particleObj.Clear();
        particleObj.IsAlive();
        m_isStart = false;
        gameObject.SetActive(false);
        CameraManObject.Instance.ReleaseFollowTarget(cachedTransform, true);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (m_isStart)
        {
            if (targetLayer == other.gameObject.layer)
            {
                // The TObject is looked up on the parent of the collider's object, not on the
                // collider's own object.
                TObject target = other.transform.parent.gameObject.GetComponent<TObject>();
                if (target)
                {
                    CFSM.SendFSMMessage(target, FSM_INPUT.FSM_INPUT_ID_FLY, 0f, null);
                }
            }
        }
    }

}
