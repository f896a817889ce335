/*
 * In-game full-screen effects: a tinted screen overlay with particles, a white flash, a black
 * backdrop and one spine animation slot. Awake loads one skeleton asset per SpineDataAssetType so
 * that ShowSpineEffect can swap them into the shared spine object. Update drives only the white
 * flash, which PlayWhiteScreenEffect times and StopWhiteScreenEffect ends. Boards are hidden by
 * scaling them to zero and moving them to y 9999, and shown by resetting their scale and position.
 */
using System.Collections;

using UnityEngine;

public class IngameScreenEffect  : MonoBehaviour
{
    public enum ScreenEffectType
    {
        Snow,       // 스테이지 1
        Warning,    // 스테이지 2
        OutOfIndex
    }

    public enum WhiteScreenEffectType
    {
        FadeInFadeOut,
        FadeInDelayFadeOut
    }

    public enum SpineDataAssetType
    {
        gogo,
        Result,         // 타이머 0되면 Win Lose 이펙트 
        warning,        // Stage2 시작
        powerup,        // 파워업 되는 아이템 먹었을 때
        defenseup,      // 디펜스업 되는 아이템 먹었을 때.
        bonus_mission,  // 보너스 미션 성공.
        OutOfIndex
   
    }

    // 화면 이펙트
    public UITexture blackBoard;
    public UITexture whiteBoard;
    public UITexture screenEffect;
    public AutoAlpaAnimte screenAlphaEffect;
    public ParticleSystem[] screenParticleEffect;
    public SpineAnimationManager spineAnimationObject;

    // gogo & warning & powerup 이펙트 세팅할때
    SkeletonDataAsset[] m_spineAnimationDatas = new SkeletonDataAsset[(int) SpineDataAssetType.OutOfIndex];
    
    float screenEffectTimer = 0f;

    
    // 화면이 번쩍번쩍 이펙트
    float m_whiteEffectMaxAlpha;
    float m_whiteEffectTime;
    float m_whiteEffectTimer = 0f;
    WhiteScreenEffectType m_whiteScreenEffectType;
    bool m_isPlayWhiteScreenEffect = false;

    // Mono Behaviours
    void Awake()
    {
        for (var index = SpineDataAssetType.gogo; index < SpineDataAssetType.OutOfIndex; index++)
        {
            // The enum name forms the path; for example, warning loads "UI/warning/SkeletonData".
            m_spineAnimationDatas[(int)index] = ResourcesManager.LoadAsset<SkeletonDataAsset>(AssetManager.AssetBundleType.None, string.Format("UI/{0}/SkeletonData", index));
        }
    }
    
    // gogo & warning & powerup 이펙트 세팅할 때.
    public void ShowSpineEffect(IngameScreenEffect.SpineDataAssetType spineType, string skin = "default")
    {
        // Only gogo, warning, defenseup and powerup play a sound; Result and bonus_mission play
        // silently.
        switch(spineType)
        {
            case IngameScreenEffect.SpineDataAssetType.gogo:
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.gogo.ToString());
                break;
            }    
            case IngameScreenEffect.SpineDataAssetType.warning:
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.warning.ToString());
                break;
            }    
                
            //defenseup	아이템을 먹었을 때
            case IngameScreenEffect.SpineDataAssetType.defenseup:
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_defenseaura.ToString());
                    break;
                }

                //powerup	아이템을 먹었을 때
            case IngameScreenEffect.SpineDataAssetType.powerup:
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.item_attackaura.ToString());
                    break;
                }

        }
        
        // The black backdrop for Result stays on after the animation ends, until HideResultText
        // turns it off.
        if (spineType == IngameScreenEffect.SpineDataAssetType.Result)
            ShowBlackScreen();

		spineAnimationObject.gameObject.SetActive(true);

        spineAnimationObject.skeletonAnimation.skeletonDataAsset = m_spineAnimationDatas[(int)spineType];
        spineAnimationObject.skeletonAnimation.initialSkinName = skin;
        // Reset rebuilds the skeleton from the newly assigned data asset and skin before the
        // animation named "animation" plays once.
        spineAnimationObject.skeletonAnimation.Reset();
        spineAnimationObject.Play("animation", false);
    }

    // 타이머 0.
    public void HideResultText()
    {
        HideBlackScreen();
        spineAnimationObject.Stop();
        spineAnimationObject.gameObject.SetActive(false);
    }
    
    // Snow & Warning Start Effect
    public void PlayScreenEffect(ScreenEffectType effectType)
    {
        switch (effectType)
        {
            case ScreenEffectType.Snow:
                screenEffect.color = new Color(56 / 255f, 180 / 255f, 221 / 255f);
                break;
            case ScreenEffectType.Warning:
                screenEffect.color = new Color(229 / 255f, 9 / 255f, 9 / 255f);
                break;
        }

        // The particle array is indexed by effect type, so Snow uses element 0 and Warning uses
        // element 1. A short array or an empty slot just skips the particles.
        if (screenParticleEffect.Length > (int)effectType && screenParticleEffect[(int)effectType] != null)
        {
            screenParticleEffect[(int)effectType].Play();
        }

        screenEffect.transform.localScale = Vector3.one;
        screenEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        screenAlphaEffect.Play();

        // Every screen effect also starts a one-second white flash capped at 0.8 alpha, unless a
        // flash is already running.
        PlayWhiteScreenEffect(1f, 0.8f, IngameScreenEffect.WhiteScreenEffectType.FadeInFadeOut);
    }

    // 블랙스크린은 이펙트가 끝나고도 켜진채로 유지되어야 하기 때문에 Show, Hide를 따로 만들어줬다.
    public void ShowBlackScreen()
    {
        blackBoard.transform.localScale = Vector3.one;
        blackBoard.transform.localPosition = new Vector3(0f, 0f, 0f);
    }
    public void HideBlackScreen()
    {
        blackBoard.transform.localScale = Vector3.zero;
        blackBoard.transform.localPosition = new Vector3(0f, 9999f, 0f);
    }
    
    void Update()
    {
        _UpdateWhiteScreenEffect();
    }

    // 화면이 번쩍
    void _UpdateWhiteScreenEffect()
    {
        if (m_isPlayWhiteScreenEffect == false)
        {
            return;
        }

        m_whiteEffectTimer += Time.deltaTime;
        // t is the clamped fraction of the flash time; with a time of 1s, 0.2s in gives t = 0.2.
        float t = Mathf.Min(m_whiteEffectTimer / m_whiteEffectTime, 1f);

        switch (m_whiteScreenEffectType)
        {
            case WhiteScreenEffectType.FadeInFadeOut:
                {
                    // Alpha rises over the first 40% of the time and falls over the remaining 60%.
                    // At t = 0.2 the rise is halfway done (0.2 / 0.4 = 0.5). Alpha never goes
                    // above the max.
                    if (t <= 0.4f)
                    {
                        t = Ease.sineOut(t / 0.4f);
                        whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
                    }
                    else
                    {
                        t = 1f - Ease.sineOut((t - 0.4f) / 0.6f);
                        whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
                    }
                    break;
                }
            case WhiteScreenEffectType.FadeInDelayFadeOut:
                {
                    // Alpha fades in over the first 20%, holds at the max until 90%, then fades
                    // out with sineIn over the last 10%.
                    if (t <= 0.2f)
                    {
                        t = Ease.sineOut(t / 0.2f);
                        whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
                    }
                    else if (t <= 0.9f)
                    {
                        whiteBoard.alpha = m_whiteEffectMaxAlpha;
                    }
                    else
                    {
                        t = 1f - Ease.sineIn((t - 0.9f) / 0.1f);
                        whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
                    }
                    break;
                }
        }
       
        // This check runs after the alpha update, so the last frame is drawn at t = 1 before the
        // board is scaled to zero.
        if (m_whiteEffectTimer >= m_whiteEffectTime)
        {
            StopWhiteScreenEffect();
        }
    }

    public void PlayWhiteScreenEffect(float time, float maxAlpha = 0.8f, WhiteScreenEffectType whiteScreenEffectType = WhiteScreenEffectType.FadeInFadeOut, bool forced = false)
    {
        // A running flash is kept unless the call is forced; a forced call restarts it from zero
        // with the new settings.
        if (m_isPlayWhiteScreenEffect && forced == false)
        {
            return;
        }

        m_isPlayWhiteScreenEffect = true;
        m_whiteEffectTimer = 0f;
        m_whiteEffectTime = time;
        m_whiteEffectMaxAlpha = maxAlpha;
        m_whiteScreenEffectType = whiteScreenEffectType;
        // The board starts white and transparent, and Update sets its alpha each frame from here
        // on.
        whiteBoard.color = new Color(1f, 1f, 1f, 0f);
        whiteBoard.transform.localScale = Vector3.one;
        whiteBoard.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void StopWhiteScreenEffect()
    {
        m_isPlayWhiteScreenEffect = false;

        whiteBoard.transform.localScale = Vector3.zero;
    }

    public void StopScreenEffect()
    {
        // Null slots are skipped, matching the optional particles in PlayScreenEffect.
        for (int i = 0; i < screenParticleEffect.Length; i++)
        {
            if (screenParticleEffect[i] == null)
                continue;
            screenParticleEffect[i].Stop();
            screenParticleEffect[i].Clear();
            screenParticleEffect[i].IsAlive();
        }

		screenEffect.transform.localScale = Vector3.zero;
		screenEffect.transform.localPosition = new Vector3(0f, 9999f, 0f);
		screenAlphaEffect.Stop();

		// The white board is hidden here but m_isPlayWhiteScreenEffect stays set, so a running
		// flash keeps updating alpha until its time ends.
		whiteBoard.transform.localScale = Vector3.zero;
        whiteBoard.transform.localPosition = new Vector3(0f, 9999f, 0f);
	}

	IEnumerator StartScreenEffect(float time)
	{
		// This uses the same 40/60 rise and fall as the FadeInFadeOut flash, capped by
		// m_whiteEffectMaxAlpha and advancing once per frame. At the end, alpha is left at 0.3
		// with the board scaled to zero.
		while (screenEffectTimer < time)
		{
			screenEffectTimer += Time.deltaTime;

			float t = Mathf.Min(screenEffectTimer / time, 1f);

			if (t <= 0.4f)
			{
				t = Ease.sineOut(t / 0.4f);
				whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
			}
			else
			{
				t = 1f - Ease.sineOut((t - 0.4f) / 0.6f);
				whiteBoard.alpha = Mathf.Min(t, m_whiteEffectMaxAlpha);
			}

			yield return 0;
		}

		whiteBoard.alpha = 0.3f;
		whiteBoard.transform.localScale = Vector3.zero;
	}
}
