/*
 * Drives the game scene through the Player and Engine helpers and checks moves, group clearing,
 * scoring, sounds, panels, pause, saving and game over on the text screen. Most tests start on
 * empty PlayerPrefs with NewGame, lay out a board as six text rows, top row first, then send
 * commands or timed key presses and read named values back. A board string is 42 characters: six
 * rows of six cells, each ended by a newline.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// The bottom row "1.2..3" becomes "...123" on a right move.
	/// </summary>
	static readonly string[] rowWithGaps = { "3.....", "......", "4.....", "......", "......", "1.2..3" };
	static readonly string[] slidRight = { ".....3", "......", ".....4", "......", "......", "...123" };

	/// <summary>
	/// No two touching blocks share a colour; the one free cell is at the bottom right.
	/// </summary>
	static readonly string[] oneCellFree = { "342342", "234234", "423423", "342342", "234234", "23423." };

	static string NewGame()
	{
		Player.Start(true);
		return Player.Do("press play");
	}

	/// <summary>
	/// Unlike Player.Do, the caller chooses how many simulated seconds run after the key.
	/// </summary>
	static string Press(KeyCode key, float seconds)
	{
		Engine.PressKey(key);
		Engine.Run(seconds);
		return Program.Screen();
	}

	[Fact]
	public void NewGameHasFourBlocksTwoNextColoursAndTheHowToPanelUntilPressed()
	{
		string screen = NewGame();

		Assert.Equal(4, Player.Board(screen).Count(char.IsDigit));
		Assert.Matches(@"^[1-4] [1-4]$", Player.Value(screen, "next"));
		Assert.Equal("0", Player.Value(screen, "score"));
		Assert.Equal("howto", Player.Value(screen, "in view"));
		Assert.Equal("", Player.Value(Player.Do("press howto"), "in view"));

		// A saved game makes the first play open the continue panel and the second continue it.
		string continued = Player.Do("press menu", "press play", "press play");
		Assert.Equal("", Player.Value(continued, "in view"));
		Player.Do("press howto");
		Assert.Equal(new Vector3(0, -30, -9.2f), GameObject.Find("howto").transform.position);
	}

	[Fact]
	public void MoveSlidesEveryBlockAsFarAsItGoesThenTwoBlocksLand()
	{
		NewGame();
		Player.SetBoard(rowWithGaps);

		string moved = Player.Do("swipe right");
		string board = Player.Board(moved), expected = Player.Rows(slidRight);
		// Only cells holding a block in the expected board are compared, since the two new blocks
		// land on cells the test does not fix.
		Assert.All(Enumerable.Range(0, 42).Where(i => expected[i] != '.'), i => Assert.Equal(expected[i], board[i]));
		Assert.Equal(7, board.Count(char.IsDigit));
		Assert.Equal("swipe", Player.Value(moved, "sounds"));

		Player.SetBoard(slidRight);
		// Nothing can move right, so no sound plays and the next colours are not used up.
		string still = Player.Do("right");
		Assert.Equal(expected, Player.Board(still));
		Assert.Equal("", Player.Value(still, "sounds"));
		Assert.Equal(Player.Value(moved, "next"), Player.Value(still, "next"));
	}

	[Fact]
	public void FourTouchingBlocksGoAndScoreWithAChimeEach()
	{
		NewGame();
		// The lone 1 slides left onto the bottom-left 1, making four touching 1s that score one
		// each.
		Player.SetBoard("......", "......", "......", "......", ".....1", "111...");

		string screen = Player.Do("left");

		Assert.Equal("4", Player.Value(screen, "score"));
		Assert.Equal("swipe chime1 chime2 chime3 chime4", Player.Value(screen, "sounds"));
		Assert.Equal(2, Player.Board(screen).Count(char.IsDigit));
	}

	[Fact]
	public void TheNextColoursLandAndGoWhenTheyMakeAGroupWithNoInputTakenMeanwhile()
	{
		NewGame();
		// Pressing down drops column 1's top 2 onto the 4, and the two landing 1s fill two of the
		// three empty cells beside column 0's three 1s.
		GameMain game = Player.SetBoard("123423", "1.2342", "1.4234", "4.3423", "342342", "234234");
		game.nextBlock1Color = 1;
		game.nextBlock2Color = 1;

		Press(KeyCode.DownArrow, 1f);
		// The two landed blocks are still counted.
		Assert.Equal(35, game.counterAllBlocks);
		// This press falls while the five 1s are being cleared and must be ignored, as the board
		// below shows column 1's 2 still in place.
		Press(KeyCode.UpArrow, 2f);

		Assert.Equal(Player.Rows("..3423", "..2342", "..4234", "423423", "342342", "234234"), Player.Board(Program.Screen()));
		Assert.Equal("5", Player.Value(Program.Screen(), "score"));
	}

	[Fact]
	public void FillingTheLastCellEndsTheGameAndOnlyThatOneBlockLands()
	{
		NewGame();
		Player.SetBoard(oneCellFree);
		VariableManager.currentScore = 7;

		// No group can form; the bottom row slides right and one block lands in the freed cell,
		// filling all 36.
		string end = Player.Do("right");
		Assert.Equal(36, Player.Board(end).Count(char.IsDigit));
		Assert.Equal("pause menu, end screen, no free space, howto", Player.Value(end, "in view"));
		Assert.Equal(7, PlayerPrefs.GetInt("top_score"));
		Assert.Equal(7, PlayerPrefs.GetInt("best_score"));
		Assert.Equal(Player.Board(end), Player.Board(Player.Do("left")));

		string fresh = Player.Do("press restart_end");
		Assert.Equal(4, Player.Board(fresh).Count(char.IsDigit));
		Assert.Equal("howto", Player.Value(fresh, "in view"));

		Player.SetBoard(oneCellFree);
		Player.Do("right");
		string menu = Player.Do("press menu_end");
		// The second game scored nothing, so the total stays 7.
		Assert.Equal("7", Player.Value(menu, "total"));
		Assert.Equal("false", PlayerPrefs.GetString("continue_game"));
		Assert.StartsWith("== Game", Player.Do("press play"));
	}

	[Fact]
	public void PauseByButtonOrEscapeIgnoresMovesUntilResumed()
	{
		NewGame();
		Player.SetBoard(rowWithGaps);

		foreach (string pause in new[] { "press pause", "escape" })
		{
			// Sorted, since only which panels show matters; the how-to panel was never dismissed.
			Assert.Equal("howto, pause menu", string.Join(", ", Player.Value(Player.Do(pause), "in view").Split(", ").OrderBy(p => p)));
			Assert.Equal(Player.Rows(rowWithGaps), Player.Board(Player.Do("right")));
			Assert.Equal("howto", Player.Value(Player.Do(pause), "in view"));
		}
		Assert.NotEqual(Player.Rows(rowWithGaps), Player.Board(Player.Do("right")));
	}

	[Fact]
	public void LeavingSavesTheBoardForMenuAndTheNextStartAndRestartBeginsAfresh()
	{
		string first = NewGame();

		string continued = Player.Do("press menu", "press play", "press play");
		Assert.Equal(Player.Board(first), Player.Board(continued));

		string restarted = Player.Do("press restart");
		Assert.Equal("howto", Player.Value(restarted, "in view"));
		Assert.Equal(4, Player.Board(restarted).Count(char.IsDigit));
		Player.Do("left");
		string before = Player.Do("quit");
		Assert.Contains("the program has quit", before);

		Player.Start(false);
		Assert.Equal(Player.Board(before), Player.Board(Player.Do("press play", "press play")));
	}

	[Fact]
	public void LoadNextLevelKeepsTheScoreOnAFreshBoard()
	{
		NewGame();
		string continued = Player.Do("press menu", "press play", "press play");
		VariableManager.currentScore = 3;

		Engine.Live<GameButtonListener>()[0].LoadNextLevel();
		string next = Player.Do("wait 0");

		Assert.StartsWith("== Game", next);
		Assert.Equal("3", Player.Value(next, "score"));
		Assert.Equal(4, Player.Board(next).Count(char.IsDigit));
		Assert.NotEqual(Player.Board(continued), Player.Board(next));
		Assert.Equal("howto", Player.Value(next, "in view"));
		Assert.Equal("false", PlayerPrefs.GetString("continue_game"));
	}

	[Fact]
	public void SquareAndLOfFourGoButALineOfThreeStays()
	{
		NewGame();
		// The L of 2s and the square of 1s already touch the left edge and go, scoring 8, while
		// the three 3s slide left and stay.
		Player.SetBoard("22....", "2.....", "2.....", "...333", "11....", "11....");

		string screen = Press(KeyCode.LeftArrow, 0.6f);

		Assert.Equal(Player.Rows("......", "......", "......", "333...", "......", "......"), Player.Board(screen));
		Assert.Equal("8", Player.Value(screen, "score"));
		Engine.Run(0.8f);
		string sounds = Player.Value(screen, "sounds") + " " + Player.Value(Program.Screen(), "sounds");
		Assert.Equal("swipe chime1 chime2 chime3 chime4 chime5 chime6", sounds.Trim());
	}

	[Fact]
	public void AGroupOnTheFarEdgesOfABoardWiderThanItIsHighGoes()
	{
		NewGame();
		// The 7 by 5 board makes a mix-up of width and height fail.
		GameMain game = Player.SetBoard("......", "......", "......", "......", "......", "......");
		game.width = 7;
		game.height = 5;
		game.blocks = new Block[7, 5];
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 5; y++) game.blocks[x, y] = ScriptableObject.CreateInstance<Block>();
		}
		// The up press slides the bottom 1 beside the top-right corner, joining the three 1s down
		// the right edge.
		game.AddBlockOnField(6, 4, 1);
		game.AddBlockOnField(6, 3, 1);
		game.AddBlockOnField(6, 2, 1);
		game.AddBlockOnField(5, 0, 1);

		string screen = Press(KeyCode.UpArrow, 2.5f);

		Assert.Equal("4", Player.Value(screen, "score"));
		Assert.Equal(2, game.counterAllBlocks);
	}

	/// <summary>
	/// For example, up moves column 0's 3, 4 and 1 to its top three cells.
	/// </summary>
	[Theory]
	[InlineData(KeyCode.LeftArrow, "3.....", "......", "4.....", "......", "......", "123...")]
	[InlineData(KeyCode.RightArrow, ".....3", "......", ".....4", "......", "......", "...123")]
	[InlineData(KeyCode.UpArrow, "3.2..3", "4.....", "1.....", "......", "......", "......")]
	[InlineData(KeyCode.DownArrow, "......", "......", "......", "3.....", "4.....", "1.2..3")]
	public void EachDirectionClosesTheGapsAndLeavesEdgeBlocks(KeyCode key, params string[] expected)
	{
		NewGame();
		Player.SetBoard(rowWithGaps);

		Assert.Equal(Player.Rows(expected), Player.Board(Press(key, 0.5f)));
	}
}
