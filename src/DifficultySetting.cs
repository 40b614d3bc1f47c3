/// <summary>
/// Difficulty levels, ordered from easiest to hardest and numbered from zero.
/// </summary>
public enum DifficultySetting {
	Easy, // 0
	Normal, // 1
	Hard // 2
};
