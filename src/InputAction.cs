/// <summary>
/// Kinds of interpreted input: taps, player placement and dragging, menu and control moves.
/// </summary>
public enum InputAction {
    Tap,
	TapOnIntroPlayer,
	TapOnBall,
	PutPlayer,
    HoldPlayer,
    MovePlayer,
    MovePlayerEnded,
	MoveOnMenu,
	MoveOnMenuEnded,
	TapOnControl,
	MoveOnControl,
	MoveOnControlEnded
};
