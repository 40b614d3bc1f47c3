/*
 * Scene-wide menu controller reached through a cached singleton lookup. Awake locates the
 * MatchSettings component; Start registers every screen in userGameScreens by GameObject name,
 * puts each in its start state and makes the one named "main" current. ActivateMenuScreen then
 * swaps screens by calling Unshow on the current one and Show on the target, remembering the
 * previous name for GoPreviousMenuScreen.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{

    private static Menu instance;

    public GameScreen[] userGameScreens;

	private Dictionary<string, GameScreen> gameScreens;
	
	public GameScreen currentGameScreen;
	
	public MatchSettings matchSettings;
	
	public string lastGameScreen;
	
	// get the singleton
	public static Menu GetInstance () {
		// The first call searches the scene and caches the result; a null return means no Menu
		// exists.
		if (!instance) {
			Object something = FindObjectOfType(typeof(Menu));
			if (!something) {
				Debug.LogError("There needs to be one active Menu script on a GameObject in your scene.");
				return null;
			}
			
			instance = (Menu)something;
		}
		
		return instance;
	}

	public void Awake()
	{
		Application.targetFrameRate = 60;
		gameScreens = new Dictionary<string, GameScreen>(8); // rule, matchSetting player arena1, arena2, ... materialsel, ball materialSel, ...
		GameObject matchSetGO = GameObject.Find("matchSettings");
		if (matchSetGO == null) {
			Debug.LogError("There must be a matchSettings game object in the scene");
			return;
		} else {
			matchSettings = matchSetGO.GetComponent<MatchSettings>();
		
			if (matchSettings == null) {
				Debug.LogError("No MatchSettings script on matchSettings game object.");
				return;
			}
		}
		
	}

	public void Start()
	{
        for (int i = 0; i < userGameScreens.Length; i++)
        {
            string name = userGameScreens[i].name;
            if (name == "main") //hack
            {
                currentGameScreen = userGameScreens[i];
                
            }
            // Add throws if two screens share a name.
            gameScreens.Add(name, userGameScreens[i]);
            userGameScreens[i].ToStartState();
            Debug.Log("game screen found: " + name);
        }
	
		if (!currentGameScreen) {
			Debug.LogError("No GameScreen named main is in the game.");
		}
	}
	
	public void GoPreviousMenuScreen() {
		
		// Going back also records the screen being left, so repeated calls alternate: after main
		// to credits, one call returns to main and the next to credits.
		ActivateMenuScreen(lastGameScreen);
	}
	
	public void HideMenuScreen(string name)
	{
		if (!gameScreens.ContainsKey(name)) {
			Debug.LogError("Unknown menu screen: " + name);
			return;
		}
		
		GameScreen screen = gameScreens[name];
		// Only resets the named screen; currentGameScreen and lastGameScreen are untouched.
		screen.HideAndReset();
	}
	
	public void ActivateMenuScreen(string name)
	{
		if (!gameScreens.ContainsKey(name)) {
			Debug.LogError("Unknown menu screen: " + name);
			return;
		}
		
		Debug.Log("active: " + name);
		
		lastGameScreen = currentGameScreen.name;
		currentGameScreen.Unshow();
		
		currentGameScreen = gameScreens[name];
		currentGameScreen.Show();
	}
}
