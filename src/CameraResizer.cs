/*
 * Sizes and places this object's camera viewport for the current screen, against a design size of
 * 320 by 480 pixels. Start calls UpdateCamera once, in edit and play mode alike, so later screen
 * changes are not applied. CameraScale then reports the resulting size relative to the design
 * size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraResizer : MonoBehaviour {
	
	public float pixelOffsetX;
	public float pixelOffsetY;
	public float cameraWidth = 320;
	public float cameraHeight = 480;
	protected float newWidth;
	protected float newHeight;
	private static float originalWidth = 320;
	private static float originalHeight = 480;
	private static float globalOffsetX = 0.5f;
	private static float globalOffsetY = 0.5f;

	
	// Use this for initialization
	void Start () {
		UpdateCamera();
	}
	
	private void UpdateCamera()
	{
		float currentScreenRatio = (float)Screen.width/(float)Screen.height;
		
		float globalFactorWidth = Screen.width/originalWidth;
		float globalFactorHeight = Screen.height/originalHeight;
		
		// cameraWidth and cameraHeight give this camera's share of the design size, so a
		// cameraWidth of 160 gives a width factor of 0.5.
		float factorWidth = cameraWidth / originalWidth;
		float factorHeight = cameraHeight / originalHeight;

		newWidth = Screen.width;
		newHeight = Screen.height;

		float newOffsetX = pixelOffsetX;
		float newOffsetY = pixelOffsetY;
		// On a screen other than 320x480 the viewport scales by the width ratio, and by the height
		// ratio if that overflows. For 1280x720, ratio 4 gives height 1920, too tall, so ratio 1.5
		// gives 480x720 at the default camera size.
		if( originalWidth!=Screen.width || originalHeight!=Screen.height )
		{
			Debug.Log("Fit Width");
			
			newWidth = originalWidth * globalFactorWidth * factorWidth;
			newHeight = originalHeight * globalFactorWidth * factorHeight;

			newOffsetX = pixelOffsetX * globalFactorWidth;
			newOffsetY = pixelOffsetY * globalFactorWidth;
			
			if( newHeight > Screen.height )
			{
				Debug.Log("Fit Height");
				
				newWidth = originalWidth * globalFactorHeight * factorWidth;
				newHeight = originalHeight * globalFactorHeight * factorHeight;

				newOffsetX = pixelOffsetX * globalFactorHeight;
				newOffsetY = pixelOffsetY * globalFactorHeight;
			}
			
			Debug.Log("New Width : "+newWidth);
			Debug.Log("New Height : "+newHeight);
		}else{
			newWidth = newWidth * factorWidth;
			newHeight = newHeight * factorHeight;
			
			Debug.Log(gameObject.name+"'s camera factor width : "+factorWidth);
		}
		
		// Leftover space is measured against the full, unfactored size, and half of it centres the
		// viewport: 1280 minus 480 leaves 800, so x starts at 400 plus the scaled offset.
		float offsetXDiff = Screen.width - (newWidth/factorWidth);
		float offsetYDiff = Screen.height - (newHeight/factorHeight);


		camera.pixelRect = new Rect(offsetXDiff*globalOffsetX + newOffsetX,offsetYDiff*globalOffsetY + newOffsetY,newWidth,newHeight);
	}

	public Vector2 CameraScale
	{
		get
		{
			return new Vector2(newWidth/originalWidth , newHeight/originalHeight);
		}
	}
}
