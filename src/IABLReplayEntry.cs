/*
 * Declares the call that reports the position of a selected replay entry.
 */
using UnityEngine;

public interface IABLReplayEntry {
	void OnReplayEntrySelected( int position );
}
