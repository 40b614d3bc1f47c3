/*
 * Exposes the world-space bounds of its object's collider.
 */
using UnityEngine;

public class BoundsProvider : MonoBehaviour {
	
	public Bounds MyBounds {
		get { return collider.bounds; }
	}
}
