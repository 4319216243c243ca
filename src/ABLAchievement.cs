/*
 * Maps the string achievement keys declared here to the integer ids that SwarmAchievement accepts,
 * and unlocks achievements through that map. InitAchievementDictionary fills the map and must run
 * before GetAchievement, which indexes it directly; ABLSocial.Authenticate makes that call before
 * initialising Swarm. Callers pass one of the public constants, so the same strings serve both for
 * building the map and for lookup.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;

public class ABLAchievement {
	public static readonly string REPORT_25 = "ACHV_REPORT_25";
	public static readonly string REPORT_50 = "ACHV_REPORT_50";
	public static readonly string REPORT_75 = "ACHV_REPORT_75";
	public static readonly string REPORT_100 = "ACHV_REPORT_100";
	
	public static readonly string SAVE_REPLAY = "LAB_RECORD";
	public static readonly string UNLOCK_SEQUENCE_MODE = "UNLOCK_SEQUENCE";

	public static readonly string SCORE_10000 = "ACHIEVE_10000";
	public static readonly string SCORE_100000 = "ACHIEVE_100000";
	public static readonly string SCORE_500000 = "ACHIEVE_500000";
	public static readonly string SCORE_1000000 = "ACHIEVE_1000000";
	public static readonly string SCORE_3000000 = "ACHIEVE_3000000";
	public static readonly string SCORE_6000000 = "ACHIEVE_6000000";
	public static readonly string SCORE_10000000 = "ACHIEVE_10000000";
	
	public static readonly string COMBO_4 = "4_COMBOS";
	public static readonly string COMBO_6 = "6_COMBOS";
	public static readonly string COMBO_8 = "8_COMBOS";
	public static readonly string COMBO_10 = "10_COMBOS";
	
	
	private static Dictionary<string, IAchievement> achievements;
	private static Dictionary<string, int> achievementIdMap;
	public static void InitAchievementDictionary() {
		// The null check makes repeated calls harmless: the map is built on the first call only,
		// and later calls return at once.
		if(achievementIdMap == null) {
			achievementIdMap = new Dictionary<string, int>();
			
			achievementIdMap[REPORT_25] = 7071;
			achievementIdMap[REPORT_50] = 7073;
			achievementIdMap[REPORT_75] = 7075;
			achievementIdMap[REPORT_100] = 7077;
			
			achievementIdMap[SAVE_REPLAY] = 7079;
			achievementIdMap[UNLOCK_SEQUENCE_MODE] = 7081;

			achievementIdMap[SCORE_10000] = 7083;
			achievementIdMap[SCORE_100000] = 7085;
			achievementIdMap[SCORE_500000] = 7087;
			achievementIdMap[SCORE_1000000] = 7089;
			achievementIdMap[SCORE_3000000] = 7091;
			achievementIdMap[SCORE_6000000] = 7093;
			achievementIdMap[SCORE_10000000] = 7095;
			
			achievementIdMap[COMBO_4] = 7097;
			achievementIdMap[COMBO_6] = 7099;
			achievementIdMap[COMBO_8] = 7101;
			achievementIdMap[COMBO_10] = 7103;
		}
	}
	
	public static void LoadFinishedAchievements() {
	}
	
	/// <summary>
	/// Throws a NullReferenceException if the map has not been built yet, and a
	/// KeyNotFoundException for any key not added in InitAchievementDictionary.
	/// </summary>
	public static void GetAchievement(string achievementId) {
		SwarmAchievement.unlockAchievement(achievementIdMap[achievementId]);
	}
}
