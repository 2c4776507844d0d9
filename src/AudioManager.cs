using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's music, sound effects and promo sounds on four AudioSources: music, the main
/// sfx channel (false in PlaySfx/StopSfx/IsSfxPlaying), the second sfx channel (true) and the
/// promo channel. The music and sound mute states are kept in PlayerPrefs; a muted channel plays
/// nothing. Clips are loaded from Resources by the enum names.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public enum SfxFile
	{
		None,
		ButtonPress,
		PopupDisplay,
		Applause_WithPopup,
		Boink,
		Poof,
		CoinsAdding,
		CoinDropping,
		CandyAdding,
		CandyTap,
		SpinningLoop,
		SpinningStop,
		BigWin,
		MegaWin,
		Jackpot,
		FreeSpin,
		FailBeep,
		GameNormalWin,
		GameBigWin,
		GameOverWin,
		GameOverLose,
		SpinnerTick,
		ScratchCard,
		CardFlip,
		EggCrack,
		FastFalling,
		SqueekyJump,
		Fireworks1,
		Oriental_Gong,
		Oriental_Result_Long,
		Oriental_Result_Short,
		PretzelBlink,
		PretzelTap,
		SpiderMoving,
		SpiderSquish,
		TurkeySmashGameOver,
		TurkeySmashHealthDown,
		TurkeySmashTurkeyKill,
		TurkeySmashTurkeyMove,
		XMas_HoHo,
		XMas_Jingle
	}

	public enum MusicFile
	{
		Welcome,
		SlotGameBg,
		SpinnerGameBg,
		TrickOrTreatBG,
		Match2TempleBG
	}

	public enum PromoSfxFile
	{
		PlaneFlyStart,
		PlaneStill,
		PlaneFlyEnd,
		TurkeySmashTurkeySpawn,
		Boink,
		WitchEnter,
		WitchStay,
		WitchExit
	}

	private const string MUSIC_MUTE = "MusicMute";
	private const string SFX_MUTE = "SFXMute";

	private const string MUSIC_PATH = "Audio/Music/";
	private const string SFX_PATH = "Audio/SFX/";
	private const string PROMO_SFX_PATH = "Audio/Promo/";

	// Time taken by PlayMusicWithFade to fade the old music out, and the new one in.
	private const float MUSIC_FADE_TIME = 0.5f;
	private const float FULL_VOLUME = 1f;

	private static AudioManager _instance;

	private AudioSource m_musicSource;
	private AudioSource m_sfxSource;
	private AudioSource m_sfxSource2;
	private AudioSource m_promoSource;

	private bool m_musicMute;
	private bool m_sfxMute;
	private bool m_musicPaused;

	private AudioClip m_currentMusicClip;
	private bool m_currentMusicLoop;

	// Music fade: the volume moves to m_fadeTarget at m_fadeSpeed a second; a music switch that
	// waits for the fade out is kept in m_pendingMusic.
	private bool m_fading;
	private float m_fadeTarget;
	private float m_fadeSpeed;
	private bool m_hasPendingMusic;
	private MusicFile m_pendingMusic;

	private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

	private class DelayedSfx
	{
		public SfxFile sfx;
		public bool secondChannel;
		public bool loop;
		public float timeLeft;
	}
	private List<DelayedSfx> m_delayedSfx = new List<DelayedSfx>();

	public static AudioManager Instance
	{
		get { return _instance; }
	}

	public bool MusicMuteStatus
	{
		get { return m_musicMute; }
	}

	public bool SFXMuteStatus
	{
		get { return m_sfxMute; }
	}

	void Awake()
	{
		if (null != _instance)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);

		m_musicSource = gameObject.AddComponent<AudioSource>();
		m_sfxSource = gameObject.AddComponent<AudioSource>();
		m_sfxSource2 = gameObject.AddComponent<AudioSource>();
		m_promoSource = gameObject.AddComponent<AudioSource>();

		m_musicMute = PlayerPrefs.GetInt(MUSIC_MUTE) == 1;
		m_sfxMute = PlayerPrefs.GetInt(SFX_MUTE) == 1;
		m_musicSource.mute = m_musicMute;
		m_sfxSource.mute = m_sfxMute;
		m_sfxSource2.mute = m_sfxMute;
		m_promoSource.mute = m_sfxMute;
		ObsatixLogger.Log("AudioManager::Awake - MusicMute: " + m_musicMute + " SFXMute: " + m_sfxMute);
	}

	void Update()
	{
		UpdateMusicFade();

		// Delayed sfx start when their time runs out; StopSfx drops those of its channel.
		for (int i = m_delayedSfx.Count - 1; i >= 0; i--)
		{
			DelayedSfx delayed = m_delayedSfx[i];
			delayed.timeLeft -= Time.deltaTime;
			if (delayed.timeLeft <= 0f)
			{
				m_delayedSfx.RemoveAt(i);
				PlaySfx(delayed.sfx, delayed.secondChannel, delayed.loop);
			}
		}
	}

	#region SFX
	public void PlaySfx(SfxFile sfx)
	{
		PlaySfx(sfx, false, false);
	}

	public void PlaySfx(SfxFile sfx, bool secondChannel)
	{
		PlaySfx(sfx, secondChannel, false);
	}

	/// <summary>
	/// A looping sound, or any sound on the second channel, replaces what that channel plays; a
	/// single sound on the main channel plays over its running loop.
	/// </summary>
	public void PlaySfx(SfxFile sfx, bool secondChannel, bool loop)
	{
		if (sfx == SfxFile.None || m_sfxMute)
		{
			return;
		}

		AudioClip clip = GetClip(SFX_PATH, sfx.ToString());
		if (null == clip)
		{
			ObsatixLogger.LogWarning("AudioManager::PlaySfx - clip not found: " + sfx);
			return;
		}

		AudioSource source = secondChannel ? m_sfxSource2 : m_sfxSource;
		if (loop || secondChannel)
		{
			source.Stop();
			source.clip = clip;
			source.loop = loop;
			source.Play();
		}
		else
		{
			source.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Plays the sound after delay seconds, on the channel that loopMusic names (as PlaySfx's second
	/// argument), looping while loopDuringTween is set, until StopSfx stops that channel.
	/// </summary>
	public void PlaySfxWithDelay(SfxFile sfx, bool loopMusic, bool loopDuringTween, float delay)
	{
		if (delay <= 0f)
		{
			PlaySfx(sfx, loopMusic, loopDuringTween);
			return;
		}

		DelayedSfx delayed = new DelayedSfx();
		delayed.sfx = sfx;
		delayed.secondChannel = loopMusic;
		delayed.loop = loopDuringTween;
		delayed.timeLeft = delay;
		m_delayedSfx.Add(delayed);
	}

	public void StopSfx(bool secondChannel)
	{
		m_delayedSfx.RemoveAll(delayed => delayed.secondChannel == secondChannel);

		AudioSource source = secondChannel ? m_sfxSource2 : m_sfxSource;
		source.Stop();
		source.loop = false;
	}

	public bool IsSfxPlaying(bool secondChannel)
	{
		AudioSource source = secondChannel ? m_sfxSource2 : m_sfxSource;
		return source.isPlaying;
	}

	public float GetAudioClipTime(SfxFile sfx)
	{
		if (sfx == SfxFile.None)
		{
			return 0f;
		}

		AudioClip clip = GetClip(SFX_PATH, sfx.ToString());
		return (null != clip) ? clip.length : 0f;
	}
	#endregion

	#region PROMO_SFX
	public void PlayPromoSfx(PromoSfxFile sfx, bool loop)
	{
		PlayOnPromoChannel(GetClip(PROMO_SFX_PATH, sfx.ToString()), loop);
	}

	public void PlayPromoSfx(SfxFile sfx)
	{
		if (sfx == SfxFile.None)
		{
			return;
		}
		PlayOnPromoChannel(GetClip(SFX_PATH, sfx.ToString()), false);
	}

	public void StopPromoSfx()
	{
		m_promoSource.Stop();
		m_promoSource.loop = false;
	}

	void PlayOnPromoChannel(AudioClip clip, bool loop)
	{
		if (m_sfxMute || null == clip)
		{
			return;
		}

		m_promoSource.Stop();
		m_promoSource.clip = clip;
		m_promoSource.loop = loop;
		m_promoSource.Play();
	}
	#endregion

	#region MUSIC
	public void PlayMusic(MusicFile music, bool loop)
	{
		m_fading = false;
		m_hasPendingMusic = false;
		StartMusic(music, loop, FULL_VOLUME);
	}

	/// <summary>
	/// Fades the playing music out, then starts the new one (looping) and fades it in. The same
	/// music already playing is only brought back to full volume.
	/// </summary>
	public void PlayMusicWithFade(MusicFile music)
	{
		AudioClip clip = GetClip(MUSIC_PATH, music.ToString());
		bool isPlaying = m_musicSource.isPlaying && !m_musicPaused;

		if (isPlaying && clip == m_currentMusicClip)
		{
			m_hasPendingMusic = false;
			StartFade(FULL_VOLUME, MUSIC_FADE_TIME);
		}
		else if (isPlaying && !m_musicMute)
		{
			m_pendingMusic = music;
			m_hasPendingMusic = true;
			StartFade(0f, MUSIC_FADE_TIME);
		}
		else
		{
			m_hasPendingMusic = false;
			StartMusic(music, true, 0f);
			StartFade(FULL_VOLUME, MUSIC_FADE_TIME);
		}
	}

	public void PauseMusic()
	{
		m_musicPaused = true;
		m_musicSource.Pause();
	}

	public void ResumeMusic()
	{
		if (!m_musicPaused)
		{
			return;
		}
		m_musicPaused = false;
		if (!m_musicMute)
		{
			m_musicSource.UnPause();
		}
	}

	public void FadeInCurrentMusic(float duration)
	{
		StartFade(FULL_VOLUME, duration);
	}

	public void FadeOutCurrentMusic(float duration)
	{
		StartFade(0f, duration);
	}

	public void SetMusicVolume(float volume)
	{
		m_fading = false;
		m_musicSource.volume = volume;
	}

	void StartMusic(MusicFile music, bool loop, float volume)
	{
		AudioClip clip = GetClip(MUSIC_PATH, music.ToString());
		if (null == clip)
		{
			ObsatixLogger.LogWarning("AudioManager::PlayMusic - clip not found: " + music);
			return;
		}

		m_currentMusicClip = clip;
		m_currentMusicLoop = loop;
		m_musicPaused = false;

		m_musicSource.Stop();
		m_musicSource.clip = clip;
		m_musicSource.loop = loop;
		m_musicSource.volume = volume;
		if (!m_musicMute)
		{
			m_musicSource.Play();
		}
	}

	void StartFade(float target, float duration)
	{
		m_fadeTarget = target;
		float distance = System.Math.Abs(target - m_musicSource.volume);
		if (duration <= 0f || distance <= 0f)
		{
			m_musicSource.volume = target;
			m_fading = false;
			OnFadeDone();
			return;
		}
		m_fadeSpeed = distance / duration;
		m_fading = true;
	}

	void UpdateMusicFade()
	{
		if (!m_fading)
		{
			return;
		}

		float step = m_fadeSpeed * Time.deltaTime;
		float volume = m_musicSource.volume;
		if (System.Math.Abs(m_fadeTarget - volume) <= step)
		{
			m_musicSource.volume = m_fadeTarget;
			m_fading = false;
			OnFadeDone();
		}
		else
		{
			m_musicSource.volume = volume + (m_fadeTarget > volume ? step : -step);
		}
	}

	void OnFadeDone()
	{
		if (m_hasPendingMusic)
		{
			m_hasPendingMusic = false;
			StartMusic(m_pendingMusic, true, 0f);
			StartFade(FULL_VOLUME, MUSIC_FADE_TIME);
		}
	}
	#endregion

	#region MUTE
	public void MuteMusic(bool mute)
	{
		m_musicMute = mute;
		PlayerPrefs.SetInt(MUSIC_MUTE, mute ? 1 : 0);
		m_musicSource.mute = mute;

		if (mute)
		{
			m_musicSource.Stop();
		}
		else if (null != m_currentMusicClip && !m_musicPaused)
		{
			m_musicSource.clip = m_currentMusicClip;
			m_musicSource.loop = m_currentMusicLoop;
			m_musicSource.Play();
		}
	}

	public void MuteSFX(bool mute)
	{
		m_sfxMute = mute;
		PlayerPrefs.SetInt(SFX_MUTE, mute ? 1 : 0);
		m_sfxSource.mute = mute;
		m_sfxSource2.mute = mute;
		m_promoSource.mute = mute;

		if (mute)
		{
			m_delayedSfx.Clear();
			m_sfxSource.Stop();
			m_sfxSource2.Stop();
			m_promoSource.Stop();
		}
	}
	#endregion

	AudioClip GetClip(string folder, string name)
	{
		string path = folder + name;
		AudioClip clip;
		if (!m_clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			m_clips[path] = clip;
		}
		return clip;
	}
}
