/// <summary>
/// Touch phases as distinct single-bit flags, so they can be combined in one mask.
/// </summary>
public enum InputPhase {
    Began = 1,
    Unknown = 1 << 1,    
	Moved = 1 << 2,
	Stationary = 1 << 3,
	Ended = 1 << 4
};
