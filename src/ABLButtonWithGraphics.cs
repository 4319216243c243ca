/*
 * Swaps a tk2d sprite between its up and down images as the pointer presses, drags and releases,
 * and passes clicks on to an IABLButton handler.
 */
using UnityEngine;

public class ABLButtonWithGraphics : MonoBehaviour {
	public tk2dSprite sprite;
	
	public string buttonUpSprite;
	public string buttonHoverSprite;
	public string buttonDownSprite;
	
	public IABLButton handler;
	
	public void Start() {
		sprite.spriteId = sprite.GetSpriteIdByName(buttonUpSprite);
	}
	
	public void OnPress( bool isDown ) {
		if( isDown ) {
			sprite.spriteId = sprite.GetSpriteIdByName(buttonDownSprite);
		} else {
			sprite.spriteId = sprite.GetSpriteIdByName(buttonUpSprite);
		}
	}
	
	public void OnDrag(Vector2 delta) {
		// While dragging, the down image shows only while the last raycast hit is still this
		// button.
		if( UICamera.lastHit.transform != transform ) {
			sprite.spriteId = sprite.GetSpriteIdByName(buttonUpSprite);
		} else {
			sprite.spriteId = sprite.GetSpriteIdByName(buttonDownSprite);
		}
	}
	
	public void OnClick() {
		handler.OnButtonClick(this);
	}
}
