using UnityEngine;
using Holoville.HOTween;

public class FadeInEffect : MonoBehaviour {
	public float delay;
	public float duration;
	public tk2dSprite target;
	
	// Use this for initialization
	void Start () {
		// Fades from transparent black to the sprite's set colour after the delay.
		HOTween.From( target, duration, new TweenParms().Prop("color", new Color(0, 0, 0, 0) ).Delay( delay )  );
	}
}
