/*
 * Runs one two-player match: it builds the two players from the scene's match settings, then moves
 * through intro, countdown, play, goal and end phases, tracked in matchState. Named coroutines
 * drive the phases: StartMatch, then MeasureMatchTime and WaitForBall; RegisterGoal leads to
 * WaitAfterGoal, and a later tap leads to StartAfterGoal; when the timer runs out, MatchEnded
 * runs. ResetMatch ends all of these by name, so they must keep being started by their string
 * names. ProcessInput turns translated gestures into player moves and pause-handle drags, and
 * FixedUpdate watches which side the ball is on and whether it has left the level. The flags
 * isPaused, pause0Out and pause1Out are shared by the input handlers, the physics step and every
 * timed coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MatchManager : GameScreen 
{
	public GameObject pauseMenuPrefab;
	public Vector3 levelSize;
	public Vector3 levelOffset;
	/// <summary>
	/// Built in Awake, centred on transform.position plus levelOffset with size levelSize; it is
	/// the same box OnDrawGizmos draws.
	/// </summary>
	private Bounds levelBoundaries;
	/// <summary>
	/// Extra boxes that count as inside the level, so a ball in any of them is not reset by the
	/// out-of-bounds check.
	/// </summary>
	public BoundsProvider[] ballNoResetAreas;
	
	/// <summary>
	/// Scores indexed by player ID 0 or 1; the array is passed as-is to goalCounter, so its order
	/// is the display order.
	/// </summary>
	private int[] goals;
	
	/// <summary>
	/// Awake expects exactly two; gates[id] is given to player id's AI as its own gate, and the
	/// other one as the opponent's.
	/// </summary>
	public Gate[] gates;
	
	public Counter goalCounter;
	public Counter timeCounter;
	public SimpleCounter backCount;
	
	[HideInInspector]
	public Transform pause0;
	[HideInInspector]
	public Transform pause1;
	Transform pause0Slider;
	Transform pause1Slider;
	Transform pause0EndPoint;
	Transform pause1EndPoint;
	Transform pause0StartPoint;
	Transform pause1StartPoint;
	Transform pausePlane;
	//INVERTED.
	Vector3 pause0ArrowOffset;
	Vector3 pause1ArrowOffset;
	
	/// <summary>
	/// Frozen and thawed together with the ball and both players by PauseMatch and ResumeMatch.
	/// </summary>
	public PauseableRigidbody[] pauseableRigidbodies;
	
	public GameObject[] introCapSpawns;
	public GameObject[] introHands;
	public GameObject fireInSpawn;
	public GameObject ballSpawn;
	/// <summary>
	/// FixedUpdate skips all checks while the ball sits exactly at this position.
	/// </summary>
	public GameObject ballWaitSpawn;
	public GameObject ballSpawnForward;
	public GameObject ballSpawnBackward;
	
	[HideInInspector]
	public Ball ball;
	
	[HideInInspector]
	public Transform ballTransform;
	

	
	public BallContainer ballContainer;
	
	// Boundaries collider's guardian
	[HideInInspector]
	public GameObject boundaries;
	
	/// <summary>
	/// Cached on the first GetInstance call; ProcessInput also reads playersInGame through it.
	/// </summary>
	private static MatchManager instance;
	
	private MatchSettings matchSettings;
	private MatchState matchState;
	

	// Player control
	public Transform playerControl;
	
	// Prefabs.
	public Transform playerPrefab;
	
	// Instances
	[HideInInspector]
	public FollowablePlayer[] players;
	[HideInInspector]
	public List<Player> playersInGame; //Only draggable and AI players go here.
	
	private MatchGestureTranslator inputTranslator;
	//Anim wrappers
	
	AnimWrapper goal0Update;
	AnimWrapper goal1Update;
	
	AnimWrapper winner0In;
	AnimWrapper winner1In;
	
	AnimWrapper camAnims;
	
	/// <summary>
	/// Seconds of fixed time the ball has stayed on playersSide, which holds the sign of the ball's
	/// rounded z.
	/// </summary>
	private float ballTimeOnThisPlayersSide = 0;
	private int playersSide;
	private float outsideLevelBounds = 0f;
	
	const float maxBallTimeOnASide = 15;
	const float outsideMax = 3;
	/// <summary>
	/// Used only when MeasureMatchTime gets a value below 1, as StartMatch's -1 does.
	/// </summary>
	const int matchTimeS = 300;//5 minutiu
	const int backCountMax = 3; //3 2 1
	/// <summary>
	/// Seconds of the after-goal countdown; StartAfterGoal counts them in tenths.
	/// </summary>
	const int goalBackCountMax = 2;

	/// <summary>
	/// Each is true while that player's pause handle is pulled out; the match resumes only once
	/// both are false.
	/// </summary>
	private bool pause0Out;
	private bool pause1Out;
	private bool isPaused;
	
	/// <summary>
	/// StartMatch waits until both are true; an AI player's flag starts as true, and a human's
	/// becomes true when the intro player is tapped.
	/// </summary>
	private bool player0Tapped;
	private bool player1Tapped;
	/// <summary>
	/// Records which goal animation is showing, so EndGoalAnim reverses only that one.
	/// </summary>
	private bool goal0Out;
	private bool goal1Out;

	public MatchManager() {}

	/// <summary>
	/// Finds the first MatchManager in the scene on the first call; if there is none it logs an
	/// error and returns null, and the next call searches again.
	/// </summary>
	public static MatchManager GetInstance()
	{
		if (!instance) 
		{
			UnityEngine.Object obj = FindObjectOfType(typeof(MatchManager));
			if (!obj) Debug.LogError("There needs to be one active Match script on a GameObject in your scene.");
			else instance = (MatchManager)obj;
		}
		return instance;
	}

	public Bounds LevelBoundaries
	{
		get { return this.levelBoundaries; }
	}
	
	public MatchState MatchState
	{
		get { return this.matchState; }
	}

	/// <summary>
	/// Negative z belongs to player 0; zero and positive z belong to player 1. For example, z =
	/// -0.1 gives 0 and z = 0 gives 1.
	/// </summary>
	public static int GetPlayerIDByPosition(float zPos)
	{
		if(zPos < 0) return 0;
		return 1;
	}
	
	/// <summary>
	/// Maps 0 to 1 and 1 to 0.
	/// </summary>
	public static int GetOpponentID(int playerID)
	{
		return Mathf.Abs(playerID-1);
	}
	
	public override GestureTranslator GestureTranslator {
		get {
			return inputTranslator;
		}
	}
	
	/// <summary>
	/// Coming back from the options screen leaves the paused match as it was; any other path resets
	/// the match and starts it again.
	/// </summary>
	public override void Show() 
	{
		//We cant resume if we want to go back to menu.
		if(Menu.GetInstance().lastGameScreen != "options")
		{
			ResetMatch();
			StartCoroutine("StartMatch");
		}
	}

	
	/// <summary>
	/// Returns the winner and goal animations to their first frame and stops the translator's wait
	/// for a touch, without resuming the match.
	/// </summary>
	public override void Unshow()
	{
		//DONT UNPAUSE HERE.
		winner0In.ResetImmediateToFirst("Take 001");
		winner1In.ResetImmediateToFirst("Take 001");

		goal0Update.ResetImmediateToFirst("Take 001");
		goal1Update.ResetImmediateToFirst("Take 001");
		
		inputTranslator.DontWaitForTouch();
	}
	
	public override void HideAndReset()
	{
		ResetMatch();
	}
	
	public override void ToStartState()
	{
		//We reset only when pressing the play button, not when we are navigating in menu
		ResetMatch();
		winner0In.Stop("Take 001",true);
		winner1In.Stop("Take 001",true);

		goal0Update.Stop("Take 001",true);
		goal1Update.Stop("Take 001",true);		

		camAnims.Stop("camAnim_goal",true);
		camAnims.Stop("camAnim_goal_small",true);
	}
	
	/// <summary>
	/// Looks up its scene children by the names "boundaries", "animations" and "pause", and finds
	/// the settings object named "matchSettings"; a missing child fails at the first FindChild on
	/// it.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		if( levelSize == Vector3.zero ) 
			Debug.LogError("Level size cant be 0.");

		if( levelOffset == Vector3.zero ) 
			Debug.LogWarning("Level offset is zero.");
		
		levelBoundaries = new Bounds(
			transform.position + levelOffset, 
			levelSize
		);
		
		inputTranslator = new MatchGestureTranslator(this);
		
		boundaries = transform.FindChild("boundaries").gameObject;
		if(!boundaries)
			Debug.LogError("No boundaries game object");
		
		goals = new int[2];
		
		players = new FollowablePlayer[2];
		playersInGame = new List<Player>();
		
		if (!goalCounter) Debug.LogError("No goal counter has been found.");
		if (!timeCounter) Debug.LogError("No time counter has been found.");

		if (!ballWaitSpawn) Debug.LogError("No waiting spawn point given.");
		if (!ballSpawnForward) Debug.LogError("No ballSpawnForward point given.");
		if (!ballSpawnBackward) Debug.LogError("No ballSpawnBackward point given.");
		if (!ballSpawn) Debug.LogError("No spawn point given.");
		
		if (!ballContainer) Debug.LogError("No ball container. ");

		if (gates.Length != 2 || gates[0] == null || gates[1] == null) 
			Debug.LogError("Bad gate assignment.");
		
		Transform anims = transform.FindChild("animations");
		goal0Update = new AnimWrapper(anims.FindChild("goal0update").gameObject, WrapMode.ClampForever);
		goal1Update = new AnimWrapper(anims.FindChild("goal1update").gameObject, WrapMode.ClampForever);
		
		winner0In = new AnimWrapper(anims.FindChild("winner0").gameObject, WrapMode.ClampForever);
		winner1In = new AnimWrapper(anims.FindChild("winner1").gameObject, WrapMode.ClampForever);
		
		camAnims = new AnimWrapper(
			anims.FindChild("Main Camera").gameObject,
			WrapMode.Once
		);
		
		
		// The intro hands are jumped to their last frame and hidden; StartMatch shows them again
		// only for human players.
		AnimWrapper a0out = new AnimWrapper(introHands[0],WrapMode.Once);
		a0out.ResetImmediateToLast("Take 001");
		AnimWrapper a1out = new AnimWrapper(introHands[1],WrapMode.Once);
		a1out.ResetImmediateToLast("Take 001");
		
		introHands[0].SetActiveRecursively(false);
		introHands[1].SetActiveRecursively(false);

		goal0Update.ResetImmediateToFirst("Take 001");
		goal1Update.ResetImmediateToFirst("Take 001");
		
		winner0In.ResetImmediateToFirst("Take 001");
		winner1In.ResetImmediateToFirst("Take 001");
		
		camAnims.ResetImmediateToFirst("camAnim_goal");
		camAnims.ResetImmediateToFirst("camAnim_goal_small");
		 
		Transform pauseFolder = transform.FindChild("pause");
		if(!pauseFolder) 
		{
			Debug.LogError("NO PAUSE GAME OBJECT");
		} 
		else 
		{
			pause0 = pauseFolder.FindChild("pause0");
			// Example: pause0 at x 2 and its arrow collider at x 3.5 give an offset of 1.5; a drag
			// to world x 5 then puts pause0 at x 3.5.
			Vector3 pause0Arrow = pause0.FindChild("arrowCollider").position;
			pause0ArrowOffset = new Vector3(
				pause0Arrow.x - pause0.position.x,
				0,
				0
			);
			pause1 = pauseFolder.FindChild("pause1");
			Vector3 pause1Arrow = pause1.FindChild("arrowCollider").position;
			pause1ArrowOffset = new Vector3(
				pause1Arrow.x - pause1.position.x,
				0,
				0
			);
			pause0Slider = pauseFolder.FindChild("pause0slider");
			pause1Slider = pauseFolder.FindChild("pause1slider");
			pause0EndPoint = pauseFolder.FindChild("pause0EndPoint");
			pause1EndPoint = pauseFolder.FindChild("pause1EndPoint");
			pause0StartPoint = pauseFolder.FindChild("pause0StartPoint");
			pause1StartPoint = pauseFolder.FindChild("pause1StartPoint");
			pausePlane = pauseFolder.FindChild("pausePlane");
			// Hidden until PauseMatch shows it.
			pausePlane.gameObject.SetActiveRecursively(false);
		}
		

		GameObject msettings = GameObject.Find("matchSettings");
		if(!msettings) 
			Debug.LogError("You have to have a matchSettings game object in your scene.");
		else
		{
			matchSettings = msettings.GetComponent<MatchSettings>();
			if (matchSettings == null) 
				Debug.LogError("You have to have a MatchSettings script on your matchSettings game object");
		}
		
	}
	
	/// <summary>
	/// Empties the dragged-player list and creates both players at their intro cap positions,
	/// player 0 in blue and player 1 in cyan. Normally ResetMatch has already destroyed the earlier
	/// pair.
	/// </summary>
	void CreatePlayers()
	{
		playersInGame.Clear();
		
		if(players[0] != null)
		{
			Debug.LogError("player needed to be destroyed in createplayers.");
			DestroyImmediate(players[0]);
		}
			if(players[1] != null)
		{
			Debug.LogError("player needed to be destroyed in createplayers.");
			DestroyImmediate(players[1]);
		}
		
		CreatePlayer(0, matchSettings.Player0ai, 
			matchSettings.Player0AiDifficulty,
			introCapSpawns[0].transform.position, Color.blue
		);
		CreatePlayer(1, matchSettings.Player1ai,
			matchSettings.Player1AiDifficulty,
			introCapSpawns[1].transform.position, Color.cyan
		);
	}

	/// <summary>
	/// Humans get a FollowablePlayer and AI players get an AIPlayer. Easy AI is scaled by 0.7 and
	/// Hard AI by 1.3, so a scale of 1 becomes 0.7 or 1.3. The AI takes the current ball, so ball
	/// must be set first, as StartMatch does. Every player ends disabled.
	/// </summary>
	void CreatePlayer(
		int playerID, bool ai, DifficultySetting diff,
		Vector3 startPos, Color color
	) {
		Transform playerTransform = (Transform)Instantiate(
			playerPrefab, startPos, Quaternion.identity
		);
		
		if (!ai) {
			players[playerID] = playerTransform.gameObject.AddComponent<FollowablePlayer>();
			
		} else {
			AIPlayer aiPlayer = playerTransform.gameObject.AddComponent<AIPlayer>();
			aiPlayer.SetupDifficulty(diff);
			if (diff == DifficultySetting.Easy) {
				playerTransform.transform.localScale = playerTransform.transform.localScale*0.7f;
			}
			if (diff == DifficultySetting.Hard) {
				playerTransform.transform.localScale = playerTransform.transform.localScale*1.3f;
			}
			aiPlayer.ballObj = ball;
			aiPlayer.myGate = gates[playerID].transform;
			aiPlayer.opponentGate = gates[GetOpponentID(playerID)].transform;
			aiPlayer.playerID = playerID;
			aiPlayer.levelBoundaries = levelBoundaries;
			
			players[playerID] = aiPlayer;
		}
		
		players[playerID].color = color;
		players[playerID].SetMaterial(matchSettings.GetMaterial(playerID));
		players[playerID].Disable();
	}
	
	/// <summary>
	/// Disables the dragged players and empties their list, then disables the AI players; human
	/// players outside the list are left as they are.
	/// </summary>
	void DisablePlayers()
	{
		foreach (Player p in playersInGame)
		{
			p.Disable();
		}
		playersInGame.Clear();
		DisableAIPlayers();
		
	}
	void DisableAIPlayers()
	{
		for(int i = 0; i < players.Length; i++) 
		{
			if( players[i] is AIPlayer)
				players[i].Disable();
		}
	}
	
	/// <summary>
	/// Re-enables the dragged players and both AI players but keeps the list, so the same dragged
	/// players stay active until their drag ends.
	/// </summary>
	void EnablePlayers()
	{
		foreach (Player p in playersInGame)
		{
			p.Enable(true);
		}
		
		for(int i = 0; i < players.Length; i++) 
		{
			if( players[i] is AIPlayer)
				players[i].Enable(true);
		}
	}

	/// <summary>
	/// Does nothing before play starts, after a goal, while the ball waits at ballWaitSpawn, or
	/// while paused.
	/// </summary>
	void FixedUpdate()
	{
		if (matchState <= MatchState.WaitingForGameStart) return;
		
		if(
			matchState == MatchState.WaitingAfterGoal ||
			ballTransform.position == ballWaitSpawn.transform.position
		) return;
		
		if(isPaused) return;
		
		// Unity's Mathf.Sign returns 1 for zero, so z = 0.4 rounds to 0 and counts as side 1,
		// while z = -3.4 gives -1. playersSide is 0 only as its first value.
		int newpos = (int)Mathf.Sign(Mathf.Round(ballTransform.position.z));
		if (newpos != playersSide) 
		{
			ballTimeOnThisPlayersSide = 0;
			playersSide = newpos;
		}
		else if (playersSide != 0) 
		{
			ballTimeOnThisPlayersSide += Time.fixedDeltaTime;
			
			// After 15 seconds on one side, the ball is served again: from ballSpawnForward if it
			// was on the negative side, and from ballSpawnBackward otherwise. WaitForBall
			// re-enables the players later.
			if (ballTimeOnThisPlayersSide > maxBallTimeOnASide) 
			{
				//send ball to play second side.
				GameObject sp = (playersSide < 0) ? ballSpawnForward : ballSpawnBackward;
				DisablePlayers();
				StartCoroutine("WaitForBall",sp);
				ballTimeOnThisPlayersSide = 0;
			}
		}
		
		// The out-of-bounds timer runs only while in play with a moving ball; in any other case it
		// is cleared.
		if(
			matchState == MatchState.Playing && 
			!ballTransform.rigidbody.isKinematic
		) 
		{
			bool inLevelBounds = levelBoundaries.Contains(ballTransform.position);
			
			// is ball in one of restricted areas
			for(int i = 0; !inLevelBounds && i < ballNoResetAreas.Length; i++) 
			{
				inLevelBounds = inLevelBounds || ballNoResetAreas[i].MyBounds.Contains(ballTransform.position);
			}		
			
			if(inLevelBounds) 
			{
				outsideLevelBounds = 0;
			}
			else
			{
				outsideLevelBounds += Time.fixedDeltaTime;
				
				// The time must stay outside for more than 3 seconds in a row. The counter clears
				// only once the ball is seen inside, so BallOut repeats each step until then.
				if(outsideLevelBounds > outsideMax) 
				{
					BallOut();
				}
			}
		}
		else
		{
			outsideLevelBounds = 0;
		}
	}
	
	/// <summary>
	/// Moves the ball to the spawn point on its own side: ballSpawnBackward for negative z, and
	/// ballSpawnForward otherwise. Only the position changes; the rigidbody's velocity is left as
	/// it is.
	/// </summary>
	public void BallOut() 
	{
		Debug.LogWarning("ball is out! resetting.");
		int newpos = (int)Mathf.Sign(Mathf.Round(ballTransform.position.z));
		GameObject sp = (newpos < 0) ? ballSpawnBackward : ballSpawnForward;
		ballTransform.position = sp.transform.position;
	}
	
	/// <summary>
	/// Started by the pause-menu buttons to put the pressed button back to its first look one
	/// second later.
	/// </summary>
	public IEnumerator ResetPauseButton(string name)
	{
		yield return new WaitForSeconds(1);
		multiStateButtons[name].SetToOriginalState();
	}

	/// <summary>
	/// During the intro, only taps on intro players count, and before the game starts all other
	/// input is ignored. A constraint is returned only when a pause handle is grabbed: later
	/// raycasts then hit only the "pullControl" layer on that handle's slider.
	/// </summary>
	public override RaycastConstraints ProcessInput (InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords)
	{
		if(matchState == MatchState.WaitingForIntroFinish && action == InputAction.TapOnIntroPlayer)
		{
			GameObject go = (target as Transform).gameObject;
			// Each human player can be confirmed once; the tap hides its hand and turns off its
			// intro state.
			if(go == players[0].gameObject && !player0Tapped)
			{
				Sounds.GetInstance().PlayRandomEffect(worldCoords,"playerSelect");
				player0Tapped = true;
				players[0].DisableIntro();
				players[0].Disable();
				introHands[0].SetActiveRecursively(false);
			}
			else if(go == players[1].gameObject && !player1Tapped)
			{
				Sounds.GetInstance().PlayRandomEffect(worldCoords,"playerSelect");
				player1Tapped = true;
				players[1].DisableIntro();
				players[1].Disable();
				introHands[1].SetActiveRecursively(false);
			}
			return null;
		}
		
		if (matchState <= MatchState.WaitingForGameStart) return null;
		
		// clears up all ball and player logic. dont need entire ui pipe for these moves
		switch (action) 
		{
		case InputAction.TapOnControl:
			// Grabbing a handle pauses the match and detaches both of its springs. It also makes
			// the handle kinematic, so MovePosition alone moves it.
			if((Transform)target == pause0) 
			{
				pause0Out = true;
				PauseMatch();
				RaycastConstraints c = new RaycastConstraints();
				// NameToLayer gives a layer index; shifting 1 by it makes the one-bit mask that
				// raycasts expect.
				c.layerMask = 1 << LayerMask.NameToLayer("pullControl");
				c.transform = pause0Slider;
				pause0EndPoint.GetComponent<SpringJoint>().connectedBody = null;
				pause0StartPoint.GetComponent<SpringJoint>().connectedBody = null;
				pause0.rigidbody.isKinematic = true;
				return c;
			} 
			else if((Transform)target == pause1) 
			{
				pause1Out = true;
				PauseMatch();
				RaycastConstraints c = new RaycastConstraints();
				c.layerMask = 1 << LayerMask.NameToLayer("pullControl");
				c.transform = pause1Slider;
				pause1EndPoint.GetComponent<SpringJoint>().connectedBody = null;
				pause1StartPoint.GetComponent<SpringJoint>().connectedBody = null;
				pause1.rigidbody.isKinematic = true;
				return c;
			} 
			else if (((Transform)target).name.StartsWith("buttonQuit")) 
			{
				string name =  ((Transform)target).name;
				multiStateButtons[name].SetToState("pause_pushed");
				Sounds.GetInstance().StopMusic(Sounds.FadeType.Out);
				ResetMatch();
				menu.ActivateMenuScreen("main");
				StartCoroutine("ResetPauseButton",name);
			} 
			else if (((Transform)target).name.StartsWith("buttonResume")) 
			{
				string name =  ((Transform)target).name;
				multiStateButtons[name].SetToState("pause_pushed");
				Transform t = ((Transform)target).parent;
				if(t == pause0) 
				{
					ResetPause(pause0,pause0EndPoint,pause0StartPoint);
					pause0Out = false;
				}
				else if (t == pause1) 
				{
					ResetPause(pause1,pause1EndPoint,pause1StartPoint);
					pause1Out = false;
				}
				if(!pause0Out && !pause1Out)
				{
					ResumeMatch();
				}	
				StartCoroutine("ResetPauseButton",name);
			} 
			else if (((Transform)target).name.StartsWith("buttonOptions")) 
			{
				string name =  ((Transform)target).name;
				multiStateButtons[name].SetToState("pause_pushed");
				menu.ActivateMenuScreen("options");
				StartCoroutine("ResetPauseButton",name);
			}
			break;
		case InputAction.MoveOnControl:
			// The handle follows the finger's x minus the arrow offset, with y and z locked to its
			// start point, so it slides only along x.
			if((Transform)target == pause0Slider) 
			{				
				Vector3 newpos = worldCoords - pause0ArrowOffset;
				newpos.y = pause0StartPoint.position.y;
				newpos.z = pause0StartPoint.position.z;
				pause0.rigidbody.MovePosition(newpos);
			}
			else if((Transform)target == pause1Slider) 
			{
				Vector3 newpos = worldCoords - pause1ArrowOffset;
				newpos.y = pause1StartPoint.position.y;
				newpos.z = pause1StartPoint.position.z;
				pause1.rigidbody.MovePosition(newpos);
			}
			break;
		case InputAction.MoveOnControlEnded:
			// On release the handle snaps to whichever anchor is closer. Example: handle at x 1,
			// end at 4 and start at 0 give distances 3 and 1, so it goes back to the start and
			// pause0Out clears. The anchor is moved onto the handle while the spring is connected,
			// then put back.
			if((Transform)target == pause0Slider) 
			{
				float pausexpos = pause0.position.x;
				if(Mathf.Abs(pausexpos-pause0EndPoint.position.x) < Mathf.Abs(pausexpos-pause0StartPoint.position.x)) {
					Vector3 oldpos = pause0EndPoint.position;
					pause0EndPoint.transform.position = pause0.position;
					pause0EndPoint.GetComponent<SpringJoint>().connectedBody = pause0.rigidbody;
					pause0EndPoint.transform.position = oldpos;
				}
				else
				{
					Vector3 oldpos = pause0StartPoint.position;
					pause0StartPoint.transform.position = pause0.position;
					pause0StartPoint.GetComponent<SpringJoint>().connectedBody = pause0.rigidbody;
					pause0StartPoint.transform.position = oldpos;
					pause0Out = false;
					if(!pause0Out && !pause1Out) 
					{
						ResumeMatch();
					}
				}
				// Kinematic is turned off again so the connected spring can move the handle.
				pause0.rigidbody.isKinematic = false;
			}
			else if((Transform)target == pause1Slider) 
			{
				float pausexpos = pause1.position.x;
				if(Mathf.Abs(pausexpos-pause1EndPoint.position.x) < Mathf.Abs(pausexpos-pause1StartPoint.position.x)) {
					Vector3 oldpos = pause1EndPoint.position;
					pause1EndPoint.transform.position = pause1.position;
					pause1EndPoint.GetComponent<SpringJoint>().connectedBody = pause1.rigidbody;
					pause1EndPoint.transform.position = oldpos;
				}
				else
				{
					Vector3 oldpos = pause1StartPoint.position;
					pause1StartPoint.transform.position = pause1.position;
					pause1StartPoint.GetComponent<SpringJoint>().connectedBody = pause1.rigidbody;
					pause1StartPoint.transform.position = oldpos;
					pause1Out = false;
					if(!pause0Out && !pause1Out) 
					{
						ResumeMatch();
					}
				}
				pause1.rigidbody.isKinematic = false;
			}
			break;
		// A tap while waiting after a goal reverses the goal display and starts the countdown that
		// serves from fireInSpawn.
		case InputAction.Tap:
			if (isPaused) return null;		
			if(matchState == MatchState.WaitingAfterGoal) 
			{
				EndGoalAnim();
				StartCoroutine("StartAfterGoal",fireInSpawn);
			}
			break;
		// Tapping the ball in play pushes it down with an impulse of 5.
		case InputAction.TapOnBall:
			if (isPaused) return null;
			if (matchState == MatchState.Playing) 
			{
				GameObject ball = (target as GameObject);
				if (!ball.rigidbody) 
				{
					Debug.LogError("No rigidbody on tapped target");
				} 
				else 
				{
					ball.rigidbody.AddForce(new Vector3(0, -5, 0), ForceMode.Impulse);
				}
			}
			break;
		// Places, lists and enables the player without checking whether it is already in
		// playersInGame.
		case InputAction.PutPlayer:
			if (isPaused) return null;
			
			if(matchState == MatchState.Playing)
			{
				Player p = (target as Player);
				p.Move(worldCoords);
				instance.playersInGame.Add(p);
				p.Enable(true);
			}
			break;
		// Adds the player only if it is not fully enabled and not already listed.
		case InputAction.HoldPlayer:
			if (isPaused) return null;
			
			if (matchState == MatchState.Playing) 
			{
				Player p = (target as Player);
				if(!p.IsFullyEnabled 
					&& !instance.playersInGame.Contains(p))
				{
					Debug.Log("Adding player!");
					p.Move(worldCoords);
					instance.playersInGame.Add(p);
					p.Enable(true);
				}
			}
			break;
		// The player always moves; it is listed and enabled only on its first move.
		case InputAction.MovePlayer:
			if (isPaused) return null;
			
			if(matchState == MatchState.Playing) 
			{
				Player p = (target as Player);
				p.Move(worldCoords);
	
				if(!p.IsFullyEnabled && !instance.playersInGame.Contains(p))
				{
					Debug.Log("Adding player!");
					instance.playersInGame.Add(p);
					p.Enable(true);
				} 
			}
			break;
		// Disables the player and removes its first entry from playersInGame.
		case InputAction.MovePlayerEnded:
			if (isPaused) return null;
			//If we have doubens and singlefinger we still send
			//ended singlefinger events, just don't have to process them
			//this way.
			if(matchState == MatchState.Playing) 
			{
				Player p = (target as Player);
				p.Disable();
				playersInGame.Remove(p);
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// Shows the time left as minutes and seconds: 300 gives {5, 0}, and one second later 299 gives
	/// {4, 59}. A second that ends while paused is given back through i -= 1, so pauses don't use
	/// up time. When the count reaches zero, MatchEnded starts.
	/// </summary>
	IEnumerator MeasureMatchTime(int timeS)
	{
		int tS = 
			(timeS < 1) 
			? MatchManager.matchTimeS : timeS;
		
		timeCounter.SetByNumbers(new int[]{
			tS/60,
			tS%60
		});
		for(int i = 1; i <= tS; i++)
		{
			yield return new WaitForSeconds(1);
			if(isPaused) 
			{
				i-=1;
				continue;
			}
			int timeLeft = tS-i;
			
			timeCounter.SetByNumbers(new int[]{
				timeLeft/60,
				timeLeft%60
			});
		}
		StartCoroutine("MatchEnded");
	}
		
	/// <summary>
	/// Sets isPaused before freezing anything; FixedUpdate, the match timer and the after-goal
	/// countdown all check it. It needs ball and both player entries, which StartMatch sets.
	/// </summary>
	private void PauseMatch() 
	{
		isPaused = true;
		pausePlane.gameObject.SetActiveRecursively(true);
		
		ball.gameObject.GetComponent<PauseableRigidbody>().Pause();
		
		
		
		foreach(PauseableRigidbody pr in pauseableRigidbodies)
		{
			pr.Pause();
		}
		
		foreach(Player p in players) 
		{
			p.Pause();
		}
	}
	
	/// <summary>
	/// Does nothing unless paused, so repeated calls have no effect.
	/// </summary>
	private void ResumeMatch() 
	{
		if(isPaused) 
		{
			ball.gameObject.GetComponent<PauseableRigidbody>().Resume();
			
			foreach(PauseableRigidbody pr in pauseableRigidbodies)
			{
				pr.Resume();
			}
			
			foreach(Player p in players) 
			{
				p.Resume();
			}
			pausePlane.gameObject.SetActiveRecursively(false);
			isPaused = false;
		}
	}
	
	void OnApplicationPause() 
	{
	}
	
	/// <summary>
	/// Stops every named phase coroutine and resets the ball, the counters and the pause handles.
	/// ResumeMatch runs before the flags are cleared, so frozen bodies get resumed. Both players
	/// are then destroyed, and the state goes back to Init.
	/// </summary>
	private void ResetMatch() 
	{
		StopCoroutine("StartMatch");
		StopCoroutine("StartAfterGoal");
		StopCoroutine("MeasureMatchTime");
		StopCoroutine("WaitForBall");
		StopCoroutine("WaitAfterGoal");
		StopCoroutine("MatchEnded");
		StopAfterGoal();
		
		backCount.gameObject.SetActiveRecursively(false);
		// Shows zero at once; goals is zeroed and shown again below.
		goalCounter.SetByNumbers(new int[2]);
		ResumeMatch();
		isPaused = pause0Out = pause1Out = false;
		pausePlane.gameObject.SetActiveRecursively(false);
		
		ResetPause(pause0,pause0EndPoint,pause0StartPoint);
		ResetPause(pause1,pause1EndPoint,pause1StartPoint);
		if(players[0] != null) DestroyImmediate(players[0].gameObject);
		if(players[1] != null) DestroyImmediate(players[1].gameObject);
		
		matchState = MatchState.Init;
		goals[0] = goals[1] = 0;
		goalCounter.SetByNumbers(goals);

		goal0Update.ResetImmediateToFirst("Take 001");
		goal1Update.ResetImmediateToFirst("Take 001");
		
		boundaries.SetActiveRecursively(false);
		inputTranslator.Clear();
		
	}

	/// <summary>
	/// Frees the handle, detaches its end spring and reconnects its start spring only if it is not
	/// already connected. The same move-connect-restore of the anchor as on release is used.
	/// </summary>
	private void ResetPause(Transform pause, Transform endpoint, Transform startpoint) 
	{
		pause.rigidbody.isKinematic = false;
		endpoint.GetComponent<SpringJoint>().connectedBody = null;
		SpringJoint startSpring = startpoint.GetComponent<SpringJoint>();
		Rigidbody rb = startSpring.connectedBody;
		if(rb != pause.rigidbody) {
			Vector3 tempstartpos = startpoint.position;
			startpoint.transform.position = pause.position;
			startSpring.connectedBody = pause.rigidbody;
			startpoint.transform.position = tempstartpos;
		}
	}
	
	/// <summary>
	/// The ball is the first child of ballContainer, and it must be found before CreatePlayers
	/// hands it to the AI. Human players are enabled without input and shown with their intro. The
	/// loop checks every 0.2 s until ProcessInput has confirmed both players. After that come a
	/// 3-2-1 beep countdown, the music, the timer and the first serve from fireInSpawn.
	/// </summary>
	IEnumerator StartMatch()
	{
		
		// Init
		matchState = MatchState.Init;
		ballTransform = ballContainer.transform.GetChild(0);
		ball = ballTransform.gameObject.GetComponent<Ball> ();
		
		boundaries.SetActiveRecursively(true);
		CreatePlayers();
		
		if(!matchSettings.Player0ai) {
			//wait for no input in this period.
			player0Tapped = false;
			players[0].Enable(false);
			introHands[0].SetActiveRecursively(true);
			players[0].EnableIntro();
		} else {
			player0Tapped = true;
		}
		if(!matchSettings.Player1ai) {
			//wait for no input in this period.
			player1Tapped = false;
			players[1].Enable(false);
			introHands[1].SetActiveRecursively(true);
			players[1].EnableIntro();
		} else {
			player1Tapped = true;
		}
		
		matchState = MatchState.WaitingForIntroFinish;
		
		while(!(player0Tapped && player1Tapped))
			yield return new WaitForSeconds(0.2f);
					
		matchState = MatchState.WaitingForGameStart;
		backCount.gameObject.SetActiveRecursively(true);
		for(int i = MatchManager.backCountMax; i > 0; i--)
		{
			backCount.SetByNumber(i);
			Sounds.GetInstance().PlayRandomEffect("beep");
			yield return new WaitForSeconds(1);
		}
		backCount.gameObject.SetActiveRecursively(false);
		
		Sounds.GetInstance().StartMusic(Sounds.FadeType.In);
		StartCoroutine("MeasureMatchTime",-1);
		Sounds.GetInstance().PlayRandomEffect("start");
		StartCoroutine("WaitForBall",fireInSpawn);
		
	}
	
	/// <summary>
	/// Setting Init makes ProcessInput and FixedUpdate ignore the match, and PauseMatch freezes
	/// everything. The winner animation plays for 3 seconds and reverses for 1, and only then is
	/// the match reset and the end menu shown, so the score is still there when the animation is
	/// chosen.
	/// </summary>
	IEnumerator MatchEnded() 
	{
		matchState = MatchState.Init;
		PauseMatch();
		Sounds.GetInstance().PlayRandomEffect("end");
		Sounds.GetInstance().StopMusic(Sounds.FadeType.Out);
		
		goal0Update.ResetImmediateToFirst("Take 001");
		goal1Update.ResetImmediateToFirst("Take 001");
		
		PlayWinnerAnim();
		
		yield return new WaitForSeconds(3);
		
		EndWinnerAnim();
		yield return new WaitForSeconds(1);
		
		ResetMatch();
		StopAfterGoal();
		
		menu.ActivateMenuScreen("endMenu");
	}
	
	/// <summary>
	/// One second after a goal, the ball is reset if the match is still waiting after that goal.
	/// </summary>
	IEnumerator WaitAfterGoal() {
		yield return new WaitForSeconds(1);
		if(matchState == MatchState.WaitingAfterGoal) 
		{
			StopAfterGoal();
		}
	}
	
	/// <summary>
	/// After 1 second the ball is reset, and after another second it is placed at the given spawn
	/// and made dynamic. Only a fireInSpawn serve gets a forward impulse of 6. Playing is set
	/// before the players are enabled.
	/// </summary>
	IEnumerator WaitForBall(GameObject whereToReset) 
	{
		yield return new WaitForSeconds(1);
		StopAfterGoal();
		yield return new WaitForSeconds(1);
		matchState = MatchState.Playing;
		ballTransform.position = whereToReset.transform.position;
		ball.rigidbody.isKinematic = false;
		if(whereToReset == fireInSpawn)
		{
			ball.rigidbody.AddForce(fireInSpawn.transform.forward*6,ForceMode.Impulse);
		}
		EnablePlayers();
	}
	
	/// <summary>
	/// i counts down from 20 in 0.1 s steps and the display shows ceil(i / 10): 20 to 11 show 2 and
	/// 10 to 1 show 1, with a beep at each change. Steps while paused don't count down. The serve
	/// then matches WaitForBall's, without its ball reset.
	/// </summary>
	IEnumerator StartAfterGoal(GameObject whereToReset)
	{	
		int lastNum = -1;
		backCount.gameObject.SetActiveRecursively(true);
		int i = MatchManager.goalBackCountMax*10;
		while(i > 0)
		{
			if(!isPaused)
			{
				int num = Mathf.CeilToInt((float)i/10);
				backCount.SetByNumber(num);
				
				if(num != lastNum)
				{
					Sounds.GetInstance().PlayRandomEffect("beep");
					lastNum = num;
				}
				i--;
			}
			yield return new WaitForSeconds(0.1f);
		}
		backCount.gameObject.SetActiveRecursively(false);
		matchState = MatchState.Playing;
		ballTransform.position = whereToReset.transform.position;
		ball.rigidbody.isKinematic = false;
		if(whereToReset == fireInSpawn)
		{
			ball.rigidbody.AddForce(fireInSpawn.transform.forward*6, ForceMode.Impulse);
		}
		EnablePlayers();
	}
	
	/// <summary>
	/// Does nothing before StartMatch has found the ball.
	/// </summary>
	private void StopAfterGoal() 
	{
		if(ball == null) return;
		ballContainer.ResetBall();
	}
	
	
	/// <summary>
	/// Counts only while Playing, so a second trigger during the after-goal wait is ignored. The
	/// point goes to playerWhoGetsPoint and the counter updates. The players are disabled, and the
	/// camera shake is chosen by the shot's force.
	/// </summary>
	public void RegisterGoal(int playerWhoGetsPoint, int playerWhoScoredIt, float forceMagnitude) 
	{
		if (matchState == MatchState.Playing) 
		{
			Sounds.GetInstance().PlayRandomEffect("goal");
			goals[playerWhoGetsPoint] += 1;
			goalCounter.SetByNumbers(goals);
			matchState = MatchState.WaitingAfterGoal;
			inputTranslator.WaitForTouch();
			ballTimeOnThisPlayersSide = 0;
			DisablePlayers();
			StartCoroutine("WaitAfterGoal");
			
			PlayCameraShakeAnim(forceMagnitude);
			PlayGoalAnim(playerWhoGetsPoint);
		}
	}
	
	/// <summary>
	/// Below 2 there is no shake, from 2 up to 6 the small shake plays, and from 6 up the full one
	/// plays; for example, 4.5 gives the small shake.
	/// </summary>
	public void PlayCameraShakeAnim(float magnitude)
	{
		if(magnitude < 2) return;
		if(magnitude >= 2 && magnitude < 6) 
		{
			camAnims.Play("camAnim_goal_small");
		}
		if(magnitude >= 6) 
		{
			camAnims.Play("camAnim_goal");
		}
	}
	
	/// <summary>
	/// The higher score shows its winner animation, and a tie shows both.
	/// </summary>
	public void PlayWinnerAnim() 
	{
		if(goals[0] > goals[1]) {
			winner0In.Play("Take 001");
		}
		else if(goals[0] < goals[1]) {
			winner1In.Play("Take 001");
		}
		else
		{
			winner0In.Play("Take 001");
			winner1In.Play("Take 001");
		}
	}
	
	/// <summary>
	/// Makes the same comparison as PlayWinnerAnim, so it reverses the animations that were played
	/// as long as goals is unchanged between the two calls.
	/// </summary>
	public void EndWinnerAnim()
	{

		if(goals[0] > goals[1]) {
			winner0In.Stop("Take 001",false);
			winner0In.PlayBackwards("Take 001");
		}
		else if(goals[0] < goals[1]) 
		{
			winner1In.Stop("Take 001",false);
			winner1In.PlayBackwards("Take 001");
		} else {
			winner0In.Stop("Take 001",false);
			winner0In.PlayBackwards("Take 001");
			winner1In.Stop("Take 001",false);
			winner1In.PlayBackwards("Take 001");
		}
	}
	
	public void PlayGoalAnim(int playerWhoGetsPoint) 
	{
		if(playerWhoGetsPoint == 0) 
		{
			goal0Update.Play("Take 001");
			goal0Out = true;
		}
		if(playerWhoGetsPoint == 1) 
		{
			goal1Out = true;
			goal1Update.Play("Take 001");
		} 
	}
	
	/// <summary>
	/// Reverses only the goal animations that were flagged, then clears their flags.
	/// </summary>
	public void EndGoalAnim()
	{
		if(goal0Out) 
		{
			goal0Update.Stop("Take 001",false);
			goal0Update.PlayBackwards("Take 001");
			goal0Out = false;
		}
		if(goal1Out) 
		{
			goal1Update.Stop("Take 001",false);
			goal1Update.PlayBackwards("Take 001");
			goal1Out = false;
		}
	}

	
	/// <summary>
	/// Draws the level box in the editor from the current position, levelOffset and levelSize.
	/// </summary>
	public void OnDrawGizmos() {
		Gizmos.color = Color.red;		
		Gizmos.DrawWireCube(transform.position+levelOffset,levelSize);
	}
	
	public void OnGUI() {
	}
}
