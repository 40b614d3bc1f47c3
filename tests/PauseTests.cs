using System.Linq;
using Xunit;

// Pausing a quick match (player 0 human, player 1 the computer) with the slide-out panels.
public class PauseTests : GameTest
{
	const string Handle0 = "arena3/pause/pause0/arrowCollider";
	const string Plane = "arena3/pause/pausePlane: pausePlane";

	public PauseTests()
	{
		Run("tap main/buttonQuickMatch", "tap players/buttonOk", "tap 0,0.5,-3", "wait 6");
	}

	static MatchManager Match { get { return MatchManager.GetInstance(); } }

	// The state (with the clock), ball and piece lines of a show.
	static string Play(string shown)
	{
		return string.Join("\n", shown.Split('\n').Where(l => l.StartsWith("  state") || l.StartsWith("  ball")
			|| l.StartsWith("  player")));
	}

	string Open0()
	{
		return Run("down 0 " + Handle0, "move 0 arena3/pause/pause0EndPoint", "up 0", "show");
	}

	[Fact]
	public void AFingerOnAHandlePausesAndDragsThePanel()
	{
		Assert.DoesNotContain(Plane, Run("show"));
		string paused = Run("down 0 " + Handle0, "show");
		string dragged = Run("move 0 arena3/pause/pause0EndPoint", "wait 2", "show");

		Assert.Contains(Plane, paused);
		// The arrow, 1 right of the panel, is under the finger at the end point (x -0.5).
		Assert.Contains("pause0 at (-1.5, 1, -3)", dragged);
		Assert.Equal(Play(paused), Play(dragged));
		Assert.Contains("clock 04:58", dragged);
	}

	[Fact]
	public void ReleasingNearTheEndKeepsThePanelOpenAndNearTheStartResumes()
	{
		Open0();
		// Its spring pulls the released panel to the end point (x -0.5).
		string open = Run("wait 1", "show");
		Assert.Contains("pause0 at (-0.5, 1, -3)", open);
		Assert.Contains(Plane, open);

		string closed = Run("down 0 " + Handle0, "move 0 arena3/pause/pause0StartPoint", "up 0", "show");
		Assert.DoesNotContain(Plane, closed);
		// The ball goes on from where it stopped, with the speed it had.
		Assert.Equal(Play(open), Play(closed));
		Assert.False(Match.ballTransform.rigidbody.isKinematic);
		string later = Run("wait 1", "show");
		Assert.Contains("clock 04:57", later);
		Assert.Contains("pause0 at (-4.5, 1, -3)", later);
		Assert.NotEqual(Play(closed), Play(later));
	}

	[Fact]
	public void ResumeClosesThePanelAndResumes()
	{
		string open = Open0();
		string shown = Run("tap arena3/pause/pause0/buttonResume0", "show");

		Assert.DoesNotContain(Plane, shown);
		Assert.Contains("buttonResume0: pause_pushed", shown);
		string later = Run("wait 1", "show");
		Assert.Contains("buttonResume0: pause\n", later);
		Assert.Contains("pause0 at (-4.5, 1, -3)", later);
		Assert.NotEqual(Play(open), Play(later));
	}

	[Fact]
	public void QuitFadesTheMusicOutResetsTheMatchAndOpensTheMainMenu()
	{
		Open0();
		Assert.Contains("active: main", Run("tap arena3/pause/pause0/buttonQuit0"));

		Assert.Equal("main", Current);
		Assert.Equal(MatchState.Init, Match.MatchState);
		Assert.True(Match.players[0] == null && Match.players[1] == null);
		Assert.False(Scene.Find("arena3/pause/pausePlane").gameObject.active);
		Assert.Contains("[sound] stop music", Run("wait 5"));

		// A match started again before the fade-out ends keeps its music.
		Run("tap main/buttonQuickMatch", "tap players/buttonOk", "tap 0,0.5,-3", "wait 6");
		Open0();
		Run("tap arena3/pause/pause0/buttonQuit0", "tap main/buttonQuickMatch", "tap players/buttonOk", "tap 0,0.5,-3");
		Assert.DoesNotContain("stop music", Run("wait 6"));
		Assert.True(Sounds.GetInstance().gameMusic.isPlaying);
	}

	[Fact]
	public void OptionsOpensOverThePausedMatchAndBackReturnsToIt()
	{
		string paused = Open0();
		Assert.Contains("active: options", Run("tap arena3/pause/pause0/buttonOptions0"));
		Assert.Equal("options", Current);

		string back = Run("tap options/buttonBack", "wait 2", "show");
		Assert.Equal(Match.name, Current);
		Assert.Contains(Plane, back);
		Assert.Equal(Play(paused), Play(back));
	}

	[Fact]
	public void TheMatchResumesOnlyOnceBothPanelsAreClosed()
	{
		Open0();
		// A touch on the closed pause1 pulls it and closes it at once; pause0 is still out.
		Assert.Contains(Plane, Run("tap arena3/pause/pause1/arrowCollider", "show"));
		Assert.DoesNotContain(Plane, Run("tap arena3/pause/pause0/buttonResume0", "show"));
	}

	[Fact]
	public void WhilePausedAFingerOnAFreeHalfPutsNoPiece()
	{
		Open0();
		Assert.EndsWith("hidden", Play(Run("tap 1,0.5,-3", "show")).Split('\n')[2]);
	}
}
