/*
 * Shows a unit's maximum-level details: one icon lit per reinforcement, the base and current max
 * level, the unit description and a help panel that can be opened and closed. ShowUI(param) fills
 * everything from the Unit and resets each icon's alpha. StopAllCoroutines in both ShowUI(param)
 * and HideUI ends any blink started by StartAlphaAnimation. The help panel is closed whenever the
 * info is shown or hidden.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 최대레벨 표시 UI
/// </summary>
public class MaxLevelInfo : LobbyUI {
	

	/***** members *****/
	Unit m_unitItem;
	public UISprite[] reinforcementIcons;
	public GameObject helpObject;
	public UISprite[] helpReinforcementIcons;
	public UILabel helpText;

	public UILabel baseLevel;
	public UILabel currentLevel;
	public UILabel descLabel;

	public override void ShowUI( object param ) {
		base.ShowUI( param );

		// param must be a non-null Unit, because the cast and every read below rely on it.
		m_unitItem = (Unit)param;
		StopAllCoroutines();

		// With reinforcement 2 and five icons, icons 0 and 1 are active and icons 2 to 4 are
		// inactive. The help icons may be fewer than the icons or null, which is why they get a
		// bounds check.
		for(int i=0 ; i<reinforcementIcons.Length ; i++) {
			if(i < m_unitItem.reinforcement ) {
				if(i < helpReinforcementIcons.Length && helpReinforcementIcons[i] != null){
					helpReinforcementIcons[i].spriteName = "maxlevel_2" ;
				}
				reinforcementIcons[i].gameObject.SetActive( true ) ;
			}
			else {
				if(i < helpReinforcementIcons.Length && helpReinforcementIcons[i] != null){

					helpReinforcementIcons[i].spriteName = "maxlevel_1";
				}
				reinforcementIcons[i].gameObject.SetActive( false ) ;
			}
			// Alpha is reset to 1 because a blink may have been stopped partway through a fade.
			reinforcementIcons[i].alpha = 1;
		}

		if(helpText != null) {
			helpText.text = Util.GetUTF16Encoding( string.Format( LangPack.Get( "Status_MaxLevelInfo" ), 4, m_unitItem.reinforcement ) );
		}

		if(this.baseLevel != null) {
			this.baseLevel.text = string.Format("{0}", m_unitItem.GetMaxBaseLevel());
		}
		if(this.currentLevel != null) {
			// From one reinforcement up, the current max level is wrapped in a color tag so it
			// stands apart from the base level.
			if(m_unitItem.reinforcement < 1) {
				this.currentLevel.text = string.Format("{0}", m_unitItem.GetMaxLevel());
			}else {
				this.currentLevel.text = string.Format("[03f302ff]{0}[-]", m_unitItem.GetMaxLevel());
			}
		}

		if(this.descLabel != null) {
			this.descLabel.text = Util.GetUTF16Encoding( m_unitItem.unitData.descript );
		}

		HideHelpUI();
	}

	public override void ShowUI() {
		base.ShowUI();

		if(helpObject != null) {
			helpObject.gameObject.SetActive( false ) ;
		}
	}

	public void ShowHelpUI() {
		if(helpObject != null && !helpObject.gameObject.activeSelf) {
			SoundManager.instance.PlaySound( SoundManager.SoundType.effect , SoundManager.effectSoundName.btn_main.ToString() ) ;
			helpObject.gameObject.SetActive( true ) ;
		}
	}

	public void HideHelpUI() {
		if(helpObject != null && helpObject.gameObject.activeSelf) {
			SoundManager.instance.PlaySound( SoundManager.SoundType.effect , SoundManager.effectSoundName.btn_main.ToString() ) ;
			helpObject.gameObject.SetActive( false ) ;
		}
	}

	public override void HideUI() {
		base.HideUI();
		HideHelpUI();
		StopAllCoroutines();
	}

	void OnChangeLang() {
		if( helpText && m_unitItem ) {
			helpText.text = Util.GetUTF16Encoding( string.Format( LangPack.Get( "Status_MaxLevelInfo" ), 4, m_unitItem.reinforcement ) );
		}
	}

	/// <summary>
	/// endIndex is exclusive and must not exceed reinforcementIcons.Length. Unity does not start
	/// coroutines on an inactive object, so nothing starts in that case.
	/// </summary>
	public void StartAlphaAnimation(int startIndex, int endIndex, float animationTime = 0.5f) {
		if(endIndex < 1) {
			return ;
		}

		if(gameObject.activeInHierarchy) {
			StartCoroutine(AlphaAnimation(startIndex, endIndex, animationTime));
		}
	}

	IEnumerator AlphaAnimation(int startIndex, int endIndex, float animationTime = 0.5f) {
		bool isPlus = false;
		float limitTimer = 0.0f;
		float animationTimer = 0.0f;
		float alpha = 1.0f;
		float t = 0.0f;
		// The loop runs for at least 60 seconds of frame time and then goes on until alpha is back
		// at 1, so the icons end fully visible. With the default 0.5, each cycle fades out over
		// 0.5 s, fades in over 0.5 s, then holds at 1 until the timer passes 0.9 s.
		while(limitTimer < 60.0f || alpha != 1) {
			limitTimer += Time.deltaTime;
			animationTimer += Time.deltaTime;

			if(!isPlus) {
				if(animationTimer < animationTime) {
					t = Ease.sineOut(Mathf.Min( 1, animationTimer / animationTime ));
					alpha = 1.0f - t;
				} else {
					alpha = 0.0f;
				}

				for(int i = startIndex ; i < endIndex ; i++) {
					reinforcementIcons[i].alpha = alpha;
				}

				if(animationTimer > animationTime) {
					animationTimer = 0.0f;
					isPlus = !isPlus;
				}
			}else {
				if(animationTimer < animationTime) {
					t = Ease.sineIn(Mathf.Min( 1, animationTimer / animationTime ));
					alpha = t;
				} else {
					alpha = 1.0f;
				}

				for(int i = startIndex ; i < endIndex ; i++) {
					reinforcementIcons[i].alpha = alpha;
				}

				if(animationTimer > animationTime * 2.0f - 0.1f) {
					animationTimer = 0.0f;
					isPlus = !isPlus;
				}
			}

			yield return null;
		}
	}
}
