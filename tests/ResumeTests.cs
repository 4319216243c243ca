/*
 * Checks that an unfinished game, kept when the player pauses or quits, comes back on the next
 * start and is cleared by every way of leaving it. Kept looks for the mode key that marks a kept
 * session. Board sorts the gem and score lines so that only their content is compared.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ResumeTests
{
	static string Board(string show)
	{
		// Sorting makes the comparison independent of the order in which objects are printed.
		return string.Join("\n", Play.Lines(show, "Gem ").Concat(Play.Lines(show, "ScoreText ")).OrderBy(l => l));
	}

	static bool Kept(string data)
	{
		return File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")).Contains("tempSessionMode");
	}

	[Theory]
	[InlineData("pause")]
	[InlineData("quit")]
	public void AnUnfinishedGameContinuesWithTheSameBoardAndTheSameGemsToCome(string leave)
	{
		string data = Play.NewData();
		// Long waits let every fall and chain settle before the next turn.
		string turns = "axis Vertical -1\nwait 8\nbutton swap\nwait 1\naxis Horizontal 1\naxis Vertical -1\nwait 8\naxis Vertical -1\nwait 8\n";
		// With pause, kill is true: the first run plays one more turn after pausing and is then
		// stopped, so it never quits on its own. With quit, the run ends at the quit.
		string first = Play.Run(data, Play.ToGame + turns + "show\n" + leave + "\naxis Vertical -1\nwait 8\nshow\n", "", leave == "pause");
		if (leave == "quit") {
			// The first run ended at its quit; what it would have dealt next is not known to it.
			Assert.True(Kept(data));
		}
		// The second run starts from Init with no menu taps, so reaching the Game scene proves
		// that the kept session was resumed.
		string second = Play.Run(data, "wait 3\nshow\naxis Vertical -1\nwait 8\nshow\n");
		var before = Play.Shows(first);
		var after = Play.Shows(second);
		Assert.StartsWith("scene Game", after[0]);
		Assert.Equal(Board(before[0]), Board(after[0]));
		Assert.Contains("(-134, 212, 0)", after[0]);
		if (leave == "pause") {
			// Only the paused run played a turn past its save, and that turn must match the
			// resumed one, which shows that the same gems were dealt.
			Assert.Equal(Board(before[1]), Board(after[1]));
		}
	}

	[Fact]
	public void ReturningToTitleRestartingOrFinishingClearsTheKeptGame()
	{
		// Gems fill the middle columns up to the row under the pair in play, so one drop ends the
		// game.
		string[] nearEnd = { "......", "..22..", "......", "..01..", "..10..", "..01..", "..10..", "..01..", "..10..", "..01.." };
		string data = Play.NewData();
		Play.KeepSession(data, nearEnd, new[] { 0, 1 }, 50, 3);
		Play.Run(data, "wait 2\ntap PauseButtonPress\ntap ReturnToTitleButtonPress\nwait 1\n");
		Assert.False(Kept(data));

		Play.KeepSession(data, nearEnd, new[] { 0, 1 }, 50, 3);
		// Restarting keeps the game running instead of ending the input, so the run is stopped
		// with kill.
		Play.Run(data, "wait 2\ntap PauseButtonPress\ntap RestartButtonPress\n", "", true);
		Assert.False(Kept(data));

		Play.KeepSession(data, nearEnd, new[] { 0, 1 }, 50, 3);
		string finished = Play.Run(data, "wait 2\naxis Vertical -1\nwait 4\n");
		// Finishing submits the kept score of 50.
		Assert.Contains("Swarm: submit score 50 to leaderboard 4597", finished);
		Assert.False(Kept(data));
		// With nothing kept, the next start goes to the intro and not to the game.
		Assert.StartsWith("scene SpecialIntro", Play.Shows(Play.Run(data, "wait 3\nshow\n"))[0]);
	}
}
