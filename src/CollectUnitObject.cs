/*
 * Binds each row's unit array to its slot objects, slot i showing unit i.
 */
using UnityEngine;

public class CollectUnitObject : ListObjectBase
{
    public CollectUnitItemObject[] CollectUnitItemObject;

    CollectUnitData CollectUnitData { get { return (CollectUnitData)data; } }
    UnitData[] CollectUnitItems { get { return CollectUnitData.CollectUnitItems; } }
    CollectUnitScrollWindow CollectUnitScrollWindow { get { return CollectUnitData.CollectUnitScrollWindow; } }
    
    public override void setLoad()
    {
        // CollectUnitItems must have at least as many entries as there are slot objects, or
        // indexing fails; rows built with rowColumnCount entries meet this when it matches the
        // slot count.
        for (int i = 0; i < CollectUnitItemObject.Length; ++i)
        {
            CollectUnitItemObject[i].SetUnitItem(CollectUnitScrollWindow, CollectUnitItems[i]);
        }
    }
}
