using UnityEngine;
 
/// <summary>
/// Attaching this script to a camera and specifying the corners will ensure that it will show only what's inside the specified area.
/// Think of it as a "scroll view" for your cameras.
/// </summary>
 
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
 
	Camera mCam;
 
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
 
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen Y grows upward, so the bottom-right corner's y is the rect's bottom edge.
			// Dividing by the screen size gives 0..1 viewport units.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// The ortho size scales with the fraction of screen height shown, so content keeps its
			// on-screen scale. For example, fullSize 1 and height 0.5 give 0.5.
			float size = fullSize * rect.height;
 
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
