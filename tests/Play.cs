using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Runs the start command (the example host) in its own process on typed commands, as a player would.
public static class Play
{
	public const string ToTitle = "wait 7\ntouch\nwait 3\n";
	public const string ToGame = ToTitle + "tap PressStartButton\ntap PressNormalModeButton\nwait 1.2\ntap Hide\nwait 3\n";

	public static string NewData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gem-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string data, string commands, string options = "")
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\" --data \"" + data + "\" " + options) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		using (Process p = Process.Start(start)) {
			p.StandardInput.Write(commands);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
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

	// The line of a show that starts with the object's name, or null.
	public static string Line(string show, string name)
	{
		return show.Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + " "));
	}
}
