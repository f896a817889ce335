/// <summary>
/// Wraps one CollectData so a collection page grid row can hold it.
/// </summary>
public class CollectionPageData : ListDataBase
{
    public CollectData CollectionPageItem;
    public CollectionPageData(CollectData item)
    {
        CollectionPageItem = item;
    }
}
