/*
 * Animates a unit's level-up result screen. ShowUI takes the unit as it was before gaining
 * experience, looks up its current state in the player's unit list by id, and fills the panel with
 * the old values. Update then pops the panel in, runs the experience bar from the old fill to the
 * new one, and calls _ApplyNextData at each crossed level to animate the next-level stats. IsCalc
 * stays true until the bar reaches its target.
 */
using UnityEngine;

public class StatusLevelUpPanel : LobbyUI 
{
	/// <summary>
	/// Set after the first crossed level so the level-up sound plays once per showing; ShowUI
	/// clears it.
	/// </summary>
	private bool m_isLevelUp = false;
	/// <summary>
	/// Bar target measured in levels: the whole part is the number of levels gained and the
	/// fraction is the new experience fill.
	/// </summary>
	private float m_totalProgress = 0f;
	/// <summary>
	/// Bar position on the same scale as m_totalProgress; it starts at the old fill and rises to
	/// the target.
	/// </summary>
	private float m_currentProgress = 0f;
	
	private Unit m_prevUnitItem = null;
	private Unit m_nextUnitItem = null;

	//	Right 슬릇 부분
	public UILabel 			unitName;
	public MaxLevelInfo		maxLevelInfo;

	public AlignTools 		unitType;
	public UISprite 		unitTypeIcon;
	public UILabel 			unitTypeLabel;

	public AlignTools 		starAlignTool;
	private UISprite[]		m_gradeStars;

	public UILabel 			unitLevelInfo;
	public ChangeSliderAnimate		unitExpSlider;
	public UILabel 					unitExp;
	
	public UILabel 	unitEnergy;

	public UILabel 	unitAttack;
	public UILabel 	unitHP;
	public UILabel 	unitMoveSpeed;
	public UILabel 	unitAttackSpeed;
	public UILabel 	unitCoolTime;

	public ChangeNumberAnimate	nextUnitEnergy;

	public ChangeNumberAnimate	nextUnitAttack;
	public ChangeNumberAnimate	nextUnitHP;
	public ChangeNumberAnimate	nextUnitMoveSpeed;
	
	public UILabel 	nextUnitCoolTIme;
	public UILabel 	nextUnitAttackSpeed;

	public SkeletonAnimation showEffect;

	private bool m_isShow = false;
	private float m_showTimer = 0f;
	private bool m_isShowAnimate = false;

	private bool m_calc = false;

	/// <summary>
	/// Number of whole levels the bar has crossed so far; it is compared with the floor of
	/// m_currentProgress so each new level is detected once.
	/// </summary>
	private int m_levelUpCount = 0;
	
	public float showTime = 0.4f;
	private float m_prefixPlaySpeed = 1f;
	
	public float progressSpeed = 2f;
	
	/// <summary>
	/// Speed multiplier for the pop-in and the bar, passed on to the four animated stat numbers so
	/// they all run at the same pace.
	/// </summary>
	public float PrefixPlaySpeed {
		set {
			m_prefixPlaySpeed = value;
			nextUnitEnergy.PrefixPlaySpeed = value;
			nextUnitAttack.PrefixPlaySpeed = value;
			nextUnitHP.PrefixPlaySpeed = value;
			nextUnitMoveSpeed.PrefixPlaySpeed = value;
		}
	}	
	
	public bool IsCalc {
		get { return m_calc; }
	}
	void Awake () 
	{
		m_gradeStars = new UISprite[starAlignTool.AlignItems.Count];
		for(int i = 0; i < m_gradeStars.Length; i++) {
			m_gradeStars[i] = starAlignTool.AlignItems[i].gameObject.GetComponent ("UISprite") as UISprite;
		}
	}
	
	public override void ShowUI (object param){
		gameObject.SetActive(true);

		PrefixPlaySpeed = 1f;
		m_showTimer = 0f;
		m_levelUpCount = 0;
		
		m_currentProgress = 0f;
		m_totalProgress = 0f;
		m_isLevelUp = false;
		
		Unit item = null;
		if(param is Unit) {
			item = (Unit)param;
			// The passed unit is the old snapshot; the live entry with the same id supplies the
			// new level, experience and stats.
			m_nextUnitItem = User.myInfo.hasUnits[item.id];
			m_currentProgress = item.GetExpPercent(item.exp, item.level);
			// Example: old unit at level 3 with 40% fill and current unit at level 5 with 25% fill
			// give current 0.4 and total (5 - 3) + 0.25 = 2.25.
			m_totalProgress = (m_nextUnitItem.level - item.level) + m_nextUnitItem.GetExpPercent(m_nextUnitItem.exp, m_nextUnitItem.level);
		}
		
		m_prevUnitItem = item;
		
		//	Set UI
		_ApplyData();	

		showEffect.gameObject.SetActive(true);
		showEffect.state.ClearTracks();
		showEffect.state.SetAnimation(0, "animation", false);
		
		m_isShowAnimate = true;
		m_calc = true;
		m_isShow = true;
	}	
	
	public override void HideUI (){
		// Scale is zeroed so the next ShowUI pop-in starts from nothing.
		cachedTransform.localScale = Vector3.zero;
		gameObject.SetActive(false);
		showEffect.gameObject.SetActive(false);

		maxLevelInfo.HideUI();
		
		m_prevUnitItem = null;
		m_isShowAnimate = false;
		m_isShow = false;
	}

	void Update()
	{
		if(m_isShow && m_calc) {
			// The pop-in lasts showTime seconds, scaled by the play speed.
			m_showTimer += Time.deltaTime * m_prefixPlaySpeed;
			if(m_showTimer < showTime) {
				// The first 70% of showTime grows the scale from 0 to 1.1 with a sine ease-in, and
				// the rest settles from 1.1 back to 1 with an ease-out; with showTime 0.4 the
				// overshoot peaks at 0.28 seconds.
				float t = showTime * 0.7f;
				float ratio = 0f;
				
				if(m_showTimer < t) {
					ratio = Ease.sineIn(m_showTimer / t);
					cachedTransform.localScale = Vector3.one * 1.1f * ratio;
				} else {
					ratio = Ease.sineOut((m_showTimer - t) / (showTime - t));
					cachedTransform.localScale = Vector3.one * (1.1f * (1 - ratio) + ratio);
				}
			} else {
				if(m_isShowAnimate) {
					cachedTransform.localScale = Vector3.one;
					m_isShowAnimate = false;
				}
				// Clamped so the bar stops exactly on the target, which lets the equality test
				// below end the animation.
				m_currentProgress = Mathf.Min(m_currentProgress + Time.deltaTime * progressSpeed * m_prefixPlaySpeed, m_totalProgress);
				// In the example above, floors 1 and 2 are reached at progress 1.0 and 2.0,
				// showing levels 4 and 5; the starting 0.4 floors to 0, so nothing fires at first.
				if(m_levelUpCount < Mathf.FloorToInt(m_currentProgress)) {
					m_levelUpCount = Mathf.FloorToInt(m_currentProgress);
					
					// Levels beyond the unit's max level are not shown.
					if(m_prevUnitItem.level + m_levelUpCount <= m_nextUnitItem.GetMaxLevel()) {
						_ApplyNextData(m_prevUnitItem.level + m_levelUpCount);
					} 
				}
				if(m_prevUnitItem.level + m_levelUpCount <= m_nextUnitItem.GetMaxLevel()) {
					// Only the fraction is drawn, so the bar wraps to empty at each level; past
					// max level it stays full.
					unitExpSlider.SetValue(m_currentProgress % 1f);
				} else {
					unitExpSlider.SetValue(1);
				}
				unitExp.text = string.Format("{0}", Mathf.FloorToInt(unitExpSlider.CurrentValue * 100));
				
				// If no experience was gained, current equals total on the first frame after the
				// pop-in and the calculation ends at once.
				if(m_currentProgress == m_totalProgress) {
					m_calc = false;
				}
			}
		}
	}
	
	void _ApplyData() 
	{
		// Fills both columns with the old unit's values; the "next" numbers start equal to the
		// current ones and are animated later by _ApplyNextData.
		if(m_prevUnitItem != null && m_prevUnitItem.unitData != null) {
			unitName.text = m_prevUnitItem.GetUnitName ();
			unitTypeIcon.spriteName = m_prevUnitItem.GetUnitTypeIconName();
			unitTypeLabel.text = string.Format("{0}", m_prevUnitItem.GetUnitTypeText ());
			unitType.SetAllign();

			unitEnergy.text = string.Format("{0}", m_prevUnitItem.GetSpendResource());
				
			unitExpSlider.SetValue(m_prevUnitItem.GetExpPercent(m_prevUnitItem.exp, m_prevUnitItem.level));
			unitExp.text = string.Format("{0}", Mathf.FloorToInt(unitExpSlider.CurrentValue * 100));
				
			int grade = m_prevUnitItem.GetGrade ();
			for(int i = 0; i < grade && i < m_gradeStars.Length; i++) {
				m_gradeStars[i].gameObject.SetActive(true);
			}
			for(int i = grade; i < m_gradeStars.Length; i++) {
				m_gradeStars[i].gameObject.SetActive(false);
			}
			
			starAlignTool.SetAllign ();
			
			// A changed max level or reinforcement means the max level is tinted, the
			// reinforcement change fades in, and attack and HP animate to the new unit's values at
			// the old level.
			if(m_prevUnitItem.GetMaxLevel() != m_nextUnitItem.GetMaxLevel() || m_prevUnitItem.reinforcement != m_nextUnitItem.reinforcement) {
				unitLevelInfo.text = string.Format("{0}/[03f302ff]{1}[-]", m_prevUnitItem.level, m_nextUnitItem.GetMaxLevel());

				maxLevelInfo.ShowUI(m_nextUnitItem);
				maxLevelInfo.StartAlphaAnimation(m_prevUnitItem.reinforcement, m_nextUnitItem.reinforcement, 0.5f);
					
				nextUnitAttack.SetValue((double)m_nextUnitItem.GetAttack(m_prevUnitItem.level));
				nextUnitHP.SetValue((double)m_nextUnitItem.GetHitPoint(m_prevUnitItem.level));
			} else {
				unitLevelInfo.text = string.Format("{0}/{1}", m_prevUnitItem.level, m_nextUnitItem.GetMaxLevel());

				maxLevelInfo.ShowUI(m_nextUnitItem);
					
				// Without that change, next attack and HP show the old values until a level is
				// crossed.
				nextUnitAttack.SetText(m_prevUnitItem.GetAttack(), true);
				nextUnitHP.SetText(m_prevUnitItem.GetHitPoint(), true);
			}
				
			unitAttack.text = string.Format("{0}", m_prevUnitItem.GetAttack());
			unitHP.text = string.Format("{0}", m_prevUnitItem.GetHitPoint());
			unitMoveSpeed.text = string.Format("{0}", Mathf.RoundToInt(m_prevUnitItem.GetMoveSpeed() * 100));
			unitAttackSpeed.text = string.Format("{0}", m_prevUnitItem.GetAttackSpeedText());
			unitCoolTime.text = m_prevUnitItem.GetDelayTimeText();
			
			nextUnitEnergy.SetText(m_prevUnitItem.GetSpendResource(), true);
			nextUnitMoveSpeed.SetText(Mathf.RoundToInt(m_prevUnitItem.GetMoveSpeed() * 100), true);
			nextUnitCoolTIme.text = m_prevUnitItem.GetDelayTimeText();
			nextUnitAttackSpeed.text = string.Format("{0}", m_prevUnitItem.GetAttackSpeedText());
		}
	}
	
	void _ApplyNextData(int level) 
	{
		if(m_prevUnitItem != null && m_prevUnitItem.unitData != null) {
			if(!m_isLevelUp) {
				// Plays only on the first crossed level of a showing.
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.level_up.ToString (), false);
			}
			
			// When the max level changed, the whole "level/max" text is tinted; otherwise only the
			// level number is.
			if(m_prevUnitItem.GetMaxLevel() != m_nextUnitItem.GetMaxLevel()) {
				unitLevelInfo.text = string.Format("[03f302ff]{0}/{1}[-]", level, m_nextUnitItem.GetMaxLevel());
			} else {
				unitLevelInfo.text = string.Format("[03f302ff]{0}[-]/{1}", level, m_nextUnitItem.GetMaxLevel());
			}

			// Each stat animates to the current unit's value at the given level; move speed is
			// shown times 100 and rounded, so 1.25 becomes 125.
			nextUnitEnergy.SetValue((double)m_nextUnitItem.GetSpendResource(level));

			nextUnitAttack.SetValue((double)m_nextUnitItem.GetAttack(level));
			nextUnitHP.SetValue((double)m_nextUnitItem.GetHitPoint(level));
			nextUnitMoveSpeed.SetValue((double)Mathf.RoundToInt(m_nextUnitItem.GetMoveSpeed(level) * 100));
			
			m_isLevelUp = true;
		}
	}
}
