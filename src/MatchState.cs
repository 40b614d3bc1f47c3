/// <summary>
/// Match stages, from setup through intro and play to the wait after a goal.
/// </summary>
public enum MatchState {
    Init = 0,
    WaitingForIntroFinish = 1,
    WaitingForGameStart = 2,
    Playing = 3,
    WaitingAfterGoal = 4,
};
