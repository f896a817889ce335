/*
 * Shows the stats of one unit passed to ShowUI, with grade stars tinted red for enemy units. While
 * that unit is the one in the first equip slot, Update cycles the attack and HP labels between
 * base values and values scaled by 1.2, dimming and restoring them around each swap. ShowUI,
 * HideUI and _ApplyData reset this cycle so a new unit starts from base values at full alpha.
 */
using UnityEngine;

public class StatusPanel : LobbyUI
{
	private Unit m_unitItem;
	
	public MaxLevelInfo maxLevelInfo;

	public UILabel 		unitName;

	public AlignTools 	unitType;
	public UISprite 	unitTypeIcon;
	public UILabel 		unitTypeLabel;
	
	public UILabel 		unitEnergy;

	public AlignTools starAlignTool;
	private UISprite[] m_gradeStars;

	public UILabel 	unitLevelInfo;
	public ChangeSliderAnimate		unitExpSlider;
	public UILabel 	unitExp;
	
	public UILabel 	unitAttack;
	public UILabel 	unitHP;
	public UILabel 	unitMoveSpeed;
	public UILabel 	unitAttackSpeed;
	public UILabel 	unitCoolTime;
	
	public SkeletonAnimation showEffect;

	/// <summary>
	/// Counts at twice real time: the idle wait ends at 3 (1.5 seconds) and a fade runs from 0 to 1
	/// (0.5 seconds).
	/// </summary>
	private float fadeTimer = 0f;
	private bool isFading = false;
	
	/// <summary>
	/// Which of the two values the labels show after the current fade; it flips when each fade
	/// starts.
	/// </summary>
	private bool isShowCaptainStatus = false;
	/// <summary>
	/// Set when a fade starts and cleared at its midpoint, so the text is rewritten exactly once
	/// per fade.
	/// </summary>
	private bool changeValue = false;

	void Awake () 
	{
		m_gradeStars = new UISprite[starAlignTool.AlignItems.Count];
		for(int i = 0; i < m_gradeStars.Length; i++) {
			m_gradeStars[i] = starAlignTool.AlignItems[i].gameObject.GetComponent ("UISprite") as UISprite;
		}
	}
	
	public override void ShowUI (object param){
		gameObject.SetActive(true);
	    Unit item = null;
        if (param is Unit)
        {
            item = (Unit)param;
        }

		m_unitItem = item;
		// Optional references are checked so the panel also works where they are not assigned.
		if(maxLevelInfo) {
			maxLevelInfo.ShowUI(m_unitItem);
		}
		_ApplyData();
		
		if(showEffect != null) {
			showEffect.gameObject.SetActive(true);
			showEffect.state.ClearTracks();
			showEffect.state.SetAnimation(0, "animation", false);
		}
		
		isFading = false;
		fadeTimer = 0f;
		isShowCaptainStatus = false;
		changeValue = false;
	}
	
	public override void HideUI (){
		gameObject.SetActive(false);
		
		if(maxLevelInfo) {
			maxLevelInfo.HideUI();
		}
		
		if(showEffect != null) {
			showEffect.gameObject.SetActive(false);
		}
		
		m_unitItem = null;
		isFading = false;
		fadeTimer = 0f;
		isShowCaptainStatus = false;
		changeValue = false;
	}
	
	public override void Refresh ()
	{
		_ApplyData();
	}
 
	void _ApplyData() 
	{
		if(m_unitItem != null && m_unitItem.unitData != null) {
			unitName.text = m_unitItem.GetUnitName ();
			unitTypeIcon.spriteName = m_unitItem.GetUnitTypeIconName();
			unitTypeLabel.text = string.Format("{0}", m_unitItem.GetUnitTypeText ());
			unitType.SetAllign();
				
			unitEnergy.text = string.Format("{0}", m_unitItem.GetSpendResource());
			
			unitExpSlider.SetValue(m_unitItem.GetExpPercent(m_unitItem.exp, m_unitItem.level));
			unitExp.text = string.Format("{0}", Mathf.FloorToInt(unitExpSlider.CurrentValue * 100));
			
			int grade = m_unitItem.GetGrade ();
			// Stars up to the grade are shown and the rest hidden; a grade above the star count
			// fills every star.
			for(int i = 0; i < grade && i < m_gradeStars.Length; i++) {
                m_gradeStars[i].gameObject.SetActive(true);
                if (m_unitItem.isEnemy)
                {
                    m_gradeStars[i].spriteName = "star_medium_red";
                }
                else
                {
                    m_gradeStars[i].spriteName = "star_medium";
                }
            }
			for(int i = grade; i < m_gradeStars.Length; i++) {
				m_gradeStars[i].gameObject.SetActive(false);
			}
			
			starAlignTool.SetAllign ();
			
			unitLevelInfo.text = string.Format("{0}/{1}", m_unitItem.level, m_unitItem.GetMaxLevel());
				
			unitAttack.text = string.Format("{0}", m_unitItem.GetAttack());
			unitHP.text = string.Format("{0}", m_unitItem.GetHitPoint());
			unitMoveSpeed.text = string.Format("{0}", Mathf.RoundToInt(m_unitItem.GetMoveSpeed() * 100));
			unitAttackSpeed.text = string.Format("{0}", m_unitItem.GetAttackSpeedText());
			unitCoolTime.text = m_unitItem.GetDelayTimeText();
			
			// Restores full alpha in case a refresh lands mid-fade.
			unitAttack.alpha = 1;
			unitHP.alpha = 1;
		}
	}
	
	void OnChangeLang() 
	{
		Refresh ();
	}

	void Update() 
	{
		// Only the unit in slot 0 gets the alternating display; other units keep static labels.
		if(m_unitItem != null && m_unitItem == User.myInfo.equipSlot.unitSlots[0]) {
			fadeTimer += Time.deltaTime * 2f;
			if(isFading) {
				if(fadeTimer > 1f) {
					fadeTimer = 0f;
					isFading = false;
					unitAttack.alpha = 1;
					unitHP.alpha = 1;
				} else if(fadeTimer > 0.5f) {
					float ratio = (fadeTimer - 0.5f) / 0.5f;
					unitAttack.alpha = 1 * ratio + 0.2f * (1 - ratio);
					unitHP.alpha = 1 * ratio + 0.2f * (1 - ratio);
					if(changeValue) {
						changeValue = false;
						if(isShowCaptainStatus) {
							// Example: an attack of 50 becomes floor(50 × 1.2) = 60, shown inside
							// a color tag.
							unitAttack.text = string.Format("[1ee81e]{0}[-]", Mathf.FloorToInt(m_unitItem.GetAttack() * 1.2f));
							unitHP.text = string.Format("[1ee81e]{0}[-]", Mathf.FloorToInt(m_unitItem.GetHitPoint() * 1.2f));
						} else {
							unitAttack.text = string.Format("{0}", m_unitItem.GetAttack());
							unitHP.text = string.Format("{0}", m_unitItem.GetHitPoint());
						}
					}
				} else {
					// First half of a fade: alpha drops linearly from 1 to 0.2, so fadeTimer 0.25
					// gives 0.6.
					float ratio = fadeTimer / 0.5f;
					unitAttack.alpha = 1 * (1 - ratio) + 0.2f * ratio;
					unitHP.alpha = 1 * (1 - ratio) + 0.2f * ratio;
				}
			} else {
				// After the idle wait, a fade starts and the values to show are flipped.
				if(fadeTimer > 3f) {
					fadeTimer = 0f;
					isFading = true;
					isShowCaptainStatus = !isShowCaptainStatus;
					changeValue = true;
				}
			}
		}
	}
}
