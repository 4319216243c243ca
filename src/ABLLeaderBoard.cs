/*
 * Translates leaderboard name strings to Swarm leaderboard ids for score submission; showing the
 * leaderboard always opens the normal-mode board.
 */
using UnityEngine;

public class ABLLeaderBoard {
	public static readonly string NORMAL_MODE = "LB_ARCADE";
	public static readonly string SEQUENCE_MODE = "LB_SEQUENCE";
	
	public static readonly int NORMAL_MODE_ID = 4597;
	public static readonly int SEQUENCE_MODE_ID = 4599;
	
	public static void ShowLeaderboard() {
		SwarmLeaderboard.showLeaderboard(NORMAL_MODE_ID);
	}
	
	public static void ReportScore( long score, string leaderboardId ) {
		
		int key = 0;
		// Any other name leaves key at 0, and the score is still submitted with that key.
		if( NORMAL_MODE == leaderboardId ) {
			key = NORMAL_MODE_ID;
		} else if ( SEQUENCE_MODE == leaderboardId ) {
			key = SEQUENCE_MODE_ID;
		}
		
		SwarmLeaderboard.submitScore(key, score);
	}
}
