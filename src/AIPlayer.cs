using UnityEngine;

/// <summary>
/// The computer piece. With the ball on its own half it goes for the ball from its own gate's side,
/// otherwise it guards a point between its gate and the ball. Its target stays inside the level and
/// on its own half.
/// </summary>
public class AIPlayer : FollowablePlayer {
	
	// Units per second for Easy, Normal and Hard.
	private static readonly float[] speeds = { 3f, 5f, 8f };
	
	public Ball ballObj;
	public Transform myGate;
	public Transform opponentGate;
	public int playerID;
	public Bounds levelBoundaries;
	
	private float speed;
	
	public void SetupDifficulty(DifficultySetting difficulty) {
		speed = speeds[(int)difficulty];
	}
	
	protected override void FixedUpdate() {
		if (IsFullyEnabled && !isPaused) {
			Vector3 position = transform.position;
			Vector3 ballPos = ballObj.transform.position;
			Vector3 goal;
			if (MatchManager.GetPlayerIDByPosition(ballPos.z) == playerID) {
				// From behind the ball it strikes through it toward the opponent's gate; otherwise
				// it first gets behind it.
				Vector3 toOpponent = (opponentGate.position - ballPos).normalized * (ballObj.GetRadius() + innerColliderRadius);
				bool behind = Vector3.Dot(position - ballPos, toOpponent) < 0;
				goal = behind ? ballPos + toOpponent : ballPos - toOpponent;
			} else {
				goal = myGate.position + (ballPos - myGate.position) * 0.3f;
			}
			goal.y = position.y;
			goal = Utils.Clamp(goal, levelBoundaries);
			if (playerID == 0) {
				goal = Utils.ClampZ(goal, levelBoundaries.min.z, -innerColliderRadius);
			} else {
				goal = Utils.ClampZ(goal, innerColliderRadius, levelBoundaries.max.z);
			}
			
			Vector3 step = goal - position;
			float maxStep = speed * Time.fixedDeltaTime;
			if (step.magnitude > maxStep) {
				step = step.normalized * maxStep;
			}
			Move(position + step);
		}
		base.FixedUpdate();
	}
}
