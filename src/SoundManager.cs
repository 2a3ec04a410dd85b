using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds, one AudioSource a sound, at the volumes the player's settings allow.
/// </summary>
public class SoundManager : MonoBehaviour {
	public enum SoundList{
		MenuMusic = 0,
		ClockAlarm,
		WaterCrash,
		GearDown,
		GearUp,
		GroundHitSpeed,
		Landing,
		PullUpWarn,
		FireAlarm,
		Alarm1,
		Alarm2,
		TerrainWarn,
		Engine,
		WaterSpray,
		Chatter
	};

	public static SoundManager Instance;

	// One source a sound, indexed by SoundList; any left empty by the scene is made in Awake
	public List<AudioSource> Sources = new List<AudioSource>();

	// Radio chatter clips, one picked at random each time chatter plays
	public List<AudioClip> ChatterClips = new List<AudioClip>();

	// Seconds a fade out takes
	public float FadeOutTime = 1f;

	// Volume each sound was asked to play at, before the settings scale it
	private float[] RequestedVolumes;

	// Bumped whenever a sound is played or stopped, so a running fade of it gives up
	private int[] FadeIDs;

	// Sources paused by TempMuteSound
	private List<AudioSource> TempMutedSources = new List<AudioSource>();

	void Awake(){
		Instance = this;

		int SoundCount = System.Enum.GetValues(typeof(SoundList)).Length;
		RequestedVolumes = new float[SoundCount];
		FadeIDs = new int[SoundCount];

		for(int SoundCounter = 0; SoundCounter < SoundCount; SoundCounter++){
			if(Sources.Count <= SoundCounter) Sources.Add(null);

			if(Sources[SoundCounter] == null){
				GameObject SourceObj = new GameObject(((SoundList)SoundCounter).ToString());
				SourceObj.transform.parent = transform;
				Sources[SoundCounter] = SourceObj.AddComponent<AudioSource>();
			}

			RequestedVolumes[SoundCounter] = 1f;
		}
	}

	public AudioSource GetSource(SoundList Sound){
		return Sources[(int)Sound];
	}

	public void PlaySound(SoundList Sound, float Volume = 1f, float Pitch = 1f, bool Loop = false){
		AudioSource Source = GetSource(Sound);

		FadeIDs[(int)Sound]++;
		RequestedVolumes[(int)Sound] = Volume;

		Source.pitch = Pitch;
		Source.loop = Loop;
		ApplyVolume(Sound);
		Source.Play();
	}

	public void StopSound(SoundList Sound){
		FadeIDs[(int)Sound]++;
		GetSource(Sound).Stop();
		TempMutedSources.Remove(GetSource(Sound));
	}

	/// <summary>
	/// Lowers the sound to silence over FadeOutTime, then stops it; with PauseWhenSilent it is
	/// paused at its old volume instead, so UnPause carries on where it was.
	/// </summary>
	public void FadeOutAudio(SoundList Sound, bool PauseWhenSilent){
		if(!GetSource(Sound).isPlaying) return;

		FadeIDs[(int)Sound]++;
		StartCoroutine(FadeOut(Sound, PauseWhenSilent, FadeIDs[(int)Sound]));
	}

	IEnumerator FadeOut(SoundList Sound, bool PauseWhenSilent, int FadeID){
		AudioSource Source = GetSource(Sound);
		float StartVolume = RequestedVolumes[(int)Sound];
		float FadeTimer = 0f;

		while(FadeTimer < FadeOutTime){
			// A newer play, stop or fade of this sound takes over
			if(FadeIDs[(int)Sound] != FadeID) yield break;

			// Real time, so a fade started at time scale 0 still ends
			FadeTimer += Time.unscaledDeltaTime;
			RequestedVolumes[(int)Sound] = StartVolume * Mathf.Clamp01(1f - (FadeTimer / FadeOutTime));
			ApplyVolume(Sound);

			yield return null;
		}

		if(FadeIDs[(int)Sound] != FadeID) yield break;

		if(PauseWhenSilent){
			Source.Pause();
			RequestedVolumes[(int)Sound] = StartVolume;
			ApplyVolume(Sound);
		}
		else{
			Source.Stop();
			TempMutedSources.Remove(Source);
		}
	}

	// A random radio chatter clip on the chatter source
	public void PlayChatter(){
		if(ChatterClips.Count > 0){
			GetSource(SoundList.Chatter).clip = ChatterClips[Random.Range(0, ChatterClips.Count)];
		}

		PlaySound(SoundList.Chatter);
	}

	public void StopChatter(){
		StopSound(SoundList.Chatter);
	}

	// Pauses everything playing, for the pause menu
	public void TempMuteSound(){
		foreach(AudioSource Source in Sources){
			if(Source.isPlaying && !TempMutedSources.Contains(Source)){
				Source.Pause();
				TempMutedSources.Add(Source);
			}
		}
	}

	// Resumes what TempMuteSound paused
	public void TempUnmuteSound(){
		foreach(AudioSource Source in TempMutedSources){
			Source.UnPause();
		}

		TempMutedSources.Clear();
	}

	// Applies the saved sound settings to every source
	public void UpdateSettings(){
		for(int SoundCounter = 0; SoundCounter < Sources.Count; SoundCounter++){
			ApplyVolume((SoundList)SoundCounter);
		}
	}

	/// <summary>
	/// Menu music plays at the music volume only while sound and music are on, every other sound at
	/// the effects volume only while sound and effects are on; otherwise the source is muted.
	/// </summary>
	void ApplyVolume(SoundList Sound){
		SettingsStore Settings = SaveDataManager.Instance != null ? SaveDataManager.Instance.PlayerSettings : null;
		AudioSource Source = GetSource(Sound);

		// Before the save is loaded the sound plays as asked
		bool Allowed = true;
		float SettingVolume = 1f;

		if(Settings != null){
			if(Sound == SoundList.MenuMusic){
				Allowed = Settings.SoundEnabled && Settings.SoundMusicEnabled;
				SettingVolume = Settings.SoundMusicVolume;
			}
			else{
				Allowed = Settings.SoundEnabled && Settings.SoundEffectsEnabled;
				SettingVolume = Settings.SoundEffectsVolume;
			}
		}

		Source.mute = !Allowed;
		Source.volume = Allowed ? RequestedVolumes[(int)Sound] * SettingVolume : 0f;
	}
}
