/*
 * Shows the end-of-match score board. Its OK and Quit buttons both show the pushed look, play a
 * sound and return to the main menu. Start snaps the slide animation to its first frame. Show
 * restores both buttons and plays the slide-in, and Unshow plays it backwards.
 */
using UnityEngine;

public class ScoreMenuScreen : GameScreen
{
    GestureTranslator gestureTranslator;
    AnimWrapper slideIn;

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
        slideIn.ResetImmediateToFirst("Take 001");
    }

    public override RaycastConstraints ProcessInput(
        InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        // Only taps are handled; other gestures return null.
        if (action != InputAction.Tap)
        {
            return null;
        }

        string buttonName = (target as Transform).name;

        switch (buttonName)
        {
            case "buttonOk":
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                multiStateButtons["buttonOk"].SetToState("scoreboard_pushed");
                menu.ActivateMenuScreen("main");
                break;
            // Quit leads to the same main menu as OK; only the order of the look change and the
            // sound differs.
            case "buttonQuit":
                multiStateButtons["buttonQuit"].SetToState("scoreboard_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                menu.ActivateMenuScreen("main");
                break;
            default:
                Debug.LogError("Unhandled menu: " + buttonName);
                break;
        }
        return null;
    }

    public override void ToStartState()
    {
        slideIn.Stop("Take 001", true);
    }

    public override void HideAndReset()
    {
        slideIn.Stop("Take 001", true);
    }

    public override void Show()
    {
        // The pushed look from the previous exit is cleared before the screen slides in.
        multiStateButtons["buttonOk"].SetToOriginalState();
        multiStateButtons["buttonQuit"].SetToOriginalState();
        slideIn.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }

    public override void Unshow()
    {
        slideIn.PlayBackwards("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
}
