/*
 * Declares the call that receives a click from a graphics button.
 */
using UnityEngine;

public interface IABLButton {
	void OnButtonClick( ABLButtonWithGraphics button );
}
