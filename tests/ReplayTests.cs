/*
 * Checks the replay board, the playback of saved games and the slot purchase. Most tests first
 * record a game with Play.SavedGame in one run, then open the board from the title in a second run
 * over the same data. Prefs adds unlock flags and slot counts to PlayerPrefs between runs.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ReplayTests
{
	/// <summary>
	/// Opens the replay board of normal mode from the title.
	/// </summary>
	const string ToNormalReplays = Play.ToTitle + "tap Btn_Replay\ntap PressNormalModeButton\nwait 1\n";

	/// <summary>
	/// Prepends entries to the JSON object in PlayerPrefs.json: it drops the file's leading brace
	/// and joins the rest with a comma, so {"a":1} with "b":2 becomes {"b":2,"a":1}. If the file is
	/// missing, it writes a new object.
	/// </summary>
	static void Prefs(string data, string entries)
	{
		string file = Path.Combine(data, "PlayerPrefs.json");
		File.WriteAllText(file, "{" + entries + (File.Exists(file) ? "," + File.ReadAllText(file).Substring(1) : "}"));
	}

	[Fact]
	public void BoardListsSavedSlotsFromTheirMetaAndOnlyUnlockedOnes()
	{
		string data = Play.NewData();
		// The score that the saved game submitted is kept so that it can be matched on the board.
		string score = Play.Submitted(Play.Run(data, Play.SavedGame));
		// Three unlocked slots are expected to give three rows: one saved slot and two empty ones.
		Prefs(data, "\"SlotsUnlockedArcade\":3");
		string output = Play.Run(data, ToNormalReplays + "show\ntap ButtonPressed 3\n");
		string show = Play.Shows(output)[0];
		string[] dates = Play.Lines(show, "Date ");
		string[] scores = Play.Lines(show, "Score (");
		Assert.Equal(3, dates.Length);
		// A saved slot shows a date in yyyy/MM/dd form, while the empty ones show dashes.
		Assert.Matches("\"\\d{4}/\\d\\d/\\d\\d\"", dates[0]);
		Assert.Contains("\"" + score + "\"", scores[0]);
		Assert.Contains("\"-------\"", dates[1]);
		Assert.Contains("\"-------\"", dates[2]);
		Assert.Contains("sprite GUI_Controller_Button_Play", show);
		// The empty slots' buttons are pushed back out of reach.
		Assert.Contains("nothing to tap: ButtonPressed 3", output);
	}

	[Fact]
	public void ASavedReplayPlaysTheSameGameToTheRecordedScore()
	{
		string data = Play.NewData();
		// The recording shows the opening board and then plays on with the rest of SavedGame, so
		// its first show holds the gems that the replay must start with.
		string recorded = Play.Run(data, Play.ToGame + "show\n" + Play.SavedGame.Substring(Play.ToGame.Length));
		// Speed 5 and a 60-second wait run the replay to its end before the second show.
		string replay = Play.Run(data, ToNormalReplays + "tap ButtonPressed 2\nwait 0.5\ntap Yes\nwait 1.4\nshow\ntap ReplaySpeed5Pressed\nwait 60\nshow\ntap ShowHighscoreBoard\nwait 1\nshow\n");
		var shows = Play.Shows(replay);
		string[] gems = Play.Lines(Play.Shows(recorded)[0], "Gem ");
		foreach (string gem in gems) Assert.Contains(gem, shows[0]);
		// The game's music takes over from the title's.
		Assert.Contains("  sound main volume 0.5", shows[0]);
		Assert.DoesNotContain("sound title", shows[0]);
		Assert.Contains("text \"" + Play.Submitted(recorded) + "\"", Play.Line(shows[1], "ScoreText"));
		// Playing a replay back must not submit a score.
		Assert.DoesNotContain("Swarm: submit score", replay);
		// The game-over sprite opens the replay board, not the high score board.
		Assert.Contains("sprite GUI_HighScores_Menu_Close", shows[2]);
		Assert.Contains("sprite GUI_Controller_Button_Play", shows[2]);
	}

	[Fact]
	public void SpeedButtonsHighlightThemselvesAndCloseReturnsToTitle()
	{
		string data = Play.NewData();
		Play.Run(data, Play.SavedGame);
		var shows = Play.Shows(Play.Run(data, ToNormalReplays + "tap ButtonPressed 2\nwait 0.5\ntap Yes\nwait 2.5\n" +
			"tap ReplaySpeed3Pressed\nshow\ntap ReplayPausePressed\nshow\nwait 2\nshow\ntap PauseButtonPress\nwait 0.1\nshow\n"));
		// The speed button that was tapped turns red and the others stay black.
		Assert.Contains("rgb 1,0,0", Play.Line(shows[0], "ReplaySpeed3Pressed"));
		Assert.Contains("rgb 0,0,0", Play.Line(shows[0], "ReplaySpeed1Pressed"));
		Assert.Contains("rgb 1,0,0", Play.Line(shows[1], "ReplayPausePressed"));
		Assert.Contains("rgb 0,0,0", Play.Line(shows[1], "ReplaySpeed3Pressed"));
		// Paused, the replay stands still.
		Assert.Equal(Play.Lines(shows[1], "Gem "), Play.Lines(shows[2], "Gem "));
		Assert.Contains("sprite GUI_Controller_Button_Close", Play.Line(shows[1], "PauseButtonPress"));
		Assert.StartsWith("scene Title", shows[3]);
	}

	[Fact]
	public void ArcadeHasOneSlotSequenceNoneAndTheStoreAnswersUnpaid()
	{
		string data = Play.NewData();
		// These two entries mark Sequence mode as unlocked, so its board can be opened.
		Prefs(data, "\"_evrira_allkeys_persistent\":\"SequenceModeUnlock%\",\"_evrira_persistent_SequenceModeUnlock\":\"True\"");
		string output = Play.Run(data, ToNormalReplays + "show\ntap ButtonPressed\nwait 1\ntap PressSequenceModeButton\nwait 1\nshow\ntap Yes\nwait 1\nshow\n");
		var shows = Play.Shows(output);
		// Normal mode starts with a single slot.
		Assert.Single(Play.Lines(shows[0], "Date "));
		// Sequence mode has no slots and offers to buy more.
		Assert.Contains("text \"Get More Slots\"", shows[1]);
		Assert.Empty(Play.Lines(shows[1], "Date "));
		Assert.Contains("Swarm: purchase item listing 585, answer 0", output);
		Assert.Empty(Play.Lines(shows[2], "Date "));
		// With an unpaid answer, no slot count is written at all.
		Assert.DoesNotContain("SlotsUnlocked", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
	}
}
