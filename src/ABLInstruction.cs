/*
 * Shows an instruction panel over a darkened screen and later animates it away. The handler is
 * told once before the exit tweens start and again when they finish, just before the object is
 * destroyed.
 */
using UnityEngine;
using Holoville.HOTween;

public class ABLInstruction : MonoBehaviour {
	public GameObject darkScreen;
	public GameObject instruction;
	
	public IABLInstruction handler;
	
	protected bool isHiding;

	// Use this for initialization
	void Start () {
		HOTween.From( darkScreen.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f )) );
		HOTween.From( instruction.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3( 0, 440, 0 )).Ease( EaseType.EaseOutQuad ) );
	}
	
	void Hide () {
		// isHiding makes repeat calls do nothing, so the handler gets each notification once and
		// the exit tweens are not restarted.
		if( !isHiding ) {
			isHiding = true;
			
			handler.OnABLInstructionWillDismiss( this );
			
			HOTween.To( darkScreen.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f )) );
			HOTween.To( instruction.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3( 0, 440, 0 )).Ease( EaseType.EaseOutQuad ).OnComplete(FinishHiding) );
		}
		
	}
	
	public void FinishHiding (TweenEvent evt) {
		handler.OnABLInstructionDidDismiss( this );
		Destroy( gameObject );
	}
}
