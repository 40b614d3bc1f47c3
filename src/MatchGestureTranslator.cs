/*
 * Turns per-finger touch phases into InputAction calls on the MatchManager. Each touch is raycast
 * against the control layers, or against the layer mask and transform that an earlier tap's result
 * left in the finger's state. On Began, a tap is matched against pause controls, menu buttons, the
 * ball, intro players and already taken sides in that order, and otherwise puts down the player
 * for the half it landed on. Later phases then drag that player or a pulled control. Fingers stay
 * bound to players in a map until they end, and the noInput and waitForTouch flags can cut in
 * before any of this.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchGestureTranslator : GestureTranslator {
	
	private Dictionary<int,Player> playersByFingerID;
	protected MatchManager instance;
	
	private bool waitForTouch = false;
	private bool noInput = false;
	
	private int controlLayer;
	private int pullControlLayer;
	
	public MatchGestureTranslator(MatchManager instance) {
		this.instance = instance;
		
		raycastTo = new LayerMask();
		
		// Each layer index becomes one mask bit, so control and playerIntro hits are both accepted
		// by default.
		controlLayer = ((1 << LayerMask.NameToLayer("control")) | 
			(1 << LayerMask.NameToLayer("playerIntro")));
		
		pullControlLayer = ((1 << LayerMask.NameToLayer("pullControl")));
				
		raycastTo.value = controlLayer;
		
		// Capacity two, one entry per side's finger.
		playersByFingerID = new Dictionary<int,Player>(2, new IntEqualityComparer());
	}
	
	public void DontWaitForTouch() {
		waitForTouch = false;
	}
	
	public void WaitForTouch() {
		waitForTouch = true;
	}
	
	public void StartNoInput() {
		noInput = true;
	}
	
	public void EndNoInput() {
		noInput = false;
	}
	
	public override void ProcessInput(int fingerID, InputState state, InputPhase phase) {
		Vector3 worldCoords;
		
		// Every touch is dropped while input is off, before any raycast.
		if (noInput) {
			state.noProcess = true;
			return;
		}
		
		if (waitForTouch) {
			state.noProcess = true;
			// A finger held into the wait never reaches its Ended here, so its side is released now.
			RemoveFingerID(fingerID);
			// The first new touch during a wait becomes a plain Tap and ends the wait.
			if (phase == InputPhase.Began) {
				instance.ProcessInput(InputAction.Tap, null, Vector3.zero, state.lastPoint);
				waitForTouch = false;
			}
			return;
		}
		
		RaycastHit hitInfo;
		// A mask of -1 means no override, so the default control mask is used.
		if (state.constraints == null || state.constraints.layerMask == -1) {
			hitInfo = DoRaycast( state.lastPoint );
		} else {	
			hitInfo = DoRaycast(state.lastPoint, state.constraints.layerMask);
		}
		worldCoords = hitInfo.point;
		
		if (hitInfo.transform != null) {
			// A constraint bound to a transform keeps the finger acting only while it still hits
			// that transform.
			if (state.constraints == null || state.constraints.transform == null || 
				state.constraints.transform == hitInfo.transform) {
					
				Transform obj = hitInfo.transform;
											
				if (phase == InputPhase.Began) {
					
					// The first check that matches wins. Only pause controls keep the finger live,
					// storing the returned constraints for its later phases. The other matches
					// mark it noProcess.
					if (IsTapOnControl(obj)) {
						state.constraints = instance.ProcessInput(InputAction.TapOnControl, obj, worldCoords, state.lastPoint);
					} else if (IsTapOnBlockerControl(obj)) {
						instance.ProcessInput(InputAction.TapOnControl, obj, worldCoords, state.lastPoint);
						state.noProcess = true;
					} else if(IsTapOnBall(worldCoords)) {
						instance.ProcessInput(InputAction.TapOnBall, instance.ball.gameObject, worldCoords, state.lastPoint);
						state.noProcess = true;
					} else if (IsTapOnIntroPlayer(obj)) {
						instance.ProcessInput(InputAction.TapOnIntroPlayer, obj, worldCoords, state.lastPoint);
						state.noProcess = true;
					} else if (IsPlayerOnSide(worldCoords)) {
						state.noProcess = true;
					} else {
						// The finger is bound to the player of the half it touched, which is put
						// down and moved there at once.
						Player playerObj = GetPlayerByFingerID(fingerID, worldCoords);
						instance.ProcessInput(InputAction.PutPlayer, playerObj, worldCoords, state.lastPoint);
						instance.ProcessInput(InputAction.MovePlayer, playerObj, worldCoords, state.lastPoint);
					}
				}
		
				if (state.constraints != null && state.constraints.layerMask == pullControlLayer) {
					
					if (phase == InputPhase.Moved || phase == InputPhase.Unknown || phase == InputPhase.Stationary) {
						instance.ProcessInput(InputAction.MoveOnControl, obj, worldCoords, state.lastPoint);
						
					} else if (phase == InputPhase.Ended) {
						instance.ProcessInput(InputAction.MoveOnControlEnded, obj, worldCoords, state.lastPoint);
					}
					
				} else {
					// Outside a pull, only hits on the player control surface move a player.
					if (hitInfo.transform != instance.playerControl) {
						return;
					}
					if (phase == InputPhase.Moved || phase == InputPhase.Stationary || phase == InputPhase.Unknown) {
						Player playerObj = GetPlayerByFingerID(fingerID, worldCoords);
						var playerPosition = playerObj.transform.position;
						float innerRadius = Player.innerColliderRadius;
						
						// Holds the player on its own half at least innerColliderRadius from z =
						// 0: with a radius of 0.5, a player at z = -3 dragged to z = 0.2 is placed
						// at z = -0.5.
						if (playerPosition.z < 0)
							worldCoords = new Vector3(worldCoords.x, worldCoords.y, Mathf.Min(-innerRadius, worldCoords.z));
						else
							worldCoords = new Vector3(worldCoords.x, worldCoords.y, Mathf.Max(innerRadius, worldCoords.z));
						
						instance.ProcessInput(phase == InputPhase.Stationary ? InputAction.HoldPlayer : InputAction.MovePlayer, 
							playerObj, 
							worldCoords, 
							state.lastPoint);
						
					} else if (phase == InputPhase.Ended) {
						// Unbinding on Ended lets the finger's next touch pick a side afresh.
						Player playerObj = GetPlayerByFingerID(fingerID, worldCoords);
						instance.ProcessInput(InputAction.MovePlayerEnded, playerObj, worldCoords, state.lastPoint);
						RemoveFingerID(fingerID);
					}
				}
				
				
				
				return;
			}
		}
		// Losing the hit while pulling a control ends the pull on the constraint's transform and
		// drops the finger.
		if (state.constraints != null && state.constraints.layerMask == pullControlLayer) {
			instance.ProcessInput(InputAction.MoveOnControlEnded, state.constraints.transform, worldCoords, state.lastPoint);
			state.noProcess = true;
		}
	}
	
	private bool IsPlayerOnSide(Vector3 fullPos) {
		int id = MatchManager.GetPlayerIDByPosition(fullPos.z);
		// A side is taken once its player is in play or is AI-controlled.
		return instance.playersInGame.Contains(instance.players[id]) || instance.players[id] is AIPlayer;
	}
	
	private Player GetPlayerByFingerID(int fingerID, Vector3 fullPos) {
		// Only the first call binds by position. Later calls return the same player even if the
		// finger crosses the middle.
		if (!playersByFingerID.ContainsKey(fingerID)) {
			int id = MatchManager.GetPlayerIDByPosition(fullPos.z);
			playersByFingerID.Add(fingerID, instance.players[id]);
		}
		return playersByFingerID[fingerID];
	}	
	
	private void RemoveFingerID(int fingerID) {
		if (playersByFingerID.ContainsKey(fingerID)) {
			playersByFingerID.Remove(fingerID);
		}
	}
	
	/// <summary>
	/// Also empties the manager's list of players in play, so every side counts as free again.
	/// </summary>
	public void Clear() {
		playersByFingerID.Clear();
		instance.playersInGame.Clear();
	}
	
	private bool IsTapOnBlockerControl(Transform obj) {
		return (obj.name.StartsWith("buttonQuit") || obj.name.StartsWith("buttonResume") || obj.name.StartsWith("buttonOptions"));
	}
	
	private bool IsTapOnControl(Transform obj) {
		return (obj == instance.pause0 || obj == instance.pause1);
	}
	
	private bool IsTapOnIntroPlayer(Transform obj) {
		// Intro players are tappable only while the intro is still finishing.
		return (instance.MatchState == MatchState.WaitingForIntroFinish && 
			(obj == instance.players[0].transform || obj == instance.players[1].transform));
	}
	
	private bool IsTapOnBall(Vector3 worldCoords) {
		Vector3 ballPos = instance.ballTransform.position;
		// A ball below y = 0 is never tappable.
		if (ballPos.y < 0) {
			return false;
		}
		// Compares ground-plane distance only, so the ball's height does not matter. With a ball
		// radius of 0.3 and an inner radius of 0.5, taps within 0.8 count.
		float distanceX = Vector3.Distance(new Vector3(worldCoords.x,0,worldCoords.z), new Vector3(ballPos.x,0,ballPos.z));
		
		return (distanceX < instance.ball.GetRadius() + Player.innerColliderRadius);
	}
}
