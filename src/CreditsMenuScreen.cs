/*
 * Credits screen that slides in over the menu and returns to the main screen when its back button
 * is tapped. Menu calls ToStartState at startup, then Show and Unshow as screens change, and
 * routes taps here through the MenuGestureTranslator built in Awake; all four drive the same "Take
 * 001" clip on this object.
 */
using UnityEngine;

public class CreditsMenuScreen : GameScreen {

    AnimWrapper slideIn;

    MatchSettings matchSettings;

    GestureTranslator gestureTranslator;
    public override GestureTranslator GestureTranslator
    {
        get
        {
            return gestureTranslator;
        }
    }

    override public void Awake()
    {
        base.Awake();
        gestureTranslator = new MenuGestureTranslator(this);
           
        slideIn = new AnimWrapper(gameObject, WrapMode.Default);
    }

    public void Start () {
        // Read in Start rather than Awake because Menu assigns matchSettings in its own Awake,
        // which may run after this one.
        matchSettings = menu.matchSettings;
    }

    public override RaycastConstraints ProcessInput(InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        // Any action other than a tap is ignored, and every path returns null.
        if (action != InputAction.Tap) return null;

        string g = (target as Transform).name;
        switch (g)
        {
            case "buttonBack":
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                menu.ActivateMenuScreen("main");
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

	override public void HideAndReset() {
        slideIn.Stop("Take 001", true);
	}
	
	override public void Show() {
        multiStateButtons["buttonBack"].SetToOriginalState();
        
        slideIn.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
	}
	override public void Unshow() {
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
        slideIn.PlayBackwards("Take 001");
	}
}
