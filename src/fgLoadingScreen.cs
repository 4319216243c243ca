/*
 * Draws a full-screen loading overlay in OnGUI only while a level is loading, and survives scene
 * loads so it is present for the next one. A coloured fill comes from a white 32x32 texture tinted
 * by bgColor. bgTexture is drawn centred on top, scaled by screen height over desiredScreenHeight.
 */
using UnityEngine;

[AddComponentMenu ("ElbeNix/Loading Screen")]
/**
 * fgLoadingScreen.
 * Add this to an object that is always in your scene.
 * */
public class fgLoadingScreen : MonoBehaviour
{
		public Texture2D bgTexture;
		public int desiredScreenHeight;
		public Color bgColor = Color.black;

		private Texture2D _emptyTexture;

		private void Awake ()
		{
		// Never destroy this object when loading a new level.
				DontDestroyOnLoad (gameObject);
		}

		//Simple function that draws a lot of stuff.
		private void OnGUI ()
		{			
				if (!Application.isLoadingLevel) {
						return;
				}		

				int oldDepth = GUI.depth;
		
				// Negative depth draws this GUI in front of other OnGUI scripts; the old depth is
				// restored at the end.
				GUI.depth = -100;
		
				Color oldColor = GUI.color;				
				GUI.color = bgColor;
		
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), GetEmptyTexture (), ScaleMode.StretchToFill);
				GUI.color = oldColor;
		
				if (bgTexture != null) {
						// Point filtering at exactly scale 1 keeps pixels sharp, and any other
						// scale smooths. With desiredScreenHeight 480 on a 960-high screen, scale
						// 2 draws the texture at double size, centred.
						if (GetScale () == 1) {
								bgTexture.filterMode = FilterMode.Point;
						} else {
								bgTexture.filterMode = FilterMode.Trilinear;
						}
			
						GUI.DrawTexture (new Rect (Screen.width / 2 - bgTexture.width * GetScale () / 2, Screen.height / 2 - bgTexture.height * GetScale () / 2, bgTexture.width * GetScale (), bgTexture.height * GetScale ()), bgTexture);
				}
		
				GUI.depth = oldDepth;
		}
	
		private float GetScale ()
		{
				return (float)Screen.height / (float)desiredScreenHeight;
		}

		private Texture2D GetEmptyTexture ()
		{
				if (_emptyTexture == null) {
						// Built once and cached; white lets GUI.color set the final colour.
						_emptyTexture = new Texture2D (32, 32, TextureFormat.ARGB32, false);
						for (int x = 0; x < 32; x++) {
								for (int y = 0; y < 32; y++) {
										_emptyTexture.SetPixel (x, y, Color.white);
								}
						}
						_emptyTexture.Apply ();
				}
				return _emptyTexture;	
		}
}
