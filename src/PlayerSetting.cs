/// <summary>
/// Whether a match pits one person against the computer or is multiplayer.
/// </summary>
public enum PlayerSetting {
	YouVsComputer, // 0
	Multiplayer // 1
};
