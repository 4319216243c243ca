using System;
using System.IO;
using System.Linq;
using Xunit;

// Runs the start in this process, so that the test itself can make the store stand-in answer purchased.
public class StoreTests
{
	[Fact]
	public void APurchaseUnlocksEverySlotOfBothModes()
	{
		string data = Play.NewData();
		SwarmStore.purchaseAnswer = 1;
		StringWriter output = new StringWriter();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		Console.SetIn(new StringReader(Play.ToTitle + "tap Btn_Replay\ntap PressNormalModeButton\nwait 1\ntap GetMoreSlotPressed\nwait 1\ntap Yes\nwait 1\nshow\n"));
		Console.SetOut(output);
		try {
			Example.Program.Main(new[] { "--data", data });
		} finally {
			Console.SetIn(stdin);
			Console.SetOut(stdout);
			SwarmStore.purchaseAnswer = 0;
		}
		Assert.Contains("Swarm: purchase item listing 585, answer 1", output.ToString());
		Assert.Equal(10, Play.Shows(output.ToString())[0].Split('\n').Count(l => l.StartsWith("  Date ")));
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
		Assert.Contains("\"SlotsUnlockedArcade\":10", prefs);
		Assert.Contains("\"SlotsUnlockedSequence\":10", prefs);
	}
}
