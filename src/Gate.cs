using UnityEngine;

/// <summary>
/// A player's own gate: a ball entering its trigger is a point for the other player.
/// </summary>
public class Gate : MonoBehaviour {
	
	public int playerID;
	private MatchManager match;
	
	private void Awake() {
		match = MatchManager.GetInstance();
	}
	
	private void OnTriggerEnter(Collider other) {
		if (other.tag == "ball") {
			int scorer = MatchManager.GetOpponentID(playerID);
			match.RegisterGoal(scorer, scorer, other.rigidbody.velocity.magnitude);
		}
	}
}
