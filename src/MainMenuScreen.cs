/*
 * Main menu: each button tap plays a sound, shows the button pushed and then changes screen
 * through Menu, sets the quick or custom match flag before the player screen, opens a store
 * search, or quits. Its "Take 001" clip runs backward in Show and forward in Unshow, the reverse
 * of the other screens. Start initialises AppFlood, which buttonExit tears down before the
 * application quits.
 */
using UnityEngine;

public class MainMenuScreen : GameScreen {

    GestureTranslator gestureTranslator;
    public override GestureTranslator GestureTranslator {
        get {
            return gestureTranslator;
        }
    }
		
	AnimWrapper mainOpen;

	MatchSettings matchSettings;
		
	override public void Awake() {
        base.Awake();
		
        gestureTranslator = new MenuGestureTranslator(this);
		mainOpen = new AnimWrapper(gameObject, WrapMode.Default);
		// Indexes multiStateButtons, so it must follow base.Awake.
		multiStateButtons["buttonScore"].Off();
	}
	
	public void Start() {
		AppFlood.init(AppFlood.CrossPromotionConfig.PANEL_LANDSCAPE);
		
		// Taken in Start because Menu fills matchSettings in its own Awake.
		matchSettings = menu.matchSettings;
		
	}
	
	public override RaycastConstraints ProcessInput(InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords) {
		if (action != InputAction.Tap) return null;
		
		string g = (target as Transform).name;
		switch (g) {
			case "buttonCredits":
				multiStateButtons["buttonCredits"].SetToState("startmenu2pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				menu.ActivateMenuScreen("credits");
				break;
			case "buttonExit":
				multiStateButtons["buttonExit"].SetToState("startmenu1pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				AppFlood.destroy();
				Application.Quit();
				break;
			case "buttonOptions":
				multiStateButtons["buttonOptions"].SetToState("startmenu1pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				menu.ActivateMenuScreen("options");
				break;
			case "buttonQuickMatch":
				// Quick and custom match lead to the same "players" screen and differ only by this
				// flag.
				matchSettings.isQuick = true;
				multiStateButtons["buttonQuickMatch"].SetToState("startmenu1pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				menu.ActivateMenuScreen("players");
				break;
			case "buttonCustomMatch":
				matchSettings.isQuick = false;
				multiStateButtons["buttonCustomMatch"].SetToState("startmenu1pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				menu.ActivateMenuScreen("players");
				break;
			case "buttonRules":
                multiStateButtons["buttonRules"].SetToState("startmenu2pushed");
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				menu.ActivateMenuScreen("rules");
				break;
			case "buttonMoreGames":
				// Cancels a revert still pending from an earlier tap so it cannot fire in the
				// middle of this one; the coroutine is started by name so it can be stopped by
				// name.
				StopCoroutine("LateSetToState");
				multiStateButtons["buttonMoreGames"].SetToState("startmenu2pushed");
                // This screen stays shown after the tap, so unlike the other buttons, which keep
                // their pushed state until Show resets them, this one goes back to "startmenu2"
                // after 0.2 s. The string form of StartCoroutine takes one argument, hence the
                // array.
                StartCoroutine("LateSetToState", new object[] { multiStateButtons["buttonMoreGames"], "startmenu2" } );
				Sounds.GetInstance().PlayRandomEffect("buttonRip");
				Application.OpenURL("market://search?q=Sample+Publisher");
				break;
			default:
				Debug.LogError("Unhandled menu: " + g);
				break;
		}

		return null;
	}

    private System.Collections.IEnumerator LateSetToState(object[] objs)
    {
        // Unpacks the array built in ProcessInput: the button first, then the state name.
        MultiStateButton button = (MultiStateButton)objs[0];
        string state = (string)objs[1];
        yield return new WaitForSeconds(0.2f);
        button.SetToState(state);
    }
	
    override public void ToStartState()
    {
        mainOpen.Stop("Take 001", true);
    }

	override public void HideAndReset() {
        mainOpen.Stop("Take 001", true);
	}
	
	override public void Show() {
		multiStateButtons["buttonQuickMatch"].SetToOriginalState();
		multiStateButtons["buttonRules"].SetToOriginalState();
        multiStateButtons["buttonMoreGames"].SetToOriginalState();
		multiStateButtons["buttonCustomMatch"].SetToOriginalState();
		multiStateButtons["buttonCredits"].SetToOriginalState();
		multiStateButtons["buttonExit"].SetToOriginalState();
		multiStateButtons["buttonOptions"].SetToOriginalState();
		multiStateButtons["buttonScore"].SetToOriginalState();
        mainOpen.PlayBackwards("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
	}
	override public void Unshow() {
        mainOpen.Play("Take 001");

        Sounds.GetInstance().PlayRandomEffect("boxOpen");
	}
}
