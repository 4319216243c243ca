using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System;

public class ABLGem : MonoBehaviour {

	// The sprites representing the various colors
	public tk2dAnimatedSprite sprite;
	
	private List<int> evolutionFrames;
	private int evolutionLevel;
	
	// The position of this gem in the board
	public int row;
	public int column;
	
	public Tweener colorTweener;

	// Use this for initialization
	void Awake () {
		// Frame i shows level i. Twelve frames allow levels 0..11.
		evolutionFrames = new List<int>(new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11});
		evolutionLevel = 0;
	}
	
	public void Start() {
		EvolutionLevel = EvolutionLevel; // to update animation
		sprite.color = sprite.color; // to update animation
	}
	
	// This gem log number
	public int EvolutionLevel {
		
		get
		{
			return evolutionLevel;
		}
		set
		{
			evolutionLevel = value;
			
			// The value must be >= 0, since a negative index throws here. Values above 11 are
			// clamped to 11.
			if (evolutionLevel < evolutionFrames.Count) {
				sprite.PlayFromFrame(evolutionFrames[evolutionLevel]);
				sprite.Pause();
			} else {
				// requied
				evolutionLevel = evolutionFrames.Count - 1;
				sprite.PlayFromFrame(evolutionFrames[evolutionLevel]);
				sprite.Pause();
			}
		}
	}
	
	// Flash to white
	public void FlashToWhite() {
		if (colorTweener != null) {
			// Killing the previous tween stops two color tweens fighting over the sprite.
			colorTweener.Kill();
		}
		colorTweener = HOTween.To(sprite, 0.5f, new TweenParms().
			NewProp("color", new Color(1f,1f,1f,1f)));
	}
	
	public void FadeFromWhite() {
		if (colorTweener != null) {
			/* Force it to white again */
			colorTweener.Complete();
		}
		sprite.color = new Color(1f,1f,1f,1f);
		// Invoke looks the method up by name, so renaming ActualFadeFromWhite silently breaks the
		// fade.
		Invoke("ActualFadeFromWhite", 1.25f);
		
	}
	public void ActualFadeFromWhite() {
		colorTweener = HOTween.To(sprite, 0.5f, new TweenParms().
			NewProp("color", new Color(0f,0f,0f,1f)));
	}
	 
}
