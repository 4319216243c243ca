/*
 * Holds the in-app purchase product identifier for unlocking all replay slots, along with an array
 * that lists it.
 */
using UnityEngine;

public class ABLStoreKitManager : MonoBehaviour {
	
	public static readonly string IAP_UNLOCK_ALL_REPLAY_SLOTS = "ABL_10_REPLAY_SLOTS_ALL_MODES";
	private static readonly string[] productIdentifiers = new string[] { IAP_UNLOCK_ALL_REPLAY_SLOTS };
}
