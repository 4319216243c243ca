/*
 * Controls one playing clip for fgAudio, which adds this component beside an AudioSource and
 * listens to onRemove. Sounds schedule their own removal after the clip's length, while looping
 * music waits for Stop. Stop fades the volume linearly in Update, then Remove raises onRemove with
 * the id so the listener can drop and destroy the object.
 */
using System.Collections;
using UnityEngine;

/**
 * AudioUnit.
 * Is created by fgAudio. Destroyed when clip is done playing.
 * Holds information about the AudioClip.
 * */
public class AudioUnit : MonoBehaviour
{	
		public delegate void OnRemove (string pID);

		public event OnRemove onRemove;

		public string id = string.Empty;

		public TYPE type;

		private bool _remove;
		private bool _isMute;
		private float _volume = 1;

		public AudioSource audioSource;

		private bool _stop;
		private float _stopTimer;
		private float _stopTime;

		private void Start ()
		{
				if (type != TYPE.MUSIC) {
						StartCoroutine ("RemoveWhenFinishedPlaying");
				}
		}

		private IEnumerator RemoveWhenFinishedPlaying ()
		{
				yield return new WaitForSeconds (audioSource.clip.length);
				Remove ();
		}

		private void Update ()
		{
				if (_stop) {
						_stopTimer -= Time.deltaTime;
						_stopTimer = Mathf.Max (0, _stopTimer);
			
						// Fade runs from 1 down to 0: with a 2-second fade, 0.5 s in leaves 1.5 s,
						// so the volume is 0.75 of _volume.
						float fade = _stopTimer / _stopTime;
						if (!_isMute) {
								audioSource.volume = _volume * fade;
						}
			
						if (_stopTimer <= 0) {
								Remove ();
								_stop = false;
						}
				}		
		}
	
		public void Stop (float pFadeTime)
		{
				_stop = true;
				_stopTimer = _stopTime = pFadeTime;
		}
	
		public void SetVolume (float pVolume)
		{
				// While muted, the new volume is dropped, so unmuting restores the volume set
				// before the mute.
				if (_isMute) {
						return;
				}
		
				_volume = pVolume;
				audioSource.volume = _volume;
		}
	
		public void SetMute (bool pMute)
		{
				if (pMute) {
						_isMute = true;
						audioSource.volume = 0;
				} else {
						_isMute = false;
						audioSource.volume = _volume;
				}
		}
	
		private void Remove ()
		{
				// Stops onRemove from being raised twice when both the timed removal and a
				// finished fade reach here.
				if (_remove) {
						return;
				}
		
				if (onRemove != null) {
						onRemove (id);
				}
		
				_remove = true;
		}

		public enum TYPE
		{
				SOUND,
				MUSIC
		}
}
