/*
 * Holds one grid row of unit slots together with the window that owns them, for CollectUnitObject
 * to read back.
 */
using UnityEngine;

public class CollectUnitData : ListDataBase
{
    /// <summary>
    /// May hold null entries that pad a short last row.
    /// </summary>
    public UnitData[] CollectUnitItems;

    private CollectUnitScrollWindow m_CollectUnitScrollWindow;

    public CollectUnitData( CollectUnitScrollWindow CollectUnitScrollWindow, UnitData[] items)
    {
        m_CollectUnitScrollWindow = CollectUnitScrollWindow;
        CollectUnitItems = items;
    }

    public CollectUnitScrollWindow CollectUnitScrollWindow { get { return m_CollectUnitScrollWindow; } }
}
