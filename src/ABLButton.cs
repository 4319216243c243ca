/*
 * Forwards a click to a named method on another object through SendMessage.
 */
using UnityEngine;

public class ABLButton : MonoBehaviour {
	
	public GameObject methodOwner;
	public string methodToCall;
	
	public void OnClick() {
		methodOwner.SendMessage( methodToCall );
	}
}
