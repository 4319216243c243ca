using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects by clip name through fgAudio; clips load from Resources.
/// The mute flags are fgAudio's, so they persist.
/// </summary>
public class SoundManager {
	private static SoundManager instance;
	
	private string bgmName;
	private bool bgmLoop = true;
	private float bgmVolume = 1f;
	
	public static SoundManager Instance {
		get {
			if( instance == null ) {
				instance = new SoundManager();
			}
			return instance;
		}
	}
	
	public void PlaySE( string name ) {
		AudioClip clip = Resources.Load( name ) as AudioClip;
		if( clip != null && !IsSoundMute ) {
			fgAudio.Play( clip );
		}
	}
	
	/// <summary>
	/// With restart false, the same music already playing goes on (resumed if paused) instead of
	/// starting over.
	/// </summary>
	public void PlayBGM( string name, bool loop = true, bool restart = true, float volume = 1f ) {
		bgmName = name;
		bgmLoop = loop;
		bgmVolume = volume;
		if( IsMusicMute ) {
			return;
		}
		AudioSource source = MusicSource();
		if( !restart && source != null && source.clip.name == name ) {
			source.Play();
		} else {
			AudioClip clip = Resources.Load( name ) as AudioClip;
			if( clip == null ) {
				return;
			}
			if( !loop ) {
				// fgAudio's music always loops, so music played once goes out as a sound.
				fgAudio.Play( clip );
				return;
			}
			fgAudio.PlayMusic( clip );
		}
		fgAudio.SetMusicVolume( volume );
	}
	
	public void FadeOutBGM( float time ) {
		fgAudio.StopMusic( time );
	}
	
	public void StopBGM() {
		fgAudio.StopMusic();
	}
	
	public void PauseBGM() {
		AudioSource source = MusicSource();
		if( source != null ) {
			source.Pause();
		}
	}
	
	public void ResumeBGM() {
		AudioSource source = MusicSource();
		if( source != null ) {
			source.Play();
		}
	}
	
	public bool IsMusicMute {
		get { return fgAudio.muteMusic; }
		set {
			fgAudio.muteMusic = value;
			// Muting stops the music; unmuting plays the current music again.
			if( value ) {
				fgAudio.StopMusic();
			} else if( bgmName != null ) {
				PlayBGM( bgmName, bgmLoop, true, bgmVolume );
			}
		}
	}
	
	public bool IsSoundMute {
		get { return fgAudio.muteSound; }
		set { fgAudio.muteSound = value; }
	}
	
	/// <summary>
	/// fgAudio names the music's object "_music_"; null while no music plays.
	/// </summary>
	private AudioSource MusicSource() {
		if( !fgAudio.IsMusicPlaying() ) {
			return null;
		}
		GameObject music = GameObject.Find( "_music_" );
		return music == null ? null : music.GetComponent<AudioSource>();
	}
}
