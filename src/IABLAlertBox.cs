/*
 * Declares the call that reports which button index dismissed an alert box.
 */
using UnityEngine;

public interface IABLAlertBox {
	void OnDismissWithButtonClick( ABLAlertBox alertBox, int buttonIndex );
}
