using UnityEngine;

/// <summary>
/// Drag handle of a unit cell or slot: while the object is dragged, dragTarget shows the item set
/// here under the finger, and it is hidden again when the drag ends; an item let go on a handle is
/// handed on as MyTeamDropItem.
/// </summary>
public class LobbyDragUI : MonoBehaviour
{
    public LobbyDragItemUI dragTarget;
    private ListDataBase m_inventoryItem;

    public void SetInventoryItem(ListDataBase inventoryItem)
    {
        m_inventoryItem = inventoryItem;
    }

    void OnDragStart()
    {
        if (m_inventoryItem != null && dragTarget != null)
        {
            dragTarget.SetDragItem(m_inventoryItem);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (m_inventoryItem != null && dragTarget != null && UICamera.currentCamera != null)
        {
            Vector3 position = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = dragTarget.transform.position.z;
            dragTarget.transform.position = position;
        }
    }

    void OnDragEnd()
    {
        if (dragTarget != null)
        {
            dragTarget.HideUI();
        }
    }

    /// <summary>
    /// An item dragged from another handle is let go on this one: the screen that holds this handle
    /// (the team's slots) takes it.
    /// </summary>
    void OnDrop(GameObject go)
    {
        LobbyDragUI dragged = go != null ? go.GetComponent<LobbyDragUI>() : null;
        if (dragged != null && dragged.m_inventoryItem != null)
        {
            UIMessageManager.SendUIMessage(UIMessageID.MyTeamDropItem, dragged.m_inventoryItem, this);
        }
    }
}
