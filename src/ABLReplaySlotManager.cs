/*
 * Tracks how many replay slots each game mode has unlocked and saves replays into numbered slots.
 * Unlocked counts live in PlayerPrefs with per-mode defaults. Each mode keeps an ES2 dictionary
 * from slot number to a replay's base file name, whose '.dat' and '.meta' files hold the full
 * replay and its summary. SaveToSlot writes both files under a time-stamped name, then updates
 * that dictionary and deletes the files it displaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABLReplaySlotManager {
    public const int MAX_SLOTS = 10;
    public static ABLReplay latestReplay;
    public static readonly string SLOTS_UNLOCKED = "SlotsUnlocked";
    /// <summary>
    /// Built on first use by NumberOfAvailableSlots; only Arcade and Sequence have defaults, and
    /// looking up any other mode throws.
    /// </summary>
    private static Dictionary<ABLSceneGame.GameMode, int> defaultSlots;

    public static void Init() {
        defaultSlots = new Dictionary<ABLSceneGame.GameMode, int>();
        defaultSlots[ABLSceneGame.GameMode.Arcade] = 1;
        defaultSlots[ABLSceneGame.GameMode.Sequence] = 0;
    }

    public static int NumberOfAvailableSlots(ABLSceneGame.GameMode gameMode) {
        if (defaultSlots == null) {
            Init();
        }
        // The key is SLOTS_UNLOCKED plus the mode name, such as "SlotsUnlockedArcade"; when
        // nothing is stored, Arcade starts with 1 slot and Sequence with 0.
        return PlayerPrefs.GetInt(SLOTS_UNLOCKED + gameMode.ToString(), defaultSlots[gameMode]);
    }
    
    public static void UnlockSlot(ABLSceneGame.GameMode gameMode) {
        // The check caps the count at MAX_SLOTS, so repeated calls never raise it past 10.
        if (NumberOfAvailableSlots(gameMode) < MAX_SLOTS) {
            PlayerPrefs.SetInt(SLOTS_UNLOCKED + gameMode.ToString(), NumberOfAvailableSlots(gameMode) + 1);
            PlayerPrefs.Save();
        }
    }
    
    public static void UnlockAllSlots() {
        // Ten rounds reach the cap from any starting count, since each round adds at most one slot
        // per mode.
        for (int i = 0; i < MAX_SLOTS; i ++) {
            UnlockSlot(ABLSceneGame.GameMode.Arcade);
            UnlockSlot(ABLSceneGame.GameMode.Sequence);
        }
    }
    
    public static bool DoesReplayExist(ABLSceneGame.GameMode gameMode) {
        return ES2.Exists(GetReplayListFileName(gameMode));
    }
    
    public static Dictionary<int, string> GetReplayList(ABLSceneGame.GameMode gameMode) {
        // Returns null, not an empty dictionary, when no list file exists for the mode.
        Dictionary<int, string> result = null;
        if (DoesReplayExist(gameMode)) {
            var key = GetReplayListFileName(gameMode);
            result = ES2.LoadDictionary<int, string>(key);
        }
        return result;
    }
    
    public static string GetReplayListFileName(ABLSceneGame.GameMode gameMode) {
        return GetFilePrefix(gameMode) + "replayList.dat";
    }
    
    public static string GetFilePrefix(ABLSceneGame.GameMode gameMode) {
        var prefix = string.Empty;
        // Modes without a case get an empty prefix.
        switch(gameMode) {
        case ABLSceneGame.GameMode.Arcade:
            prefix = ABLLocalHighScore.NORMAL_MODE_PREFIX;
            break;
        case ABLSceneGame.GameMode.Sequence:
            prefix = ABLLocalHighScore.SEQUENCE_MODE_PREFIX;
            break;
        }
        return prefix;
    }

    public static void SaveToSlot(int slotPosition, ABLSceneGame.GameMode gameMode, ABLReplay replayToSave) {
        var encoded = replayToSave.EncodeToJSON();
        // The file name uses the current time to the second, with "/" and ":" replaced by "_".
        var fileName = "replay-" + System.DateTime.Now.ToString("s");
        
        // The mode prefix keeps Arcade and Sequence files apart.
        fileName = GetFilePrefix(gameMode) + fileName;
        fileName = fileName.Replace("/", "_").Replace(":", "_");
        ES2.Save(encoded, fileName + ".dat");
        
        var encodedMetadata = replayToSave.EncodeMetadataToJSON();
        ES2.Save(encodedMetadata, fileName + ".meta");
        
        Dictionary<int, string> replays;
        var key = GetReplayListFileName(gameMode);
        if (ES2.Exists(key)) {
            replays = ES2.LoadDictionary<int, string>(key);
            if (replays.ContainsKey(slotPosition)) {
                var filenameToBeReplaced = replays[slotPosition];
                // Two saves within the same second produce the same name, and this check keeps the
                // files just written from being deleted.
                if (filenameToBeReplaced != fileName) {
                    if (ES2.Exists(filenameToBeReplaced + ".dat")) {
                        ES2.Delete(filenameToBeReplaced + ".dat");
                    }
                    if (ES2.Exists(filenameToBeReplaced + ".meta")) {
                        ES2.Delete(filenameToBeReplaced + ".meta");
                    }
                }
            }
            replays[slotPosition] = fileName;
        } else {
            replays = new Dictionary<int, string>();
            replays[slotPosition] = fileName;
        }
        // The whole dictionary is written again after every save.
        ES2.Save(replays, key);
    }
}
