/*
 * Runs the intro scene. The logo fades in over two seconds, then the background fades in, after
 * which taps are accepted. A tap plays a sound, makes the prompt blink faster, fades the screen to
 * black, sets ABLSceneTitle.fadeFromBlack and loads the Title scene a second later.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ABLSceneIntro : MonoBehaviour {
	public tk2dSprite darkScreen;
	public tk2dSprite bg;
	public tk2dSprite logo;
	public tk2dSprite tapToStart;
	
	public bool isTappable;

	// Use this for initialization
	void Start () {
		HOTween.To(logo, 2, new TweenParms().Prop("color", new Color( 1f, 1f, 1f, 1f )));
		HOTween.To(bg, 2, new TweenParms().Prop("color", new Color( 1f, 1f, 1f, 1f )).Delay(2).OnComplete(CompleteFadeIn));
	}
	
	public void CompleteFadeIn(TweenEvent e) {
		isTappable = true;
		StartCoroutine("Blinking", .5f);
	}
	
	IEnumerator Blinking (float wait) {
		while (true) {
			yield return new WaitForSeconds (wait);
			// Alpha toggles between 1 and 0: (int)(1+1)%2 is 0 and (int)(0+1)%2 is 1.
			tapToStart.color = new Color( 1, 1, 1, (int)( tapToStart.color.a + 1 )%2 );
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( isTappable && Input.GetMouseButtonDown(0)) {
			isTappable = false;
			SoundManager.Instance.PlaySE("pause");
			// The coroutine was started by name, so it has to be stopped by name before being
			// restarted at the faster rate.
			StopCoroutine("Blinking");
			StartCoroutine("Blinking", .05f);
			HOTween.To(darkScreen, 1f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 1) ).Delay(.5f).OnComplete(CompleteFadeToBlack));
		}
	}
	
	public void CompleteFadeToBlack(TweenEvent e) {
		ABLSceneTitle.fadeFromBlack = true;
		StartCoroutine("GoToTitle");
	}
	
	IEnumerator GoToTitle () {
		yield return new WaitForSeconds (1f);
		Application.LoadLevel("Title");
	}
}
