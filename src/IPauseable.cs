/// <summary>
/// Contract for objects that can be paused and later resumed.
/// </summary>
public interface IPauseable {

    void Pause();

    void Resume();
}
