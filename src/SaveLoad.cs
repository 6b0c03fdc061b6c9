/*
 * Keeps settings and progress in PlayerPrefs and mirrors them into VariableManager's static
 * fields. LoadAllData writes defaults on the first run and then reads them back. The save methods
 * first raise the best score through UpdateScoreBeforeSave, then write the score and continue
 * flag, and SaveFieldData stores the board as a JSON list.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class SaveLoad : MonoBehaviour {
	public GameMain gameMain;

	public void InitializeAllData()
	{
		PlayerPrefs.SetInt ("first_run", 1);
		PlayerPrefs.SetString ("music", "true");
		PlayerPrefs.SetInt ("top_score", 0);
		PlayerPrefs.SetInt ("best_score", 0);
		PlayerPrefs.SetInt ("total_levels", 0);
		PlayerPrefs.SetString ("continue_game", "false");
		PlayerPrefs.SetInt ("current_score", 0);
	}

	public void ResetAllData()
	{
		PlayerPrefs.DeleteAll();

		// PlayerPrefs is empty at this point, so the missing "first_run" key makes LoadAllData
		// write the defaults again before reading them.
		LoadAllData ();
	}

	public void SaveFieldData()
	{
		List<Dictionary<string,string>> data = new List<Dictionary<string, string>> ();

		// Cells are stored column by column: a 2x2 board gives positions "0:0", "0:1", "1:0",
		// "1:1", each paired with its colour value under "c".
		for (int w = 0; w < gameMain.width; w++) {
			for (int h = 0; h < gameMain.height; h++) {
				Dictionary<string,string> info = new Dictionary<string, string>();
				info.Add("b", w+":"+h);	
				info.Add("c", gameMain.blocks[w,h].colorize.ToString());
				data.Add(info);
			}		
		}

		PlayerPrefs.SetString ("field_data", Json.Serialize (data));
	}

	public void SaveAllFieldData(){
		UpdateScoreBeforeSave ();
		PlayerPrefs.SetString ("continue_game", "true");
		PlayerPrefs.SetInt ("current_score", VariableManager.currentScore);
		SaveFieldData ();

	}

	public void LoadAllData()
	{
		// Without these defaults, the stored strings would be empty and bool.Parse below would
		// throw.
		if (!PlayerPrefs.HasKey("first_run"))
			InitializeAllData ();		

		VariableManager.firstRun = PlayerPrefs.GetInt ("first_run");
		VariableManager.music = bool.Parse(PlayerPrefs.GetString ("music"));
		VariableManager.topScore = PlayerPrefs.GetInt ("top_score");
		VariableManager.bestScore = PlayerPrefs.GetInt ("best_score");
		VariableManager.continueGame = bool.Parse(PlayerPrefs.GetString ("continue_game"));
		VariableManager.currentScore = PlayerPrefs.GetInt ("current_score");
	}

	public List<object> LoadFieldData(string playerPrefsKey)
	{
		// Expects the stored JSON to be a top-level array, which is what SaveFieldData writes.
		return (List<object>)Json.Deserialize(PlayerPrefs.GetString(playerPrefsKey));
	}

	public void SaveNewGame()
	{
		UpdateScoreBeforeSave();		
		
		// The top score is a running total: each finished game adds its score, so 300 plus a
		// 120-point game gives 420.
		VariableManager.topScore += VariableManager.currentScore;
		PlayerPrefs.SetInt ("top_score", VariableManager.topScore);
		PlayerPrefs.SetString ("continue_game", "false");		
		PlayerPrefs.SetInt ("current_score", 0);
		
		
		VariableManager.continueGame = false;		
		VariableManager.currentScore = 0;
	}

	public void SaveNextLevel()
	{
		UpdateScoreBeforeSave();		
		
		PlayerPrefs.SetString ("continue_game", "false");		
		PlayerPrefs.SetInt ("current_score", VariableManager.currentScore);
		VariableManager.continueGame = false;
	}

	public void UpdateScoreBeforeSave()
	{
		if (VariableManager.currentScore > VariableManager.bestScore)
		{
			VariableManager.bestScore = VariableManager.currentScore;
			PlayerPrefs.SetInt ("best_score", VariableManager.bestScore);
		}
	}
}
