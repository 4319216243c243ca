// Stand-in for the Swarm social SDK (sign-in, achievements, leaderboards, store, inventory), which is not
// rebuilt: each call is logged with its ids and values. Nobody is logged in, the store answers not
// purchased and the inventory answers none owned; only a test's own call may change those answers.
using System;
using UnityEngine;

public static class Swarm
{
	public static bool loggedIn;
	private static bool enabled;

	public static void init(int appId, string appAuth)
	{
		enabled = true;
		Debug.Log("Swarm: init app " + appId);
	}

	public static bool isEnabled() { return enabled; }
	public static bool isLoggedIn() { return loggedIn; }
}

public static class SwarmLoginManager
{
	public const int LOGIN_STARTED = 0, LOGIN_CANCELED = 1, USER_LOGGED_IN = 2, USER_LOGGED_OUT = 3;

	public static void addLoginListener(Action<int> listener) { Debug.Log("Swarm: login listener added"); }
}

public static class SwarmLeaderboard
{
	public static void showLeaderboard(int leaderboardId) { Debug.Log("Swarm: show leaderboard " + leaderboardId); }

	public static void submitScore(int leaderboardId, long score) { Debug.Log("Swarm: submit score " + score + " to leaderboard " + leaderboardId); }
}

public static class SwarmAchievement
{
	public static void unlockAchievement(int achievementId) { Debug.Log("Swarm: unlock achievement " + achievementId); }
}

public static class SwarmStore
{
	public static int purchaseAnswer;

	public static void purchaseItemListing(int itemListingId, Action<int> callback)
	{
		Debug.Log("Swarm: purchase item listing " + itemListingId + ", answer " + purchaseAnswer);
		callback(purchaseAnswer);
	}
}

public static class SwarmUserInventory
{
	public static int quantityOwned;

	public static void getItemQuantity(int itemId, Action<int> callback)
	{
		Debug.Log("Swarm: item " + itemId + " quantity " + quantityOwned);
		callback(quantityOwned);
	}
}
