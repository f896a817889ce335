using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the background music and the sound effects through AudioSources on one object that lives
/// across scenes. Clips are loaded from Resources at Sound/{SoundType}/{name} and kept until
/// SoundClear. The enums name the clips: callers pass a member's name as the clip name, and the
/// tables are parsed into them by name.
/// Music follows PlayerPrefsManager.IsOnMusic and effects IsOnSFX.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundType
	{
		bgm,
		effect,
		character,
		ingame
	}

	public enum bgmSoundName
	{
		ingame_basic,
		ingame_boss,
		main_bgm,
		recruit,
		synopsis_bgm
	}

	public enum effectSoundName
	{
		btn_main,
		btn_fail,
		btn_scout,
		cha_ready,
		door,
		get_star,
		level_up,
		level_up_room,
		slotmachine_lever
	}

	public enum ingameSoundName
	{
		gogo,
		item_attackaura,
		item_defenseaura,
		item_fireball_1,
		item_fireball_2,
		item_nuclear_1,
		item_nuclear_2,
		item_nuclear_3,
		item_stoptime,
		item_windstorm,
		mission_complete,
		mission_fail,
		warning
	}

	/// <summary>
	/// none is the tables' "no sound"; outofindex stays last.
	/// </summary>
	public enum characterSoundName
	{
		none,
		boss_1,
		camp_attack,
		camp_die,
		die,
		hit_basic,
		hit_camp,
		hit_yellow,
		tower_attack,
		tower_elevator,
		tower_iced,
		tower_neutral,
		tower_poison,
		tower_ready,
		outofindex
	}

	private static SoundManager s_instance;

	/// <summary>
	/// Made on first use on a new object that is kept across scene loads.
	/// </summary>
	public static SoundManager instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SoundManager>();
			}
			return s_instance;
		}
	}

	private AudioSource m_bgmSource;
	private AudioSource m_uiSource;
	private List<AudioSource> m_soundSources = new List<AudioSource>();
	private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

	private string m_bgmName = string.Empty;
	private float m_bgmFadeTime = 0f;
	private float m_bgmFadeTimer = 0f;

	void Awake()
	{
		m_bgmSource = gameObject.AddComponent<AudioSource>();
		m_bgmSource.loop = true;
		m_uiSource = gameObject.AddComponent<AudioSource>();
	}

	void OnDestroy()
	{
		if (s_instance == this) { s_instance = null; }
	}

	/// <summary>
	/// Applies the saved music and effect settings; GameConfig calls it once the preferences are
	/// loaded.
	/// </summary>
	public void init()
	{
		_ApplySettings();
	}

	void Update()
	{
		// Follows the option settings while playing.
		_ApplySettings();

		if (m_bgmFadeTimer < m_bgmFadeTime)
		{
			m_bgmFadeTimer += Time.unscaledDeltaTime;
			m_bgmSource.volume = Mathf.Clamp01(m_bgmFadeTimer / m_bgmFadeTime);
		}
	}

	/// <summary>
	/// Plays a game sound on a free source, so sounds overlap.
	/// </summary>
	public void PlaySound(SoundType soundType, string soundName, bool loop = false)
	{
		if (!PlayerPrefsManager.IsOnSFX()) { return; }

		AudioSource source = _GetFreeSource();
		source.clip = _GetClip(soundType, soundName);
		source.loop = loop;
		source.Play();
	}

	/// <summary>
	/// Plays a UI sound on the one UI source: a new one cuts the one before.
	/// </summary>
	public void PlayUISound(SoundType soundType, string soundName, bool loop = false)
	{
		if (!PlayerPrefsManager.IsOnSFX()) { return; }

		m_uiSource.Stop();
		m_uiSource.clip = _GetClip(soundType, soundName);
		m_uiSource.loop = loop;
		m_uiSource.Play();
	}

	/// <summary>
	/// Switches the looping music. The music already playing is left as it is; a new one fades in
	/// over fadeTime seconds (0 starts it at full volume). With music off it plays muted.
	/// </summary>
	public void PlayBgm(SoundType soundType, string soundName, float fadeTime = 0f)
	{
		if (m_bgmName == soundName && m_bgmSource.isPlaying) { return; }

		m_bgmName = soundName;
		m_bgmSource.Stop();
		m_bgmSource.clip = _GetClip(soundType, soundName);
		m_bgmSource.loop = true;
		m_bgmSource.mute = !PlayerPrefsManager.IsOnMusic();

		m_bgmFadeTime = fadeTime;
		m_bgmFadeTimer = 0f;
		m_bgmSource.volume = fadeTime > 0f ? 0f : 1f;
		m_bgmSource.Play();
	}

	/// <summary>
	/// Stops the effect sounds and drops the loaded clips between scenes; the music plays on.
	/// </summary>
	public void SoundClear()
	{
		m_uiSource.Stop();
		m_uiSource.clip = null;
		for (int i = 0; i < m_soundSources.Count; i++)
		{
			m_soundSources[i].Stop();
			Destroy(m_soundSources[i]);
		}
		m_soundSources.Clear();
		m_clips.Clear();
	}

	private void _ApplySettings()
	{
		bool sfxOn = PlayerPrefsManager.IsOnSFX();
		m_bgmSource.mute = !PlayerPrefsManager.IsOnMusic();
		m_uiSource.mute = !sfxOn;
		for (int i = 0; i < m_soundSources.Count; i++)
		{
			m_soundSources[i].mute = !sfxOn;
		}
	}

	private AudioSource _GetFreeSource()
	{
		for (int i = 0; i < m_soundSources.Count; i++)
		{
			if (!m_soundSources[i].isPlaying)
			{
				return m_soundSources[i];
			}
		}

		AudioSource source = gameObject.AddComponent<AudioSource>();
		m_soundSources.Add(source);
		return source;
	}

	private AudioClip _GetClip(SoundType soundType, string soundName)
	{
		string path = string.Format("Sound/{0}/{1}", soundType, soundName);
		AudioClip clip;
		if (!m_clips.TryGetValue(path, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>(path);
			m_clips[path] = clip;
		}
		return clip;
	}
}
