/*
 * Drives the menu screens through the example's tap, wait and show commands. For each button it
 * checks three things: what is printed, the screen that becomes current, and the material name the
 * button shows, which Look reads from its MeshRenderer. Each test starts from the scene GameTest
 * builds with no settings file. One test calls Restart to read saved settings back. Several reach
 * screens (options during a match, endMenu, score) by calling ActivateMenuScreen directly instead
 * of tapping.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Tells a button's pushed look (names ending in pushed) from its plain one, and a rules page
	/// from the next.
	/// </summary>
	static string Look(string path) { return Scene.Find(path).GetComponent<MeshRenderer>().sharedMaterial.name; }

	/// <summary>
	/// Tests that need a running match with music call this first; 3.5 s after the tap the music
	/// must have started.
	/// </summary>
	void StartQuickMatchWithMusic()
	{
		Run("tap main/buttonQuickMatch", "tap players/buttonOk", "tap 0,0.5,-3");
		Assert.Contains("[sound] play music", Run("wait 3.5"));
	}

	[Fact]
	public void MainMenuButtonsOpenTheirScreensWithThePushedLook()
	{
		// Each row holds the button suffix, the screen it opens and the pushed material it must
		// show; the screen's Back tap returns to main so the next row's button can be tapped.
		foreach (string[] b in new[] { new[] { "Credits", "credits", "startmenu2pushed" },
			new[] { "Options", "options", "startmenu1pushed" }, new[] { "Rules", "rules", "startmenu2pushed" } })
		{
			Assert.Contains("[sound] buttonRip", Run("tap main/button" + b[0]));
			Assert.Equal(b[1], Current);
			Assert.Equal(b[2], Look("main/button" + b[0]));
			Run("tap " + b[1] + "/buttonBack");
		}
		// Quick and custom both open the players screen; only Settings.isQuick tells them apart.
		Run("tap main/buttonQuickMatch");
		Assert.True(Settings.isQuick);
		Assert.Equal("players", Current);
		Run("tap players/buttonBack", "tap main/buttonCustomMatch");
		Assert.False(Settings.isQuick);
		Assert.Equal("players", Current);
	}

	[Fact]
	public void MoreGamesOpensTheStoreAndUnpushesLaterOnceForQuickTaps()
	{
		Assert.Contains("[open] market://search?q=Sample+Publisher", Run("tap main/buttonMoreGames"));
		Assert.Equal("startmenu2pushed", Look("main/buttonMoreGames"));
		// Taps come at 0 s and 0.1 s; at 0.2 s the look is still pushed, and by 0.3 s, 0.2 s after
		// the second tap, it is plain.
		Run("wait 0.1", "tap main/buttonMoreGames", "wait 0.1");
		// The first tap's reset was stopped by the second.
		Assert.Equal("startmenu2pushed", Look("main/buttonMoreGames"));
		Run("wait 0.1");
		Assert.Equal("startmenu2", Look("main/buttonMoreGames"));
		Assert.Equal("main", Current);
	}

	[Fact]
	public void ScoreButtonIsOffAndExitTearsDownTheAdsAndQuits()
	{
		// The score button prints nothing, not even a sound, both at start and after visiting
		// another screen.
		Assert.Equal("", Run("tap main/buttonScore"));
		Run("tap main/buttonCredits", "tap credits/buttonBack");
		Assert.Equal("", Run("tap main/buttonScore"));
		// Carriage returns are dropped so the expected endings match on any platform; the quit
		// line must come last, after the ad teardown.
		Assert.EndsWith("AppFlood.destroy()\n[quit]\n", Run("tap main/buttonExit").Replace("\r", ""));
		Assert.True(Runner.QuitRequested);
	}

	[Fact]
	public void CreditsGoesBackToMain()
	{
		Run("tap main/buttonCredits");
		Assert.Contains("active: main", Run("tap credits/buttonBack"));
		Assert.Equal("main", Current);
	}

	[Fact]
	public void OptionsTogglesSoundAndMusicAndBackSavesTheChange()
	{
		Run("tap main/buttonOptions");
		// In the main menu the music toggle prints no music line; in a match (below) it prints
		// stop music.
		Assert.DoesNotContain("music", Run("tap options/buttonMusicOff"));
		Assert.Equal(new[] { "optionsmenu", "optionsmenu_pushed" }, new[] { Look("options/buttonMusicOn"), Look("options/buttonMusicOff") });
		// Sound off prints nothing, while sound on plays buttonRip, so the click sound follows the
		// new setting.
		Assert.Equal("", Run("tap options/buttonSoundOff"));
		Assert.Equal("[sound] buttonRip\n", Run("tap options/buttonSoundOn").Replace("\r", ""));
		Run("tap options/buttonBack");
		Assert.Equal("main", Current);

		// Restart clears the objects but keeps PlayerPrefs.txt, which is read again, so these
		// values can only come from what Back saved.
		Restart();
		Assert.False(Settings.MusicOn);
		Assert.True(Settings.SoundEffectsOn);
	}

	[Fact]
	public void OptionsInAMatchStopsAndRestartsTheMusicEvenWithEffectsOffAndSavesOnlyAChange()
	{
		StartQuickMatchWithMusic();
		// As the pause panel's Options button does.
		Menu.GetInstance().ActivateMenuScreen("options");
		Assert.Contains("[sound] stop music", Run("tap options/buttonMusicOff"));
		Run("tap options/buttonSoundOff");
		// With effects off, music on prints exactly the play music line and nothing else.
		Assert.Equal("[sound] play music\n", Run("tap options/buttonMusicOn").Replace("\r", ""));
		Run("tap options/buttonBack");
		Assert.Equal("arena3", Current);

		// A value changed there and back again is not saved.
		Menu.GetInstance().ActivateMenuScreen("options");
		// Deleting the file first makes its absence afterwards show that Back wrote nothing for a
		// setting toggled on and off.
		File.Delete("PlayerPrefs.txt");
		Run("tap options/buttonSoundOn", "tap options/buttonSoundOff", "tap options/buttonBack");
		Assert.False(File.Exists("PlayerPrefs.txt"));
		Assert.Equal("arena3", Current);
	}

	[Fact]
	public void RulesTurnPagesWithinBoundsAndReopenOnPageOne()
	{
		Run("tap main/buttonRules");
		// On page one the left button does nothing and prints nothing.
		Assert.Equal("", Run("tap rules/buttonLeft"));
		Run("tap rules/buttonRight");
		Assert.Equal(new[] { "rule2", "rule1_pushed", "rule2" },
			new[] { Look("rules/rulePage"), Look("rules/buttonRight"), Look("rules/buttonLeft") });
		// After 0.2 s the pushed look has worn off and the arrow shows the current page's look.
		Run("wait 0.2");
		Assert.Equal("rule2", Look("rules/buttonRight"));
		Run("tap rules/buttonRight", "wait 0.2");
		// Page three is the last: another right tap prints nothing and the page stays rule3.
		Assert.Equal("", Run("tap rules/buttonRight"));
		Assert.Equal("rule3", Look("rules/rulePage"));
		Run("tap rules/buttonLeft");
		Assert.Equal(new[] { "rule2", "rule1_pushed", "rule2" },
			new[] { Look("rules/rulePage"), Look("rules/buttonLeft"), Look("rules/buttonRight") });
		Run("tap rules/buttonBack");
		Assert.Equal("main", Current);
		Run("tap main/buttonRules", "wait 0.2");
		// Reopening the rules starts again on page one, with both arrows in its look.
		Assert.Equal(new[] { "rule1", "rule1", "rule1" },
			new[] { Look("rules/rulePage"), Look("rules/buttonLeft"), Look("rules/buttonRight") });
	}

	[Fact]
	public void PlayersSwitchesModeAndSideThenOkOpensPlayerSettings()
	{
		Run("tap main/buttonCustomMatch");
		Assert.Contains("[sound] buttonStamp", Run("tap players/buttonMultiplayer"));
		// Multiplayer clears both computer flags; in YouVsComputer the chosen side is human, so
		// right sets Player0ai and left sets Player1ai.
		Assert.False(Settings.Player0ai || Settings.Player1ai);
		Assert.Equal(new[] { "kettesmenu", "kettesmenu_pushed", "kettesmenu_ragsz", "kettesmenu_ragsz" },
			new[] { Look("players/buttonYouVsComputter"), Look("players/buttonMultiplayer"),
				Look("players/buttonChooseLeft"), Look("players/buttonChooseRight") });
		Run("tap players/buttonYouVsComputter", "tap players/buttonChooseRight");
		Assert.Equal(PlayerSetting.YouVsComputer, Settings.Players);
		Assert.True(Settings.Player0ai && !Settings.Player1ai);
		Assert.Equal(new[] { "kettesmenu_pushed", "kettesmenu", "kettesmenu", "kettesmenu_pushed" },
			new[] { Look("players/buttonYouVsComputter"), Look("players/buttonMultiplayer"),
				Look("players/buttonChooseLeft"), Look("players/buttonChooseRight") });
		Run("tap players/buttonChooseLeft");
		Assert.True(!Settings.Player0ai && Settings.Player1ai);
		Run("tap players/buttonBack");
		Assert.Equal("main", Current);
		// A custom match goes from players to playerSettings on Ok.
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		Assert.Equal("playerSettings", Current);
	}

	[Fact]
	public void EndMenuOkStartsANewMatchAndQuitGoesToMain()
	{
		StartQuickMatchWithMusic();
		// The match must have left its intro before endMenu is forced, so the restart by Ok is
		// seen going back to WaitingForIntroFinish.
		Assert.DoesNotContain("WaitingForIntroFinish", Run("show"));
		// As the match does at time up (a whole match is 5 minutes of frames).
		Menu.GetInstance().ActivateMenuScreen("endMenu");
		Run("tap endMenu/buttonOk");
		Assert.Equal("arena3", Current);
		string shown = Run("show");
		Assert.Contains("state WaitingForIntroFinish, score 00:00", shown);
		Assert.Contains("arena3/introHand0: hand", shown);

		Menu.GetInstance().ActivateMenuScreen("endMenu");
		Assert.Contains("active: main", Run("tap endMenu/buttonQuit"));
		Assert.Equal("main", Current);
	}

	[Fact]
	public void ScoreBoardOkAndQuitGoToMain()
	{
		// Each button starts from a freshly activated score screen and must play buttonRip, take
		// the pushed look and land on main.
		foreach (string button in new[] { "buttonOk", "buttonQuit" })
		{
			Menu.GetInstance().ActivateMenuScreen("score");
			Assert.Contains("[sound] buttonRip", Run("tap score/" + button));
			Assert.Equal("scoreboard_pushed", Look("score/" + button));
			Assert.Equal("main", Current);
		}
	}
}
