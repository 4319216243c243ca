/*
 * Drives the example scenes and the game in a separate process through Play.Run, and checks the
 * lines that each `show` prints, as Play.Shows splits them. Each test builds one command script
 * and asserts on the shows by their index, so the order of `show` commands in a script fixes what
 * each index means. The storage, stats and web-player tests keep one data directory across runs,
 * so what they assert must have survived a process exit.
 */
using System.IO;
using System.Linq;
using Xunit;

public class HelperTests
{
	[Fact]
	public void AudioExamplePlaysClipsThatEndAndMusicThatFadesOut()
	{
		// The five shows are taken after a single clip, after a random clip plus half a second,
		// after music starts, 0.2 s into the music stopping, and 0.5 s later.
		var shows = Play.Shows(Play.Run(Play.NewData(), "click Play single\nshow\nclick Play random\nwait 0.5\nshow\n" +
			"click Play Music\nshow\nclick Stop Music\nwait 0.2\nshow\nwait 0.5\nshow\n", "--scene fgAudioExample"));
		Assert.Contains("  sound click volume 1", shows[0]);
		// Half a second after the second clip, no click sound is listed any more, so the clips are
		// expected to have ended by then.
		Assert.DoesNotContain("sound click", shows[1]);
		Assert.Contains("gui button \"Stop Music\"", shows[2]);
		Assert.Contains("  sound title volume 1", shows[2]);
		// The pattern needs a digit from 1 to 9 after "0.", so any volume from 0.1 to just under 1
		// passes, while 1, 0 or 0.0x fail: the music is expected to be fading, not cut off.
		Assert.Matches("sound title volume 0\\.[1-9]", shows[3]);
		Assert.DoesNotContain("sound title", shows[4]);
		// Once the fade has ended, the sound is gone and the button is back to offering Play
		// Music.
		Assert.Contains("gui button \"Play Music\"", shows[4]);
	}

	[Fact]
	public void StorageExampleKeepsTheSavedTextAcrossRunsUntilCleared()
	{
		string data = Play.NewData();
		// The first run only saves, and it writes into the same data directory that the second run
		// reads.
		Play.Run(data, "type hello there\nclick Save String\n", "--scene fgStorageExample");
		// The short wait lets the scene start before its first show is taken.
		var shows = Play.Shows(Play.Run(data, "wait 0.1\nshow\nclick Get saved\nshow\nclick Clear storage\nclick Get saved\nshow\n", "--scene fgStorageExample"));
		Assert.Contains("gui textarea \"hello there\"", shows[0]);
		Assert.Contains("gui button \"Get saved string: hello there\"", shows[1]);
		Assert.Contains("gui button \"Get saved string: Nothing to load!\"", shows[2]);
		// Clearing storage also puts the text area back to its starting text.
		Assert.Contains("gui textarea \"Change me!\"", shows[2]);
	}

	[Fact]
	public void StatsExampleCountsJumpsAndPlayTimeAcrossRunsUntilCleared()
	{
		string data = Play.NewData();
		// The 65 seconds of waiting between Start and Stop are expected as minutes and seconds, 1
		// minute 5 seconds giving 01:05.
		var first = Play.Shows(Play.Run(data, "click Jump\nclick Jump\nclick Jump\nclick Start playing\nwait 65\nclick Stop playing\nshow\n", "--scene fgStatsExample"));
		Assert.Contains("gui label \"Total jumps: 3\"", first[0]);
		Assert.Contains("gui label \"Total playtime: 01:05\"", first[0]);
		// A fresh process over the same data must first show the stats that the earlier run kept,
		// then zeroes after clearing.
		var second = Play.Shows(Play.Run(data, "wait 0.1\nshow\nclick Clear stats\nshow\n", "--scene fgStatsExample"));
		Assert.Contains("gui label \"Total jumps: 3\"", second[0]);
		Assert.Contains("gui label \"Total playtime: 01:05\"", second[0]);
		Assert.Contains("gui label \"Total jumps: 0\"", second[1]);
		Assert.Contains("gui label \"Total playtime: 00:00\"", second[1]);
	}

	[Fact]
	public void LoadingScreenFromInitDrawsWhileALevelLoads()
	{
		// Leaving the game for the title is what brings up the loading screen, so the show inside
		// the game must have no gui texture.
		var shows = Play.Shows(Play.Run(Play.NewData(), Play.ToGame + "tap PauseButtonPress\nshow\ntap ReturnToTitleButtonPress\nshow\n"));
		Assert.DoesNotContain("gui texture", shows[0]);
		Assert.StartsWith("scene Title", shows[1]);
		// On the default 320x480 screen, the black texture covers the whole screen, and its depth
		// of -100 is part of the expected line.
		Assert.Contains("gui texture (0, 0, 320, 480) depth -100 colour 0,0,0,1", shows[1]);
		// The 128x32 box is centred: (320 - 128) / 2 = 96 and (480 - 32) / 2 = 224.
		Assert.Contains("gui texture (96, 224, 128, 32)", shows[1]);
	}

	[Fact]
	public void CamerasFitTheScreenThePlatformAndTheCreditsCorners()
	{
		// At 640x960 the camera keeps size 240, so every world unit spans two pixels.
		var big = Play.Shows(Play.Run(Play.NewData(), Play.ToGame + "show\nflick -40 0\nwait 0.5\nshow\nflick -80 0\nwait 0.5\nshow\n", "--screen 640x960"));
		Assert.Contains("camera Main Camera (0, 0, -10) pixels (0, 0, 640, 960) size 240", big[0]);
		// Each world unit now takes two pixels and the flick distance doubles with CameraScale.
		Assert.Contains("  Gem (-20, 174, 0)", big[1]);
		// The second flick of -80 pixels moves the gem from -20 to -58, and the test pins that
		// exact position.
		Assert.Contains("  Gem (-58, 174, 0)", big[2]);

		var windows = Play.Shows(Play.Run(Play.NewData(), "wait 3\nshow\n", "--platform WindowsPlayer"));
		// With the Windows player, the main camera is expected at a half-unit offset and z 0,
		// unlike the (0, 0, -10) used elsewhere.
		Assert.Contains("camera Main Camera (0.5, -0.5, 0)", windows[0]);
		var title = Play.Shows(Play.Run(Play.NewData(), Play.ToTitle + "show\n"));
		// The credits camera's pixel rectangle is centred on the 320x480 screen: 20 + 280 + 20 =
		// 320 across and 140 + 200 + 140 = 480 down.
		Assert.Contains("camera CreditsCamera (0, 0, -10) pixels (20, 140, 280, 200) size 100", title[0]);
	}

	[Fact]
	public void WebPlayerKeepsScoresInStorageAndLaysOutTheTitleForTheWeb()
	{
		string data = Play.NewData();
		// Thirty hard drops, three seconds apart, are enough to end a game.
		string drops = string.Concat(Enumerable.Repeat("axis Vertical -1\nwait 3\n", 30));
		// The substring takes the steps of ToGame that follow the title steps, so a single run can
		// show the title and then go on into a game.
		var shows = Play.Shows(Play.Run(data, Play.ToTitle + "show\n" + Play.ToGame.Substring(Play.ToTitle.Length) + drops +
			"tap ShowHighscoreBoard\nwait 1\nshow\n", "--platform WindowsWebPlayer"));
		Assert.Null(Play.Line(shows[0], "ButtonGameCenter"));
		Assert.Null(Play.Line(shows[0], "Btn_Replay"));
		Assert.Contains("(-100, -200, 0)", Play.Line(shows[0], "ButtonCredits"));
		Assert.Contains("(0, -44, 0)", Play.Line(shows[0], "Buttons_MainTitle"));
		Assert.Contains("sprite GUI_HighScores_Menu_Close", shows[1]);
		// On the web player the high score goes into PlayerPrefs under a key, and no .dat file is
		// written.
		Assert.False(File.Exists(Path.Combine(data, "normal_highscore.dat")));
		Assert.Contains("_evrira_persistent_normal_highscore.dat", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
	}
}
