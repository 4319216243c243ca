/*
 * At start, also in edit mode, moves this object half a unit right and down on Windows editor, web
 * player and player, and to the origin elsewhere.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAdjustManager : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || 
			Application.platform == RuntimePlatform.WindowsWebPlayer || 
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			transform.position = new Vector3(0.5f , -0.5f, 0);
		}else
		{
			transform.position = new Vector3(0 , 0, 0);
		}
	}
}
