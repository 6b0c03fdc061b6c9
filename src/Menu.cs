/*
 * Drives the main menu: loads saved data, shows the scores, wires the play, reset, sound and
 * language buttons, and covers scene changes and quitting with a foreground fade. Play first opens
 * the continue panel when a saved game exists and loads the Game scene on the next press; reset
 * saves a new game before loading it.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour 
{
	public SaveLoad saveLoad;
	
	public tk2dUIItem playButton;
	public tk2dUIItem resetButton;
	public tk2dUIToggleButton btnSound;
	public tk2dUIToggleButton btnLanguage;
	
	public TweenScale2dtk playPanel;
	
	public TweenPosition playPosition;
	public TweenPosition resetPosition;
	
	public TweenAlpha foreground;
	
	public tk2dTextMesh totalScore;
	public tk2dTextMesh bestScore;
	public tk2dTextMesh currentScore;
	
	bool openContinue;
	
	SoundManager soundManager;
	
	bool firstAccess;

	void Awake()
	{
		// Runs in Awake, so the data is loaded before Start reads the VariableManager scores.
		saveLoad.LoadAllData();
	}
	
	void Start () 
	{
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		
		btnSound.IsOn = SoundManager.soundEnable;
		
		// The language toggle is on for English and off for Russian, the same mapping
		// SwitchLanguage uses.
		if (PlayerPrefs.GetString("Language") == "Russian")
		{
			btnLanguage.IsOn = false;
		}

		playButton.OnClick += PlayGame;
		resetButton.OnClick += ResetGame;
		btnSound.OnToggle += SoundButton;
		btnLanguage.OnToggle += SwitchLanguage;
		
		totalScore.text = VariableManager.topScore.ToString();
		bestScore.text = VariableManager.bestScore.ToString();
		currentScore.text = VariableManager.currentScore.ToString();
	}

	void Update()
	{
		if(Input.GetKeyDown("escape")) 
		{
			StartCoroutine(ExitFromGame());
		}
	}
	
	void PlayGame()
	{
		// With a saved game, the first press only opens the continue and reset panel; a second
		// press, or any press without a saved game, loads the Game scene.
		if (!openContinue && VariableManager.continueGame)
		{
			playPanel.PlayForward();
			
			playPosition.PlayForward();
			resetPosition.PlayForward();
			
			openContinue = true;
		} else
		{
			StartCoroutine(LoadLevel("Game"));
		}
	}
	
	void ResetGame()
	{
		saveLoad.SaveNewGame();
		StartCoroutine(LoadLevel("Game"));
	}
	
	IEnumerator LoadLevel(string level)
	{
		// Brings the foreground in front at z -9 and plays its alpha tween in reverse for one
		// second before the scene loads.
		foreground.transform.position = new Vector3(0f, 0f, -9f);
		foreground.PlayReverse();
		
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(level);
	}
	
	public void RepositionForeground()
	{
		// Moves the foreground far away so it no longer sits over the menu.
		foreground.transform.position = new Vector3(1000f, 1000f, 1000f);
	}
	
	void SoundButton(tk2dUIToggleButton sender)
	{
		SoundManager.soundEnable = sender.IsOn;
		
		if (soundManager != null)
		{
			soundManager.SwitchSound();
		}
	}
	
	void SwitchLanguage(tk2dUIToggleButton sender)
	{
		if (sender.IsOn)
		{
			Localization.instance.currentLanguage = "English";
			PlayerPrefs.SetString("Language", "English");
		} else
		{
			Localization.instance.currentLanguage = "Russian";
			PlayerPrefs.SetString("Language", "Russian");
		}
	}
	
	public void SetTweenerData()
	{
		// Only the first call has effect; 0.2 s later it sets the play panel's scale tween range
		// and resets it to the start.
		if (firstAccess)
		{
			return;
		}
		firstAccess = true;
		StartCoroutine(YieldSetTweenerData());
	}
	
	IEnumerator YieldSetTweenerData()
	{
		yield return new WaitForSeconds(0.2f);
		
		playPanel.from = new Vector3(7f, 7f, 1f);
		playPanel.to = new Vector3(22f, 7f, 1f);
		playPanel.delay = 0f;
		playPanel.ResetToBeginning();
	}
	
	IEnumerator ExitFromGame()
	{
		foreground.transform.position = new Vector3(0f, 0f, -9f);
		foreground.PlayReverse();
		
		yield return new WaitForSeconds(0.8f);
		
		Application.Quit();
	}
}
