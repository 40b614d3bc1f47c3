using UnityEngine;

/// <summary>
/// One finger's gesture, from the frame it began.
/// </summary>
public class InputState {
	public Vector3 lastPoint; // screen point
	public RaycastConstraints constraints;
	public bool noProcess; // set once the gesture is used up; its later phases are dropped
	public float allDistanceTaken; // screen distance moved since it began
	public int frames; // frames since it began
}
