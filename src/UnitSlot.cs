/*
 * Draws one lobby unit slot: a unit's icon, level, cost and either grade stars or an experience
 * bar, or for an empty slot a drag target or a purchasable-slot prompt. _ApplyData records the
 * unit's level when drawn; after the unit's data changes, Calc animates the bar from that recorded
 * level to the new one, and isCalc reports when it is finished. OnClickItem either sends the unit
 * to the main slot or, on a locked empty slot, starts a slot purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitSlot : LobbyUI 
{
	public enum ShowType {
		Grade,
		Exp
	}
	/// <summary>
	/// Slot position: 0 shows the captain icon when empty, and positions at or above the owned slot
	/// count are locked.
	/// </summary>
	public int index = 0;
	public ShowType showType = ShowType.Grade;
	
	Unit m_unitItem;
	Unit m_selectUnit;

	public GameObject unitInfoObject;
	public GameObject unitCaptainIcon;

	public AlignTools starAlignTool;
	UISprite[] m_gradeStars;
	
	public UISlider unitExpSlider;

	public UITexture unitIcon;
	public UILabel unitLv;
	
	public UILabel unitEnergy;
	
	public UISprite frontPanel;

	public SkeletonAnimation levelupEffect;

	public LobbyDragUI lobbyDragUI;	
	public SelectUI selectUI;

	/// <summary>
	/// Level at the last _ApplyData, from which StartCalc measures gained levels; if Refresh runs
	/// between the unit update and Calc, no level-up is shown.
	/// </summary>
	int m_prevUnitLevel = 0;
	float m_prevUnitExp = 0f;

	float progressSpeed = 1f;

	public SkeletonAnimation slotProduct;
	
	public Unit unitItem { 
		get { return m_unitItem; }
	}

	public Unit selectUnit { 
		get { return m_selectUnit; }
	}

	void Awake () 
	{
		if(starAlignTool != null) {
			m_gradeStars = new UISprite[starAlignTool.AlignItems.Count];
			for(int i = 0; i < m_gradeStars.Length; i++) {
				m_gradeStars[i] = starAlignTool.AlignItems[i].gameObject.GetComponent ("UISprite") as UISprite;
			}
		}
	}

	/// <summary>
	/// Selection is compared by reference; null clears the highlight.
	/// </summary>
	public void SetSelect(Unit selectUnit) {
		m_selectUnit = selectUnit;
		if(m_selectUnit != null && m_selectUnit == m_unitItem) {
			selectUI.ShowUI ();
		} else {
			selectUI.HideUI ();
		}
	}

	public void SetUnitItem(Unit unitItem) {
		m_unitItem = unitItem;
		if(lobbyDragUI) {
			lobbyDragUI.SetInventoryItem (unitItem);
		}
	}
	
	public override void ShowUI(object param) {
		Unit item = null;
		if(param is Unit) {
			item = (Unit)param;
			SetUnitItem(item);
		}
			
		ShowUI ();
	}

	public override void ShowUI()
	{
		_ApplyData();
	}
	
	public override void HideUI() {
		m_unitItem = null;
		lobbyDragUI.SetInventoryItem (null);
	}
	
	public override void Refresh ()
	{
		_ApplyData();
	}
	bool m_isCalc = false;

	public bool isCalc {
		get {return m_isCalc;}
	}

	public void Calc() {
		// An inactive object cannot run coroutines, so the animation is skipped and the slot
		// counts as finished.
		m_isCalc = false;
		if(gameObject.activeSelf) {
			StartCoroutine(StartCalc());
		} else {
			m_isCalc = true;
		}
	}

	IEnumerator StartCalc() {
		int prevLv = m_prevUnitLevel;
		// Starts from the bar's current fill, which _ApplyData sets only in the Exp show type.
		float currentProgress = unitExpSlider.value;
		
		int levelUpCount = 0;
		
		// Example: recorded level 2 with the bar at 0.6 and the unit now at level 3 with 30% fill
		// give a target of 1.3; at 1.0 the label turns to 3, and the bar ends at 0.3.
		float totalProgress = (unitItem.level - prevLv) + unitItem.GetExpPercent(unitItem.exp, unitItem.level);
		// The exact float comparison terminates because Mathf.Min lands on totalProgress exactly.
		while(currentProgress != totalProgress) {
			currentProgress = Mathf.Min(currentProgress + Time.deltaTime * progressSpeed, totalProgress);
			unitExpSlider.value = currentProgress % 1f;
			if(levelUpCount < Mathf.FloorToInt(currentProgress)) {
				levelUpCount = Mathf.FloorToInt(currentProgress);
				if(levelupEffect != null) {
					// _ApplyData hides the effect, so the sound plays on the first crossed level
					// only, while the animation restarts on each one.
					if(!levelupEffect.gameObject.activeSelf) {
						levelupEffect.gameObject.SetActive(true);
						SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.level_up.ToString (), false);
					}
					levelupEffect.state.SetAnimation(0, "animation", false);
				}

				// Capped so the label never exceeds max level; on reaching it the bar is filled
				// and the loop exits early.
				int nextLevel = Mathf.Min (prevLv + levelUpCount, unitItem.GetMaxLevel());
				unitLv.text = string.Format("{0}", nextLevel);
				unitEnergy.text = string.Format("{0}", m_unitItem.GetSpendResource(nextLevel));
				
				if(prevLv + levelUpCount >= unitItem.GetMaxLevel()) {
					unitExpSlider.value = 1f;
					break;
				}
			}
			yield return null;
		}
		
		m_isCalc = true;
	}
	
	void _ApplyData() 
	{
		if(levelupEffect != null) {
			levelupEffect.gameObject.SetActive(false);
		}

		if(m_unitItem != null && m_unitItem.unitData != null) {
			if(slotProduct != null) {
				slotProduct.gameObject.SetActive(false);
			}

			unitInfoObject.SetActive(true);
			
			// The captain icon marks the unit equipped in slot 0, compared by reference.
			unitCaptainIcon.gameObject.SetActive(m_unitItem == User.myInfo.equipSlot.unitSlots[0]);

			// Baseline for the next Calc.
			m_prevUnitLevel = m_unitItem.level;
			m_prevUnitExp = m_unitItem.exp;
			unitLv.text = string.Format("{0}", m_unitItem.level);	

			unitEnergy.text = string.Format("{0}", m_unitItem.GetSpendResource());
			
			int grade = m_unitItem.GetGrade ();
			if(showType == ShowType.Grade) {
				starAlignTool.gameObject.SetActive(true);
				if(unitExpSlider) {
					unitExpSlider.gameObject.SetActive (false);
				}
			
				if(m_gradeStars != null) {
					for(int i = 0; i < grade && i < m_gradeStars.Length; i++) {
						m_gradeStars[i].gameObject.SetActive(true);
					}
					for(int i = grade; i < m_gradeStars.Length; i++) {
						m_gradeStars[i].gameObject.SetActive(false);
					}
				}
			} else {
				if(starAlignTool) {
					starAlignTool.gameObject.SetActive(false);
				}
				unitExpSlider.gameObject.SetActive(true);
				unitExpSlider.value = m_unitItem.GetExpPercent(m_unitItem.exp, m_unitItem.level);
			}
			
			unitIcon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", m_unitItem.unitData.model, m_unitItem.unitData.skin));
			unitIcon.MakePixelPerfect();
						
			frontPanel.spriteName = "slot_front";

			if(starAlignTool) {
				starAlignTool.SetAllign();
			}
			
			if(selectUI) {
				if(m_selectUnit != null && m_selectUnit == m_unitItem) {
					selectUI.ShowUI ();
				} else {
					selectUI.HideUI ();
				}
			}
		} else {
			// Only the slot at index 5 shows the new-slot prompt with a looping animation, and
			// only while it is not yet owned.
			if(index == 5 && User.myInfo.equipSlot.slotNumber <= index) {
				frontPanel.spriteName = "slot_new";
				if(slotProduct != null) {
					slotProduct.gameObject.SetActive(true);
					slotProduct.state.ClearTracks();
					slotProduct.state.SetAnimation(0, "animation", true);
				}
			} else {
				if(slotProduct != null) {
					slotProduct.gameObject.SetActive(false);
				}
				frontPanel.spriteName = "slot_draghere";
			}
			unitCaptainIcon.gameObject.SetActive(index == 0);
			if(selectUI) {
				selectUI.HideUI ();
			}
			unitInfoObject.SetActive(false);
		}
	}

	public void Skip() {
		// Doubles the fill speed of a running or later Calc.
		progressSpeed = 2f;
	}

	public void OnClickItem () 
	{
		if(m_unitItem != null && m_unitItem.unitData != null) {
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString (), false);
            UIMessageManager.SendUIMessage(UIMessageID.MyRoomChangeMainSlot, m_unitItem);
		} else {
			// An empty slot at or above the owned slot count is locked and can be bought.
			if(User.myInfo.equipSlot.slotNumber <= index) {
				ProductData productData = null;
				
				// Uses the first slot product in the table.
				foreach(ProductData data in ProductTable.itemDataList) {
					if(data.productType == ProductData.ProductType.Slot) {
						productData = data;
						break;
					}
				}
				
				if(productData != null) {
					// Too little stone shows a warning whose text key is "Shortage" followed by
					// the price type name.
					if(User.myInfo.wealth.stone < productData.price) {
						InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", productData.priceType.ToString())), true);
					} else {
						EarthKeeperPopupUI.ShowPricePopup
							(
							LangPack.Get("BuySlot"), productData.priceType, productData.price, 
							()=>{ 
								// Sent only when the price popup is confirmed.
								UIMessageManager.SendUIMessage(UIMessageID.BuySlot, 2000);
							}, 
							null, 
							LobbyUIManager.Instance.uiCamera.transform
							);
					}
				} else {
					SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString (), false);
				}

			} else {
				// An empty unlocked slot does nothing beyond the fail sound.
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString (), false);
			}
		}
	}
}
