/*
 * Grid row that hands each entry of its InventoryData, together with the row's scroll window, to
 * the matching InventoryItemObject.
 */
using UnityEngine;

public class InventoryObject : ListObjectBase
{

    public InventoryItemObject[] inventoryItemObject;
    
    private InventoryData inventoryData
    {
        get
        {
            return (InventoryData)data;
        }
    }

    private ListDataBase[] inventoryItems
    {
        get
        {
            return inventoryData.InventoryItems;
        }
    }

    private InventoryScrollWindow inventoryScrollWindow
    {
        get
        {
            return inventoryData.inventoryScrollWindow;
        }
    }
    
    public override void setLoad()
    {
        for (int i = 0; i < inventoryItemObject.Length; i++)
        {
            // Entries are matched by index, so the row must hold at least as many entries as there
            // are item objects; the grid makes each row rowCount long.
            inventoryItemObject[i].SetUnitItem(inventoryScrollWindow, inventoryItems[i]);
        }
    }
}
