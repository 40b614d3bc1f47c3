/*
 * Pages through rule images: ruleIndex selects a material from ruleMaterials and shows it on
 * ruleRenderer, and the arrow buttons step the index, stopping at either end. On each step the
 * opposite arrow switches at once to a state named after the new page's material. The tapped arrow
 * shows rule1_pushed and switches to that same state 0.2 seconds later through a coroutine. The
 * arrow buttons therefore need a state for each rule material's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RulesMenuScreen : GameScreen
{
    GestureTranslator gestureTranslator;

    AnimWrapper slideIn;
    public Material[] ruleMaterials;
    public MeshRenderer ruleRenderer;
    /// <summary>
    /// Kept between 0 and ruleMaterials.Length - 1; Show and ToStartState reset it to 0.
    /// </summary>
    private int ruleIndex;

    public override GestureTranslator GestureTranslator
    {
        get
        {
            return gestureTranslator;
        }
    }

    public override void Awake()
    {
        base.Awake();
        gestureTranslator = new MenuGestureTranslator(this);
        slideIn = new AnimWrapper(gameObject, WrapMode.Default);
    }

    public void Start()
    {
        // The slide animation is snapped to its first frame so the screen starts in its hidden
        // pose.
        slideIn.ResetImmediateToFirst("Take 002");
    }

    public override RaycastConstraints ProcessInput(
        InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        if (action != InputAction.Tap)
        {
            return null;
        }

        string buttonName = (target as Transform).name;

        switch (buttonName)
        {
            case "buttonBack":
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                multiStateButtons["buttonBack"].SetToState("rule1_pushed");
                menu.ActivateMenuScreen("main");
                break;
            case "buttonLeft":
                // On the first page, a left tap is ignored without a sound.
                if (ruleIndex == 0)
                {
                    // don't handle input
                    return null;
                }
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                --ruleIndex;
                ruleRenderer.material = ruleMaterials[ruleIndex];
                multiStateButtons["buttonRight"].SetToState(ruleMaterials[ruleIndex].name);
                multiStateButtons["buttonLeft"].SetToState("rule1_pushed");
                // Stopping by name cancels a pending delayed switch, so an older switch cannot
                // land after a newer tap.
                StopCoroutine("LateSetToState");
                // StartCoroutine with a method name takes a single argument, so the button and the
                // state are packed into an object array.
                StartCoroutine("LateSetToState",
                    new object[] { multiStateButtons["buttonLeft"], 
                                   ruleMaterials[ruleIndex].name 
                });
                break;
            case "buttonRight":
                // On the last page, a right tap is ignored.
                if (ruleIndex == ruleMaterials.Length - 1)
                {
                    // don't handle input
                    return null;
                }
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                ++ruleIndex;
                ruleRenderer.material = ruleMaterials[ruleIndex];
                multiStateButtons["buttonLeft"].SetToState(ruleMaterials[ruleIndex].name);
                StopCoroutine("LateSetToState");
                multiStateButtons["buttonRight"].SetToState("rule1_pushed");
                StartCoroutine("LateSetToState",
                    new object[] { multiStateButtons["buttonRight"], 
                                   ruleMaterials[ruleIndex].name 
                });
                break;
            default:
                Debug.LogError("Unhandled menu: " + buttonName);
                break;
        }
        return null;
    }

    /// <summary>
    /// Unpacks the button and the state, waits 0.2 seconds of scaled game time, then applies the
    /// state.
    /// </summary>
    private IEnumerator LateSetToState(object[] objs)
    {
        MultiStateButton button = (MultiStateButton)objs[0];
        string state = (string)objs[1];

        yield return new WaitForSeconds(0.2f);
        button.SetToState(state);
    }

    public override void ToStartState()
    {
        slideIn.Stop("Take 002", true);
        enabled = false;

        ruleIndex = 0;
        ruleRenderer.material = ruleMaterials[ruleIndex];
    }

    public override void HideAndReset()
    {
        slideIn.Stop("Take 002", true);
    }

    public override void Show()
    {
        // A pending delayed switch is stopped first so it cannot overwrite the restored looks
        // below.
        StopCoroutine("LateSetToState");
        multiStateButtons["buttonBack"].SetToOriginalState();
        multiStateButtons["buttonLeft"].SetToOriginalState();
        multiStateButtons["buttonRight"].SetToOriginalState();
        ruleIndex = 0;
        // Every opening starts again on the first rule page.
        ruleRenderer.material = ruleMaterials[ruleIndex];
        slideIn.Play("Take 002");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }

    public override void Unshow()
    {
        slideIn.PlayBackwards("Take 002");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
}
