/*
 * Draws one recruit slot button: its representative unit art, grade range and slot count text,
 * price and an event mark. ShowUI starts from the inspector fields, overrides them from
 * SlotMachineTable by productID and then from a matching rate-up event, and rebuilds the unit art
 * only when the displayed UnitData changes. Update polls the rate event each frame and reruns
 * ShowUI when it starts or stops, and Refresh also ends in ShowUI. The buttons send BuyChip with
 * productID or open the info popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

public class RecruitButtonUI : LobbyUI
{
	public SlotEventMark eventMark;
	public UILabel recuDescLabel;					//신 소환 종류 표시 레이블
	public AlignTools priceAlign;		//가격 위치 조정을 위한 툴
	public UISprite priceTypeIcon;		//가격 종류 아이콘
	public UILabel priceLabel;			//가격 표시 레이블
	public Vector3 infoPopupPosition;	//정보 창 출력 위치

	public Transform mainUnitParent;	//대표 유닛 출력할 부모 트랜스폼
	private SkeletonAnimation mainUnit;	//대표 유닛 아트	

	public int displayUnitId;			//대표 출력 유닛 ID
	public int productID;				//상품 ID
	public string productName;			//상품 이름
	public int minGrade;				//출력 최소 등급
	public int maxGrade;				//출력 최대 등급
	public int slotCount;				//슬롯 숫자
	/// <summary>
	/// When true, ShowUI and Update return at once and the slot keeps the values set on the
	/// component.
	/// </summary>
	public bool eventSlot;				//이벤트 슬롯 여부

	public Wealth.WealthType priceType = Wealth.WealthType.stone;
	public int priceValue;				//가격

	private bool isEventOn;				//이벤트 실행 여부
	/// <summary>
	/// Last UnitData drawn; lets ShowUI skip recreating the art when nothing changed.
	/// </summary>
	private UnitData currentUnitData;	//현재 출력중이 유닛 정보
	private EventData rateEvent;		//참조중인 이벤트 정보(확정 슬롯용)
	private EventData specialSlotEvent;	//이벤트 슬롯용 이벤트 정보

	public override void ShowUI()
	{
		//코드 기반 이벤트 슬롯은 Show를 무시한다.
		if(eventSlot)
		{
			return;
		}

		base.ShowUI();

		// A productID missing from the table leaves the inspector values in place.
		SolmeVia.SlotData slotData = SlotMachineTable.itemDataList.ContainsKey(productID) ? SlotMachineTable.itemDataList[productID] : null;

		List<EventData> rateUpEvents = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.SlotMachineRateUP) : null;
		rateEvent = null;

		List<EventData> specialSlotEvents = User.myInfo != null ? User.myInfo.GetEventData(EventData.EventType.specialSlotMachine) : null;
		specialSlotEvent = null;
		
		if(slotData != null)
		{
			displayUnitId = slotData.displayUnitId;
			minGrade = slotData.minGrade;
			maxGrade = slotData.maxGrade;
			slotCount = slotData.slotCount;
			priceType = slotData.priceType;
			priceValue = slotData.priceValue;
		}

		if(rateUpEvents != null && rateUpEvents.Count > 0)
		{
			for(int loop = 0; loop < rateUpEvents.Count; loop++)
			{
				// The first rate-up event whose value equals productID wins. Its datas[0] replaces
				// displayUnitId only when below 5000, and the event is kept even when datas is
				// empty.
				if(rateUpEvents[loop].value == productID)
				{
					rateEvent = rateUpEvents[loop];

					if(rateEvent.datas.Count > 0)
					{
						int eventTargetUnitId = rateEvent.datas[0];

						if(eventTargetUnitId < 5000)
						{
							displayUnitId =  eventTargetUnitId;
						}
					}
					break;
				}
			}
		}

		if(specialSlotEvents != null && specialSlotEvents.Count > 0)
		{
			for(int loop = 0; loop < specialSlotEvents.Count; loop++)
			{
				if(specialSlotEvents[loop].value == productID)
				{
					specialSlotEvent = specialSlotEvents[loop];
					break;
				}
			}
		}

		if(eventSlot)
		{
			isEventOn = specialSlotEvent != null && specialSlotEvent.isOnEvent();
		}
		else
		{
			isEventOn = rateEvent != null && rateEvent.isOnEvent();
		}

		// Ids of 5000 or more draw no unit, and any existing art is deactivated.
		if (displayUnitId < 5000)
		{
			UnitData thisUnitData = UnitTable.GetUnitData(displayUnitId);
			// Reference comparison with the last UnitData, so calls from Refresh or Update that
			// keep the same unit do not reload the art. currentUnitData is updated even to null
			// when the table has no entry.
			if (currentUnitData != thisUnitData)
			{
				if(thisUnitData != null)
				{
					//아트 변경
					if (mainUnit != null)
					{
						DestroyImmediate(mainUnit.gameObject);
						mainUnit = null;
					}

					// Frees cached unit prefabs beyond 10 before loading the new one; unloading
					// and the forced GC happen only when that cleanup returns true.
					if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
					{
						Resources.UnloadUnusedAssets();
						System.GC.Collect();
					}

					mainUnit = ResourcesManager.CreateUnit(thisUnitData, 18, mainUnitParent, false);
					if (mainUnit != null)
					{
						mainUnit.gameObject.layer = LayerMask.NameToLayer("UI");
						mainUnit.state.SetAnimation(0, "idle", true);
						Bone centerBone = mainUnit.skeleton.FindBone("center");
						if (centerBone != null)
						{
							// Only X is centred on the center bone; Y stays 0.
							mainUnit.transform.localPosition = new Vector3(-centerBone.X, 0, 0.0f);
						}
					}
				}
				currentUnitData = thisUnitData;
			}
		}
		else if(mainUnit != null)
		{
			mainUnit.gameObject.SetActive(false);
		}
		
		if (eventMark != null)
		{
			if(isEventOn)
			{
				// Missing datas entries of a rate event are shown as 0. If one is not set,
				// the mark shows the special slot's remaining time.
				eventMark.ShowUI(rateEvent != null && rateEvent.datas.Count > 0 ? rateEvent.datas[0] : 0, rateEvent != null && rateEvent.datas.Count > 1 ? rateEvent.datas[1] : 0, rateEvent != null ? rateEvent.RemainTime() : (specialSlotEvent != null ? specialSlotEvent.RemainTime() : 0));
			}
			else
			{
				eventMark.HideUI();
			}
		}

		if(recuDescLabel != null)
		{
			recuDescLabel.text = Util.GetUTF8Encoding(string.Format(LangPack.Get("Recu"), minGrade, maxGrade, slotCount));
		}

		if(priceLabel != null)
		{
			priceLabel.text = string.Format("{0}", priceValue);
		}

		if(priceTypeIcon != null)
		{
			string iconSpriteName = string.Empty;
			// Wealth types other than these three leave the sprite name empty.
			switch (priceType)
			{
			case Wealth.WealthType.gold:
				iconSpriteName = "frame_top_gold";
				break;
			case Wealth.WealthType.friendPoint:
				iconSpriteName = "frame_top_friend";
				break;
			case Wealth.WealthType.stone:
				iconSpriteName = "frame_top_godstone";
				break;
			}

			priceTypeIcon.spriteName = iconSpriteName;
		}
		
		// Runs after the label and icon are set so the alignment uses their new contents.
		priceAlign.SetAllign();
	}

	public override void HideUI()
	{
		base.HideUI();
	}

	public override void Refresh()
	{
		base.Refresh();
		ShowUI();
	}

	public void OnClickBuyButton()
	{
		UIMessageManager.SendUIMessage(UIMessageID.BuyChip, productID);
	}

	public void OnClickInfoButton()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		EarthKeeperPopupUI.ShowRecuInfoPopup(productName, Util.GetUTF8Encoding(string.Format(LangPack.Get("RecruitInfoPopup"), minGrade, maxGrade, slotCount)),
		                                     minGrade, maxGrade, this.transform.parent, infoPopupPosition);
	}

	//이벤트가 실행중일때는 스캐줄 업데이트
	public void Update()
	{
		if(eventSlot)
		{
			return;
		}

		// Only the rate event is polled. When its on-state differs from the cached isEventOn,
		// ShowUI recomputes everything including the mark; while it stays on, only the remaining
		// time is pushed to eventMark.
		if(rateEvent != null)
		{
			if (rateEvent.isOnEvent() != isEventOn)
			{
				ShowUI();
			}
			else if(isEventOn)
			{
				eventMark.UpdateEventTime(rateEvent.RemainTime());
			}
		}
	}
}
