// The engine's part for the game's scripts (src/): builds the Menu and Game scenes in code as the
// editor would have wired them, takes typed commands as the player's keys, swipes and presses, lets
// game time pass and prints the screen as text. The assets are placeholders: clips are a name and a
// length, sprites a name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game's scripts from text commands. Each command lets a fixed amount of game time
/// pass, then gives the screen as text.
/// </summary>
public static class Program
{
	/// <summary>
	/// Game time that passes after each command, before the screen is printed.
	/// </summary>
	const float commandTime = 2.5f;

	const string help = "commands: up, down, left, right, swipe up|down|left|right, escape, press NAME, wait SECONDS, quit";

	static readonly string[] panels = { "continue panel", "pause menu", "end screen", "no free space", "howto" };

	public static void Main()
	{
		Console.WriteLine(Start());
		string line;
		// Stops when a command has made the program quit or when input runs out.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Command(line));
		}
		// Input ended without a quit. Sending one makes the scripts' quit handling run and prints
		// the last screen.
		if (!Engine.quit) Console.WriteLine(Command("quit"));
	}

	/// <summary>
	/// Boots the engine, registers the two scenes and loads Menu.
	/// </summary>
	public static string Start()
	{
		Engine.Boot();
		Engine.scenes["Menu"] = BuildMenu;
		Engine.scenes["Game"] = BuildGame;
		Application.LoadLevel("Menu");
		Engine.Run(commandTime);
		return Screen();
	}

	/// <summary>
	/// Does one command of the player's, lets game time pass and gives the screen.
	/// </summary>
	public static string Command(string line)
	{
		// Splits at most once, so a button name with spaces such as "continue panel" stays whole.
		// A blank line gives no words and falls through to help.
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		string arg = words.Length > 1 ? words[1] : "";
		FingerGestures.SwipeDirection direction;
		float seconds;
		// Every return before the final Run skips game time and the screen. Bad input therefore
		// leaves the game exactly where it was.
		switch (words.Length > 0 ? words[0] : "")
		{
			case "up": case "down": case "left": case "right":
				// "up" becomes "upArrow", and the case-insensitive parse maps it to
				// KeyCode.UpArrow.
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[0] + "Arrow", true));
				break;
			case "escape":
				Engine.PressKey(KeyCode.Escape);
				break;
			case "swipe":
				if (!Enum.TryParse(arg, true, out direction)) return help;
				// There is no GameMain on the Menu scene, so a swipe there does nothing except let
				// time pass.
				GameMain game = Engine.Live<GameMain>().FirstOrDefault();
				if (game != null) game.BroadcastMessage("OnSwipe", new SwipeGesture { Direction = direction }, SendMessageOptions.DontRequireReceiver);
				break;
			case "press":
				if (!Press(arg)) return "no button " + arg + " here";
				break;
			case "wait":
				// The invariant culture makes "0.5" parse the same in every locale.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return help;
				// Time still passes after this, so "wait 30" lets 32.5 s pass in all and "wait 0"
				// lets 2.5 s pass.
				Engine.Run(seconds);
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				return help;
		}
		Engine.Run(commandTime);
		return Screen();
	}

	public static bool Press(string name)
	{
		// Only the first object with the name is pressed. A toggle wins over a plain button with
		// the same name.
		tk2dUIToggleButton toggle = Engine.Live<tk2dUIToggleButton>().FirstOrDefault(t => t.name == name);
		tk2dUIItem item = Engine.Live<tk2dUIItem>().FirstOrDefault(i => i.name == name);
		if (toggle != null) toggle.Press();
		else if (item != null) item.Press();
		return toggle != null || item != null;
	}

	/// <summary>
	/// The screen as text: labels, the board and the next colours, panels in view, toggles, music
	/// and the sounds played since the last screen.
	/// </summary>
	public static string Screen()
	{
		// Tests check the scene by this "== " heading.
		StringBuilder screen = new StringBuilder("== " + Application.loadedLevelName + "\n");
		foreach (tk2dTextMesh label in Engine.Live<tk2dTextMesh>())
		{
			screen.Append(label.name + ": " + label.text + "\n");
		}
		GameMain game = Engine.Live<GameMain>().FirstOrDefault();
		if (game != null)
		{
			// Empty cells stay char 0 and print as '.'.
			char[,] board = new char[game.width, game.height];
			// "block_" is six characters, so index 6 is the colour character: "block_3" gives '3'.
			foreach (tk2dSprite block in Engine.Live<tk2dSprite>().Where(s => s.spriteName != null && s.spriteName.StartsWith("block_")))
			{
				Vector3 p = block.transform.position;
				int x = (int)Math.Round(p.x), y = (int)Math.Round(p.y);
				// A block still sliding (more than 0.01 from a whole cell) is left out, and so is
				// the template parked at (-100, -100).
				if (x >= 0 && x < game.width && y >= 0 && y < game.height && Math.Abs(p.x - x) < 0.01f && Math.Abs(p.y - y) < 0.01f) board[x, y] = block.spriteName[6];
			}
			screen.Append("board:\n");
			// The top row (highest y) prints first.
			for (int y = game.height - 1; y >= 0; y--)
			{
				for (int x = 0; x < game.width; x++) screen.Append(board[x, y] == 0 ? '.' : board[x, y]);
				screen.Append('\n');
			}
			screen.Append("next: " + game.nextBlock1.spriteName.Substring(6) + " " + game.nextBlock2.spriteName.Substring(6) + "\n");
			screen.Append("sounds: " + string.Join(" ", game._audioSource.played.Select(c => c.name)) + "\n");
			// Clearing here means each screen lists only the sounds played since the previous
			// screen.
			game._audioSource.played.Clear();
		}
		// Panels show in the order of the panels array. Names missing from the scene are dropped.
		screen.Append("in view: " + string.Join(", ", panels.Select(GameObject.Find).Where(p => p != null && InView(p.transform)).Select(p => p.name)) + "\n");
		// Both scene builders make a "foreground" object, so this lookup finds one in either
		// scene.
		TweenAlpha foreground = GameObject.Find("foreground").GetComponent<TweenAlpha>();
		screen.Append("foreground: " + (InView(foreground.transform) ? "in view, alpha " + foreground.value.ToString("0.00", CultureInfo.InvariantCulture) : "away") + "\n");
		screen.Append("toggles: " + string.Join(", ", Engine.Live<tk2dUIToggleButton>().Select(t => t.name + (t.IsOn ? " on" : " off"))) + "\n");
		screen.Append("language: " + Localization.instance.currentLanguage + "\n");
		List<SoundManager> soundManagers = Engine.Live<SoundManager>();
		// BuildGame makes no SoundManager. On the Game scene this is the one carried over from
		// Menu.
		AudioSource music = soundManagers[0].mainAudioSource;
		screen.Append("music: " + (music.clip == null ? "none" : music.clip.name) + ", volume " + music.volume + " (SoundManagers: " + soundManagers.Count + ")\n");
		if (Engine.quit) screen.Append("the program has quit\n");
		return screen.ToString();
	}

	static bool InView(Transform t)
	{
		// An object is in view within 10 units of (2.5, 2.5) on both axes. The pause menu parked
		// at y 20 is 17.5 away, so it is away; at its slide target y 3 it is 0.5 away, so it is in
		// view.
		return Math.Abs(t.position.x - 2.5f) < 10f && Math.Abs(t.position.y - 2.5f) < 10f;
	}

	static void BuildMenu()
	{
		// The music object is built first and given its own AudioSource, so the Menu script finds
		// it ready.
		GameObject music = new GameObject("SoundManager");
		SoundManager soundManager = music.AddComponent<SoundManager>();
		soundManager.mainAudioSource = music.AddComponent<AudioSource>();
		soundManager.musicSound = new AudioClip[] { Clip("track1", 3f), Clip("track2", 4f), Clip("track3", 5f) };
		Transform ui = UIRoot();
		Menu menu = new GameObject("Menu").AddComponent<Menu>();
		menu.saveLoad = new GameObject("SaveLoad").AddComponent<SaveLoad>();
		menu.playButton = Button("play", ui, 0f, 0f, "Play");
		// Slide takes the current local position as its start, so every object is placed by Make
		// before it is slid.
		menu.playPosition = Slide(menu.playButton.gameObject, new Vector3(0f, 2f, 0f));
		// The panel starts at y -20, out of view, and slides up to y -2 when asked for.
		GameObject continuePanel = Make("continue panel", ui, 0f, -20f, 0f);
		menu.resetPosition = Slide(continuePanel, new Vector3(0f, -2f, 0f));
		menu.resetButton = Button("reset", continuePanel.transform, 0f, 0f, "NewGame");
		GameObject playPanel = Make("play panel", ui, 0f, 0f, 1f);
		playPanel.AddComponent<tk2dSprite>();
		// The panel's scale grows from 0 to 7 over 0.5 s, and SetTweenerData runs when that growth
		// ends.
		menu.playPanel = playPanel.AddComponent<TweenScale2dtk>();
		menu.playPanel.from = new Vector3(0f, 0f, 1f);
		menu.playPanel.to = new Vector3(7f, 7f, 1f);
		menu.playPanel.duration = 0.5f;
		menu.playPanel.onFinished = menu.SetTweenerData;
		menu.playPanel.PlayForward();
		menu.btnSound = Toggle("sound", ui);
		menu.btnLanguage = Toggle("language", ui);
		Label("total caption", ui, "Total", true);
		menu.totalScore = Label("total", ui, "", false);
		Label("best caption", ui, "Best", true);
		menu.bestScore = Label("best", ui, "", false);
		Label("score caption", ui, "Score", true);
		menu.currentScore = Label("score", ui, "", false);
		// At z -9 the cover sits in front of the menu.
		menu.foreground = Foreground(ui, 0f, 0f, -9f, menu.RepositionForeground);
	}

	static void BuildGame()
	{
		Transform ui = UIRoot();
		GameMain game = new GameObject("GameMain").AddComponent<GameMain>();
		game._audioSource = game.gameObject.AddComponent<AudioSource>();
		game.acSwipe = Clip("swipe", 0.3f);
		game.acBing = Enumerable.Range(1, 6).Select(i => Clip("chime" + i, 0.2f)).ToArray();
		game.saveLoad = new GameObject("SaveLoad").AddComponent<SaveLoad>();
		game.saveLoad.gameMain = game;
		// The template stays at (-100, -100), off the board and out of view; clones are made from
		// it.
		GameObject block = Make("block", null, -100f, -100f, 0f);
		block.AddComponent<tk2dSprite>();
		block.AddComponent<TweenPosition>().duration = 0.2f;
		TweenScale2dtk grow = block.AddComponent<TweenScale2dtk>();
		grow.from = new Vector3(0f, 0f, 1f);
		grow.duration = 0.2f;
		game.blockClone = block.transform;
		Label("next caption", ui, "Next", true);
		// Next blocks sit at x 8, right of the board, so they never print as board cells.
		game.nextBlock1 = NextBlock("next 1", ui, 4f);
		game.nextBlock2 = NextBlock("next 2", ui, 3f);
		Label("score caption", ui, "Score", true);
		game.labelScore = Label("score", ui, "", false);

		GameButtonListener buttons = new GameObject("GameButtonListener").AddComponent<GameButtonListener>();
		game.gameButtonListener = buttons;
		buttons.gameScript = game;
		buttons.saveLoad = game.saveLoad;
		buttons.btnPause = Toggle("pause", ui);
		buttons.btnSound = Toggle("sound", ui);
		// Pause menu and end screen start 20 units above and below the view. Both slide to (2.5,
		// 3, -9).
		GameObject pauseMenu = Make("pause menu", ui, 2.5f, 20f, -9f);
		buttons.menuTwPosition = Slide(pauseMenu, new Vector3(2.5f, 3f, -9f));
		buttons.btnMenu = Button("menu", pauseMenu.transform, 0f, 1f, "Menu");
		buttons.btnRestart = Button("restart", pauseMenu.transform, 0f, -1f, "Restart");
		GameObject endScreen = Make("end screen", ui, 2.5f, -20f, -9f);
		buttons.endgameTwPosition = Slide(endScreen, new Vector3(2.5f, 3f, -9f));
		buttons.labelNoFreeSpace = Label("no free space", endScreen.transform, "NoFreeSpace", true).gameObject.AddComponent<TweenAlphaText>();
		buttons.labelNoFreeSpace.transform.localPosition = new Vector3(30f, 0f, 0f);
		buttons.btnMenuEnd = Button("menu_end", endScreen.transform, -1f, -1f, "Menu");
		buttons.btnRestartEnd = Button("restart_end", endScreen.transform, 1f, -1f, "Restart");
		buttons.btnHowTo = Button("howto", ui, 2.5f, 2.5f, "HowToPlay");
		Slide(buttons.btnHowTo.gameObject, new Vector3(2.5f, -20f, -9.1f));
		// At z -9.5 the cover sits in front of the -9 panels.
		buttons.foreground = Foreground(ui, 2.5f, 3f, -9.5f, buttons.RepositionForeground);
	}

	static AudioClip Clip(string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	static GameObject Make(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The root of the scene's texts, with the language they are shown in.
	/// </summary>
	static Transform UIRoot()
	{
		GameObject root = new GameObject("UI");
		root.AddComponent<LocalizationRoot>();
		root.AddComponent<Localization>();
		return root.transform;
	}

	/// <summary>
	/// A text label; a localized one shows the text of the key it is made with.
	/// </summary>
	static tk2dTextMesh Label(string name, Transform parent, string text, bool localized)
	{
		GameObject go = Make(name, parent, 0f, 0f, 0f);
		tk2dTextMesh label = go.AddComponent<tk2dTextMesh>();
		label.text = text;
		if (localized) go.AddComponent<UILocalize>();
		return label;
	}

	static tk2dUIItem Button(string name, Transform parent, float x, float y, string key)
	{
		GameObject go = Make(name, parent, x, y, 0f);
		Label(name + " label", go.transform, key, true);
		return go.AddComponent<tk2dUIItem>();
	}

	static tk2dUIToggleButton Toggle(string name, Transform parent)
	{
		tk2dUIToggleButton toggle = Make(name, parent, 0f, 0f, 0f).AddComponent<tk2dUIToggleButton>();
		// Every toggle starts on; the scene scripts then set it from what was saved.
		toggle.IsOn = true;
		return toggle;
	}

	static TweenPosition Slide(GameObject go, Vector3 to)
	{
		TweenPosition tween = go.AddComponent<TweenPosition>();
		// The start position is fixed when the tween is made, not when it plays.
		tween.from = go.transform.localPosition;
		tween.to = to;
		tween.duration = 0.3f;
		return tween;
	}

	static tk2dSprite NextBlock(string name, Transform parent, float y)
	{
		GameObject go = Make(name, parent, 8f, y, 0f);
		// The next colour fades in from alpha 0 and can shrink to nothing over 0.5 s.
		TweenAlpha fade = go.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.duration = 0.3f;
		TweenScale2dtk shrink = go.AddComponent<TweenScale2dtk>();
		shrink.to = new Vector3(0f, 0f, 1f);
		shrink.duration = 0.5f;
		return go.AddComponent<tk2dSprite>();
	}

	/// <summary>
	/// The cover that fades in at the scene's start and calls its handler when a fade ends.
	/// </summary>
	static TweenAlpha Foreground(Transform parent, float x, float y, float z, Action onFinished)
	{
		// Only the fade's end alpha is set. Playing it at build makes the cover fade as the scene
		// starts.
		TweenAlpha fade = Make("foreground", parent, x, y, z).AddComponent<TweenAlpha>();
		fade.to = 0f;
		fade.onFinished = onFinished;
		fade.PlayForward();
		return fade;
	}
}
