/*
 * Reads the small '.meta' JSON file saved beside a replay and keeps its version, short date and
 * score, along with the base file name so the full replay can be loaded later.
 */
using UnityEngine;
using System.Collections;

public class ABLReplayMetadata {
    public int score;
    public string shortDate;
    public string version;
    public string fileName;

    public ABLReplayMetadata(string fileName) {
        this.fileName = fileName;
        var jsonString = ES2.Load<string>(fileName + ".meta");
        var decoded = MiniJSON.JsonDecode(jsonString) as Hashtable;
        version = decoded["version"] as string;
        shortDate = decoded["shortDate"] as string;
        score = (int)(float)decoded["score"];
    }
}
