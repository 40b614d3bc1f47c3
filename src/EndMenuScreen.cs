/*
 * End-of-match screen offering a replay or a return to the main screen. Start snaps its slide clip
 * to the first frame; Show resets both buttons to their unpressed state and plays the clip
 * forward, and Unshow plays it backward. A tap on buttonOk or buttonQuit marks that button pushed
 * and asks Menu to switch screens, which calls Unshow here before showing the target.
 */
using UnityEngine;

public class EndMenuScreen : GameScreen
{

    GestureTranslator gestureTranslator;
    public override GestureTranslator GestureTranslator
    {
        get
        {
            return gestureTranslator;
        }
    }

    AnimWrapper slideIn;

    override public void Awake()
    {
        base.Awake();
        gestureTranslator = new MenuGestureTranslator(this);

        slideIn = new AnimWrapper(gameObject, WrapMode.Default);
    }

    public void Start()
    {
        // Rewinds the clip once at startup; later resets go through ToStartState and HideAndReset.
        slideIn.ResetImmediateToFirst("Take 001");
    }

    public override RaycastConstraints ProcessInput(InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        if (action != InputAction.Tap) return null;

        string g = (target as Transform).name;
        switch (g)
        {
            case "buttonOk":
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                multiStateButtons["buttonOk"].SetToState("strikebackmenu_pushed");
                // Replay goes straight to the screen registered as "arena3"; the pushed state
                // stays until Show resets it on the next visit.
                menu.ActivateMenuScreen("arena3");
                break;
            case "buttonQuit":
                menu.ActivateMenuScreen("main");
                multiStateButtons["buttonQuit"].SetToState("strikebackmenu_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                break;
            default:
                Debug.LogError("Unhandled menu: " + g);
                break;
        }

        return null;
    }

    override public void ToStartState()
    {
        slideIn.Stop("Take 001", true); //still visible
    }

    override public void HideAndReset()
    {
        slideIn.Stop("Take 001", true);
    }

    override public void Show()
    {
        multiStateButtons["buttonOk"].SetToOriginalState();
        multiStateButtons["buttonQuit"].SetToOriginalState();
        slideIn.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
    override public void Unshow()
    {
        slideIn.PlayBackwards("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
}
