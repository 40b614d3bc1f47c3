using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the example does (its objects built, loaded, one frame) with no settings
/// file, and reads what the game prints while commands run.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		File.Delete("PlayerPrefs.txt");
		Console.SetOut(output);
		Restart();
	}

	protected void Restart()
	{
		Runner.Clear();
		UnityEngine.Random.seed = 1;
		Scene.Build();
		Runner.Load();
		Runner.Step();
	}

	/// <summary>Runs example commands; returns what was printed meanwhile.</summary>
	protected string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines) output.Write(Scene.Run(line));
		return output.ToString().Substring(start);
	}

	protected static string Current { get { return Menu.GetInstance().currentGameScreen.name; } }

	protected static MatchSettings Settings { get { return Menu.GetInstance().matchSettings; } }

	public void Dispose()
	{
		Console.SetOut(console);
		Runner.Clear();
	}
}
