using UnityEngine;

/// <summary>
/// Turns one finger's touches into a screen's input actions; the raycasts go from the main camera
/// through the touch point.
/// </summary>
public abstract class GestureTranslator {
	
	protected LayerMask raycastTo;
	
	protected RaycastHit DoRaycast(Vector3 screenPoint) {
		return DoRaycast(screenPoint, raycastTo);
	}
	
	// The hit's transform is null when nothing in the mask is hit.
	protected RaycastHit DoRaycast(Vector3 screenPoint, LayerMask mask) {
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		Physics.Raycast(ray, out hit, float.PositiveInfinity, mask);
		return hit;
	}
	
	public abstract void ProcessInput(int fingerID, InputState state, InputPhase phase);
}
