/*
 * Runs a memory game in which a column of totem images scrolls and the player judges whether each
 * newly added totem uses the same sprite index as the one three places earlier in the list,
 * answering with Yes/No buttons or a horizontal swipe. Start and CreateGUI build every canvas,
 * sprite and label once. Update then drives one state machine through menu, scripted tutorial,
 * countdown, timed play and end, while DoGUI draws the coach popups and countdown digits for the
 * same states. Each round runs ClickedYes or ClickedNo, then HandleAfterClicked starts a remember
 * countdown; when it expires, UpdateGameplay appends a totem and BiasAnswer adjusts it. Score,
 * streaks and timers are shared fields, and SendBrainSkillScore turns them into JSON for
 * GameTutorial_Screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class CheekyTotemsDrop : MenuScreen
{
	#region Variables
	#region Input Check
	/// <summary>
	/// Copied from the menu's tutorial checkbox every Menu frame; it is read when the tutorial is
	/// entered and when Play is pressed in Tutorial8.
	/// </summary>
	bool tutorialEnabled = true;
	#endregion
	#region Game Consts
	/// <summary>
	/// Size of totemSprites and the exclusive upper bound for random borders, so every border is an
	/// index from 0 to 5.
	/// </summary>
	const int numberOfTotems = 6; //Number of images representing totems
	const int numberOfElements = 4;	//Array of color sprites
	const int numberOfColors = 4;	//Array of color sprites
	const int numberOfEyes = 4;		//Array of eye sprites
	const int numberOfMouths = 4;	//Array of mouth sprites
	const int numberOfBorders = 4;	//Array of border sprites
	#endregion
	#region Textures and Sprites
	/// <summary>
	/// Indexed by Totem.border; two totems match exactly when they share an index.
	/// </summary>
	Sprite[] totemSprites;
	Sprite backgroundSprite;
	Sprite rightArrowSprite;
	Sprite leftArrowSprite;
	Sprite cloudSprite;
	Texture toggleDown;
	Texture toggleUp;
	#endregion
	#region Game Data
	/// <summary>
	/// Current step of the state machine that Update and DoGUI both switch on; every screen change
	/// happens by assigning it.
	/// </summary>
	public InternalState internalState;
	/// <summary>
	/// Grows by one per round and is only emptied by Reset or a tutorial restart, so indexes stay
	/// stable; the newest totem sits at currentTotem and is compared with currentTotem-3.
	/// </summary>
	public List<Totem> totemList;
	/// <summary>
	/// Receives currentTotem each time IncorrectAnswer runs.
	/// </summary>
	List<int> incorrectTotems;
	
	AudioClip correctClip;
	#endregion

	#region Structs
	/// <summary>
	/// Value type: a copy taken from totemList must be written back by index for a change to stick,
	/// as BiasAnswer does.
	/// </summary>
	public struct Totem
	{
		public GameObject gameObject;
		public Rect rect;
		public Sprite color;
		public Sprite eyes;
		public Sprite mouth;
		/// <summary>
		/// Index into totemSprites and the only field used to decide whether two totems match.
		/// </summary>
		public int border;
		/// <summary>
		/// Copies every field of t into this instance.
		/// </summary>
		public void SetTotem(Totem t)
		{
			gameObject = t.gameObject;
			rect = t.rect;
			color = t.color;
			eyes = t.eyes;
			mouth = t.mouth;
			border = t.border;
		}
	}

	
	/// <summary>
	/// Serialized by SendBrainSkillScore into the JSON handed to GameTutorial_Screen; all three
	/// values are stored as already formatted strings.
	/// </summary>
	private struct DataPointStore
	{
		public string accuracy;			//Accuracy\
		public string avgCorrectSpeed;  //Average time for a correct response\
		public string avgIncorrectSpeed; //Average time for an incorrect response\
	}
	#endregion
	#region Gameplay Data
	/// <summary>
	/// Set by Enable and Tutorial, then acted on and cleared by SetTutOrGame on the next Menu
	/// frame.
	/// </summary>
	bool startGame, startTut;	//Starting the game sets the main menu to show up, otherwise it shows the start screen\
	/// <summary>
	/// True while totemParent slides to its new height; cleared once moveTimer passes 1, and it
	/// gates answer input and the hiding of the outgoing totem.
	/// </summary>
	bool moving;					//Used to display the animation of the totem moving upwards\
	/// <summary>
	/// Turns on after seven correct answers in a row and off after four wrong; FadeClouds steers
	/// the fog alpha from this flag and incorrectStreak.
	/// </summary>
	bool clouds;
	/// <summary>
	/// When true, Tutorial6 and TutorialPost6 hide the coach panel and draw a toggle-up button to
	/// bring it back.
	/// </summary>
	bool coachPoppedDown;

	float canvasHeight;
	/// <summary>
	/// Slide progress, rising by 0.75 per second from 0, so a slide lasts about 1.33 seconds before
	/// it exceeds 1.
	/// </summary>
	float moveTimer;
	/// <summary>
	/// Idle time since the newest totem appeared; each 1.5 seconds without an answer costs 10
	/// points and restarts it.
	/// </summary>
	float answerTimer;
	/// <summary>
	/// Response time for the current totem, stored in the correct or incorrect list on answer and
	/// zeroed by HandleAfterClicked.
	/// </summary>
	float achTimer;
	float resetColorTimer;

	int correctAnswers, incorrectAnswers;
	int score;
	/// <summary>
	/// Streaks count the player's consecutive right or wrong answers; each one resets the other.
	/// </summary>
	int correctStreak, incorrectStreak;
	/// <summary>
	/// Separate from the streaks: these count consecutive rounds that BiasAnswer forced to match or
	/// to differ.
	/// </summary>
	int correctInARow, incorrectInARow;

	/// <summary>
	/// A floating score text that fades with timer over one second and is destroyed once timer
	/// falls below zero.
	/// </summary>
	class ScorePopup
	{
		public GameObject gameObject;
		public float timer;
		public float score;
	}
	List<ScorePopup> scorePopups;

	/// <summary>
	/// Per-answer achTimer values, averaged by SendBrainSkillScore.
	/// </summary>
	List<float> timeToAnswerCorrect, timeToAnswerIncorrect;
	#endregion
	#region Rect Consts
	/// <summary>
	/// Template rectangle for every totem; only y changes per position, in steps of 0.33 of the
	/// screen height between neighbours.
	/// </summary>
	Rect totemSize;
	#endregion
	#region GameObjects

	GameObject menuCanvas;
	GameObject localCanvas;
	GameObject cloudCanvas;
	GameObject backgroundObject;
	GameObject tutorialCheckbox;
	GameObject tutPlayButton, tutPlayButtonBackground;
	/// <summary>
	/// World-space canvas holding every totem; moving its position is what scrolls the column.
	/// </summary>
	GameObject totemParent;

	GameObject readyBackgroundObject;
	GameObject readyTimerLabel;
	GameObject readyPointer;
	GameObject readyPointerBackground;
	GameObject readyPointerLabel;

	GameObject noButton;
	GameObject yesButton;

	List<GameObject> tutorialGenericObjects;
	List<GameObject> tutorialObjects; //UI Object\
	List<GameObject> tutorial2Objects;
	List<GameObject> tutorial3Objects;
	/// <summary>
	/// Thirty fog images sharing one alpha, which FadeClouds and ResetClouds set on all of them
	/// together.
	/// </summary>
	List<GameObject> cloudsObjects;

	/// <summary>
	/// The foreground bar shrinks in width over this background as rememberTimer runs down.
	/// </summary>
	GameObject timerBackgroundObject;
	GameObject timerForegroundObject;
	
	GameObject elementLabelBackground;
	GameObject elementPointer;
	GameObject elementTypeLabel;

	GameObject gameTimerLabelBackground;
	GameObject gameTimerLabel;
	GameObject gameScoreLabel;
	
	GameObject scoreLabel;
	GameObject correctAnswersLabel;
	GameObject incorrectAnswersLabel;

	GameObject finishButton;
	GameObject finishButtonBackground;
	#endregion
	#region UI Consts
	/// <summary>
	/// Seconds of play; it only counts down in Gameplay and ends the round at zero.
	/// </summary>
	float gameTimer=60f;
	/// <summary>
	/// Counts from 4 down to the start of play in UpdateReadyTimer, then is reused from 0 upward as
	/// the interpolation factor in AnimateTotem.
	/// </summary>
	float readyTimer=4f;
	/// <summary>
	/// -1 means no remember countdown; HandleAfterClicked sets it to rememberTimeMax, and the next
	/// totem appears when it drops below zero.
	/// </summary>
	float rememberTimer = -1;
	/// <summary>
	/// Length of the remember countdown, shortened by AddScore as correct answers add up.
	/// </summary>
	float rememberTimeMax = 1f;

	/// <summary>
	/// Index in totemList of the totem being judged; it advances by one each time a totem is
	/// appended, and each answer compares it with the entry three before it.
	/// </summary>
	int currentTotem = 2; //Not including the first 2 used\

	/// <summary>
	/// start means DoGUI draws no countdown digit.
	/// </summary>
	CountDownValue countDownValue = CountDownValue.start;

	/// <summary>
	/// Vector2.zero doubles as "no swipe in progress", so CheckSwipeAnswer ignores movement until a
	/// touch start is recorded.
	/// </summary>
	Vector2 initialTouchPos = Vector2.zero;
	#endregion	
	#endregion

	#region Public Functions
	public void Enable()
	{
		// Only raises flags; SetTutOrGame acts on them during the next Update in Menu state.
		enabled = true;
		startGame = true;
	}

	public void Tutorial()
	{
		// Requests the tutorial; with no user info a new empty GameObject becomes coachObject and
		// the coach is marked as up.
		startTut = true;
		if(MCP.userInfo != null)
		{
			HideAllAvatars ();
			ShowAndMoveAvatar(maleAvatar, new Vector3(1.15f, -2f, 1.75f));
		}
		else
		{
			coachObject = new GameObject();
			MCP.coachIsUp = true;
		}
	}
	#endregion

	#region Start and Creation of Display
	//	Main start function.
	void Start ()
	{
		// Init runs before the lists and sprites below are built.
		Init ();

		// The cast keeps only the low 32 bits of the tick count, giving a different seed on each
		// start.
		Random.seed = (int)System.DateTime.Now.Ticks;

		//Create lists for totems and answers
		totemList = new List<Totem>();	//List of totems currently displaying on the screen
		incorrectTotems = new List<int>();

		//Create lists for game objects
		tutorialGenericObjects = new List<GameObject>();
		tutorialObjects = new List<GameObject>();
		tutorial2Objects = new List<GameObject>();
		tutorial3Objects = new List<GameObject>();
		cloudsObjects = new List<GameObject>();

		timeToAnswerCorrect = new List<float>();
		timeToAnswerIncorrect = new List<float>();
		
		scorePopups = new List<ScorePopup>();

		//Create Sprite Lists and load them
		totemSprites = new Sprite[numberOfTotems];
		// Loaded in order, so index k holds totem sprite k+1; borders index this array.
		totemSprites[0] = Resources.Load<Sprite> ("CheekyTotems/totem01");
		totemSprites[1] = Resources.Load<Sprite> ("CheekyTotems/totem02");
		totemSprites[2] = Resources.Load<Sprite> ("CheekyTotems/totem03");
		totemSprites[3] = Resources.Load<Sprite> ("CheekyTotems/totem04");
		totemSprites[4] = Resources.Load<Sprite> ("CheekyTotems/totem05");
		totemSprites[5] = Resources.Load<Sprite> ("CheekyTotems/totem06");
		
		backgroundSprite = Resources.Load<Sprite> ("CheekyTotems/cheekyTotems_bg");


		rightArrowSprite = Resources.Load<Sprite> ("right_arrow_sprite");
		leftArrowSprite = Resources.Load<Sprite> ("left_arrow_sprite");
		
		toggleUp = Resources.Load("GUI/toggle_triangle_up") as Texture;
		toggleDown = Resources.Load("GUI/toggle_triangle") as Texture;
		
		Texture2D tex = Resources.Load ("Insight_Assets/Textures/fog") as Texture2D;
		// Wraps the whole fog texture in a sprite with its pivot at the bottom-left corner.
		cloudSprite = Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);
		
		correctClip = Resources.Load ("Insight_Assets/Audio/Ding_C4") as AudioClip;

		internalState = InternalState.Menu;
		
		//Initialize the totem rectangle size
		totemSize = new Rect(Screen.width*-0.1f, Screen.height*0.3f, Screen.width*0.2f, Screen.height*0.33f);
		
		// Needs every list above to exist, since it fills tutorial2Objects, cloudsObjects and
		// totemList.
		CreateGUI();
	}

	//	One Time Creation of all game objects
	void CreateGUI()
	{
		// menuCanvas holds the start screen; localCanvas holds the play screen and stays hidden
		// until SetTutOrGame swaps them.
		menuCanvas = MakeCanvas (false);
		
		localCanvas = MakeCanvas (true);
		localCanvas.SetActive(false);
		
		totemParent = MakeCanvas(true);
		totemParent.name = "TotemParent";
		totemParent.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		// Sorting order 1 for totems and 2 for the cloud canvas puts the fog over the totems.
		totemParent.GetComponent<Canvas>().sortingOrder = 1;
		totemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height*0.95f);
		totemParent.GetComponent<RectTransform>().localScale = Vector3.one;
		
		cloudCanvas = MakeCanvas (true);
		cloudCanvas.name = "CloudCanvas";
		cloudCanvas.GetComponent<Canvas>().sortingOrder = 2;
		tutorial2Objects.Add(cloudCanvas);
		
		Vector3 p = totemParent.transform.position;
		p.x = 0;
		// totemList is still empty here, so Count-2 is -2 and y becomes 0.95 of the screen height.
		p.y = Screen.height*-0.475f*(totemList.Count-2);
		totemParent.transform.position = p;
		totemParent.SetActive(false);
				
		//Background
		backgroundObject = MakeImage(localCanvas, new Rect(0,0,Screen.width, Screen.height),backgroundSprite, false);
		backgroundObject.name = "BackgroundObject";
		
		//Main Title and Instructions
		GameObject titleLabel = MakeLabel(menuCanvas,"Cheeky Totems", new Rect (Screen.width*0.1f, Screen.height*0.125f, Screen.width*0.8f, Screen.height*0.15f), "Heading1CenterCyan");
		titleLabel.name = "TitleObject";
		titleLabel.GetComponent<Text>().alignment = TextAnchor.UpperCenter;
		titleLabel.GetComponent<Text>().fontSize = (int)_fontSize_xLarge;
		GameObject instructionLabel = MakeLabel(menuCanvas, "Remember the details of the cheeky totems", new Rect(Screen.width*0.1f, Screen.height*0.3f, Screen.width*0.8f, Screen.height*0.4f),"MainLabelLeft");
		instructionLabel.name = "InstructionsObject";
		instructionLabel.GetComponent<Text>().alignment = TextAnchor.UpperCenter;

		tutorialCheckbox = MakeCheckbox(menuCanvas, new Rect(Screen.width*-0.15f, Screen.height*-0.3f, Screen.width*0.05f, Screen.height*0.08f), "Tutorial Enabled", "MainLabelLeft");
		//End Title
		
		//Create Pointers
		GameObject tutPointer = MakeImage(localCanvas, new Rect(Screen.width*0.56f, Screen.height*0.05f, Screen.width*0.1f, Screen.height*0.05f), leftArrowSprite, false);
		tutPointer.GetComponent<Image>().color = colorZingMagenta;
		tutPointer.name = "TutDropPointer";
		Vector3 r = tutPointer.GetComponent<RectTransform>().eulerAngles;
		r.z = -60;
		tutPointer.GetComponent<RectTransform>().eulerAngles = r;
		tutorialObjects.Add(tutPointer);

		GameObject tutPointerCloud = MakeImage(localCanvas, new Rect(Screen.width*0.68f, Screen.height*0.72f, Screen.width*0.179f, Screen.height*0.2f), leftArrowSprite, false);
		tutPointerCloud.GetComponent<Image>().color = colorZingMagenta;
		tutorial2Objects.Add(tutPointerCloud);

		// All tutorial pointers start hidden; the Menu and Tutorial8 paths switch the generic and
		// first groups back on.
		for (int i = 0; i < tutorialObjects.Count; i++)
		{
			tutorialObjects[i].SetActive(false);
		}
		for (int i = 0; i < tutorial2Objects.Count; i++)
		{
			tutorial2Objects[i].SetActive(false);
		}
		for (int i = 0; i < tutorial3Objects.Count; i++)
		{
			tutorial3Objects[i].SetActive(false);
		}
		for (int i = 0; i < tutorialGenericObjects.Count; i++)
		{
			tutorialGenericObjects[i].SetActive(false);
		}
		
		List<MyVoidFunc> functionList = new List<MyVoidFunc>();
		functionList.Add(new MyVoidFunc(this.ClickedYes));
		// Yes sits at the left edge and No at the right, matching a left swipe for Yes and a right
		// swipe for No in CheckSwipeAnswer; both stay non-interactable until play starts.
		yesButton = MakeButton(localCanvas, "Yes", new Rect(Screen.width*-0.02f, Screen.height*0.42f, Screen.width*0.12f, Screen.height*0.16f), functionList);
		yesButton.name = "YesButton";
		yesButton.GetComponent<Button>().interactable = false;
		yesButton.transform.GetChild(0).GetComponent<Text>().color = colorZingMagenta;
		functionList = new List<MyVoidFunc>();
		functionList.Add(new MyVoidFunc(this.ClickedNo));
		noButton = MakeButton(localCanvas, "No",new Rect(Screen.width*0.9f, Screen.height*0.42f, Screen.width*0.12f, Screen.height*0.16f), functionList);
		noButton.name = "NoButton";
		noButton.GetComponent<Button>().interactable = false;
		noButton.transform.GetChild(0).GetComponent<Text>().color = colorZingMagenta;
		
		// Three starting totems with borders 0, 2 and 4, stacked from y = 1.1275H downward in
		// steps of 0.33H.
		for (int i = 0; i < 3; i++)
		{
			Rect r1 = totemSize;
			r1.y = Screen.height*1.1275f -Screen.height*0.33f*i;
			CreateTotem(r1, i*2);
		}
		
		// Thirty fog sprites: x shifts right when i%4 is 0 and left when it is 2, and y climbs in
		// five steps of 0.025H, so the patches overlap into one bank; all start fully transparent.
		for (int i = 0; i < 30; i++)
		{
			float xPos = Screen.width*0.31f;
			if(i%4==0)
			{
				xPos += Screen.width*0.025f;
			}
			else if(i%4==2)
			{
				xPos -= Screen.width*0.025f;
			}
			float yPos = Screen.height*0.56f+(Screen.height*0.025f*(i%5));
			cloudsObjects.Add(MakeImage(cloudCanvas, new Rect(xPos, yPos, Screen.width*0.4f, Screen.height*0.4f),cloudSprite, false));
			cloudsObjects[i].name = "CloudsObject";
			cloudsObjects[i].GetComponent<Image>().color = new Color(1,1,1,0);
		}

		cloudCanvas.SetActive(false);

		// Hint panel, pointer and label with the match question, shown during the first correct
		// answers and after a wrong streak.
		elementLabelBackground = MakeImage(localCanvas, new Rect(Screen.width*0.59f, Screen.height*0.125f, Screen.width*0.3f, Screen.height*0.32f), buttonBackground, true);
		elementLabelBackground.name = "ElementLabelBackground";
		elementLabelBackground.SetActive(false);
		elementTypeLabel = MakeLabel(localCanvas, string.Empty, new Rect(Screen.width*0.6f, Screen.height*0.325f, Screen.width*0.29f, Screen.height*0.1f), "MainLabelLeft");
		elementTypeLabel.name = "ElementTypeLabel";
		elementTypeLabel.GetComponent<Text>().alignment = TextAnchor.UpperCenter;
		
		elementPointer = MakeImage(localCanvas, new Rect(Screen.width*0.625f, Screen.height*0.15f, Screen.width*0.175f, Screen.height*0.175f), leftArrowSprite, false);
		elementPointer.name = "ElementPointer";
		elementPointer.GetComponent<Image>().color = colorZingMagenta;
		elementPointer.SetActive(false);

		timerBackgroundObject = MakeImage(localCanvas, new Rect(Screen.width*0.7f, Screen.height*0.06f, Screen.width*0.3f, Screen.height*0.04f), buttonBackground, true);
		timerBackgroundObject.name = "TimerBackgroundObject";
		timerBackgroundObject.SetActive(false);
		timerForegroundObject = MakeImage(localCanvas, new Rect(Screen.width*0.7f, Screen.height*0.06f, Screen.width*0.3f, Screen.height*0.04f), buttonBackground, true);
		timerForegroundObject.name = "TimerForegroundObject";
		timerForegroundObject.GetComponent<Image>().color = colorZingMagenta;
		timerForegroundObject.SetActive(false);

		gameTimerLabelBackground = MakeImage(localCanvas, new Rect(Screen.width*0.7f, 0, Screen.width*0.3f, Screen.height*0.06f), menuBackground, true);
		gameTimerLabelBackground.name = "GameTimerBackground";
		gameTimerLabelBackground.SetActive(false);
		gameTimerLabel = MakeLabel(localCanvas, string.Empty, new Rect(Screen.width*0.7f, 0, Screen.width*0.975f, Screen.height*0.06f),"MainLabelLeftWhite");
		gameTimerLabel.name = "GameTimer";
		gameTimerLabel.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
		gameScoreLabel = MakeLabel(localCanvas, string.Empty, new Rect(Screen.width*0.825f, 0, Screen.width*0.175f, Screen.height*0.06f),"MainLabelLeftWhite");
		gameScoreLabel.name = "GameScore";
		gameScoreLabel.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;

		// Created on the menu canvas, then moved to localCanvas by SetTutOrGame.
		readyBackgroundObject = MakeImage(menuCanvas, new Rect(0, Screen.height*0.02f, Screen.width, Screen.height*0.96f), buttonBackground,true);
		readyBackgroundObject.name = "ReadyBackgroundObject";
		readyBackgroundObject.transform.SetSiblingIndex(1);
		readyBackgroundObject.SetActive(false);

		readyTimerLabel = MakeLabel(localCanvas, new Rect(Screen.width*0.15f, Screen.height*0.35f, Screen.width*0.6f, Screen.height*0.1f), string.Empty, TextAnchor.MiddleCenter, "Heading1CenterCyan");

		readyPointerBackground = MakeImage(localCanvas, new Rect(Screen.width*0.08f, Screen.height*0.615f, Screen.width*0.34f, Screen.height*0.35f), buttonBackground, true);
		readyPointer = MakeImage(localCanvas, new Rect(Screen.width*0.18f, Screen.height*0.74f, Screen.width*0.179f, Screen.height*0.2f), rightArrowSprite, false);
		readyPointer.GetComponent<Image>().color = colorZingMagenta;
		readyPointerLabel = MakeLabel(localCanvas, new Rect(Screen.width*0.1f, Screen.height*0.65f, Screen.width*0.3f, Screen.height*0.1f), "Remember the totem in this position", TextAnchor.UpperCenter, "MainLabelLeft");

		scoreLabel = MakeLabel(localCanvas, "Score: ", new Rect(Screen.width*0.3f, Screen.height*0.3f, Screen.width*0.4f, Screen.height*0.1f), "MainLabelLeft");
		scoreLabel.name = "ScoreLabel";
		scoreLabel.SetActive(false);
		correctAnswersLabel = MakeLabel(localCanvas, "Correct Answers: ",new Rect(Screen.width*0.3f, Screen.height*0.4f, Screen.width*0.4f, Screen.height*0.1f), "MainLabelLeft");
		correctAnswersLabel.name = "CorrectAnswersLabel";
		correctAnswersLabel.SetActive(false);
		incorrectAnswersLabel = MakeLabel(localCanvas, "Incorrect Answers: ", new Rect(Screen.width*0.3f, Screen.height*0.5f, Screen.width*0.4f, Screen.height*0.1f), "MainLabelLeft");
		incorrectAnswersLabel.name = "IncorrectAnswersLabel";
		incorrectAnswersLabel.SetActive(false);

		finishButtonBackground = MakeImage(localCanvas, new Rect(Screen.width*0.35f, Screen.height*0.75f, Screen.width*0.3f, Screen.height*0.1f), buttonBackground, true);
		finishButtonBackground.name = "FinishButtonBackground";
		finishButtonBackground.SetActive(false);
		functionList = new List<MyVoidFunc>();
		// The Finish action posts the score under MCP.userInfo.username, refreshes the JSON
		// summary and moves GameTutorial_Screen to its Scores state.
		functionList.Add(()=>
		                 {
			StartCoroutine (MCP.PostScores (MCP.userInfo.username, score, 0, "Cheeky Totems", 1, "Medium", "Easy", MCP.getTimeStamp ()));
			SendBrainSkillScore();
			GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
		});
		finishButton = MakeButton(localCanvas, "Finish", null, new Rect(Screen.width*0.35f, Screen.height*0.75f, Screen.width*0.3f, Screen.height*0.1f), functionList, "MainLabelLeft");
		finishButton.name = "FinishButton";
		// Makes the button use the separate background image as its target graphic.
		finishButton.GetComponent<Button>().image = finishButtonBackground.GetComponent<Image>();
		finishButton.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		finishButton.GetComponent<Text>().color = colorZingMagenta;
		
		finishButton.SetActive(false);
	}

	//	Set which screen to start at
	void SetTutOrGame()
	{
		// Runs every Menu frame but does nothing until startTut or startGame is set; startTut is
		// checked first, so it wins if both are set.
		if(startTut)
		{
			startTut = false;
			startGame = false;
			
			// With the checkbox unticked the state stays Menu, although the play canvas is still
			// shown below.
			if(tutorialEnabled)
			{
				internalState = InternalState.Tutorial;
				for(int i = 0; i < tutorialGenericObjects.Count; i++)
				{
					tutorialGenericObjects[i].SetActive(true);
				}
			}
			localCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			// Keeps the world position while reparenting, then forces scale and position so the
			// panel fills the local canvas; backgroundObject is made first sibling last, so it
			// ends up below the ready panel.
			readyBackgroundObject.transform.SetParent(localCanvas.transform, true);
			readyBackgroundObject.transform.localScale = Vector3.one;
			readyBackgroundObject.transform.localPosition = new Vector3(Screen.width*-0.5f, Screen.height*-0.475f, 0);
			readyBackgroundObject.transform.SetAsFirstSibling();
			backgroundObject.transform.SetAsFirstSibling();
			menuCanvas.SetActive(false);
			localCanvas.SetActive(true);
			
			totemParent.SetActive(true);
		}
		else if (startGame)
		{
			internalState = InternalState.Ready;
			
			startGame = false;
			// Walks backwards so that RemoveAt never shifts an element that is still to be
			// visited.
			for(int i = scorePopups.Count-1; i>=0; i--)
			{
				Destroy(scorePopups[i].gameObject);
				scorePopups.RemoveAt(i);
			}
			localCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			readyBackgroundObject.transform.SetParent(localCanvas.transform, true);
			readyBackgroundObject.transform.localScale = Vector3.one;
			readyBackgroundObject.transform.localPosition = new Vector3(Screen.width*-0.5f, Screen.height*-0.475f, 0);
			readyBackgroundObject.transform.SetAsFirstSibling();
			backgroundObject.transform.SetAsFirstSibling();
			menuCanvas.SetActive(false);
			localCanvas.SetActive(true);
			
			totemParent.SetActive(true);
		}
	}

	//	Resets game values and totem starting positions
	public void Reset()
	{
		// Parks the column at 0.925H, the same height UpdateGameplay aims for when three totems
		// exist.
		totemParent.transform.position = new Vector3(0, Screen.height*0.925f, 0);
		for(int i = totemList.Count-1; i >= 0; i--)
		{
			Destroy(totemList[i].gameObject);
			totemList.RemoveAt(i);
		}
		
		// Start slot i gets border 2i or 2i+1 at random, so the three starting totems always
		// differ; the tutorial paths rebuild them with exactly 0, 2 and 4 afterwards.
		for (int i = 0; i < 3; i++)
		{
			Rect r = totemSize;
			r.y = Screen.height*1.1275f -Screen.height*0.33f*i;
			int j = Random.Range(0,2);
			CreateTotem(r, i*2+j);
		}
		// Index 2 is the last starting totem; the first appended totem becomes index 3 and is
		// compared with index 0.
		currentTotem = 2;
		
		ResetClouds();
		clouds = false;
		cloudCanvas.SetActive(false);
		
		timeToAnswerCorrect = new List<float>();
		timeToAnswerIncorrect = new List<float>();
		
		gameTimer = 60f;
		achTimer = 0f;
		answerTimer = 0f;
		moveTimer = 0f;
		
		// Back to the idle value, so no totem appears until a countdown or an answer starts the
		// next one.
		rememberTimer = -1;
		rememberTimeMax = 1;
		
		readyTimer = 4f;
		resetColorTimer = 0f;
		score = 0;
		correctAnswers = 0;
		incorrectAnswers = 0;
		correctStreak = 0;
		incorrectStreak = 0;
		ResetTabColors();
		for(int i = scorePopups.Count-1; i>=0; i--)
		{
			Destroy(scorePopups[i].gameObject);
			scorePopups.RemoveAt(i);
		}
		
		readyPointer.SetActive(true);
		readyPointerLabel.SetActive(true);
		readyPointerBackground.SetActive(true);
		elementLabelBackground.SetActive(false);
		elementPointer.SetActive(false);
		elementTypeLabel.SetActive(false);
		
		timerBackgroundObject.SetActive(false);
		timerForegroundObject.SetActive(false);
	}

	//	Add score for correct answers and lower the maximum remember time
	public void AddScore()
	{
		// Called after correctStreak has been incremented, so the first correct answer of a streak
		// earns 100, the third 160 without clouds and 200 with clouds.
		Debug.Log("Correct");
		if(clouds)
		{
			score += 100+((correctStreak-1)*50);
		}
		else
		{
			score += 100+((correctStreak-1)*30);
		}
		
		// correctAnswers/5 is integer division, so the countdown shrinks by 0.1 second per five
		// correct answers: 12 correct gives 1 - 0.1*2 = 0.8 s.
		rememberTimeMax = 1.0f-(0.1f*(correctAnswers/5));
		if(rememberTimeMax < 0.15f)
		{
			rememberTimeMax = 0.15f;
		}
	}

	//	Deduct points for incorrect answers
	public void LowerScore()
	{
		Debug.Log("Incorrect");
		// A wrong answer costs 75 points, but the score never goes below zero.
		score -= 75;
		if(score < 0)
		{
			score = 0;
		}
	}

	//	Calling this class sets the totem tabs green and adds score
	public void CorrectAnswer(bool yes)
	{
		// Incremented before AddScore so the streak bonus counts this answer.
		correctAnswers++;
		correctStreak++;
		incorrectStreak = 0;
		// Seven or more in a row turns on the fog; the canvas is activated only on the change, so
		// later hits leave it alone.
		if(correctStreak >= 7)
		{
			if(!clouds)
			{
				cloudCanvas.SetActive(true);
			}
			clouds = true;
		}

		AddScore();
		// Plays the correct clip through the shared sound manager.
		sndManager.PlaySound(correctClip, true);

		if(yes)
		{
			// The pressed button turns green; Update turns it white again about one second later
			// through resetColorTimer.
			yesButton.GetComponent<Button>().image.color = Color.green;
		}
		else
		{
			noButton.GetComponent<Button>().image.color = Color.green;
		}

		timeToAnswerCorrect.Add(achTimer);
	}

	//	Calling this class sets the totem tabs red and lowers score
	public void IncorrectAnswer(bool yes)
	{
		incorrectAnswers++;
		incorrectStreak++;
		correctStreak = 0;
		
		incorrectTotems.Add(currentTotem);
		
		sndManager.PlaySound(negative, true);

		// Four wrong in a row clears clouds; the canvas stays active while FadeClouds drives its
		// alpha down.
		if(incorrectStreak >= 4)
		{
			clouds = false;
		}

		LowerScore();
		
		
		if(yes)
		{
			yesButton.GetComponent<Button>().image.color = Color.red;
		}
		else
		{
			noButton.GetComponent<Button>().image.color = Color.red;
		}

		timeToAnswerIncorrect.Add(achTimer);
	}
	#endregion
	#region Gameplay Functions
	//	Functions that do the same thing after totems have been changed
	private void HandleAfterClicked()
	{
		// Starts the remember countdown; when UpdateGameplay sees it expire it appends the next
		// totem, so every answer path and tutorial step that wants a new totem calls this.
		rememberTimer = rememberTimeMax;
		achTimer = 0f;
		resetColorTimer = 0f;
		elementTypeLabel.SetActive(false);
		elementLabelBackground.SetActive(false);
		elementPointer.SetActive(false);
		// The position hint is always shown until three correct answers exist, and after that only
		// while more than two answers in a row were wrong.
		if(correctAnswers > 2)
		{
			if(incorrectStreak > 2)
			{
				readyPointer.SetActive(true);
				readyPointerLabel.SetActive(true);
				readyPointerBackground.SetActive(true);
			}
		}
		else
		{
			readyPointer.SetActive(true);
			readyPointerLabel.SetActive(true);
			readyPointerBackground.SetActive(true);
		}
		timerBackgroundObject.SetActive(true);
		timerForegroundObject.SetActive(true);

		// Restores the countdown bar to full width before UpdateGameplay starts shrinking it.
		timerForegroundObject.GetComponent<RectTransform>().sizeDelta = timerBackgroundObject.GetComponent<RectTransform>().sizeDelta;
	}

	//	Checks if the yes button is pressed as the correct answer
	public void ClickedYes()
	{
		// Restarts the colour timer so the feedback colour set below stays for about one second.
		resetColorTimer = 0f;
		// In Tutorial5 the scripted answer is No, so Yes only shows red feedback and does not
		// advance.
		if(internalState == InternalState.Tutorial5)
		{
			yesButton.GetComponent<Button>().image.color = Color.red;
			sndManager.PlaySound(negative, true);
		}
		else if(internalState == InternalState.Tutorial3)
		{
			// The scripted Tutorial3 totem matches, so Yes moves on; the next totem is started
			// later from the Tutorial4 popup, not here.
			internalState = InternalState.Tutorial4;
			noButton.GetComponent<Button>().image.color = Color.white;
			yesButton.GetComponent<Button>().image.color = Color.green;
			sndManager.PlaySound(correctClip, true);
		}
		else
		{
			// Yes is right when the newest totem has the same border as the one three places
			// before it; with currentTotem at 3 this compares index 3 with index 0.
			if(totemList[currentTotem].border == totemList[currentTotem-3].border)
			{
				CorrectAnswer(true);


				// The popup value repeats AddScore's formula with the already incremented streak,
				// so it shows the points just added.
				ScorePopup s = new ScorePopup();
				Rect r= new Rect(Screen.width*-0.44f, Screen.height*0.96f, Screen.width*0.15f, Screen.height*0.08f);
				s.gameObject = MakeLabel(localCanvas, string.Empty, r, "Heading1CenterWhite");
				s.gameObject.GetComponent<Text>().color = Color.green;
				if(clouds)
				{
					s.score += 100+((correctStreak-1)*50);
				}
				else
				{
					s.score += 100+((correctStreak-1)*30);
				}
				s.timer = 1f;
				scorePopups.Add(s);
			}
			else
			{
				IncorrectAnswer(true);
				ScorePopup s = new ScorePopup();
				Rect r= new Rect(Screen.width*-0.44f, Screen.height*0.96f, Screen.width*0.15f, Screen.height*0.08f);
				s.gameObject = MakeLabel(localCanvas, string.Empty, r, "Heading1CenterWhite");
				s.gameObject.GetComponent<Text>().color = Color.red;
				// Shows the full 75 point deduction even when LowerScore held the score at zero.
				s.score = -75f;
				s.timer = 1f;
				scorePopups.Add(s);
			}
			HandleAfterClicked();
		}
	}
	
	//	Checks if the no button is pressed as the correct answer
	public void ClickedNo()
	{
		resetColorTimer = 0f;
		// In Tutorial3 the scripted answer is Yes, so No gives red feedback only.
		if(internalState == InternalState.Tutorial3)
		{
			noButton.GetComponent<Button>().image.color = Color.red;
			sndManager.PlaySound(negative, true);
		}
		else if (internalState == InternalState.Tutorial5)
		{
			// Tutorial5 moves straight to TutorialPre6 and starts the next totem's countdown.
			internalState = InternalState.TutorialPre6;
			yesButton.GetComponent<Button>().image.color = Color.white;
			noButton.GetComponent<Button>().image.color = Color.green;
			sndManager.PlaySound(correctClip, true);
			HandleAfterClicked();
		}
		else
		{
			// No is right when the borders differ; otherwise this mirrors ClickedYes, with the
			// popup placed on the right side.
			if(totemList[currentTotem].border != totemList[currentTotem-3].border)
			{
				CorrectAnswer(false);
				ScorePopup s = new ScorePopup();
				Rect r= new Rect(Screen.width*0.29f, Screen.height*0.96f, Screen.width*0.15f, Screen.height*0.08f);
				s.gameObject = MakeLabel(localCanvas, string.Empty, r, "Heading1CenterWhite");
				s.gameObject.GetComponent<Text>().color = Color.green;
				if(clouds)
				{
					s.score += 100+((correctStreak-1)*50);
				}
				else
				{
					s.score += 100+((correctStreak-1)*30);
				}
				s.timer = 1f;
				scorePopups.Add(s);
			}
			else
			{
				IncorrectAnswer(false);
				ScorePopup s = new ScorePopup();
				Rect r= new Rect(Screen.width*0.29f, Screen.height*0.96f, Screen.width*0.15f, Screen.height*0.08f);
				s.gameObject = MakeLabel(localCanvas, string.Empty, r, "Heading1CenterWhite");
				s.gameObject.GetComponent<Text>().color = Color.red;
				s.score = -75f;
				s.timer = 1f;
				scorePopups.Add(s);
			}
			HandleAfterClicked();
		}
	}
	#endregion
	#region Custom Functions
	//	Depending on the element type and attribute, set the sprites. Originally was more complex, but simplifying it to all one element allowed for more streamlined changes\
	Sprite SetElementSprite(int selectedElement, int attributeNumber)
	{
		// The sprite is chosen by attributeNumber alone, as an index into totemSprites, so it must
		// lie from 0 to 5.
		return totemSprites[attributeNumber];
	}

	//	Create a new totem object GameObject and set its total list of sprites
	void CreateTotem(Rect rect, int totemType = -1)
	{
		// Builds an empty holder under totemParent whose child 0 is the image; BiasAnswer relies
		// on that child order when it swaps the picture.
		Totem t = new Totem();
		t.gameObject = new GameObject();
		t.gameObject.transform.SetParent(totemParent.transform);
		t.gameObject.transform.localScale = Vector3.one;
		// z is set to Screen.height in the parent's local space.
		t.gameObject.transform.localPosition = new Vector3(0,0,Screen.height);
		t.gameObject.name = "Totem";
		t.rect = rect;
		
		int border;
		// -1 asks for a random border from 0 to 5; any other value is used directly as both border
		// and sprite index.
		if (totemType == -1)
		{
			border = Random.Range (0, numberOfTotems);
		}
		else
		{
			border = totemType;
		}

		Sprite color = SetElementSprite (0, border);

		GameObject temp = MakeImage (t.gameObject, t.rect, color, false);
		temp.name = "TotemBG";
		
		t.border = border;

		// Always appended, so the new totem becomes the last entry.
		totemList.Add (t);
	}

	//	This is an algorithm to try and bias the game to give more correct answers against incorrect ones.
	//	It bases it off what answers the user was getting correct in a row to try and make every round as balanced as possible.
	void BiasAnswer()
	{
		// rand 0 forces the newest totem to match and rand 1 forces it to differ; after two forced
		// matches in a row the next is a mismatch, and the other way round, so no more than two of
		// either come in a row.
		int rand = Random.Range(0,2);
		// t is a copy of the struct, which is why the match branch writes it back into totemList.
		Totem t = totemList[currentTotem];
		if(correctInARow > 1)
		{
			rand = 1;
		}
		if(incorrectInARow > 1)
		{
			rand = 0;
		}
		
		if(rand == 0)
		{
			correctInARow++;
			incorrectInARow = 0;

			Debug.Log("SetToCorrect: "+t.border);
			// Copies the earlier totem's border, then replaces the child image so the sprite
			// agrees with the new border.
			t.border = totemList[currentTotem-3].border;
			Destroy(t.gameObject.transform.GetChild(0).gameObject);
			GameObject temp = MakeImage(t.gameObject, t.rect, SetElementSprite(0, t.border), false);
			temp.name = "TotemBG";
			totemList[currentTotem] = t;
			
		}
		else
		{
			incorrectInARow++;
			correctInARow = 0;

			Debug.Log("SetToIncorrect: "+t.border);
			// Rerolls until the borders differ: the last entry is destroyed and removed, and
			// CreateTotem appends a random one in its place; each roll matches with chance 1/6.
			while(totemList[currentTotem].border == totemList[currentTotem-3].border)
			{
				Destroy(totemList[currentTotem].gameObject);
				totemList.RemoveAt(currentTotem);
				Rect r = totemSize;
				// currentTotem has already been advanced, so currentTotem-1 gives the same y the
				// caller used for this slot.
				r.y = Screen.height*0.8f -Screen.height*0.33f*(currentTotem-1);
				CreateTotem (r);
			}
		}
	}

	//	Checks for swipe right or swipe left and fires corresponding function. Used for touch devices
	void CheckSwipeAnswer(bool initialTouch, Vector2 touchPos)
	{
		// A touch start records its position; later calls for the same touch compare against it.
		if(initialTouch)
		{
			initialTouchPos = touchPos;
		}
		
		if(initialTouchPos != Vector2.zero)
		{
			// Moving more than 15% of the screen width left answers Yes, and right answers No; the
			// stored start is cleared so one swipe gives one answer. A start recorded exactly at
			// (0,0) counts as no swipe.
			if(touchPos.x-initialTouchPos.x < (Screen.width*-0.15f))
			{
				ClickedYes();
				initialTouchPos = Vector2.zero;
			}
			else if(touchPos.x-initialTouchPos.x > (Screen.width*0.15f))
			{
				ClickedNo();
				initialTouchPos = Vector2.zero;
			}
		}
	}

	//	Reset all answer buttons to white
	void ResetTabColors()
	{
		// Sets both answer button images back to white.
		yesButton.GetComponent<Button>().image.color = Color.white;
		noButton.GetComponent<Button>().image.color = Color.white;
	}

	//	Reset all clouds, used after correct streak is too slow
	void ResetClouds()
	{
		// Zeroes the alpha of every fog image without changing clouds or the canvas.
		for(int i = 0; i < cloudsObjects.Count; i++)
		{
			cloudsObjects[i].GetComponent<Image>().color = new Color(1,1,1,0);
		}
	}

	//	Makes clouds fade in and out
	void FadeClouds()
	{
		// All fog images share one alpha, so the first one's value is read, stepped and written to
		// all.
		if(cloudsObjects.Count > 0)
		{
			float currentAlpha = cloudsObjects[0].GetComponent<Image>().color.a;
			if(clouds)
			{
				// While clouds is on, each wrong answer thins the fog: one wrong aims at 0.75, two
				// at 0.5, three at 0.25, and otherwise it rises to 1; the 0.001 band keeps it from
				// flickering around the target.
				if(incorrectStreak==1)
				{
					if(currentAlpha < 0.75f-0.001f)
					{
						currentAlpha += Time.deltaTime;
					}
					else if(currentAlpha > 0.75f+0.001f)
					{
						currentAlpha -= Time.deltaTime;
					}
				}
				else if(incorrectStreak==2)
				{
					if(currentAlpha < 0.5f-0.001f)
					{
						currentAlpha += Time.deltaTime;
					}
					else if(currentAlpha > 0.5f+0.001f)
					{
						currentAlpha -= Time.deltaTime;
					}
				}
				else if(incorrectStreak==3)
				{
					if(currentAlpha < 0.25f-0.001f)
					{
						currentAlpha += Time.deltaTime;
					}
					else if(currentAlpha > 0.25f+0.001f)
					{
						currentAlpha -= Time.deltaTime;
					}
				}
				else
				{
					if(currentAlpha < 1)
					{
						currentAlpha += Time.deltaTime;
						if(currentAlpha > 1)
						{
							currentAlpha = 1;
						}
					}
				}
			}
			else
			{
				// With clouds off the alpha falls by deltaTime each frame; once below zero it is
				// set back to 0.
				if(currentAlpha < 0)
				{
					currentAlpha = 0;
				}
				else
				{
					currentAlpha -= Time.deltaTime;
				}
			}
			
			for(int i = 0; i < cloudsObjects.Count; i++)
			{
				cloudsObjects[i].GetComponent<Image>().color = new Color(1,1,1,currentAlpha);
			}
		}
		else
		{
			Debug.Log ("Clouds Objects Empty");
		}
	}

	//	Function that's called once the game is running and updates everything
	void UpdateGameplay()
	{
		// Among the states that call this, only Gameplay shows and runs the clock and score
		// labels; tutorial and practice steps freeze them.
		if(internalState != InternalState.Tutorial3 &&
		   internalState != InternalState.Tutorial5 &&
		   internalState != InternalState.Tutorial6 &&
		   internalState != InternalState.TutorialPost6 &&
		   internalState != InternalState.TutorialPlay)
		{
			float gameTimerNum = Mathf.Round(gameTimer);
			gameTimerLabel.GetComponent<Text>().text = "Time: "+gameTimerNum;
			gameScoreLabel.GetComponent<Text>().text = "Score: "+score;
		}
		
		// Each popup fades by setting its alpha to its remaining timer, so it disappears over one
		// second.
		for(int i = 0; i < scorePopups.Count; i++)
		{
			scorePopups[i].timer -= Time.deltaTime;
			if(scorePopups[i].timer < 0)
			{
				Destroy(scorePopups[i].gameObject);
				scorePopups.RemoveAt(i);
			}
			else
			{
				scorePopups[i].gameObject.GetComponent<Text>().text = ((int)scorePopups[i].score).ToString();
				Color c = scorePopups[i].gameObject.GetComponent<Text>().color;
				c.a = scorePopups[i].timer;
				scorePopups[i].gameObject.GetComponent<Text>().color = c;
			}
		}
		
		
		// After three correct in a row the hints are hidden; in Tutorial6 or TutorialPost6 this
		// also ends the practice step and moves to Tutorial7 with the fog shown.
		if(correctStreak > 2)
		{
			readyPointer.SetActive(false);
			readyPointerLabel.SetActive(false);
			readyPointerBackground.SetActive(false);
			elementTypeLabel.SetActive(false);
			elementLabelBackground.SetActive(false);
			elementPointer.SetActive(false);
			
			if(internalState == InternalState.Tutorial6 ||
			   internalState == InternalState.TutorialPost6)
			{
				if(!clouds)
				{
					cloudCanvas.SetActive(true);
				}
				clouds = true;
				
				for(int i = scorePopups.Count-1; i>=0; i--)
				{
					Destroy(scorePopups[i].gameObject);
					scorePopups.RemoveAt(i);
				}
				coachPoppedDown = false;
				
				timerBackgroundObject.SetActive(false);
				timerForegroundObject.SetActive(false);
				internalState = InternalState.Tutorial7;
			}
		}
		
		// Hints are only kept in Gameplay.
		if(internalState != InternalState.Gameplay)
		{
			readyPointer.SetActive(false);
			readyPointerLabel.SetActive(false);
			readyPointerBackground.SetActive(false);
			elementTypeLabel.SetActive(false);
			elementLabelBackground.SetActive(false);
			elementPointer.SetActive(false);
		}
		
		FadeClouds();
		
		Vector3 p = totemParent.transform.position;
		p.x = 0;
		
		// The target height rises by 0.33H for each totem beyond three, matching the slot spacing:
		// with 5 totems it is 0.925H - 0.66H = 0.265H. Lerping from the current position each
		// frame gives an eased slide.
		if(moving)
		{
			moveTimer += Time.deltaTime*0.75f;
			p.y = Mathf.Lerp(p.y, Screen.height*-0.33f*(totemList.Count-3)+Screen.height*0.925f, moveTimer);
		}
		else
		{
			p.y = Screen.height*-0.33f*(totemList.Count-3)+Screen.height*0.925f;
		}
		if(moveTimer > 1)
		{
			moving = false;
		}
		if(internalState != InternalState.Tutorial3 &&
		   internalState != InternalState.Tutorial5 &&
		   internalState != InternalState.Tutorial6 &&
		   internalState != InternalState.TutorialPost6 &&
		   internalState != InternalState.TutorialPlay)
		{
			gameTimer -= Time.deltaTime;
		}
		
		
		// While the remember countdown runs the bar shrinks; on the frame it passes zero, the next
		// totem is appended at y = 0.8H - 0.33H*currentTotem.
		if(rememberTimer >= 0)
		{
			rememberTimer -= Time.deltaTime;
			if(rememberTimer < 0)
			{

				Rect r = totemSize;
				r.y = Screen.height*0.8f -Screen.height*0.33f*currentTotem;
				// Tutorial3 always gets border 0, matching index 0 (Yes), and Tutorial5 gets
				// border 1 against index 1's border 2 (No); both rely on the 0, 2, 4 start.
				if(internalState == InternalState.Tutorial3)
				{
					CreateTotem (r, 0);
				}
				else if(internalState == InternalState.Tutorial5)
				{
					CreateTotem (r, 1);
				}
				else
				{
					CreateTotem (r);
				}
				canvasHeight += totemList[0].rect.height;
				currentTotem++;
				// Scripted tutorial totems keep their set border; in every other state BiasAnswer
				// rebalances the new one.
				if(internalState != InternalState.Tutorial3 &&
				   internalState != InternalState.Tutorial5)
				{
					BiasAnswer();
				}
				
				moving = true;
				moveTimer = 0;
				answerTimer = 0f;
				// Button colours are cleared for the new totem except in Tutorial4 and Tutorial7,
				// which keep the green feedback.
				if(internalState != InternalState.Tutorial4 &&
				   internalState != InternalState.Tutorial7)
				{
					ResetTabColors();
				}
				readyTimerLabel.SetActive(false);

				timerForegroundObject.SetActive(false);
				timerBackgroundObject.SetActive(false);
				
				// In Gameplay the hint returns for the new totem while the streak is under three:
				// always during the first three correct answers, later only after a wrong streak
				// over two or during a current streak of one or two.
				if(internalState == InternalState.Gameplay)
				{
					if(correctStreak < 3)
					{
						if(correctAnswers > 2)
						{
							if(incorrectStreak > 2 || correctStreak > 0)
							{
								elementTypeLabel.SetActive(true);
								elementLabelBackground.SetActive(true);
								elementPointer.SetActive(true);
							}
							else
							{
								elementTypeLabel.SetActive(false);
								elementLabelBackground.SetActive(false);
								elementPointer.SetActive(false);
							}
						}
						else
						{
							elementTypeLabel.SetActive(true);
							elementLabelBackground.SetActive(true);
							elementPointer.SetActive(true);
						}
					}
				}
			}
			else
			{
				// Bar width scales with the remaining fraction: 0.4 s left of 0.8 s gives half
				// width.
				timerForegroundObject.GetComponent<RectTransform>().sizeDelta = new Vector2(timerBackgroundObject.GetComponent<RectTransform>().sizeDelta.x*(rememberTimer/rememberTimeMax), timerForegroundObject.GetComponent<RectTransform>().sizeDelta.y);
			}
		}
		else
		{	
			// The answer clocks run only in Gameplay among the calling states, so tutorial steps
			// and practice never charge idle time.
			if(internalState != InternalState.Tutorial3 &&
			   internalState != InternalState.Tutorial5 &&
			   internalState != InternalState.Tutorial6 &&
			   internalState != InternalState.TutorialPost6 &&
			   internalState != InternalState.TutorialPlay)
			{
				answerTimer += Time.deltaTime;
				achTimer += Time.deltaTime;
			}
			
			// Every 1.5 idle seconds takes off 10 points, never below zero, and shows a -10 popup
			// near the centre.
			if(answerTimer > 1.5f)
			{
				score -= 10;
				if(score < 0)
				{
					score = 0;
				}
				answerTimer = 0f;
				ScorePopup s = new ScorePopup();
				Rect r= new Rect(Screen.width*0.37f, Screen.height*0.56f, Screen.width*0.15f, Screen.height*0.08f);
				s.gameObject = MakeLabel(localCanvas, string.Empty, r, "Heading1CenterWhite");
				s.gameObject.GetComponent<Text>().color = Color.red;
				s.score = -10f;
				s.timer = 1f;
				scorePopups.Add(s);
			}
		}
		
		totemParent.transform.position = p;
		
		// Answers are accepted once a slide is 40% done or finished, and never while the remember
		// countdown is above zero.
		noButton.GetComponent<Button>().interactable = (!moving || moveTimer > 0.4f)?true:false;
		yesButton.GetComponent<Button>().interactable = (!moving || moveTimer > 0.4f)?true:false;
		if (rememberTimer > 0)
		{
			noButton.GetComponent<Button>().interactable = false;
			yesButton.GetComponent<Button>().interactable = false;
		}
		elementTypeLabel.GetComponent<Text>().text =  "Does this totem match the previous totem?";
		
		// Totems below Count-4 are always hidden; the one at Count-4 stays visible at the start of
		// a slide and is hidden once moveTimer passes 0.1, leaving three on screen.
		for(int i = 0; i < totemList.Count; i++)
		{
			if(i < totemList.Count-4)
			{
				totemList[i].gameObject.SetActive(false);
			}
			if(!moving || moveTimer > 0.1f)
			{
				if(i < totemList.Count-3)
				{
					totemList[i].gameObject.SetActive(false);
				}
			}
			
		}
		
		// Time is up: the fog goes, End takes over, and readyTimer restarts at 0 as AnimateTotem's
		// interpolation factor.
		if(gameTimer <= 0)
		{
			cloudCanvas.SetActive(false);
			
			internalState = InternalState.End;
			readyTimer = 0;
		}
	}

	//	Run the countdown prior to getting started
	void UpdateReadyTimer()
	{
		// Starting at 4, (int)readyTimer is 3, 2, then 1, which map to three, two and one; below 1
		// it shows GO, and below 0 play starts.
		readyTimer -= Time.deltaTime;
		if(readyTimer > 1)
		{

			if((int)readyTimer%3 == 0)
			{
				countDownValue = CountDownValue.three;

			}
			else if((int)readyTimer%2 == 0)
			{
				countDownValue = CountDownValue.two;
			}
			else if((int)readyTimer%1 == 0)
			{
				countDownValue = CountDownValue.one;
			}
		}
		else if(readyTimer > 0)
		{
			countDownValue = CountDownValue.go;
		}
		else
		{
			Debug.Log("Game has started");
			

			// First round: the new totem becomes index 3 and BiasAnswer sets it against index 0,
			// the same steps UpdateGameplay uses for later rounds.
			Rect r = totemSize;
			r.y = Screen.height*0.8f -Screen.height*0.33f*currentTotem;
			
			CreateTotem (r);
			
			canvasHeight += totemList[0].rect.height;
			
			currentTotem++;
			BiasAnswer();
			
			moving = true;
			moveTimer = 0;
			
			noButton.GetComponent<Button>().interactable = true;
			yesButton.GetComponent<Button>().interactable = true;
			readyTimerLabel.SetActive(false);
			readyBackgroundObject.SetActive(false);
			readyPointerBackground.SetActive(true);
			gameTimerLabelBackground.SetActive(true);
			elementTypeLabel.SetActive(true);
			elementPointer.SetActive(true);
			elementLabelBackground.SetActive(true);
			internalState = InternalState.Gameplay;
			countDownValue = CountDownValue.start;
		}
	}

	//	The gameplay animation of sliding the totems into view
	void AnimateTotem()
	{
		// Runs every End frame: it refreshes the JSON summary and score on GameTutorial_Screen and
		// moves it to Scores unless it is already at Finish.
		SendBrainSkillScore();
		GetComponent<GameTutorial_Screen>().score = score;
		if (GetComponent<GameTutorial_Screen>().internalState != GameTutorial_Screen.InternalState.Finish)
			GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
		
		totemParent.SetActive(false);
		noButton.SetActive(false);
		yesButton.SetActive(false);
		gameTimerLabel.SetActive(false);
		gameScoreLabel.SetActive(false);
		gameTimerLabelBackground.SetActive(false);
		readyPointer.SetActive(false);
		readyPointerLabel.SetActive(false);
		readyPointerBackground.SetActive(false);
		elementTypeLabel.SetActive(false);
		elementPointer.SetActive(false);
		elementLabelBackground.SetActive(false);
		
		// Half speed: readyTimer reaches 1 after two seconds, after which Mathf.Lerp holds the end
		// values.
		readyTimer += (Time.deltaTime/2);
		Vector3 v = totemParent.transform.position;
		v.x = 0;
		v.y = Mathf.Lerp (0,Screen.height*0.95f+Screen.height*-0.33f*(totemList.Count-3)/2, readyTimer);
		// Depth counts at most 30 totems: with 10 totems the target z is 0.05H * 10^1.6, about 2H.
		if(totemList.Count > 30)
		{
			v.z = Mathf.Lerp (0, Screen.height*0.05f*Mathf.Pow(30, 1.6f), readyTimer);
		}
		else
		{
			v.z = Mathf.Lerp (0, Screen.height*0.05f*Mathf.Pow(totemList.Count, 1.6f), readyTimer);
		}
		totemParent.transform.position = v;
	}
	#endregion
	#region Unity/OnGUI Function
	//	Update function. Updates everything
	void Update ()
	{
		// Called each frame with false before the state switch.
		EnableFullScreenButton(false);
		resetColorTimer	+= Time.deltaTime;
		// Held at 1.5, so the 1.0 to 1.1 window is crossed only once per click, and ResetTabColors
		// runs in the frames inside it.
		resetColorTimer = resetColorTimer > 1.5f? resetColorTimer = 1.5f: resetColorTimer;
		if(resetColorTimer > 1 && resetColorTimer < 1.1f)
		{
			ResetTabColors();
		}
		switch(internalState)
		{
		case InternalState.Menu:
			// The start flags are handled before the checkbox is read, so a request on this frame
			// uses the value read on the last frame.
			SetTutOrGame();
			if(tutorialCheckbox != null)
			{
				tutorialEnabled = tutorialCheckbox.GetComponent<Toggle>().isOn;
			}
			break;
		case InternalState.Tutorial:
			// Keeps the coach turned to 210 degrees about y while the first tutorial popup shows.
			if(coachObject.transform.localEulerAngles.y != 210)
			{
				coachObject.transform.localEulerAngles = new Vector3(0, 210, 0);
			}
			break;
		case InternalState.Tutorial7:
			// Keeps the fog fading in behind the Tutorial7 popup; DoGUI clears it when that popup
			// is tapped.
			clouds = true;
			FadeClouds();
			break;
		case InternalState.Ready:
			UpdateReadyTimer ();
			break;
		case InternalState.Tutorial3:
		case InternalState.Tutorial5:
		case InternalState.Tutorial6:
		case InternalState.TutorialPost6:
		case InternalState.TutorialPlay:
		case InternalState.Gameplay:
			UpdateGameplay();
			// Four wrong in a row during Tutorial6 switches to the popup that offers a restart.
			if(internalState == InternalState.Tutorial6 &&
			    incorrectStreak >= 4)
			{
				internalState = InternalState.TutorialPost6;
				coachPoppedDown = false;
			}
			break;
		case InternalState.End:
			AnimateTotem();
			// The ready panel is narrowed to 96% width and recentred for the end screen.
			readyBackgroundObject.transform.localScale = new Vector3(0.96f, 1, 1);
			readyBackgroundObject.transform.localPosition = new Vector3(Screen.width*-0.48f, Screen.height*-0.475f, 0);
			break;
		default:
			break;
		}
	}

	//	Store game details for the score screen
	private void SendBrainSkillScore()
	{
		string jsonString = string.Empty;
		DataPointStore dataPointStore = new DataPointStore();
		// Fraction correct, or 0 with no answers: 8 right and 2 wrong gives 0.8, stored as "80%".
		float accuracy = (incorrectAnswers+correctAnswers) > 0 ? (float)correctAnswers/(float)(incorrectAnswers+correctAnswers) : 0f;
		dataPointStore.accuracy = (accuracy*100).ToString()+"%";
		float avgCorrectSpeed = 0;
		for(int i = 0; i < timeToAnswerCorrect.Count; i++)
		{
			avgCorrectSpeed += timeToAnswerCorrect[i];
		}
		// Mean response time in seconds; 0 when the list is empty instead of dividing by zero.
		avgCorrectSpeed = timeToAnswerCorrect.Count > 0 ? avgCorrectSpeed/timeToAnswerCorrect.Count : 0f;
		dataPointStore.avgCorrectSpeed = avgCorrectSpeed.ToString();
		
		float avgIncorrectSpeed = 0;
		for(int i = 0; i < timeToAnswerIncorrect.Count; i++)
		{
			avgIncorrectSpeed += timeToAnswerIncorrect[i];
		}
		avgIncorrectSpeed = timeToAnswerIncorrect.Count > 0 ? avgIncorrectSpeed/timeToAnswerIncorrect.Count : 0f;
		dataPointStore.avgIncorrectSpeed = avgIncorrectSpeed.ToString();
		
		// LitJson serializes the struct, and GameTutorial_Screen keeps the resulting string.
		jsonString = JsonMapper.ToJson(dataPointStore);
		
		GetComponent<GameTutorial_Screen>().jsonData = jsonString;
	}

	//Called when GUI needs to do something
	public override void DoGUI()
	{
		// Highlight colour for the tappable part of popup text, chosen by MCP.isJunior.
		string screenSpecificColour = MCP.isJunior?"FFFF00":"F20063";
		// Each case draws its step's coach popup, and a true return from DoCoachPopup, meaning it
		// was tapped, advances the step: Tutorial, Tutorial2, Tutorial3 (press Yes), Tutorial4,
		// Tutorial5 (press No), TutorialPre6, Tutorial6, then Tutorial7 or TutorialPost6, and
		// Tutorial8.
		switch(internalState)
		{
		case InternalState.Tutorial:
			string tutorialString = "Cheeky Totems uses touch to play.\n\n<color=#"+screenSpecificColour+"> Tap here </color> to start the tutorial";
			
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString, false))
			{
				internalState = InternalState.Tutorial2;
			}
			break;
		case InternalState.Tutorial2:
			string tutorialString2 = "First, look at the bottom totem. In this case it is thin and orange. Remember this.\n\n<color=#"+screenSpecificColour+"> Click here </color> to continue";
			tutorialString2 = tutorialString2.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString2, false))
			{
				// Starting the remember countdown here is what brings in the scripted first totem
				// during Tutorial3.
				HandleAfterClicked();
				internalState = InternalState.Tutorial3;
			}
			break;
		case InternalState.Tutorial3:
			// No tap advance here; ClickedYes moves this step on.
			DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, "The totems have shifted down. Does the top totem match the one that has just disappeared? We know it did, so press 'Yes' on the side.", false);
			break;
		case InternalState.Tutorial4:
			string tutorialString3 = "The totems are about to shift again. Look at the bottom totem. It's the wide pink one. Remember this.\n<color=#"+screenSpecificColour+"> Click here </color> to continue";
			tutorialString3 = tutorialString3.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString3, false))
			{
				ResetTabColors();
				HandleAfterClicked();
				internalState = InternalState.Tutorial5;
			}
			break;
		case InternalState.Tutorial5:
			DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, "Does the top totem match the one that has just disappeared? We know it didn't, so press 'No' on the side.", false);
			break;
		case InternalState.TutorialPre6:
			string tutorialString4 = "Now you try! Remember the totem at the bottom of the screen.\n\n<color=#"+screenSpecificColour+"> Click here </color> to continue";
			tutorialString4 = tutorialString4.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString4, false))
			{
				ResetTabColors();
				HandleAfterClicked();
				internalState = InternalState.Tutorial6;
				coachPoppedDown = false;
			}
			break;
		case InternalState.Tutorial6:
			// The toggle buttons switch between the hidden coach (toggleUp) and the visible popup
			// (toggleDown).
			if(coachPoppedDown)
			{
				if(MCP.coachIsUp)
				{
					AnimateCoachDown();
				}
				if(DoButton(new Rect(Screen.width*0.8f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.1f), toggleUp, "BackPanelCyan"))
				{
					coachPoppedDown = false;
				}
			}
			else
			{
				DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.5f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, "Remember the totem at the bottom of the screen and work out if it matches the one that will come from the top. Get 3 in a row correct to continue.", false);
				if(DoButton(new Rect(Screen.width*0.8f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.1f), toggleDown, "BackPanelCyan"))
				{
					coachPoppedDown = true;
				}
			}
			break;
		case InternalState.TutorialPost6:
			string tutorialString5 = "If you need a refresher on the rules, <color=#"+screenSpecificColour+">Click Here</color> to go back to the start of the tutorial. Otherwise, get 3 in a row to continue.";
			tutorialString5 = tutorialString5.Replace("Click", "Tap");
			if(coachPoppedDown)
			{
				AnimateCoachDown();
				if(DoButton(new Rect(Screen.width*0.8f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.1f), toggleUp, "BackPanelCyan"))
				{
					coachPoppedDown = false;
				}
			}
			else
			{
				// Tapping restarts the tutorial: Reset clears the round, then the random start is
				// replaced by the fixed 0, 2, 4 totems that the scripted steps need.
				if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString5, false))
				{
					ResetTabColors();
					internalState = InternalState.Tutorial;
					Reset();
					for(int i = totemList.Count-1; i >= 0; i--)
					{
						Destroy(totemList[i].gameObject);
						totemList.RemoveAt(i);
					}
					
					for (int i = 0; i < 3; i++)
					{
						Rect r = totemSize;
						r.y = Screen.height*1.1275f -Screen.height*0.33f*i;
						CreateTotem (r, i*2);
					}
				}
				if(DoButton(new Rect(Screen.width*0.8f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.1f), toggleDown, "BackPanelCyan"))
				{
					coachPoppedDown = true;
				}
			}
			
			break;
		case InternalState.Tutorial7:
			string tutorialString6 = "Good job! If you're on a roll, a cloud will appear over the bottom totem.\n\n<color=#"+screenSpecificColour+"> Click here </color> to continue";
			tutorialString6 = tutorialString6.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString6, false))
			{
				ResetTabColors();
				// Clears the fog before the free practice menu.
				ResetClouds();
				clouds = false;
				internalState = InternalState.Tutorial8;
			}
			break;
		case InternalState.Tutorial8:
			string tutorialString7 = "\nFeel free to practice a few more times, or you can press 'Play' to start the game.\n\n\n";
			tutorialString7 = tutorialString7.Replace("Click", "Tap");
			// Popup height is measured from the text so the Practice and Play buttons can sit just
			// below it.
			DoCoachPopupNoButton(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, GUI.skin.GetStyle("MainLabelCenterWhite").CalcHeight(new GUIContent(tutorialString7), Screen.width*0.175f)), Screen.height*0.65f, tutorialString7, false);
			if(MCP.coachIsUp)
			{
				if(DoButton(new Rect(Screen.width*0.54f, Screen.height*0.5f+(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(tutorialString7), Screen.width*0.2f)), Screen.width*0.1f, Screen.height*0.05f), "Practice", "MainButton"))
				{
					internalState = InternalState.Tutorial9;
				}
				if(DoButton(new Rect(Screen.width*0.6575f, Screen.height*0.5f+(GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(tutorialString7), Screen.width*0.2f)), Screen.width*0.1f, Screen.height*0.05f), "Play", "MainButton"))
				{
					// With the tutorial box ticked, Play goes back to the first tutorial step with
					// the pointers shown; unticked, it goes to the Ready countdown.
					if(tutorialEnabled)
					{
						internalState = InternalState.Tutorial;
						for(int i = 0; i < tutorialObjects.Count; i++)
						{
							tutorialObjects[i].SetActive(true);
						}
						for(int i = 0; i < tutorialGenericObjects.Count; i++)
						{
							tutorialGenericObjects[i].SetActive(true);
						}
					}
					else
					{
						internalState = InternalState.Ready;
					}
					
					Reset();
					
					// The scripted tutorial steps need the starting borders 0, 2 and 4.
					if(tutorialEnabled)
					{
						for(int i = totemList.Count-1; i >= 0; i--)
						{
							Destroy(totemList[i].gameObject);
							totemList.RemoveAt(i);
						}
						for (int i = 0; i < 3; i++)
						{
							Rect r = totemSize;
							r.y = Screen.height*1.1275f -Screen.height*0.33f*i;
							CreateTotem (r, i*2);
						}
					}
					// Same canvas swap as SetTutOrGame.
					localCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
					readyBackgroundObject.transform.SetParent(localCanvas.transform, true);
					readyBackgroundObject.transform.localScale = Vector3.one;
					readyBackgroundObject.transform.localPosition = new Vector3(Screen.width*-0.5f, Screen.height*-0.475f, 0);
					readyBackgroundObject.transform.SetAsFirstSibling();
					backgroundObject.transform.SetAsFirstSibling();
					menuCanvas.SetActive(false);
					localCanvas.SetActive(true);
					
					totemParent.SetActive(true);
				}
			}
			break;
		case InternalState.Tutorial9:
			string tutorialString8 = "Enjoy you practice! Remember to press 'Play' when you are ready for the real thing.\n\n<color=#"+screenSpecificColour+"> Click here </color> to begin your practice";
			tutorialString8 = tutorialString8.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width*0.525f, Screen.height*0.6f, Screen.width*0.175f, Screen.height*0.35f), Screen.height*0.65f, tutorialString8, false))
			{
				// Practice starts a remember countdown and runs the normal round loop in
				// TutorialPlay, where the clock and idle penalty are off.
				HandleAfterClicked();
				internalState = InternalState.TutorialPlay;
			}
			break;
		case InternalState.TutorialPlay:
			// The toggle button leaves practice and returns to the Tutorial8 choice.
			if(DoButton(new Rect(Screen.width*0.8f, Screen.height*0.92f, Screen.width*0.1f, Screen.height*0.1f), toggleUp, "BackPanelCyan"))
			{
				internalState = InternalState.Tutorial8;
			}
			break;
		default:
			break;
		}

		// Countdown digits are drawn in any state, but only UpdateReadyTimer sets countDownValue
		// to anything other than start.
		Rect r1 = new Rect(Screen.width*0.4f, Screen.height*0.35f, Screen.width*0.2f, Screen.width*0.2f);
		
		int previousFontSize = GUI.skin.GetStyle("Heading1CenterCyan").fontSize;
		// Screen.width/Screen.height is integer division: 1920x1080 gives 1, so ratio is 0.5 and
		// the font size is 540.
		float ratio = (Screen.width/Screen.height)/2f;
		float fontSize = (Mathf.Min(Screen.width, Screen.height))*ratio;
		GUI.skin.GetStyle("Heading1CenterCyan").fontSize = (int)fontSize;
		if(countDownValue == CountDownValue.three)
		{
			GUI.Label(r1, "3", "Heading1CenterCyan");
		}
		if(countDownValue == CountDownValue.two)
		{
			GUI.Label(r1, "2", "Heading1CenterCyan");
		}
		if(countDownValue == CountDownValue.one)
		{
			GUI.Label(r1, "1", "Heading1CenterCyan");
		}
		if(countDownValue == CountDownValue.go)
		{
			GUI.Label(r1, "GO", "Heading1CenterCyan");
		}
		// The shared style's font size is restored so other labels using it keep their size.
		GUI.skin.GetStyle("Heading1CenterCyan").fontSize = previousFontSize;
	}

	public override void EndGUI()
	{
	}
	#endregion
	#region Enums
	/// <summary>
	/// Steps used by Update and DoGUI; Tutorial4, Tutorial7, Tutorial8 and Tutorial9 wait for popup
	/// taps, and the six states that Update sends to UpdateGameplay run the round loop.
	/// </summary>
	public enum InternalState
	{
		Menu,
		Tutorial,
		Tutorial2,
		Tutorial3,
		Tutorial4,
		Tutorial5,
		TutorialPre6,
		Tutorial6,
		TutorialPost6,
		Tutorial7,
		Tutorial8,
		Tutorial9,
		TutorialPlay,
		Ready,
		Gameplay,
		End,
		Score,
	}

	/// <summary>
	/// Countdown frame drawn by DoGUI; start draws nothing.
	/// </summary>
	enum CountDownValue
	{
		three,
		two,
		one,
		go,
		start,
	}
	#endregion
}
