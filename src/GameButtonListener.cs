/*
 * Wires the in-game tk2d buttons to pause, sound, restart and menu actions on GameMain and
 * SaveLoad. Pausing and game end both set gameScript.pauseGame and fade the shared foreground
 * tween to half alpha. Scene changes first save through SaveLoad, then run LoadLevel, which fades
 * that same foreground to full before loading. Start subscribes every handler, so no button acts
 * before it runs.
 */
using UnityEngine;
using System.Collections;

public class GameButtonListener : MonoBehaviour 
{
	public GameMain gameScript;
	public SaveLoad saveLoad;
	public SoundManager soundManager;
	public tk2dUIToggleButton btnPause;
	public tk2dUIToggleButton btnSound;
	public tk2dUIItem btnMenu, btnRestart;
	public tk2dUIItem btnMenuEnd, btnRestartEnd;
	public tk2dUIItem btnHowTo;
	public TweenAlpha foreground;
	public TweenAlphaText labelNoFreeSpace;
	public TweenPosition menuTwPosition;
	public TweenPosition endgameTwPosition;
	
	void Start () 
	{
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		btnSound.IsOn = SoundManager.soundEnable;
		
		btnPause.OnToggle += PauseButton;
		btnSound.OnToggle += SoundButton;
		btnMenu.OnClick += ExitToMenu;
		btnRestart.OnClick += ResetGame;
		
		btnMenuEnd.OnClick += ExitToMenuEndGame;
		btnRestartEnd.OnClick += ResetGame;
			
		if (VariableManager.continueGame)
		{
			// When continuing a saved game, the how-to item is moved to y = -30 and HideHowTo is
			// not subscribed.
			btnHowTo.transform.position = new Vector3(0, -30, -9.2f); 
		}
		else 
		{
			btnHowTo.OnClick += HideHowTo;
		}
	}
	
	void Update ()
	{
		if (Input.GetKeyDown("escape"))
		{
			if (btnPause.IsOn)
				btnPause.IsOn = false;
			else
				btnPause.IsOn = true;
		}
	}
	
	public void RepositionForeground() 
	{
		// Moves the foreground to (1000, 1000, 1000) only when not paused, so the dim layer set up
		// by PauseOn stays in place during a pause.
		if (!gameScript.pauseGame)
			foreground.transform.position = new Vector3(1000, 1000, 1000);
	}
	
	void PauseButton (tk2dUIToggleButton sender)
	{
		// A toggle turned off pauses the game; a toggle turned on resumes it.
		if(sender .IsOn == false)
			PauseOn();
		else
			PauseOff();
	}
	
	void PauseOn()
	{
		gameScript.pauseGame = true;
		menuTwPosition.PlayForward();
		
		// foreground
		foreground.from = 0;
		foreground.to = 0.5f;
		foreground.transform.position = new Vector3(2.5f, 3f, -8.5f);
		foreground.ResetToBeginning();
		foreground.PlayForward();
	}
	
	void PauseOff()
	{
		gameScript.pauseGame = false;
		menuTwPosition.PlayReverse();		
		foreground.PlayReverse();
	}
	
	public void EndGame()
	{		
		gameScript.pauseGame = true;
		
		// foreground
		foreground.from = 0;
		foreground.to = 0.5f;
		foreground.transform.position = new Vector3(2.5f, 3f, -8.5f);
		foreground.ResetToBeginning();
		foreground.PlayForward();
		
		// endgame labels menu
		labelNoFreeSpace.transform.localPosition = new Vector3(0f, 0f, -9f);
		endgameTwPosition.PlayForward();
		
		// move pause button 
		menuTwPosition.to = new Vector3(-3, 3, -9f);
		menuTwPosition.PlayForward();
		
	}
	
	void SoundButton (tk2dUIToggleButton sender)
	{
		SoundManager.soundEnable = sender.IsOn;
		if (soundManager != null)
			soundManager.SwitchSound();
	}
	
	void ExitToMenu ()
	{
		saveLoad.SaveAllFieldData();
		StartCoroutine( LoadLevel("Menu") );
	}
	
	void ExitToMenuEndGame ()
	{
		saveLoad.SaveNewGame();
		StartCoroutine( LoadLevel("Menu") );
	}
	
	void ResetGame ()
	{
		saveLoad.SaveNewGame();
		StartCoroutine( LoadLevel("Game") );
	}
	
	public void LoadNextLevel()
	{
		saveLoad.SaveNextLevel();
		StartCoroutine( LoadLevel("Game") );
	}
	
	IEnumerator LoadLevel(string level)
	{
		foreground.from = 0.5f;
		foreground.to = 1f;
		foreground.transform.position = new Vector3(2.5f, 3f, -9.5f);
		foreground.ResetToBeginning();
		foreground.PlayForward();
	
		// The one-second wait lets the 0.5-to-1 fade, placed at z -9.5 rather than -8.5, run
		// before the scene loads.
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(level);
	}
	
	void HideHowTo()
	{
		btnHowTo.GetComponent<TweenPosition>().PlayForward();
	}
}
