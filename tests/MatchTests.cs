using System.Globalization;
using UnityEngine;
using Xunit;

// The match, played from the example's commands.
public class MatchTests : GameTest
{
	static MatchManager Match { get { return MatchManager.GetInstance(); } }

	// A quick match against the computer (right side), the piece tapped, 3-2-1, the serve.
	void Play()
	{
		Run("tap main/buttonQuickMatch", "tap players/buttonOk", "tap 0,0.5,-3", "wait 6");
	}

	static void Throw(float x, float z, float vx, float vz)
	{
		Match.ballTransform.position = new Vector3(x, 0.5f, z);
		Match.ballTransform.rigidbody.velocity = new Vector3(vx, 0, vz);
	}

	static string At(Vector3 p)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.x, p.y, p.z);
	}

	// The finger puts its side's piece 1.1 behind the ball, seen from the point (x, z), and moves it
	// through the ball toward that point, step by step (a faster move strikes harder).
	void Strike(int finger, float x, float z, float step)
	{
		Vector3 b = Match.ballTransform.position;
		Vector3 toward = (new Vector3(x, b.y, z) - b).normalized;
		Run("down " + finger + " " + At(b - toward * 1.1f));
		for (float d = 1.1f - step; d > -0.5f; d -= step) Run("move " + finger + " " + At(b - toward * d));
	}

	static AnimationState Anim(string obj, string clip)
	{
		return Match.transform.FindChild("animations").FindChild(obj).animation[clip];
	}

	static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	[Fact]
	public void MatchStartsWithTheIntroTapCountdownClockAndServe()
	{
		string intro = Run("tap main/buttonQuickMatch", "tap players/buttonOk", "show");
		Assert.Contains("state WaitingForIntroFinish", intro);
		Assert.Contains("arena3/introHand0: hand", intro);
		Assert.DoesNotContain("introHand1", intro);
		Assert.Contains("player0 FollowablePlayer " + Settings.GetMaterial(0).name + " at (0, 0.5, -3) size (1, 1, 1) shown", intro);
		Assert.Matches(@"player1 AIPlayer look_\w+ at \(0, 0.5, 3\) size \(0.7, 0.7, 0.7\) hidden", intro);

		string count = Run("tap 0,0.5,-3", "wait 1", "show");
		Assert.Contains("[sound] playerSelect", count);
		Assert.Contains("state WaitingForGameStart, score 00:00, clock __:__, count 03", count);
		string start = Run("wait 3", "show");
		Assert.Equal(3, Count(count + start, "[sound] beep"));
		Assert.Contains("[sound] play music\n[sound] start", start);
		Assert.Contains("clock 05:00\n", start);

		string play = Run("wait 1.3", "show");
		Assert.Contains("state Playing, score 00:00, clock 04:58\n", play);
		Assert.Matches(@"player1 AIPlayer .* in play", play);
		Vector3 v = Match.ballTransform.rigidbody.velocity;
		Assert.True(v.x > 0 && v.z > 0 && Match.ballTransform.position.z > 0, "served " + v);
	}

	[Fact]
	public void FingerPutsDragsAndLiftsItsSidesPieceAndTapPushesTheBall()
	{
		Play();
		Assert.Matches(@"player0 .* at \(1, 0.5, -2\) .* in play", Run("down 0 1,0.5,-2", "wait 0.1", "show"));
		// Dragged over the centre line it stays a radius off it; a finger on a half in play or on
		// the computer's half does nothing.
		string drag = Run("move 0 1,0.5,1", "down 1 -1,0.5,-3", "down 2 1,0.5,3", "wait 0.1", "show");
		Assert.Matches(@"player0 .* at \(1, 0.5, -0.5\) .* in play", drag);
		Assert.Single(Match.playersInGame);
		Assert.Matches(@"player0 .* hidden", Run("up 1", "up 2", "up 0", "show"));
		Assert.Empty(Match.playersInGame);
		((MatchGestureTranslator)Match.GestureTranslator).StartNoInput();
		Assert.Matches(@"player0 .* hidden", Run("down 1 1,0.5,-2", "wait 0.1", "up 1", "show"));
		((MatchGestureTranslator)Match.GestureTranslator).EndNoInput();

		Run("down 3 " + At(Match.ballTransform.position));
		Assert.True(Match.ballTransform.rigidbody.velocity.y < -4, "pushed " + Match.ballTransform.rigidbody.velocity);
		// The ball keeps to the table.
		Run("up 3", "wait 0.5");
		Assert.Equal(0.5f, Match.ballTransform.position.y);
	}

	[Fact]
	public void ComputerGoesForTheBallOnItsHalfElseGuardsItsGate()
	{
		Play();
		// Served into its half, the ball is struck back toward player 0's gate.
		Assert.True(Match.ballTransform.rigidbody.velocity.z < 0, "ball " + Match.ballTransform.rigidbody.velocity);

		Run("wait 5");
		// The ball at rest on the other half: a third of the way from its gate to the ball.
		Vector3 gate = Match.gates[1].transform.position;
		Vector3 guard = gate + (Match.ballTransform.position - gate) * 0.3f;
		Transform ai = Match.players[1].transform;
		Assert.True(Vector3.Distance(ai.position, guard) < 0.02f, "ai " + ai.position + ", guard " + guard);
	}

	[Fact]
	public void GoalScoresShowsTheBannerShakesAndAfterATapServesAgain()
	{
		Play();
		// Struck back by the computer, the ball rolls on player 0's half; the piece sends it at the
		// gate's mirror image in the right wall, so that it bounces past the computer into its gate.
		Run("wait 0.5");
		Strike(0, 5.5f, 5, 0.5f);
		string goal = Run("wait 0.5", "show");
		Assert.Contains("[sound] goal", goal);
		Assert.Contains("state WaitingAfterGoal, score 01:00", goal);
		Assert.Matches(@"player0 .* hidden", goal);
		Assert.Matches(@"player1 .* hidden", goal);
		Assert.True(Anim("goal0update", "Take 001").enabled);
		Assert.True(Anim("Main Camera", "camAnim_goal").enabled);

		string count = Run("up 0", "wait 1", "tap 0,0.5,2", "show");
		Assert.Contains("count 02", count);
		Assert.Equal(-1, Anim("goal0update", "Take 001").speed);
		string serve = Run("wait 2.5", "show");
		Assert.Equal(2, Count(count + serve, "[sound] beep"));
		Assert.Contains("state Playing, score 01:00", serve);
		Assert.Matches(@"player1 AIPlayer .* in play", serve);
		Assert.True(Match.ballTransform.rigidbody.velocity.x > 0);
	}

	[Fact]
	public void BallLongOnAHalfOutOfTheLevelOrInAResetTriggerIsServedOrPutBack()
	{
		Play();
		// 15 s at rest on player 0's half: the pieces go off (a held one comes back), the ball is
		// served to the other half.
		Throw(2.5f, -1, 0, 0);
		string off = Run("down 0 -1,0.5,-2", "wait 15", "show");
		Assert.Matches(@"player1 .* hidden", off);
		Assert.Contains("Adding player!", off);
		string back = Run("wait 2", "show");
		Assert.Matches(@"ball \w+ at \(0, 0.5, 2.5\)", back);
		Assert.Matches(@"player0 .* in play", back);
		Run("up 0");

		// Out of the level, behind a gate's no-reset area.
		Throw(0, 7.4f, 0, 0);
		Assert.DoesNotContain("ball is out", Run("wait 2.9"));
		Assert.Contains("Warning: ball is out! resetting.", Run("wait 0.2"));
		Assert.Equal(new Vector3(0, 0.5f, 2.5f), Match.ballTransform.position);

		// Out of the level but in a no-reset area behind a gate: left there.
		Throw(0.5f, 6.5f, 0, 0);
		Assert.DoesNotContain("ball is out", Run("wait 3.5"));

		// In the reset trigger behind the left gate: put back at once.
		Throw(0, -8.5f, 0, 0);
		Assert.Contains("ball is out", Run("wait 0.1"));
		Assert.Equal(new Vector3(0, 0.5f, -2.5f), Match.ballTransform.position);
	}

	[Fact]
	public void TimeUpPlaysEndFadesMusicShowsBothBannersOnATieThenTheEndMenu()
	{
		Play();
		// The 300 s clock run again with 2 s left, to keep the test short.
		Match.StopCoroutine("MeasureMatchTime");
		Match.StartCoroutine("MeasureMatchTime", 2);
		string end = Run("wait 2.1", "show");
		Assert.Contains("[sound] end", end);
		Assert.Contains("clock 00:00", end);
		Assert.True(Anim("winner0", "Take 001").enabled && Anim("winner1", "Take 001").enabled);
		Run("wait 3");
		Assert.Equal(-1, Anim("winner0", "Take 001").speed);
		Assert.Equal(-1, Anim("winner1", "Take 001").speed);
		string menu = Run("wait 1.5");
		Assert.Contains("active: endMenu", menu);
		Assert.Equal("endMenu", Current);
		Assert.Contains("[sound] stop music", menu);
	}

	[Fact]
	public void BothHumansTapTheirPiecesAndAFingerHeldThroughAGoalIsFreed()
	{
		Run("tap main/buttonQuickMatch", "tap players/buttonMultiplayer", "tap players/buttonOk");
		string one = Run("tap 0,0.5,3", "wait 1", "show");
		Assert.Contains("state WaitingForIntroFinish", one);
		Assert.Contains("introHand0", one);
		Assert.DoesNotContain("introHand1", one);
		// The served ball comes to rest on the right half; player 1 sends it off the right wall into
		// the left gate.
		Run("tap 0,0.5,-3", "wait 10", "down 0 -2,0.5,-2");
		Strike(1, 5.5f, -5, 0.5f);
		// Finger 0 held on the left piece at the goal, lifted in the wait, then put on the right
		// half moves the right piece.
		string after = Run("wait 0.5", "up 0", "up 1", "tap 0,0.5,2", "wait 2.5", "down 0 2,0.5,2", "wait 0.1", "show");
		Assert.Contains("score 00:01", after);
		Assert.Matches(@"player0 .* hidden", after);
		Assert.Matches(@"player1 FollowablePlayer .* at \(2, 0.5, 2\) .* in play", after);
	}

	[Fact]
	public void GoalInTheRightGateCountsOnceForTheLeftWithASmallShakeAndWinsIt()
	{
		Run("tap main/buttonQuickMatch", "tap players/buttonMultiplayer", "tap players/buttonOk", "tap 0,0.5,3", "tap 0,0.5,-3");
		// Left 15 s on the right half, the ball is served at rest to the left half, where player 0
		// pushes it softly into the right gate.
		Run("wait 23");
		Strike(0, 0, 5, 0.11f);
		Assert.Contains("score 01:00", Run("wait 1.5", "show"));
		Assert.True(Anim("goal0update", "Take 001").enabled && !Anim("goal1update", "Take 001").enabled);
		Assert.True(Anim("Main Camera", "camAnim_goal_small").enabled && !Anim("Main Camera", "camAnim_goal").enabled);
		Throw(0, -4, 0, -8);
		Assert.Contains("score 01:00", Run("wait 0.5", "show"));

		Match.StopCoroutine("MeasureMatchTime");
		Match.StartCoroutine("MeasureMatchTime", 1);
		Run("wait 1.1");
		Assert.True(Anim("winner0", "Take 001").enabled && !Anim("winner1", "Take 001").enabled);
	}

	[Fact]
	public void HardComputerOnTheLeftIsBiggerAndMusicOffStaysOff()
	{
		Run("tap main/buttonOptions", "tap options/buttonMusicOff", "tap options/buttonBack");
		Run("tap main/buttonQuickMatch", "tap players/buttonChooseRight");
		Settings.Player0AiDifficulty = DifficultySetting.Hard;
		string intro = Run("tap players/buttonOk", "show");
		Assert.Matches(@"player0 AIPlayer .* size \(1.3, 1.3, 1.3\) hidden", intro);
		Assert.Matches(@"player1 FollowablePlayer .* at \(0, 0.5, 3\) .* shown", intro);
		string start = Run("tap 0,0.5,3", "wait 6", "show");
		Assert.Contains("[sound] start", start);
		Assert.DoesNotContain("play music", start);
		Assert.Matches(@"player0 AIPlayer .* in play", start);
	}
}
