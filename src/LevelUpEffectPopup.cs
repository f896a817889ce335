/*
 * Plays a Spine reveal effect for a unit level-up or fusion, then shows a status panel. A ShowUI
 * overload picks the mode and fills three unit slots, _ApplyData spawns one model per filled slot
 * under the matching modelParent, and AnimationStart plays the background animation. Handlers
 * wired in Start drive the rest: any background event during fusion shows slot 2 instead of slot
 * 0, and the background's End callback runs the completion step, which enters Complete.
 * OnClickBackGround then speeds the effect up or closes the popup, and HideUI destroys the models.
 */
using UnityEngine;
using System;
using Spine;

public class LevelUpEffectPopup : LobbyUI
{
	public enum MixType
	{
		LevelUP,
		Fusion,
	}
	public enum EffectState
	{
		Progress,
		Complete,
	}

	public Transform[] modelParent;
	public SkeletonAnimation completeEffect;
	public SkeletonAnimation backGround;
	public StatusPanel statusPanel;
	public StatusLevelUpPanel statusLevelUpPanel;
	public Animation fusionAnimation;

	public bool IsShow { get; private set; }
	private float m_showTime = 0.0f;
	public float effectSkipDelayTime = 0.3f;

	private EffectState m_currentState = EffectState.Progress;
	private MixType m_mixType = MixType.LevelUP;
	/// <summary>
	/// Slots line up by index with models and modelParent; slot 2 is the one shown after the fusion
	/// swap and the one passed to statusPanel.
	/// </summary>
	private Unit[] m_unitItem = new Unit[3];
	public SkeletonAnimation[] models = new SkeletonAnimation[3];


	public void Start()
	{
		backGround.state.Event += CompleteFusion;
		backGround.state.End += CompelteEffect;
	}

	/// <summary>
	/// Ignored while already shown. Only slot 0 is filled, so one model is built; timeScale goes
	/// back to 1 because a skip click may have left it at 3.
	/// </summary>
	public override void ShowUI(object param)
	{
		if (!IsShow)
		{
			m_mixType = MixType.LevelUP;
			gameObject.SetActive(true);
			statusPanel.HideUI();
			statusLevelUpPanel.HideUI();
			completeEffect.gameObject.SetActive(false);
			if (param is Unit)
			{
				m_unitItem[0] = (Unit)param;
			}
			else
			{
				m_unitItem[0] = null;
			}
			m_unitItem[1] = null;
			m_unitItem[2] = null;
			backGround.timeScale = 1.0f;
			_ApplyData();
			AnimationStart();
			modelParent[0].gameObject.SetActive(true);
			modelParent[1].gameObject.SetActive(false);
			modelParent[2].gameObject.SetActive(false);				
			m_currentState = EffectState.Progress;
			m_showTime = RealTime.time;
			IsShow = true;
		}
	}

	/// <summary>
	/// Fusion entry: the three arguments fill slots 0 to 2 in order, and a non-Unit argument leaves
	/// its slot null.
	/// </summary>
	public override void ShowUI(object param, object param2, object param3)
	{
		Unit baseUnit = null;
		if(param is Unit)
		{
			baseUnit = (Unit)param;
		}

		if (!IsShow)
		{
			m_mixType = MixType.Fusion;
			gameObject.SetActive(true);
			statusPanel.HideUI();
			statusLevelUpPanel.HideUI();
			completeEffect.gameObject.SetActive(false);
			if (param is Unit)
			{
				m_unitItem[0] = (Unit)param;
			}
			else
			{
				m_unitItem[0] = null;
			}
			if (param2 is Unit)
			{
				m_unitItem[1] = (Unit)param2;
			}
			else
			{
				m_unitItem[1] = null;
			}
			if (param3 is Unit)
			{
				m_unitItem[2] = (Unit)param3;
			}
			else
			{
				m_unitItem[2] = null;
			}
			backGround.timeScale = 1.0f;
			_ApplyData();
			AnimationStart();
			modelParent[0].gameObject.SetActive(true);
			modelParent[1].gameObject.SetActive(false);
			modelParent[2].gameObject.SetActive(false);				
			m_currentState = EffectState.Progress;
			m_showTime = RealTime.time;
			IsShow = true;
		}
	}

	private void AnimationStart()
	{
		if(m_mixType == MixType.LevelUP)
		{
			backGround.state.SetAnimation(0, "level up", false);
		}
		else
		{
			backGround.state.SetAnimation(0, "fusion", false);
			fusionAnimation.Play("fusionAnimation");
		}
	}

	/// <summary>
	/// Only slot 0 is cleared here; the ShowUI overloads rewrite all three. When
	/// CleanCachedOverNumberOf returns true, unused assets are unloaded and a GC is forced.
	/// </summary>
	public override void HideUI()
	{
		gameObject.SetActive(false);
		completeEffect.gameObject.SetActive(false);
		m_unitItem[0] = null;
		IsShow = false;
		for (int loop = 0; loop < models.Length; loop++)
		{
			if (models[loop] != null)
			{
				DestroyImmediate(models[loop].gameObject);
				models[loop] = null;
			}
		}
		if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	public override void Refresh()
	{

	}
	
	/// <summary>
	/// Builds nothing unless slot 0 has unitData, even if other slots are filled. Old models are
	/// destroyed first so a reshow does not stack them under the same parent.
	/// </summary>
	private void _ApplyData()
	{
		if (m_unitItem[0] != null)
		{
			if (m_unitItem[0].unitData != null)
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.level_up_room.ToString(), false);
				for (int loop = 0; loop < models.Length; loop++)
				{
					if (models[loop] != null)
					{
						DestroyImmediate(models[loop].gameObject);
						models[loop] = null;
					}
				}
				if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
				{
					Resources.UnloadUnusedAssets();
					GC.Collect();
				}
				for (int loop = 0; loop < m_unitItem.Length; loop++)
				{
					if (m_unitItem[loop] != null)
					{
						models[loop] = ResourcesManager.CreateUnit(m_unitItem[loop].unitData, 101, modelParent[loop], false);
						if (models[loop] != null)
						{
							models[loop].gameObject.layer = LayerMask.NameToLayer("UI");
							models[loop].state.SetAnimation(0, "idle", true);
							Bone centerBone = models[loop].skeleton.FindBone("center");
							// The parent is moved by the negated center bone so that bone sits at
							// its origin: a bone at (12, 40) puts the parent at (-12, -40).
							// Without the bone, any offset left by an earlier unit is cleared.
							if (centerBone != null)
							{
								modelParent[loop].localPosition = new Vector3(-centerBone.X, -centerBone.Y, 0.0f);
							}
							else
							{
								modelParent[loop].localPosition = new Vector3(0.0f, 0.0f, 0.0f);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Any Spine event on the background track triggers this. During fusion it swaps from the base
	/// unit to the result model at that event. Level-up only ever shows slot 0, so no swap happens
	/// there.
	/// </summary>
	public void CompleteFusion(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (IsShow && m_mixType == MixType.Fusion)
		{
			fusionAnimation.Stop();
			modelParent[0].gameObject.SetActive(false);
			modelParent[1].gameObject.SetActive(false);
			modelParent[2].gameObject.SetActive(true);
		}
	}

	public void CompelteEffect(Spine.AnimationState state, int trackIndex)
	{
		if (IsShow)
		{
			if (m_mixType == MixType.LevelUP)
			{
				_CompleteLevelUp();
			}
			else
			{
				_CompleteFusion();
			}
		}
	}

	private void _CompleteLevelUp()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_complete.ToString(), false);
		statusLevelUpPanel.ShowUI(m_unitItem[0]);
		completeEffect.gameObject.SetActive(true);
		// A reinforcement differing from the owned copy with the same id plays status up, an equal
		// one plays basic; an id not owned sets no animation here.
		if (User.myInfo.hasUnits.ContainsKey(m_unitItem[0].id))
		{
			Unit baseItem = User.myInfo.hasUnits[m_unitItem[0].id];
			if (m_unitItem[0].reinforcement != baseItem.reinforcement)
			{
				completeEffect.state.SetAnimation(0, "status up", true);
			}
			else
			{
				completeEffect.state.SetAnimation(0, "basic", true);
			}
		}
		m_currentState = EffectState.Complete;
		// Restarting m_showTime reopens the skip delay, so a click right at completion does not
		// close the popup at once.
		m_showTime = RealTime.time;
	}

	private void _CompleteFusion()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_complete.ToString(), false);
		statusPanel.ShowUI(m_unitItem[2]);
		completeEffect.gameObject.SetActive(true);
		completeEffect.state.SetAnimation(0, "status up", true);
		m_currentState = EffectState.Complete;
		m_showTime = RealTime.time;
	}

	/// <summary>
	/// Clicks within effectSkipDelayTime of m_showTime do nothing: shown at 10.0 with 0.3, a click
	/// at 10.2 is ignored and one at 10.4 acts. During Progress it triples the background speed;
	/// afterwards a level-up whose panel is still counting gets PrefixPlaySpeed 3, and anything
	/// else asks the lobby to hide the popup.
	/// </summary>
	public void OnClickBackGround()
	{
		if (IsShow && m_showTime + effectSkipDelayTime < RealTime.time)
		{
			if (m_currentState == EffectState.Progress)
			{
				backGround.timeScale = 3;
			}
			else
			{
				if (m_mixType == MixType.LevelUP && statusLevelUpPanel.IsCalc)
				{
					statusLevelUpPanel.PrefixPlaySpeed = 3;
				}
				else
				{
					UIMessageManager.SendUIMessage(UIMessageID.HideLobbyPopup);
				}
			}
		}
	}
}
