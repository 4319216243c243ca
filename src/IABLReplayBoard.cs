/*
 * Declares calls made before and after a replay board is dismissed.
 */
using UnityEngine;

public interface IABLReplayBoard {
	void OnReplayBoardWillDismiss( ABLReplayBoard board );
	void OnReplayBoardDidDismiss( ABLReplayBoard board );
}
