/*
 * Freezes a rigidbody by saving its velocities and making it kinematic, and restores them on
 * Resume.
 */
using UnityEngine;

public class PauseableRigidbody : MonoBehaviour {

	public bool isPaused;
	
	private Vector3 pauseBallVelocity;
	private Vector3 pauseBallAngularVelocity;
	
	public void Pause() {
		isPaused = true;
		pauseBallVelocity = rigidbody.velocity;
		pauseBallAngularVelocity = rigidbody.angularVelocity;
		rigidbody.isKinematic = true;
	}
	
	public void Resume() {
		// Kinematic is cleared first so the restored velocities take effect.
		rigidbody.isKinematic = false;
		rigidbody.velocity = pauseBallVelocity;
		rigidbody.angularVelocity = pauseBallAngularVelocity;
		isPaused = false;
	}
}
