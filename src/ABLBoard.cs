/*************************************************
 * The Gem board
 * 
 *  8 -> -40         +22         +42
 *  7 -> -80  (-160)    (-160/2)   0
 *  6 -> -120
 *  5 -> -160     (0) + 22 = -22   
 *  4 -> -200
 *  3 -> -240
 *  2 -> -280
 *  
 *  a = 38 (38.8))
 *  row = i
 *  -160 = -a(row) - 22
 *  234 = -38 * row - 22   ### Best
 *  250 = -38 * row - 38
 *  
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The grid is indexed [row, column]. Row 0 is drawn highest and gems fall toward rowMaximum - 1. A
/// gem's row/column fields must match the cell that holds it; SetGemAt keeps them in step.
/// </summary>
public class ABLBoard : MonoBehaviour {
	private ABLGem[,] board;
	
	public int rowMaximum = 10; // this is 10 -> 6
	public int columnMaximum = 6;
	
	void Awake () {
		
		board = new ABLGem[rowMaximum, columnMaximum];
		
		for (int i = 0; i < rowMaximum; i++)
		{
			for (int k = 0; k < columnMaximum; k++)
			{
				board[i, k] = null;
			}
		}
	}
	
	/// <summary>
	/// boardState must be at least rowMaximum x columnMaximum. Values of -1 or below leave the cell
	/// untouched; existing gems are not cleared.
	/// </summary>
	public void LoadBoardState(int[,] boardState)
	{
		for (int i = 0; i < rowMaximum; i++)
		{
			for (int k = 0; k <  columnMaximum; k++)
			{
				int value = boardState[i, k];
				if (value > -1)
				{
					ABLGem gem = CreateGem(value);
					SetGemAt(gem, i, k);
					gem.transform.localPosition = GetGemPositionAt(i, k);
				}
			}
		}
	}
	
	// Create gem and add it to this Board
	public ABLGem CreateGem(int evolutionLevel) {
		IPoolService pool = ObjectPoolManager.Pool;
		// Pooled gems come back with stale state, so every field the board relies on is reset
		// here.
		ABLGem gem = pool.GetObjectForType("Gem",true).GetComponent<ABLGem>();
		gem.transform.parent = transform;
		gem.EvolutionLevel = evolutionLevel;
		gem.row = -1;
		gem.column = -1;
		// Black is the resting tint that FadeFromWhite returns to.
		gem.sprite.color = new Color(0f, 0f,0f,1f);
		return gem;
	}
	
	public List<ABLGem> GetSelectedGems() {
		List<ABLGem> selectedGems = new List<ABLGem>();
		
		// Only rows 0 and 1 are scanned, left to right.
		for (int i = 0; i < 2 && selectedGems.Count < 2; i++)
		{
			for (int k = 0; k < columnMaximum; k++)
			{
				ABLGem gem = GetGemAt(i, k);
				if (gem != null) {
					selectedGems.Add(gem);
				}
				if (selectedGems.Count >= 2) {
					break;
				}
			}
		}
		return selectedGems;
	}
	
	public ABLGem GetGemAt(int row, int column)
	{
		// Out-of-range reads return null, so probes past an edge read as empty cells.
		if (row >= 0 && row < rowMaximum && column >= 0 && column < columnMaximum)
			return board[row,column];
		return null;
	}
	
	public void SetGemAt(ABLGem gem, int row, int column) {
		// Out-of-range writes only log; the gem's row/column are left as they were.
		if (row >= 0 && row < rowMaximum && column >= 0 && column < columnMaximum)
		{
			board[row, column] = gem;
			gem.row = row;
			gem.column = column;
			
		} else {
			Debug.LogError("Row or Column out of range");
		}
	}
	
	// Remove the gem at row, column in board
	public void RemoveGemAt(int row, int column)
	{
		// No bounds check here. Only the cell is cleared; the gem keeps its row/column.
		board[row,column] = null;
	}
	
	// Remove the gem from board, only if it is at the right position
	public void RemoveGem(ABLGem gem)
	{
		ABLGem rightGemInBoard = GetGemAt(gem.row, gem.column);
		// Clears the cell only if it still holds this gem, so stale coordinates can't erase
		// another gem.
		if (rightGemInBoard == gem) {
			RemoveGemAt(gem.row, gem.column);
		}
	}
		
	/// <summary>
	/// Row 2 is drawn at slot 1.2 and rows above 2 move up one slot, so rows 0-1 sit above the
	/// grid. For example, row 3, column 0 gives (-96, 136); row 2 gives y 166.4.
	/// </summary>
	public Vector2 GetGemPositionAt(int row, int column) {
		
		float rowF = row;
		
		if (rowF > 1)
		{
			if (rowF == 2) {
				rowF = 1.2f;
			} else {
				rowF -= 1;
			}
			
		} else if (rowF == 1) {
			// kich ban dac biet khi ben duoi o hang 2 co gem, thi gem o hang 1 se falldown truc tiep tu vi tri 0.2f
			if (GetGemAt(2, column) != null) {
				// The result depends on the board contents, not only on the indices.
				rowF = 0.2f;
			}
		}
	    return new Vector2(column * 38 + 42 - 160 + 22, 234f - 38f * rowF - 22f);
	}
	
	public bool CheckGemsMatch(ABLGem gem1, ABLGem gem2)
	{
		if (gem1 != null && gem2 != null)
		{	
			// for now just compare evolutionLevel
			return (gem1.EvolutionLevel == gem2.EvolutionLevel);
		}
		return false;
	}
	
	// Random value for the first row ONLY when the game start
	public void RandomFill()
	{
		// Only row 0 is filled, with level 0; MakeGemsFall then drops it to the bottom.
		for (int i = 0; i < 1; i++)
		{
			for (int k = 0; k < columnMaximum; k++)
			{
				ABLGem gem = CreateGem(0); // Only value 0 first time
				
				SetGemAt(gem, i, k);
				gem.transform.localPosition = GetGemPositionAt(i, k);
			}
		}
		
		MakeGemsFall();
	}

	// Should the gems in the board fall?
	public bool ShouldGemsFall {
		get {
			bool should = false;
			// Same scan as MakeGemsFall but read-only. It is true if any gem sits above an empty
			// cell in its column.
			for (int row = rowMaximum - 1; row > 0; row--)
			{
				for (int column = 0; column < columnMaximum; column ++)
				{
					if (GetGemAt(row, column) == null)
					{
						int nullCount = 0;
						ABLGem remainingGem = null;
				
						for (int i = row; i >= 0; i--) {
							remainingGem = GetGemAt (i, column);
							if (remainingGem == null) {
								// Gem is removed
								nullCount ++;
							} else {		
								if (nullCount > 0) {
									should = true;
									break;
								}				
							}
						}
					}	
				}
			}
			return should;
		}
	}
	// Return true if gems should fall
	public bool MakeGemsFall()	{
		
		bool should = false;
		// Scans bottom-up. At the lowest empty cell, every gem above it moves down by the empties
		// below it, which compacts the column in one pass. Later rows then find nothing left to
		// move.
		for (int row = rowMaximum - 1; row > 0; row--)
		{
			for (int column = 0; column < columnMaximum; column ++)
			{
				if (GetGemAt(row, column) == null)
				{
					// Mean this spot is NULL -> Look Up for another gem
					// If falling count > 0 the the following gems will fall with the amount
					// Else no fall, break immediately
					int nullCount = 0;
					ABLGem remainingGem = null;
					
					for (int i = row; i >= 0; i--) {
						remainingGem = GetGemAt (i, column);
						if (remainingGem == null) {
							// Gem is removed
							nullCount ++;
						} else {							
							// The old cell is cleared before SetGemAt, so the gem never occupies
							// two cells.
							RemoveGem(remainingGem);
							SetGemAt(remainingGem, i + nullCount, column);
							Vector2 pos = GetGemPositionAt(i + nullCount, column);
							// The board state updates at once; only the sprite lags for 0.3 s.
							HOTween.To(remainingGem.transform, 0.3f, new TweenParms()
								.NewProp("localPosition", new Vector3(pos.x, pos.y, 0))
								.Ease(EaseType.EaseInQuad)
								.OnComplete(OnFallComplete, remainingGem));
							should = true;
						}
					}
				}
			}
		}
		return should;
	}
	
	public void OnFallComplete(TweenEvent e) {
		// OnComplete parameters arrive as object[], and index 0 is the gem.
		ABLGem gem = (e.parms as object[])[0] as ABLGem;
		gem.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
		HOTween.To(gem.transform, 0.5f, new TweenParms()
			.Prop("localScale", new Vector3(1f, 1f, 1f))
			.Ease(EaseType.EaseOutElastic)
			);
	}
	
	/// <summary>
	/// Returns groups of three or more orthogonally connected gems of equal EvolutionLevel, across
	/// all rows including 0-1. No gem is in two groups.
	/// </summary>
	public List<List<ABLGem>> PartitionGemsIntoGroup()
	{
		// Groups
		List<List<ABLGem>> groups = new List<List<ABLGem>>();
		
		// Lookup all gems in Board
		for (int i = 0; i < rowMaximum; i++)
		{
			for (int k = 0; k < columnMaximum; k ++)
			{
				// CURRENT INDIVIDUAL GEM
				ABLGem gem = GetGemAt(i, k);
				
				if (gem != null)
				{
					// Check if this gem is included in any group
					bool isIncludedInGroup = false;
					for (int m = 0; m < groups.Count; m++)
					{
						List<ABLGem> temp = groups[m];
						if (temp.Contains(gem))
						{
							isIncludedInGroup = true;
							break;
						} 
					}	
					if (!isIncludedInGroup)	{
						// Find all gem near this gem and add to subGroup
						List<ABLGem> subGroup = new List<ABLGem>();
						// Depth-first flood fill. The Contains checks stop revisits, and recursion
						// depth is bounded by the cell count.
						FindSameColor(subGroup, gem);
						
						// A marching bloc is a group of 3 + gem at least
						if (subGroup.Count > 2)
						{
							groups.Add(subGroup);
						}
					}
					
				}
			}
		}
		
		// Return the result
		return groups;
	}
	
	// Algo to find Gem in Empty -> Mean that this gem is not include in any other group
	public void FindSameColor(List<ABLGem> list, ABLGem firstGem) {
		if (firstGem != null) {
			// Add
			list.Add(firstGem);
			int start_row = firstGem.row; // need to find gem adjacent with this gem
			int start_column = firstGem.column;		
			
			// NEXT
			// ----- Check Left gem
			if (start_row > 0) {
				// row - 1 is the cell above; the next probe, row + 1, is the cell below.
				ABLGem adjacentGem = GetGemAt(start_row - 1, start_column);
				if (CheckGemsMatch(firstGem, adjacentGem)) {
					if(!list.Contains(adjacentGem))
						FindSameColor(list, adjacentGem);
				}
			}
			// ----- Check Right gem
			if (start_row < rowMaximum - 1) {
				ABLGem adjacentGem = GetGemAt(start_row + 1, start_column);
				if (CheckGemsMatch(firstGem, adjacentGem)) {
					if(!list.Contains(adjacentGem))
						FindSameColor(list, adjacentGem);
				}
			}
			// ----- Check Another Left Gem
			if (start_column > 0) {
				ABLGem adjacentGem = GetGemAt(start_row, start_column - 1);
				if (CheckGemsMatch(firstGem, adjacentGem)) {
					if(!list.Contains(adjacentGem))
						FindSameColor(list, adjacentGem);
				}
			}
			// ----- Check Another Right Gem
			if (start_column < columnMaximum - 1) {
				ABLGem adjacentGem = GetGemAt(start_row, start_column + 1);
				if (CheckGemsMatch(firstGem, adjacentGem)) {
					if(!list.Contains(adjacentGem))
						FindSameColor(list, adjacentGem);
				}
			}
		}
	}
	
	// Combine gems, remove some gems and evolute the last gem
	public ABLGemMergeResult MergeGems(List<ABLGem> gemGroup)
	{
		// Find the corner-most gem
		int row = 0;
		// The target is the lowest row (largest index), leftmost within it. An empty group would
		// leave column at columnMaximum, which SetGemAt rejects.
		int column = columnMaximum;
		int evolutionLevel = 0;
		
		// Sorry: just freakin mess: could be done better
		for (int i = 0; i < gemGroup.Count; i++)
		{
			ABLGem gem = gemGroup[i];
			if (gem.row > row)
			{
				row = gem.row;
				column = gem.column;
				
			} else if (gem.row == row && gem.column < column) {
				
				column = gem.column;
			}
		}
		
		// This is computed while the group is still on the board; for row 1 the position depends
		// on row 2's contents.
		Vector2 pos = GetGemPositionAt(row, column);
		// Assert: We find the spot of the corner-most gem to move all gems there
		for (int i = 0; i < gemGroup.Count; i++)
		{
			ABLGem gem = gemGroup[i];
			
			// Release from board
			RemoveGem(gem);
			// CheckGemsMatch only groups equal levels, so any member gives the level.
			evolutionLevel = gem.EvolutionLevel; // all gem should hold the same value. So it doesn't matter the last one or first one
			
			gem.FlashToWhite();
			
			// Animate it
			HOTween.To(gem.transform, 0.75f, new TweenParms()
				.NewProp("localPosition", new Vector3(pos.x, pos.y, 0))
				.Ease(EaseType.EaseInBack)
				.OnComplete(OnMergeGemsComplete, gem));
		}
		
		// Create new gem and add to board at spot
		ABLGem newGem = CreateGem(evolutionLevel + 1);
		// The new gem takes the cell at once, while the old gems are still flying in.
		SetGemAt(newGem, row, column);
		newGem.transform.localPosition = pos;
		newGem.transform.localScale = new Vector3(0f, 0f, 1f);
		newGem.FadeFromWhite();
		
		// Animate new Gem
		HOTween.To(newGem.transform, 0.5f, new TweenParms()
			.NewProp("localScale", new Vector3(1f, 1f, 1f))
			.Ease(EaseType.EaseOutElastic)
			.Delay(0.75f)
			);
		
		ABLGemMergeResult gemMergeResult = new ABLGemMergeResult();
		gemMergeResult.gem = newGem;
		// This is one above the new gem's EvolutionLevel. For example, merging level 2 gives gem 3
		// and result 4. It is not clamped, unlike the EvolutionLevel setter.
		gemMergeResult.level = evolutionLevel + 2;
		return gemMergeResult;
	}
	
	public void OnMergeGemsComplete(TweenEvent e) {
		ABLGem gem = (e.parms as object[])[0] as ABLGem;
		
		// Gems return to the pool only after their flight ends.
		ObjectPoolManager.Pool.PoolObject(gem.gameObject);
	}
}
