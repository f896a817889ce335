/*
 * Runs one stage's life cycle as a singleton state machine. A load coroutine, either normal or
 * PvP, initialises objects, effects, map, camera and UI in order and ends in Ready. Update then
 * waits for the loading screen to clear and a short delay before switching to Play, and it does
 * nothing until StartStageManager has been called. Win and Lose each fire once, play result
 * feedback and after three seconds go through Reset to Result. Timed sub-states such as blizzards
 * and auras are kept as bit flags: ChangeSubState sets them and a coroutine clears them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
    public enum StageState
    {
        Loading,
        Ready,
        Play,
        Pause,
        Reset,
        Result
    }

    /// <summary>
    /// Each value is a single bit, so several sub-states can be active together in currentSubState.
    /// </summary>
    public enum StageSubState
    {
    	None = 0,
        PlayerBlizzard = 1,
        EnemyBlizzard = 1 << 1,
        PlayerAttackAura = 1 << 2,
        EnemyAttackAura = 1 << 3,
        PlayerDefenceAura = 1 << 4,
        EnemyDefenceAura = 1 << 5
    }

    public StageSubState currentSubState;
    private static StageManager s_instance;
    public static StageManager Instance { get { return s_instance; } }

    private StageState m_currentState;
    public StageState currentState { get { return m_currentState; } }

    private float m_stateTimer;
    private float m_stateTime;

    /// <summary>
    /// The count is held in an SGuard.CSecureVar and read and written only through its Get and Set;
    /// both load coroutines reset it to zero.
    /// </summary>
    private SGuard.CSecureVar<int> se_captureCount = new SGuard.CSecureVar<int>();
    public int captureCount { get { 
			return se_captureCount.Get (); 
		} set {
			se_captureCount.Set (value);
		}
	}

	private bool m_isWin = false;
	public bool isWin { get { return m_isWin; } }

	private bool m_isEnd = false;
	public bool isEnd { get { return m_isEnd; } }

    /// <summary>
    /// Until StartStageManager sets this, Ready never advances to Play and Play does no per-frame
    /// work.
    /// </summary>
    private bool m_isStartStageManager = false;
		
    //각 기능에 따른 아이템 효과 리스트
    public List<int> useItemId = new List<int>();

	/// <summary>
	/// LoadStageData sets this to false and LoadPvPStageData sets it to true.
	/// </summary>
	public bool isPVP
	{
		get;private set;
	}


	private bool tutorialCheck = false;


	public void StartStageManager()
    {
        m_isStartStageManager = true;
    }

    /// <summary>
    /// The instance is set in Awake, before any Start runs; a StageManager created later overwrites
    /// it.
    /// </summary>
    void Awake()
    {
        s_instance = this;
    }

    void Start()
    {
        _init();
    }

    /// <summary>
    /// Clears the instance when the stage scene is unloaded.
    /// </summary>
    void OnDestroy()
    {
        s_instance = null;
    }

    void _init()
    {
        // Loading is the enum's first value and therefore the field's default, so on a fresh
        // instance this call changes nothing and does not reset the timer.
        ChangeStageState(StageState.Loading);
    }

    public IEnumerator LoadStageData()
    {
        ChangeStageState(StageState.Loading);
		isPVP = false;
        // The steps depend on each other's results: the UI receives ObjectManager's player base
        // camp, and the camera receives the map's near and far objects after MapManager has loaded
        // them.
        yield return StartCoroutine(ObjectManager.Instance.Init(Stage.selectStageData));
        yield return StartCoroutine(EffectObjectPool.Instance.Init());
        yield return StartCoroutine(MapManager.Instance.LoadMapData(Stage.selectStageData));
        CameraManObject.Instance.InitCameraman(Stage.selectStageData, MapManager.Instance.nearObj, MapManager.Instance.farObj);
        IngameUIManager.Instance.InitUI(ObjectManager.Instance.playerBaseCamp);
        captureCount = 0;
        ChangeStageState(StageState.Ready);
    }


    public IEnumerator LoadPvPStageData()
    {
        ChangeStageState(StageState.Loading);
        isPVP = true;
		// The PvP path takes both the stage data and the object setup from a DebugPVPSetter, which
		// must be on the same GameObject.
		DebugPVPSetter debugPVPSetter = GetComponent<DebugPVPSetter>();
		StageData pvpStageData = debugPVPSetter.GetStageData();


        yield return StartCoroutine(ObjectManager.Instance.Init(debugPVPSetter.GetPVPInfo()));
        yield return StartCoroutine(EffectObjectPool.Instance.InitPVPMode());
		yield return StartCoroutine (MapManager.Instance.LoadMapData( pvpStageData ));
        CameraManObject.Instance.InitCameraman(pvpStageData, MapManager.Instance.nearObj, MapManager.Instance.farObj);
        IngameUIManager.Instance.InitUI(ObjectManager.Instance.playerBaseCamp);


        captureCount = 0;

        ChangeStageState(StageState.Ready);
    }


    public void ChangeStageState(StageState nextStageState)
    {
        if( m_currentState != nextStageState )
        {
            // Leaving Pause unpauses TimeScaleButton before any other handling, whatever the next
            // state is.
            if( m_currentState == StageState.Pause )
            {
                TimeScaleButton.Instance.SetPause(false);
            }

            switch( nextStageState )
            {
                case StageState.Loading:
                    break;
                case StageState.Pause:
                    TimeScaleButton.Instance.SetPause(true);
                    break;
                case StageState.Play:
                    // Returning from Pause skips the start-up work, so camera, base camps and
                    // intro effect start only on the first entry into Play. The tutorial call runs
                    // on every entry.
                    if(m_currentState != StageState.Pause)
                    {
                        CameraManObject.Instance.StartCameraman();
                        ObjectManager.Instance.StartBaseCamp();

                        // 인게임 시작 연출
                        IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.gogo, "default");
                    }
		            TutorialScreen.ShowTutorial(TutorialScreen.TutorialType.IngameTutorial, IngameUIManager.Instance.uiCamera.transform, false, null);
                    break;
                case StageState.Ready:
                    // From any state other than Loading, entering Ready is a restart that resets
                    // camera, objects and UI and clears every sub-state flag. After a load, only
                    // the end flag and the 0.3 second delay are set.
                    if( m_currentState != StageState.Loading )
                    {
                        CameraManObject.Instance.EndCameraman();
                        ObjectManager.Instance.ResetObjectManager();
                        IngameUIManager.Instance.ResetUI();
                        currentSubState = StageSubState.None;
                    }
                    m_isEnd = false;
                    m_stateTime = 0.3f;
                    break;
                case StageState.Reset:
                    ObjectManager.Instance.ResetObjectManager();
                    // The inner call leaves the stage in Result, so the outer call stops here.
                    ChangeStageState(StageState.Result);
                    return;
                case StageState.Result:
                    // While a synopsis is showing, the result screen, interstitial load and result
                    // message are skipped and the synopsis advances instead.
                    if(!Synopsys.showSynopsys)
                    { 
                        IngameUIManager.Instance.ShowResultScreen();
                        Manager4Game.Instance.LoadInterstitial();
                        UIMessageManager.SendUIMessage(UIMessageID.SendResult);
                    }
                        else{
                            Synopsys.NextSynopsys();
                        }
                    break;
            }
            // The timer restarts on every real state change; in Ready, Update compares it with
            // m_stateTime.
            m_stateTimer = 0.0f;
            m_currentState = nextStageState;
        }
    }

    void Update()
    {
        if (!m_isStartStageManager) return;

        switch (m_currentState)
        {
            case StageState.Ready:

                // Loading Screen 이 점차적으로 사라지고 Play 가 되도록
                if( SceneManager.Instance.loadingScreen.isShowLoadingScreen ) {
                    return;
                }
    
                // With m_stateTime at 0.3, Play begins on the first frame after the loading screen
                // is gone on which the summed frame time exceeds 0.3 seconds.
                m_stateTimer += Time.deltaTime;
                if (m_stateTimer > m_stateTime)
                {
                    ChangeStageState(StageState.Play);
                }
                break;
            case StageState.Play:
                // UpdateFirstUnit runs each frame only while in Play, so Pause stops it.
                m_stateTimer += Time.deltaTime;
                ObjectManager.Instance.UpdateFirstUnit();
                break;
        }
    }

    /// <summary>
    /// m_isEnd makes Win and Lose one-shot and exclusive: the first call wins, and later calls do
    /// nothing until entering Ready clears the flag.
    /// </summary>
    public void Win()
	{
		if (!m_isEnd) {
			ObjectManager.Instance.CheckNpcLive();

			// During the three-second delay, the camera follows the enemy base camp while the
			// result effect and sound play.
			StartCoroutine(delayChangeState(StageState.Reset, 3f));
            CameraManObject.Instance.AttachFollowTarget(ObjectManager.Instance.enemyBaseCamp.cachedTransform, 12.0f, 8.0f, 100f, 999f, true);

            // Stage IDs above 2000 use efc_clear and others use complete; Lose chooses between
            // efc_fail and fail the same way.
            IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, 
                                                                        Stage.selectStageData.stageID > 2000 ? "efc_clear" : "complete");
            SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_complete.ToString(), false);
			m_isWin = true;
			m_isEnd = true;

			if(TimeScaleButton.Instance)
			{
				TimeScaleButton.Instance.HideButton();
			}
		}
	}

	public void Lose()
	{
		if (!m_isEnd) {
			StartCoroutine(delayChangeState(StageState.Reset, 3f));
            CameraManObject.Instance.AttachFollowTarget(ObjectManager.Instance.playerBaseCamp.cachedTransform, 12.0f, 8.0f, 100f, 999f, true);
            IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.Result, 
                                                                        Stage.selectStageData.stageID > 2000 ? "efc_fail" : "fail");
            SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.mission_fail.ToString(), false);
            m_isWin = false;
            m_isEnd = true;

			if(TimeScaleButton.Instance)
			{
				TimeScaleButton.Instance.HideButton();
			}
		}
	}
    
    // 게임중 연출 관련
    IEnumerator delayChangeState(StageState nextState, float time)
    {
        // Sub-state flags are cleared and a white fade starts before the wait, and the requested
        // state change comes after it.
        ResetSubState();
        
        IngameUIManager.Instance.inGameScreenEffect.PlayWhiteScreenEffect(1f, 0.8f, IngameScreenEffect.WhiteScreenEffectType.FadeInFadeOut);
        yield return new WaitForSeconds(time);
        ChangeStageState(nextState);
    }

    public void ChangeSubState(StageSubState nextState, float time)
    {
        // A request that overlaps any active flag is ignored, so retriggering a running effect
        // neither restarts it nor extends it. For example, with PlayerBlizzard (1) active, a
        // second PlayerBlizzard gives 1 & 1 = 1 and returns.
        if( (currentSubState & nextState) != 0)
        {
            return;
        }
        
        currentSubState |= nextState;
        switch(nextState)
        {
            case StageSubState.PlayerBlizzard:
                IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
                // A player blizzard is shown on the enemy camp and an enemy blizzard on the player
                // camp, while auras are shown on their own camp.
                ObjectManager.Instance.ShowBlizzard(TObject.CampType.Enemy);
                break;
            case StageSubState.EnemyBlizzard:
                IngameUIManager.Instance.inGameScreenEffect.PlayScreenEffect(IngameScreenEffect.ScreenEffectType.Snow);
                ObjectManager.Instance.ShowBlizzard(TObject.CampType.Player);
                break;
            case StageSubState.PlayerAttackAura:
                IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.powerup, "default");
                CameraManObject.Instance.ShowScreenEffect(EffectType.ItemAura);
                ObjectManager.Instance.ShowAttackAura(TObject.CampType.Player);
                break;
            case StageSubState.EnemyAttackAura:
                ObjectManager.Instance.ShowAttackAura(TObject.CampType.Enemy);
                break;
            case StageSubState.PlayerDefenceAura:
                IngameUIManager.Instance.inGameScreenEffect.ShowSpineEffect(IngameScreenEffect.SpineDataAssetType.defenseup, "default");
                CameraManObject.Instance.ShowScreenEffect(EffectType.ItemAura);
                ObjectManager.Instance.ShowDefenceAura(TObject.CampType.Player);
                break;
            case StageSubState.EnemyDefenceAura:
                ObjectManager.Instance.ShowDefenceAura(TObject.CampType.Enemy);
                break;
        }
        // The flag is set before the timer starts, and delayEndSubState clears only this one bit
        // when the time runs out.
        StartCoroutine(delayEndSubState(nextState, time));
    }
    
    IEnumerator delayEndSubState(StageSubState subState, float time)
    {
        switch(subState)
        {
            case StageSubState.PlayerBlizzard:
            case StageSubState.EnemyBlizzard:
                // Blizzards end with a half-second white flash inside their duration; for time 5,
                // the flash starts at 4.5 s and the flag clears at 5 s.
                yield return new WaitForSeconds(time - 0.5f);
                IngameUIManager.Instance.inGameScreenEffect.PlayWhiteScreenEffect(0.5f, 0.8f, IngameScreenEffect.WhiteScreenEffectType.FadeInFadeOut);
                yield return new WaitForSeconds(0.5f);
                break;
            default:
                yield return new WaitForSeconds(time);
                break;
        }
        
        currentSubState &= ~subState;
        
        switch(subState)
        {
            case StageSubState.PlayerBlizzard:
                ObjectManager.Instance.HideBlizzard(TObject.CampType.Enemy);
                break;
            case StageSubState.EnemyBlizzard:
                ObjectManager.Instance.HideBlizzard(TObject.CampType.Player);
                break;
            case StageSubState.PlayerAttackAura:
                // Player attack and defence auras share one ItemAura camera effect, so it is
                // hidden only if the other player aura is no longer active.
                if((currentSubState & StageSubState.PlayerDefenceAura) == 0)
                {
                    CameraManObject.Instance.HideScreenEffect(EffectType.ItemAura);
                }
                ObjectManager.Instance.HideAttackAura(TObject.CampType.Player);
                break;
            case StageSubState.EnemyAttackAura:
                ObjectManager.Instance.HideAttackAura(TObject.CampType.Enemy);
                break;
            case StageSubState.PlayerDefenceAura:
                if((currentSubState & StageSubState.PlayerAttackAura) == 0)
                {
                    CameraManObject.Instance.HideScreenEffect(EffectType.ItemAura);
                }
                ObjectManager.Instance.HideDefenceAura(TObject.CampType.Player);
                break;
            case StageSubState.EnemyDefenceAura:
                ObjectManager.Instance.HideDefenceAura(TObject.CampType.Enemy);
                break;
        }
        // Each expiry stops the screen effect, even if another sub-state is still set.
        IngameUIManager.Instance.inGameScreenEffect.StopScreenEffect();
    }
    
    /// <summary>
    /// Clears all flags at once and stops the screen effect without calling the per-camp hide
    /// methods that delayEndSubState uses.
    /// </summary>
    public void ResetSubState()
    {
        StopCoroutine("delayEndSubState");
        currentSubState = StageSubState.None;
        IngameUIManager.Instance.inGameScreenEffect.StopScreenEffect();
    }
    
    /// <summary>
    /// Returns true if any bit of subState is set, so a combined mask asks whether any one of its
    /// sub-states is active.
    /// </summary>
    public bool CheckSubState(StageSubState subState)
    {
        return (currentSubState & subState) != 0;
    }
}
