/*
 * Unit tests for helper classes: the MD5 wrapper, MiniJSON field serialization, ByteReader's
 * key-value parsing, GA_User's event queue, Localization and SaveLoad's PlayerPrefs storage. The
 * first four tests call the helpers directly; the Localization test starts the program with
 * Player.Start so a label exists, and the SaveLoad test boots the engine and builds its own
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MiniJSON;
using UnityEngine;
using Xunit;

public class HelperTests
{
	class Inner
	{
		public float Value = 1.5f;
	}

	class Sample
	{
		public string MyField = "text";
		public int Count = 3;
		public Inner Child = new Inner();
		/// <summary>
		/// Private, so it must not appear in the output.
		/// </summary>
		string Hidden = "no";
	}

	class Values
	{
		public double Ratio = 0.5;
		public bool Flag = true;
		public Inner Missing;
	}

	[Fact]
	public void Md5SumGivesTheLowercaseHexDigestOfTheUtf8Bytes()
	{
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", MD5Wrapper.Md5Sum("The quick brown fox jumps over the lazy dog"));
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
	}

	[Fact]
	public void SerializeObjectWritesPublicFieldsWithUnderscoredNamesAndNestedObjectsAsStrings()
	{
		var data = (Dictionary<string, object>)Json.Deserialize(MiniJSONSerializer.SerializeObject(new Sample()));

		// Public fields in declaration order, renamed to lower case with underscores between words
		// and a leading underscore.
		Assert.Equal(new[] { "_my_field", "_count", "_child" }, data.Keys);
		Assert.Equal("text", data["_my_field"]);
		// Whole numbers parse back as long.
		Assert.Equal(3L, data["_count"]);
		// A nested object is written as a JSON string, so it is parsed a second time.
		var child = (Dictionary<string, object>)Json.Deserialize((string)data["_child"]);
		Assert.Equal(1.5, child["_value"]);

		var values = (Dictionary<string, object>)Json.Deserialize(MiniJSONSerializer.SerializeObject(new Values()));
		Assert.Equal(0.5, values["_ratio"]);
		Assert.Equal(true, values["_flag"]);
		Assert.Null(values["_missing"]);
	}

	[Fact]
	public void ReadDictionaryReadsKeyValueLines()
	{
		// Skipped: the // comment line, the blank line, the line with no '=' and the one with an
		// empty key; a value keeps everything after the first '=', spaces around it are trimmed,
		// the escaped \n becomes a newline and CRLF endings are handled.
		byte[] bytes = Encoding.UTF8.GetBytes("// a comment = no\r\nPlay = Играть\r\n\r\nno separator\nsum=a=b\nlines = one\\ntwo\n=empty key");

		Dictionary<string, string> dict = new ByteReader(bytes).ReadDictionary();

		Assert.Equal(3, dict.Count);
		Assert.Equal("Играть", dict["Play"]);
		Assert.Equal("a=b", dict["sum"]);
		Assert.Equal("one\ntwo", dict["lines"]);
	}

	[Fact]
	public void NewUserQueuesOnlyTheGivenFieldsAndWarnsWhenThereAreNone()
	{
		// The queue is static, so it is emptied first.
		GA_Queue.items.Clear();
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try
		{
			// Only gender, a friend count of 0 and the empty ios id are queued; the third call
			// queues nothing and writes the warning.
			new GA_User().NewUser(GA_User.Gender.Female, 0, 0, "", null, null, null, null, null, null, null);
			new GA_User().NewUser(GA_User.Gender.Male, 1990, null);
			new GA_User().NewUser(GA_User.Gender.Unknown, 0, null);
		}
		finally
		{
			Console.SetError(error);
		}

		Assert.Equal(2, GA_Queue.items.Count);
		Assert.All(GA_Queue.items, item => Assert.Equal(GA_Submit.CategoryType.GA_User, item.Key));
		Hashtable first = GA_Queue.items[0].Value;
		Assert.Equal(3, first.Count);
		Assert.Equal('F', first["gender"]);
		Assert.Equal("0", first["friend_count"]);
		Assert.Equal("", first["ios_id"]);
		Hashtable second = GA_Queue.items[1].Value;
		Assert.Equal(2, second.Count);
		Assert.Equal('M', second["gender"]);
		Assert.Equal("1990", second["birth_year"]);
		Assert.Contains("No data to send", log.ToString());
	}

	[Fact]
	public void SettingTheLanguageChangesTextsAndRelabelsLocalizedLabels()
	{
		Player.Start(true);

		Localization.instance.currentLanguage = "Russian";
		Assert.Equal("Играть", Localization.instance.Get("Play"));
		Assert.Equal("Играть", GameObject.Find("play label").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("unknown key", Localization.instance.Get("unknown key"));

		Localization.instance.currentLanguage = "English";
		Assert.Equal("Play", GameObject.Find("play label").GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void SaveLoadKeepsScoresAndTheBoard()
	{
		Engine.Boot();
		PlayerPrefs.DeleteAll();
		SaveLoad saveLoad = new GameObject("SaveLoad").AddComponent<SaveLoad>();

		// On empty PlayerPrefs, loading writes the first-run defaults and leaves every score at 0.
		saveLoad.LoadAllData();
		Assert.Equal(1, PlayerPrefs.GetInt("first_run"));
		Assert.Equal("true", PlayerPrefs.GetString("music"));
		Assert.False(VariableManager.continueGame);
		Assert.Equal(0, VariableManager.topScore + VariableManager.bestScore + VariableManager.currentScore);

		VariableManager.currentScore = 5;
		saveLoad.SaveNewGame();
		VariableManager.currentScore = 3;
		saveLoad.SaveNewGame();
		// The total adds both games (5 + 3 = 8), the best keeps the higher, and the current score
		// is cleared.
		Assert.Equal(8, PlayerPrefs.GetInt("top_score"));
		Assert.Equal(5, PlayerPrefs.GetInt("best_score"));
		Assert.Equal(0, PlayerPrefs.GetInt("current_score"));

		VariableManager.currentScore = 6;
		VariableManager.continueGame = true;
		// Saving for the next level keeps the current score and clears the continue flag both in
		// PlayerPrefs and in VariableManager.
		saveLoad.SaveNextLevel();
		Assert.Equal(6, PlayerPrefs.GetInt("current_score"));
		Assert.Equal("false", PlayerPrefs.GetString("continue_game"));
		Assert.False(VariableManager.continueGame);

		saveLoad.ResetAllData();
		Assert.Equal(0, PlayerPrefs.GetInt("top_score"));
		Assert.Equal(0, VariableManager.bestScore);

		GameMain game = new GameObject("GameMain").AddComponent<GameMain>();
		game.blocks = new Block[6, 6];
		for (int x = 0; x < 6; x++)
		{
			for (int y = 0; y < 6; y++)
			{
				game.blocks[x, y] = ScriptableObject.CreateInstance<Block>();
				// Colours 0 to 4 give a mix of empty and filled cells, e.g. (1, 2) gives 5 % 5 =
				// 0.
				game.blocks[x, y].colorize = (x + 2 * y) % 5;
			}
		}
		saveLoad.gameMain = game;
		saveLoad.SaveFieldData();
		List<object> cells = saveLoad.LoadFieldData("field_data");
		Assert.Equal(36, cells.Count);
		foreach (Dictionary<string, object> cell in cells)
		{
			// Each saved cell holds its position as "x:y" under "b" and its colour as a string
			// under "c".
			string[] b = ((string)cell["b"]).Split(':');
			Assert.Equal(game.blocks[int.Parse(b[0]), int.Parse(b[1])].colorize.ToString(), cell["c"]);
		}
	}
}
