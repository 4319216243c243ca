/*
 * Calls the program's Main inside the test process, so that after the run a test can read the
 * game's objects and static state directly. Run swaps the console's input and output for the
 * duration of the call, and the static state it uses carries over from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Runs the start in this process, one test after the other, so that a test can reach the game's objects
// and make the store stand-in answer purchased.
public class InProcessTests
{
	static string Run(string data, string commands, string scene = "Init")
	{
		StringWriter output = new StringWriter();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		// The commands are fed as standard input, and Main reads them until the input ends.
		Console.SetIn(new StringReader(commands));
		Console.SetOut(output);
		try {
			Example.Program.Main(new[] { "--data", data, "--scene", scene });
		} finally {
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	[Fact]
	public void PoolManagerHandsOutTheGameScenesPool()
	{
		Run(Play.NewData(), "wait 2\n", "Game");
		// The pool manager must hand out the very DDObjectPool found in the Game scene, not a
		// copy.
		Assert.Same(UnityEngine.Object.FindObjectOfType(typeof(DDObjectPool)), ObjectPoolManager.Pool);
		UnityEngine.GameObject gem = ObjectPoolManager.Pool.GetObjectForType("Gem", true);
		Assert.True(gem.activeInHierarchy);
		Assert.NotNull(gem.GetComponent<ABLGem>());
	}

	[Fact]
	public void AMinimumStatKeepsTheLowestValue()
	{
		Run(Play.NewData(), "wait 0.1\n", "fgStatsExample");
		// With SORT.MIN the best value is the lowest: of 75, 62 and 80, the best is 62, shown as
		// 01:02.
		fgStats.Set("lap", 75, fgStats.TYPE.TIME, fgStats.SORT.MIN);
		fgStats.Set("lap", 62, fgStats.TYPE.TIME, fgStats.SORT.MIN);
		fgStats.Set("lap", 80, fgStats.TYPE.TIME, fgStats.SORT.MIN);
		Assert.Equal("01:02", fgStats.GetBest("lap"));
		Assert.Equal("01:02", fgStats.GetLast("lap"));
	}

	[Fact]
	public void APurchaseUnlocksEverySlotOfBothModes()
	{
		string data = Play.NewData();
		// The purchase answer is static, so it is reset in the finally block to keep a paid answer
		// out of later tests.
		SwarmStore.purchaseAnswer = 1;
		StringWriter output = new StringWriter();
		try {
			output.Write(Run(data, Play.ToTitle + "tap Btn_Replay\ntap PressNormalModeButton\nwait 1\ntap GetMoreSlotPressed\nwait 1\ntap Yes\nwait 1\nshow\n"));
		} finally {
			SwarmStore.purchaseAnswer = 0;
		}
		Assert.Contains("Swarm: purchase item listing 585, answer 1", output.ToString());
		// Ten Date lines means that every slot on the replay board is listed after the purchase.
		Assert.Equal(10, Play.Lines(Play.Shows(output.ToString())[0], "Date ").Length);
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
		Assert.Contains("\"SlotsUnlockedArcade\":10", prefs);
		Assert.Contains("\"SlotsUnlockedSequence\":10", prefs);
	}
}
