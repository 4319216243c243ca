using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
	// A pair of level-1 gems over a board that chains four merges: 1s, then 2s, 3s and 4s.
	static readonly string[] Chain = {
		"......", "..11..", "......", "......", "......", "......", "......", "4.....", "4.....", "33212." };

	// The positions of the gems a show lists, sorted.
	static string[] Gems(string show)
	{
		return Play.Lines(show, "Gem ").Select(l => l.Substring(6, l.IndexOf(')') - 5)).OrderBy(p => p).ToArray();
	}

	static string Frame(string show, string position)
	{
		string line = Play.Lines(show, "Gem " + position).First();
		return line.Substring(line.IndexOf(" frame "));
	}

	[Fact]
	public void FirstPairDropsInAtRowOneAndTheNextPairWaitsBeside()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToGame + "show\n"));
		Assert.StartsWith("scene Game", shows[0]);
		Assert.Equal(new[] { "(-20, 174, 0)", "(132, 174, 0)", "(132, 212, 0)", "(18, 174, 0)" }, Gems(shows[0]));
	}

	[Fact]
	public void PairMovesRotatesSwapsWithTheReserveAndDrops()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToGame +
			"axis Horizontal -1\naxis Horizontal -1\naxis Horizontal -1\nwait 0.5\nshow\n" +
			"axis Horizontal 1\naxis Horizontal 1\naxis Horizontal 1\naxis Horizontal 1\naxis Horizontal 1\naxis Vertical 1\nwait 0.5\nshow\n" +
			"button swap\nwait 1\nshow\nbutton swap\nwait 1\nshow\nflick -40 0\nwait 0.5\nshow\naxis Vertical -1\nwait 1\nshow\n"));
		// Left twice reaches column 0; the third move would leave the board.
		Assert.Contains("(-96, 174, 0)", Gems(shows[0]));
		Assert.Contains("(-58, 174, 0)", Gems(shows[0]));
		// Right to columns 4 and 5, then a rotation stands the pair up in column 5.
		Assert.Contains("(94, 212, 0)", Gems(shows[1]));
		Assert.Contains("(94, 174, 0)", Gems(shows[1]));
		// The first swap parks the pair in the reserve and deals the next pair.
		Assert.Contains("(-134, 212, 0)", Gems(shows[2]));
		Assert.Contains("(-20, 174, 0)", Gems(shows[2]));
		Assert.Equal(6, Gems(shows[2]).Length);
		// The second swap trades the pair in play and the reserve, slot by slot.
		Assert.Equal(Frame(shows[2], "(-134, 212, 0)"), Frame(shows[3], "(-20, 174, 0)"));
		Assert.Equal(Frame(shows[2], "(-134, 174, 0)"), Frame(shows[3], "(18, 174, 0)"));
		Assert.Equal(Frame(shows[2], "(-20, 174, 0)"), Frame(shows[3], "(-134, 212, 0)"));
		// A flick to the left moves like the axis; a drop lets the pair fall to the bottom row.
		Assert.Contains("(-58, 174, 0)", Gems(shows[4]));
		Assert.Contains("(-58, -92, 0)", Gems(shows[5]));
		Assert.Contains("(-20, -92, 0)", Gems(shows[5]));
	}

	[Fact]
	public void MergesScoreWithCombosShowPopupsAndUnlockNewCreatures()
	{
		string data = Play.NewData();
		Play.KeepSession(data, Chain, new[] { 0, 0 });
		var shows = Play.Shows(Play.Run(data, "wait 2\ntap ReportTab\nwait 0.6\nshow\ntap ReportTab\nwait 0.6\nshow\n" +
			"axis Vertical -1\nwait 1.6\nshow\nwait 1.5\nshow\n"));
		// A tap slides the report tab in, another slides it out; only the first two creatures show.
		Assert.Contains("(-76, 0, 0)", Play.Line(shows[0], "ReportTab"));
		Assert.Contains("(-207, 0, 0)", Play.Line(shows[1], "ReportTab"));
		Assert.Null(Play.Line(shows[1], "Creature2"));
		// Three level-1 gems become one level-2 gem at the lowest, leftmost cell: 3^2 points.
		Assert.Contains("text \"9\"", Play.Line(shows[2], "ScoreText"));
		Assert.Contains("text \"9\"", Play.Line(shows[2], "ScorePopupText"));
		Assert.DoesNotContain(" a=0 ", Play.Line(shows[2], "NewCreatureNotification"));
		Assert.NotNull(Play.Line(shows[2], "Creature2"));
		// The new gem joins two level-2 gems: the chain scores 27 with combo 2.
		Assert.Contains("text \"63\"", Play.Line(shows[3], "ScoreText"));
		Assert.Contains("text \"27 x 2\"", shows[3]);
		Assert.NotNull(Play.Line(shows[3], "Creature3"));
	}

	[Fact]
	public void ScoreThresholdsAndCombosReachTheAchievementsStandIn()
	{
		string data = Play.NewData();
		Play.KeepSession(data, Chain, new[] { 0, 0 }, 9000);
		string output = Play.Run(data, "wait 2\naxis Vertical -1\nwait 8\nshow\n");
		Assert.Contains("text \"10,278\"", Play.Line(Play.Shows(output)[0], "ScoreText"));
		Assert.Contains("Swarm: unlock achievement 7083", output);
		Assert.Contains("Swarm: unlock achievement 7097", output);
		Assert.DoesNotContain("Swarm: unlock achievement 7099", output);
	}

	[Fact]
	public void PauseMenuFreezesResumesRestartsAndReturnsToTitle()
	{
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToGame +
			"axis Vertical -1\ntap PauseButtonPress\nshow\nwait 1\nshow\ntap ResumeButtonPress\nwait 1\nshow\n" +
			"tap PauseButtonPress\ntap RestartButtonPress\nwait 0.1\nshow\ntap PauseButtonPress\ntap ReturnToTitleButtonPress\nwait 0.1\nshow\n"));
		Assert.NotNull(Play.Line(shows[0], "ResumeButtonPress"));
		Assert.Equal(Gems(shows[0]), Gems(shows[1]));
		Assert.DoesNotContain("sound main", shows[1]);
		Assert.Null(Play.Line(shows[2], "ResumeButtonPress"));
		Assert.Contains("(-20, -92, 0)", Gems(shows[2]));
		Assert.Contains("sound main", shows[2]);
		Assert.StartsWith("scene Game", shows[3]);
		Assert.Equal(2, Gems(shows[3]).Length);
		// The pause menu's sound goes on across the reload.
		Assert.Contains("sound pause", shows[3]);
		Assert.StartsWith("scene Title", shows[4]);
	}

	[Fact]
	public void GameOverSubmitsTheScoreKeepsTheTopTenAndHighlightsTheNewEntry()
	{
		string data = Play.NewData();
		string old = string.Join(",", Enumerable.Range(0, 10).Select(i => "{\"date\":\"2026/01/0" + i + "\",\"score\":" + (i < 5 ? 100000 - i : 0) + "}"));
		File.WriteAllText(Path.Combine(data, "normal_highscore.dat"), "[" + old + "]");
		string drops = string.Concat(Enumerable.Repeat("axis Vertical -1\nwait 3\n", 30));
		string output = Play.Run(data, Play.ToGame + drops + "show\ntap ShowHighscoreBoard\nwait 1\nshow\n");
		var shows = Play.Shows(output);
		Assert.Contains("Swarm: submit score " + Play.Submitted(output) + " to leaderboard 4597", output);
		int score = int.Parse(Play.Submitted(output));
		Assert.Contains(Gems(shows[0]), g => float.Parse(g.Split(',')[1]) > 240);
		var saved = (System.Collections.ArrayList)MiniJSON.JsonDecode(File.ReadAllText(Path.Combine(data, "normal_highscore.dat")));
		Assert.Equal(10, saved.Count);
		Assert.Equal(score, (int)(float)((System.Collections.Hashtable)saved[5])["score"]);
		Assert.Equal(99996f, ((System.Collections.Hashtable)saved[4])["score"]);
		// The sixth row is the new entry, drawn in green.
		string[] scores = Play.Lines(shows[1], "Score (80");
		Assert.Contains("rgb 0,1,0", scores[5]);
		Assert.Contains("rgb 1,1,1", scores[4]);
	}
}

public class AfterGameTests
{
	static readonly string Game = Play.ToGame + string.Concat(Enumerable.Repeat("axis Vertical -1\nwait 3\n", 30)) + "tap ShowHighscoreBoard\nwait 1\ntap ButtonPressed\nwait 1\n";

	[Fact]
	public void SavingAReplayWritesTheSlotAndAskedAgainItOverwritesOrDeclines()
	{
		string data = Play.NewData();
		string first = Play.Run(data, Game + "tap Yes\nwait 1\nshow\ntap ButtonPressed 2\nwait 0.5\nshow\ntap Yes\nwait 1\nshow\n");
		var shows = Play.Shows(first);
		Assert.Contains("ButtonPressed (120, 0, 0) sprite GUI_MainMenu_Option_Save", shows[0]);
		Assert.Contains("Do you want to save\\nto slot number 1 ?", shows[1]);
		Assert.Contains("Swarm: unlock achievement 7079", first);
		Assert.StartsWith("scene Title", shows[2]);
		string list = File.ReadAllText(Path.Combine(data, "normal_replayList.dat"));
		string name = list.Split('"')[3];
		Assert.DoesNotContain(":", name);
		Assert.True(File.Exists(Path.Combine(data, name + ".dat")));
		Assert.True(File.Exists(Path.Combine(data, name + ".meta")));

		var second = Play.Shows(Play.Run(data, Game + "tap Yes\nwait 1\ntap ButtonPressed 2\nwait 0.5\nshow\n"));
		Assert.Contains("Do you want to overwrite\\n slot number 1 ?", second[0]);

		var third = Play.Shows(Play.Run(data, Game + "tap No\nwait 1\nshow\n"));
		Assert.StartsWith("scene Title", third[0]);
	}

	[Fact]
	public void HighScoresFromTitleListTheStoredEntriesBestFirst()
	{
		string data = Play.NewData();
		File.WriteAllText(Path.Combine(data, "normal_highscore.dat"), "[{\"date\":\"2026/03/01\",\"score\":2500},{\"date\":\"2026/02/01\",\"score\":700}]");
		var shows = Play.Shows(Play.Run(data, Play.ToTitle + "tap PressHighScoreButton\ntap PressNormalModeButton\nwait 1\nshow\ntap ButtonPressed\nwait 1\nshow\n"));
		string[] dates = Play.Lines(shows[0], "Date ");
		string[] scores = Play.Lines(shows[0], "Score (");
		Assert.Equal(10, dates.Length);
		Assert.Contains("\"2026/03/01\"", dates[0]);
		Assert.Contains("\"2,500\"", scores[0]);
		Assert.Contains("\"700\"", scores[1]);
		Assert.Contains("\"-------\"", scores[2]);
		Assert.Contains("GUI_HighScoresAndReplay_Header_Normal", shows[0]);
		Assert.DoesNotContain("  Date ", shows[1]);
	}
}
