using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

// Runs the start command (the example host) in its own process on typed commands, as a player would.
public static class Play
{
	public const string ToTitle = "wait 7\ntouch\nwait 3\n";
	public const string ToGame = ToTitle + "tap PressStartButton\ntap PressNormalModeButton\nwait 1.2\ntap Hide\nwait 3\n";

	// A game played to its end from the title, with moves, rotations and swaps, then its high score board.
	public static readonly string PlayedGame = ToGame + string.Concat(Enumerable.Repeat(
		"axis Horizontal -1\naxis Vertical -1\nwait 3\naxis Horizontal 1\naxis Horizontal 1\naxis Vertical 1\naxis Vertical -1\nwait 3\n" +
		"button swap\nwait 1\naxis Vertical -1\nwait 3\n", 15)) + "tap ShowHighscoreBoard\nwait 1\n";

	// The same game saved into replay slot 1.
	public static readonly string SavedGame = PlayedGame + "tap ButtonPressed\nwait 1\ntap Yes\nwait 1\ntap ButtonPressed 2\nwait 0.5\ntap Yes\nwait 1\n";

	public static string NewData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gem-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// With kill, the program is stopped after the commands instead of quitting at the end of input.
	public static string Run(string data, string commands, string options = "", bool kill = false)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\" --data \"" + data + "\" " + options) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		using (Process p = Process.Start(start)) {
			p.StandardInput.Write(commands + (kill ? "end\n" : ""));
			if (!kill) {
				p.StandardInput.Close();
				return p.StandardOutput.ReadToEnd();
			}
			StringBuilder output = new StringBuilder();
			string line;
			while ((line = p.StandardOutput.ReadLine()) != null && line != "unknown command: end") output.AppendLine(line);
			p.Kill();
			p.WaitForExit();
			return output.ToString();
		}
	}

	// Keeps an unfinished game in PlayerPrefs, as the game does when it is paused or quit: the board
	// is ten rows of six cells, '.' empty or a level digit; the pair in play sits in row 1, columns 2 and 3.
	public static void KeepSession(string data, string[] rows, int[] next, int score = 0, int evolution = 2, int mode = 0, string seed = "fixed", int randomCalls = 0)
	{
		string cells = string.Join(",", rows.SelectMany(r => r.Select(c => c == '.' ? "-1" : Convert.ToInt32(c.ToString(), 16).ToString())));
		string pair = "[" + Convert.ToInt32(rows[1].Substring(2, 1), 16) + "," + Convert.ToInt32(rows[1].Substring(3, 1), 16) + "]";
		string session = "{\"seed\":\"" + seed + "\",\"score\":" + score + ",\"randomCallCount\":" + randomCalls + ",\"evolutionLevel\":" + evolution +
			",\"shortDate\":\"2026/01/01\",\"fullDate\":\"2026-01-01T00:00:00\",\"actions\":[],\"board\":[[" + cells + "]],\"selectedGems\":[" + pair +
			"],\"reservedGems\":[[-1,-1]],\"nextGems\":[[" + next[0] + "," + next[1] + "]]}";
		string file = Path.Combine(data, "PlayerPrefs.json");
		JObject prefs = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
		prefs["tempSessionReplay"] = session;
		prefs["tempSessionMode"] = mode;
		File.WriteAllText(file, prefs.ToString());
	}

	// What each `show` printed, in order.
	public static List<string> Shows(string output)
	{
		List<string> shows = new List<string>();
		foreach (string line in output.Split('\n')) {
			if (line.StartsWith("scene ")) shows.Add(line + "\n");
			else if (line.StartsWith("  ") && shows.Count > 0) shows[shows.Count - 1] += line + "\n";
		}
		return shows;
	}

	// The lines of a show that start with the given text, such as an object's name.
	public static string[] Lines(string show, string start)
	{
		return show.Split('\n').Where(l => l.StartsWith("  " + start)).ToArray();
	}

	// The line of a show that starts with the object's name, or null.
	public static string Line(string show, string name)
	{
		return Lines(show, name + " ").FirstOrDefault();
	}

	// The score the game submitted to the leaderboard stand-in.
	public static string Submitted(string output)
	{
		return output.Split('\n').First(l => l.StartsWith("Swarm: submit score ")).Split(' ')[3];
	}
}
