/*
 * Checks the unlocking of Sequence mode and its games. Some tests start from a session kept by
 * Play.KeepSession, and others from PlayerPrefs that mark the mode as unlocked. Sequence games are
 * expected to keep their own leaderboard and their own score and replay files.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SequenceTests
{
	/// <summary>
	/// These two PlayerPrefs entries mark Sequence mode as unlocked.
	/// </summary>
	const string Unlocked = "\"_evrira_allkeys_persistent\":\"SequenceModeUnlock%\",\"_evrira_persistent_SequenceModeUnlock\":\"True\"";
	/// <summary>
	/// The same path as Play.ToGame, but through the Sequence mode button.
	/// </summary>
	const string ToSequence = Play.ToTitle + "tap PressStartButton\ntap PressSequenceModeButton\nwait 1.2\ntap Hide\nwait 3\n";

	static string NewUnlockedData(string more = "")
	{
		string data = Play.NewData();
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{" + Unlocked + more + "}");
		return data;
	}

	[Fact]
	public void ALevelElevenGemUnlocksSequenceModeOnceAndForGood()
	{
		// Two level-10 gems drop onto a third: one merge short of level 11.
		string[] board = { "......", "..aa..", "......", "......", "......", "......", "......", "......", "......", "...a.." };
		string data = Play.NewData();
		// Evolution level 11 is passed with the kept board.
		Play.KeepSession(data, board, new[] { 0, 0 }, 0, 11);
		string first = Play.Run(data, "wait 2\naxis Vertical -1\nwait 3\nshow\n");
		Assert.Contains("Unlock SequenceMode", first);
		Assert.Contains("Swarm: unlock achievement 7081", first);
		Assert.Contains("SequenceModeUnlock\":\"True\"", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));

		Play.KeepSession(data, board, new[] { 0, 0 }, 0, 11);
		// The second run keeps the unlock from the first, so the merge must not log the
		// achievement again, and the mode button must be at full alpha.
		string again = Play.Run(data, "wait 2\naxis Vertical -1\nwait 3\ntap PauseButtonPress\ntap ReturnToTitleButtonPress\nwait 3\ntap PressStartButton\ntap PressSequenceModeButton\nwait 1.2\nshow\n");
		Assert.Contains("SequenceMode Already Unlocked", again);
		Assert.DoesNotContain("Swarm: unlock achievement 7081", again);
		var show = Play.Shows(again).Last();
		Assert.Contains("a=1", Play.Line(show, "PressSequenceModeButton"));
		Assert.NotNull(Play.Line(show, "InstructionPanel"));
	}

	[Fact]
	public void SequenceGamesDealTheSameGemsShowAllCreaturesAndKeepTheirOwnScores()
	{
		string drops = string.Concat(Enumerable.Repeat("axis Vertical -1\nwait 3\n", 30));
		string commands = ToSequence + "show\naxis Vertical -1\nwait 3\nshow\n" + drops + "tap ShowHighscoreBoard\nwait 1\ntap ButtonPressed\nwait 1\ntap Yes\nwait 1\ntap ButtonPressed 2\nwait 0.5\ntap Yes\nwait 1\n";
		// One sequence slot lets the finished game be saved to the replay list.
		string data = NewUnlockedData(",\"SlotsUnlockedSequence\":1");
		string first = Play.Run(data, commands);
		// A second game on fresh data must deal the same opening gems, so the sequence does not
		// depend on saved state.
		string second = Play.Run(NewUnlockedData(), ToSequence + "show\n");
		string[] gems = Play.Lines(Play.Shows(first)[0], "Gem ");
		Assert.Equal(gems, Play.Lines(Play.Shows(second)[0], "Gem "));
		// The first show is expected to list twelve Creature lines.
		Assert.Equal(12, Play.Lines(Play.Shows(first)[0], "Creature").Length);
		// Past the first pair, gems of any level below 12 are dealt.
		Assert.Contains(Play.Lines(Play.Shows(first)[1], "Gem (132"), l => !l.Contains("frame 0") && !l.Contains("frame 1"));
		Assert.Contains("to leaderboard 4599", first);
		// Both the high score and the replay list go to sequence files, and the normal files are
		// never created.
		Assert.True(File.Exists(Path.Combine(data, "sequence_highscore.dat")));
		Assert.False(File.Exists(Path.Combine(data, "normal_highscore.dat")));
		Assert.True(File.Exists(Path.Combine(data, "sequence_replayList.dat")));
		Assert.False(File.Exists(Path.Combine(data, "normal_replayList.dat")));
	}

	[Fact]
	public void SequenceScoresLogNoScoreAchievements()
	{
		string[] chain = { "......", "..11..", "......", "......", "......", "......", "......", "4.....", "4.....", "33212." };
		string data = Play.NewData();
		// Mode 1 keeps this as a Sequence game, and the score starts at 9000.
		Play.KeepSession(data, chain, new[] { 0, 0 }, 9000, 2, 1);
		string output = Play.Run(data, "wait 2\naxis Vertical -1\nwait 8\nshow\n");
		// The drop sets off a chain that lifts the score from 9000 to 10,278.
		Assert.Contains("text \"10,278\"", Play.Line(Play.Shows(output)[0], "ScoreText"));
		// Crossing that score in Sequence mode is expected to unlock achievement 7097 and not log
		// 7083.
		Assert.DoesNotContain("Swarm: unlock achievement 7083", output);
		Assert.Contains("Swarm: unlock achievement 7097", output);
	}
}
