using UnityEngine;

/// <summary>
/// The my-team screen's unit lists: the team's own inventory window and the sell window beside it.
/// </summary>
public class MyTeam : LobbyUI
{
    public InventoryScrollWindow inventoryScrollWindow;
    public InventorySellWindow unitSellWindow;

    /// <summary>
    /// Rebuilds both lists, so a unit picked for sale is marked in the team list and shown in the
    /// sell list.
    /// </summary>
    public void RefreshScrollItems()
    {
        inventoryScrollWindow.RefreshScrollItems();
        unitSellWindow.RefreshScrollItems();
    }
}
