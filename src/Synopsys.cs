/*
 * Plays the story sequence as a chain of scenes tracked in static state. StartSynopsys starts at
 * Scene1, starts the music and loads Scene1's scene. In each loaded scene, Awake registers the
 * instance and fits the camera to the reference aspect ratio. PlayScene runs the Spine animation
 * chosen by currentScene. When that animation ends, or the player presses skip, NextSynopsys
 * destroys the instance and moves to the next enum value. BattleScene loads stage 1001, OutOfIndex
 * returns to the lobby, and the remaining scenes load their synopsis scene. currentScene advances
 * only when the load call returns true.
 */
using UnityEngine;
using System;

public class Synopsys : MonoBehaviour 
{
	public enum SynopsysScene
	{
		Scene1 = 0,
		Scene2,
		BattleScene,
		Scene4,
		Scene5,
		Scene6,
		OutOfIndex
	};

	private static SynopsysScene currentScene = SynopsysScene.OutOfIndex;
	public static bool showSynopsys = false;
	private static SceneManager.SceneType sceneType;

	public static void StartSynopsys()
	{
		currentScene = SynopsysScene.Scene1;

		SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.synopsis_bgm.ToString());

		// currentScene was just set to Scene1, so here this always resolves to Synopsys0.
		switch (currentScene)
		{
		case SynopsysScene.Scene1:
		case SynopsysScene.Scene5:
			sceneType = SceneManager.SceneType.Synopsys0;
			break;
		case SynopsysScene.Scene2:
			sceneType = SceneManager.SceneType.Synopsys1;
			break;
		case SynopsysScene.Scene4:
			sceneType = SceneManager.SceneType.Synopsys2;
			break;
		case SynopsysScene.Scene6:
			sceneType = SceneManager.SceneType.Synopsys3;
			break;
		}


		showSynopsys = true;
		SceneManager.LoadScene(sceneType, SceneManager.ScreenEffectType.FadeInOut);
	}

	public static void NextSynopsys()
	{
		// Nothing happens before the sequence starts or after it has finished.
		if (currentScene == SynopsysScene.OutOfIndex)
			return;

		// Enum arithmetic steps through the scenes; for example, Scene2 + 1 is BattleScene.
		SynopsysScene nextScene = currentScene + 1;

		if (Instance != null)
			Instance.DestoryObject();

		if (nextScene == SynopsysScene.OutOfIndex)
		{
			// If the lobby load is refused, currentScene and showSynopsys stay unchanged, so the
			// next call tries the same step again.
			if (SceneManager.LoadLobbySceneToMainScreen(null))
			{
				currentScene = nextScene;
				showSynopsys = false;	
			}
		}
		else if (nextScene == SynopsysScene.BattleScene)
		{
			Stage.SelectStage(StageTable.stageDataList[1001]);
			if (SceneManager.LoadIngameScene(null))
			{
				currentScene = nextScene;
			}
		}
		else
		{
			switch (nextScene)
			{
			case SynopsysScene.Scene1:
			case SynopsysScene.Scene5:
				sceneType = SceneManager.SceneType.Synopsys0;
				break;
			case SynopsysScene.Scene2:
				sceneType = SceneManager.SceneType.Synopsys1;
				break;
			case SynopsysScene.Scene4:
				// Scene4 follows the battle, so the story music is started again here.
				SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, SoundManager.bgmSoundName.synopsis_bgm.ToString());
				sceneType = SceneManager.SceneType.Synopsys2;
				break;
			case SynopsysScene.Scene6:
				sceneType = SceneManager.SceneType.Synopsys3;
				break;
			}

			if (SceneManager.LoadScene(sceneType, SceneManager.ScreenEffectType.FadeInOut))
			{
				currentScene = nextScene;
			}
		}
	}
 
	/// <summary>
	/// Awake sets this instance and DestoryObject clears it; NextSynopsys reads it to tear down the
	/// current scene.
	/// </summary>
	static Synopsys m_instance = null;

	public SkeletonAnimation synopsysScene;
	public SkeletonAnimation spineScene;
	public UIButton  skipButton;
	public Camera sceneCamera;
	public UIRoot uiRoot;
	public float ManualHeight = 640;
	public float ManualWidth = 1136;

	public static Synopsys Instance
	{
		get
		{
			return m_instance;
		}
	}

	bool isPlay;

	public void Awake()
	{
		m_instance = this;

		float correctionX = 0;
		float correctionY = 0;
		float correctionW = 1;
		float correctionH = 1;

		// The image is letterboxed or pillarboxed to the 1136x640 shape. On a 1024x768 screen the
		// height fraction is floor(0.75117 × 1000) / 1000 = 0.751, and y starts at 0.1245.
		if((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight)
		{
			correctionH = Mathf.Floor((ManualHeight / ManualWidth * (float)Screen.width) / Screen.height * 1000f) / 1000f;
			correctionY = (1 - correctionH) / 2f;
		}
		else
		{
			correctionW = Mathf.Floor((ManualWidth / ManualHeight *(float)Screen.height) / Screen.width  * 1000f) / 1000f;
			correctionX = (1 - correctionW) / 2f;
		}
		
		Util.SetScissorRect(sceneCamera, new Rect(correctionX, correctionY, correctionW, correctionH));
		
		// This reference height widens narrow screens. On 1024x768 the screen is 853.3 units wide
		// at height 640, so 640 × 1136 / 853.3 gives 852. Screens wider than the reference keep
		// 640.
		uiRoot.manualHeight = Mathf.FloorToInt(Mathf.Max(ManualHeight, ManualHeight * (ManualWidth / ( (float)Screen.width * (ManualHeight / (float)Screen.height)))));
	}

	public void Start()
	{
		spineScene.state.ClearTrack(0);
	}

	public void OnClickScreen()
	{
		// The first tap during playback reveals the skip button, at a fixed position with its fade
		// animation.
		if(!skipButton.gameObject.activeSelf && isPlay)
		{
			skipButton.gameObject.SetActive(true);
			skipButton.GetComponent<UISprite>().MakePixelPerfect();
			skipButton.transform.localPosition = new Vector3(460.0f, -280.0f);
			skipButton.GetComponent<AutoAlpaAnimte>().Play();	
		}
	}

	public void OnClickSkip()
	{
		if(skipButton.gameObject.activeSelf && isPlay)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
			NextSynopsys();
		}
	}

	public void PlayScene()
	{
		string animationName = "";
		bool noneLanguage = false;

		// Scene4 reuses synopsis_1 without changing the language skin. BattleScene matches no case
		// and leaves the animation name empty.
		switch(currentScene)
		{
		case SynopsysScene.Scene1:
			animationName = "synopsis_1";
			break;
		case SynopsysScene.Scene2:
			animationName = "synopsis_1";
			break;
		case SynopsysScene.Scene4:
			animationName = "synopsis_1";
			noneLanguage = true;
			break;
		case SynopsysScene.Scene5:
			animationName = "synopsis_5";
			break;
		case SynopsysScene.Scene6:
			animationName = "synopsis_6";
			break;
		}

		isPlay = true;

		if(!noneLanguage)
		{
			// The language skin name is the language type in lower case.
			spineScene.skeleton.SetSkin(LangPack.langType.ToString().ToLower());
		}

		spineScene.state.ClearTrack(0);
		// The handlers are added on each PlayScene call and removed in AnimationEndEvent, which
		// keeps them from being attached twice.
		spineScene.state.Event += AnimationEventListener;
		spineScene.state.End += AnimationEndEvent;
		spineScene.state.SetAnimation(0, animationName, false);
	}

	public void AnimationEndEvent(Spine.AnimationState state, int trackIndex)
	{
		// The handlers are detached before advancing, because NextSynopsys destroys this object.
		spineScene.state.Event -= AnimationEventListener;
		spineScene.state.End -= AnimationEndEvent;
		
		NextSynopsys();
	}

	public void AnimationEventListener(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		switch(e.Data.Name)
		{
		case "playeffectSound":
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, e.String);
			break;
		case "playcharacterSound":
			SoundManager.instance.PlaySound(SoundManager.SoundType.character, e.String);
			break;
		}
	}

	public void DestoryObject()
	{
		m_instance = null;
		
		// The object is destroyed immediately so its assets are unreferenced before the unload.
		DestroyImmediate(gameObject);

		Resources.UnloadUnusedAssets();
	}
}
