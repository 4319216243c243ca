/*
 * Calls the rule and replay classes directly, with no scene, to check score arithmetic, random
 * seeding and the replay encoding round trip.
 */
using System.Collections.Generic;
using Xunit;

public class RulesTests
{
	[Fact]
	public void ScoreGainIsThreeToTheLevelLessAPenaltyForEachGemPastThree()
	{
		// The asserts fit a gain of 3^(level-1) less 3^(level-2) for each gem past three: (2,3)
		// gives 3; (3,5) gives 9 - 2*3; (5,4) gives 81 - 27.
		Assert.Equal(3, ABLAlgorithm.ScoreGainFrom(2, 3));
		Assert.Equal(9 - 3 * 2, ABLAlgorithm.ScoreGainFrom(3, 5));
		Assert.Equal(81 - 27, ABLAlgorithm.ScoreGainFrom(5, 4));
		// A combo of 3 is expected to turn a gain of 9 into 27.
		Assert.Equal(27, ABLAlgorithm.ApplyCombo(9, 3));
	}

	[Fact]
	public void RandomSeedsItselfWhenNotSeeded()
	{
		Assert.NotEmpty(MyRandom.SeedRandom());
		Assert.InRange(MyRandom.Random(), 0, 1);
	}

	[Fact]
	public void AReplayReadsBackWhatItWrote()
	{
		ABLReplay replay = new ABLReplay();
		replay.seed = "seed";
		replay.score = 1234;
		replay.randomCallCount = 17;
		replay.evolutionLevel = 5;
		int[,] board = new int[10, 6];
		// Cell values run from -1 to 5, so the board mixes empty cells with several levels.
		for (int i = 0; i < 60; i++) board[i / 6, i % 6] = i % 7 - 1;
		replay.boardStates.Add(board);
		replay.selectedGems.Add(new[] { 1, 2 });
		replay.reservedGems.Add(new[] { -1, -1 });
		replay.nextGems.Add(new[] { 0, 3 });
		replay.StartRecordingActions();
		replay.RecordAction(ABLReplay.Action.MoveLeft);
		replay.RecordAction(ABLReplay.Action.Rotate);
		replay.RecordAction(ABLReplay.Action.Drop);
		replay.EndRecordingAction();

		// The second argument is passed as true when decoding the encoded JSON.
		ABLReplay read = new ABLReplay(replay.EncodeToJSON(), true);
		Assert.Equal("seed", read.seed);
		Assert.Equal(1234, read.score);
		Assert.Equal(17, read.randomCallCount);
		Assert.Equal(5, read.evolutionLevel);
		Assert.Equal(board, read.boardStates[0]);
		Assert.Equal(new[] { 1, 2 }, read.selectedGems[0]);
		Assert.Equal(new[] { -1, -1 }, read.reservedGems[0]);
		Assert.Equal(new[] { 0, 3 }, read.nextGems[0]);
		// Actions must come back in the order they were recorded, as the first turn's list.
		Assert.Equal(new List<ABLReplay.Action> { ABLReplay.Action.MoveLeft, ABLReplay.Action.Rotate, ABLReplay.Action.Drop }, read.turnActionsList[0]);
	}
}
