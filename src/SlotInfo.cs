/// <summary>
/// One slot-machine entry. slotId adds the entity id to the type's base value, so unit 25 becomes
/// 100025, and imgPath comes from the unit or item tables or from a fixed slot-machine sprite.
/// </summary>
public class SlotInfo {
	public enum SlotType
	{
		unit = 100000,
		item = 200000,
		gold = 300000,
		stone = 400000,
		none = 400001,
	}
	
	public string imgPath;
	public SlotType type;
	public int slotId;
	
	public SlotInfo(){
		
	}
	
	public SlotInfo(SlotType type, int entityid){
		slotId = (int)type + entityid;
		this.type = type;
		
		switch(type){
		case SlotType.unit:
			UnitData unitData = UnitTable.GetUnitData(entityid);
			// An unknown unit leaves imgPath null, and the none type never sets it.
			if(unitData != null) imgPath = string.Format("Character/{0}_{1}_large", unitData.model, unitData.skin);
			break;
		case SlotType.item:
			ItemData itemData = ItemTable.itemDataList[entityid];
			if(itemData != null) imgPath = string.Format("Item/item_{0}", itemData.itemIcon);
			break;
		case SlotType.gold:
			imgPath = string.Format("Slotmachine/slotmachine_gold");
			break;
		case SlotType.stone:
			imgPath = string.Format("Slotmachine/slotmachine_godstone");
			break;
		}
	}
}
