/*
 * Wraps one carousel element inside a moving body. AddItem attaches the element and remembers its
 * colliders so that taps on it count. FixedUpdate records each physics step's displacement, which
 * the triggers read to tell which way the item is travelling.
 */
using UnityEngine;

public class SwipeItem : MonoBehaviour {
	public Vector3 direction;
	private Vector3 lastPosition;
	private GameObject item;
	public ConfigurableJoint jointToAnother;

	private Collider[] itemsColliders;

	public Transform myTransform;

	public int n;

	private void Awake() {
		lastPosition = transform.position;
		myTransform = transform;
	}

	/// <summary>
	/// An element body is made non-kinematic and pinned to the mover with a fixed joint, so both
	/// move together.
	/// </summary>
	public void AddItem(GameObject go) {
		item = go;
		if (item.rigidbody != null) {
			if (item.rigidbody.isKinematic) {
				Debug.Log("Kinematic rigidbody attached to swipeitem.");
				item.rigidbody.isKinematic = false;
			}
		}
		itemsColliders = item.GetComponentsInChildren<Collider>();
		item.transform.parent = transform;

		if (item.rigidbody != null) {
			var fj = gameObject.AddComponent<FixedJoint>();
			fj.connectedBody = item.rigidbody;
		}
	}

	public bool IsItemHit(Collider coll) {
		for (int i = 0; i < itemsColliders.Length; i++) {
			if (itemsColliders[i] == coll) return true;
		}
		if (coll == collider) return true;
		return false;
	}
		
	public GameObject GetUnabledGameObject() {
		return item;
	}

	public void FixedUpdate() {
		direction = transform.position - lastPosition;
		lastPosition = transform.position;
	}
}
