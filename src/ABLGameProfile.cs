/*
 * Stores whether Sequence mode is unlocked as a persistent flag in fgStorage, and reports
 * achievements as the player reaches certain gem evolution levels.
 */
using UnityEngine;

public class ABLGameProfile {
	// Unlock condition:
	// Reach evolution gem level 11
	public static readonly string VERSION = "1.0"; // My first public
	public static readonly string SEQUENCE_MODE_UNLOCK = "SequenceModeUnlock";
	public static bool IsSequenceModeUnlock {
		get { // default value = false
			return fgStorage.persistent.GetBool(SEQUENCE_MODE_UNLOCK);
		}
		set {
			fgStorage.persistent.Set(SEQUENCE_MODE_UNLOCK, value, true); // Save
		}
	}
	/// <summary>
	/// The flag is set and the achievement reported only on the first call while the stored flag is
	/// false; later calls only log.
	/// </summary>
	public static void UnlockSequenceMode() {
		if (!IsSequenceModeUnlock) {
			Debug.Log("Unlock SequenceMode");
			IsSequenceModeUnlock = true;
			
			// Report when the game mode unlock
			ABLAchievement.GetAchievement(ABLAchievement.UNLOCK_SEQUENCE_MODE);
		} else {
			Debug.Log("SequenceMode Already Unlocked");
		}
	}
	
	/// <summary>
	/// Level 11 both unlocks the mode and reports REPORT_100. A higher level, such as 12, unlocks
	/// the mode but reports no collection achievement.
	/// </summary>
	public static void CheckUnlockSequenceModeCondition(int evoLevel) {
		if (evoLevel >= 11) {
			UnlockSequenceMode();
		}
		
		// Collection report
		if (evoLevel == 2) {
			ABLAchievement.GetAchievement(ABLAchievement.REPORT_25);
		} else if (evoLevel == 5) {
			ABLAchievement.GetAchievement(ABLAchievement.REPORT_50);
		} else if (evoLevel == 8) {
			ABLAchievement.GetAchievement(ABLAchievement.REPORT_75);
		} else if (evoLevel == 11) {
			ABLAchievement.GetAchievement(ABLAchievement.REPORT_100);
		}
	}
}
