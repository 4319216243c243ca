/*
 * Registers a Swarm login listener, builds the achievement id map that
 * ABLAchievement.GetAchievement indexes, then initialises Swarm.
 */
using UnityEngine;

public class ABLSocial {
	
	public static void Authenticate() {
		SwarmLoginManager.addLoginListener((int status) => {
			if (status == SwarmLoginManager.USER_LOGGED_IN) {
			}
			else if (status == SwarmLoginManager.LOGIN_STARTED) {
			}
			else if (status == SwarmLoginManager.LOGIN_CANCELED) {
			}
			else if (status == SwarmLoginManager.USER_LOGGED_OUT) {
			}
		});
		
		ABLAchievement.InitAchievementDictionary();
		
		Swarm.init(0, "YOUR_SWARM_APP_KEY");
	}
}
