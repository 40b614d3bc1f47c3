// The example: it stands in for the engine loading the game's scene (the objects are built here
// in code, with blank art: materials and clips are only names) and for the phone's screen and
// touch (commands typed on standard input become touches, `show` prints what the screen shows).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The scene: Build makes every object the scripts look up (then the caller runs Runner.Load),
/// Run plays one command, Show tells what the screen shows.
/// Layout, seen from the camera above (screen x = world x, screen y = world z): the table
/// (arena3) at the centre, menu screens in a row above it (z = 14) and below it (z = -14).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Materials cached by name and made fresh by Build. Mat hands out one instance per name, so
    /// every request for "look_red" returns the same Material object.
    /// </summary>
    static Dictionary<string, Material> materials;
    /// <summary>
    /// Fingers held down between commands, mapped from id to last screen point. Frame reports each
    /// of them as Stationary in every frame until an up, or the end of a tap, removes it.
    /// </summary>
    static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

    public static void Build()
    {
        // Both tables are reset first, so a second Build starts with no cached materials and no
        // finger still held.
        materials = new Dictionary<string, Material>();
        fingers.Clear();

        GameObject settingsGO = Obj("matchSettings", null, 0, 0, 0);
        MatchSettings settings = settingsGO.AddComponent<MatchSettings>();
        settings.playerDefaultMaterial = Mat("look_default");
        string[] looks = { "look_red", "look_blue", "look_green", "look_yellow" };
        // These four cached look materials later fill both sides' look pickers, so a picked look
        // and the matching computer material are one object.
        settings.aiMaterials = looks.Select(Mat).ToArray();

        Obj("inputManager", null, 0, 0, 0).AddComponent<InputManager>();

        GameObject soundsGO = Obj("sounds", null, 0, 0, 0);
        soundsGO.AddComponent<AudioSource>();
        soundsGO.AddComponent<AudioListener>();
        Sounds sounds = soundsGO.AddComponent<Sounds>();
        // The music plays from its own child AudioSource, apart from the one on the sounds object
        // itself.
        sounds.gameMusic = Obj("gameMusic", soundsGO.transform, 0, 0, 0).AddComponent<AudioSource>();
        sounds.gameMusic.clip = new AudioClip { name = "music" };
        // Each effect gets a child named after it, carrying a SoundCollection with a single clip
        // of the same name.
        foreach (string effect in new[] { "buttonRip", "buttonStamp", "boxOpen", "playerSelect", "beep", "start", "end", "goal" })
            Obj(effect, soundsGO.transform, 0, 0, 0).AddComponent<SoundCollection>().audioClips =
                new[] { new AudioClip { name = effect } };

        // The menu screens; each button on layer menuControl, its first material its original state.
        MainMenuScreen main = MenuScreen<MainMenuScreen>("main", -24, 14, "Take 001");
        // The eight buttons form two rows of four. With main at (-24, 14), buttonQuickMatch sits
        // at x -28.5, z 16 and buttonMoreGames (index 5) at x -25.5, z 14.
        Buttons(main.transform, new[] { "startmenu1", "startmenu1pushed", "startmenu2", "startmenu2pushed" },
            "buttonQuickMatch", "buttonCustomMatch", "buttonRules=startmenu2", "buttonCredits=startmenu2",
            "buttonOptions", "buttonMoreGames=startmenu2", "buttonScore=startmenu2", "buttonExit");
        CreditsMenuScreen credits = MenuScreen<CreditsMenuScreen>("credits", -12, 14, "Take 001");
        Buttons(credits.transform, new[] { "creditsmenu" }, "buttonBack");
        OptionsMenuScreen options = MenuScreen<OptionsMenuScreen>("options", 0, 14, "Take 001");
        Buttons(options.transform, new[] { "optionsmenu", "optionsmenu_pushed" }, "buttonMusic", "buttonMusicOn",
            "buttonMusicOff", "buttonBack", "buttonSound", "buttonSoundOn", "buttonSoundOff");
        // The rules screen is the only one built with the clip "Take 002".
        RulesMenuScreen rules = MenuScreen<RulesMenuScreen>("rules", 12, 14, "Take 002");
        string[] pages = { "rule1", "rule2", "rule3" };
        Buttons(rules.transform, pages.Concat(new[] { "rule1_pushed" }).ToArray(), "buttonLeft", "buttonRight", "buttonBack");
        // The page materials come from the same cache as the button states, so ruleMaterials[0] is
        // the very material first in the buttons' state list.
        rules.ruleMaterials = pages.Select(Mat).ToArray();
        rules.ruleRenderer = Look(Obj("rulePage", rules.transform, 12, 0.5f, 11), "rule1");
        PlayersMenuScreen players = MenuScreen<PlayersMenuScreen>("players", 24, 14, "Take 001");
        Buttons(players.transform, new[] { "kettesmenu", "kettesmenu_pushed", "kettesmenu_ragsz" }, "buttonYouVsComputter",
            "buttonMultiplayer", "buttonChooseLeft", "buttonChooseRight", "buttonBack", "buttonOk");
        EndMenuScreen endMenu = MenuScreen<EndMenuScreen>("endMenu", 12, -14, "Take 001");
        Buttons(endMenu.transform, new[] { "strikebackmenu", "strikebackmenu_pushed" }, "buttonOk", "buttonQuit");
        ScoreMenuScreen score = MenuScreen<ScoreMenuScreen>("score", 24, -14, "Take 001");
        Buttons(score.transform, new[] { "scoreboard", "scoreboard_pushed" }, "buttonOk", "buttonQuit");

        // Player settings: side 0 on the left half, side 1 on the right; a side's three pickers
        // share one place, as only one of them is on at a time.
        PlayerSettingsMenuScreen ps = MenuScreen<PlayerSettingsMenuScreen>("playerSettings", -18, -14, "Take 001");
        // The item template shared by both sides' look and level pickers.
        GameObject itemPrefab = Obj("swipeElement", null, 0, 0, 0);
        Look(itemPrefab, "look_default");
        Runner.AsPrefab(itemPrefab);
        string[] arenas = { "arena_grass", "arena_ice", "arena_sand" };
        for (int s = 0; s < 2; s++)
        {
            // Side 0's half of the screen centres on x -24 and side 1's on x -12, with the screen
            // itself at x -18.
            float x = s == 0 ? -24 : -12;
            string[] states = { "valasztomenu" + s + "Comp", "valasztomenu" + s + "Comp_pushed", "valasztomenu" + s + "Player" };
            string[] names = { s == 0 ? "button0Back" : "button1Ok", "button" + s + "Easy", "button" + s + "Normal", "button" + s + "Brutal" };
            for (int i = 0; i < 4; i++)
                Button(ps.transform, names[i], x - 4.5f + 3 * i, -11, states[0], states);
            // The wing is given a null layer, so it gets no collider and can't be touched; it only
            // shows the side's state material.
            Button(ps.transform, s == 0 ? "menu_left_wing" : "menu_right_wing", x, -12.5f, states[0], states, null);
            MaterialSwipeControl look = Picker<MaterialSwipeControl>(ps.transform, "swipeControl" + s + "Players", x);
            MaterialSwipeControl level = Picker<MaterialSwipeControl>(ps.transform, "swipeControl" + s + "Levels", x);
            // Each picker gets its own array, but the entries are the cached materials, shared
            // with settings.aiMaterials and with the other side.
            look.materials = looks.Select(Mat).ToArray();
            level.materials = arenas.Select(Mat).ToArray();
            look.prefab = level.prefab = itemPrefab;
            look.elements = level.elements = new Transform[0];
            SwipeControl balls = Picker<SwipeControl>(ps.transform, "swipeControl" + s + "Ball", x);
            // The three ball items are built by Ball like the table's ball, all at one point under
            // the ball picker.
            balls.elements = new[] { "ball_white", "ball_red", "ball_black" }
                .Select(m => Ball(m, balls.transform, x, 1.5f, -14.5f).transform).ToArray();
            GameObject hint = Obj("button" + s + "Select", ps.transform, x, 0.5f, -16.5f);
            Look(hint, "select" + s);
            Anim(hint, s == 0 ? "button0SelectRoot_left" : "button1SelectRoot_right");
            if (s == 0) { ps.swipe0Player = look; ps.swipe0Level = level; ps.swipe0Ball = balls; ps.button0Select = hint; }
            else { ps.swipe1Player = look; ps.swipe1Level = level; ps.swipe1Ball = balls; ps.button1Select = hint; }
        }
        settings.playerSettingsMenu = ps;

        // The table is built after the screens; BuildMatch fills settings.arenaMeshRenderer and
        // settings.ballContainer.
        MatchManager match = BuildMatch(settings);

        GameObject menuGO = Obj("menu", null, 0, 0, 0);
        // The match is one of the menu's screens, so Show finds it as the current screen during
        // play.
        menuGO.AddComponent<Menu>().userGameScreens =
            new GameScreen[] { main, credits, options, rules, players, ps, match, endMenu, score };
    }

    /// <summary>The table: arena3 at the origin, players split at z = 0, player 0 on negative z.</summary>
    static MatchManager BuildMatch(MatchSettings settings)
    {
        GameObject arena = Obj("arena3", null, 0, 0, 0);
        Transform a = arena.transform;
        MatchManager match = arena.AddComponent<MatchManager>();
        // The playing area is 6 wide and 10 long, spanning x -3..3 and z -5..5; the walls, gates
        // and playerControl below are sized to fit it.
        match.levelSize = new Vector3(6, 4, 10);
        match.levelOffset = new Vector3(0, 1, 0);
        settings.arenaMeshRenderer = Look(Obj("floor", a, 0, 0, 0), "arena_default");
        // The walls, on the table's sides and ends, open only in front of each gate (|x| < 1); 4 thick,
        // so that a fast ball can't pass one in a single step.
        Transform boundaries = Obj("boundaries", a, 0, 0, 0).transform;
        for (int s = 0; s < 2; s++)
        {
            float side = s == 0 ? -1 : 1;
            // A side wall is 4 wide at x ±5, so its inner face lies at x ±3, the level's edge; its
            // length of 18 covers both ends.
            Box(Obj("sideWall" + s, boundaries, 5 * side, 0.5f, 0), 4, 4, 18, null);
            // The end walls are 2 wide at x -2 and 2, covering x -3..-1 and 1..3. At z ±7 and 4
            // deep, their inner faces lie at z ±5.
            Box(Obj("endWall" + s + "Left", boundaries, -2, 0.5f, 7 * side), 2, 4, 4, null);
            Box(Obj("endWall" + s + "Right", boundaries, 2, 0.5f, 7 * side), 2, 4, 4, null);
        }

        Transform anims = Obj("animations", a, 0, 0, 0).transform;
        Anim(Look(Obj("goal0update", anims, 0, 3, -2), "goal0").gameObject, "Take 001");
        Anim(Look(Obj("goal1update", anims, 0, 3, 2), "goal1").gameObject, "Take 001");
        Anim(Look(Obj("winner0", anims, 0, 3, -4), "winner0").gameObject, "Take 001");
        Anim(Look(Obj("winner1", anims, 0, 3, 4), "winner1").gameObject, "Take 001");
        // The camera hangs 50 above the origin, turned 90° about x to look straight down. The
        // MainCamera tag is what Camera.main looks for, and both ScreenPoint and the gesture
        // raycasts go through it.
        GameObject camGO = Obj("Main Camera", anims, 0, 50, 0);
        camGO.tag = "MainCamera";
        camGO.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera cam = camGO.AddComponent<Camera>();
        cam.orthographic = true;
        // An orthographic size of 20 shows 20 world units from the screen's centre to its top and
        // bottom edges, which keeps rows out to z ±16.5 in view.
        cam.orthographicSize = 20;
        Anim(camGO, "camAnim_goal", "camAnim_goal_small");

        // Pause panels: pause0 beside player 0's half slides along x from its start point (off the
        // table) to its end point (over the table); pause1 the same from the other side.
        Transform pause = Obj("pause", a, 0, 0, 0).transform;
        for (int s = 0; s < 2; s++)
        {
            float side = s == 0 ? -1 : 1, z = 3 * side;
            // For pause0 the panel starts at x -4.5, z -3, outside the table's x -3..3; its end
            // point at x -0.5 lies over the table.
            GameObject panel = Obj("pause" + s, pause, 4.5f * side, 1, z);
            panel.AddComponent<Rigidbody>();
            Box(Look(panel, "pause_panel").gameObject, 3, 0.2f, 2, "control");
            Obj("arrowCollider", panel.transform, 3.5f * side, 1, z);
            string[] buttons = { "buttonResume", "buttonQuit", "buttonOptions" };
            for (int i = 0; i < 3; i++)
                Button(panel.transform, buttons[i] + s, 4.5f * side - 1 + i, z - 0.6f, "pause",
                    new[] { "pause", "pause_pushed" }, "control", 0.8f, 0.6f, 1.5f);
            // A thin 10 by 3 box on pullControl spans the panel's side, centred at x ±3.
            Box(Obj("pause" + s + "slider", pause, 3 * side, 0.8f, z), 10, 0.1f, 3, "pullControl");
            Obj("pause" + s + "StartPoint", pause, 4.5f * side, 1, z).AddComponent<SpringJoint>();
            Obj("pause" + s + "EndPoint", pause, 0.5f * side, 1, z).AddComponent<SpringJoint>();
        }
        Look(Obj("pausePlane", pause, 0, 3, 0), "pausePlane");

        // Digit materials named "0" to "9", so index i holds digit i; "_" is the blank.
        Material[] digits = Enumerable.Range(0, 10).Select(i => Mat(i.ToString())).ToArray();
        match.goalCounter = Counter("goalCounter", a, 5, digits);
        match.timeCounter = Counter("timeCounter", a, -5, digits);
        GameObject back = Obj("backCount", a, 0, 2, 0);
        // Obj sets world positions, so these planes sit at world (±0.5, 2, 0), not offset from
        // backCount.
        Look(Obj("number1", back.transform, -0.5f, 2, 0), "_");
        Look(Obj("number2", back.transform, 0.5f, 2, 0), "_");
        match.backCount = back.AddComponent<SimpleCounter>();
        match.backCount.numberMaterials = digits;
        match.backCount.emptyMaterial = Mat("_");

        // gates[i] is player i's own gate, at its end of the table.
        match.gates = new Gate[2];
        match.ballNoResetAreas = new BoundsProvider[2];
        for (int s = 0; s < 2; s++)
        {
            float side = s == 0 ? -1 : 1;
            // For s = 0, gate0 at z -5.5 spans z -6..-5 and x -1..1, filling the end walls' gap
            // just past the level's edge. Its playerID of 0 makes a ball entering it score for
            // player 1.
            match.gates[s] = Box(Obj("gate" + s, a, 0, 0.5f, 5.5f * side), 2, 1, 1, null, true).gameObject.AddComponent<Gate>();
            match.gates[s].playerID = s;
            // A 3 by 2 by 2 trigger at z ±6 around the gate mouth.
            match.ballNoResetAreas[s] = Box(Obj("noResetArea" + s, a, 0, 0.5f, 6 * side), 3, 2, 2, null, true)
                .gameObject.AddComponent<BoundsProvider>();
            Box(Obj("ballResetSide" + s, a, 7 * side, 0.5f, 0), 1, 4, 18, null, true).gameObject.AddComponent<BallResetTrigger>();
            Box(Obj("ballResetEnd" + s, a, 0, 0.5f, 8.5f * side), 14, 4, 1, null, true).gameObject.AddComponent<BallResetTrigger>();
        }

        // The intro points lie at z -3 for player 0 and z 3 for player 1, one in each half, split
        // at z 0.
        match.introCapSpawns = new[] { Obj("introCapSpawn0", a, 0, 0.5f, -3), Obj("introCapSpawn1", a, 0, 0.5f, 3) };
        match.introHands = new GameObject[2];
        for (int s = 0; s < 2; s++)
            Anim(match.introHands[s] = Look(Obj("introHand" + s, a, 1.5f, 1, s == 0 ? -3 : 3), "hand").gameObject, "Take 001");
        // The serve: from the left edge on the centre line, into player 1's half.
        match.fireInSpawn = Obj("fireInSpawn", a, -2.5f, 0.5f, 0);
        // A yaw of 60° turns forward (0, 0, 1) into about (0.87, 0, 0.5), heading toward +x and +z
        // from x -2.5.
        match.fireInSpawn.transform.rotation = Quaternion.Euler(0, 60, 0);
        match.ballSpawn = Obj("ballSpawn", a, 0, 0.5f, 0);
        // The waiting spawn lies 2 below the table; BallContainer.ResetBall parks the kinematic
        // ball there.
        match.ballWaitSpawn = Obj("ballWaitSpawn", a, 0, -2, 0);
        match.ballSpawnForward = Obj("ballSpawnForward", a, 0, 0.5f, 2.5f);
        match.ballSpawnBackward = Obj("ballSpawnBackward", a, 0, 0.5f, -2.5f);

        GameObject container = Obj("ballContainer", a, 0, -2, 0);
        // The container starts with a kinematic ball_default as child 0, so ResetBall and Show
        // have a ball before one is picked.
        Ball("ball_default", container.transform, 0, -2, 0).rigidbody.isKinematic = true;
        match.ballContainer = settings.ballContainer = container.AddComponent<BallContainer>();
        match.pauseableRigidbodies = new PauseableRigidbody[0];
        // This trigger matches the level's 6 by 10 area at height 0.45, on the control layer.
        match.playerControl = Box(Obj("playerControl", a, 0, 0.45f, 0), 6, 0.1f, 10, "control", true).transform;

        GameObject piece = Obj("player", null, 0, 0.5f, 0);
        piece.AddComponent<Rigidbody>().isKinematic = true;
        // Player.Awake reads this 0.5 radius as innerColliderRadius.
        piece.AddComponent<SphereCollider>().radius = 0.5f;
        Look(piece, "look_default");
        Runner.AsPrefab(piece);
        match.playerPrefab = piece.transform;
        return match;
    }

    /// <summary>
    /// The position is set after parenting and is in world space, so every coordinate passed in is
    /// a world point, whatever the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static Material Mat(string name)
    {
        if (!materials.ContainsKey(name)) materials[name] = new Material { name = name };
        return materials[name];
    }

    /// <summary>
    /// Sets sharedMaterial, so all objects given the same name share one material instance, whose
    /// name Show prints.
    /// </summary>
    static MeshRenderer Look(GameObject go, string material)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat(material);
        return r;
    }

    /// <summary>
    /// Sizes are the collider's local size. A null layer leaves the object's layer unchanged, and
    /// trigger boxes report overlaps without blocking.
    /// </summary>
    static BoxCollider Box(GameObject go, float x, float y, float z, string layer, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return box;
    }

    /// <summary>
    /// Each clip is an empty one-second AnimationClip, added under its own name so it can be played
    /// by that name.
    /// </summary>
    static void Anim(GameObject go, params string[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in clips) anim.AddClip(new AnimationClip { name = clip, length = 1 }, clip);
    }

    /// <summary>
    /// Screens sit at height 0 at (x, z). The Animation is added before the screen script, so it is
    /// already on the object when the script is attached.
    /// </summary>
    static T MenuScreen<T>(string name, float x, float z, string clip) where T : GameScreen
    {
        GameObject go = Obj(name, null, x, 0, z);
        Anim(go, clip);
        return go.AddComponent<T>();
    }

    /// <summary>Buttons in rows of four around the screen's centre; "name=material" gives a
    /// button another original state than the first of the states.</summary>
    static void Buttons(Transform screen, string[] states, params string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            // Appending "=" and the first state lets one split handle both forms.
            // "buttonRules=startmenu2" gives [buttonRules, startmenu2, startmenu1], and
            // "buttonExit" gives [buttonExit, startmenu1]; in both, index 1 is the original state.
            string[] nameState = (names[i] + "=" + states[0]).Split('=');
            // Column i % 4 and row i / 4: x steps by 3 from 4.5 left of the screen's centre, and
            // rows step down by 2 from 2 above it.
            Button(screen, nameState[0], screen.position.x - 4.5f + 3 * (i % 4), screen.position.z + 2 - 2 * (i / 4),
                nameState[1], states);
        }
    }

    static MultiStateButton Button(Transform parent, string name, float x, float z, string original, string[] states,
        string layer = "menuControl", float w = 2.5f, float d = 1.5f, float y = 1)
    {
        // The defaults make a 2.5 by 1.5 box, 0.2 thick, on menuControl at height 1; a null layer
        // gives no collider.
        GameObject go = Obj(name, parent, x, y, z);
        Look(go, original);
        if (layer != null) Box(go, w, 0.2f, d, layer);
        MultiStateButton button = go.AddComponent<MultiStateButton>();
        // The list holds every state in order, while the renderer starts on the original one,
        // which need not be first.
        button.materials = states.Select(Mat).ToList();
        return button;
    }

    /// <summary>A picker below its side's buttons: its collider on menuControl, items (made by the
    /// script) above it between the backward (left) and forward (right) triggers.</summary>
    static T Picker<T>(Transform screen, string name, float x) where T : SwipeControl
    {
        // The picker sits at height 0.5 and z -14.5, turned 90° about y; its collider size is
        // local and turns with it.
        GameObject go = Obj(name, screen, x, 0.5f, -14.5f);
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        Box(go, 10, 0.2f, 1.2f, "menuControl");
        // The triggers sit 4 to the right and 4 to the left of the picker's x, and each names the
        // other as its otherSpawn.
        SwipeTrigger forward = Trigger("forwardTrigger", go.transform, x + 4);
        SwipeTrigger backward = Trigger("backwardTrigger", go.transform, x - 4);
        forward.otherSpawn = backward.transform;
        backward.otherSpawn = forward.transform;
        T picker = go.AddComponent<T>();
        picker.forwardTrigger = forward;
        picker.backwardTrigger = backward;
        return picker;
    }

    static SwipeTrigger Trigger(string name, Transform picker, float x)
    {
        GameObject go = Obj(name, picker, x, 1.5f, -14.5f);
        // Giving the trigger its own Rigidbody means its contacts don't depend on the other object
        // having one.
        go.AddComponent<Rigidbody>();
        Box(go, 0.5f, 1, 1.2f, "Ignore Raycast", true);
        return go.AddComponent<SwipeTrigger>();
    }

    static GameObject Ball(string material, Transform parent, float x, float y, float z)
    {
        // Every ball is named and tagged "ball", the tag Gate checks for. Freezing y keeps it
        // moving only across the table, and drag 1 slows it.
        GameObject go = Obj("ball", parent, x, y, z);
        go.tag = "ball";
        Look(go, material);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.drag = 1;
        body.constraints = RigidbodyConstraints.FreezePositionY;
        // The radius is before scale; Ball.GetRadius multiplies it by the x scale.
        go.AddComponent<SphereCollider>().radius = 0.25f;
        go.AddComponent<PauseableRigidbody>();
        go.AddComponent<Ball>();
        return go;
    }

    static Counter Counter(string name, Transform arena, float x, Material[] digits)
    {
        GameObject go = Obj(name, arena, x, 0.2f, 0);
        string[] planes = { "player0_1", "player0_2", "player1_1", "player1_2" };
        // Four planes one unit apart starting at x - 1.5; for goalCounter at x 5 they sit at 3.5,
        // 4.5, 5.5 and 6.5. The first two are player 0's digits, the last two player 1's, and all
        // start blank.
        for (int i = 0; i < 4; i++) Look(Obj(planes[i], go.transform, x - 1.5f + i, 0.2f, 0), "_");
        Counter counter = go.AddComponent<Counter>();
        counter.numberMaterials = digits;
        counter.emptyMaterial = Mat("_");
        return counter;
    }

    /// <summary>A path of object names from a screen (options/buttonBack), or a world point x,y,z.</summary>
    public static Transform Find(string path)
    {
        // The first name goes to GameObject.Find, and each later one to FindChild on the transform
        // found so far. The loop stops at the first miss, and the exception names the whole path.
        string[] names = path.Split('/');
        GameObject root = GameObject.Find(names[0]);
        Transform t = root == null ? null : root.transform;
        for (int i = 1; t != null && i < names.Length; i++) t = t.FindChild(names[i]);
        if (t == null) throw new ArgumentException("no object " + path);
        return t;
    }

    public static Vector2 ScreenPoint(string target)
    {
        // Exactly three comma parts are read as a world point, such as "0,0.5,-2.5"; anything else
        // is taken as a path.
        string[] xyz = target.Split(',');
        Vector3 world = xyz.Length == 3
            ? new Vector3(F(xyz[0]), F(xyz[1]), F(xyz[2]))
            : Find(target).position;
        // The main camera projects the point, and the depth is dropped.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    /// <summary>
    /// Parsed with the invariant culture, so "0.5" reads as one half under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>One frame: the finger (if any) in the given phase, every other held finger Stationary.</summary>
    static void Frame(int finger, Vector2 at, TouchPhase phase)
    {
        // A finger of -1 adds no touch of its own, leaving only the held fingers, each Stationary
        // with zero delta.
        List<Touch> touches = new List<Touch>();
        foreach (KeyValuePair<int, Vector2> f in fingers)
            if (f.Key != finger) touches.Add(new Touch(f.Key, f.Value, Vector2.zero, TouchPhase.Stationary));
        if (finger >= 0)
        {
            // The delta runs from the finger's last point and is zero on Began. For example, down
            // 0 at (100, 200) then move 0 to (130, 200) gives a delta of (30, 0).
            Vector2 delta = fingers.ContainsKey(finger) && phase != TouchPhase.Began ? at - fingers[finger] : Vector2.zero;
            touches.Add(new Touch(finger, at, delta, phase));
            // Ended drops the finger so later frames no longer list it; any other phase records
            // its new point.
            if (phase == TouchPhase.Ended) fingers.Remove(finger);
            else fingers[finger] = at;
        }
        // The touches are set before Runner.Step, so InputManager reads exactly this frame's list.
        Input.SetTouches(touches.ToArray());
        Runner.Step();
    }

    /// <summary>Plays one command (tap TARGET, down N TARGET, move N TARGET, up N, wait SECONDS,
    /// show); returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ');
        bool numbered = w[0] == "down" || w[0] == "move" || w[0] == "up";
        int finger = numbered ? int.Parse(w[1]) : -1;
        // The words after the command (and after the finger number for down, move and up) are
        // rejoined with single spaces, so a target such as "Main Camera" stays whole.
        string rest = string.Join(" ", w.Skip(numbered ? 2 : 1));
        switch (w[0])
        {
            case "tap":
                Vector2 p = ScreenPoint(rest);
                // A tap takes the lowest finger id not held: with 0 and 1 down it uses 2. Its
                // Began and Ended come in two frames at one point.
                int free = 0;
                while (fingers.ContainsKey(free)) free++;
                Frame(free, p, TouchPhase.Began);
                Frame(free, p, TouchPhase.Ended);
                break;
            // A down on a finger already held starts it over, with a Began at the new point and
            // zero delta.
            case "down": Frame(finger, ScreenPoint(rest), TouchPhase.Began); break;
            case "move":
            case "up":
                if (!fingers.ContainsKey(finger)) throw new ArgumentException("finger " + finger + " is not down");
                // An up ends at the finger's last point, while a move sends Moved to the new
                // target.
                if (w[0] == "up") Frame(finger, fingers[finger], TouchPhase.Ended);
                else Frame(finger, ScreenPoint(rest), TouchPhase.Moved);
                break;
            case "wait":
                // Each frame counts as 0.02 s, so wait 1 plays 50 frames and wait 0.005 plays
                // none. Held fingers stay Stationary throughout.
                for (int i = Mathf.RoundToInt(F(w[1]) / 0.02f); i > 0; i--) Frame(-1, Vector2.zero, TouchPhase.Stationary);
                break;
            case "show": return Show();
            // A blank line trims and splits to one empty word and does nothing.
            case "": break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        return "";
    }

    /// <summary>The current screen, each active renderer under it with its material (as a TARGET
    /// path); in the match also its state, score, clock, count, ball and pieces.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Each enabled MeshRenderer under the current screen is listed by its path, which Find
        // accepts as a tap target.
        GameScreen screen = Menu.GetInstance().currentGameScreen;
        sb.AppendLine("screen: " + screen.name);
        foreach (MeshRenderer r in screen.GetComponentsInChildren<MeshRenderer>())
            if (r.enabled) sb.AppendLine("  " + PathOf(r.transform) + ": " + Name(r)
                + (r.transform.parent != null && r.transform.parent.GetComponent<SwipeItem>() != null ? " at " + P(r.transform.position) : ""));
        MatchManager m = screen as MatchManager;
        // Menu screens stop here; only the match adds the game lines.
        if (m == null) return sb.ToString();
        // Score and clock are read from the counters' digit planes by material name, for example
        // "03:10". The count appears only while backCount is active.
        sb.AppendLine("  state " + m.MatchState + ", score " + Digits(m.goalCounter.transform, "player0_1", "player0_2") + ":"
            + Digits(m.goalCounter.transform, "player1_1", "player1_2") + ", clock "
            + Digits(m.timeCounter.transform, "player0_1", "player0_2") + ":" + Digits(m.timeCounter.transform, "player1_1", "player1_2")
            + (m.backCount.gameObject.active ? ", count " + Digits(m.backCount.transform, "number1", "number2") : ""));
        // The ball line reads child 0 of the container and is skipped while the container is
        // empty.
        if (m.ballContainer.transform.childCount > 0)
        {
            Transform ball = m.ballContainer.transform.GetChild(0);
            sb.AppendLine("  ball " + Name(ball) + " at " + P(ball.position) + " velocity " + P(ball.rigidbody.velocity));
        }
        sb.AppendLine("  pause0 at " + P(m.pause0.position) + ", pause1 at " + P(m.pause1.position));
        // Each present player is shown as hidden when inactive or its renderer is off, in play
        // when fully enabled, and otherwise as shown.
        for (int i = 0; i < 2; i++)
            if (m.players != null && m.players[i] != null)
                sb.AppendLine("  player" + i + " " + m.players[i].GetType().Name + " " + Name(m.players[i])
                    + " at " + P(m.players[i].transform.position) + " size " + P(m.players[i].transform.localScale)
                    + (!m.players[i].gameObject.active || !m.players[i].GetComponent<MeshRenderer>().enabled ? " hidden"
                        : m.players[i].IsFullyEnabled ? " in play" : " shown"));
        return sb.ToString();
    }

    static string PathOf(Transform t)
    {
        // Recurses up to the root, giving a path like "options/buttonBack".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static string Name(Component c)
    {
        MeshRenderer r = c.GetComponent<MeshRenderer>();
        // "-" stands for either no renderer or no material.
        return r == null || r.sharedMaterial == null ? "-" : r.sharedMaterial.name;
    }

    static string P(Vector3 v)
    {
        // Prints up to two decimals with a dot and drops trailing zeros: (1.5, 0.5, -2.456) prints
        // as (1.5, 0.5, -2.46).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }

    static string Digits(Transform counter, params string[] planes)
    {
        // Concatenates the planes' material names, so a blank plane followed by a 3 reads "_3".
        return string.Concat(planes.Select(p => Name(counter.FindChild(p))));
    }
}

public static class Program
{
    public static void Main()
    {
        // The objects are built before Runner.Load, and one Step runs before any command is read.
        Scene.Build();
        Runner.Load();
        Runner.Step();
        string line;
        // Reads until end of input or until Runner.QuitRequested is set, echoing each line after
        // "> ".
        while (!Runner.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // An exception from a command is printed as an error line, and reading goes on.
            try { Console.Write(Scene.Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }
}
