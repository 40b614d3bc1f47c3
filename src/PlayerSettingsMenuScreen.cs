/*
 * Runs the per-player setup screen, where each side steps through a sequence of swipe selectors
 * and an AI side also picks a difficulty. Show builds each player's sequence from MatchSettings,
 * syncs the difficulty buttons, and then ResetSwipeControls activates the first selector of each
 * sequence. When a selector finishes a choice, ProcessInput writes the item into MatchSettings,
 * moves that player to the next selector, and HandleScrollSelects updates the blinking indicators.
 * Once both sequences are used up, OK becomes pushable and opens the arena screen. The
 * current-swipe index starts at -1 and ends equal to the sequence length.
 */
using System;
using UnityEngine;

public class PlayerSettingsMenuScreen : GameScreen
{
    GestureTranslator gestureTranslator;
    AnimWrapper mainOpen;
    AnimWrapper select0;
    AnimWrapper select1;
    MatchSettings matchSettings;

    public SwipeControl swipe0Ball;
    public SwipeControl swipe1Ball;
    public MaterialSwipeControl swipe0Level;
    public MaterialSwipeControl swipe1Level;
    public MaterialSwipeControl swipe0Player;
    public MaterialSwipeControl swipe1Player;

    public GameObject button0Select;
    public GameObject button1Select;

    /// <summary>
    /// The order of the entries in these arrays is the order in which that player makes choices.
    /// Show rebuilds them each time.
    /// </summary>
    SwipeControl[] player0Swipes;
    /// <summary>
    /// The index of the player's active selector: -1 before the first one, and equal to the array
    /// length once all are done.
    /// </summary>
    int player0CurrentSwipe;
    SwipeControl[] player1Swipes;
    int player1CurrentSwipe;
    /// <summary>
    /// Set true once a player's sequence is exhausted. An empty sequence (the AI side) becomes true
    /// as soon as the first advance runs.
    /// </summary>
    bool player0SwipesSelected;
    bool player1SwipesSelected;
    /// <summary>
    /// Gates the OK button. Only HandleScrollSelects sets it true, and only Show clears it.
    /// </summary>
    bool okPushable = false;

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
        mainOpen = new AnimWrapper(gameObject, WrapMode.Default);
        // These wrappers loop the indicator animations shown while a side still has choices to
        // make.
        select0 = new AnimWrapper(button0Select, WrapMode.Loop);
        select1 = new AnimWrapper(button1Select, WrapMode.Loop);
    }

    void Start()
    {
        matchSettings = menu.matchSettings;
    }

    /// <summary>
    /// Shows and animates a side's indicator while that side has pending choices and hides it when
    /// the side is done. When both sides are done, OK is switched to its active look and enabled.
    /// </summary>
    private void HandleScrollSelects()
    {
        // The active state changes only when it differs from what is needed, and the loop
        // animation starts only when it is not already playing.
        if (button0Select.active != !player0SwipesSelected)
        {
            button0Select.SetActiveRecursively(!player0SwipesSelected);
        }
        if (!player0SwipesSelected)
        {
            if (!select0.IsPlaying)
            {
                select0.Play("button0SelectRoot_left");
            }
        }
        else
        {
            select0.Stop("button0SelectRoot_left", true);
        }

        if (button1Select.active != !player1SwipesSelected)
        {
            button1Select.SetActiveRecursively(!player1SwipesSelected);
        }
        if (!player1SwipesSelected)
        {
            if (!select1.IsPlaying)
            {
                select1.Play("button1SelectRoot_right");
            }
        }
        else
        {
            select1.Stop("button1SelectRoot_right", true);
        }

        // Nothing here sets okPushable back to false, so OK stays enabled until the next Show.
        if (player0SwipesSelected && player1SwipesSelected)
        {
            multiStateButtons["button1Ok"].SetToState("valasztomenu1Player");
            okPushable = true;
        }
    }

    public override RaycastConstraints ProcessInput(
        InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
    {
        // The target is either a SwipeControl or a Transform. The name of the object supplies the
        // case label in both cases.
        string buttonName = null;
        if (target is SwipeControl)
        {
            buttonName = (target as SwipeControl).transform.name;
        }
        else
        {
            buttonName = (target as Transform).name;
        }
        switch (buttonName)
        {
            case "button1Ok":
                // Taps on OK before both sequences finish do nothing.
                if (okPushable)
                {
                    multiStateButtons["button1Ok"].SetToState("valasztomenu1Comp_pushed");
                    Sounds.GetInstance().PlayRandomEffect("buttonRip");
                    menu.ActivateMenuScreen("arena3");
                }
                break;
            case "button0Back":
                multiStateButtons["button0Back"].SetToState("valasztomenu0Comp_pushed");
                Sounds.GetInstance().PlayRandomEffect("buttonRip");
                menu.ActivateMenuScreen("players");
                break;
            case "button0Brutal":
                // Difficulty taps change settings only for an AI side. For a human side, only the
                // indicators are refreshed. Brutal stores DifficultySetting.Hard.
                if (matchSettings.Player0ai)
                {
                    matchSettings.Player0AiDifficulty = DifficultySetting.Hard;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button0Brutal"].SetToState("valasztomenu0Comp_pushed");
                    multiStateButtons["button0Easy"].SetToState("valasztomenu0Comp");
                    multiStateButtons["button0Normal"].SetToState("valasztomenu0Comp");
                }
                HandleScrollSelects();
                break;
            case "button0Easy":
                if (matchSettings.Player0ai)
                {
                    matchSettings.Player0AiDifficulty = DifficultySetting.Easy;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button0Brutal"].SetToState("valasztomenu0Comp");
                    multiStateButtons["button0Easy"].SetToState("valasztomenu0Comp_pushed");
                    multiStateButtons["button0Normal"].SetToState("valasztomenu0Comp");
                }
                HandleScrollSelects();
                break;
            case "button0Normal":
                if (matchSettings.Player0ai)
                {
                    matchSettings.Player0AiDifficulty = DifficultySetting.Normal;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button0Brutal"].SetToState("valasztomenu0Comp");
                    multiStateButtons["button0Easy"].SetToState("valasztomenu0Comp");
                    multiStateButtons["button0Normal"].SetToState("valasztomenu0Comp_pushed");
                }
                HandleScrollSelects();
                break;
            case "button1Brutal":
                if (matchSettings.Player1ai)
                {
                    matchSettings.Player1AiDifficulty = DifficultySetting.Hard;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button1Brutal"].SetToState("valasztomenu1Comp_pushed");
                    multiStateButtons["button1Easy"].SetToState("valasztomenu1Comp");
                    multiStateButtons["button1Normal"].SetToState("valasztomenu1Comp");
                }
                HandleScrollSelects();
                break;
            case "button1Easy":
                if (matchSettings.Player1ai)
                {
                    matchSettings.Player1AiDifficulty = DifficultySetting.Easy;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button1Brutal"].SetToState("valasztomenu1Comp");
                    multiStateButtons["button1Easy"].SetToState("valasztomenu1Comp_pushed");
                    multiStateButtons["button1Normal"].SetToState("valasztomenu1Comp");
                }
                HandleScrollSelects();
                break;
            case "button1Normal":
                if (matchSettings.Player1ai)
                {
                    matchSettings.Player1AiDifficulty = DifficultySetting.Normal;
                    Sounds.GetInstance().PlayRandomEffect("buttonStamp");
                    multiStateButtons["button1Brutal"].SetToState("valasztomenu1Comp");
                    multiStateButtons["button1Easy"].SetToState("valasztomenu1Comp");
                    multiStateButtons["button1Normal"].SetToState("valasztomenu1Comp_pushed");
                }
                HandleScrollSelects();
                break;
            case "swipeControl0Ball":
            case "swipeControl0Players":
            case "swipeControl0Levels":
                // Gestures of any kind are passed to the selector. The step counts as a finished
                // choice only when the selector's ProcessInput returns true.
                if ((target as SwipeControl).ProcessInput(action, worldCoords, screenCoords))
                {
                    Sounds.GetInstance().PlayRandomEffect(worldCoords, "playerSelect");
                    // The item is recorded from the tapped selector, not from the one that
                    // EnableNextSwipeOrFinish just enabled.
                    EnableNextSwipeOrFinish(ref player0CurrentSwipe,
                        player0Swipes, ref player0SwipesSelected);
                    ProcessCurrentSwipeSelection(target as SwipeControl);
                    HandleScrollSelects();
                }
                break;
            case "swipeControl1Ball":
            case "swipeControl1Players":
            case "swipeControl1Levels":
                if ((target as SwipeControl).ProcessInput(action, worldCoords, screenCoords))
                {
                    Sounds.GetInstance().PlayRandomEffect(worldCoords, "playerSelect");
                    EnableNextSwipeOrFinish(ref player1CurrentSwipe,
                        player1Swipes, ref player1SwipesSelected);
                    ProcessCurrentSwipeSelection(target as SwipeControl);
                    HandleScrollSelects();
                }
                break;
            default:
                Debug.LogError("Unhandled menu: " + buttonName);
                break;
        }
        return null;
    }

    /// <summary>
    /// For an AI side, the difficulty colliders are enabled, the wing plane shows the plain AI
    /// look, and only the button that matches the setting shows the pushed look. For a human side,
    /// the colliders are disabled so raycast taps cannot reach the buttons, and every button shows
    /// the player look. A setting outside the three cases leaves the difficulty buttons unchanged.
    /// </summary>
    private void SetButtonsByAIDifficulty(MultiStateButton plane, MultiStateButton easy,
        MultiStateButton normal, MultiStateButton hard,
        bool isAi, DifficultySetting setting,
        string aiPushedState, string aiNormalState, string playerNormalState)
    {
        if (isAi)
        {
            easy.collider.enabled = true;
            normal.collider.enabled = true;
            hard.collider.enabled = true;
            plane.SetToState(aiNormalState);
            switch (setting)
            {
                case DifficultySetting.Easy:
                    easy.SetToState(aiPushedState);
                    normal.SetToState(aiNormalState);
                    hard.SetToState(aiNormalState);
                    break;
                case DifficultySetting.Normal:
                    easy.SetToState(aiNormalState);
                    normal.SetToState(aiPushedState);
                    hard.SetToState(aiNormalState);
                    break;
                case DifficultySetting.Hard:
                    easy.SetToState(aiNormalState);
                    normal.SetToState(aiNormalState);
                    hard.SetToState(aiPushedState);
                    break;
            }
        }
        else
        {
            easy.collider.enabled = false;
            normal.collider.enabled = false;
            hard.collider.enabled = false;
            plane.SetToState(playerNormalState);
            easy.SetToState(playerNormalState);
            normal.SetToState(playerNormalState);
            hard.SetToState(playerNormalState);
        }
    }

    private void SetButtonsByGameSettings()
    {
        // The left wing and the 0 buttons belong to player 0; the right wing and the 1 buttons
        // belong to player 1.
        SetButtonsByAIDifficulty(
            multiStateButtons["menu_left_wing"], multiStateButtons["button0Easy"],
            multiStateButtons["button0Normal"], multiStateButtons["button0Brutal"],
            matchSettings.Player0ai, matchSettings.Player0AiDifficulty,
            "valasztomenu0Comp_pushed", "valasztomenu0Comp", "valasztomenu0Player");
        SetButtonsByAIDifficulty(
            multiStateButtons["menu_right_wing"], multiStateButtons["button1Easy"],
            multiStateButtons["button1Normal"], multiStateButtons["button1Brutal"],
            matchSettings.Player1ai, matchSettings.Player1AiDifficulty,
            "valasztomenu1Comp_pushed", "valasztomenu1Comp", "valasztomenu1Player");
    }

    private void DisableAllSwipeControls()
    {
        swipe0Ball.gameObject.SetActiveRecursively(false);
        swipe0Level.gameObject.SetActiveRecursively(false);
        swipe0Player.gameObject.SetActiveRecursively(false);

        swipe1Ball.gameObject.SetActiveRecursively(false);
        swipe1Level.gameObject.SetActiveRecursively(false);
        swipe1Player.gameObject.SetActiveRecursively(false);
    }

    private void ProcessCurrentSwipeSelection(SwipeControl swipe)
    {
        // Ball and arena material are shared by both players, so the last choice made wins. Player
        // materials are stored per index.
        switch (swipe.name)
        {
            case "swipeControl0Ball":
            case "swipeControl1Ball":
                matchSettings.SetBall((GameObject)swipe.GetSelectedItem());
                break;
            case "swipeControl0Levels":
            case "swipeControl1Levels":
                matchSettings.SetArenaMaterial((Material)swipe.GetSelectedItem());
                break;
            case "swipeControl0Players":
                matchSettings.SetMaterial(0, (Material)swipe.GetSelectedItem());
                break;
            case "swipeControl1Players":
                matchSettings.SetMaterial(1, (Material)swipe.GetSelectedItem());
                break;
        }
    }

    /// <summary>
    /// Worked example with length 2: -1 becomes 0 and is enabled (allSelected false); then 0 is
    /// disabled and 1 is enabled; then 1 is disabled, the index becomes 2, which is not below 2,
    /// and allSelected is true. With an empty array, -1 becomes 0, fails the test, and allSelected
    /// is true at once.
    /// </summary>
    private void EnableNextSwipeOrFinish(ref int currentSwipe,
        SwipeControl[] swipes, ref bool allSelected)
    {
        // At -1 no selector has been enabled yet, so there is nothing to disable.
        if (currentSwipe != -1)
        {
            swipes[currentSwipe].gameObject.SetActiveRecursively(false);
        }
        if (++currentSwipe < swipes.Length)
        {
            swipes[currentSwipe].gameObject.SetActiveRecursively(true);
            allSelected = false;
        }
        else
        {
            allSelected = true;
        }
    }

    private void ResetSwipeControls()
    {
        DisableAllSwipeControls();
        // Starting at -1 makes the first advance land on index 0.
        player1CurrentSwipe = player0CurrentSwipe = -1;
        player0SwipesSelected = player1SwipesSelected = false;
        // An empty sequence (the AI side) is marked complete here, so only the human side's
        // indicator appears.
        EnableNextSwipeOrFinish(ref player0CurrentSwipe, player0Swipes, ref player0SwipesSelected);
        EnableNextSwipeOrFinish(ref player1CurrentSwipe, player1Swipes, ref player1SwipesSelected);
    }

    public override void ToStartState()
    {
        mainOpen.Stop("Take 001", true);
        DisableAllSwipeControls();
        button0Select.SetActiveRecursively(false);
        button1Select.SetActiveRecursively(false);
    }

    public override void HideAndReset()
    {
        // Unlike ToStartState, this jumps the open animation to its last frame instead of stopping
        // it.
        mainOpen.ResetImmediateToLast("Take 001");
        DisableAllSwipeControls();
        button0Select.SetActiveRecursively(false);
        button1Select.SetActiveRecursively(false);
    }

    public override void Show()
    {
        // The material choices are cleared before new sequences are built, so earlier picks do not
        // carry over.
        matchSettings.ResetMaterialSettings();
        if (matchSettings.Players == PlayerSetting.Multiplayer)
        {
            // Random.Range with int arguments excludes the upper bound, giving 0 or 1. With 0,
            // player 0 picks player then ball and player 1 picks player then level. With 1, the
            // shared choices are swapped, so each shared item is picked by exactly one player.
            int firstBallOrLevel = UnityEngine.Random.Range(0, 2);
            player0Swipes = new SwipeControl[] { swipe0Player,
                firstBallOrLevel == 0 ? swipe0Ball : swipe0Level
            };
            player1Swipes = new SwipeControl[] { swipe1Player,
                firstBallOrLevel == 0 ? swipe1Level : swipe1Ball
            };
        }
        else if (matchSettings.Players == PlayerSetting.YouVsComputer)
        {
            // Against the computer, the human side gets all three selectors and the AI side gets
            // an empty sequence.
            if (matchSettings.Player0ai)
            {
                player1Swipes = new SwipeControl[] { swipe1Player, swipe1Level, swipe1Ball };
                player0Swipes = new SwipeControl[] { };
            }
            else if (matchSettings.Player1ai)
            {
               player0Swipes = new SwipeControl[] { swipe0Player, swipe0Level, swipe0Ball };
               player1Swipes = new SwipeControl[] { };
            }
        }
        // OK is disabled again before the sequences restart.
        okPushable = false;
        SetButtonsByGameSettings();
        multiStateButtons["button1Ok"].SetToOriginalState();
        multiStateButtons["button0Back"].SetToOriginalState();
        // On this screen Show stops Take 001 and Unshow plays it forward, the reverse of the other
        // screens.
        mainOpen.Stop("Take 001", true);
        // The sequences must be built before the reset, and the indicators are refreshed after it
        // so they match the cleared flags.
        ResetSwipeControls();
        HandleScrollSelects();
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
    }

    public override void Unshow()
    {
        mainOpen.Play("Take 001");
        Sounds.GetInstance().PlayRandomEffect("boxOpen");
        // The indicators are hidden on exit so they do not stay visible during the closing
        // animation.
        button0Select.SetActiveRecursively(false);
        button1Select.SetActiveRecursively(false);
   }
}
