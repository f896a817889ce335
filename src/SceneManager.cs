/*
 * Runs scene transitions through one persistent SceneManager, instantiated from the
 * UI/SceneManager prefab the first time Instance is read and kept alive across loads. A full
 * switch goes from LoadScene or a LoadLobby helper to LoadLevel and then the LoadALevel coroutine,
 * which fades, passes through the Loading scene to release caches, atlases and unused assets,
 * loads the target and runs per-scene setup. LoadAdditiveALevel instead layers a scene such as the
 * world map over the current one. The m_isLoadLevel and m_isLoadAdditiveLevel flags reject
 * overlapping requests, and process disables UI camera input while a transition runs.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
/// <summary>
/// 라이프 사이클 내에서는 유니크한 인스턴스로 게임에서 사용되는 씬을 전환하는 역할을 수행한다.
/// </summary>
public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake and by CreateSceneManager, cleared in OnDestroy so the next Instance read
	/// builds a new manager.
	/// </summary>
	static SceneManager s_instance;

	/// <summary>
	/// 씬의 종류
	/// </summary>
	public enum SceneType
	{
		Lobby,
		Ingame,
		Loading,
        WorldMap,
        Synopsys0,
        Synopsys1,
        Synopsys2,
        Synopsys3
	};

    /// <summary>
    /// 씬 매니저가 가지는 스크린 효과의 종류
    /// </summary>
    public enum ScreenEffectType : int
    {
        /// <summary>
        /// None is -1, so LoadingTip is 0 and FadeInOut is 1.
        /// </summary>
        None = -1,
        LoadingTip,         // 로딩 팁만 나옴
        FadeInOut,          // 페이드 효과
        OutofIndex
    };

    /// <summary>
    /// Creates the manager on demand, so merely reading this can instantiate the prefab; isProcess
    /// queries without that side effect.
    /// </summary>
    public static SceneManager Instance
    {
        get
        {
            if (s_instance == null) {
                CreateSceneManager();
            }

            return s_instance;
        }
    }

	/// <summary>
	/// Design resolution; Awake compares its aspect ratio with the screen's to size the camera
	/// viewport and the UI root height.
	/// </summary>
	public float ManualHeight;
	public float ManualWidth;

	public LoadingScreen loadingScreen;
	public Camera sceneCamera;
	public UIRoot uiRoot;
    public LoadingTipScreen loadingTipScreen;

	/// <summary>
	/// Holds whichever async load is currently running; both load coroutines overwrite it.
	/// </summary>
	AsyncOperation async;
	/// <summary>
	/// True for the whole of a full load and also set by additive loads; while it is true,
	/// ScreenChange, LoadLevel and the static Load helpers refuse new requests.
	/// </summary>
	bool m_isLoadLevel = false;
    /// <summary>
    /// Start time of the current load in RealTime; the coroutines use it to keep the loading screen
    /// up for at least three seconds.
    /// </summary>
    float m_loadStartTime;
    bool m_isLoadAdditiveLevel = false;

    public SceneType currentSceneNum;

    // 씬 진행 상태
	bool m_process;


    #region Additive Scene을 위한 프로퍼티
    public bool isLoadLevel {
        get {
            return m_isLoadLevel;
        }
    }

    public bool isLoadAdditiveLevel {
        get {
            return m_isLoadAdditiveLevel;
        }
    }
    #endregion

    /// <summary>
    /// 씬의 진행상황
    /// </summary>
    /// <value><c>true</c> if process; otherwise, <c>false</c>.</value>
	public bool process {
		get {
			return m_process;
		} set {
			// Camera input is changed when clearing the flag, or when setting it while no Loading
			// overlay is enabled; keyboard, controller and touch follow the inverse of value and
			// mouse input is turned off either way. The flag itself is stored in every case.
			if (value == false || Loading.isEnable == false) {
				foreach (UICamera _camera in UICamera.list) {
					if (_camera != null) {
						_camera.useKeyboard = !value;
						_camera.useMouse = false;
						_camera.useController = !value;
						_camera.useTouch = !value;
					}
				}
			}

			m_process = value;
		}
	}

	/// <summary>
	/// Reports false when no manager exists instead of creating one.
	/// </summary>
	public static bool isProcess
	{
		get {
			return (s_instance != null) && s_instance.process;
		}
	}

    public UITexture fadeScreen;

    /// <summary>
    /// 씬 매니저를 생성하는 메소드
    /// </summary>
	public static void CreateSceneManager()
    {
        // Loads the prefab through ResourcesManager with type None; the instance's Awake also
        // assigns s_instance.
        if (s_instance == null)
		{
			GameObject go = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "UI/SceneManager");
			GameObject inst = Instantiate(go) as GameObject;

            s_instance = inst.GetComponent<SceneManager>();
        }
    }

    void Awake()
	{
		float x = 0, y = 0, w = 1, h = 1;

		// Letterbox when the screen is narrower than the design ratio. With a 1280x720 design on a
		// 1024x768 screen, h = 1024*0.5625/768 = 0.75 after rounding to three decimals and y =
		// 0.125, leaving equal bars top and bottom.
		if ((float) Screen.width / (float) Screen.height < ManualWidth / ManualHeight)
		{
			//letter box
			h = Mathf.RoundToInt( Screen.width * ( ManualHeight / ManualWidth ) / Screen.height * 1000 ) / 1000f;
			y = (1 - h) / 2;
		}
		else
		{
			//pillar box
			w = Mathf.RoundToInt( Screen.height * ( ManualWidth / ManualHeight ) / Screen.width * 1000 ) / 1000f;
			// Pillar box otherwise: a 2560x1080 screen with the same design gives w =
			// 1080*1.7778/2560 = 0.75 and x = 0.125.
			x = (1 - w) / 2;
		}

		Util.SetScissorRect( sceneCamera, new Rect(x, y, w, h) );
		// Raises the UI root height so the design width still fits on narrow screens: 1024x768
		// with a 1280x720 design gives 720*1280/960 = 960, while on wider screens the Max keeps it
		// at 720.
		uiRoot.manualHeight = Mathf.FloorToInt( Mathf.Max(ManualHeight, ManualHeight * (ManualWidth / (Screen.width * (ManualHeight / Screen.height)))));
		
		s_instance = this;
		// Every load replaces the scene, so without this the manager and its running coroutines
		// would be destroyed mid-transition.
		DontDestroyOnLoad(gameObject);

		// Loading Screen
		loadingScreen.HideScreen();
        loadingTipScreen.HideUI();
	}

	void OnDestroy()
	{
		s_instance = null;
	}

    #region 화면 전환 효과
    /// <summary>
    /// 화면을 서서히 Clear상태로 바꾼다.
    /// </summary>
    /// <param name="fadeTarget"></param>
    /// <param name="fadeTime"></param>
    /// <param name="endAction"></param>
    /// <returns></returns>
    IEnumerator FadeOut(GameObject fadeTarget, float fadeTime = 0.4f, Action endAction = null)
    {
        // Tweens alpha to 0 and waits the same duration before endAction, so the callback runs
        // once the screen is clear.
        TweenAlpha.Begin(fadeTarget, fadeTime, 0f);
        yield return new WaitForSeconds(fadeTime);

        if (endAction != null) {
            endAction();
        }
    }
    /// <summary>
    /// 화면을 서서히 Gray Black상태로 바꾼다.
    /// </summary>
    /// <param name="fadeTarget"></param>
    /// <param name="fadeTime"></param>
    /// <param name="endAction"></param>
    /// <returns></returns>
    IEnumerator FadeIn(GameObject fadeTarget, float fadeTime = 0.4f, Action endAction = null)
    {
        // Tweens alpha to 1; endAction runs once the screen is fully covered, which is where the
        // transitions swap content.
        TweenAlpha.Begin(fadeTarget, fadeTime, 1f);
        yield return new WaitForSeconds(fadeTime);

        if (endAction != null) {
            endAction();
        }
    }
    /// <summary>
    /// 스크린 화면을 FadeInOut한다.
    /// </summary>
    /// <param name="fadeTime"></param>
    /// <param name="fadeInEndAction"></param>
    /// <param name="fadeOutEndAction"></param>
    /// <returns></returns>
    IEnumerator FadeInOut(GameObject fadeTarget, float fadeTime = 0.4f, Action fadeInEndAction = null, Action fadeOutEndAction = null)
    {
        // During a level load that load owns process, so this fade leaves it alone; otherwise
        // input is blocked only for the fade.
        if (!m_isLoadLevel) {
            Instance.process = true;
        }

        // fadeInEndAction runs while the screen is fully black, fadeOutEndAction after it is clear
        // again.
        yield return StartCoroutine(FadeIn(fadeTarget, fadeTime, fadeInEndAction));
        yield return StartCoroutine(FadeOut(fadeTarget, fadeTime, fadeOutEndAction));

        if (!m_isLoadLevel) {
            Instance.process = false;
        }
    }
    public static void FadeInOutScreen(float fadeTime = 0.4f, Action fadeInEndAction = null, Action fadeOutEndAction = null)
    {
        // Uses the manager's fadeScreen texture and is not gated by either load flag.
        Instance.StartCoroutine(Instance.FadeInOut(Instance.fadeScreen.gameObject, fadeTime, fadeInEndAction, fadeOutEndAction));
    }
    #endregion

    #region 씬 다루는 메소드
    /// <summary>
    /// 원하는 씬을 씬 매니저를 통해 로드하게 한다.
    /// </summary>
    /// <param name="loadLevel">Load level.</param>
    /// <param name="startAction">Start action.</param>
    public void LoadAdditiveLevel(SceneType loadLevel, Action startAction, Action endAction, bool isShowLoadingScreen = true) {
        lock (this) {
            // Ignored while another additive load is running; a running full load does not block
            // it.
            if (Instance.m_isLoadAdditiveLevel) {
                return;
            }

            process = true;

            ScreenEffectType _screenEffectType = ScreenEffectType.LoadingTip;

            // Inside a full load the additive load shows no effect of its own and keeps that
            // load's start time for the three-second minimum.
            if(m_isLoadLevel) {
                _screenEffectType = ScreenEffectType.None;
            } else {
                m_loadStartTime = RealTime.time;
            }

            m_isLoadLevel = true;
            m_isLoadAdditiveLevel = true;
            StartCoroutine(LoadAdditiveALevel(loadLevel, _screenEffectType, startAction, endAction));
        }
    }

    /// <summary>
    /// 원하는 씬을 추가적으로 로드한다. Call Load는 사용 불가;
    /// </summary>
    /// <param name="loadLevel"></param>
    /// <param name="isShowLoadingScreen"></param>
    /// <returns></returns>
    IEnumerator LoadAdditiveALevel(SceneType loadLevel, ScreenEffectType screenEffect, Action startAction = null, Action endAction = null)
    {
        // currentSceneNum switches to the additive scene at once, before it is loaded.
        currentSceneNum = loadLevel;

        switch (screenEffect) {
            case ScreenEffectType.LoadingTip:
                // Starting from alpha 0 makes the fade begin on a clear screen; startAction and
                // the tip screen appear while black, then the screen fades back to reveal the tip.
                Instance.fadeScreen.color = new Color(0, 0, 0, 0f);
                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (startAction != null) {
                        startAction();
                    }

                    ShowLoadingTipScreen();
                }));
                break;
            case ScreenEffectType.FadeInOut:
                Instance.fadeScreen.color = new Color(0, 0, 0, 0f);
                // FadeInOut runs both actions once black and leaves the screen black until the
                // second effect switch; None runs both actions immediately.
                yield return StartCoroutine(FadeIn(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (startAction != null) {
                        startAction();
                    }
                    if (endAction != null) {
                        endAction();
                    }
                }));
                break;
            case ScreenEffectType.None:
                if (startAction != null) {
                    startAction();
                }

                if (endAction != null) {
                    endAction();
                }

                break;
        }

        // ClearCached goes through CleanCached(None), so every cache bucket is emptied before the
        // scene arrives.
        ClearCached();

        yield return null;
        // Loads by enum name, so each SceneType name must match a scene in the build.
        async = Application.LoadLevelAdditiveAsync(loadLevel.ToString());
        yield return async;

        // SceneLoad세팅 구역
        switch(loadLevel) {
            case SceneType.WorldMap:
                // The world map's own init coroutine finishes before the timing below starts.
                yield return StartCoroutine(WorldMapScript.Instance.init());
                break;
        }

        yield return new WaitForSeconds(1f);


        // After a fixed one-second pause, pads to at least three seconds since m_loadStartTime: a
        // load that began 1.8 s ago waits another 1.2 s, and one older than three seconds does not
        // wait.
        var waitTime = RealTime.time - m_loadStartTime;
        if (waitTime < 3f) {
            yield return new WaitForSeconds(3f - waitTime);
        }

        switch (screenEffect) {
            case ScreenEffectType.LoadingTip:
                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (endAction != null) {
                        endAction();
                    }

                    HideLoadingTipScreen();
                }));
                break;
            case ScreenEffectType.FadeInOut:
                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f));
                break;
        }

        // EndScene 세팅구역
        switch(loadLevel) {
            case SceneType.WorldMap:
                WorldMapScript.Instance.CheckMoveClearStage();
                break;
        }

        // Only a load that showed its own effect owns the flags; under a full load, where the
        // effect is None, the outer LoadALevel clears them.
        if (screenEffect != ScreenEffectType.None) {
            process = false;
            m_isLoadLevel = false;
        }
        m_isLoadAdditiveLevel = false;
    }

    /// <summary>
    /// 원하는 씬을 씬 매니저를 통해 로드하게 한다.
    /// </summary>
    /// <param name="loadLevel">Load level.</param>
    /// <param name="effectType">스크린 효과타입</param>
    /// <param name="startAction">Start action.</param>
    /// <param name="endAction">End action.</param>
    public void LoadLevel(SceneType loadLevel, ScreenEffectType effectType, Action startAction = null, Action endAction = null) {
        // Refused silently while any full load is running, including the flag set by an additive
        // load.
        lock (this) {
            if (Instance.m_isLoadLevel) {
                return;
            }

            process = true;
            m_isLoadLevel = true;
            m_loadStartTime = RealTime.time;
            StartCoroutine(LoadALevel(loadLevel, effectType, startAction, endAction));
        }
    }

    /// <summary>
    /// 원하는 씬을 씬 매니저를 통해 로드하게 한다.
    /// </summary>
    /// <param name="loadLevel">Load level.</param>
    /// <param name="startAction">Start action.</param>
    /// <param name="endAction">End action.</param>
    public void LoadLevel(SceneType loadLevel, Action startAction = null, Action endAction = null)
    {
        lock (this) {
            if (Instance.m_isLoadLevel) {
                return;
            }

            process = true;
            m_isLoadLevel = true;
            m_loadStartTime = RealTime.time;

            try {
                StartCoroutine(LoadALevel(loadLevel, ScreenEffectType.LoadingTip, startAction, endAction));
            } catch (Exception ex) {
                Debug.LogError("gameStart Error : " + ex);
                Log.e(ex);
            }
        }
    }

    IEnumerator LoadALevel(SceneType loadLevel, ScreenEffectType screenEffect, Action startAction = null, Action endAction = null) {
        // Synopsis scenes hide the background camera and Lobby and Ingame show it; other scenes
        // leave it as it is.
        switch(loadLevel) {
            case SceneType.Synopsys0:
            case SceneType.Synopsys1:
            case SceneType.Synopsys2:
            case SceneType.Synopsys3:
                BackGroundCamera.HideBackGround();
                break;
            case SceneType.Lobby:
            case SceneType.Ingame:
                BackGroundCamera.ShowBackGround();
                break;
        }

        currentSceneNum = loadLevel;
        // Resets time scale so the WaitForSeconds steps below and the new scene are not left
        // paused or sped up.
        Time.timeScale = 1f;

        switch (screenEffect) {
            case ScreenEffectType.LoadingTip:
                Instance.fadeScreen.color = new Color(0, 0, 0, 0f);
                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (startAction != null) {
                        startAction();
                    }

                    ShowLoadingTipScreen();
                }));
                break;
            case ScreenEffectType.FadeInOut:
                Instance.fadeScreen.color = new Color(0, 0, 0, 0f);
                yield return StartCoroutine(FadeIn(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (startAction != null) {
                        startAction();
                    }
                    if (endAction != null) {
                        endAction();
                    }
                }));
                break;
            case ScreenEffectType.None:
                if (startAction != null) {
                    startAction();
                }

                if (endAction != null) {
                    endAction();
                }

                break;
        }

        // The Loading scene is loaded first so the old scene is unloaded before sounds, caches,
        // atlases and unused assets are released, with a frame between the phases.
        async = Application.LoadLevelAsync(SceneType.Loading.ToString());
        yield return async;

        SoundManager.instance.SoundClear();
        ClearCached();

        yield return null;

        // Atlases are swapped only after the caches have been cleared.
        LoadAtlasTexture(loadLevel);

        // 사용하지 않는 DrawCall과 에셋 해제
        UIDrawCall.ReleaseInactive();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return null;

        // Ingame bundles are dropped for any destination except Ingame.
        if (loadLevel != SceneType.Ingame) {
            UnloadIngameAsset();
        }

        UIPanel panel = GetComponent<UIPanel>();
        async = Application.LoadLevelAsync(loadLevel.ToString());
        yield return async;

        // Set again after the target scene loads because the setter acts on the UICameras that
        // exist when it runs, which now include the new scene's.
        process = true;

        // SceneLoad세팅구역
        switch(loadLevel) {
            case SceneType.Lobby:
                break;
            case SceneType.Ingame:
                yield return null;
                // Waits one frame so the scene's objects have run Awake and Start before stage
                // data loads; a DebugPVPSetter on the stage manager sets up a PVP battle instead.
                yield return StartCoroutine(StageManager.Instance.GetComponent<DebugPVPSetter>() != null ? StageManager.Instance.LoadPvPStageData() : StageManager.Instance.LoadStageData());
                break;
        }

        switch (screenEffect) {
            case ScreenEffectType.LoadingTip:
                // Only LoadingTip enforces the three-second minimum here, measured from
                // LoadLevel's start time.
                var waitTime = RealTime.time - m_loadStartTime;
                if (waitTime < 3f) {
                    yield return new WaitForSeconds(3f - waitTime);
                }

                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f, () => {
                    if (endAction != null) {
                        endAction();
                    }

                    HideLoadingTipScreen();
                }));

                break;
            case ScreenEffectType.FadeInOut:
                yield return StartCoroutine(FadeInOut(Instance.fadeScreen.gameObject, 0.4f));
                break;
        }

        // EndScene 세팅구역
        switch(loadLevel) {
            case SceneType.Lobby:
                break;
            case SceneType.Ingame:
                // Ingame waits two further seconds after the reveal before the stage manager
                // starts.
                yield return new WaitForSeconds(2f);
                StageManager.Instance.StartStageManager();
                break;
            case SceneType.WorldMap:
                break;
            // Every remaining scene, which covers the synopsis scenes and Loading, plays the
            // Synopsys instance when one exists.
            default:
                if (Synopsys.Instance != null) {
                    Synopsys.Instance.PlayScene();
                }
                break;
        }

        // Input and new loads are released only after the end-of-scene setup, including Ingame's
        // two-second wait.
        process = false;
        m_isLoadLevel = false;
    }
    #endregion

    /// <summary>
    /// 로딩 팁 스크린을 보여준다.
    /// </summary>
    public void ShowLoadingTipScreen() {
        loadingTipScreen.ShowUI();
    }

    /// <summary>
    /// 로딩 팁 스크린을 닫는다.
    /// </summary>
    public void HideLoadingTipScreen() {
        loadingTipScreen.HideUI();
    }
    /// <summary>
    /// 원하는 씬에 맞도록 로드할 텍스쳐를 로드해온다.
    /// </summary>
    /// <param name="loadLevel"></param>
    public static void LoadAtlasTexture(SceneType loadLevel) {
        // Only Lobby and Ingame change atlases: Lobby unloads the ingame atlases and loads the
        // lobby one, Ingame does the reverse. Text atlas paths are Atlas/<folder>/<prefix>_text_
        // plus the language in lower case, skipping OutOfIndex.
        switch (loadLevel) {
            case SceneType.Lobby:
                Util.UnloadTexture("Atlas/IngameAtlas/Ingame", "Atlas/IngameAtlas/Ingame");
                Util.LoadTexture("Atlas/LobbyAtlas/lobby", "Atlas/LobbyAtlas/lobby");

                foreach (LangPack.LangType langType in Enum.GetValues(typeof (LangPack.LangType))) {
                    if (langType == LangPack.LangType.OutOfIndex) {
                        continue;
                    }

                    StringBuilder ingameLabel = new StringBuilder();
                        ingameLabel.Append("Atlas/IngameAtlas/ingame_text_");
                        ingameLabel.Append(langType.ToString().ToLower());

                    Util.UnloadTexture(ingameLabel.ToString(), ingameLabel.ToString());

                    StringBuilder lobbyLabel = new StringBuilder();
                        lobbyLabel.Append("Atlas/LobbyAtlas/lobby_text_");
                        lobbyLabel.Append(langType.ToString().ToLower());
                    StringBuilder publicLabel = new StringBuilder();
                        publicLabel.Append("Atlas/PublicAtlas/public_text_");
                        publicLabel.Append(langType.ToString().ToLower());

                    // Both branches load the same paths, so the text atlases of every language are
                    // loaded, not only the current one.
                    if (LangPack.langType == langType) {
                        Util.LoadTexture(lobbyLabel.ToString(), lobbyLabel.ToString());
                        Util.LoadTexture(publicLabel.ToString(), publicLabel.ToString());
                    } else {
                        Util.LoadTexture(lobbyLabel.ToString(), lobbyLabel.ToString());
                        Util.LoadTexture(publicLabel.ToString(), publicLabel.ToString());
                    }
                }
                break;
            case SceneType.Ingame:
                Util.LoadTexture("Atlas/IngameAtlas/Ingame", "Atlas/IngameAtlas/Ingame");
                Util.UnloadTexture("Atlas/LobbyAtlas/lobby", "Atlas/LobbyAtlas/lobby");

                foreach (LangPack.LangType langType in Enum.GetValues(typeof (LangPack.LangType))) {
                    if (langType == LangPack.LangType.OutOfIndex) {
                        continue;
                    }

                    StringBuilder lobbyLabel = new StringBuilder();
                        lobbyLabel.Append("Atlas/LobbyAtlas/lobby_text_");
                        lobbyLabel.Append(langType.ToString().ToLower());

                    Util.UnloadTexture(lobbyLabel.ToString(), lobbyLabel.ToString());

                    StringBuilder ingameLabel = new StringBuilder();
                        ingameLabel.Append("Atlas/IngameAtlas/ingame_text_");
                        ingameLabel.Append(langType.ToString().ToLower());

                    StringBuilder publicLabel = new StringBuilder();
                        publicLabel.Append("Atlas/PublicAtlas/public_text_");
                        publicLabel.Append(langType.ToString().ToLower());

                    if (LangPack.langType == langType) {
                        Util.LoadTexture(ingameLabel.ToString(), ingameLabel.ToString());
                        Util.LoadTexture(publicLabel.ToString(), publicLabel.ToString());
                    } else {
                        Util.LoadTexture(ingameLabel.ToString(), ingameLabel.ToString());
                        Util.LoadTexture(publicLabel.ToString(), publicLabel.ToString());
                    }
                }
                break;
        }
    }

    /// <summary>
    /// CleanCached maps None to the range up to OutOfIndex, so this empties every cache bucket,
    /// then unloads unused assets and collects garbage.
    /// </summary>
    void ClearCached() {
        // Resources에서 사용된 AssetBundle을 해제가능하다면 해제한다.
        ResourcesManager.CleanCached(AssetManager.AssetBundleType.None);
    }

    /// <summary>
    /// Drops the commander, effect, stage, tower and stage-texture bundles when leaving for a scene
    /// other than Ingame.
    /// </summary>
    void UnloadIngameAsset() {
        AssetManager.UnloadAssetBundle(AssetManager.AssetBundleType.Prefab_Commander, true);
        AssetManager.UnloadAssetBundle(AssetManager.AssetBundleType.Prefab_Effect, true);
        AssetManager.UnloadAssetBundle(AssetManager.AssetBundleType.Prefab_Stage, true);
        AssetManager.UnloadAssetBundle(AssetManager.AssetBundleType.Prefab_Tower, true);
        AssetManager.UnloadAssetBundle(AssetManager.AssetBundleType.Texture_Stage, true);
    }

	/// <summary>
	/// Plays the loading screen's close effect around the given process callback instead of
	/// changing scene, and is refused while a level load runs. If a load starts meanwhile, the
	/// completion leaves process to that load and skips end.
	/// </summary>
	public static bool ScreenChange(LoadingScreen.LoadingProcess process, LoadingScreen.LoadingProcess end = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}

		Instance.process = true;
		Instance.loadingScreen.CloseScreen(LoadingScreen.LoadingScreenType.Nomal, process, delegate() {
			if (Instance.m_isLoadLevel) {
				return;
			}

			Instance.process = false;
			if (end != null) {
				end();
			}
		});

		return true;
	}

	/// <summary>
	/// 원하는 씬으로 로드를 한다.
	/// </summary>
	/// <returns>The scene.</returns>
	/// <param name="loadLevel">Load level.</param>
	/// <param name="startAction">Start action.</param>
	public static bool LoadScene(SceneType loadLevel, ScreenEffectType effectType, Action startAction = null, Action endAction = null)
	{
		// Checked here as well as in LoadLevel so the caller learns whether the request was
		// accepted.
		if (Instance.m_isLoadLevel) {
			return false;
		}

        Instance.LoadLevel(loadLevel, effectType, startAction, endAction);

		return true;
	}

	public static bool LoadIngameScene(Action startAction = null, Action endAction = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}

		Instance.LoadLevel(SceneType.Ingame, startAction, endAction);

		return true;
	}

	public static bool LoadLobbySceneToTitle(Action startAction = null, Action endAction = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}

		// The lobby state is set before loading so the lobby opens with LobbyState.None.
		LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.None);

		Instance.LoadLevel(SceneType.Lobby, startAction, endAction);

		return true;
	}

	public static bool LoadLobbySceneToMainScreen(Action startAction = null, Action endAction = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}
        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Main);

        Instance.LoadLevel(SceneType.Lobby, startAction, endAction);

		return true;
	}

	public static bool LoadLobbySceneToGameReady(Action startAction = null, Action endAction = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}

        // Stage IDs above 2000 reselect the EFC stage data and others the regular one: 2001 takes
        // currentEFCStageData, 2000 takes currentStageData.
        if (Stage.selectStageData.stageID > 2000) {
            Stage.SelectStage(User.myInfo.stage.currentEFCStageData);
        }
        else {
            Stage.SelectStage(User.myInfo.stage.currentStageData);
        }

        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);

		Instance.LoadLevel(SceneType.Lobby, startAction, endAction);

		return true;
	}

	public static bool LoadLobbySceneToWorldMap(Action startAction = null, Action endAction = null)
	{
		if (Instance.m_isLoadLevel) {
			return false;
		}

        // The same threshold picks the EFC or the Map lobby state.
        if (Stage.selectStageData.stageID > 2000) {
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.EFC);
        }
        else {
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Map);
        }

		Instance.LoadLevel(SceneType.Lobby, startAction, endAction);

		return true;
	}

    public static bool LoadWorldMapAdditive(Action startAction = null, Action endAction = null)
    {
        // Gated only by the additive flag, so it may start while a full load is running; the world
        // map stage is selected before the load begins.
        if (Instance.m_isLoadAdditiveLevel) {
            return false;
        }

        User.myInfo.stage.SelectWorldMapStage(User.myInfo.stage.currentStageId);

        Instance.LoadAdditiveLevel(SceneType.WorldMap, startAction, endAction, true);

        return true;
    }
}
