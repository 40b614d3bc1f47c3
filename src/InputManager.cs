/*
 * Each Update walks the frame's touches and keeps one InputState per finger id. A Began touch or
 * an unknown finger gets a fresh state, and any other touch adds to the state's distance and frame
 * count. Unless the state is marked noProcess, the finger, the state and the mapped phase go to
 * the current screen's translator.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each frame's touches, one gesture state per finger, to the current screen's gesture
/// translator.
/// </summary>
public class InputManager : MonoBehaviour {
	
	private Dictionary<int, InputState> states = new Dictionary<int, InputState>();
	
	private void Update() {
		foreach (Touch touch in Input.touches) {
			Vector3 point = new Vector3(touch.position.x, touch.position.y, 0);
			InputState state;
			// Because a Began touch always starts over, a reused finger id never inherits an
			// earlier gesture's distance or noProcess flag.
			if (touch.phase == TouchPhase.Began || !states.TryGetValue(touch.fingerId, out state)) {
				state = new InputState();
				state.lastPoint = point;
				states[touch.fingerId] = state;
			} else {
				state.allDistanceTaken += Vector3.Distance(state.lastPoint, point);
				state.frames++;
			}
			state.lastPoint = point;
			
			InputPhase phase = ToInputPhase(touch.phase);
			if (!state.noProcess) {
				Menu.GetInstance().currentGameScreen.GestureTranslator.ProcessInput(touch.fingerId, state, phase);
			}
			// The state is removed only after the translator has seen the Ended phase.
			if (phase == InputPhase.Ended) {
				states.Remove(touch.fingerId);
			}
		}
	}
	
	private static InputPhase ToInputPhase(TouchPhase phase) {
		switch (phase) {
		case TouchPhase.Began: return InputPhase.Began;
		case TouchPhase.Moved: return InputPhase.Moved;
		case TouchPhase.Stationary: return InputPhase.Stationary;
		default: return InputPhase.Ended; // Ended, and Canceled taken as Ended
		}
	}
}
