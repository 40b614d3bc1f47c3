using System.Globalization;
using UnityEngine;
using Xunit;

// The match (issue 6), played from the example's commands. Pieces never push the ball (no
// collision response in the stand-in), so a test puts the ball where a hit would have sent it.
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

		string play = Run("wait 3", "show");
		Assert.Contains("state Playing, score 00:00, clock 04:57\n", play);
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

		Vector3 b = Match.ballTransform.position;
		Run(string.Format(CultureInfo.InvariantCulture, "tap {0},{1},{2}", b.x, b.y, b.z));
		Assert.True(Match.ballTransform.rigidbody.velocity.y < -4, "pushed " + Match.ballTransform.rigidbody.velocity);
	}

	[Fact]
	public void ComputerGoesForTheBallOnItsHalfElseGuardsItsGate()
	{
		Play();
		Run("wait 4");
		Transform ai = Match.players[1].transform;
		Assert.True(Vector3.Distance(ai.position, Match.ballTransform.position) < 0.8f, "ai " + ai.position);

		Throw(1, -2.5f, 0, 0);
		Run("wait 2");
		// A third of the way from its gate (0, 0.5, 5.5) to the ball.
		Assert.Equal(new Vector3(0.3f, 0.5f, 3.1f).ToString(), ai.position.ToString());
	}

	[Fact]
	public void GoalScoresShowsTheBannerShakesAndAfterATapServesAgain()
	{
		Play();
		Run("down 0 -1,0.5,-2");
		Throw(0, -4, 0, -8);
		string goal = Run("wait 0.5", "show");
		Assert.Contains("[sound] goal", goal);
		Assert.Contains("state WaitingAfterGoal, score 00:01", goal);
		Assert.Matches(@"player0 .* hidden", goal);
		Assert.Matches(@"player1 .* hidden", goal);
		Assert.True(Anim("goal1update", "Take 001").enabled);
		Assert.True(Anim("Main Camera", "camAnim_goal").enabled);

		string count = Run("up 0", "wait 1", "tap 0,0.5,2", "show");
		Assert.Contains("count 02", count);
		Assert.Equal(-1, Anim("goal1update", "Take 001").speed);
		string serve = Run("wait 2.5", "show");
		Assert.Equal(2, Count(count + serve, "[sound] beep"));
		Assert.Contains("state Playing, score 00:01", serve);
		Assert.Matches(@"player1 AIPlayer .* in play", serve);
		Assert.True(Match.ballTransform.rigidbody.velocity.x > 0);
	}

	[Fact]
	public void BallLongOnAHalfOutOfTheLevelOrInAResetTriggerIsServedOrPutBack()
	{
		Play();
		// 15 s on the computer's half: the pieces go off (a held one comes back), the ball is
		// served to the other half.
		string off = Run("down 0 -1,0.5,-2", "wait 14.8", "show");
		Assert.Matches(@"player1 .* hidden", off);
		Assert.Contains("Adding player!", off);
		string back = Run("wait 2", "show");
		Assert.Matches(@"ball \w+ at \(0, 0.5, -2.5\)", back);
		Assert.Matches(@"player0 .* in play", back);
		Run("up 0");

		Throw(3.2f, 1, 0, 0);
		Assert.DoesNotContain("ball is out", Run("wait 2.9"));
		Assert.Contains("Warning: ball is out! resetting.", Run("wait 0.2"));
		Assert.Equal(new Vector3(0, 0.5f, 2.5f), Match.ballTransform.position);

		// Out of the level but in a no-reset area behind a gate: left there.
		Throw(1.4f, 6.5f, 0, 0);
		Assert.DoesNotContain("ball is out", Run("wait 3.5"));

		Throw(5.5f, -1, 5, 0);
		Assert.Contains("ball is out", Run("wait 0.2"));
		Assert.True(Match.ballTransform.position.x < 1 && Match.ballTransform.position.z == -2.5f);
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
		Run("tap 0,0.5,-3", "wait 6", "down 0 -2,0.5,-2");
		Throw(0, -4, 0, -8);
		// Finger 0 held on the left piece at the goal, lifted in the wait, then put on the right
		// half moves the right piece.
		string after = Run("wait 0.5", "up 0", "tap 0,0.5,2", "wait 2.5", "down 0 2,0.5,2", "wait 0.1", "show");
		Assert.Matches(@"player0 .* hidden", after);
		Assert.Matches(@"player1 FollowablePlayer .* at \(2, 0.5, 2\) .* in play", after);
	}

	[Fact]
	public void GoalInTheRightGateCountsOnceForTheLeftWithASmallShakeAndWinsIt()
	{
		Play();
		Throw(0, 4, 0, 3);
		Assert.Contains("score 01:00", Run("wait 0.5", "show"));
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
