/*
 * Declares calls made before and after a high score board is dismissed.
 */
using UnityEngine;

public interface IABLLocalHighscoreBoard {
	void OnLocalHighscoreBoardWillDismiss( ABLLocalHighScoreBoard board );
	void OnLocalHighscoreBoardDidDismiss( ABLLocalHighScoreBoard board );
}
