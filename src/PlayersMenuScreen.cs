/*
 * Runs the screen that chooses between playing against the computer and two-player mode, and in
 * the computer mode which side the human takes. Each tap writes Players or PlayerSideSelect into
 * MatchSettings and re-syncs all button looks from those values. OK normally opens the player
 * settings screen. When isQuick is set, it hides that screen instead, lets MatchSettings create a
 * random setting, and opens the arena directly. matchSettings comes from the menu in Start.
 */
using UnityEngine;

public class PlayersMenuScreen : GameScreen
{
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

    public override void Awake()
    {
        base.Awake();
        gestureTranslator = new MenuGestureTranslator(this);
        slideIn = new AnimWrapper(gameObject, WrapMode.Default);
    }

    public void Start()
    {
        matchSettings = menu.matchSettings;
    }

    void SetButtonsByMatchSettings()
    {
        // Only the two PlayerSetting cases are handled; any other value leaves the buttons as they
        // are.
        switch (matchSettings.Players)
        {
            case PlayerSetting.Multiplayer:
                // multiplayer pushed
                multiStateButtons["buttonYouVsComputter"].SetToState("kettesmenu");
                multiStateButtons["buttonMultiplayer"].SetToState("kettesmenu_pushed");
                // In multiplayer, neither side button is pushed; both get the separate
                // kettesmenu_ragsz state.
                multiStateButtons["buttonChooseLeft"].SetToState("kettesmenu_ragsz");
                multiStateButtons["buttonChooseRight"].SetToState("kettesmenu_ragsz");
                break;
            case PlayerSetting.YouVsComputer:
                multiStateButtons["buttonYouVsComputter"].SetToState("kettesmenu_pushed");
                multiStateButtons["buttonMultiplayer"].SetToState("kettesmenu");
                // A side value of 0 means left; any other value shows right as pushed.
                if (matchSettings.PlayerSideSelect == 0)
                {
                    multiStateButtons["buttonChooseLeft"].SetToState("kettesmenu_pushed");
                    multiStateButtons["buttonChooseRight"].SetToState("kettesmenu");
                }
                else
                {
                    multiStateButtons["buttonChooseLeft"].SetToState("kettesmenu");
                    multiStateButtons["buttonChooseRight"].SetToState("kettesmenu_pushed");
                }
                break;
        }
    }

    public override RaycastConstraints ProcessInput(
        InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        // Gestures other than taps are ignored and return null.
        if (action != InputAction.Tap)
        {
            return null;
        }

        string buttonName = (target as Transform).name;
        switch (buttonName)
        {
            case "buttonBack":
                multiStateButtons["buttonBack"].SetToState("kettesmenu_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                menu.ActivateMenuScreen("main");
                break;
            case "buttonYouVsComputter":
                matchSettings.Players = PlayerSetting.YouVsComputer;
                Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                SetButtonsByMatchSettings();
                break;
            case "buttonMultiplayer":
                matchSettings.Players = PlayerSetting.Multiplayer;
                Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                SetButtonsByMatchSettings();
                break;
            case "buttonChooseLeft":
                // The side choice is stored even in multiplayer, but the buttons show it only in
                // the computer mode.
                matchSettings.PlayerSideSelect = 0;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            case "buttonChooseRight":
                matchSettings.PlayerSideSelect = 1;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            case "buttonOk":
                multiStateButtons["buttonOk"].SetToState("kettesmenu_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                // Quick play skips the player settings screen: it is hidden, a random setting is
                // generated, and the arena screen is opened.
                if (matchSettings.isQuick)
                {
                    menu.HideMenuScreen("playerSettings");
                    matchSettings.CreateRandomSetting();
                    menu.ActivateMenuScreen("arena3");
                }
                else
                {
                    menu.ActivateMenuScreen("playerSettings");
                }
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
        // The buttons are synced from the stored settings, so a return to this screen shows the
        // earlier choices.
        SetButtonsByMatchSettings();
        // OK and Back lose the pushed look they kept from the previous exit.
        multiStateButtons["buttonOk"].SetToOriginalState();
        multiStateButtons["buttonBack"].SetToOriginalState();
        slideIn.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }

    public override void Unshow()
    {
        // The slide-in is played backwards to close the screen.
        slideIn.PlayBackwards("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
}
