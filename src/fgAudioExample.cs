/*
 * Draws an OnGUI test panel that uses fgAudio to play one clip or a random clip from a list, and
 * to start music or fade it out.
 */
using UnityEngine;

/**
 * This script is an example of how to use fgAudio.
 * */

public class fgAudioExample : MonoBehaviour
{
		public AudioClip singleAudioClip;
		public AudioClip[] multipleAudioClips;
		public AudioClip music;
	
		private void OnGUI ()
		{
				// The area is centred, half the screen wide and two thirds high.
				GUILayout.BeginArea (new Rect (Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, (Screen.width / 4) * 2, (Screen.height / 3) * 2));
		

				if (GUILayout.Button ("Play single AudioClip", GUILayout.Height (48))) {
						fgAudio.Play (singleAudioClip);
				}
				if (GUILayout.Button ("Play random AudioClip from list", GUILayout.Height (48))) {
						fgAudio.Play (multipleAudioClips);
				}
		

				// The music button switches by state; during the half-second fade the music still
				// counts as playing, so Stop stays shown.
				if (!fgAudio.IsMusicPlaying ()) {
						if (GUILayout.Button ("Play Music", GUILayout.Height (48))) {
								fgAudio.PlayMusic (music);
						}
				} else if (GUILayout.Button ("Stop Music", GUILayout.Height (48))) {
						fgAudio.StopMusic (0.5f);
				}
	
				GUILayout.EndArea ();
		}


}
