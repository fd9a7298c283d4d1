/*
 * Runs the game's audio from one object that survives scene loads. It owns two looping music
 * sources, with index 0 for background music and index 1 for activity music. It also owns a pool
 * of eight sound-effect sources, and Awake adds all of these as components. Music fades are
 * coroutines that lerp one source's volume from a stored start to a stored target over a stored
 * time, and they stop the source when the target is zero. Effects take the first idle pool source,
 * with a pitch from a random range or from a scale degree turned into an equal-tempered ratio.
 * Enable flags and volumes are read from PlayerPrefs in Awake and written back by the setters, so
 * members that index musics or sfxSource depend on Awake having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour 
{
	/// <summary>
	/// Index 0 is background music and index 1 is activity music; every music method hard-codes one
	/// of these two indices.
	/// </summary>
	MusicObject[] musics ;
	/// <summary>
	/// Clips loaded from Resources for each music slot; the track setters overwrite an entry even
	/// when the load returns null.
	/// </summary>
	AudioClip[] defaultMusic;
	/// <summary>
	/// Pool of audioPolyphony effect sources; when every one is busy, a requested sound is dropped.
	/// </summary>
	AudioSource[] sfxSource;
	/// <summary>
	/// Fade state shared between the background fade starters and FadeBackgroundMusic; the timer
	/// holds the Time.time at which the current fade began.
	/// </summary>
	float backgroundMusicFadeTargetVolume;
	float backgroundMusicFadeTimer;

	/// <summary>
	/// The same fade state for the activity source, read by FadeActivityMusic.
	/// </summary>
	float activityMusicFadeTargetVolume;
	float activityMusicFadeTimer;

	SilenceDetector silenceDetector;

	/// <summary>
	/// Semitone offsets above the base note for each scale degree: chromatic has 16 steps of one
	/// semitone, while the major and minor tables below have 15 degrees spanning two octaves, up to
	/// 24 semitones.
	/// </summary>
	int[] chromaticModeIndex = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
	int[] ionianModeIndex = new int[] { 0, 2, 4, 5, 7, 9, 11, 12, 14, 16, 17, 19, 21, 23, 24 };
	int[] aeolianModeIndex = new int[] { 0, 2, 3, 5, 7, 8, 10, 12, 14, 15, 17, 19, 20, 22, 24 };


	/// <summary>
	/// Equal temperament: each semitone multiplies the frequency by about 1.0594631, the twelfth
	/// root of two, so 12 semitones double it.
	/// </summary>
	double GetNoteFrequency(float baseFreq, int st) 
	{
		double result = baseFreq * Mathf.Pow(1.0594631f, (float)st);
		return result;
	}
	
	/// <summary>
	/// Dividing out the base makes the result independent of baseFreq; for 7 semitones it is about
	/// 1.4983, and PlaySound uses it directly as an AudioSource pitch.
	/// </summary>
	double GetNoteRatio(float baseFreq, int semitones) 
	{ 
		double f = GetNoteFrequency(baseFreq, semitones);
		double result = f / baseFreq;
		return result;
	}
	

	int backgroundMusicEnabled = 1;
	int activityMusicEnabled = 1;

	int soundEnabled = 1;

	int audioPolyphony = 8; // The number of simultaneous sounds (source components added)

	/// <summary>
	/// Per-sound volume, pitch and pan ramps; only UpdateSounds reads this list.
	/// </summary>
	List<SoundEntry> soundEntries = new List<SoundEntry>();

	float backgroundMusicFadeStartVolume = 1.0f;
	float backgroundMusicFadeTime = 3.0f;
	/// <summary>
	/// Background volume scale: the source volume is the music object's volume times this value,
	/// and this value is also the fade-in target.
	/// </summary>
	float backgroundMusicVolScale = 0.5f;

	float activityMusicFadeStartVolume = 1.0f;
	float activityMusicFadeTime = 3.0f;
	float activityMusicVolScale = 0.5f;

	/// <summary>
	/// Seconds UpdateSounds waits after each entry.
	/// </summary>
	float updateTime = 0.1f;

	public enum ScaleMode
	{
		Chromatic = 0,
		Major = 1,
		Minor = 2
	}

	/// <summary>
	/// Each ramp uses progress = elapsed / duration, which Mathf.Lerp clamps to 0..1, so a finished
	/// ramp holds its target; the wait comes after each entry, so the list is walked once with a
	/// pause between entries.
	/// </summary>
	IEnumerator UpdateSounds()
	{
		foreach(SoundEntry se in soundEntries)
		{
			se.volume.progress = (Time.time - se.volume.startTime) / se.volume.duration;
			se.volume.currentValue = Mathf.Lerp(se.volume.startValue, se.volume.targetValue, se.volume.progress);
			se.source.volume = se.volume.currentValue;

			se.pitch.progress = (Time.time - se.pitch.startTime) / se.pitch.duration;
			se.pitch.currentValue = Mathf.Lerp(se.pitch.startValue, se.pitch.targetValue, se.pitch.progress);
			se.source.pitch = se.pitch.currentValue;

			se.pan.progress = (Time.time - se.pan.startTime) / se.pan.duration;
			se.pan.currentValue = Mathf.Lerp(se.pan.startValue, se.pan.targetValue, se.pan.progress);
			se.source.panStereo = se.pan.currentValue;
			yield return new WaitForSeconds(updateTime);
		}
	}

	/// <summary>
	/// Taking the current volume as the start lets the fade begin from wherever the music is; the
	/// zero target makes the coroutine stop the source when done.
	/// </summary>
	public void StartFadeOutBackgroundMusic(float time)
	{
		Debug.Log("Fading out background music");
		StopCoroutine(FadeBackgroundMusic());
		backgroundMusicFadeStartVolume = musics[0].source.volume;
		backgroundMusicFadeTargetVolume = 0.0f;
		backgroundMusicFadeTime = time;
		backgroundMusicFadeTimer = Time.time;
		StartCoroutine(FadeBackgroundMusic());
	}

	public void StartFadeInBackgroundMusic(float time, bool fadefromzero = true)
	{
		Debug.Log("Fading in background music to " + GetBackgroundMusicVolume());
		StopCoroutine(FadeBackgroundMusic());
		// With fadefromzero the ramp starts at 0, so music that is already audible drops to near
		// silence on the next frame before rising; with false it ramps from the current volume.
		backgroundMusicFadeStartVolume = fadefromzero ? 0.0f : musics[0].source.volume;
		backgroundMusicFadeTargetVolume = GetBackgroundMusicVolume();
		backgroundMusicFadeTime = time;
		backgroundMusicFadeTimer = Time.time;
		// Playback starts only if it is not already running, and StartBackgroundMusic does nothing
		// while background music is disabled, so the fade then only changes the volume of a
		// stopped source.
		if(!IsBackgroundMusicPlaying())
		{
			StartBackgroundMusic();
		}
		Debug.Log("Fading in background music: Target: " + backgroundMusicFadeTargetVolume);
		StartCoroutine(FadeBackgroundMusic());
	}

	public void StartFadeOutActivityMusic(float time)
	{
		Debug.Log("Fading out Activity music");
		StopCoroutine(FadeActivityMusic());
		activityMusicFadeStartVolume = musics[1].source.volume;
		activityMusicFadeTargetVolume = 0.0f;
		activityMusicFadeTime = time;
		activityMusicFadeTimer = Time.time;
		StartCoroutine(FadeActivityMusic());
	}

	public void StartFadeInActivityMusic(float time, bool fadefromzero = true)
	{
		Debug.Log("Fading in activity music");
		StopCoroutine(FadeActivityMusic());
		// Same start choice as the background fade-in; the target is the activity volume scale.
		activityMusicFadeStartVolume = fadefromzero ? 0.0f : musics[1].source.volume;
		activityMusicFadeTargetVolume = GetActivityMusicVolume();
		activityMusicFadeTime = time;
		activityMusicFadeTimer = Time.time;
		if(!IsActivityMusicPlaying())
		{
			StartActivityMusic();
		}
		StartCoroutine(FadeActivityMusic());
	}

	/// <summary>
	/// Reports silence as true when no detector exists, which is the case until Awake adds one.
	/// </summary>
	public bool IsSilent()
	{
		bool silence = true;
		if(silenceDetector != null)
		{
			silence = silenceDetector.silence;
		}
		return silence;
	}

	/// <summary>
	/// Yields before the first step, then recomputes the volume each frame. Example: a time of 3
	/// with 1.5 s elapsed gives progress 0.5, a volume halfway between start and target. The loop
	/// ends on the first frame past progress 1, the volume is then set exactly to the target, and a
	/// zero target stops the source.
	/// </summary>
	IEnumerator FadeBackgroundMusic()
	{		
		while(true)
		{
			yield return null;
			float progress = (Time.time - backgroundMusicFadeTimer) / backgroundMusicFadeTime;
			musics[0].source.volume = Mathf.Lerp(backgroundMusicFadeStartVolume, backgroundMusicFadeTargetVolume, progress);
			if(progress > 1.0f)
			{
				break;
			}
		}
		musics[0].source.volume = backgroundMusicFadeTargetVolume;

		if(backgroundMusicFadeTargetVolume == 0)
		{
			StopBackgroundMusic();
		}
	}

	IEnumerator FadeActivityMusic()
	{		
		while(true)
		{
			yield return null;
			float progress = (Time.time - activityMusicFadeTimer) / activityMusicFadeTime;
			musics[1].source.volume = Mathf.Lerp(activityMusicFadeStartVolume, activityMusicFadeTargetVolume, progress);
			if(progress > 1.0f)
			{
				break;
			}
		}
		musics[1].source.volume = activityMusicFadeTargetVolume;
		
		if(activityMusicFadeTargetVolume == 0)
		{
			StopActivityMusic();
		}
	}	



	// Use this for initialization
	void Awake () 
	{
		Debug.Log("SoundManager::Start()");
		// Keeps this object, with every audio source added below, alive across scene loads.
		DontDestroyOnLoad (this);

		// Music sources start silent and stopped; they loop so that a track repeats until a fade
		// or a Stop call ends it.
		musics = new MusicObject[2];
		for(int i = 0; i < 2; ++i) 
		{
			musics[i] = new MusicObject();
			musics[i].source = gameObject.AddComponent<AudioSource>();
			musics[i].source.loop = true;
			musics[i].source.playOnAwake = false;
			musics[i].source.volume = 0.0f;
			musics[i].source.Stop();
		}

		sfxSource = new AudioSource[audioPolyphony];
		for(int i = 0; i < audioPolyphony; ++i)
		{
			sfxSource[i] = gameObject.AddComponent<AudioSource>();
			sfxSource[i].playOnAwake = false;
		}

		defaultMusic = new AudioClip[2];
		defaultMusic[0] = Resources.Load("Audio/_sunlight_") as AudioClip;
		defaultMusic[1] = Resources.Load("Audio/_sunlight_") as AudioClip;

		// When the user's profile theme index is "6", both slots load a different clip; the null
		// check on userInfo keeps the default otherwise.
		if(MCP.userInfo != null && MCP.userInfo.memberProfile.themeIndex == "6")
		{
			defaultMusic[0] = Resources.Load("Audio/486") as AudioClip;
			defaultMusic[1] = Resources.Load("Audio/486") as AudioClip;
		}

		// Both slots get the clip at index 0, and each source volume becomes 1 times the default
		// scale of 0.5 before preferences are applied.
		foreach (MusicObject m in musics) 
		{
			m.volume = 1.0f;
			m.source.volume = m.volume * backgroundMusicVolScale;
			m.clip = defaultMusic[0];
			m.source.clip = defaultMusic[0];
		}
		
		// If the enable key is missing, the flag stays 1 and the scale stays at 0.5; if the stored
		// flag is 0, no volume is loaded. A stored 1 with no volume key gives 0.75.
		if(PlayerPrefs.HasKey("BackgroundMusicEnabled"))
		{
			backgroundMusicEnabled = PlayerPrefs.GetInt("BackgroundMusicEnabled");
			if(backgroundMusicEnabled == 1)
			{
				if(PlayerPrefs.HasKey("BackgroundMusicVolume"))
				{
					SetBackgroundMusicVolume(PlayerPrefs.GetFloat("BackgroundMusicVolume"));
				}
				else
				{
					SetBackgroundMusicVolume(0.75f);
				}
			}
		}
		else
		{
			Debug.Log("Background music not enabled in player prefs");
		}

		if(PlayerPrefs.HasKey("ActivityMusicEnabled"))
		{
			activityMusicEnabled = PlayerPrefs.GetInt("ActivityMusicEnabled");
			if(activityMusicEnabled == 1)
			{
				if(PlayerPrefs.HasKey("ActivityMusicVolume"))
				{
					SetActivityMusicVolume(PlayerPrefs.GetFloat("ActivityMusicVolume"));
				}
				else
				{
					SetActivityMusicVolume(0.75f);
				}
			}
		}
		else
		{
			Debug.Log("Activity music not enabled in player prefs");
		}

		if(PlayerPrefs.HasKey("SoundEnabled"))
		{		
			soundEnabled = PlayerPrefs.GetInt("SoundEnabled");
		}

		// Must follow the pool creation above, since SetSFXVolume writes to every pool source.
		if(PlayerPrefs.HasKey("SoundVolume"))
		{
			SetSFXVolume(PlayerPrefs.GetFloat("SoundVolume"));
		}

		silenceDetector = gameObject.AddComponent<SilenceDetector>();
		
		StartCoroutine(UpdateSounds());
	}

	/// <summary>
	/// Returns the first idle source after resetting the pitch and loop left from its previous use,
	/// or null when all are playing, which makes every PlaySound variant return without sound.
	/// </summary>
	AudioSource GetFreeSFXSource()
	{
		for(int i = 0; i < sfxSource.Length; ++i)
		{
			if(sfxSource[i].isPlaying == false)
			{
				sfxSource[i].pitch = 1.0f;
				sfxSource[i].loop = false;
				return sfxSource[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The new clip is assigned only if it loaded and differs from the current one; the source is
	/// not started here.
	/// </summary>
	public void SetBackgroundMusicTrack(string trackPath)
	{
		defaultMusic[0] = Resources.Load(trackPath) as AudioClip;
		if(musics[0] != null && defaultMusic[0] != null && musics[0].clip != defaultMusic[0])
		{
			musics[0].clip = defaultMusic[0];
			musics[0].source.clip = defaultMusic[0];
		}
	}

	public void SetActivityMusicTrack(string trackPath)
	{
		defaultMusic[1] = Resources.Load(trackPath) as AudioClip;
		if(musics[1] != null && defaultMusic[1] != null && musics[1].clip != defaultMusic[1])
		{
			musics[1].clip = defaultMusic[1];
			musics[1].source.clip = defaultMusic[1];
		}
	}

	public void SetBackgroundMusicVolume(float volume)
	{
		Debug.Log("BGM volume: " + volume);
		backgroundMusicVolScale = volume;
		// Awake sets musics[0].volume to 1, so the source volume equals the new scale; the value
		// is saved under the key Awake reads back.
		musics[0].source.volume = musics[0].volume*backgroundMusicVolScale;
		PlayerPrefs.SetFloat("BackgroundMusicVolume", volume);
	}

	public void SetActivityMusicVolume(float volume)
	{
		activityMusicVolScale = volume;
		// Sets the scale that StartFadeInActivityMusic uses as its target.
		musics[1].source.volume = musics[1].volume*activityMusicVolScale;
	}

	/// <summary>
	/// This value is saved here, and Awake reads it back from "SoundVolume".
	/// </summary>
	public void SetSFXVolume(float volume)
	{
		for(int i = 0; i < sfxSource.Length; ++i)
		{
			sfxSource[i].volume = volume;
		}
		PlayerPrefs.SetFloat("SoundVolume", volume);
	}
	
	public void StartBackgroundMusic()
	{
		if(GetBackgroundMusicEnabled())
			musics[0].source.Play();
	}

	public bool IsBackgroundMusicPlaying()
	{
		bool playing = false;
		// The null checks let this run before Awake without throwing, returning false.
		if(musics != null && musics[0] != null && musics[0].source != null)
		{
			playing = musics[0].source.isPlaying;
		}
		return playing;
	}

	public bool IsActivityMusicPlaying()
	{
		bool playing = false;
		if(musics != null && musics[1] != null &&  musics[1].source != null)
		{
			playing = musics[1].source.isPlaying;
		}
		return playing;
	}

	public void StartActivityMusic()
	{
		if(GetActivityMusicEnabled())
			musics[1].source.Play();
	}

	public void StopBackgroundMusic()
	{
		if(musics[0].source != null)
		{
			musics[0].source.Stop();
		}
	}

	public void StopActivityMusic()
	{
		if(musics[1].source != null)
		{
			musics[1].source.Stop();
		}
	}

	public float GetBackgroundMusicVolume()
	{
		return backgroundMusicVolScale;
	}

	public float GetActivityMusicVolume()
	{
		return activityMusicVolScale;
	}

	/// <summary>
	/// Reads the first pool source, which SetSFXVolume keeps equal to all the others.
	/// </summary>
	public float GetSoundVolume()
	{
		float soundVolume = 0.0f;
		if(sfxSource[0] != null)
		{
			soundVolume = sfxSource[0].volume;
		}
		return soundVolume;

	}

	public void StartMusicCrossfade(AudioClip newMusic, float time)
	{
	}

	public void PlayOneShotSound(AudioClip clip, bool rndPitch = true)
	{
		PlaySound(clip, rndPitch);
	}

	public void PlayOneShotSound(AudioClip clip, float pitchMin, float pitchMax)
	{
		PlaySound(clip, pitchMin, pitchMax);
	}

	public void PlaySound(AudioClip clip, float pitchMin, float pitchMax)
	{
		AudioSource s = GetFreeSFXSource();
		if(s == null || soundEnabled == 0)
			return;
		// Replaces the 1.0 pitch set by GetFreeSFXSource with a random value in the given range.
		s.pitch = UnityEngine.Random.Range(pitchMin, pitchMax);
		s.clip = clip;
		s.Play();
	}

	public void PlaySound(AudioClip clip, int scaleDegree, ScaleMode mode = ScaleMode.Chromatic)
	{
		AudioSource s = GetFreeSFXSource();
		if(s == null || soundEnabled == 0)
			return;
		float p = 1.0f;
		switch(mode)
		{
		case ScaleMode.Chromatic:
		{
			// Out-of-range degrees are clamped, not wrapped. In Major, degree 2 maps to 4
			// semitones and a pitch of about 1.2599, while degree 20 clamps to 14, giving 24
			// semitones and a pitch of about 4.
			scaleDegree = Mathf.Clamp(scaleDegree,0,chromaticModeIndex.Length-1);
			p = (float)GetNoteRatio(523.25f/*C*/, chromaticModeIndex[scaleDegree%chromaticModeIndex.Length]); 
			break;
		}
		case ScaleMode.Major:
		{
			scaleDegree = Mathf.Clamp(scaleDegree,0,ionianModeIndex.Length-1);
			p = (float)GetNoteRatio(523.25f/*C*/, ionianModeIndex[scaleDegree%ionianModeIndex.Length]); 
			break;
		}
		case ScaleMode.Minor:
		{
			scaleDegree = Mathf.Clamp(scaleDegree,0,aeolianModeIndex.Length-1);
			p = (float)GetNoteRatio(523.25f/*C*/, aeolianModeIndex[scaleDegree%aeolianModeIndex.Length]); 
			break;
		}
		}
		s.pitch = p;
		s.clip = clip;
		s.Play();
	}

	public void PlaySound(AudioClip clip, bool rndPitch = true)
	{
		AudioSource s = GetFreeSFXSource();
		if(s == null || soundEnabled == 0)
			return;
		// Without rndPitch the pitch stays at the 1.0 set by GetFreeSFXSource; with it, the pitch
		// varies by up to one percent either way.
		if(rndPitch)
			s.pitch = UnityEngine.Random.Range(0.99f,1.01f);
		s.clip = clip;
		s.Play();
	}

	public void PlaySoundLooped(AudioClip clip)
	{
		AudioSource s = GetFreeSFXSource();
		if(s == null || soundEnabled == 0)
			return;
		s.clip = clip;
		// Looping keeps the source busy, so it stays out of the free pool until StopLoopedSound or
		// StopSound ends it.
		s.loop = true;
		s.Play();
	}

	/// <summary>
	/// Only the first looping, playing source whose clip matches is stopped.
	/// Other looping copies of the same clip keep running.
	/// </summary>
	public void StopLoopedSound(AudioClip clip)
	{
		for(int i = 0; i < sfxSource.Length; ++i)
		{
			if(sfxSource[i].clip == clip && sfxSource[i].loop && sfxSource[i].isPlaying)
			{
				Debug.Log("Found looping sound and stopping");
				sfxSource[i].loop = false;
				sfxSource[i].Stop();
				break;
			}
		}
	}

	/// <summary>
	/// True if any pool source holding this clip is playing.
	/// </summary>
	public bool IsSoundPlaying(AudioClip clip)
	{
		for(int i = 0; i < sfxSource.Length; ++i)
		{
			if(sfxSource[i].clip == clip)
			{
				if(sfxSource[i].isPlaying == true)
					return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Stops only the first playing source with this clip and leaves its loop flag as it was.
	/// </summary>
	public void StopSound(AudioClip clip)
	{
		for(int i = 0; i < sfxSource.Length; ++i)
		{
			if(sfxSource[i].clip == clip)
			{
				if(sfxSource[i].isPlaying == true)
				{
					sfxSource[i].Stop();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the flag and the preference change; music already playing keeps playing, and the flag
	/// is checked the next time playback starts.
	/// </summary>
	public void SetBackgroundMusicEnabled(bool enabled)
	{
		if(enabled)
		{
			backgroundMusicEnabled = 1;
			PlayerPrefs.SetInt("BackgroundMusicEnabled", 1);
		}
		else
		{
			backgroundMusicEnabled = 0;
			PlayerPrefs.SetInt("BackgroundMusicEnabled", 0);
		}
	}
	public void SetActivityMusicEnabled(bool enabled)
	{
		if(enabled)
		{
			activityMusicEnabled = 1;
			PlayerPrefs.SetInt("ActivityMusicEnabled", 1);
		}
		else
		{
			activityMusicEnabled = 0;
			PlayerPrefs.SetInt("ActivityMusicEnabled", 0);
		}
	}

	public bool GetBackgroundMusicEnabled()
	{
		if(backgroundMusicEnabled == 0)
			return false;
		
		return true;
	}
	public bool GetActivityMusicEnabled()
	{
		if(activityMusicEnabled == 0)
			return false;
		
		return true;
	}

	/// <summary>
	/// The sound effect flag is kept in memory and is written to PlayerPrefs here.
	/// </summary>
	public void SetSoundEnabled(bool enabled)
	{
		// The flag is changed only when it holds the opposite value, 0 or 1; any other value
		// loaded from preferences is left as it is and written back.
		if(enabled)
		{
			if(soundEnabled == 0)
			{
				soundEnabled = 1;
			}
		}
		else
		{
			if(soundEnabled == 1)
			{
				soundEnabled = 0;
			}
		}
		PlayerPrefs.SetInt("SoundEnabled", soundEnabled);
	}

	public bool GetSoundEnabled()
	{
		if(soundEnabled == 1)
			return true;
		
		return false;
	}

	/// <summary>
	/// True only when background music, activity music and effects are all disabled.
	/// </summary>
	public bool IsMuted
	{
		get
		{
			return (backgroundMusicEnabled == 0 && activityMusicEnabled == 0 && soundEnabled == 0);
		}
	}

}
