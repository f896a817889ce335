/*
 * Shows one collection group as a row of unit icons, graying and locking those the player has not
 * collected. It also sends a reward request that refreshes the lobby UI when the server answers.
 */
using UnityEngine;

public class CollectionPageObject : ListObjectBase
{
    public UnitInfoUI[] unitInfoUIs;
    public UISprite[] lockIcon;
    public AlignTools alignTool;

    private CollectionPageData collectionPageData { get { return (CollectionPageData)data; } }

    public override void setLoad()
    {
        // lockIcon must be at least as long as unitInfoUIs, since each slot indexes both arrays.
        for (int i = 0; i < unitInfoUIs.Length; ++i)
        {
            if (i < collectionPageData.CollectionPageItem.unitList.Length)
            {
                int id = collectionPageData.CollectionPageItem.unitList[i];
                // An id missing from the collected-unit dictionary is drawn gray with its lock
                // shown.
                bool isGray = !User.myInfo.unitCollectIds.ContainsKey(id);
                unitInfoUIs[i].ShowUI(UnitTable.GetUnitData(id), 22, isGray);
                lockIcon[i].gameObject.SetActive(isGray);
            }
            else
            {
                // Slots beyond the group's unit list get null data and no lock icon.
                unitInfoUIs[i].ShowUI(null, 22, false);
                lockIcon[i].gameObject.SetActive(false);
            }
        }
        alignTool.SetAllign();
    }

    public void OnClickReward()
    {
        // The row's index is the page's place in CollectTable, which isCompleteCollect takes.
        if (User.myInfo.isCompleteCollect(index))
        {
            // The callback ignores the HTTP status and result and refreshes the whole lobby UI
            // either way.
            User.RequestCollectReward(collectionPageData.CollectionPageItem.groupId, (HttpManager.HttpStatus httpStatus, JSONObject result) => LobbyUIManager.Instance.Refresh());
        }
    }
}
