/*
 * Shows one row of the high-score table, with rank, date and score labels filled from an entry;
 * Commit redraws the labels after each change.
 */
using UnityEngine;
using System.Collections;

public class ABLHighScoreEntry : MonoBehaviour {
	public tk2dTextMesh posLabel;
	public tk2dTextMesh dateLabel;
	public tk2dTextMesh scoreLabel;
	
	/// <summary>
	/// A null entry shows dashes. Otherwise entry["score"] must unbox as float. Date and score are
	/// then reset to white, which undoes HighlightEntry on those two labels only.
	/// </summary>
	public void SetEntry(int place, Hashtable entry) {
		posLabel.text = (place) + ".)";
		if (entry == null) {
			dateLabel.text = "-------";
			scoreLabel.text = "-------";
			Commit();
		} else {
			dateLabel.text = entry["date"].ToString();
			float score = (float)entry["score"];
			scoreLabel.text = string.Format("{0:n0}", score);
			Commit();
		}
		
		dateLabel.color = new Color(1f, 1f, 1f, 1f);
		scoreLabel.color = new Color(1f, 1f, 1f, 1f);
		Commit();
	}
	
	public void HighlightEntry() {
		posLabel.color = new Color(0, 1f, 0, 1f);
		dateLabel.color = new Color(0, 1f, 0, 1f);
		scoreLabel.color = new Color(0, 1f, 0, 1f);
		Commit();
	}
	
	public void Commit() {
		posLabel.Commit();
		dateLabel.Commit();
		scoreLabel.Commit();
	}
	 
}
