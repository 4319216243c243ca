using UnityEngine;

public class ABLAlgorithm{

	// score gain from the merging gems
	// Tetrominae
	// 81 27 9 3 1
	// 3^4 3^3 3^2 3^1 3^0
	//
	// Pentominoe
	// 81 27 9 6 3 2 1
	// pentomino -> 3
	//sample:
	//level 5 = 222 => 81 + 27 + 9 
	//level 4 = 21 	=> 27 + 9 + 9 - 6(3+3)
	//level 3 = 3 		=> 9 + 6 - 4(2+2)
	//level 2 = 1		=> 3 - 2(1+1)
	//total = 222
	//
	public static int ScoreGainFrom(int level, int size)
	{
		// Each gem beyond three costs 3^(level-2). For example, level 3 with size 5 gives 9 -
		// 3*(5-3) = 3. At level 1 the powers cast down to 0.
		int scoreGain = (int)Mathf.Pow (3, level - 1);
		int penalty = size > 3 ? (int)Mathf.Pow (3, level - 2) * (size - 3) : 0;
		
		return scoreGain - penalty;
	}
	
	public static int ApplyCombo(int score, int combo)
	{
		// for now
		return score * combo;
	}
}
