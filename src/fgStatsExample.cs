/*
 * Shows an OnGUI window that counts jumps and total play time through fgStats, with a button to
 * clear both.
 */
using UnityEngine;

/**
 * This script is an example of how to use fgStats.
 * */

public class fgStatsExample : MonoBehaviour
{
		private float _startTime;
		private Vector2 _scroll = Vector2.zero;
	
		private void OnGUI ()
		{
				GUI.Window (0, new Rect (Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, (Screen.width / 4) * 2, (Screen.height / 3) * 2), OnWindow, "Stats Example");
		}
	
		private void OnWindow (int pNum)
		{
				_scroll = GUILayout.BeginScrollView (_scroll);
				if (GUILayout.Button ("Jump!", GUILayout.Height (48))) {
						// ACCUMULATE adds 1 to the jump total on each press.
						fgStats.Set ("jump", 1, fgStats.TYPE.INT, fgStats.SORT.ACCUMULATE);
				}
				// A _startTime of zero means no run is being timed.
				if (_startTime == 0) {
						if (GUILayout.Button ("Start playing", GUILayout.Height (48))) {
								_startTime = Time.time;
						}
				} else if (GUILayout.Button ("Stop playing", GUILayout.Height (48))) {
						// Elapsed seconds are added to the playtime total, which is shown as
						// minutes and seconds.
						fgStats.Set ("playtime", Time.time - _startTime, fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
						_startTime = 0;
				}
		

				if (GUILayout.Button ("Clear stats", GUILayout.Height (48))) {
						fgStats.Reset ();
						_startTime = 0;
				}

		
				GUILayout.Space (8);
		
				// GetBest returns an empty string until the stat exists.
				GUILayout.Label ("Total jumps: " + fgStats.GetBest ("jump"));
				GUILayout.Label ("Total playtime: " + fgStats.GetBest ("playtime"));
		
				GUILayout.EndScrollView ();
		}
}
