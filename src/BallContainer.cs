using UnityEngine;

/// <summary>
/// Holds the match ball as its child 0.
/// </summary>
public class BallContainer : MonoBehaviour {
	
	// A copy of the chosen ball (a picker's item, maybe inactive and non-kinematic) replaces the
	// current one.
	public void PrepareBallForUse(GameObject chosen) {
		GameObject ball = (GameObject)Instantiate(chosen);
		if (transform.childCount > 0) {
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
		ball.transform.parent = transform;
		ball.SetActiveRecursively(true);
		ResetBall();
	}
	
	// The ball waits, still and kinematic, at the match's waiting spawn.
	public void ResetBall() {
		Transform ball = transform.GetChild(0);
		ball.rigidbody.velocity = Vector3.zero;
		ball.rigidbody.angularVelocity = Vector3.zero;
		ball.rigidbody.isKinematic = true;
		ball.position = MatchManager.GetInstance().ballWaitSpawn.transform.position;
	}
}
