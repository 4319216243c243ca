/*
 * Highlights one sprite in a row of buttons in red and paints the rest black; Start selects
 * startingButton, which defaults to index 1.
 */
using UnityEngine;

public class ABReplayControlPanel : MonoBehaviour {
	public System.Collections.Generic.List<tk2dSprite> buttons;
	
	public int startingButton = 1;
	
	public void Start() {
		SelectButton(startingButton);
	}
	
	public void SelectButton( int buttonIndex ) {
		foreach(tk2dSprite button in buttons) {
			button.color = new Color( 0f, 0f, 0f, 1 );
		}
		buttons[buttonIndex].color = new Color( 1f, 0f, 0f, 1 );
	}
	
}
