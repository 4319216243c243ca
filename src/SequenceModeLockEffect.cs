/*
 * Tints the sprite opaque black when sequence mode is unlocked, and half-transparent black when it
 * is not.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SequenceModeLockEffect : MonoBehaviour {
	public tk2dSprite sprite;
	
	// Use this for initialization
	void Start () {
		if( ABLGameProfile.IsSequenceModeUnlock ) {
			sprite.color = new Color( 0f, 0f, 0f, 1 );
		} else {
			sprite.color = new Color( 0f, 0f, 0f, .5f );
		}
	}
}
