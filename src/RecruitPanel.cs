using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The slot machine of the recruit screen: one reel (a UITexture) per drawn unit. ShowUI sets it up
/// for a slot machine product and the units the draw gave; StartSlot spins the reels through the
/// large pictures of the units that product can give, and stops them one after another, left to
/// right, on the drawn units. When the last reel stops, the close button appears.
/// </summary>
public class RecruitPanel : LobbyUI
{
	public UITexture[] slotImages;
	public GameObject closeButton;

	public float spinInterval = 0.05f;		// seconds a picture stays while a reel spins
	public float spinTime = 1.0f;			// the first reel stops after this many seconds
	public float stopInterval = 0.5f;		// each next reel stops this much later

	private int[] m_resultUnitIds;
	private List<int> m_spinUnitIds = new List<int>();

	private bool m_isSpin = false;
	private float m_spinTimer = 0f;
	private float m_imageTimer = 0f;
	private int m_stopCount = 0;

	/// <summary>
	/// productId is the SlotMachineTable id of the product drawn; resultUnitIds the units the draw
	/// gave, one a reel, so there must be no more of them than reels. Reels beyond them are hidden.
	/// </summary>
	public void ShowUI(int productId, int[] resultUnitIds)
	{
		gameObject.SetActive(true);

		m_resultUnitIds = resultUnitIds;

		// The reels show the units the product can give (its grade range, drawable units only)
		// and the drawn ones.
		SolmeVia.SlotData slotData = SlotMachineTable.itemDataList[productId];
		m_spinUnitIds.Clear();
		foreach (UnitData unitData in UnitTable.playerUnitDataList.Values)
		{
			if (unitData.isDrawUnit && unitData.grade >= slotData.minGrade && unitData.grade <= slotData.maxGrade)
			{
				m_spinUnitIds.Add(unitData.unitID);
			}
		}
		for (int i = 0; i < resultUnitIds.Length; i++)
		{
			if (!m_spinUnitIds.Contains(resultUnitIds[i]))
			{
				m_spinUnitIds.Add(resultUnitIds[i]);
			}
		}

		for (int i = 0; i < slotImages.Length; i++)
		{
			slotImages[i].gameObject.SetActive(i < resultUnitIds.Length);
			if (i < resultUnitIds.Length)
			{
				_SetSlotImage(i, _GetSpinUnitId());
			}
		}

		closeButton.SetActive(false);
		m_isSpin = false;
	}

	public void StartSlot()
	{
		m_isSpin = true;
		m_spinTimer = 0f;
		m_imageTimer = 0f;
		m_stopCount = 0;
	}

	void Update()
	{
		if (m_isSpin)
		{
			m_spinTimer += Time.deltaTime;
			m_imageTimer += Time.deltaTime;

			// Example: with spinTime 1 and stopInterval 0.5, three reels stop at 1, 1.5 and 2
			// seconds.
			while (m_stopCount < m_resultUnitIds.Length && m_spinTimer >= spinTime + stopInterval * m_stopCount)
			{
				_SetSlotImage(m_stopCount, m_resultUnitIds[m_stopCount]);
				m_stopCount++;
			}

			if (m_imageTimer >= spinInterval)
			{
				m_imageTimer = 0f;
				for (int i = m_stopCount; i < m_resultUnitIds.Length; i++)
				{
					_SetSlotImage(i, _GetSpinUnitId());
				}
			}

			if (m_stopCount == m_resultUnitIds.Length)
			{
				m_isSpin = false;
				closeButton.SetActive(true);
			}
		}
	}

	public void OnClickClose()
	{
		UIMessageManager.SendUIMessage(UIMessageID.HideLobbyPopup);
	}

	int _GetSpinUnitId()
	{
		return m_spinUnitIds[Util.Rand(0, m_spinUnitIds.Count - 1)];
	}

	void _SetSlotImage(int index, int unitId)
	{
		SlotInfo slotInfo = new SlotInfo(SlotInfo.SlotType.unit, unitId);
		slotImages[index].mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, slotInfo.imgPath);
	}
}
