/*
 * Bundles the setup of a PVP match: player and enemy slot arrays, where each slot pairs an
 * equipped Entity with a slot type, plus the x range, tower count and command center HP.
 */
using UnityEngine;

public class PVPInfo
{
    public float startXPos = 0;

    private PVPSlotInfos[] m_playerSlotInfos = new PVPSlotInfos[21];

    private PVPSlotInfos[] m_enemySlotInfos = new PVPSlotInfos[21];

    
    public PVPInfo(PVPSlotInfos[] playerSlotInfos, PVPSlotInfos[] enemySlotInfos
        , float startXPos, float endXPos, int towerCount, int commandCenterHP)
    {
        // Field initializers run before this body, so the 21-element arrays and the defaults of
        // 30, 1 and 15000 are replaced by the arguments; the arrays are kept by reference, not
        // copied.
        m_playerSlotInfos = playerSlotInfos;
        m_enemySlotInfos = enemySlotInfos;

        this.startXPos = startXPos;
        this.endXPos = endXPos;
        this.towerCount = towerCount;
        this.commandCenterHP = commandCenterHP;
    }
    public PVPSlotInfos[] playerSlotInfos
    {
        get { return m_playerSlotInfos; }
    }
    public PVPSlotInfos[] enemySlotInfos
    {
        get { return m_enemySlotInfos; }
    }

    public float endXPos = 30f;
    public int towerCount = 1;
    public int commandCenterHP = 15000;

    public class PVPSlotInfos
    {
        public Entity equipEntity;
        public int slotType;
    }
}
