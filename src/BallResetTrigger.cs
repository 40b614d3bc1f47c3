/*
 * Reports the ball out to the match manager when a "ball"-tagged collider enters.
 */
using UnityEngine;

public class BallResetTrigger : MonoBehaviour {
	private MatchManager match;
	
	private void Awake () {
		match = MatchManager.GetInstance();
	}
	
	private void OnTriggerEnter(Collider other) {
		if (other.tag=="ball") {
			match.BallOut();
		}
	}
}
