/*
 * Detects movers leaving either end of the carousel and wraps them around to the far end. When a
 * mover exits outward, it is teleported one spacing beyond a ring neighbour. The free joint link
 * then moves, so the ring stays closed with a single loose seam.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class SwipeTrigger : MonoBehaviour {

	public Transform otherSpawn;
	private Vector3 cannotGoThrough;

	public Vector3 forward;
	public SwipeItem[] items;
	public Vector3 offsetVector;

	public Vector3 referencePos;

	void Awake() {
		// Kept kinematic so physics never moves the trigger itself.
		rigidbody.isKinematic = true;
		// Unit vector pointing away from the other spawn point; only exits along it cause a wrap.
		cannotGoThrough = (transform.position - otherSpawn.position).normalized;
	}

	void OnTriggerExit(Collider other) {
		if (other.name.StartsWith("moveItem")) {
			SwipeItem item = other.gameObject.GetComponent<SwipeItem>();

			// Movers leaving back toward the other end are ignored.
			if (Vector3.Dot(item.direction, cannotGoThrough) > 0) {
				// When moving along forward, this mover's own link becomes the free seam and it is
				// placed one offset past its predecessor; with four movers, mover 0 follows mover
				// 3.
				if (Vector3.Dot(item.direction, forward) > 0) {
					item.jointToAnother.xMotion = ConfigurableJointMotion.Free;
					item.jointToAnother.yMotion = ConfigurableJointMotion.Free;
					item.jointToAnother.zMotion = ConfigurableJointMotion.Free;
					int itemToConnect = item.n - 1;
					if (itemToConnect == -1) {
						itemToConnect = items.Length-1;
					}
					// The predecessor's link is detached during the teleport, then reattached and
					// locked at the new spacing.
					items[itemToConnect].jointToAnother.connectedBody = null;
					item.myTransform.position = new Vector3((items[itemToConnect].transform.position + offsetVector).x, referencePos.y, referencePos.z);
					items[itemToConnect].jointToAnother.connectedBody = item.rigidbody;

					items[itemToConnect].jointToAnother.xMotion = ConfigurableJointMotion.Locked;
					items[itemToConnect].jointToAnother.yMotion = ConfigurableJointMotion.Locked;
					items[itemToConnect].jointToAnother.zMotion = ConfigurableJointMotion.Locked;
				}
				else {
					// Otherwise the predecessor's link becomes the seam and this mover is placed
					// one offset past its successor, with index Length wrapping to 0.
					int itemToConnect = item.n - 1;

					if (itemToConnect == -1) {
						itemToConnect = items.Length-1;
					}
					items[itemToConnect].jointToAnother.xMotion = ConfigurableJointMotion.Free;
					items[itemToConnect].jointToAnother.yMotion = ConfigurableJointMotion.Free;
					items[itemToConnect].jointToAnother.zMotion = ConfigurableJointMotion.Free;

					itemToConnect = item.n + 1;
					if (itemToConnect == items.Length) {
						itemToConnect = 0;
					}
					item.jointToAnother.connectedBody = null;
					item.myTransform.position = new Vector3((items[itemToConnect].transform.position + offsetVector).x, referencePos.y, referencePos.z);
					item.jointToAnother.connectedBody = items[itemToConnect].rigidbody;
					item.jointToAnother.xMotion = ConfigurableJointMotion.Locked;
					item.jointToAnother.yMotion = ConfigurableJointMotion.Locked;
					item.jointToAnother.zMotion = ConfigurableJointMotion.Locked;
				}
			}
		}
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.01f);
		Gizmos.DrawLine(transform.position, transform.position + cannotGoThrough);
	}
}
