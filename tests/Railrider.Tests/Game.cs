// Runs the game as examples/Play starts it, in its own process with its own prefs file, and types commands into it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class Game : IDisposable
{
	/// <summary>
	/// A fresh GUID per Game keeps tests that run in parallel off each other's prefs and score
	/// files.
	/// </summary>
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "railrider-" + Guid.NewGuid().ToString("N") + ".prefs");
	// The billing stand-in answers paid in this game: it then runs in the test's own process, where the test sets Host.PayAnswersPaid.
	public bool PayAnswersPaid;
	// The other players' Game Center scores, a line "leaderboardId<TAB>playerId<TAB>alias<TAB>value" each (the stand-in reads this file at start).
	public string GameCenterScores => Prefs + ".gamecenter";

	// A game whose prefs file already holds what earlier sessions saved: entries "type key value" (type i, f or s; the key may hold spaces), one an argument or several joined by ';'.
	public Game(params string[] prefs)
	{
		List<string> lines = new List<string>();
		// Joining and then splitting lets each argument hold one entry or several joined by ';'.
		// Empty pieces are dropped.
		foreach (string entry in string.Join(";", prefs).Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			// Tabs become spaces, so entries written as "i\tkey\tvalue" parse the same as
			// space-separated ones.
			string e = entry.Trim().Replace('\t', ' ');
			int first = e.IndexOf(' '), last = e.LastIndexOf(' ');
			// The first space ends the type and the last one starts the value, so the key keeps
			// its inner spaces: "i Health_Bar Stage 4" gives "i", "Health_Bar Stage", "4". Each
			// entry needs at least two spaces.
			lines.Add(e.Substring(0, first) + "\t" + e.Substring(first + 1, last - first - 1) + "\t" + e.Substring(last + 1));
		}
		// With no entries, no file is written and the game starts from empty prefs.
		if (lines.Count > 0)
			File.WriteAllLines(Prefs, lines);
	}

	// Types the commands (one a line) into a fresh start of the game and returns what it printed.
	public string Play(string commands, string firstScene = null)
	{
		if (PayAnswersPaid)
			return PlayPaid(commands);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "Play.dll" + (firstScene != null ? " " + firstScene : ""))
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		info.Environment["RAILRIDER_PREFS"] = Prefs;
		info.Environment["RAILRIDER_GAMECENTER"] = GameCenterScores;
		using Process process = Process.Start(info);
		// Standard error is drained in the background so a full error pipe cannot stall the game
		// while standard output is being read.
		process.ErrorDataReceived += (s, e) => { };
		process.BeginErrorReadLine();
		// "; " separates commands. The trailing quit makes the game exit, so ReadToEnd below
		// returns.
		process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		process.StandardInput.Close();
		// Read everything before WaitForExit, or a full output pipe would leave both processes
		// waiting on each other.
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}

	string PlayPaid(string commands)
	{
		// This runs inside the test's process, so the prefs path is set in this process's
		// environment and Host's static state is reset first.
		Environment.SetEnvironmentVariable("RAILRIDER_PREFS", Prefs);
		Host.Reset();
		Host.PayAnswersPaid = true;
		Scenes.Register();
		Host.LoadScene("load_startup");
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			// The appended quit is the last command. The loop also stops early once Program.Run
			// returns false.
			foreach (string line in (commands + "; quit").Replace("; ", "\n").Split('\n'))
			{
				if (!Program.Run(line.Trim()))
					break;
			}
		}
		finally
		{
			// Restore the console even if a command throws, so later tests still print to it.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// A value the game saved, as its prefs file holds it.
	public string Saved(string key)
	{
		foreach (string line in File.ReadAllLines(Prefs))
		{
			string[] parts = line.Split('\t');
			// Only three-field lines count and the key is the middle field. The first match wins,
			// and an absent key gives null.
			if (parts.Length == 3 && parts[1] == key)
				return parts[2];
		}
		return null;
	}

	public void Dispose()
	{
		// File.Delete does not throw when the file is missing, so a game that never wrote one
		// still disposes.
		File.Delete(Prefs);
		File.Delete(GameCenterScores);
	}
}
