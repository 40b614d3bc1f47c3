/*
 * Tests game rules directly on bare GameObjects, without the runner's screens. Runner.Clear runs
 * in the constructor and in Dispose, so each test starts and ends with an empty scene. Each test
 * builds objects, sets their fields, calls Runner.Load, and then calls the component's methods or
 * Runner.Step. Digits and WithPlanes build counters whose displayed value can be read back from
 * their planes' material names.
 */
using System;
using UnityEngine;
using Xunit;

// Rules of the game that need no loaded screens.
public class RulesTests : IDisposable
{
	public RulesTests() { Runner.Clear(); }

	public void Dispose() { Runner.Clear(); }

	/// <summary>
	/// Material i is named "digit" + i, so a plane's material name shows which digit was set.
	/// </summary>
	static Material[] Digits()
	{
		Material[] digits = new Material[10];
		for (int i = 0; i < 10; i++) digits[i] = new Material { name = "digit" + i };
		return digits;
	}

	/// <summary>
	/// Creates a "counter" object with one MeshRenderer child per given name, and adds T only after
	/// those children exist.
	/// </summary>
	static T WithPlanes<T>(params string[] planes) where T : MonoBehaviour
	{
		GameObject go = new GameObject("counter");
		foreach (string plane in planes)
		{
			GameObject p = new GameObject(plane, typeof(MeshRenderer));
			p.transform.parent = go.transform;
		}
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Name of the material on the named child plane of the counter.
	/// </summary>
	static string Shown(Component counter, string plane)
	{
		return counter.transform.FindChild(plane).GetComponent<MeshRenderer>().material.name;
	}

	[Fact]
	public void PlayerModesSetTheComputerSides()
	{
		MatchSettings settings = new GameObject("matchSettings").AddComponent<MatchSettings>();
		// Defaults: side 0 is human and side 1 the computer.
		Runner.Load();
		Assert.False(settings.Player0ai);
		Assert.True(settings.Player1ai);

		// Side select 1 swaps which side the computer plays.
		settings.PlayerSideSelect = 1;
		Assert.True(settings.Player0ai);
		Assert.False(settings.Player1ai);

		// Multiplayer has no computer side.
		settings.Players = PlayerSetting.Multiplayer;
		Assert.False(settings.Player0ai || settings.Player1ai);

		// Back in YouVsComputer, the earlier side select of 1 still puts the computer on side 0.
		settings.Players = PlayerSetting.YouVsComputer;
		Assert.True(settings.Player0ai);
	}

	[Fact]
	public void CounterShowsTwoDigitsAlignsSingleOnesAndStopsAt99()
	{
		Counter counter = WithPlanes<Counter>("player0_1", "player0_2", "player1_1", "player1_2");
		counter.numberMaterials = Digits();
		counter.emptyMaterial = new Material { name = "empty" };
		counter.isAligned = true;
		Runner.Load();

		// Aligned single digits sit next to each other: 7 fills player0's second plane and 3
		// player1's first, with the outer planes empty.
		counter.SetByNumbers(7, 3);
		Assert.Equal(new[] { "empty", "digit7", "digit3", "empty" },
			new[] { Shown(counter, "player0_1"), Shown(counter, "player0_2"), Shown(counter, "player1_1"), Shown(counter, "player1_2") });

		// 123 is shown as 99.
		counter.SetByNumbers(42, 123);
		Assert.Equal(new[] { "digit4", "digit2", "digit9", "digit9" },
			new[] { Shown(counter, "player0_1"), Shown(counter, "player0_2"), Shown(counter, "player1_1"), Shown(counter, "player1_2") });

		counter.isAligned = false;
		// Unaligned, 5 is shown as 0 then 5.
		counter.SetByNumbers(5, 0);
		Assert.Equal("digit0", Shown(counter, "player0_1"));
		Assert.Equal("digit5", Shown(counter, "player0_2"));
	}

	[Fact]
	public void SimpleCounterTellsWhetherItChanged()
	{
		SimpleCounter counter = WithPlanes<SimpleCounter>("number1", "number2");
		counter.numberMaterials = Digits();
		Runner.Load();

		// Returns true when the shown value changes; 3 is shown as 0 then 3.
		Assert.True(counter.SetByNumber(3));
		Assert.Equal("digit0", Shown(counter, "number1"));
		Assert.Equal("digit3", Shown(counter, "number2"));
		Assert.False(counter.SetByNumber(3));
		// 250 is shown capped, with 9 as the first digit.
		Assert.True(counter.SetByNumber(250));
		Assert.Equal("digit9", Shown(counter, "number1"));
	}

	[Fact]
	public void ComputerPieceStaysOnItsHalfAndInTheLevel()
	{
		// Level spans x -3..3 and z -5..5, with gate0 at z -5 and gate1 at z 5.
		Bounds level = new Bounds(Vector3.zero, new Vector3(6, 2, 10));
		GameObject ballGO = new GameObject("ball", typeof(SphereCollider), typeof(Ball));
		Transform myGate = new GameObject("gate0").transform;
		myGate.position = new Vector3(0, 0, -5);
		Transform otherGate = new GameObject("gate1").transform;
		otherGate.position = new Vector3(0, 0, 5);
		GameObject piece = new GameObject("piece", typeof(Rigidbody), typeof(SphereCollider));
		piece.rigidbody.isKinematic = true;
		// The piece starts on gate0's half, at z -3.
		piece.transform.position = new Vector3(0, 0, -3);
		AIPlayer ai = piece.AddComponent<AIPlayer>();
		ai.ballObj = ballGO.GetComponent<Ball>();
		ai.myGate = myGate;
		ai.opponentGate = otherGate;
		ai.playerID = 0;
		ai.levelBoundaries = level;
		ai.SetupDifficulty(DifficultySetting.Hard);
		Runner.Load();
		ai.Enable(true);

		// The ball just over the centre line and then far outside the level: the piece follows it
		// but never crosses z = -radius nor leaves the level.
		foreach (Vector3 ballAt in new[] { new Vector3(1, 0, 0.2f), new Vector3(-1, 0, -0.3f), new Vector3(20, 0, -2) })
		{
			ballGO.transform.position = ballAt;
			for (int i = 0; i < 200; i++)
			{
				Runner.Step();
				Vector3 p = piece.transform.position;
				// Allows 1e-4 of rounding past -innerColliderRadius.
				Assert.True(p.z <= -Player.innerColliderRadius + 1e-4f, "crossed the centre line at " + p);
				Assert.True(level.Contains(p), "left the level at " + p);
			}
		}
		// After chasing the ball at x 20, the piece rests at the level's edge, x 3 (half the width
		// of 6).
		Assert.Equal(3f, piece.transform.position.x, 2);
	}
}
