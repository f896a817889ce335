/*
 * Recruit popup: ShowUI switches to the recruit music and hands its arguments to recruitPanel,
 * Update starts the slot after a delay, and HideUI restores the main music.
 */
using UnityEngine;

public class RecruitPopup : LobbyUI
{
	public RecruitPanel recruitPanel;

	public bool IsShow { get; private set; }
	public bool IsStart { get; private set;}
	private float m_startTimer = 0.0f;
	private float m_startTime = 0.6f;

	public override void ShowUI(object param, object param2)
	{
		if (!IsShow)
		{
			SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.recruit.ToString(), 1);
			gameObject.SetActive(true);
			// param must be an int and param2 an int[]; other types throw on these casts.
			recruitPanel.ShowUI((int)param, (int[])param2);
			IsShow = true;
			IsStart = true;
			m_startTimer = 0.0f;
		}
	}
	
	private void Update()
	{
		if (IsStart)
		{
			m_startTimer += Time.deltaTime;
			// Uses scaled frame time, so StartSlot runs once, on the first frame after 0.6
			// seconds.
			if (m_startTimer > m_startTime)
			{
				recruitPanel.StartSlot();
				IsStart = false;
			}
		}
	}

	public override void HideUI()
	{
		SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm,  SoundManager.bgmSoundName.main_bgm.ToString(), 1);
		gameObject.SetActive(false);
		IsShow = false;
	}
}
