/*
 * Plays through the title screen's menus, credits, sound toggles, alert box and mode buttons,
 * checking which objects each show lists. A missing line from Play.Line means that the object is
 * hidden. The sound test keeps its data directory across runs to check that the toggles persist.
 */
using System.IO;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// A whole PlayerPrefs object whose entries mark Sequence mode as unlocked.
	/// </summary>
	const string Unlocked = "{\"_evrira_allkeys_persistent\":\"SequenceModeUnlock%\",\"_evrira_persistent_SequenceModeUnlock\":\"True\"}";

	[Fact]
	public void MenusLeadToTheModeGroupWithTheirOwnHelpAndBackReturns()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToTitle +
			"tap PressStartButton\nwait 0.2\nshow\nwait 1\nshow\ntap PressBackButton\nwait 1\nshow\n" +
			"tap PressHighScoreButton\nwait 1\nshow\ntap PressBackButton\ntap Btn_Replay\nwait 1\nshow\n"));
		// After 0.2 s the START help text has begun but has not yet reached "Select a game mode".
		Assert.Matches("text \">START[^\"]*\"", Play.Line(shows[0], "HelpText"));
		Assert.DoesNotContain("game mode", Play.Line(shows[0], "HelpText"));
		Assert.Contains("text \">START\\n>Select a game mode\"", Play.Line(shows[1], "HelpText"));
		Assert.NotNull(Play.Line(shows[1], "PressNormalModeButton"));
		// The start group and the mode group are never shown together: each tap swaps one for the
		// other.
		Assert.Null(Play.Line(shows[1], "PressStartButton"));
		Assert.Contains("text \">Tap a button to select\"", Play.Line(shows[2], "HelpText"));
		Assert.NotNull(Play.Line(shows[2], "PressStartButton"));
		Assert.Null(Play.Line(shows[2], "PressNormalModeButton"));
		// Each menu opens the same mode group with its own first help line.
		Assert.Contains(">HIGHSCORES\\n>Select a game mode", Play.Line(shows[3], "HelpText"));
		Assert.Contains(">REPLAY\\n>Select a game mode", Play.Line(shows[4], "HelpText"));
	}

	[Fact]
	public void CreditsHideTheMenuAndRestoreTheGroupShownBefore()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToTitle +
			"tap ButtonCredits\nwait 1\nshow\ntap HideCredits\nwait 1\nshow\n" +
			"tap PressHighScoreButton\ntap ButtonCredits\ntap HideCredits\nwait 1\nshow\n"));
		Assert.NotNull(Play.Line(shows[0], "CreditsText"));
		Assert.Null(Play.Line(shows[0], "GameLogo"));
		Assert.Null(Play.Line(shows[0], "PressStartButton"));
		Assert.Contains(">CREDITS\\n>Tap to return", Play.Line(shows[0], "HelpText"));
		Assert.Null(Play.Line(shows[1], "CreditsText"));
		Assert.NotNull(Play.Line(shows[1], "PressStartButton"));
		Assert.Contains("\">Tap a button to select\"", Play.Line(shows[1], "HelpText"));
		Assert.NotNull(Play.Line(shows[2], "PressNormalModeButton"));
		Assert.NotNull(Play.Line(shows[2], "GameLogo"));
		Assert.Contains(">HIGHSCORES\\n>Select a game mode", Play.Line(shows[2], "HelpText"));
	}

	[Fact]
	public void SequenceButtonIsDimmedAndOnlyCancelsWhileLocked()
	{
		string steps = Play.ToTitle + "tap PressStartButton\ntap PressSequenceModeButton\nshow\nwait 1.2\nshow\n";
		var locked = Play.Shows(Play.Run(Play.NewData(), steps));
		// While locked, the Sequence button is drawn at half alpha, plays the cancel sound and
		// opens no instruction panel.
		Assert.Contains("a=0.5", Play.Line(locked[0], "PressSequenceModeButton"));
		Assert.Contains("  sound cancel", locked[0]);
		Assert.Null(Play.Line(locked[1], "InstructionPanel"));

		string data = Play.NewData();
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), Unlocked);
		var unlocked = Play.Shows(Play.Run(data, steps));
		Assert.Contains("a=1", Play.Line(unlocked[0], "PressSequenceModeButton"));
		Assert.Contains("  sound click", unlocked[0]);
		Assert.NotNull(Play.Line(unlocked[1], "InstructionPanel"));
	}

	[Fact]
	public void SoundTogglesFlipTheirFramesMuteAndPersist()
	{
		string data = Play.NewData();
		var shows = Play.Shows(Play.Run(data, Play.ToTitle +
			"tap ToggleBGM\nwait 0.1\nshow\ntap ToggleBGM\nwait 0.1\nshow\ntap ToggleBGM\ntap ToggleSE\nwait 0.5\nshow\n"));
		// Frame 0 is the muted look and frame 1 the audible one.
		Assert.Contains("frame 0", Play.Line(shows[0], "ToggleBGM"));
		Assert.DoesNotContain("sound title", shows[0]);
		Assert.Contains("frame 1", Play.Line(shows[1], "ToggleBGM"));
		Assert.Contains("  sound title volume 1", shows[1]);
		Assert.Contains("frame 0", Play.Line(shows[2], "ToggleSE"));
		Assert.DoesNotContain("  sound", shows[2]);

		var again = Play.Shows(Play.Run(data, Play.ToTitle + "tap PressStartButton\nshow\n"));
		// A new process over the same data starts muted, so both flags were saved.
		Assert.Contains("frame 0", Play.Line(again[0], "ToggleBGM"));
		Assert.Contains("frame 0", Play.Line(again[0], "ToggleSE"));
		Assert.DoesNotContain("  sound", again[0]);

		// The audio example reads the same flags before it plays anything.
		var example = Play.Shows(Play.Run(data, "click Play single\nclick Play Music\nshow\n", "--scene fgAudioExample"));
		Assert.DoesNotContain("  sound", example[0]);
		// With sound muted, the music button stays on Play Music.
		Assert.Contains("gui button \"Play Music\"", example[0]);
	}

	[Fact]
	public void LeaderboardButtonShowsTheNormalLeaderboard()
	{
		// The title's leaderboard button opens the same leaderboard that normal games submit to.
		Assert.Contains("Swarm: show leaderboard 4597", Play.Run(Play.NewData(), Play.ToTitle + "tap ButtonGameCenter\n"));
	}

	[Fact]
	public void AlertOpensAndCancelOpensItAgainWhileYesDismissesIt()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToTitle +
			"tap CreateAlertBox\nwait 1\nshow\ntap Cancel\nwait 1\nshow\ntap Yes\nwait 1\nshow\n"));
		Assert.Contains("text \"Confirm\"", Play.Line(shows[0], "AlertTitle"));
		Assert.Contains("1 Replay Slot for $0.99?", Play.Line(shows[0], "AlertMessage"));
		Assert.Contains("label \"Yes\"", shows[0]);
		Assert.Contains("label \"Cancel\"", shows[0]);
		// Splitting on label and a quote counts the labels: two means that Cancel put the alert
		// back up with both of its buttons.
		Assert.Equal(2, shows[1].Split("label \"").Length - 1);
		Assert.Null(Play.Line(shows[2], "AlertTitle"));
	}

	[Fact]
	public void NormalModeShowsTheInstructionWhoseTapLoadsTheGame()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToTitle +
			"tap PressStartButton\ntap PressNormalModeButton\nwait 1.2\nshow\ntap Hide\nwait 0.25\nshow\nwait 1\nshow\n"));
		// Normal mode first shows the instruction panel; its tap starts fading out the title
		// music, and the Game scene loads a second later.
		Assert.Contains("InstructionPanel (0, 0, 0)", shows[0]);
		Assert.Contains("  sound title volume 0.", shows[1]);
		Assert.DoesNotContain("InstructionPanel (0, 0, 0)", shows[1]);
		Assert.StartsWith("scene Game", shows[2]);
	}
}
