/*
 * Plays random music tracks from a menu or battle playlist and UI and effect clips, and chooses
 * which AudioListener is active. Start stores the static instance and calls Init, which destroys
 * other objects tagged "SoundManager", keeps this object across scene loads, finds the music and
 * UI sources by tag and starts a menu track. Each Update pauses or resumes music according to
 * GameContext.SoundOn and starts a new track when the countdown in Wait runs out. Play requests go
 * through TryPlayClip, which either plays a one-shot or sets every setting of the target
 * AudioSource from a SoundSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using WarWings.Context;

public class SoundManager : MonoBehaviour
{
	public List<AudioClip> MenuTracks;

	public List<AudioClip> BattleTracks;

	/// <summary>
	/// Playlist that StartNewTrack draws from; set by SwitchToMenuPlaylist or
	/// SwitchToBattlePlaylist.
	/// </summary>
	private List<AudioClip> ActiveTrackList;

	/// <summary>
	/// Reused for every music track: StartNewTrack overwrites its Clip and type each time.
	/// </summary>
	[Header("This SoundSource hold audio settings for all music in game")]
	public SoundSource _soundSource;

	/// <summary>
	/// Seconds left in the current track; set to the clip length and reduced by deltaTime.
	/// </summary>
	private float Wait;

	/// <summary>
	/// Loop, Rolloff and Group keep their type defaults (false, the first enum value, null);
	/// ReturnAudioToDefaultSettings applies these fields.
	/// </summary>
	private bool Loop;

	private AudioRolloffMode Rolloff;

	private AudioMixerGroup Group;

	private float Volume = 1f;

	private float Pitch = 1f;

	private float Reverb = 1f;

	private float MinDistance = 1f;

	private float MaxDistance = 100f;

	private float SpatialBlend = 1f;

	/// <summary>
	/// Stays null until a SoundManager has run Start or Init.
	/// </summary>
	private static SoundManager _instance;

	private AudioListener UiCameraListener;

	private AudioListener BattleCameraListener;

	private AudioListener PlayerPlaneListener;

	private AudioSource MusicAudioSource;

	private AudioSource UIAudioSource;

	private AudioSource PlaneAudioSource;

	private AudioSource ActiveMusicAudioSource;

	public static SoundManager Instance => _instance;

	private SoundManager()
	{
	}

	private void Start()
	{
		_instance = this;
		Init();
	}

	private void Update()
	{
		ControlSoundIsOff();
	}

	/// <summary>
	/// Public and also called from Start. Logs use GetHashCode to tell instances apart.
	/// </summary>
	public void Init()
	{
		Debug.Log("HI. I am new instance of Sound manager! My name is: " + GetHashCode());
		_instance = this;
		// Duplicates are removed before this object is marked to persist, so only this one
		// survives scene loads.
		DestroyRedundantInstances();
		if (base.gameObject != null)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		LoadMusicAudioSource();
		ActiveMusicAudioSource = MusicAudioSource;
		LoadUIAudioSource();
		SwitchToMenuPlaylist();
		// Each call adds another subscription; a "sound" setting change restarts the menu
		// playlist.
		GameContext.Instance.SettingsPropertyChanged.Subscribe(delegate(string property)
		{
			OnPropertyChange(property);
		});
	}

	/// <summary>
	/// Any other object tagged "SoundManager" is destroyed at once with DestroyImmediate, whole
	/// GameObject included; with one or none nothing happens.
	/// </summary>
	private void DestroyRedundantInstances()
	{
		GameObject[] soundManagers = GameObject.FindGameObjectsWithTag("SoundManager");
		if (soundManagers.Length > 1)
		{
			foreach (GameObject otherObject in soundManagers)
			{
				if (otherObject.GetHashCode() != base.gameObject.GetHashCode())
				{
					Debug.Log("OOps! Found another SoundManager. Trying destroy it. It name is: " + otherObject.GetHashCode());
					UnityEngine.Object.DestroyImmediate(otherObject);
				}
			}
		}
	}

	private void OnPropertyChange(string property)
	{
		if ("sound" == property)
		{
			SwitchToMenuPlaylist();
		}
	}

	/// <summary>
	/// Throws if "planeMainCamera" or its AudioListener is missing.
	/// </summary>
	public void LoadBattleCameraListener()
	{
		GameObject cameraObject = GameObject.Find("planeMainCamera");
		if (cameraObject == null)
		{
			throw new Exception("Battle camera was not found");
		}
		AudioListener listener = cameraObject.GetComponent<AudioListener>();
		if (listener == null)
		{
			throw new Exception("AudioListener component is missing on battle camera");
		}
		BattleCameraListener = listener;
	}

	public void LoadUIAudioListener()
	{
		GameObject cameraObject = GameObject.Find("Main Camera");
		if (cameraObject == null)
		{
			throw new Exception("Main camera was not found");
		}
		AudioListener listener = cameraObject.GetComponent<AudioListener>();
		if (listener == null)
		{
			throw new Exception("AudioListener component is missing on main camera");
		}
		UiCameraListener = listener;
	}

	public void SetPlayerPlaneAudioListener(AudioListener planeAudioListener, AudioSource planeAudioSource)
	{
		PlayerPlaneListener = planeAudioListener;
		PlaneAudioSource = planeAudioSource;
	}

	/// <summary>
	/// UiCameraListener is used without a check, so LoadUIAudioListener must run first.
	/// </summary>
	public void SetUiListenerActive()
	{
		UiCameraListener.enabled = true;
		if (BattleCameraListener != null)
		{
			BattleCameraListener.enabled = false;
		}
		if (PlayerPlaneListener != null)
		{
			PlayerPlaneListener.enabled = false;
		}
	}

	/// <summary>
	/// Stops whichever source plays music, returns music to MusicAudioSource and starts a new
	/// track.
	/// </summary>
	public void SetBattleListenerActive()
	{
		if (BattleCameraListener != null)
		{
			BattleCameraListener.enabled = true;
		}
		if (PlayerPlaneListener != null)
		{
			PlayerPlaneListener.enabled = false;
		}
		if (UiCameraListener != null)
		{
			UiCameraListener.enabled = false;
		}
		if (ActiveMusicAudioSource != null)
		{
			Debug.Log("Stopping old audio source. Sound manager instance: " + GetHashCode());
			ActiveMusicAudioSource.Stop();
			Debug.Log("Switching to new audio source:" + MusicAudioSource.name + "Old audio source is" + ActiveMusicAudioSource.name + " Sound manager instance: " + GetHashCode());
			ActiveMusicAudioSource = MusicAudioSource;
		}
		else
		{
			Debug.Log("Active audio source is NULL!!!: " + GetHashCode());
		}
		Debug.Log("Set Battle listener active. Sound manager instance: " + GetHashCode());
		StartNewTrack();
	}

	/// <summary>
	/// Moves music playback to the plane's AudioSource. SetPlayerPlaneAudioListener and Init must
	/// have run first.
	/// </summary>
	public void SetPlaneListenerActive()
	{
		PlayerPlaneListener.enabled = true;
		if (BattleCameraListener != null)
		{
			BattleCameraListener.enabled = false;
		}
		if (UiCameraListener != null)
		{
			UiCameraListener.enabled = false;
		}
		Debug.Log("Stopping old audio source. Sound manager instance: " + GetHashCode());
		ActiveMusicAudioSource.Stop();
		Debug.Log("Switching to new audio source:" + PlaneAudioSource.name + "Old audio source is" + ActiveMusicAudioSource.name + " Sound manager instance: " + GetHashCode());
		ActiveMusicAudioSource = PlaneAudioSource;
		Debug.Log("Set Plane listener active. Sound manager instance: " + GetHashCode());
		StartNewTrack();
	}

	private void LoadMusicAudioSource()
	{
		// First throws if no object has the tag.
		GameObject sourceObject = GameObject.FindGameObjectsWithTag("MusicAudioSource").First();
		if (sourceObject == null)
		{
			throw new Exception("MusicAudioSource not found");
		}
		AudioSource audioSource = sourceObject.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			throw new Exception("AudioSource component is missing");
		}
		MusicAudioSource = audioSource;
	}

	private void LoadUIAudioSource()
	{
		GameObject sourceObject = GameObject.FindGameObjectsWithTag("UIAudioSource").First();
		if (sourceObject == null)
		{
			throw new Exception("MusicAudioSource not found");
		}
		AudioSource audioSource = sourceObject.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			throw new Exception("AudioSource component is missing");
		}
		UIAudioSource = audioSource;
	}

	public void SwitchToBattlePlaylist()
	{
		ActiveTrackList = BattleTracks;
		Debug.Log("Switch to battle playlist. Sound manager instance: " + GetHashCode());
		StartNewTrack();
	}

	public void SwitchToMenuPlaylist()
	{
		ActiveTrackList = MenuTracks;
		Debug.Log("Switch to menu playlist. Sound manager instance: " + GetHashCode());
		StartNewTrack();
	}

	/// <summary>
	/// Order matters. If sound is on and nothing is playing, playback resumes. If sound is off, it
	/// pauses. Otherwise the countdown runs, so Wait only falls while music plays. Any exception,
	/// e.g. from an unset source, is caught and logged.
	/// </summary>
	private void ControlSoundIsOff()
	{
		try
		{
			if (GameContext.Instance.SoundOn && !ActiveMusicAudioSource.isPlaying)
			{
				StartMusic();
			}
			else if (!GameContext.Instance.SoundOn)
			{
				StopMusic();
			}
			else if (CheckTrackIsEnd())
			{
				Debug.Log("Track is END. Start new one. Sound manager instance: " + GetHashCode());
				StartNewTrack();
			}
		}
		catch (Exception)
		{
			Debug.Log("Null pointer error. Sound manager instance: " + GetHashCode());
		}
	}

	/// <summary>
	/// Pause keeps the position, so StartMusic resumes mid-track.
	/// </summary>
	private void StopMusic()
	{
		ActiveMusicAudioSource.Pause();
	}

	private void StartMusic()
	{
		ActiveMusicAudioSource.Play();
	}

	private AudioClip GetRandomTrack()
	{
		// Range excludes the upper bound, giving an index 0..Count-1; an empty playlist throws.
		return ActiveTrackList[UnityEngine.Random.Range(0, ActiveTrackList.Count)];
	}

	private bool CheckTrackIsEnd()
	{
		Wait -= Time.deltaTime;
		return Wait < 0f;
	}

	/// <summary>
	/// Example: a 180-second clip sets Wait to 180, so a new track starts after about 180 s of
	/// playback. Wait is set even when SoundOn is false and nothing plays.
	/// </summary>
	private void StartNewTrack()
	{
		Debug.Log("Start new track: " + GetHashCode());
		AudioClip randomTrack = GetRandomTrack();
		Wait = randomTrack.length;
		_soundSource.Clip = randomTrack;
		_soundSource.type = SoundSource.AudioType.MUSIC;
		PlayMusicSoundSource(_soundSource);
	}

	public void PlayUiSoundSource(SoundSource soundSource)
	{
		if (GameContext.Instance.FXOn)
		{
			TryPlayClip(UIAudioSource, soundSource);
		}
	}

	public void PlayMusicSoundSource(SoundSource soundSource)
	{
		if (GameContext.Instance.SoundOn)
		{
			TryPlayClip(ActiveMusicAudioSource, soundSource);
		}
	}

	/// <summary>
	/// Uses the SoundSource's own AudioSource, or one on its GameObject, adding one if none exists.
	/// </summary>
	public void PlayFxSoundSource(SoundSource soundSource)
	{
		if (GameContext.Instance.FXOn)
		{
			AudioSource audioSource;
			if (soundSource.audioSource == null)
			{
				audioSource = GenerateAudioSourceIfNotExist(soundSource.gameObject);
			}
			else
			{
				audioSource = soundSource.audioSource;
			}
			TryPlayClip(audioSource, soundSource);
		}
	}

	/// <summary>
	/// PlayOneShot layers the clip over current playback; Play stops the source and applies the
	/// SoundSource's settings.
	/// </summary>
	private void TryPlayClip(AudioSource audioSource, SoundSource soundSource)
	{
		if (soundSource.isPlayOneShoot)
		{
			PlayOneShot(audioSource, soundSource);
		}
		else
		{
			Play(audioSource, soundSource);
		}
	}

	public void PlayOnObject(AudioClip clip, GameObject targetObject)
	{
		GenerateAudioSourceIfNotExist(targetObject).PlayOneShot(clip);
	}

	private AudioSource GenerateAudioSourceIfNotExist(GameObject gameObjectTarget)
	{
		AudioSource audioSource = gameObjectTarget.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObjectTarget.gameObject.AddComponent<AudioSource>();
		}
		return audioSource;
	}

	/// <summary>
	/// Resets the defaults, then sets every property from the SoundSource before playing.
	/// </summary>
	private void Play(AudioSource audioSource, SoundSource soundSource)
	{
		if (!(audioSource == null))
		{
			ReturnAudioToDefaultSettings(audioSource);
			audioSource.Stop();
			audioSource.clip = soundSource.Clip;
			audioSource.volume = soundSource.volume;
			audioSource.pitch = soundSource.pitch;
			audioSource.loop = soundSource.loop;
			audioSource.reverbZoneMix = soundSource.reverb;
			audioSource.rolloffMode = soundSource.Rolloff;
			audioSource.outputAudioMixerGroup = soundSource.Group;
			audioSource.minDistance = soundSource.MinDistance;
			audioSource.maxDistance = soundSource.MaxDistance;
			audioSource.spatialBlend = soundSource.SpatialBlend;
			audioSource.Play();
		}
	}

	private void PlayOneShot(AudioSource audioSource, SoundSource soundSource)
	{
		if (audioSource != null)
		{
			audioSource.PlayOneShot(soundSource.Clip);
		}
	}

	private void ReturnAudioToDefaultSettings(AudioSource audioSource)
	{
		audioSource.volume = Volume;
		audioSource.pitch = Pitch;
		audioSource.loop = Loop;
		audioSource.reverbZoneMix = Reverb;
		audioSource.rolloffMode = Rolloff;
		audioSource.outputAudioMixerGroup = Group;
		audioSource.minDistance = MinDistance;
		audioSource.maxDistance = MaxDistance;
		audioSource.spatialBlend = SpatialBlend;
	}
}
