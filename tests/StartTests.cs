/*
 * Runs the program from its first scene and checks the splash, the intro and the tap that leads to
 * the title, by timing each show.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartInitialisesFadesTheSplashAndLoadsTheIntro()
	{
		// Two seconds in, the splash is still fading; one second later the intro has loaded.
		string output = Play.Run(Play.NewData(), "wait 2\nshow\nwait 1\nshow\n");
		var shows = Play.Shows(output);
		Assert.Contains("Swarm: init app 0", output);
		Assert.StartsWith("scene Init", shows[0]);
		// "a=0." matches any alpha between 0 and 1, so the splash must be partly faded.
		Assert.Contains("sprite GUI_Splash a=0.", Play.Line(shows[0], "Splash"));
		Assert.StartsWith("scene SpecialIntro", shows[1]);
		Assert.Contains("sprite GUI_Intro_Logo", shows[1]);
	}

	[Fact]
	public void IntroFadesInAndOnlyThenATapLeadsToTheTitle()
	{
		// The first touch at 4 s comes during the fade-in; the second one, at 7 s, comes after it
		// and starts the move to the title.
		var shows = Play.Shows(Play.Run(Play.NewData(),
			"wait 4\ntouch\nwait 0.5\nshow\nwait 2.5\ntouch\nshow\nwait 0.05\nshow\nwait 2\nshow\nwait 0.8\nshow\nwait 1\nshow\n"));
		// A tap before the fade-in has ended does nothing.
		Assert.StartsWith("scene SpecialIntro", shows[0]);
		Assert.Contains("a=1", Play.Line(shows[1], "Logo"));
		Assert.Contains("a=1", Play.Line(shows[1], "Background"));
		// After the tap the prompt blinks fast and the screen fades to black.
		Assert.NotEqual(Play.Line(shows[2], "TapToStart"), Play.Line(shows[1], "TapToStart"));
		Assert.Contains("a=1", Play.Line(shows[3], "DarkScreen"));
		Assert.StartsWith("scene Title", shows[4]);
		string half = Play.Line(shows[4], "HelpText");
		// Shortly after the title loads, the help text is only partly written out.
		Assert.Matches("text \">[^\"]+\"", half);
		Assert.DoesNotContain(">Tap a button to select", half);
		Assert.Contains("text \">Tap a button to select\"", Play.Line(shows[5], "HelpText"));
		Assert.Contains("  sound title volume 1", shows[5]);
	}
}
