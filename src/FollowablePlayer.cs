using UnityEngine;

/// <summary>
/// The human piece: while fully enabled and not paused, its kinematic rigidbody goes to the last
/// Move point each fixed step.
/// </summary>
public class FollowablePlayer : Player {
	
	protected virtual void FixedUpdate() {
		if (IsFullyEnabled && !isPaused) {
			rigidbody.MovePosition(target);
		}
	}
}
