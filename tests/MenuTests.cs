/*
 * Checks the menu scene: first-start defaults, the fade before a scene load, the continue panel,
 * the sound and language toggles, quitting by escape, music tracks and the foreground panels.
 * Player.Start(true) wipes PlayerPrefs like a new device, while Player.Start(false) keeps them, so
 * a test can check what holds across a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstStartShowsZeroScoresWritesTheDefaultsAndPlaysMusic()
	{
		string screen = Player.Start(true);

		Assert.StartsWith("== Menu", screen);
		Assert.Equal("0", Player.Value(screen, "total"));
		Assert.Equal("0", Player.Value(screen, "best"));
		Assert.Equal("0", Player.Value(screen, "score"));
		Assert.Equal(1, PlayerPrefs.GetInt("first_run"));
		Assert.Equal("false", PlayerPrefs.GetString("continue_game"));
		// The music line shows the track, its volume and how many SoundManagers exist.
		Assert.Matches(@"^track\d, volume 1 \(SoundManagers: 1\)$", Player.Value(screen, "music"));
		Assert.Equal("sound on, language on", Player.Value(screen, "toggles"));
		Assert.Equal("English", Player.Value(screen, "language"));
	}

	[Fact]
	public void PlayWithNoSavedGameFadesForASecondThenLoadsGame()
	{
		Player.Start(true);

		Program.Press("play");
		// Half way through the one-second fade the menu is still loaded and the foreground's alpha
		// is between 0.3 and 0.7.
		Engine.Run(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Matches(@"in view, alpha 0\.[3-7]", Player.Value(Program.Screen(), "foreground"));
		Engine.Run(0.6f);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void PlayWithASavedGameAsksFirstThenContinuesOrStartsAfresh()
	{
		Player.Start(true);
		Player.Do("press play");
		Player.SetBoard("......", "......", "......", "......", ".....1", "111...");
		string left = Player.Do("left");
		Assert.Equal("4", Player.Value(left, "score"));

		string menu = Player.Do("press menu");
		Assert.Equal("4", Player.Value(menu, "best"));
		Assert.Equal("", Player.Value(menu, "in view"));
		// With a saved game, play opens the continue panel instead of loading; pressing play on it
		// continues with the same board and score.
		string asked = Player.Do("press play");
		Assert.StartsWith("== Menu", asked);
		Assert.Equal("continue panel", Player.Value(asked, "in view"));
		string game = Player.Do("press play");
		Assert.StartsWith("== Game", game);
		Assert.Equal(Player.Board(left), Player.Board(game));
		Assert.Equal("4", Player.Value(game, "score"));

		Player.Do("press menu", "press play");
		// Reset starts a fresh game, yet the abandoned game's 4 is already counted in the total
		// and best.
		string fresh = Player.Do("press reset");
		Assert.Equal("0", Player.Value(fresh, "score"));
		Assert.Equal(4, Player.Board(fresh).Count(char.IsDigit));
		menu = Player.Do("press menu");
		Assert.Equal("4", Player.Value(menu, "total"));
		Assert.Equal("4", Player.Value(menu, "best"));
	}

	[Fact]
	public void SoundToggleSetsTheMusicVolumeAndHoldsAfterARestart()
	{
		Player.Start(true);

		string off = Player.Do("press sound");
		Assert.StartsWith("track", Player.Value(off, "music"));
		Assert.Contains(", volume 0 ", Player.Value(off, "music"));
		// The toggle stores "False" or "True" under music, which the next start reads back.
		Assert.Equal("False", PlayerPrefs.GetString("music"));

		string restarted = Player.Start(false);
		Assert.Contains(", volume 0 ", Player.Value(restarted, "music"));
		Assert.Equal("sound off, language on", Player.Value(restarted, "toggles"));
		string game = Player.Do("press play");
		// The game scene has its own pause and sound toggles, which follow the saved sound
		// setting.
		Assert.Equal("pause on, sound off", Player.Value(game, "toggles"));
		string on = Player.Do("press sound");
		Assert.Contains(", volume 1 ", Player.Value(on, "music"));
		Assert.Equal("True", PlayerPrefs.GetString("music"));
	}

	[Fact]
	public void LanguageToggleRelabelsAtOnceAndHoldsAfterARestart()
	{
		Player.Start(true);

		Program.Press("language");
		string russian = Program.Screen();
		// The language is stored under "Language" and labels change at once, without a scene load.
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));
		Assert.Equal("Играть", Player.Value(russian, "play label"));
		Assert.Equal("Новая игра", Player.Value(russian, "reset label"));
		Assert.Equal("Всего", Player.Value(russian, "total caption"));

		string restarted = Player.Start(false);
		Assert.Equal("Russian", Player.Value(restarted, "language"));
		Assert.Equal("Лучший", Player.Value(restarted, "best caption"));
		Assert.Equal("sound on, language off", Player.Value(restarted, "toggles"));
		Assert.Equal("Нет свободного места", Player.Value(Player.Do("press play"), "no free space"));
	}

	[Fact]
	public void EscapeOnMenuFadesThenQuits()
	{
		Player.Start(true);

		Engine.PressKey(KeyCode.Escape);
		// Escape starts a fade: after half a second the program has not quit and the foreground is
		// in view.
		Engine.Run(0.5f);
		Assert.False(Engine.quit);
		Assert.StartsWith("in view", Player.Value(Program.Screen(), "foreground"));
		Assert.Contains("the program has quit", Player.Do("wait 0"));
	}

	[Fact]
	public void MusicChangesTrackWhenOneEndsAndOneSoundManagerSurvivesSceneLoads()
	{
		Player.Start(true);
		SoundManager kept = Engine.Live<SoundManager>()[0];

		// Thirty seconds let tracks end and change; the scene loads then check that no second
		// SoundManager is made.
		Player.Do("wait 30", "press play", "press menu");

		Assert.Same(kept, Engine.Live<SoundManager>().Single());
		Assert.Contains("(SoundManagers: 1)", Player.Value(Program.Screen(), "music"));
		var played = kept.mainAudioSource.played.Select(c => c.name).ToList();
		Assert.True(played.Count >= 6);
		// No track follows itself.
		Assert.All(played.Zip(played.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
	}

	[Fact]
	public void ForegroundsAreParkedWhenTheirFadesEndAndSetTweenerDataRunsOnce()
	{
		Player.Start(true);
		TweenScale2dtk playPanel = Engine.Live<Menu>()[0].playPanel;
		Assert.Equal("away", Player.Value(Program.Screen(), "foreground"));
		// The target x scale is 22 while the sprite starts at 7; after play, menu and play again
		// it is at 22.
		Assert.Equal(22f, playPanel.to.x);
		Assert.Equal(7f, GameObject.Find("play panel").GetComponent<tk2dSprite>().scale.x);

		Player.Do("press play", "press menu", "press play");
		Assert.Equal(22f, GameObject.Find("play panel").GetComponent<tk2dSprite>().scale.x);

		Player.Do("press play");
		Assert.Equal("away", Player.Value(Program.Screen(), "foreground"));
		// Pausing brings the foreground in at half alpha and unpausing parks it away again.
		Assert.Equal("in view, alpha 0.50", Player.Value(Player.Do("press pause"), "foreground"));
		Assert.Equal("away", Player.Value(Player.Do("press pause"), "foreground"));
	}
}
