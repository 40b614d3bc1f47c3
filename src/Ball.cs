using UnityEngine;

/// <summary>
/// The match ball. Its object also carries a Rigidbody, a SphereCollider, a PauseableRigidbody and
/// the tag "ball".
/// </summary>
public class Ball : MonoBehaviour {
	
	public float GetRadius() {
		return GetComponent<SphereCollider>().radius * transform.localScale.x;
	}
}
