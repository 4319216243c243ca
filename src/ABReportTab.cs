/*
 * A side tab in the game scene. It slides in at start and, when pressed while the scene is
 * controllable, toggles between an open and a tucked position. It shows one creature sprite per
 * unlocked level: two in Arcade mode and twelve in other modes. StartFlashing pulses the tab's own
 * sprite after a delay.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ABReportTab : MonoBehaviour {
	
	public ABLSceneGame scene;
	public System.Collections.Generic.List<tk2dSprite> creatures;
	
	private bool isShow;
	
	// Use this for initialization
	public void Start () {
		foreach(tk2dSprite creature in creatures) {
			creature.gameObject.SetActiveRecursively(false);
		}
		
		if( ABLSceneGame.gameMode == ABLSceneGame.GameMode.Arcade ) {
			UnlockLevel(0);
			UnlockLevel(1);
		} else {
			// UnlockLevel skips levels at or past the number of creature sprites, so a list
			// shorter than twelve still works.
			for( int i = 0; i < 12; i++ ) {
				UnlockLevel(i);
			}
		}
		
		HOTween.From(this.transform, 1.0f, new TweenParms().NewProp("localPosition", new Vector3( -243, this.transform.localPosition.y, this.transform.localPosition.z )).Ease( EaseType.EaseOutQuad ));
	}
	
	public void OnPress( bool isDown ) {
		if( scene.IsControllable && isDown ) {
			ToggleVisibility();
		}
	}
	
	protected void ToggleVisibility() {
		isShow = !isShow;
		if( isShow ) {
			HOTween.To(this.transform, .5f, new TweenParms().NewProp("localPosition", new Vector3( -76, this.transform.localPosition.y, this.transform.localPosition.z )).Ease( EaseType.EaseOutQuad ));
		} else {
			HOTween.To(this.transform, .5f, new TweenParms().NewProp("localPosition", new Vector3( -207, this.transform.localPosition.y, this.transform.localPosition.z )).Ease( EaseType.EaseOutQuad ));
		}
	}
	
	public bool IsShow {
		get { return isShow; }
	}
	
	public void UnlockLevel( int level ) {
		if( level < creatures.Count ) {
			creatures[level].gameObject.SetActiveRecursively(true);
		}
	}
	
	public void StartFlashing() {
		Invoke("FlashWhite", 1.25f);
	}
	
	public void FlashWhite() {
		tk2dSprite appearance = this.gameObject.GetComponent<tk2dSprite>();
		HOTween.Complete(appearance);
		// Completing the previous flash first lets a new one start cleanly; two yoyo loops dim the
		// sprite to a quarter grey and back.
		HOTween.To( appearance, 0.4f, new TweenParms().NewProp("color", new Color(.25f,.25f,.25f,1)).Loops( 2, LoopType.YoyoInverse ));
	}
}
