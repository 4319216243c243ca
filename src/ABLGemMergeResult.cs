using UnityEngine;

/// <summary>
/// What ABLBoard.MergeGems hands back: the new gem and the level the scene scores and unlocks by.
/// </summary>
public class ABLGemMergeResult {
	public ABLGem gem;
	public int level;
}
