using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes in this process, as a player would from the start command.
/// </summary>
static class Player
{
	/// <summary>
	/// A new start of the program, on the PlayerPrefs file as it stands, or on an empty one.
	/// </summary>
	public static string Start(bool newDevice)
	{
		if (newDevice) PlayerPrefs.DeleteAll();
		// Static of the program run before, which a new process would not have.
		SoundManager.soundManager = null;
		return Program.Start();
	}

	public static string Do(params string[] commands)
	{
		string screen = null;
		foreach (string command in commands) screen = Program.Command(command);
		return screen;
	}

	public static string Value(string screen, string name)
	{
		return Regex.Match(screen, "^" + Regex.Escape(name) + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;
	}

	/// <summary>
	/// The board's rows as the screen shows them, top row first.
	/// </summary>
	public static string Board(string screen)
	{
		return screen.Substring(screen.IndexOf("board:\n") + 7, 42);
	}

	public static string Rows(params string[] rows)
	{
		return string.Join("\n", rows) + "\n";
	}

	/// <summary>
	/// Clears the board and places blocks as the rows show them, top row first.
	/// </summary>
	public static GameMain SetBoard(params string[] rows)
	{
		GameMain game = Engine.Live<GameMain>()[0];
		foreach (Block block in game.blocks)
		{
			if (block.colorize > 0) UnityEngine.Object.Destroy(block._transform.gameObject);
			block.Clear();
		}
		game.counterAllBlocks = 0;
		for (int y = 0; y < 6; y++)
		{
			for (int x = 0; x < 6; x++)
			{
				if (rows[5 - y][x] != '.') game.AddBlockOnField(x, y, rows[5 - y][x] - '0');
			}
		}
		Engine.Run(Engine.frameTime);
		return game;
	}
}
