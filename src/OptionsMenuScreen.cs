/*
 * Runs the options screen, where music and sound effects are each switched by a pair of on/off
 * buttons. Show records the current flags, syncs both pairs to MatchSettings and plays the
 * slide-in. Each tap on a pair writes the flag and re-syncs every button. Back saves settings only
 * when a flag differs from the recorded value, then returns to the previous screen. matchSettings
 * is read from the menu in Start, so Show and ProcessInput depend on Start having run.
 */
using UnityEngine;

public class OptionsMenuScreen : GameScreen
{
    AnimWrapper slideIn;
    MatchSettings matchSettings;
    GestureTranslator gestureTranslator;
    /// <summary>
    /// soundOrig and musicOrig hold the values recorded in Show. For example, if music is switched
    /// off and then on again, musicOrig still equals MusicOn, so Back skips SaveSettings.
    /// </summary>
    bool soundOrig;
    bool musicOrig;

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

    /// <summary>
    /// Exactly one button of each pair is pushed. With MusicOn true, buttonMusicOn is pushed and
    /// buttonMusicOff is plain; with false, the reverse.
    /// </summary>
    void SetButtonsByMatchSettings()
    {
        multiStateButtons["buttonMusicOn"].SetToState(
            matchSettings.MusicOn ? "optionsmenu_pushed" : "optionsmenu");
        multiStateButtons["buttonMusicOff"].SetToState(
            matchSettings.MusicOn ? "optionsmenu" : "optionsmenu_pushed");
        multiStateButtons["buttonSoundOn"].SetToState(
            matchSettings.SoundEffectsOn ? "optionsmenu_pushed" : "optionsmenu");
        multiStateButtons["buttonSoundOff"].SetToState(
            matchSettings.SoundEffectsOn ? "optionsmenu" : "optionsmenu_pushed");
    }

    public override RaycastConstraints ProcessInput(
        InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        // Only taps are handled; every other gesture returns null without any effect.
        if (action != InputAction.Tap)
        {
            return null;
        }

        // The tap target is expected to be a Transform, and its object name picks the handler.
        string buttonName = (target as Transform).name;
        switch (buttonName)
        {
            case "buttonBack":
                if (soundOrig != matchSettings.SoundEffectsOn ||
                    musicOrig != matchSettings.MusicOn)
                {
                    matchSettings.SaveSettings();
                }
                multiStateButtons["buttonBack"].SetToState("optionsmenu_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                menu.GoPreviousMenuScreen();
                break;
            case "buttonMusicOn":
                matchSettings.MusicOn = true;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            case "buttonMusicOff":
                matchSettings.MusicOn = false;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            case "buttonSoundOn":
                matchSettings.SoundEffectsOn = true;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            case "buttonSoundOff":
                matchSettings.SoundEffectsOn = false;
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                SetButtonsByMatchSettings();
                break;
            // These names match label objects, which accept taps without an action or an error
            // log.
            case "buttonMusic":
            case "buttonSound":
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
        // The flags are recorded before any tap so that Back can tell whether anything changed.
        soundOrig = matchSettings.SoundEffectsOn;
        musicOrig = matchSettings.MusicOn;
        SetButtonsByMatchSettings();
        // Show clears the pushed look that Back left on buttonBack during the previous exit.
        multiStateButtons["buttonBack"].SetToOriginalState();
        slideIn.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }

    public override void Unshow()
    {
        slideIn.PlayBackwards("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }
}
