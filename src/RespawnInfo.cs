/*
 * Tracks one unit's respawn cooldown. StartDelay begins it, UpdateTimer is called each frame to
 * advance it and report the remaining fraction, and StopDelay ends it, resetting the timer and
 * notifying the end listener.
 */
using UnityEngine;

public class RespawnInfo
{
    public delegate void RespawnDelayStart();
    public delegate void RespawnDelayUpdate(float time);
    public delegate void RespawnDelayEnd();

    RespawnDelayStart   m_delayStart = null;
    RespawnDelayUpdate  m_delayUpdate = null;
    RespawnDelayEnd     m_delayEnd = null;

    public RespawnInfo(Unit unitItem, float respawnTime, int price = 0)
    {
        this.unitItem = unitItem;
        unitID = unitItem.unitID;
        this.respawnTime = respawnTime;
        respawnTimer = 0.0f;
        this.price = price;
        isDelay = false;
    }

    /// <summary>
    /// Copies unit, id, time and price but not the listeners, and starts idle with a zero timer.
    /// </summary>
    public RespawnInfo(RespawnInfo other)
    {
        this.unitItem = other.unitItem;
        this.unitID = other.unitID;
        this.respawnTime = other.respawnTime;
        this.respawnTimer = 0.0f;
        this.price = other.price;
        this.isDelay = false;
    }

    public Unit unitItem { get; private set; }
    public int unitID { get; private set; }
    public int price { get; private set; }

    public float respawnTimer { get; private set; }

    public float respawnTime { get; private set; }
    public bool isDelay { get; private set; }

    public UnitData unitData
    {
        get { return UnitTable.GetUnitData(unitID); }
    }

    public float GetDelayPercent()
    {
        return Mathf.Clamp(respawnTimer / respawnTime, 0.0f, 1.0f);
    }

    /// <summary>
    /// Reports the remaining fraction: with respawnTime 4 and 1 s elapsed, it passes 0.75. The
    /// delay ends only once the timer strictly exceeds respawnTime.
    /// </summary>
    public void UpdateTimer()
    {
        if (isDelay)
        {
            respawnTimer += Time.deltaTime;

            if (m_delayUpdate != null)
            {
                m_delayUpdate(1f - Mathf.Min(respawnTimer / respawnTime, 1));
            }

            if (respawnTimer > respawnTime)
            {
                StopDelay();
            }
        }
    }

    /// <summary>
    /// Repeated calls while delayed do nothing and do not restart the timer.
    /// </summary>
    public void StartDelay()
    {
        if (isDelay == true)
        {
            return;
        }
        isDelay = true;
        if (m_delayStart != null)
        {
            m_delayStart();
        }
    }

    /// <summary>
    /// Replaces all three listeners, and any omitted argument clears its listener.
    /// </summary>
    public void SetEventListener(RespawnDelayStart startListener = null, RespawnDelayUpdate updateListener = null, RespawnDelayEnd endListener = null)
    {
        m_delayStart = startListener;
        m_delayUpdate = updateListener;
        m_delayEnd = endListener;
    }

    /// <summary>
    /// The end listener fires only on an actual change from delayed to idle.
    /// </summary>
    public void StopDelay()
    {
        if (isDelay == true)
        {
            isDelay = false;
            respawnTimer = 0.0f;
            if (m_delayEnd != null)
            {
                m_delayEnd();
            }
        }
    }
}
