/*
 * Static front end that starts each clip on a new GameObject carrying an AudioSource and an
 * AudioUnit, and tracks the units in _list by ID. All Play overloads lead into the private Play,
 * which checks the mute flags and skips any ID already in use. Stop and SetVolume pass on to the
 * unit. When a unit raises onRemove, OnAudioRemoved unsubscribes, forgets and destroys it, and
 * destroys the shared "_Audio_" root once no units remain. Mute flags are read lazily from
 * fgStorage.settings and written back on each set.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * fgAudio
 * There is no need to instantiate fgAudio. Static class that manages multiple sounds at once.
 * 
 * Handles sounds as "AudioUnit" for an easier control.
 * 
 * Basically you call the static function fgAudio.Play, which creates an AudioUnit, could be a music loop or a sound.
 * AudioUnit contains information about the AudioClip, position, type and so.
 * AudioUnit is automatically removed whenever the music or Sound Clip stops, no need to keep track of it.
 * */
public static class fgAudio
{

		private static GameObject _audioGM = null;
		private static bool _hasLoaded = false;
		private static bool _muteSound = false;
		private static bool _muteMusic = false;

		/// <summary>
		/// One unit per ID; an ID counts as playing from Play until its removal, including during a
		/// fade-out.
		/// </summary>
		private static Dictionary<string, AudioUnit> _list = new Dictionary<string, AudioUnit> ();

		public static bool muteSound {
				get {
						Load ();
						return _muteSound;
				}
				set {
						// Affects only later Play calls; clips already playing keep going.
						_muteSound = value;
						fgStorage.settings.Set ("_muteSound", _muteSound, true);
				}
		}
	
		public static bool muteMusic {
				get {
						Load ();
						return _muteMusic;
				}
				set {
						_muteMusic = value;
						fgStorage.settings.Set ("_muteMusic", _muteMusic, true);
				}
		}

		private static void Load ()
		{		
				if (_hasLoaded) {
						return;
				}

				_muteSound = fgStorage.settings.GetBool ("_muteSound");
				_muteMusic = fgStorage.settings.GetBool ("_muteMusic");

				_hasLoaded = true;
		}

		public static void PlayMusic (AudioClip pClip)
		{
				// Any current music is removed first; otherwise the duplicate-ID check in Play
				// would ignore the new clip.
				if (IsSoundPlaying ("_music_")) {
						OnAudioRemoved ("_music_");
				}
				Play ("_music_", pClip, Vector3.zero, null, AudioUnit.TYPE.MUSIC);
		}

		public static void PlayMusic (AudioClip pClip, Transform parent)
		{
				if (IsSoundPlaying ("_music_")) {
						OnAudioRemoved ("_music_");
				}
				Play ("_music_", pClip, Vector3.zero, parent, AudioUnit.TYPE.MUSIC);
		}

		public static void StopMusic ()
		{
				StopMusic (0);
		}

		public static void StopMusic (float pFadeTime)
		{
				Stop ("_music_", pFadeTime);
		}

		public static void SetMusicVolume (float pVolume)
		{
				SetVolume ("_music_", pVolume);
		}

		public static void Play (AudioClip[] pClips)
		{
				Play (GetRandomAudioName (), GetRandomClip (pClips));
		}
	
		public static void Play (string pID, AudioClip[] pClips)
		{
				Play (pID, GetRandomClip (pClips));
		}
	
		public static void Play (AudioClip pClip)
		{
				// Without a position, a sound is placed 10 units ahead of the main camera; the
				// root is created at the origin, so this local position is also the world
				// position.
				Play (GetRandomAudioName (), pClip, GetMainCamera ().transform.position + GetMainCamera ().transform.forward * 10);
		}
	
		public static void Play (string pID, AudioClip pClip)
		{
				Play (pID, pClip, GetMainCamera ().transform.position + GetMainCamera ().transform.forward * 10);
		}
	
		public static void Play (AudioClip[] pClips, Vector3 pPosition)
		{
				Play (GetRandomAudioName (), GetRandomClip (pClips), pPosition);
		}
	
		public static void Play (string pID, AudioClip[] pClips, Vector3 pPosition)
		{
				Play (pID, GetRandomClip (pClips), pPosition);
		}
	
		public static void Play (AudioClip pClip, Vector3 pPosition)
		{
				Play (GetRandomAudioName (), pClip, pPosition, null, AudioUnit.TYPE.SOUND);
		}
	
		public static void Play (string pID, AudioClip pClip, Vector3 pPosition)
		{
				Play (pID, pClip, pPosition, null, AudioUnit.TYPE.SOUND);
		}
	
		public static void Play (AudioClip[] pClips, Transform pTransform)
		{
				Play (GetRandomAudioName (), GetRandomClip (pClips), pTransform);
		}
	
		public static void Play (string pID, AudioClip[] pClips, Transform pTransform)
		{
				Play (pID, GetRandomClip (pClips), pTransform);
		}
	
		public static void Play (AudioClip pClip, Transform pTransform)
		{
				Play (GetRandomAudioName (), pClip, Vector3.zero, pTransform, AudioUnit.TYPE.SOUND);
		}
	
		public static void Play (string pID, AudioClip pClip, Transform pTransform)
		{
				Play (pID, pClip, Vector3.zero, pTransform, AudioUnit.TYPE.SOUND);
		}
	
		private static void Play (string pID, AudioClip pClip, Vector3 pPosition, Transform pTransform, AudioUnit.TYPE pType)
		{
				if (pType == AudioUnit.TYPE.MUSIC && muteMusic) {
						return;
				}
		
				if (pType == AudioUnit.TYPE.SOUND && muteSound) {
						return;
				}
		
				// A duplicate ID, including a random name that repeats, makes the call do nothing.
				if (IsSoundPlaying (pID)) {
						return;
				}
				
				// The root is created lazily and kept across scene loads; OnAudioRemoved destroys
				// it when the last unit goes.
				if (_audioGM == null) {
						_audioGM = new GameObject ("_Audio_");
						Object.DontDestroyOnLoad (_audioGM);
				}

				GameObject obj = new GameObject (pID);
				Object.DontDestroyOnLoad (obj);
		
				if (pTransform == null) {
						obj.transform.parent = _audioGM.transform;
				} else {
						obj.transform.parent = pTransform;
				}
		
				obj.transform.localPosition = pPosition;
		
				AudioSource source = obj.AddComponent<AudioSource> ();
				source.clip = pClip;
		
				if (pType == AudioUnit.TYPE.MUSIC) {
						// Music loops, which is why AudioUnit schedules no timed removal for it.
						source.loop = true;
				}
		
				source.Play ();
		
				// The unit is set up after the source starts; its Start runs later, so type and
				// audioSource are in place before it decides whether to schedule removal.
				AudioUnit unit = obj.AddComponent<AudioUnit> ();
				unit.type = pType;
				unit.id = pID;
				unit.audioSource = source;
				unit.onRemove += OnAudioRemoved;
				
				_list.Add (pID, unit);
		}

		public static void Stop (string pID)
		{
				Stop (pID, 0);
		}
	
		public static void Stop (string pID, float pFadeTime)
		{
				if (!IsSoundPlaying (pID)) {
						return;
				}
				GetAudioUnit (pID).Stop (pFadeTime);
		}
	
		public static void SetVolume (string pID, float pVolume)
		{
				if (!IsSoundPlaying (pID)) {
						return;
				}		
				GetAudioUnit (pID).SetVolume (pVolume);
		}

		private static void OnAudioRemoved (string pID)
		{
				// Also called directly by PlayMusic to replace music at once, skipping any fade.
				AudioUnit unit = GetAudioUnit (pID);
		
				unit.onRemove -= OnAudioRemoved;
				_list.Remove (pID);
		
				Object.Destroy (unit.gameObject);

				if (_list.Count <= 0) {
						Object.Destroy (_audioGM);
						_audioGM = null;
				}
		}

		public static bool IsSoundPlaying (string pID)
		{
				if (_list.ContainsKey (pID)) {
						return true;
				}
		
				return false;
		}
	
		public static bool IsMusicPlaying ()
		{
				return IsSoundPlaying ("_music_");
		}

		private static AudioUnit GetAudioUnit (string pID)
		{
				if (!IsSoundPlaying (pID)) {
						return null;
				}
		
				return _list [pID];
		}
	
		private static AudioClip GetRandomClip (AudioClip[] pClips)
		{
				// The int overload of Random.Range excludes its maximum, so three clips give
				// indices 0 to 2; the array needs at least one clip.
				return pClips [Mathf.RoundToInt (Random.Range (0, pClips.Length))];
		}
	
		private static string GetRandomAudioName ()
		{
				// Names run from "Audio0" to "Audio10000".
				return "Audio" + Mathf.RoundToInt (Random.value * 10000);
		}

		private static Camera GetMainCamera ()
		{
				if (Camera.main != null) {
						return Camera.main;
				}
		
				// Falls back to the first camera when none is tagged as main.
				return Camera.allCameras [0];
		}
}
