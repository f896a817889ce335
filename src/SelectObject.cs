/*
 * Shows one grid row as three sub-slots, each fed the shared SelectWindow and one entry from a
 * SelectObjectData, which holds up to three entries built by SelectGrid.
 */
using UnityEngine;

public class SelectObject : ListObjectBase
{
    public SelectSubObject[] selectSubObject;

    private SelectObjectData selectObjectData { get { return (SelectObjectData)data; } }
    private ListDataBase[] inventoryItems { get { return selectObjectData.inventoryItems; } }
    private SelectWindow selectWindow { get { return selectObjectData.selectWindow; } }

    public override void setLoad()
    {
        // All three slots are set every time, and null entries from a short last row are passed on
        // as they are, so selectSubObject needs at least three elements.
        for (int i = 0; i < 3; i++)
        {
            selectSubObject[i].SetData(selectWindow, inventoryItems[i]);
        }
    }
}

/// <summary>
/// Fixed three-entry row; unused slots hold null.
/// </summary>
public class SelectObjectData : ListDataBase
{
    private ListDataBase[] m_inventoryItems;
    private SelectWindow m_selectWindow;

    public SelectObjectData(SelectWindow selectWindow, ListDataBase item1, ListDataBase item2, ListDataBase item3)
    {
        m_selectWindow = selectWindow;
        m_inventoryItems = new ListDataBase[3] { item1, item2, item3 };
    }

    public ListDataBase[] inventoryItems
    {
        get { return m_inventoryItems; }
    }

    public SelectWindow selectWindow
    {
        get { return m_selectWindow; }
    }
}
