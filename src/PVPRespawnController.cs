/*
 * Plays a list of equipped PVP slots on a timeline. SetAppearEntityInfo turns the slot array into
 * entities with scheduled times, and Update walks that list in order. While the camp is active,
 * alive and the stage is in Play, a timer accumulates. Each due entry either respawns a unit
 * through ObjectManager or triggers an item effect aimed according to the camp's side.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPRespawnController : MonoBehaviour
{
    /// <summary>
    /// One scheduled appearance: the entity and the elapsed time at which it fires. The time is
    /// read and written only through se_appearTime.
    /// </summary>
    public class AppearEntityInfo
    {
        public Entity appearEntity { get; private set; }
        SGuard.CSecureVar<float> se_appearTime = new SGuard.CSecureVar<float>();
        public float appearTime { get { return se_appearTime.Get(); } set { se_appearTime.Set(value); } }

        public AppearEntityInfo(Entity entity, float appearTime)
        {
            appearEntity    = entity;
            this.appearTime = appearTime;
        }
    }

    BaseCampObject m_ownerBaseCampObject = null;
    List<AppearEntityInfo> m_appearEntityInfoList = new List<AppearEntityInfo>();
    public List<AppearEntityInfo> appearEntityInfoList { get { return m_appearEntityInfoList; } private set { m_appearEntityInfoList = value; } }

    /// <summary>
    /// Index of the next entry to fire; every entry before it has already fired.
    /// </summary>
    SGuard.CSecureVar<int> se_appearIndex = new SGuard.CSecureVar<int>();
    public int appearIndex { get { return se_appearIndex.Get(); } set { se_appearIndex.Set(value); } }

    /// <summary>
    /// Accumulates only while Update's conditions hold, so time outside Play, or while the camp is
    /// inactive or dead, does not count toward appearances.
    /// </summary>
    float m_appearTimer = 0.0f;

    /// <summary>
    /// Requires a BaseCampObject on the same GameObject, because Update dereferences it every
    /// frame.
    /// </summary>
    void Start()
    {
        m_ownerBaseCampObject = GetComponent<BaseCampObject>();
    }

    void Update()
    {
        // Once the index passes the last entry the controller stays idle until SetAppearEntityInfo
        // resets it.
        if (m_ownerBaseCampObject.isActive && m_ownerBaseCampObject.isLive && StageManager.Instance.currentState == StageManager.StageState.Play &&
            appearEntityInfoList.Count > appearIndex)
        {
            m_appearTimer += Time.deltaTime;

            // At most one entry fires per frame, so entries due at the same time fire on
            // consecutive frames.
            if (appearEntityInfoList[appearIndex].appearTime <= m_appearTimer)
            {
                // Entities that are neither Unit nor Item, and item types not handled below, still
                // advance the index without any effect.
                if (appearEntityInfoList[appearIndex].appearEntity is Unit)
                {
                    Unit appearUnit = (Unit)appearEntityInfoList[appearIndex].appearEntity;
                    ObjectManager.Instance.RespawnUnit(m_ownerBaseCampObject, appearUnit);
                }
                else if (appearEntityInfoList[appearIndex].appearEntity is Item)
                {
                    Item appearItem = (Item)appearEntityInfoList[appearIndex].appearEntity;
                    // Item effects mirror by camp. The player camp uses the Player sub-states and
                    // fireball, and its wind storm targets the enemy camp. The other camp gets the
                    // Enemy variants and a wind storm on the player. Nuclear is the same for both,
                    // and the item table value is passed as the sub-state parameter.
                    if (m_ownerBaseCampObject.currentCamp == TObject.CampType.Player)
                    {
                        switch ((ItemObject.ItemType)appearItem.itemId)
                        {
                            case ItemObject.ItemType.FireBall:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_fireball_1.ToString(), false);
                                ObjectManager.Instance.ShowFireBall(TObject.CampType.Player);
                                break;
                            case ItemObject.ItemType.StopTime:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_stoptime.ToString(), false);
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerBlizzard, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.Nuclear:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_1.ToString(), false);
                                ObjectManager.Instance.ShowNuclear();
                                break;
                            case ItemObject.ItemType.AttackAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerAttackAura, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.DefenseAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.PlayerDefenceAura, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.WindStorm:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_windstorm.ToString(), false);
                                ObjectManager.Instance.ShowWindStorm(TObject.CampType.Enemy);
                                break;
                        }
                    }
                    else
                    {
                        switch ((ItemObject.ItemType)appearItem.itemId)
                        {
                            case ItemObject.ItemType.FireBall:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_fireball_1.ToString(), false);
                                ObjectManager.Instance.ShowFireBall(TObject.CampType.Enemy);
                                break;
                            case ItemObject.ItemType.StopTime:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_stoptime.ToString(), false);
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.EnemyBlizzard, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.Nuclear:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_nuclear_1.ToString(), false);
                                ObjectManager.Instance.ShowNuclear();
                                break;
                            case ItemObject.ItemType.AttackAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.EnemyAttackAura, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.DefenseAura:
                                StageManager.Instance.ChangeSubState(StageManager.StageSubState.EnemyDefenceAura, ItemTable.itemDataList[appearItem.itemId].value);
                                break;
                            case ItemObject.ItemType.WindStorm:
                                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_windstorm.ToString(), false);
                                ObjectManager.Instance.ShowWindStorm(TObject.CampType.Player);
                                break;
                        }
                    }
                }

                ++appearIndex;
            }
        }
    }

    /// <summary>
    /// Rebuilds the schedule from scratch; index, list and timer are reset, so calling it mid-match
    /// restarts the sequence. Slots without an equipped entity add no entry but still advance the
    /// time.
    /// </summary>
    public void SetAppearEntityInfo(PVPInfo.PVPSlotInfos[] pvpSlotInfos)
    {
        // The first appearance comes one second into the accumulated timer.
        float appearTime = 1.0f;
        int slotType = 0;
        appearIndex = 0;
        appearEntityInfoList.Clear();
        m_appearTimer = 0.0f;

        for (int i = 0; i < pvpSlotInfos.Length; ++i)
        {
            if(pvpSlotInfos[i].equipEntity != null)
            {
                appearEntityInfoList.Add(new AppearEntityInfo(pvpSlotInfos[i].equipEntity, appearTime));
            }

            // The comparison starts against type 0, so a first slot of any other type also adds
            // the change gap. The gap is added after this slot's entry, so it delays the slots
            // that follow, not this one.
            if (slotType != pvpSlotInfos[i].slotType)
            {
                if (pvpSlotInfos[i].slotType == 0)
                {
                    appearTime += 5;
                }
                else
                {
                    appearTime += 10;
                }

                slotType = pvpSlotInfos[i].slotType;
            }

            // Spacing is 3 seconds after a type-0 slot and 10 after any other. Example for
            // equipped slots of types 0, 0, 1, 1: times 1, 4, 7 and 27, because the third slot's
            // type change adds 10 and its own spacing adds another 10.
            appearTime += pvpSlotInfos[i].slotType == 0 ? 3 : 10;
        }
    }
}
