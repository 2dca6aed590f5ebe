/*
 * Plays named sound clips through one shared instance that Init stores, so every static method
 * needs Init first. Some sounds set a minimum gap after them; sounds listed as obeying that gap
 * are held and played by a coroutine once the gap ends, and only the latest such request plays.
 * Playback is skipped when GameSettings turns sounds off.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoundMaster : MonoBehaviour 
{
	public enum SoundName 
	{ 
			TimerLastSeconds=0, 
			TimerEnded=1, 
			VPressed=2, 
			SwitchTurn=3, 
			Error=4, 
			TimeIsRunningOut=5,
			MenuLoaded=6, 
			GameOverPopupOpened=7,
	};

	[Serializable]
	public class SoundReferenceObject
	{
		public SoundName SoundNameInst;
		public AudioClip AudioClipInst;
	}

	[Serializable]
	public class CreateDelaySound
	{
		public SoundName SoundNameInst;
		public float SoundMinimumDuration;
	}

	public AudioSource AudioSourceRef;
	public AudioSource ClickAudioSourceRef;
	public AudioClip ClickSound;

	public SoundReferenceObject[] Sounds;

	/// <summary>
	/// Playing one of these sets the time before which the obeying sounds wait.
	/// </summary>
	public CreateDelaySound[] SoundsEnforcingDelay;
	public SoundName[] SoundsObeyingDelay;

	private static SoundMaster _instance;

	private static float _delayedPlayTime;
	private static SoundName _delayedSoundToPlay;
	/// <summary>
	/// Lets only one waiting coroutine exist at a time.
	/// </summary>
	private static bool _playSoundsObeyingDelayCoroutineRunning;

	public void Init()
	{
		_instance = this;
		GameSettings.Instance.ESoundSettingChanged += SoundSettingChanged;
	}

	/// <summary>
	/// Mutes both sources when sounds are switched off.
	/// </summary>
	private void SoundSettingChanged()
	{		
		AudioSourceRef.mute = !GameSettings.Instance.SoundsOn;
		ClickAudioSourceRef.mute = !GameSettings.Instance.SoundsOn;
	}

	public static void PlayClick()
	{
		if (!GameSettings.Instance.SoundsOn) { return; }
		_instance.ClickAudioSourceRef.PlayOneShot (_instance.ClickSound);
	}

	/// <summary>
	/// Example: a sound enforcing 2 seconds played at time 5 makes an obeying sound requested at
	/// 5.5 play at about 7.
	/// </summary>
	public static void PlaySound(SoundName soundName)
	{
		for (int i = 0; i < _instance.SoundsObeyingDelay.Length; i++) 
		{
			if (_instance.SoundsObeyingDelay [i] == soundName) 
			{
				// A later request before playback replaces the pending sound rather than queuing
				// it.
				_delayedSoundToPlay = soundName;
				_instance.StartCoroutine (PlaySoundsObeyingDelay ());
				return;
			}
		}

		for(int i = 0; i < _instance.SoundsEnforcingDelay.Length; i++)
		{
			if (_instance.SoundsEnforcingDelay [i].SoundNameInst == soundName) 
			{
				_delayedPlayTime = Time.time + _instance.SoundsEnforcingDelay [i].SoundMinimumDuration;
				break;
			}
		}

		PlaySoundImplementation(soundName);
	}

	private static IEnumerator PlaySoundsObeyingDelay()
	{
		if (_playSoundsObeyingDelayCoroutineRunning) { yield break; }
		// Sets the running flag before waiting a frame, so coroutines started in the same frame
		// stop at the check and the last requested sound plays once.
		_playSoundsObeyingDelayCoroutineRunning = true;
		yield return null;
		while (Time.time < _delayedPlayTime) 
		{
			yield return null;
		}
		PlaySoundImplementation(_delayedSoundToPlay);
		_playSoundsObeyingDelayCoroutineRunning = false;
	}

	private static void PlaySoundImplementation(SoundName soundName)
	{
		if (!GameSettings.Instance.SoundsOn) { return; }
		AudioClip audioClip = null;
		// The last entry matching the name is the one used.
		for (int i = 0; i < _instance.Sounds.Length; i++) 
		{
			if (soundName == _instance.Sounds [i].SoundNameInst) 
			{
				audioClip = _instance.Sounds [i].AudioClipInst;
			}
		}

		_instance.AudioSourceRef.PlayOneShot (audioClip);
	}
}
