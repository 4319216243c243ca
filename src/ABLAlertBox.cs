/*
 * A pop-up dialog with a title, a message and added buttons; it reports the pressed button to its
 * handler by index and then destroys itself. Buttons are added with AddButton after instantiation,
 * and Start scales the box in from zero with an overshooting ease.
 */
using UnityEngine;
using Holoville.HOTween;

public class ABLAlertBox : MonoBehaviour, IABLButton {
	
	public ABLButtonWithGraphics buttonPrefab;
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh bodyLabel;
	
	public string title;
	public string message;
	
	public IABLAlertBox handler;
	protected System.Collections.Generic.List<ABLButtonWithGraphics> buttons;
	
	// Use this for initialization
	void Awake () {
		// Built in Awake rather than Start so AddButton works right after Instantiate, before
		// Start has run.
		buttons = new System.Collections.Generic.List<ABLButtonWithGraphics>();
	}
	
	void Start() {
		titleLabel.text = title;
		bodyLabel.text = message;
		titleLabel.Commit();
		bodyLabel.Commit();
		
		HOTween.From( transform, .5f, new TweenParms().Prop("localScale", Vector3.zero ).Ease( EaseType.EaseOutBack)  );
	}
	
	void Dismiss() {
		Destroy( gameObject );
	}
	
	public void AddButton( string buttonName ) {
		ABLButtonWithGraphics button = Instantiate(buttonPrefab) as ABLButtonWithGraphics;
		
		TextMesh label = button.GetComponentInChildren<TextMesh>();
		label.text = buttonName;
		
		button.handler = this;
		button.transform.parent = transform;
		
		buttons.Add( button );
		
		AdjustButtonsPosition();
	}
	
	protected void AdjustButtonsPosition() {
		// With two buttons, the first sits 64 units right of centre and the second 64 units left;
		// otherwise the first is centred.
		if( buttons.Count == 2 ) {
			buttons[0].transform.localPosition = new Vector3( 64, -48, -1 );
			buttons[1].transform.localPosition = new Vector3( -64, -48, -1 );
			
		} else {
			buttons[0].transform.localPosition = new Vector3( 0, -48, -1 );
		}
	}
	
	public void OnButtonClick( ABLButtonWithGraphics button ) {
		for( int i = 0; i < buttons.Count; i++ ) {
			if( buttons[i] == button ) {
				if( handler != null ) {
					handler.OnDismissWithButtonClick( this, i );
				}
				Dismiss ();
			}
		}
	}
	
}
