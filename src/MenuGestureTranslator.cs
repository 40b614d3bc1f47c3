/*
 * Turns finger input into screen actions by raycasting against the menuControl layer. A hit on a
 * plain object goes to the owning GameScreen as a tap, while a hit on a SwipeControl yields move
 * events during the gesture and, at its end, a move-ended event plus a tap if the gesture was
 * short.
 */
using UnityEngine;

public class MenuGestureTranslator : GestureTranslator {
	
	private GameScreen instance;
	
	public MenuGestureTranslator(GameScreen instance) {
		this.instance = instance;
		raycastTo = new LayerMask();
		raycastTo.value = 1 << LayerMask.NameToLayer("menuControl");
	}
	
	override public void ProcessInput(int fingerID, InputState state, InputPhase phase) {
		if (phase == InputPhase.Unknown)
			return;
		
		RaycastHit hit = DoRaycast(state.lastPoint);

		if (hit.transform != null) {
			SwipeControl swiper = hit.transform.GetComponent<SwipeControl>();
			if (swiper == null) {
				instance.ProcessInput(InputAction.Tap, hit.transform, hit.point, state.lastPoint);
                state.noProcess = true;
			} else {
				
				// Created once for this input state, recording the first swipe control hit.
				if (state.constraints == null) {
					state.constraints = new RaycastConstraints();
					state.constraints.transform = hit.transform;
				}
				
				if (phase == InputPhase.Moved || phase == InputPhase.Stationary) {
					instance.ProcessInput(InputAction.MoveOnMenu, swiper, hit.point, state.lastPoint);
				} else if(phase == InputPhase.Ended) {
					instance.ProcessInput(InputAction.MoveOnMenuEnded, swiper, hit.point, state.lastPoint);
                    
                    // Short means under 15 units of travel or state.frames below a quarter of
                    // 1/fixedDeltaTime: with fixedDeltaTime 0.02 that bound is 12.5.
                    if (state.allDistanceTaken < 15f || state.frames < 1/Time.fixedDeltaTime/4) {
                        Debug.Log("This was short enough.");
                        instance.ProcessInput(InputAction.Tap, swiper, hit.point, state.lastPoint);
                    }
				}
			}
		} else {
            state.noProcess = true;
        }
	}
}
