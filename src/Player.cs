using UnityEngine;

/// <summary>
/// A round piece on the table. It carries a SphereCollider, a MeshRenderer and a kinematic
/// Rigidbody. It may be created from an inactive prefab, so Enable activates it.
/// </summary>
public abstract class Player : MonoBehaviour, IPauseable {
	
	// The piece's own sphere collider radius, scale left out: a piece from an inactive prefab wakes
	// only when first shown, after the computer's pieces are scaled.
	public static float innerColliderRadius;
	
	public Color color;
	
	protected Vector3 target;
	protected bool isPaused;
	private bool isFullyEnabled;
	
	private Vector3 pauseVelocity;
	private Vector3 pauseAngularVelocity;
	private bool pauseKinematic;
	private int layerBeforeIntro;
	
	public bool IsFullyEnabled {
		get { return isFullyEnabled; }
	}
	
	protected void Awake() {
		innerColliderRadius = GetComponent<SphereCollider>().radius;
	}
	
	public void Move(Vector3 worldPoint) {
		target = worldPoint;
	}
	
	// Shows the piece; fully also turns its collider on and makes it follow Move.
	public void Enable(bool fully) {
		gameObject.SetActiveRecursively(true);
		collider.enabled = fully;
		isFullyEnabled = fully;
	}
	
	public void Disable() {
		isFullyEnabled = false;
		collider.enabled = false;
		gameObject.SetActiveRecursively(false);
	}
	
	public void Pause() {
		isPaused = true;
		pauseVelocity = rigidbody.velocity;
		pauseAngularVelocity = rigidbody.angularVelocity;
		pauseKinematic = rigidbody.isKinematic;
		rigidbody.isKinematic = true;
	}
	
	public void Resume() {
		if (!isPaused) return;
		rigidbody.isKinematic = pauseKinematic;
		rigidbody.velocity = pauseVelocity;
		rigidbody.angularVelocity = pauseAngularVelocity;
		isPaused = false;
	}
	
	// During the intro the shown piece is tapped through the "playerIntro" layer.
	public void EnableIntro() {
		layerBeforeIntro = gameObject.layer;
		gameObject.layer = LayerMask.NameToLayer("playerIntro");
		collider.enabled = true;
	}
	
	public void DisableIntro() {
		gameObject.layer = layerBeforeIntro;
	}
	
	public void SetMaterial(Material mat) {
		GetComponent<MeshRenderer>().material = mat;
	}
}
