/*
 * Holds one owned item: its entity id, the itemId that selects its ItemTable entry, and the count
 * owned, with itemId and hasCount kept in CSecureVar<int> fields. It can be built from JSON or
 * from three ints.
 */
using UnityEngine;

using SGuard;

public class Item : Entity
{
    protected CSecureVar<int> se_itemId = new CSecureVar<int>();
    protected CSecureVar<int> se_hasCount = new CSecureVar<int>();

    public Item(JSONObject data = null) : base(null)
    {
        if (data != null)
            Init(data);
    }

    /// <summary>
    /// Sets the fields directly without JSON; EquipSlot builds its dummy items this way.
    /// </summary>
    public Item(int id, int itemId, int hasCount)
        : base(null)
    {
        this.id = id;
        this.itemId = itemId;
        this.hasCount = hasCount;
    }

    public int itemId
    {
        get
        {
            return se_itemId.Get();
        }
        protected set
        {
            se_itemId.Set(value);
        }
    }

    /// <summary>
    /// Resolved from ItemTable.itemDataList with itemId as the key on every read.
    /// </summary>
    public ItemData itemData {
        get {
            return ItemTable.itemDataList[itemId];
        }
    }

    public int hasCount
    {
        get
        {
            return se_hasCount.Get();
        }
        protected set
        {
            se_hasCount.Set(value);
        }
    }

    /// <summary>
    /// Missing keys default to itemId 1 and hasCount 0, whereas Update changes only the keys
    /// present.
    /// </summary>
    public override void Init(JSONObject data)
    {
        this.id = data.GetInt("id");
        this.itemId = data.GetInt("itemId", 1);
        this.hasCount = data.GetInt("hasCount", 0);
    }

    public override void Update(JSONObject data)
    {
        if (data.Get("id") != null)
        {
            this.id = data.GetInt("id");
        }

        if (data.Get("itemId") != null)
        {
            this.itemId = data.GetInt("itemId");
        }

        if (data.Get("hasCount") != null)
        {
            this.hasCount = data.GetInt("hasCount");
        }
    }
}
