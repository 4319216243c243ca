/*
 * Keeps a top-ten score list as JSON for each game mode. SubmitScore loads the stored list through
 * GetHighScore, adds the new entry, sorts it from highest score down with EntryCompare, trims it
 * and saves it back. Web player builds keep the JSON in fgStorage and other platforms keep it in
 * an ES2 file. GetFileName builds the key from the mode in both cases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ABLLocalHighScore {
  	public static readonly string HIGHSCORE_FILE_NAME = "highscore.dat";
	public static readonly string NORMAL_MODE_PREFIX = "normal_";
	public static readonly string SEQUENCE_MODE_PREFIX = "sequence_";
	
	/// <summary>
	/// Only the last entry is dropped after sorting, so the list stays at ten if the stored list
	/// had no more than ten. The result is the zero-based rank of the new entry, found by reference
	/// equality, or -1 if the new entry was the one trimmed.
	/// </summary>
	public static int SubmitScore(int score, ABLSceneGame.GameMode gameMode)
	{
		string date = DateTime.Now.ToString("yyyy/MM/dd");
		Hashtable entry = new Hashtable();
		entry["score"] = score;
		entry["date"] = date;
		
		ArrayList allEntries = GetHighScore(gameMode);
		allEntries.Add(entry);
		
		allEntries.Sort(new EntryCompare());
		if (allEntries.Count > 10) {
			allEntries.RemoveAt(allEntries.Count - 1);
		}
		
		int index = -1;
		for (int i = 0; i < 10; i++)
		{
			if (entry == (Hashtable)allEntries[i]) {
				index = i;
				break;
			}
		}
		
		string json = MiniJSON.JsonEncode(allEntries);
		if (Application.platform == RuntimePlatform.OSXWebPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer) {
			fgStorage.persistent.Set(GetFileName(gameMode), json, true);
		} else {
			ES2.Save(json, GetFileName(gameMode));
			Debug.Log(json);
		}
		
		return index;
	}
	
	/// <summary>
	/// A missing or empty stored string, or JSON that does not decode to an array, gives an empty
	/// list and never null.
	/// </summary>
	public static ArrayList GetHighScore(ABLSceneGame.GameMode gameMode)
	{		
		ArrayList allEntries = null;
		string key = GetFileName(gameMode);
		if (Application.platform == RuntimePlatform.OSXWebPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer) {
			string jsonString = fgStorage.persistent.GetString(GetFileName(gameMode));
			if (jsonString.Length > 0) {
				allEntries = MiniJSON.JsonDecode(jsonString) as ArrayList;
			}
			Debug.Log(jsonString);
			Debug.Log(allEntries);
		} else if (ES2.Exists(key)) {
			string saveString = ES2.Load<string>(key);
			allEntries = MiniJSON.JsonDecode(saveString) as ArrayList;
		}
		
		if (allEntries == null) {
			allEntries = new ArrayList();
		}
		
		return allEntries;
	}
	
	/// <summary>
	/// Arcade gives "normal_highscore.dat" and Sequence gives "sequence_highscore.dat"; any other
	/// mode gets the bare file name.
	/// </summary>
	public static string GetFileName(ABLSceneGame.GameMode gameMode)
	{
		string filePrefix = string.Empty;
		switch (gameMode)
		{
		case ABLSceneGame.GameMode.Arcade:
			filePrefix = NORMAL_MODE_PREFIX;
			break;
		case ABLSceneGame.GameMode.Sequence:
			filePrefix = SEQUENCE_MODE_PREFIX;
			break;
		default:
			break;
		}
		
		return filePrefix + HIGHSCORE_FILE_NAME;
	}
}

internal class EntryCompare : IComparer
{
	/// <summary>
	/// scoreY is compared to scoreX, the reverse of the usual order, so higher scores sort first.
	/// </summary>
	public int Compare(System.Object x, System.Object y)
	{
		Hashtable tableX = (Hashtable)x;
		Hashtable tableY = (Hashtable)y;
		
		int scoreX = CastToInt(tableX["score"]);
		int scoreY = CastToInt(tableY["score"]);
		return scoreY.CompareTo(scoreX);
	}
	
	/// <summary>
	/// Accepts a score boxed either as float (Single) or as int. Floats are truncated toward zero,
	/// so 12.9 compares as 12.
	/// </summary>
	public int CastToInt(System.Object integer)
	{
		if (integer.GetType() == typeof(Single)) {
			return (int)(float)integer;
		}
		
		return (int)integer;
	}
}
