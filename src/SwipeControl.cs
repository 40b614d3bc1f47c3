/*
 * Turns a row of scene elements into a looping, physics-driven carousel that the user drags
 * sideways and taps to pick from. Awake wraps each element in a mover body on the swipeControlItem
 * layer and chains the movers into a ring of joints. It then spaces them evenly between the two
 * triggers and gives both triggers the shared item array and the spacing. ProcessInput turns drag
 * deltas into velocity changes on the movers and resolves taps by raycasting into that layer,
 * while the triggers recycle movers that slide past either end.
 */
using System;
using UnityEngine;

public class SwipeControl : MonoBehaviour {
	public Transform[] elements;
	public SwipeTrigger forwardTrigger;
	public SwipeTrigger backwardTrigger;

	public GameObject blobPrefab;

	/// <summary>
	/// NaN marks that no drag is in progress, so the first MoveOnMenu sample only records a point
	/// and applies no force.
	/// </summary>
	private Vector3 lastPoint = new Vector3(float.NaN, float.NaN, float.NaN);
	private Camera cam;
	private LayerMask swipeRaycastTo;

	protected SwipeItem[] items;
	protected SwipeItem selectedItem;

	private bool itemsInited;

	/// <summary>
	/// Assigning any value clears the selection; the assigned value itself is ignored.
	/// </summary>
	public bool IsSelected {
		get { return selectedItem != null; }
		set { selectedItem = null; }
	}

	/// <summary>
	/// Order matters: elements must exist before movers are built, and movers must be placed before
	/// the triggers receive the spacing.
	/// </summary>
	private void Awake() {
		swipeRaycastTo = new LayerMask();
		swipeRaycastTo.value = (1 << LayerMask.NameToLayer("swipeControlItem"));
		cam = Camera.main;

		CreateElements();
		CreateMovingItems();

		Vector3 offsetVector = PlaceMovingItems();

		itemsInited = true;

		forwardTrigger.forward = transform.forward;
		backwardTrigger.forward = transform.forward;

		forwardTrigger.items = items;
		backwardTrigger.items = items;

		forwardTrigger.offsetVector = offsetVector;
		backwardTrigger.offsetVector = -offsetVector;

		// Both triggers use the forward trigger's position because every mover was placed at its y
		// and z; movers differ only in x.
		forwardTrigger.referencePos = forwardTrigger.transform.position;
		backwardTrigger.referencePos = forwardTrigger.transform.position;
	}

	/// <summary>
	/// Empty hook that runs before the movers are built, so a subclass can fill elements here.
	/// </summary>
	protected virtual void CreateElements() {}

	/// <summary>
	/// Returns the wrapped element, not the mover; the integer Range excludes its upper bound, so
	/// the index stays within 0 to Length-1.
	/// </summary>
	public virtual object GetRandomItem() {
		return items[UnityEngine.Random.Range(0, items.Length)].GetUnabledGameObject();
	}

	/// <summary>
	/// Requires a selection, so call this only while IsSelected is true.
	/// </summary>
	public virtual object GetSelectedItem() {
		return selectedItem.GetUnabledGameObject();
	}

	/// <summary>
	/// Each mover keeps its element's index as n, which the triggers use to find its ring
	/// neighbours.
	/// </summary>
	private void CreateMovingItems() {
		items = new SwipeItem[elements.Length];
		for (int i = 0; i < elements.Length; i++) {
			GameObject currentObj = new GameObject("moveItem" + i);

			currentObj.transform.position = elements[i].position;
			currentObj.transform.Rotate(new Vector3(0, 90, 0));
			currentObj.transform.parent = transform;

			currentObj.AddComponent<Rigidbody>();
			currentObj.rigidbody.useGravity = false;
			currentObj.rigidbody.isKinematic = false;
			currentObj.rigidbody.drag = 0.8f;
			// Frozen Y and Z position and frozen rotation leave movement only along world x, so
			// only the x part of an applied force takes effect.
			currentObj.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

			SphereCollider col = currentObj.AddComponent<SphereCollider>();
			col.gameObject.layer = LayerMask.NameToLayer("swipeControlItem");
			col.radius = 0.3f;
			col.isTrigger = true;

			SwipeItem swipeItem = currentObj.gameObject.AddComponent<SwipeItem>();
			swipeItem.n = i;
			swipeItem.AddItem(elements[i].gameObject);
			items[i] = swipeItem;
		}

		// Links mover i to mover i+1 and the last mover back to mover 0, closing the ring.
		for (int i = 0; i < items.Length; i++) {
			ConfigurableJoint joint = items[i].gameObject.AddComponent<ConfigurableJoint>();
			if (i != items.Length - 1) {
				joint.connectedBody = items[i + 1].rigidbody;
			}
			else {
				joint.connectedBody = items[0].rigidbody;
			}
			Debug.Log(gameObject.name + 
					  ": " + 
					  items[i].gameObject.name +  
					  " connected to: " + 
					  joint.connectedBody
			);
			joint.angularXMotion = ConfigurableJointMotion.Locked;
			joint.angularYMotion = ConfigurableJointMotion.Locked;
			joint.angularZMotion = ConfigurableJointMotion.Locked;

			// Every link is rigid except the last one, which stays free and acts as the ring's
			// seam; the triggers move this free link as movers wrap.
			if (i != items.Length - 1){
				joint.xMotion = ConfigurableJointMotion.Locked;
				joint.yMotion = ConfigurableJointMotion.Locked;
				joint.zMotion = ConfigurableJointMotion.Locked;
			}
			else {
				joint.xMotion = ConfigurableJointMotion.Free;
				joint.yMotion = ConfigurableJointMotion.Free;
				joint.zMotion = ConfigurableJointMotion.Free;
			}

			// Projection snaps the connected bodies back once they drift more than 0.0001 units or
			// 1 degree from the joint's limits.
			joint.projectionMode = JointProjectionMode.PositionAndRotation;
			joint.projectionDistance = 0.0001f;
			joint.projectionAngle = 1;
			items[i].jointToAnother = joint;
		}
	}

	/// <summary>
	/// Spaces movers along x only, starting on the forward trigger: with triggers at x 0 and 4 and
	/// four movers, the step is 1, giving x 0, 1, 2, 3.
	/// </summary>
	private Vector3 PlaceMovingItems() {
		Vector3 diff = backwardTrigger.transform.position - forwardTrigger.transform.position;
		Vector3 offsetVector = new Vector3((diff / items.Length).x, 0, 0);

		for (int i = 0; i < items.Length; i++) {
			items[i].myTransform.position = forwardTrigger.transform.position + offsetVector*i;
		}
		return offsetVector;
	}
		
	/// <summary>
	/// Forgets the drag point and stops all movers; the second step is skipped until Awake has
	/// built them.
	/// </summary>
	public void ResetMovement() {
		lastPoint = new Vector3(float.NaN, float.NaN, float.NaN);
		if(!itemsInited) return;

		for (int i = 0; i < items.Length; i++) {
			if (items[i] != null) items[i].rigidbody.velocity = Vector3.zero;
		}
	}
		
	private void OnEnable() {
		ResetMovement();
		if(!itemsInited) return;

		for (int i = 0; i < items.Length; i++) {
			if (items[i].enabled == false) items[i].enabled = true;
		}
	}

	/// <summary>
	/// The null checks cover an array not yet built and movers Unity has already destroyed, which
	/// compare equal to null.
	/// </summary>
	private void OnDisable() {
		ResetMovement();
		if (items == null) return;

		for (int i = 0; i < items.Length; i++) {
			if (items[i] != null) if (items[i].enabled == true) items[i].enabled = false;
		}
	}

	/// <summary>
	/// Returns true only for a Tap that hits a mover or its element; drags and drag ends always
	/// return false.
	/// </summary>
	public bool ProcessInput(InputAction action, Vector3 point, Vector3 screenPoint) {
		if (action == InputAction.MoveOnMenu) {
			if (!float.IsNaN(lastPoint.x)) {
				Vector3 diff = point - lastPoint;
				// Only drag motion along the control's forward axis counts: a move of (0.3, 0,
				// 0.1) with forward (1, 0, 0) gives a force of 0.3.
				float force = Vector3.Dot(diff, transform.forward);
				AddForcesToItems(force);
			}
			lastPoint = point;
		}
		if (action == InputAction.MoveOnMenuEnded) {
			lastPoint = new Vector3(float.NaN, float.NaN, float.NaN);
		}
			
		// A miss leaves the hit collider null, so nothing is selected; if several movers match,
		// the last in array order wins.
		if (action == InputAction.Tap) {
			RaycastHit hit = RaycastToSwipeItems(screenPoint);
			SwipeItem selected = null;
			foreach (SwipeItem i in items) {
				if (i.IsItemHit(hit.collider)) selected = i;
			}
			if (selected != null) {
				selectedItem = selected;
				return true;
			}
			return false;
		}
		return false;
	}

	void AddForcesToItems(float force) {
		for (int i = 0; i < items.Length; i++) {
			// Movers already faster than 10 units per second (squared speed 100) get no further
			// push; VelocityChange adds the amount regardless of mass.
			if (items[i].rigidbody.velocity.sqrMagnitude < 100) {
				items[i].rigidbody.AddForce(transform.forward * force, ForceMode.VelocityChange);
			}
		}
	}

	/// <summary>
	/// Tests only colliders on the swipeControlItem layer, at unlimited distance.
	/// </summary>
	private RaycastHit RaycastToSwipeItems(Vector3 inputPosition) {
		Ray ray = cam.ScreenPointToRay(inputPosition);
		RaycastHit hit;
		Physics.Raycast(ray, out hit, float.PositiveInfinity, swipeRaycastTo);
		return hit;
	}

	/// <summary>
	/// Draws each mover's collider-sized sphere and its motion over the last physics step, scaled
	/// to unit length.
	/// </summary>
	public void OnDrawGizmos() {
		if (itemsInited) {
			Gizmos.color = Color.blue;
			for (int i = 0; i < items.Length; i++) {
				Gizmos.DrawSphere(items[i].myTransform.position, 0.3f);
				Gizmos.DrawLine(items[i].myTransform.position, items[i].myTransform.position + items[i].direction.normalized);
			}
		}
	}
}
