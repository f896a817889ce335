/// <summary>
/// Holds one collection group: its id, descriptions indexed by the current language, an int list of
/// units, and a reward amount with its reward type stored as a plain int.
/// </summary>
public class CollectData
{
	public CollectData(int groupId, string[] desc_default, int reward, int rewartType, int[] unitList)
	{
		this.groupId = groupId;
		m_desc = desc_default;
		this.unitList = unitList;
		this.reward = reward;
		this.rewartType = rewartType;
	}
	
	public int groupId { get; private set; }
	public string descript { get { return m_desc[(int)LangPack.langType]; } }
	public int[] unitList { get; private set; }
	public int reward { get; private set; }
	public int rewartType { get; private set; }
	
	public string[] m_desc;
}
