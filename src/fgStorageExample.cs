/*
 * Shows an OnGUI window that edits a string, saves it to fgStorage.persistent under "saveString",
 * reads it back on demand and clears the store.
 */
using UnityEngine;

/**
 * This script is an example of how to use fgStorage. 
 * */

public class fgStorageExample : MonoBehaviour
{
		private string _saveString = "Change me!";
		private string _loadedString = string.Empty;
		private Vector2 _scroll = Vector2.zero;

		private void Awake ()
		{		
				// Saved text from an earlier session, if any, replaces the default.
				if(fgStorage.persistent.Has("saveString")){
					_saveString = fgStorage.persistent.GetString ("saveString");
				}
		}
	
		private void OnGUI ()
		{
				GUI.Window (0, new Rect (Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, (Screen.width / 4) * 2, (Screen.height / 3) * 2), OnWindow, "Storage Example");
		}
	
		private void OnWindow (int pNum)
		{
				_scroll = GUILayout.BeginScrollView (_scroll);
		
			

				GUILayout.BeginHorizontal ();
				_saveString = GUILayout.TextArea (_saveString, GUILayout.Width (100), GUILayout.Height (48));
				if (GUILayout.Button ("Save String", GUILayout.Height (48))) {
						// Overwrite is true, so each save replaces the stored text.
						fgStorage.persistent.Set ("saveString", _saveString, true);
				}
				GUILayout.EndHorizontal ();

					// The caption shows the last loaded text; clicking reloads it, or reports that
					// nothing is stored.
					if (GUILayout.Button ("Get saved string: " + _loadedString, GUILayout.Height (48))) {
						if(fgStorage.persistent.Has("saveString")){
							_loadedString = fgStorage.persistent.GetString ("saveString");
						}else{
							_loadedString = "Nothing to load!";
						}
				}

				if (GUILayout.Button ("Clear storage", GUILayout.Height (48))) {
						// Deletes every persistent value, not just this example's, and resets both
						// fields.
						fgStorage.persistent.Delete ();
						_saveString = "Change me!";
						_loadedString = string.Empty;
				}

				GUILayout.EndScrollView ();
		}
}
