/*
 * Shows a drop-down of sort choices for an inventory window and holds the chosen criterion and
 * direction. Each change updates the icons through Refresh and then calls targetWindow.SortItem;
 * choosing a criterion also closes the list. Opening and closing play the same ListShow animation
 * forward or backward, and m_isShowUI records which way it last played.
 */
using UnityEngine;

public class UnitSortUI : MonoBehaviour {
	/// <summary> 정렬 기준 </summary>
	public enum SortItem
	{
		Grade,			// 레어도순
		Level,			// 레벨순
		Recent,			// 최근
		UnitType,		// 타입순

		OutOfIndex
	}

	/// <summary> 정렬 타입 </summary>
	public enum SortType
	{
		Ascending,	// 오름차순
		Descending	// 내림차순
	}
	/// <summary>
	/// These start as Grade and Ascending in Awake and change only through ChangeSortItem and
	/// ChangeSortType.
	/// </summary>
	public SortItem sortItem { get; private set; }
	public SortType sortType { get; private set; }

	public GameObject BackPanel;
	public GameObject listObject;
	public InventoryScrollWindow targetWindow;
	public Animation listAnimation;

	public UISprite sortItemIcon;
	public UISprite sortTypeIcon;
	public UISprite[] sortItems;
	public UISprite[] selectCheckIcons;

	bool m_isShowUI;

	void Awake()
	{
		sortItem = SortItem.Grade;
		sortType = SortType.Ascending;
		
		SetHide();
	}

	public void ShowUI()
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );
		Refresh();

		// Calling this while the list is open closes it instead, so one button toggles the list.
		if (m_isShowUI == false)
		{
			m_isShowUI = true;

			BackPanel.SetActive(true);
			listObject.SetActive(true);

			listAnimation["ListShow"].speed = 1.8f;

			listAnimation.Play ("ListShow");
		}
		else
		{
			HideUI();
		}
	}

	public void AnimationStart()
	{
		// Sets both objects to match m_isShowUI. HideUI itself does not deactivate them; only this
		// method or SetHide does.
		BackPanel.SetActive(m_isShowUI);
		listObject.SetActive(m_isShowUI);
	}

	public void HideUI()
	{
		if (m_isShowUI)
		{
			m_isShowUI = false;

			// Plays ListShow backward from its last frame, faster than the opening animation.
			listAnimation["ListShow"].speed = -2.6f;
			listAnimation["ListShow"].time = listAnimation["ListShow"].length;

			listAnimation.Play ("ListShow");
		}
	}
	
	public void SetHide()
	{
		BackPanel.SetActive(false);
		listObject.SetActive(false);
	}
	
	
	public void ChangeSortItemForGrade()
	{
		ChangeSortItem(SortItem.Grade);
	}

	public void ChangeSortItemForLevel()
	{
		ChangeSortItem(SortItem.Level);
	}

	public void ChangeSortItemForRecent()
	{
		ChangeSortItem(SortItem.Recent);
	}

	public void ChangeSortItemForUnitType()
	{
		ChangeSortItem(SortItem.UnitType);
	}
	
	
	public void ChangeSortItem(SortItem sortItem)
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );

		this.sortItem = sortItem;
		Refresh();

		targetWindow.SortItem();
		HideUI();
	}

	public void ChangeSortType()
	{
		SoundManager.instance.PlayUISound( SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString() );

		// Flips the direction and leaves the list open, unlike a criterion change, which closes
		// it.
		if (sortType == SortType.Ascending)
		{
			sortType = SortType.Descending;
		}
		else
		{
			sortType = SortType.Ascending;
		}

		Refresh();

		targetWindow.SortItem();
	}





	public void Refresh()
	{		
		switch (sortItem)
		{
			case SortItem.Grade :
				sortItemIcon.spriteName = "sort_grade";
				sortItemIcon.color = new Color(1f, 0.8314f, 0f);
				break;

			case SortItem.Level :
				sortItemIcon.spriteName = "sort_level";
				sortItemIcon.color = new Color(1f, 0.8314f, 0f);
				break;

			case SortItem.Recent :
				sortItemIcon.spriteName = "sort_recent";
				sortItemIcon.color = new Color(1f, 0.8314f, 0f);
				break;

			case SortItem.UnitType :
				sortItemIcon.spriteName = "sort_unittype";
				sortItemIcon.color = new Color(1f, 0.8314f, 0f);
				break;
		}


		if (sortType == SortType.Ascending)
		{
			sortTypeIcon.spriteName = "sort_high";
			sortTypeIcon.GetComponent<UIButton>().normalSprite = "sort_high";		// 스프라이트 변경이 자동으로 적용이 안되고 근무가 버튼이라 UIbutton 변경해줌.
		}
		else
		{
			sortTypeIcon.spriteName = "sort_low";
			sortTypeIcon.GetComponent<UIButton>().normalSprite = "sort_low";
		}
		
		
		// Both arrays are indexed by the SortItem value, so their order must match the enum, and
		// selectCheckIcons must be at least as long as sortItems. OutOfIndex has no switch case
		// above and leaves sortItemIcon unchanged.
		for (int i = 0 ; i < sortItems.Length ; i++)
		{
			if (i == (int)sortItem)
			{
				sortItems[i].color = new Color(1f, 0.8314f, 0f);
				selectCheckIcons[i].gameObject.SetActive(true);
			}
			else
			{
				sortItems[i].color = new Color(1f, 1f, 1f);
				selectCheckIcons[i].gameObject.SetActive(false);
			}
		}
	}
}
