/*
 * Drives the player settings and quick match screens with the GameTest runner's scripted commands
 * (tap, down, move, up, wait, show) and checks the text that Run returns, the current screen and
 * the values stored in Settings. Most tests first tap through main and players to reach
 * playerSettings. There the pickers for one side appear in turn: look, then arena, then ball. Each
 * tap on an item plays a sound, stores the choice and brings up the next picker. Ok leads on to
 * arena3 once the pickers are done, and Back returns to players.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Xunit;

// Player settings (custom match), the swipe pickers and the quick match, as the example plays them.
public class PlayerSettingsTests : GameTest
{
	/// <summary>
	/// Prefix of every scene path on the player settings screen.
	/// </summary>
	const string Ps = "playerSettings/";

	/// <summary>Taps item 1 of a picker: look_blue, arena_ice or ball_red.</summary>
	string Pick(string picker) { return Run("tap " + Ps + picker + "/moveItem1"); }

	/// <summary>
	/// World x of a picker item, so the drag tests can compare where items ended up after a slide.
	/// </summary>
	static float X(string path) { return Scene.Find(Ps + path).position.x; }

	/// <summary>
	/// Name of the shared material on the renderer of the component's object, used here for the
	/// spawned ball.
	/// </summary>
	static string Material(Component c) { return c.GetComponent<MeshRenderer>().sharedMaterial.name; }

	[Fact]
	public void VsComputerSetsOnlyTheComputerDifficultyAndOpensTheLookPickerWithItsHint()
	{
		// Default mode: human on side 0 against the computer on side 1.
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		Assert.Contains("[sound] buttonStamp", Run("tap " + Ps + "button1Brutal"));
		// Side 0 is human here, so its difficulty button gives no output and leaves
		// Player0AiDifficulty at Easy.
		Assert.Equal("", Run("tap " + Ps + "button0Brutal"));
		// The Brutal button is stored as DifficultySetting.Hard.
		Assert.Equal(DifficultySetting.Hard, Settings.Player1AiDifficulty);
		Assert.Equal(DifficultySetting.Easy, Settings.Player0AiDifficulty);

		string shown = Run("show");
		Assert.Contains("button1Brutal: valasztomenu1Comp_pushed", shown);
		Assert.Contains("button1Easy: valasztomenu1Comp\n", shown);
		Assert.Contains("button0Brutal: valasztomenu0Player", shown);
		// Item 1 of the look picker carries look_blue, which Pick relies on.
		Assert.Contains("swipeControl0Players/moveItem1/swipeElement(Clone): look_blue", shown);
		Assert.Contains("button0Select: select0", shown);
		// At first side 0 shows only its look picker; the arena picker and every side 1 picker are
		// absent.
		Assert.DoesNotContain("swipeControl0Levels", shown);
		Assert.DoesNotContain("swipeControl1", shown);
	}

	[Fact]
	public void DraggingSlidesThePickerRoundAndATapStoresEachChoiceInTurn()
	{
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		// Two 2-unit steps from x -24 to -20, held 0.3 s before release, swipe the picker towards
		// +x.
		Run("down 0 -24,1.5,-14.5", "move 0 -22,1.5,-14.5", "move 0 -20,1.5,-14.5", "wait 0.3", "up 0");
		// Item 0 started at the forward end: it left it and came back behind the last one.
		Assert.True(X("swipeControl0Players/moveItem1") > -21.6f);
		// After the wrap, item 0 lies behind item 3 on x.
		Assert.True(X("swipeControl0Players/moveItem0") < X("swipeControl0Players/moveItem3"));

		Assert.Contains("[sound] playerSelect", Pick("swipeControl0Players"));
		Assert.Equal("look_blue", Settings.GetMaterial(0).name);
		Assert.Contains("swipeControl0Levels", Run("show"));
		Pick("swipeControl0Levels");
		Assert.Equal("arena_ice", Settings.arenaMeshRenderer.sharedMaterial.name);
		Assert.Contains("swipeControl0Ball", Run("show"));
		Pick("swipeControl0Ball");
		// The ball pick replaces the container's child rather than adding one, so exactly one ball
		// remains.
		Assert.Equal("ball_red", Material(Settings.ballContainer.transform.GetChild(0)));
		Assert.Equal(1, Settings.ballContainer.transform.childCount);
		// After the ball pick, no side 0 picker is left on screen.
		Assert.DoesNotContain("swipeControl0", Run("show"));
	}

	[Fact]
	public void OkOpensTheMatchOnlyOncePickedWithTheChoicesAndTheComputerSize()
	{
		Run("tap main/buttonCustomMatch", "tap players/buttonOk", "tap " + Ps + "button1Brutal");
		// Ok before any pick keeps the screen on playerSettings.
		Run("tap " + Ps + "button1Ok");
		Assert.Equal("playerSettings", Current);
		Pick("swipeControl0Players"); Pick("swipeControl0Levels"); Pick("swipeControl0Ball");
		string shown = Run("show");
		// Once all three are picked, the Ok button's look changes and the select button is gone.
		Assert.Contains("button1Ok: valasztomenu1Player", shown);
		Assert.DoesNotContain("button0Select", shown);

		Run("tap " + Ps + "button1Ok");
		shown = Run("show");
		Assert.Equal("arena3", Current);
		Assert.Contains("arena3/floor: arena_ice", shown);
		Assert.Contains("ball ball_red", shown);
		Assert.Contains("player0 FollowablePlayer look_blue", shown);
		// The computer piece gets some look other than the human's blue, and Brutal gives it a
		// scale of 1.3 on each axis.
		Assert.Matches("player1 AIPlayer look_\\w+ .* size \\(1.3, 1.3, 1.3\\)", shown);
		Assert.DoesNotContain("AIPlayer look_blue", shown);
	}

	[Fact]
	public void TwoPlayersEachPickALookAndOneOfBallOrArena()
	{
		Run("tap main/buttonCustomMatch", "tap players/buttonMultiplayer", "tap players/buttonOk");
		string shown = Run("show");
		Assert.Contains("button1Easy: valasztomenu1Player", shown);
		Assert.Contains("swipeControl1Players", shown);
		// Side 0 taps item 1 (look_blue) and side 1 item 2 (look_green), as the final asserts
		// confirm.
		Run("tap " + Ps + "swipeControl0Players/moveItem1", "tap " + Ps + "swipeControl1Players/moveItem2");
		// Seed 1 gives the ball to player 0 and the arena to player 1.
		shown = Run("show");
		Assert.Contains("swipeControl0Ball", shown);
		Assert.Contains("swipeControl1Levels", shown);
		Pick("swipeControl0Ball");
		// With only side 0 done, Ok stays on playerSettings until side 1 has picked its arena.
		Run("tap " + Ps + "button1Ok");
		Assert.Equal("playerSettings", Current);
		Pick("swipeControl1Levels");
		Run("tap " + Ps + "button1Ok");

		shown = Run("show");
		Assert.Contains("player0 FollowablePlayer look_blue", shown);
		Assert.Contains("player1 FollowablePlayer look_green", shown);
		Assert.Contains("floor: arena_ice", shown);
		Assert.Contains("ball ball_red", shown);
	}

	[Fact]
	public void BackReturnsToPlayersAndAnotherVisitStartsThePickersAndOkOver()
	{
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		Pick("swipeControl0Players"); Pick("swipeControl0Levels"); Pick("swipeControl0Ball");
		Run("tap " + Ps + "button0Back");
		Assert.Equal("players", Current);

		// On a second visit the pickers, Ok and the stored look start over, back at look_default.
		Run("tap players/buttonOk", "tap " + Ps + "button1Ok");
		Assert.Equal("playerSettings", Current);
		string shown = Run("show");
		Assert.Contains("swipeControl0Players", shown);
		Assert.Contains("button0Select: select0", shown);
		Assert.Equal("look_default", Settings.GetMaterial(0).name);
	}

	[Fact]
	public void QuickMatchGivesTwoPlayersDifferentPickerLooksBallAndArena()
	{
		// Quick match goes straight from players to arena3, with no player settings screen.
		Run("tap main/buttonQuickMatch", "tap players/buttonMultiplayer", "tap players/buttonOk");
		Assert.Equal("arena3", Current);
		string shown = Run("show");
		// Captures both looks from the two consecutive player lines of the show output.
		Match looks = Regex.Match(shown, "player0 FollowablePlayer (look_\\w+).*\n.*player1 FollowablePlayer (look_\\w+)");
		Assert.True(looks.Success, shown);
		Assert.NotEqual(looks.Groups[1].Value, looks.Groups[2].Value);
		Assert.DoesNotContain("look_default", shown);
		// Arena and ball are each one of three materials.
		Assert.Matches("floor: arena_(grass|ice|sand)", shown);
		Assert.Matches("ball ball_(white|red|black)", shown);
	}

	[Fact]
	public void HumanOnTheRightPicksOnSide1AndQuickGivesItAPickerLook()
	{
		// With the human on the right, picking happens on side 1, and side 0 shows its Easy
		// computer button pushed.
		Run("tap main/buttonCustomMatch", "tap players/buttonChooseRight", "tap players/buttonOk");
		string shown = Run("show");
		Assert.Contains("swipeControl1Players", shown);
		Assert.Contains("button1Select: select1", shown);
		Assert.Contains("button0Easy: valasztomenu0Comp_pushed", shown);
		Assert.DoesNotContain("swipeControl0", shown);

		// Back out to main and start a quick match; the human now on side 1 gets one of the four
		// picker looks.
		Run("tap " + Ps + "button0Back", "tap players/buttonBack", "tap main/buttonQuickMatch", "tap players/buttonOk");
		shown = Run("show");
		Assert.Matches("player0 AIPlayer", shown);
		Assert.Matches("player1 FollowablePlayer look_(red|blue|green|yellow)", shown);
	}

	[Fact]
	public void APickerWithFewerSelectablesThanMaterialsGivesTheTappedMaterial()
	{
		// Rebuilds the scene and empties the look picker's selectables before loading, then steps
		// once so the screens start.
		Runner.Clear();
		Scene.Build();
		MaterialSwipeControl look = Scene.Find(Ps + "swipeControl0Players").GetComponent<MaterialSwipeControl>();
		look.useSelectables = true;
		look.selectables = new Material[0];
		Runner.Load();
		Runner.Step();
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		Pick("swipeControl0Players");
		// An empty selectables list still yields the material of the tapped item.
		Assert.Equal("look_blue", Settings.GetMaterial(0).name);
	}

	[Fact]
	public void PickerTouchSelectsOnlyAnItemAndADragGoesRoundBackwardToo()
	{
		Run("tap main/buttonCustomMatch", "tap players/buttonOk");
		// Between two items: the picker takes the touch but selects nothing.
		Assert.DoesNotContain("playerSelect", Run("tap -21,1.5,-14.5"));
		// The stored look stays at its default.
		Assert.Equal("look_default", Settings.GetMaterial(0).name);

		// Drags from x -20 to -28, which is backward, then waits 3 s for the items to settle.
		Run("down 0 -20,1.5,-14.5", "move 0 -24,1.5,-14.5", "move 0 -28,1.5,-14.5", "wait 0.3", "up 0", "wait 3");
		// Item 3 left the backward end and came round in front of item 0.
		Assert.True(X("swipeControl0Players/moveItem3") > X("swipeControl0Players/moveItem0"));
		// The drag alone selects nothing, so the arena picker does not appear.
		Assert.DoesNotContain("swipeControl0Levels", Run("show"));

		// A touch held still for a second is still short enough to select, through a collider
		// off the items' layer in front of the item.
		GameObject front = new GameObject("front");
		front.AddComponent<BoxCollider>();
		// The collider sits 0.6 above item 2.
		front.transform.position = Scene.Find(Ps + "swipeControl0Players/moveItem2").position + new Vector3(0, 0.6f, 0);
		Run("down 1 " + Ps + "swipeControl0Players/moveItem2", "wait 1");
		Assert.Contains("playerSelect", Run("up 1"));
		// Item 2 carries look_green.
		Assert.Equal("look_green", Settings.GetMaterial(0).name);
	}
}
