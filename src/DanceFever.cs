/*
 * Runs a swipe-rhythm minigame. Coloured arrows rise up an overlay canvas toward fixed target
 * templates, and each swipe (or arrow key in debug builds) is judged against the oldest arrow by
 * how close it sits to the template row. Start loads sprites and seven music tracks, and CreateGUI
 * builds every widget once, sorting them into menu, tutorial, gameplay and score groups that are
 * later shown or hidden together. Enable arms a one-frame setup in Update, which either enters the
 * coach-led tutorial states stepped through by DoGUI or starts a timed round. During a round
 * Update moves and spawns arrows and scales difficulty from score and misses. When the round's
 * fixed duration runs out, it fills the score labels, packs timing statistics into JSON through
 * SendBrainSkillScore, and hands the score and a Scores state to a sibling GameTutorial_Screen
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// Uses the base MenuScreen's Init, widget builders, maleAvatar, coachObject and sndManager.
/// chuckObject and gwynObject must be assigned before Start runs, because Start reads their
/// Animator components straight away.
/// </summary>
public class DanceFever : MenuScreen 
{
	/// <summary>
	/// Running score for a round. It grows by grade × scoreMultiplier on each hit outside the
	/// tutorial and is zeroed only by the first-frame play setup in Update. It is copied to
	/// GameTutorial_Screen when the track ends.
	/// </summary>
	public float score;

	/// <summary>
	/// Dancer shown when maleAvatar is true. Start speeds up its Animator and adds it to
	/// gameplayObjects, and play setup deactivates whichever dancer is not chosen.
	/// </summary>
	public GameObject chuckObject;
	/// <summary>
	/// Dancer shown when maleAvatar is false; handled the same way as chuckObject.
	/// </summary>
	public GameObject gwynObject;

	#region Internal Classes
	/// <summary>
	/// One falling note: its image on arrowCanvas plus the direction a swipe must have to grade it.
	/// </summary>
	public class Arrow{
		public GameObject gameObject;
		/// <summary>
		/// Values 0 to 3 match the dir argument of CreateArrowInDirection and the Random.Range(0,
		/// 4) pick in CreateArrow. Left is also the value a new Arrow holds before its direction is
		/// set.
		/// </summary>
		public enum Direction {Left = 0, Up, Down, Right};
		public Direction direction;
	}
	/// <summary>
	/// Pairs a loaded track with the display name shown by the track picker buttons.
	/// </summary>
	public class MusicClip{
		public AudioClip clip;
		public string name;
	}
	/// <summary>
	/// Floating points label spawned on a hit. Its timer starts at 1 and doubles as the label's
	/// alpha, and the popup is destroyed once the timer drops below zero.
	/// </summary>
	private class ScorePopup{
		public GameObject gameObject;
		public float timer;
		public float score;
	}

	/// <summary>
	/// Timing sample for the statistics. It holds the arrow's signed vertical distance from 0.3 ×
	/// screen height when it was judged, and the speed it was moving at. SendBrainSkillScore turns
	/// the two into seconds.
	/// </summary>
	struct ArrowHit
	{
		public float arrowDistFromTemplate;
		public float arrowSpeed;
	}

	/// <summary>
	/// Gets one entry per correct-direction judgement (logged by PercentMatched) and one per arrow
	/// that escapes the top during play, whose distance is set to the full screen height.
	/// Wrong-direction swipes add nothing. A fresh list replaces it whenever a round starts.
	/// </summary>
	private List<ArrowHit> screenDistFromTemp;
	/// <summary>
	/// Live score popups. Update ages them and removes each one once its timer runs out.
	/// </summary>
	private List<ScorePopup> scorePopups;

	/// <summary>
	/// Shape of the JSON payload. timing holds the score as text, timeMissed holds the per-sample
	/// seconds, and the last two fields hold the mean and population standard deviation of those
	/// seconds, all as strings.
	/// </summary>
	private struct DataPointStore
	{ 		
		public string timing;
		public List<string> timeMissed;				
		public string avgResponceTime;
		public string standardDeviation;
	}
	#endregion

	#region private members
	/// <summary>
	/// Live arrows in spawn order. All of them start at one height and move at one shared speed, so
	/// index 0 is always the highest arrow. It is the one every swipe or key press grades and
	/// removes.
	/// </summary>
	private List<Arrow> arrows;
	/// <summary>
	/// Widget groups toggled as a whole with SetActive. An object can belong to several groups: the
	/// four first-row templates sit in all four tutorial lists and in gameplayObjects. Because of
	/// that, the order of the hide and show loops decides what ends up visible.
	/// </summary>
	private List<GameObject> menuObjects;
	private List<GameObject> tutorialObjects;
	private List<GameObject> tutorial2Objects;
	private List<GameObject> tutorial3Objects;
	private List<GameObject> tutorial4Objects;
	private List<GameObject> gameplayObjects;
	private List<GameObject> scoreObjects;
	
	/// <summary>
	/// Holds the background, menu, HUD and templates. CreateGUI switches it to camera space on the
	/// main camera once everything is built.
	/// </summary>
	private GameObject localCanvas;
	/// <summary>
	/// Screen-space overlay canvas for the moving arrows, score popups and the motivational banner.
	/// CreateArrowInDirection positions arrows on it relative to its centre.
	/// </summary>
	private GameObject arrowCanvas;

	private GameObject timeText;
	private GameObject scoreText;
	/// <summary>
	/// Judgement banner showing Excellent, Miss and so on. Its alpha follows fadeTimer.
	/// </summary>
	private GameObject motivationalText;
	/// <summary>
	/// Debug-build checkboxes. In other builds CreateGUI destroys all of their child objects and
	/// leaves only the roots.
	/// </summary>
	private GameObject bothArrowsCheckbox;
	private GameObject tutorialCheckbox;
	private GameObject tryNowObject;
	private GameObject playButton;
	private GameObject playButtonBackground;
	/// <summary>
	/// Right-hand template row used when usedSecondArrows is on. It sits 0.625 screen widths to the
	/// right of the first row.
	/// </summary>
	private GameObject secondLeftArrowTemplate;
	private GameObject secondUpArrowTemplate;
	private GameObject secondDownArrowTemplate;
	private GameObject secondRightArrowTemplate;
	private GameObject scoreLabel;
	private GameObject numberOfExcellentsLabel;
	private GameObject numberOfGreatsLabel;
	private GameObject numberOfGoodsLabel;
	private GameObject numberOfAlrightsLabel;
	private GameObject numberOfBadsLabel;
	private GameObject finishButtonBackground;
	private GameObject finishButton;

	private Sprite backgroundSprite;
	private Sprite panelBackgroundSprite;
	private Sprite leftTemplateSprite;
	private Sprite upTemplateSprite;
	private Sprite downTemplateSprite;
	private Sprite rightTemplateSprite;
	private Sprite leftArrowSprite;
	private Sprite upArrowSprite;
	private Sprite downArrowSprite;
	private Sprite rightArrowSprite;
	private Sprite chuckSprite;
	private Sprite gwynSprite;
	private Texture toggleUp;

	/// <summary>
	/// Set by OnDestroy and checked before a track is started, so a screen that is being torn down
	/// starts no music.
	/// </summary>
	private bool exiting = false;
	/// <summary>
	/// Set by Enable and cleared by the next Update once that frame's one-off setup has run.
	/// </summary>
	private bool firstFrame = false;
	private bool isTutorial = false;
	/// <summary>
	/// When true, each newly spawned arrow has an even chance of appearing over the right-hand
	/// template row instead of the left one.
	/// </summary>
	private bool usedSecondArrows = false;
	/// <summary>
	/// True only while a timed round runs. It gates the clock, difficulty scaling, the end-of-track
	/// check and scoring input in Update.
	/// </summary>
	private bool playing = false;
	/// <summary>
	/// Rise rate in units of 10% of screen height per second. During play SetArrowSpeed keeps it
	/// between 1.5 and 4.
	/// </summary>
	private float arrowSpeed = 3.0f;
	/// <summary>
	/// Factor applied to each hit's grade. SetArrowSpeed derives it from the unclamped speed and
	/// holds it at 1 or more.
	/// </summary>
	private float scoreMultiplier = 1.0f;
	/// <summary>
	/// Seconds between arrow spawns. SetArrowSpeed keeps it between 0.35 and 2.
	/// </summary>
	private float arrowGenerateTime = 0.875f;
	/// <summary>
	/// Counts up by frame time and is reset to 0 after each spawn. Starting at 0.26 shortens only
	/// the first wait, to about 0.615 s at the default interval.
	/// </summary>
	private float arrowGenerateTimer = 0.26f;
	/// <summary>
	/// Vector3.zero doubles as the marker for no drag in progress.
	/// </summary>
	private Vector3 dragStartPos = Vector3.zero; //for finger swipe detection (mobile)
	/// <summary>
	/// Vertical position of both template rows, 10% of screen height; for example 108 pixels on a
	/// 1080-pixel screen.
	/// </summary>
	private float templateHeight;
	/// <summary>
	/// Banner alpha. It is reset to 1 on every judgement and drained by FadeMotivationalText at 2
	/// per second, so a banner fades out in half a second.
	/// </summary>
	private float fadeTimer = 1.0f;
	/// <summary>
	/// Round length in seconds, set by SetArrowGenerateTime and compared against musicCurrentTime
	/// each frame.
	/// </summary>
	private float endTime = 0;
	/// <summary>
	/// Seconds elapsed in the current round, advanced by Time.deltaTime while playing.
	/// </summary>
	private float musicCurrentTime = 0;
	/// <summary>
	/// Judgement tallies, held as floats and printed on the score screen. badCount also lowers
	/// difficulty in SetArrowSpeed.
	/// </summary>
	private float excellentCount = 0;
	private float greatCount = 0;
	private float goodCount = 0;
	private float alrightCount = 0;
	private float badCount = 0;
	/// <summary>
	/// Tutorial streak of correct hits. Update zeroes it every frame outside Tutorial3 and moves on
	/// to Tutorial4 once it reaches 3.
	/// </summary>
	private int hitInRow = 0;
	/// <summary>
	/// Index into musicClip, from 0 to numberOfClipsAvailable − 1. Enable picks it at random and
	/// the track buttons step it with wrap-around.
	/// </summary>
	private int currentClip;
	/// <summary>
	/// Drives both Update and DoGUI. The values are declared in the InternalState enum at the end
	/// of the class.
	/// </summary>
	private InternalState internalState;
	
	/// <summary>
	/// Index order must match the per-track duration table in SetArrowGenerateTime.
	/// </summary>
	private MusicClip[] musicClip;
	/// <summary>
	/// Length of musicClip. Also the exclusive upper bound for the random pick and the modulus for
	/// the picker's wrap-around.
	/// </summary>
	private const int numberOfClipsAvailable = 7;
	/// <summary>
	/// Loaded in Start only to fill musicClip, and not read anywhere else.
	/// </summary>
	AudioClip breakada;
	AudioClip dynamixDestiny;
	AudioClip chippie;
	AudioClip country1415;
	AudioClip western;
	AudioClip approachingAntares;
	AudioClip virtualHumanity;
	#endregion

	/// <summary>
	/// Arms the one-time setup in the next Update and picks a random track; Random.Range with int
	/// arguments excludes its upper bound, giving 0 to 6. For the tutorial path, Tutorial must be
	/// called before that Update runs, since isTutorial is read there.
	/// </summary>
	public void Enable()
	{
		enabled = true;
		firstFrame = true;
		currentClip = UnityEngine.Random.Range(0, numberOfClipsAvailable);
	}

	/// <summary>
	/// Flags tutorial mode for the next first-frame setup. With a user profile, it hides all
	/// avatars and shows the currently chosen one at a fixed position. Without a profile, it
	/// creates an empty coachObject, which DoGUI keeps turned to 210° of yaw, and raises
	/// MCP.coachIsUp, which gates the Practice and Play buttons in Tutorial5.
	/// </summary>
	public void Tutorial()
	{
		isTutorial = true;
		if(MCP.userInfo != null)
		{
			HideAllAvatars();
			ShowAndMoveAvatar(maleAvatar, new Vector3(1.1f, -2.15f, 1.75f));
		}
		else{
			coachObject = new GameObject();
			MCP.coachIsUp = true;
		}
		
	}

	// Use this for initialization
	void Start () 
	{
		Init ();

		// Every list is created before CreateGUI runs, because CreateGUI fills the widget groups
		// as it builds each widget.
		arrows = new List<Arrow>();
		scorePopups = new List<ScorePopup>();

		//filling out menuObjects, tutorialObjects
		menuObjects = new List<GameObject> ();
		tutorialObjects = new List<GameObject> ();
		tutorial2Objects = new List<GameObject> ();
		tutorial3Objects = new List<GameObject> ();
		tutorial4Objects = new List<GameObject> ();
		gameplayObjects = new List<GameObject> ();
		scoreObjects = new List<GameObject> ();
		screenDistFromTemp = new List<ArrowHit>();
		
		musicClip = new MusicClip[numberOfClipsAvailable];
		
		// Must be set before CreateGUI, which places both template rows and their background strip
		// at this height.
		templateHeight = Screen.height * 0.1f;
		
		//Setting the dancers' animation speed to be a little bit faster.
		chuckObject.GetComponent<Animator>().speed = 1.5f;
		// Putting the dancers in gameplayObjects keeps them hidden on the menu and shows them
		// together with the HUD.
		gameplayObjects.Add(chuckObject);
		gwynObject.GetComponent<Animator>().speed = 1.5f;
		gameplayObjects.Add(gwynObject);
		
		// Resources.Load returns null for a path it cannot find, so a moved asset shows up later
		// as a missing sprite or clip rather than failing here.
		backgroundSprite = Resources.Load<Sprite>("GUI/appbg_future_sprite");
		panelBackgroundSprite = Resources.Load<Sprite>("GUI/NewGUI/screenpanel_bg_sprite");
		leftTemplateSprite = Resources.Load<Sprite>("DanceFever/danceFever_target_left");
		upTemplateSprite = Resources.Load<Sprite>("DanceFever/danceFever_target_up");
		downTemplateSprite = Resources.Load<Sprite>("DanceFever/danceFever_target_down");
		rightTemplateSprite = Resources.Load<Sprite>("DanceFever/danceFever_target_right");
		leftArrowSprite = Resources.Load<Sprite>("DanceFever/danceFever_arrow_left");
		upArrowSprite = Resources.Load<Sprite>("DanceFever/danceFever_arrow_up");
		downArrowSprite = Resources.Load<Sprite>("DanceFever/danceFever_arrow_down");
		rightArrowSprite = Resources.Load<Sprite>("DanceFever/danceFever_arrow_right");
		chuckSprite = Resources.Load<Sprite>("GUI/activityicon_male_sprite");
		gwynSprite = Resources.Load<Sprite>("GUI/activityicon_female_sprite");
		toggleUp = Resources.Load("GUI/toggle_triangle_up") as Texture;
		
		//Loading our music.
		breakada = Resources.Load("Audio/MusicGenres/EDM/breakada") as AudioClip;
		dynamixDestiny = Resources.Load("Audio/MusicGenres/EDM/x97_dynamixdestiny") as AudioClip;
		chippie = Resources.Load("Audio/69513-chippie") as AudioClip;
		country1415 = Resources.Load("Audio/MusicGenres/Country/country-1415") as AudioClip;
		western = Resources.Load("Audio/MusicGenres/Country/western") as AudioClip;
		approachingAntares = Resources.Load("Audio/MusicGenres/Rock/approaching_antares") as AudioClip;
		virtualHumanity = Resources.Load("virtual_humanity") as AudioClip;

		//Building our music array.
		for(int i = 0; i < numberOfClipsAvailable; ++i)
		{
			// A new array holds only null references, so each entry has to be constructed before
			// its fields can be set.
			musicClip[i] = new MusicClip();
		}
		// Index order here is shared with the endTime switch in SetArrowGenerateTime and with the
		// picker's labels.
		musicClip[0].clip = breakada;
		musicClip[0].name = "Breakada";
		musicClip[1].clip = dynamixDestiny;
		musicClip[1].name = "Dynamix Destiny";
		musicClip[2].clip = chippie;
		musicClip[2].name = "Chippie";
		musicClip[3].clip = country1415;
		musicClip[3].name = "Country 1415";
		musicClip[4].clip = western;
		musicClip[4].name = "Western";
		musicClip[5].clip = approachingAntares;
		musicClip[5].name = "Approaching Antares";
		musicClip[6].clip = virtualHumanity;
		musicClip[6].name = "Virtual Humanity";
		
		// Stays Menu until Enable's first-frame setup switches it to Tutorial or Gameplay.
		internalState = InternalState.Menu;
		
		CreateGUI();
	}
	
	/// <summary>
	/// Builds every widget once and registers each in the group lists for the phases it appears in.
	/// It then hides all groups and shows only menuObjects. All rects are fractions of Screen.width
	/// and Screen.height, so the layout scales with resolution.
	/// </summary>
	void CreateGUI()
	{
		localCanvas = MakeCanvas(false);
		arrowCanvas = MakeCanvas(true);
		// The overlay mode is set straight after creation. localCanvas, by contrast, is only moved
		// to camera space at the end of this method.
		arrowCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		
		//background
		MakeImage(localCanvas, new Rect(0, 0, Screen.width, Screen.height), backgroundSprite, false);

		//Ready screen items
		GameObject background = MakeImage(localCanvas, new Rect(Screen.width * 0.05f, Screen.height * 0.15f, Screen.width * 0.9f, Screen.height * 0.8f), panelBackgroundSprite, true);
		// Added to both the menu and score groups, so the same panel frames both screens.
		background.name = "ReadyBackgroundObject";
		menuObjects.Add(background);
		scoreObjects.Add(background);

		//Title
		GameObject title = MakeLabel(localCanvas, "Dance Fever", new Rect(Screen.width * 0.4f, Screen.height * 0.05f, Screen.width * 0.2f, Screen.height * 0.1f), "Heading1CenterCyan");
		title.name = "GameTitleObject";
		menuObjects.Add(title);

		//Choose Dancer:
		GameObject chooseAvatarLabel = MakeLabel(localCanvas, new Rect(Screen.width * 0.16f, Screen.height * 0.375f, Screen.width * 0.2f, Screen.height * 0.06f), "Choose Dancer:");
		chooseAvatarLabel.name = "ChooseAvatarLabel";
		chooseAvatarLabel.GetComponent<Text>().color = colorZingMagenta;
		menuObjects.Add(chooseAvatarLabel);

		//Choose Track:
		GameObject chooseTrackLabel = MakeLabel(localCanvas, new Rect(Screen.width * 0.6f, Screen.height * 0.375f, Screen.width * 0.2f, Screen.height * 0.06f), "Choose Track:");
		chooseTrackLabel.name = "ChooseTrackLabel";
		chooseTrackLabel.GetComponent<Text>().color = colorZingMagenta;
		menuObjects.Add(chooseTrackLabel);

		// Both track arrow buttons capture this label in their delegates and rewrite it on every
		// press.
		GameObject chooseTrackName = MakeLabel(localCanvas, new Rect(Screen.width * 0.575f, Screen.height * 0.55f, Screen.width * 0.235f, Screen.height * 0.1f), "Breakada", TextAnchor.MiddleCenter);
		chooseTrackName.name = "ChooseTrackName";
		chooseTrackName.GetComponent<Text>().color = colorZingMagenta;
		menuObjects.Add(chooseTrackName);
	
		GameObject chooseTrackLeftBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.5f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), buttonBackground, true);
		chooseTrackLeftBackground.name = "ChooseTrackLeftBackground";
		menuObjects.Add(chooseTrackLeftBackground);

		List<MyVoidFunc> onClick1 = new List<MyVoidFunc>();
		// Steps back with wrap-around: from 0 it goes to −1, then adding 7 gives 6, the last
		// track.
		onClick1.Add(delegate() {
			currentClip--;
			if(currentClip < 0)
				currentClip += numberOfClipsAvailable;
			chooseTrackName.GetComponent<Text>().text = musicClip[currentClip].name;
		});

		//left choose track arrow
		GameObject chooseTrackLeft = MakeButton(localCanvas, "<", null, new Rect(Screen.width * 0.5f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), onClick1, "MainLabelCenter");
		chooseTrackLeft.name = "ChooseTrackLeft";
		chooseTrackLeft.GetComponent<Text>().color = colorZingMagenta;
		// Assigning the separate background Image as the Button's image makes that background
		// carry the button's hover and press transitions.
		chooseTrackLeft.GetComponent<Button>().image = chooseTrackLeftBackground.GetComponent<Image>();
		menuObjects.Add(chooseTrackLeft);

		GameObject chooseTrackRightBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.825f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), buttonBackground, true);
		chooseTrackRightBackground.name = "ChooseTrackRightBackground";
		menuObjects.Add(chooseTrackRightBackground);

		onClick1 = new List<MyVoidFunc>();
		// Steps forward with wrap-around: from 6 it goes to 7, then subtracting 7 gives 0.
		onClick1.Add(delegate() {
			currentClip++;
			if(currentClip >= numberOfClipsAvailable)
				currentClip-= numberOfClipsAvailable;
			chooseTrackName.GetComponent<Text>().text = musicClip[currentClip].name;
		});
		//right choose track arrow
		GameObject chooseTrackRight = MakeButton(localCanvas, ">", null, new Rect(Screen.width * 0.825f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), onClick1, "MainLabelCenter");
		chooseTrackRight.name = "ChooseTrackRight";
		chooseTrackRight.GetComponent<Text>().color = colorZingMagenta;
		chooseTrackRight.GetComponent<Button>().image = chooseTrackRightBackground.GetComponent<Image>();
		menuObjects.Add(chooseTrackRight);

		//Dancer:
		GameObject dancerLabel = MakeLabel(localCanvas, new Rect(Screen.width * 0.7f, Screen.height * 0.2f, Screen.width * 0.1f, Screen.height * 0.1f), "Dancer: ", TextAnchor.MiddleLeft);
		dancerLabel.name = "DancerLabel";
		menuObjects.Add(dancerLabel);

		//dancer image
		GameObject dancerImage = MakeImage(localCanvas, new Rect(Screen.width * 0.183f, Screen.height * 0.5f, Screen.width * 0.15f, Screen.height * 0.2f), chuckSprite, false);
		dancerImage.name = "DancerImage";
		dancerImage.GetComponent<Image>().color = colorZingMagenta;
		menuObjects.Add(dancerImage);

		//change dancer left background
		GameObject changeDancerButtonBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.1f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), buttonBackground, true);
		changeDancerButtonBackground.name = "ChangeDancerButtonBackground";
		menuObjects.Add(changeDancerButtonBackground);

		//change dancer left arrow
		onClick1 = new List<MyVoidFunc>();
		// Both dancer buttons flip the same boolean, because there are only two dancers. Each then
		// swaps the preview sprite to match.
		onClick1.Add(delegate() {
			maleAvatar = !maleAvatar;
			
			//change the image
			if(maleAvatar)
			{
				dancerImage.GetComponent<Image>().sprite = chuckSprite;
			}
			else{
				dancerImage.GetComponent<Image>().sprite = gwynSprite;
			}
		});

		GameObject changeDancerButtonLeft = MakeButton(localCanvas, "<", null, new Rect(Screen.width * 0.1f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), onClick1, null);
		changeDancerButtonLeft.name = "ChangeDancerButton";
		changeDancerButtonLeft.GetComponent<Button>().image = changeDancerButtonBackground.GetComponent<Image>();
		changeDancerButtonLeft.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		changeDancerButtonLeft.GetComponent<Text>().color = colorZingMagenta;
		menuObjects.Add(changeDancerButtonLeft);


		//change dancer right background
		GameObject changeDancerButtonRightBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.35f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), buttonBackground, true);
		changeDancerButtonRightBackground.name = "ChangeDancerButton2Background";
		menuObjects.Add(changeDancerButtonRightBackground);

		//change dancer right arrow
		onClick1 = new List<MyVoidFunc>();
		onClick1.Add(delegate() {
			maleAvatar = !maleAvatar;

			//change the image
			if(maleAvatar)
			{
				dancerImage.GetComponent<Image>().sprite = chuckSprite;
			}
			else{
				dancerImage.GetComponent<Image>().sprite = gwynSprite;
			}
		});
		
		GameObject changeDancerButtonRight = MakeButton(localCanvas, ">", null, new Rect(Screen.width * 0.35f, Screen.height * 0.55f, Screen.width * 0.06f, Screen.height * 0.1f), onClick1, null);
		changeDancerButtonRight.name = "ChangeDancerButton";
		changeDancerButtonRight.GetComponent<Button>().image = changeDancerButtonRightBackground.GetComponent<Image>();
		changeDancerButtonRight.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		changeDancerButtonRight.GetComponent<Text>().color = colorZingMagenta;
		menuObjects.Add(changeDancerButtonRight);

		//setting up the checkboxe positions to be offscreen for the beginning and pulling them up for the gameplay
		bothArrowsCheckbox = MakeCheckbox(localCanvas, new Rect(Screen.width * -0.35f, Screen.height * -0.35f,
		                                                        Screen.width * 0.06f, Screen.height * 0.08f), "Use both arrows?", "MainLabelCenter");
		// Placed at negative x and y, per the layout comment above.
		bothArrowsCheckbox.name = "BothArrowsCheckbox";
		menuObjects.Add(bothArrowsCheckbox);

		tutorialCheckbox = MakeCheckbox(localCanvas, new Rect(Screen.width * -0.05f, Screen.height * -0.35f, 
		                                                      Screen.width * 0.05f, Screen.height * 0.08f), "Tutorial Enabled", "MainLabelCenter");
        tutorialCheckbox.name = "TutorialCheckbox";
        menuObjects.Add(tutorialCheckbox);
		// In non-debug builds every child of both checkboxes is destroyed while the root objects
		// remain. Update still reads the Toggle on tutorialCheckbox.
		if(!Debug.isDebugBuild)
		{
			for(int i = bothArrowsCheckbox.transform.childCount - 1; i >= 0; --i)
				Destroy(bothArrowsCheckbox.transform.GetChild(i).gameObject);
			for(int i = tutorialCheckbox.transform.childCount - 1; i >= 0; --i)
				Destroy(tutorialCheckbox.transform.GetChild(i).gameObject);
		}

			//tutorial template BG
			GameObject templateBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.025f, 
			                                                          (templateHeight) - (Screen.height * 0.035f), Screen.width * 0.95f, Screen.height * 0.15f), menuBackground, false);
			// Strip behind both template rows. It starts 3.5% of screen height below
			// templateHeight and is 15% of the height tall.
			templateBackground.name = "TemplateBackground";
			gameplayObjects.Add(templateBackground);

		//tutorial arrow templates
			GameObject leftArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.05f, templateHeight, 
			                                                      Screen.width * 0.05f, Screen.height * 0.08f), leftTemplateSprite, true);
			// The first-row x fractions 0.05, 0.125, 0.2 and 0.275 are mirrored as offsets from
			// the canvas centre in CreateArrowInDirection. Changing one without the other moves
			// arrows off their targets.
			leftArrowTemplate.name = "LeftArrowTemplate";
			leftArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(leftArrowTemplate);
			tutorialObjects.Add(leftArrowTemplate);
			tutorial2Objects.Add(leftArrowTemplate);
			tutorial3Objects.Add(leftArrowTemplate);
			tutorial4Objects.Add(leftArrowTemplate);

			GameObject upArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.125f, templateHeight,
			                                                    Screen.width * 0.05f, Screen.height * 0.08f), upTemplateSprite, true);
			upArrowTemplate.name = "UpArrowTemplate";
			upArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(upArrowTemplate);
			tutorialObjects.Add(upArrowTemplate);
			tutorial2Objects.Add(upArrowTemplate);
			tutorial3Objects.Add(upArrowTemplate);
			tutorial4Objects.Add(upArrowTemplate);

			GameObject downArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.2f, templateHeight,
			                                                      Screen.width * 0.05f, Screen.height * 0.08f), downTemplateSprite, true);
			downArrowTemplate.name = "DownArrowTemplate";
			downArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(downArrowTemplate);
			tutorialObjects.Add(downArrowTemplate);
			tutorial2Objects.Add(downArrowTemplate);
			tutorial3Objects.Add(downArrowTemplate);
			tutorial4Objects.Add(downArrowTemplate);

			GameObject rightArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.275f, templateHeight,
			                                                       Screen.width * 0.05f, Screen.height * 0.08f), rightTemplateSprite, true);
			rightArrowTemplate.name = "RightArrowTemplate";
			rightArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(rightArrowTemplate);
			tutorialObjects.Add(rightArrowTemplate);
			tutorial2Objects.Add(rightArrowTemplate);
			tutorial3Objects.Add(rightArrowTemplate);
			tutorial4Objects.Add(rightArrowTemplate);

			//second arrow templates
			secondLeftArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.675f, templateHeight, 
			                                                           Screen.width * 0.05f, Screen.height * 0.08f), leftTemplateSprite, true);
			// Each second-row template sits 0.625 screen widths to the right of its first-row
			// twin, matching the shift applied in CreateArrowInDirection.
			secondLeftArrowTemplate.name = "SecondLeftArrowTemplate";
			secondLeftArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(secondLeftArrowTemplate);
			tutorial3Objects.Add(secondLeftArrowTemplate);
			tutorial4Objects.Add(secondLeftArrowTemplate);

			secondUpArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.75f, templateHeight,
			                                                    Screen.width * 0.05f, Screen.height * 0.08f), upTemplateSprite, true);
			secondUpArrowTemplate.name = "SecondUpArrowTemplate";
			secondUpArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(secondUpArrowTemplate);
			tutorial3Objects.Add(secondUpArrowTemplate);
			tutorial4Objects.Add(secondUpArrowTemplate);

			secondDownArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.825f, templateHeight,
			                                                      Screen.width * 0.05f, Screen.height * 0.08f), downTemplateSprite, true);
			secondDownArrowTemplate.name = "SecondDownArrowTemplate";
			secondDownArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(secondDownArrowTemplate);
			tutorial3Objects.Add(secondDownArrowTemplate);
			tutorial4Objects.Add(secondDownArrowTemplate);

			secondRightArrowTemplate = MakeImage(localCanvas, new Rect(Screen.width * 0.9f, templateHeight,
			                                                       Screen.width * 0.05f, Screen.height * 0.08f), rightTemplateSprite, true);
			secondRightArrowTemplate.name = "SecondRightArrowTemplate";
			secondRightArrowTemplate.GetComponent<Image>().color = colorZingCyan;
			gameplayObjects.Add(secondRightArrowTemplate);
			tutorial3Objects.Add(secondRightArrowTemplate);
			tutorial4Objects.Add(secondRightArrowTemplate);

			//Score area background
			GameObject scoreAreaBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.7f, 0,
			                                                           Screen.width * 0.3f, Screen.height * 0.1f), menuBackground, true);
			scoreAreaBackground.name = "ScoreAreaBackground";
			gameplayObjects.Add(scoreAreaBackground);

			//Score and time text
			timeText = MakeLabel(localCanvas, new Rect(Screen.width * 0.725f, Screen.height * 0.025f, Screen.width * 0.1f, Screen.height * 0.06f), "Time: 0");
			timeText.name = "TimeText";
			// Best-fit sizing is turned off so the font stays at the fixed large size while the
			// number changes.
			timeText.GetComponent<Text>().resizeTextForBestFit = false;
			timeText.GetComponent<Text>().fontSize = (int)_fontSize_Large;
			gameplayObjects.Add(timeText);

			scoreText = MakeLabel(localCanvas, new Rect(Screen.width * 0.825f, Screen.height * 0.025f, Screen.width * 0.175f, Screen.height * 0.06f), "Score: 0");
			scoreText.name = "ScoreText";
			scoreText.GetComponent<Text>().resizeTextForBestFit = false;
			scoreText.GetComponent<Text>().fontSize = (int)_fontSize_Large;
			gameplayObjects.Add(scoreText);

			//Motivational text
			motivationalText = MakeLabel(arrowCanvas, new Rect(Screen.width * 0.4f, Screen.height * 0.25f, Screen.width * 0.25f, Screen.height * 0.2f),
			                             "Let's Go!", TextAnchor.MiddleCenter);
			// It lives on arrowCanvas and is created with alpha 0. It stays invisible until the
			// first judgement sets its alpha to 1.
			motivationalText.name = "MotivationalText";
			motivationalText.GetComponent<Text>().color = colorZingMagenta;
			motivationalText.GetComponent<Text>().resizeTextMaxSize = (int)_fontSize_xLarge * 2;
			motivationalText.GetComponent<Text>().fontSize = (int)_fontSize_xLarge * 2;
			Color textColor = motivationalText.GetComponent<Text>().color;
			textColor.a = 0.0f;
			motivationalText.GetComponent<Text>().color = textColor;
			gameplayObjects.Add(motivationalText);
			tutorial4Objects.Add(motivationalText);

			tryNowObject = MakeLabel(localCanvas, new Rect(Screen.width * 0.4f, Screen.height * 0.35f, Screen.width * 0.2f, Screen.height * 0.125f),
			                         string.Empty, TextAnchor.MiddleCenter);
			// Starts empty and belongs only to tutorial4Objects, so it is hidden and shown only
			// with that group.
			tryNowObject.name = "TryNowObject";
			tutorial4Objects.Add(tryNowObject);

			//Score Areas
			scoreLabel = MakeLabel(localCanvas, "Score: ", new Rect(Screen.width * 0.425f, Screen.height * 0.1685f,
			                                                         Screen.width * 0.4f, Screen.height * 0.15f), "Heading1LeftMagenta");
			// The score-screen labels are filled in by Update when the round ends, before control
			// passes to GameTutorial_Screen.
			scoreLabel.name = "ScoreLabel";
			scoreObjects.Add(scoreLabel);

		 	numberOfExcellentsLabel = MakeLabel(localCanvas, "Excellents: ", new Rect(Screen.width * 0.425f, Screen.height * 0.3f,
		                                                            Screen.width * 0.4f, Screen.height * 0.125f), "MainLabelLeft");
			numberOfExcellentsLabel.name = "NumberOfExcellentsLabel";
		 	numberOfExcellentsLabel.GetComponent<Text>().color = colorZingMagenta;
		 	scoreObjects.Add(numberOfExcellentsLabel);

			numberOfGreatsLabel = MakeLabel(localCanvas, "Greats: ", new Rect(Screen.width * 0.425f, Screen.height * 0.4f,
			                                                                  Screen.width * 0.4f, Screen.height * 0.125f), "MainLabelLeft");
			numberOfGreatsLabel.name = "NumberOfGreatsLabel";
			numberOfGreatsLabel.GetComponent<Text>().color = colorZingMagenta;
			scoreObjects.Add(numberOfGreatsLabel);

			numberOfGoodsLabel = MakeLabel(localCanvas, "Goods: ", new Rect(Screen.width * 0.425f, Screen.height * 0.5f,
			                                                                Screen.width * 0.4f, Screen.height * 0.125f), "MainLabelLeft");
			numberOfGoodsLabel.name = "NumberOfGoodsLabel";
			numberOfGoodsLabel.GetComponent<Text>().color = colorZingMagenta;
			scoreObjects.Add(numberOfGoodsLabel);

			numberOfAlrightsLabel = MakeLabel(localCanvas, "Alrights: ", new Rect(Screen.width * 0.425f, Screen.height * 0.6f,
			                                                                   Screen.width * 0.4f, Screen.height * 0.125f), "MainLabelLeft");
			numberOfAlrightsLabel.name = "NumberOfAlrightsLabel";
			numberOfAlrightsLabel.GetComponent<Text>().color = colorZingMagenta;
			scoreObjects.Add(numberOfAlrightsLabel);

			numberOfBadsLabel = MakeLabel(localCanvas, "Bads: ", new Rect(Screen.width * 0.425f, Screen.height * 0.7f,
			                                                              Screen.width * 0.4f, Screen.height * 0.125f), "MainLabelLeft");
			numberOfBadsLabel.name = "NumberOfBadsLabel";
			numberOfBadsLabel.GetComponent<Text>().color = colorZingMagenta;
			scoreObjects.Add(numberOfBadsLabel);

		//scores screen
		finishButtonBackground = MakeImage(localCanvas, new Rect(Screen.width * 0.35f, Screen.height * 0.8f,
		                                                    Screen.width * 0.3f, Screen.height * 0.1f), buttonBackground, true);
		finishButtonBackground.name = "FinishButtonBackground";
		scoreObjects.Add(finishButtonBackground);

		onClick1 = new List<MyVoidFunc>();
		// Recomputes the JSON from the current samples and then switches the sibling
		// GameTutorial_Screen to its Scores state.
		onClick1.Add(delegate () {
			SendBrainSkillScore();
			GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores; });

		finishButton = MakeButton(localCanvas, "Finish", null, new Rect(Screen.width * 0.35f, Screen.height * 0.8f,
		                                                              Screen.width * 0.3f, Screen.height * 0.1f), onClick1, "MainLabelCenter");
		finishButton.name = "FinishButton";
		finishButton.GetComponent<Button>().image = finishButtonBackground.GetComponent<Image>();
		finishButton.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		finishButton.GetComponent<Text>().color = colorZingMagenta;
		scoreObjects.Add(finishButton);

		// Order matters: shared objects are hidden by every group loop first, and then the last
		// loop re-enables only the menu members.
		for(int i = 0; i < tutorialObjects.Count; ++i)
			tutorialObjects[i].SetActive(false);
		for(int i = 0; i < tutorial2Objects.Count; ++i)
			tutorial2Objects[i].SetActive(false);
		for(int i = 0; i < tutorial3Objects.Count; ++i)
			tutorial3Objects[i].SetActive(false);
		for(int i = 0; i < tutorial4Objects.Count; ++i)
			tutorial4Objects[i].SetActive(false);
		for(int i = 0; i < gameplayObjects.Count; ++i)
			gameplayObjects[i].SetActive(false);
		for(int i = 0; i < scoreObjects.Count; ++i)
			scoreObjects[i].SetActive(false);

		for(int i = 0; i < menuObjects.Count; ++i)
			menuObjects[i].SetActive(true);
		
		// Camera-space rendering needs a camera, so Camera.main is assigned right after the mode
		// change.
		localCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		localCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
	}

	/// <summary>
	/// Sets only the round length. It starts from the clip's length and then replaces it with a
	/// fixed number of seconds for each index 0 to 6, so for any valid currentClip the clip length
	/// is not what remains. For example, currentClip 1 gives a 92-second round.
	/// </summary>
	void SetArrowGenerateTime()
	{
		endTime = musicClip[currentClip].clip.length;
		switch(currentClip)
		{
		case 0: endTime = 82; break;
		case 1: endTime = 92; break;
		case 2: endTime = 75; break;
		case 3: endTime = 72; break;
		case 4: endTime = 90; break;
		case 5: endTime = 82; break;
		case 6: endTime = 79; break;
		}
	}

	/// <summary>
	/// Drains the banner's alpha by twice the frame time and clamps it at 0. At 60 fps each frame
	/// removes about 0.033, so a full banner is gone after roughly 30 frames. Update stops calling
	/// this once fadeTimer reaches 0.
	/// </summary>
	void FadeMotivationalText()
	{
		fadeTimer -= Time.deltaTime * 2.0f;
		if(fadeTimer < 0.0f)
			fadeTimer = 0.0f;
		Color textColor = motivationalText.GetComponent<Text>().color;
		textColor.a = fadeTimer;
		motivationalText.GetComponent<Text>().color = textColor;
	}

	//percentMatched lines need to be calculated twice, because otherwise we'll mark the first arrow for deletion too early
	float PercentMatched()
	{
		// Grades arrows[0], so callers must make sure the list is not empty. Bands are centred on
		// 0.3175 × screen height: within ±1% of the height scores 100, ±2% scores 75, ±3% scores
		// 50, ±4% scores 25, and anything else scores 0. First it logs an ArrowHit measured from
		// 0.3 × height and resets the banner to full opacity.
		ArrowHit hit = new ArrowHit();
		hit.arrowDistFromTemplate = arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y - (Screen.height * 0.3f);
		hit.arrowSpeed = arrowSpeed;
		screenDistFromTemp.Add (hit);

		Color textColor = motivationalText.GetComponent<Text>().color;
		textColor.a = 1.0f;
		motivationalText.GetComponent<Text>().color = textColor;
		fadeTimer = 1.0f;

		// Example at height 1000: y = 320 lies inside (307.5, 327.5) and scores 100. y = 340 is
		// above the Excellent and Great upper edges (327.5 and 337.5) but below 347.5, so it
		// scores 50. The bounds are strict, so a value exactly on an edge falls into the next
		// wider band.
		if(arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y > Screen.height * 0.3075f &&
		   arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y < Screen.height * 0.3275f)
		{
			motivationalText.GetComponent<Text>().text = "Excellent!";
			motivationalText.GetComponent<Text>().color = Color.white;
			excellentCount++;
			return 100.0f;
		}
		else if(arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y > Screen.height * 0.2975f &&
		        arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y < Screen.height * 0.3375f)
		{
			motivationalText.GetComponent<Text>().text = "Great";
			motivationalText.GetComponent<Text>().color = colorZingGreen;
			greatCount++;
			return 75.0f;
		}
		else if(arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y > Screen.height * 0.2875f &&
		        arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y < Screen.height * 0.3475f)
		{
			motivationalText.GetComponent<Text>().text = "Good";
			motivationalText.GetComponent<Text>().color = colorZingOrange;
			goodCount++;
			return 50.0f;
		}
		else if(arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y > Screen.height * 0.2775f &&
		   arrows[0].gameObject.GetComponent<RectTransform>().localPosition.y < Screen.height * 0.3575f)
		{
			motivationalText.GetComponent<Text>().text = "Alright";
			motivationalText.GetComponent<Text>().color = Color.yellow;
			alrightCount++;
			return 25.0f;
		}

		// Anything outside ±4% falls through to a Miss, is counted as bad, and returns 0 to the
		// caller.
		motivationalText.GetComponent<Text>().text = "Miss";
		motivationalText.GetComponent<Text>().color = Color.red;
		badCount++;
		return 0.0f;
	}

	/// <summary>
	/// Handles a left swipe against arrows[0]. A matching direction is graded by PercentMatched. A
	/// positive grade adds grade × scoreMultiplier to score and spawns a popup outside the
	/// tutorial, or extends hitInRow inside it, and then plays a dance state on the visible dancer.
	/// A zero grade or a wrong direction shows Miss, counts a bad and breaks a tutorial streak. The
	/// arrow itself is removed by the caller afterwards.
	/// </summary>
	void SwipeLeft()
	{
		if(arrows[0].direction == Arrow.Direction.Left)
		{
			float percentMatched = PercentMatched();
			if(percentMatched > 0.0f)
			{
				if(!isTutorial)
				{
					// Example: a grade of 75 with scoreMultiplier 1.2 adds 90 points, and the
					// popup shows 90.
					score += percentMatched * scoreMultiplier;
					ScorePopup scorePopup = new ScorePopup();
					// The popup rect is the arrow's world position shifted left by 55% of the
					// width and down by 22.5% of the height, sized 15% by 8% of the screen.
					Rect r = new Rect(arrows[0].gameObject.GetComponent<RectTransform>().position.x - Screen.width * 0.55f,
					                  arrows[0].gameObject.GetComponent<RectTransform>().position.y - Screen.height * 0.225f,
					                  Screen.width * 0.15f, Screen.height * 0.08f);
					scorePopup.gameObject = MakeLabel(arrowCanvas, string.Empty, r, "Heading1CenterWhite");
					scorePopup.gameObject.GetComponent<Text>().color = Color.green;
					scorePopup.score = percentMatched * scoreMultiplier;
					scorePopup.timer = 1.0f;
					scorePopups.Add(scorePopup);
				}
				else
					hitInRow++;

				// Refreshed on every hit, including tutorial hits, where score itself does not
				// change.
				scoreText.GetComponent<Text>().text = "Score: " + ((int)(score)).ToString();

				if(maleAvatar)
				{
					chuckObject.GetComponent<Animator>().Play("DanceFever1");
				}
				else{
					gwynObject.GetComponent<Animator>().Play("DanceFever1");
				}
			}
			else
			{
				Color textColor = motivationalText.GetComponent<Text>().color;
				textColor.a = 1.0f;
				motivationalText.GetComponent<Text>().color = textColor;
				fadeTimer = 1.0f;

				motivationalText.GetComponent<Text>().text = "Miss";
				motivationalText.GetComponent<Text>().color = Color.red;
				badCount++;
				
				if(isTutorial)
				{
					hitInRow = 0;
				}
			}
		}
		else
		{
			// A wrong direction skips PercentMatched, so no ArrowHit is logged and this judgement
			// stays out of the timing statistics.
			Color textColor = motivationalText.GetComponent<Text>().color;
			textColor.a = 1.0f;
			motivationalText.GetComponent<Text>().color = textColor;
			fadeTimer = 1.0f;

			motivationalText.GetComponent<Text>().text = "Miss";
			motivationalText.GetComponent<Text>().color = Color.red;
			badCount++;
			
			if(isTutorial)
			{
				hitInRow = 0;
			}
		}
	}
	/// <summary>
	/// Same flow as SwipeLeft for the Up direction. Both dancers play the DanceFeverFem1 state on a
	/// hit.
	/// </summary>
	void SwipeUp()
	{
		if(arrows[0].direction == Arrow.Direction.Up)
		{
			float percentMatched = PercentMatched();
			if(percentMatched > 0.0f)
			{
				if(!isTutorial)
				{
					score += percentMatched * scoreMultiplier;
					ScorePopup scorePopup = new ScorePopup();
					Rect r = new Rect(arrows[0].gameObject.GetComponent<RectTransform>().position.x - Screen.width * 0.55f,
					                  arrows[0].gameObject.GetComponent<RectTransform>().position.y - Screen.height * 0.225f,
					                  Screen.width * 0.15f, Screen.height * 0.08f);
					scorePopup.gameObject = MakeLabel(arrowCanvas, string.Empty, r, "Heading1CenterWhite");
					scorePopup.gameObject.GetComponent<Text>().color = Color.green;
					scorePopup.score = percentMatched * scoreMultiplier;
					scorePopup.timer = 1.0f;
					scorePopups.Add(scorePopup);
				}
				else
					hitInRow++;
				
				scoreText.GetComponent<Text>().text = "Score: " + ((int)(score)).ToString();
				
				if(maleAvatar)
				{
					chuckObject.GetComponent<Animator>().Play("DanceFeverFem1");
				}
				else{
					gwynObject.GetComponent<Animator>().Play("DanceFeverFem1");
				}
			}
			else
			{
				Color textColor = motivationalText.GetComponent<Text>().color;
				textColor.a = 1.0f;
				motivationalText.GetComponent<Text>().color = textColor;
				fadeTimer = 1.0f;

				motivationalText.GetComponent<Text>().text = "Miss";
				motivationalText.GetComponent<Text>().color = Color.red;
				badCount++;
				
				if(isTutorial)
				{
					hitInRow = 0;
				}
			}
		}
		else
		{
			Color textColor = motivationalText.GetComponent<Text>().color;
			textColor.a = 1.0f;
			motivationalText.GetComponent<Text>().color = textColor;
			fadeTimer = 1.0f;

			motivationalText.GetComponent<Text>().text = "Miss";
			motivationalText.GetComponent<Text>().color = Color.red;
			badCount++;
			
			if(isTutorial)
			{
				hitInRow = 0;
			}
		}
	}
	/// <summary>
	/// Same flow as SwipeLeft for the Down direction, playing DanceFever2 on a hit.
	/// </summary>
	void SwipeDown()
	{
		if(arrows[0].direction == Arrow.Direction.Down)
		{
			float percentMatched = PercentMatched();
			if(percentMatched > 0.0f)
			{
				if(!isTutorial)
				{
					score += percentMatched * scoreMultiplier;
					ScorePopup scorePopup = new ScorePopup();
					Rect r = new Rect(arrows[0].gameObject.GetComponent<RectTransform>().position.x - Screen.width * 0.55f,
					                  arrows[0].gameObject.GetComponent<RectTransform>().position.y - Screen.height * 0.225f,
					                  Screen.width * 0.15f, Screen.height * 0.08f);
					scorePopup.gameObject = MakeLabel(arrowCanvas, string.Empty, r, "Heading1CenterWhite");
					scorePopup.gameObject.GetComponent<Text>().color = Color.green;
					scorePopup.score = percentMatched * scoreMultiplier;
					scorePopup.timer = 1.0f;
					scorePopups.Add(scorePopup);
				}
				else
					hitInRow++;
				
				scoreText.GetComponent<Text>().text = "Score: " + ((int)(score)).ToString();
				
				if(maleAvatar)
				{
					chuckObject.GetComponent<Animator>().Play("DanceFever2");
				}
				else{
					gwynObject.GetComponent<Animator>().Play("DanceFever2");
				}
			}
			else
			{
				Color textColor = motivationalText.GetComponent<Text>().color;
				textColor.a = 1.0f;
				motivationalText.GetComponent<Text>().color = textColor;
				fadeTimer = 1.0f;

				motivationalText.GetComponent<Text>().text = "Miss";
				motivationalText.GetComponent<Text>().color = Color.red;
				badCount++;
				
				if(isTutorial)
				{
					hitInRow = 0;
				}
			}
		}
		else
		{
			Color textColor = motivationalText.GetComponent<Text>().color;
			textColor.a = 1.0f;
			motivationalText.GetComponent<Text>().color = textColor;
			fadeTimer = 1.0f;

			motivationalText.GetComponent<Text>().text = "Miss";
			motivationalText.GetComponent<Text>().color = Color.red;
			badCount++;
			
			if(isTutorial)
			{
				hitInRow = 0;
			}
		}
	}
	/// <summary>
	/// Same flow as SwipeLeft for the Right direction, playing DanceFever3 on a hit.
	/// </summary>
	void SwipeRight()
	{
		if(arrows[0].direction == Arrow.Direction.Right)
		{
			float percentMatched = PercentMatched();
			if(percentMatched > 0.0f)
			{
				if(!isTutorial)
				{
					score += percentMatched * scoreMultiplier;
					ScorePopup scorePopup = new ScorePopup();
					Rect r = new Rect(arrows[0].gameObject.GetComponent<RectTransform>().position.x - Screen.width * 0.55f,
					                  arrows[0].gameObject.GetComponent<RectTransform>().position.y - Screen.height * 0.225f,
					                  Screen.width * 0.15f, Screen.height * 0.08f);
					scorePopup.gameObject = MakeLabel(arrowCanvas, string.Empty, r, "Heading1CenterWhite");
					scorePopup.gameObject.GetComponent<Text>().color = Color.green;
					scorePopup.score = percentMatched * scoreMultiplier;
					scorePopup.timer = 1.0f;
					scorePopups.Add(scorePopup);
				}
				else
					hitInRow++;
				
				scoreText.GetComponent<Text>().text = "Score: " + ((int)(score)).ToString();
				
				if(maleAvatar)
				{
					chuckObject.GetComponent<Animator>().Play("DanceFever3");
				}
				else{
					gwynObject.GetComponent<Animator>().Play("DanceFever3");
				}
			}
			else
			{
				Color textColor = motivationalText.GetComponent<Text>().color;
				textColor.a = 1.0f;
				motivationalText.GetComponent<Text>().color = textColor;
				fadeTimer = 1.0f;

				motivationalText.GetComponent<Text>().text = "Miss";
				motivationalText.GetComponent<Text>().color = Color.red;
				badCount++;
				
				if(isTutorial)
				{
					hitInRow = 0;
				}
			}
		}
		else
		{
			Color textColor = motivationalText.GetComponent<Text>().color;
			textColor.a = 1.0f;
			motivationalText.GetComponent<Text>().color = textColor;
			fadeTimer = 1.0f;

			motivationalText.GetComponent<Text>().text = "Miss";
			motivationalText.GetComponent<Text>().color = Color.red;
			badCount++;
			
			if(isTutorial)
			{
				hitInRow = 0;
			}
		}
	}

	/// <summary>
	/// Chooses the handler from the displacement since dragStartPos. For a horizontal drag, a
	/// negative dx is left and zero or positive is right. For a vertical drag, a positive dy is up
	/// and zero or negative is down. Unity screen positions grow upward, so dragging up the screen
	/// gives a positive dy.
	/// </summary>
	void GetSwipeDirection(bool horizontal, Vector3 mousePos)
	{
		//Determine whether we're swiping right or left
		if (horizontal)
		{
			//Left or Right
			if (mousePos.x - dragStartPos.x < 0)
				SwipeLeft();
			else
				SwipeRight();
		}
		else
		{
			//Up or Down
			if (mousePos.y - dragStartPos.y > 0)
				SwipeUp();
			else
				SwipeDown();
		}
	}

	/// <summary>
	/// Pointer variant of the touch handler. A press records the start point and a release clears
	/// it. While the button is held, a drag longer than 5% of the screen width is classified by its
	/// dominant axis and dispatched. arrows[0] is then removed, and clearing dragStartPos makes
	/// each drag fire only once.
	/// </summary>
	void UpdateInput(bool mouseDown, bool mouse, bool mouseUp, Vector3 mousePos)
	{
		if (mouseDown)
			dragStartPos = mousePos;
		if (mouseUp)
			dragStartPos = Vector3.zero;
		
		// if the mouse is down then the dragStartPos is valid
		if (mouse && dragStartPos != Vector3.zero)
		{
			//Check the magnitude of the vector between the start pos and the current pos
			//Compute it's length.  If it's long enough it's still a swipe
			float length = Vector3.Distance(mousePos, dragStartPos);
			// Threshold example: at width 1920 a drag must exceed 96 pixels from its start point.
			if (length > Screen.width * 0.05f || length < Screen.width * -0.05f)
			{
				//find out if the input was horizontal or vertical
				bool horizontal = false;
				// Equal horizontal and vertical movement counts as vertical.
				if (Mathf.Abs(mousePos.x - dragStartPos.x) > Mathf.Abs(mousePos.y - dragStartPos.y))
					horizontal = true;
				
				// Have our finger swipe detection
				GetSwipeDirection(horizontal, mousePos);
				if(arrows.Count > 0)
				{
					Destroy(arrows[0].gameObject);
					arrows.RemoveAt(0);
				}
				dragStartPos = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Tracks only the first touch. A touch that begins exactly at (0, 0) leaves dragStartPos at
	/// the no-drag marker, so it never fires.
	/// </summary>
	void UpdateInput(Touch[] touches)
	{
		if(touches[0].phase == TouchPhase.Began)
			dragStartPos = touches[0].position;
		if(touches[0].phase == TouchPhase.Ended)
			dragStartPos = Vector3.zero;
		
		// if the touch is moving then the dragStartPos is valid
		if (touches[0].phase == TouchPhase.Moved && dragStartPos != Vector3.zero)
		{
			//Check the magnitude of the vector between the start pos and the current pos
			//Compute it's length.  If it's long enough it's still a swipe
			float length = Vector3.Distance(touches[0].position, dragStartPos);
			if (length > Screen.width * 0.05f || length < Screen.width * -0.05f)
			{
				//find out if the input was horizontal or vertical
				bool horizontal = false;
				// Example at width 1920: a drag from (500, 500) to (560, 580) covers 100 pixels,
				// more than 96. Its |dx| of 60 is below its |dy| of 80, so it is vertical, and the
				// positive dy calls SwipeUp.
				if (Mathf.Abs(touches[0].position.x - dragStartPos.x) > Mathf.Abs(touches[0].position.y - dragStartPos.y))
					horizontal = true;
				
				// Have our finger swipe detection
				GetSwipeDirection(horizontal, touches[0].position);
				// The judged arrow is removed even after a wrong-direction swipe, so every
				// recognised swipe uses up exactly one arrow.
				if(arrows.Count > 0)
				{
					Destroy(arrows[0].gameObject);
					arrows.RemoveAt(0);
				}
				dragStartPos = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Each arrow key pressed this frame grades and removes arrows[0]. The count check before each
	/// key keeps a second key in the same frame from grading an empty list.
	/// </summary>
	void UpdateKeyboard()
	{
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			if(arrows.Count > 0)
			{
				SwipeLeft();
				Destroy(arrows[0].gameObject);
				arrows.RemoveAt(0);
			}
			dragStartPos = Vector3.zero;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			if(arrows.Count > 0)
			{
				SwipeUp();
				Destroy(arrows[0].gameObject);
				arrows.RemoveAt(0);
			}
			dragStartPos = Vector3.zero;
		}
		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			if(arrows.Count > 0)
			{
				SwipeDown();
				Destroy(arrows[0].gameObject);
				arrows.RemoveAt(0);
			}
			dragStartPos = Vector3.zero;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			if(arrows.Count > 0)
			{
				SwipeRight();
				Destroy(arrows[0].gameObject);
				arrows.RemoveAt(0);
			}
			dragStartPos = Vector3.zero;
		}
	}

	/// <summary>
	/// Spawns an arrow for dir 0 to 3 (Left, Up, Down, Right). x is measured from the canvas centre
	/// as −0.5 × width plus the template's fraction; for example, Down at width 1000 gives −500 +
	/// 200 = −300. Any other dir keeps the left sprite, the Left direction and an x of 0.
	/// </summary>
	void CreateArrowInDirection(int dir)
	{
		Arrow arrow = new Arrow();
		Sprite spr = leftArrowSprite;
		float x = 0.0f;
		switch(dir)
		{
		case 0:
			//left
			arrow.direction = Arrow.Direction.Left;
			x = -(Screen.width * 0.5f) + Screen.width * 0.05f;
			break;
		case 1:
			//up
			arrow.direction = Arrow.Direction.Up;
			spr = upArrowSprite;
			x = -(Screen.width * 0.5f) + Screen.width * 0.125f;
			break;
		case 2:
			//down
			arrow.direction = Arrow.Direction.Down;
			spr = downArrowSprite;
			x = -(Screen.width * 0.5f) + Screen.width * 0.2f;
			break;
		case 3:
			//right
			arrow.direction = Arrow.Direction.Right;
			spr = rightArrowSprite;
			x = -(Screen.width * 0.5f) + Screen.width * 0.275f;
			break;
		}
		if(usedSecondArrows)
		{
			// Random.Range(0, 2) yields 0 or 1, so about half of the arrows shift to the
			// right-hand row; for example, −300 + 625 = 325 at width 1000.
			int side = UnityEngine.Random.Range(0, 2);
			if(side == 0)
			{
				x += Screen.width * 0.625f;
			}
		}
		// Arrows share the templates' 5% by 8% size. Appending keeps arrows in spawn order.
		arrow.gameObject = MakeImage(arrowCanvas, new Rect(x, Screen.height * 0.5f, 
		                                                   Screen.width * 0.05f, Screen.height * 0.08f), spr, false);
		arrow.gameObject.GetComponent<Image>().color = colorZingMagenta;
		arrows.Add(arrow);
	}

	void CreateArrow()
	{
		// Each of the four directions is equally likely, since the int overload excludes 4.
		int direction = UnityEngine.Random.Range(0, 4);
		CreateArrowInDirection(direction);
	}

	void SetArrowSpeed()
	{
		// Both values come from t = score/200 − badCount/4: speed is 3 + 0.1t and the spawn
		// interval is 0.875 − 0.01t. Example: score 1000 with badCount 4 gives t = 4, speed 3.4
		// and an interval of 0.835 s.
		arrowSpeed = 3.0f + ((score/200) - (badCount/4)) * 0.1f;
		arrowGenerateTime = 0.875f - ((score/200) - (badCount/4)) * 0.01f;
		// Uses the speed before it is clamped. At score 4000 with no misses, speed is 5, so the
		// multiplier becomes 1.65, and only afterwards is speed capped at 4.
		scoreMultiplier = 0.33f * arrowSpeed;
		if(arrowSpeed > 4.0f)
			arrowSpeed = 4.0f;
		if(arrowSpeed < 1.5f)
			arrowSpeed = 1.5f;
		if(arrowGenerateTime > 2.0f)
			arrowGenerateTime = 2.0f;
		if(arrowGenerateTime < 0.35f)
			arrowGenerateTime = 0.35f;
		// A fresh round (t = 0) gives 0.99, which this floor raises to 1.
		if(scoreMultiplier < 1.0f)
			scoreMultiplier = 1.0f;
	}

	// Update is called once per frame
	void Update () 
	{
		// Each frame, Update first runs the setup armed by Enable, then the tutorial streak check.
		// After that it runs either timed play (clock, difficulty, spawning, movement, popups,
		// input) or the tutorial variant, which spawns and moves arrows without a clock or score.
		EnableFullScreenButton(false);

		if(firstFrame)
		{
			// Hides every group first, so whichever branch runs below starts from a blank screen.
			for(int i = 0; i < tutorialObjects.Count; ++i)
				tutorialObjects[i].SetActive(false);
			for(int i = 0; i < tutorial2Objects.Count; ++i)
				tutorial2Objects[i].SetActive(false);
			for(int i = 0; i < tutorial3Objects.Count; ++i)
				tutorial3Objects[i].SetActive(false);
			for(int i = 0; i < menuObjects.Count; ++i)
				menuObjects[i].SetActive(false);
			for(int i = 0; i < gameplayObjects.Count; ++i)
				gameplayObjects[i].SetActive(false);
			for(int i = 0; i < scoreObjects.Count; ++i)
				scoreObjects[i].SetActive(false);

			if(isTutorial)
			{
				// Tutorial path: unticks the tutorial checkbox, shows only the first-row templates
				// and hands control to DoGUI's Tutorial state. No music starts on this path.
				tutorialCheckbox.GetComponent<Toggle>().isOn = false;
				for(int i = 0; i < menuObjects.Count; ++i)
					menuObjects[i].SetActive(false);
				for(int i = 0; i < tutorialObjects.Count; ++i)
					tutorialObjects[i].SetActive(true);
				internalState = InternalState.Tutorial;
			}
			else{
				// Play path: resets score, clock and tallies, fixes the round length and shows the
				// HUD and the chosen dancer. It then starts the selected track and clears leftover
				// arrows and timing samples.
				playing = true;
				musicCurrentTime = 0;
				score = 0;
				isTutorial = false;
				usedSecondArrows = true;
				excellentCount = 0;
				greatCount = 0;
				goodCount = 0;
				alrightCount = 0;
				badCount = 0;
				SetArrowGenerateTime();

				for(int i = 0; i < menuObjects.Count; ++i)
					menuObjects[i].SetActive(false);
				for(int i = 0; i < tutorial3Objects.Count; ++i)
					tutorial3Objects[i].SetActive(false);
				for(int i = 0; i < gameplayObjects.Count; ++i)
					gameplayObjects[i].SetActive(true);

				if(!usedSecondArrows)
				{
					secondLeftArrowTemplate.SetActive(false);
					secondUpArrowTemplate.SetActive(false);
					secondDownArrowTemplate.SetActive(false);
					secondRightArrowTemplate.SetActive(false);
				}

				// Only the unselected dancer is deactivated; the chosen one is already active from
				// the gameplayObjects loop above.
				if(maleAvatar)
				{
					gwynObject.SetActive(false);
				}
				else
				{
					chuckObject.SetActive(false);
				}
				if(exiting == false)
				{
					sndManager.PlaySound(musicClip[currentClip].clip, true);
					Debug.Log("MusicClip: " + musicClip[currentClip].name);
				}
				
				// Backward iteration lets RemoveAt(i) run without shifting entries that have not
				// been visited yet.
				for(int i = arrows.Count - 1; i >= 0; --i)
				{
					Destroy(arrows[i].gameObject);
					arrows.RemoveAt(i);
				}

				screenDistFromTemp = new List<ArrowHit>();

				internalState = InternalState.Gameplay;
			}
			firstFrame = false;
		}
		if(internalState == InternalState.Tutorial3)
		{
			// Tutorial3 passes on the third hit in a row (hitInRow of 3 is greater than 2). It
			// then shows the second template row and turns on two-sided spawning.
			if(hitInRow > 2)
			{
				internalState = InternalState.Tutorial4;
				motivationalText.SetActive(false);
				usedSecondArrows = true;
				for(int i = 0; i < tutorial3Objects.Count; ++i)
					tutorial3Objects[i].SetActive(true);
			}
		}
		else
		{
			// Any state other than Tutorial3 zeroes the streak every frame, so hits made in other
			// states never accumulate.
			hitInRow = 0;
		}

		if(playing)
		{
			musicCurrentTime += Time.deltaTime;
			
			// Once the clock passes endTime the round ends, but the rest of this block still runs
			// for the current frame.
			if(musicCurrentTime > endTime)
			{
				//out minigame is done
				
				playing = false;
				sndManager.StopSound(musicClip[currentClip].clip);
				// Labels are filled in before the gameplay group is hidden and before
				// GameTutorial_Screen takes over.
				scoreLabel.GetComponent<Text>().text = "Score: " + ((int)score).ToString();
				numberOfExcellentsLabel.GetComponent<Text>().text = "Excellents: " + excellentCount.ToString();
				numberOfGreatsLabel.GetComponent<Text>().text = "Greats: " + greatCount.ToString();
				numberOfGoodsLabel.GetComponent<Text>().text = "Goods: " + goodCount.ToString();
				numberOfAlrightsLabel.GetComponent<Text>().text = "Alrights: " + alrightCount.ToString();
				numberOfBadsLabel.GetComponent<Text>().text = "Bads: " + badCount.ToString();
				
				for(int i = 0; i < gameplayObjects.Count; ++i)
					gameplayObjects[i].SetActive(false);
				for(int i = arrows.Count - 1; i >= 0; --i)
				{
					Destroy(arrows[i].gameObject);
					arrows.RemoveAt(i);
				}
				
				//send my badge awards?
				if(badCount <= 5)
					TriggerDiscoDunceAchievement();
				
				if(usedSecondArrows)
				{
					if(badCount <= 10)
						TriggerDiscoDuoAchievement();
					if(badCount <= 0)
						TriggerDiscoDeityAchievement();
				}

				//send the brain score
				SendBrainSkillScore();

				GetComponent<GameTutorial_Screen>().score = score;
				GetComponent<GameTutorial_Screen>().internalState = GameTutorial_Screen.InternalState.Scores;
			}
			// Remaining seconds, truncated toward zero. For example, an endTime of 82 with a clock
			// of 10.7 shows 71.
			timeText.GetComponent<Text>().text = "Time: " + ((int)(endTime - musicCurrentTime)).ToString();
			// Recomputed every frame, so speed, interval and multiplier follow the current score
			// and miss count.
			SetArrowSpeed();
			
			//Text animation
			if(fadeTimer > 0.0f)
			{
				FadeMotivationalText();
			}
			
			// The overshoot is dropped when the timer resets to 0, so at most one arrow spawns per
			// frame.
			arrowGenerateTimer += Time.deltaTime;
			if(arrowGenerateTimer > arrowGenerateTime)
			{
				CreateArrow();
				arrowGenerateTimer = 0;
			}
			
			// Backward loop so removals are safe. Each arrow climbs 10% of the screen height ×
			// arrowSpeed per second; at speed 3 and height 1000 that is 300 units per second.
			for(int i = arrows.Count - 1; i >= 0; --i)
			{
				Vector3 arrowLocalPos = arrows[i].gameObject.GetComponent<RectTransform>().localPosition;
				arrowLocalPos.y += Time.deltaTime * (Screen.height * 0.1f) * arrowSpeed;
				arrows[i].gameObject.GetComponent<RectTransform>().localPosition = arrowLocalPos;
				// Above 0.42 × height, past the Alright band's upper edge of 0.3575, the arrow
				// counts as a miss. Its sample uses the full screen height, which
				// SendBrainSkillScore turns into 10 / arrowSpeed seconds, for example 3.33 s at
				// speed 3.
				if(arrowLocalPos.y > Screen.height * 0.42f)
				{
					Destroy(arrows[i].gameObject);
					arrows.RemoveAt(i);
					
					Color textColor = motivationalText.GetComponent<Text>().color;
					textColor.a = 1.0f;
					motivationalText.GetComponent<Text>().color = textColor;
					fadeTimer = 1.0f;

					ArrowHit hit = new ArrowHit();
					hit.arrowDistFromTemplate = Screen.height;
					hit.arrowSpeed = arrowSpeed;
					screenDistFromTemp.Add (hit);

					motivationalText.GetComponent<Text>().text = "Miss";
					motivationalText.GetComponent<Text>().color = Color.red;
					badCount++;
					
					if(isTutorial)
					{
						hitInRow = 0;
					}
				}
			}
			
			//Score popups
			for(int i = 0; i < scorePopups.Count; ++i)
			{
				// The timer doubles as alpha, so a popup fades over one second before it is
				// destroyed.
				scorePopups[i].timer -= Time.deltaTime;
				if(scorePopups[i].timer < 0)
				{
					Destroy(scorePopups[i].gameObject);
					scorePopups.RemoveAt(i);
				}
				else
				{
					scorePopups[i].gameObject.GetComponent<Text>().text = ((int)(scorePopups[i].score)).ToString();
					Color textColor = scorePopups[i].gameObject.GetComponent<Text>().color;
					textColor.a = scorePopups[i].timer;
					scorePopups[i].gameObject.GetComponent<Text>().color = textColor;
				}
			}

			//Input detection
			if(arrows.Count > 0)
			{
				// Touches are read only while an arrow exists, so the touch path never reaches a
				// swipe handler with an empty list.
				if(Input.touches.Length > 0)
				{
					UpdateInput(Input.touches);
				}
			}
			
			//only handle keys in debug builds
			if(Debug.isDebugBuild)
			{
				//keyboard feedback here
				UpdateKeyboard();
			}
		}
		else if(internalState == InternalState.Tutorial2 || internalState == InternalState.Tutorial3 ||
		   		internalState == InternalState.Tutorial4 || internalState == InternalState.Tutorial5 ||
		   		internalState == InternalState.Tutorial6 || internalState == InternalState.TutorialPlay)
		{
			//Text animation
			if(fadeTimer > 0.0f)
			{
				// Tutorial states run the same fade, spawn and move steps as play, but with no
				// clock, difficulty change or score. Here arrows escape at 0.38 × height instead
				// of 0.42.
				FadeMotivationalText();
			}

			arrowGenerateTimer += Time.deltaTime;
			if(arrowGenerateTimer > arrowGenerateTime)
			{
				CreateArrow();
				arrowGenerateTimer = 0;
			}
			
			for(int i = arrows.Count - 1; i >= 0; --i)
			{
				Vector3 arrowLocalPos = arrows[i].gameObject.GetComponent<RectTransform>().localPosition;
				arrowLocalPos.y += Time.deltaTime * (Screen.height * 0.1f) * arrowSpeed;
				arrows[i].gameObject.GetComponent<RectTransform>().localPosition = arrowLocalPos;
				if(arrowLocalPos.y > Screen.height * 0.38f)
				{
					Destroy(arrows[i].gameObject);
					arrows.RemoveAt(i);

					Color textColor = motivationalText.GetComponent<Text>().color;
					textColor.a = 1.0f;
					motivationalText.GetComponent<Text>().color = textColor;
					fadeTimer = 1.0f;
					motivationalText.GetComponent<Text>().text = "Miss";
					motivationalText.GetComponent<Text>().color = Color.red;
					badCount++;
					
					if(isTutorial)
					{
						hitInRow = 0;
					}
				}
			}

			if(internalState == InternalState.Tutorial3 || internalState == InternalState.TutorialPlay)
			{
				//Input detection
				if(arrows.Count > 0)
				{
					// Input is taken only in Tutorial3 and TutorialPlay; in the other tutorial
					// states the arrows simply run past while popups are shown.
					if(Input.touches.Length > 0)
					{
						UpdateInput(Input.touches);
					}
					
					//only handle keys in debug builds
					if(Debug.isDebugBuild)
					{
						//keyboard feedback here
						UpdateKeyboard();
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes the score and various timing statistics and hands them as JSON to the tutorial screen.
	/// </summary>
	void SendBrainSkillScore()
	{
		// Converts each sample to seconds as distance ÷ (0.1 × height × speed), the time the arrow
		// needed to cover that distance. It then stores the list, its mean and its population
		// standard deviation. Example at height 1000 and speed 3: a hit 20 units above 0.3 ×
		// height gives 0.0667 s and an escaped arrow gives 3.333 s, so the mean is 1.7 and the
		// deviation 1.633.
		string data = string.Empty;
		DataPointStore dataPoint = new DataPointStore();
		
		//DataPoints are compiled from each time the player does a match
		dataPoint.timing = score.ToString();
		dataPoint.timeMissed = new List<string>();
		float avgTiming = 0.0f;
		for (int i = 0; i < screenDistFromTemp.Count; ++i)
		{
			//distance from the template divided by the speed the arrow was going
			float timeMiss= screenDistFromTemp[i].arrowDistFromTemplate / (Screen.height * 0.1f * screenDistFromTemp[i].arrowSpeed);
			dataPoint.timeMissed.Add (timeMiss.ToString());
			avgTiming += timeMiss;
		}
		// With no samples this is 0 divided by 0, so both the mean and the deviation come out as
		// NaN.
		avgTiming /= screenDistFromTemp.Count;
		dataPoint.avgResponceTime = avgTiming.ToString();
		
		//	Deviation = SquareRoot((sum of (xi-mean)2)/Number of reps).
		List<float> squaredDeviation = new List<float>();
		for (int i = 0; i < screenDistFromTemp.Count; ++i)
		{
			var timeMiss= screenDistFromTemp[i].arrowDistFromTemplate / (Screen.height * 0.1f * screenDistFromTemp[i].arrowSpeed);

			float squareValue = Mathf.Pow (timeMiss - avgTiming, 2.0f);
			squaredDeviation.Add (squareValue);
		}
		float sum = 0.0f;
		for (int i =0; i < squaredDeviation.Count; ++i)
		{
			sum += squaredDeviation[i];
		}
		// Divides by the sample count rather than count − 1, which gives the population form of
		// the deviation.
		float rootSquare = Mathf.Sqrt((sum)/squaredDeviation.Count);
		
		dataPoint.standardDeviation = rootSquare.ToString ();
		
		//create our JSON data
		data = JsonMapper.ToJson(dataPoint);

		// The result is only stored on GameTutorial_Screen.jsonData; this method sends nothing by
		// itself.
		GetComponent<GameTutorial_Screen>().jsonData = data;
	}

	void TriggerDiscoDunceAchievement()
	{
	}

	void TriggerDiscoDuoAchievement()
	{
	}

	void TriggerDiscoDeityAchievement()
	{
	}

	public override void EndGUI(){}
	/// <summary>
	/// Immediate-mode pass that drives the tutorial. Each state draws a coach popup, and a click on
	/// it (DoCoachPopup returning true) moves internalState on. Tutorial3 is left only through
	/// Update's streak check.
	/// </summary>
	public override void DoGUI()
	{
		// Keeps any coach object turned to 210 degrees around y, and writes the rotation only when
		// it differs.
		if(coachObject!=null)
		{
			if(coachObject.transform.localEulerAngles.y != 210)
				coachObject.transform.localEulerAngles = new Vector3(0, 210, 0);
		}

		// Hex colour inserted into the rich-text color tags of the tap prompts; MCP.isJunior
		// selects which one is used.
		string tutorialColorString = MCP.isJunior ? "FFFF00" : "F20063";

		switch(internalState)
		{
		case InternalState.Tutorial:
			string tutorialText = "Dance Fever uses touch to play.\n\n<color=#" + tutorialColorString + "> Tap here </color> to start the tutorial";
						
			if(DoCoachPopup(new Rect(Screen.width * 0.45f, Screen.height * 0.675f, 
			                         Screen.width * 0.2f, Screen.height * 0.35f), Screen.height * 0.72f, tutorialText))
			{
				internalState = InternalState.Tutorial2;
			}
			break;
		case InternalState.Tutorial2:
			string tutorial2Text = "First, look at the arrows flying up the screen. When these line up with the templates at the top of the screen, press the key in that direction or click and drag the mouse in that direction.\n\n<color=#" + tutorialColorString + "> Click here </color> to continue";
			tutorial2Text = "First, look at the arrows flying up the screen. When these line up with the templates at the top of the screen, swipe in that direction.\n\n<color=#" + tutorialColorString + "> Tap here </color> to continue";

			if(DoCoachPopup(new Rect(Screen.width * 0.35f, Screen.height * 0.55f, 
			                         Screen.width * 0.25f, Screen.height * 0.3f), Screen.height * 0.72f, tutorial2Text))
			{
				internalState = InternalState.Tutorial3;
				// The banner is switched on as the player's first try begins.
				motivationalText.SetActive(true);
			}
			break;
		case InternalState.Tutorial3:
			string tutorial3Text = "Give it a try! Just press the key in the matching direction or click and drag the mouse in the matching direction. Match 3 in a row to continue.";
			tutorial3Text = "Give it a try! Just swipe in the matching direction. Match 3 in a row to continue.";
			DoCoachPopup(new Rect(Screen.width * 0.45f, Screen.height * 0.675f, 
			                      Screen.width * 0.2f, Screen.height * 0.35f), Screen.height * 0.72f, tutorial3Text);
			break;
		case InternalState.Tutorial4:
			string tutorial4Text = "Good job! If you're on a roll, arrows will also start coming up the other side of the screen.\n\n<color=#" + tutorialColorString + "> Click here </color> to continue";
			tutorial4Text = tutorial4Text.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.35f), Screen.height * 0.72f, tutorial4Text))
			{
				// Turns off the two-sided spawning that Update enabled on entering Tutorial4, so
				// practice arrows come only on the first row.
				usedSecondArrows = false;
				internalState = InternalState.Tutorial5;
			}
			break;
		case InternalState.Tutorial5:
			string tutorial5Text = "\nEnjoy your practice! Remember to press \'Play\' when you are ready for the real thing.\n\n\n";
			tutorial5Text = tutorial5Text.Replace("Click", "Tap");
			// The popup height is measured from the text with the MainLabelLeft style, and the
			// buttons below are placed just under that height.
			DoCoachPopupNoButton(new Rect(Screen.width * 0.45f, Screen.height * 0.6f, Screen.width * 0.2f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(tutorial5Text), Screen.width * 0.2f)), Screen.height * 0.72f, tutorial5Text);
			
			// The Practice and Play buttons are drawn only while MCP.coachIsUp is set.
			if(MCP.coachIsUp)
			{
				if(DoButton(new Rect(Screen.width * 0.475f, Screen.height * 0.45f + GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(tutorial5Text), Screen.width * 0.2f), Screen.width * 0.1f, 
				               Screen.height * 0.05f), "Practice", "MainButton", true))
				{
					internalState = InternalState.Tutorial6;
				}
			
				if(DoButton(new Rect(Screen.width * 0.6f, Screen.height * 0.45f + GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(tutorial5Text), Screen.width * 0.2f), Screen.width * 0.1f, 
				            Screen.height * 0.05f), "Play", "MainButton", true))
				{
					// Starts a round straight from the tutorial: it resets the tallies, fixes the
					// round length and shows the HUD without the tutorial4 group. It also starts
					// the track and clears arrows and samples.
					internalState = InternalState.Gameplay;
					playing = true;
					isTutorial = false;
					usedSecondArrows = true;
					excellentCount = 0;
					greatCount = 0;
					goodCount = 0;
					alrightCount = 0;
					badCount = 0;
					SetArrowGenerateTime();
					
					for(int i = 0; i < menuObjects.Count; ++i)
						menuObjects[i].SetActive(false);
					for(int i = 0; i < tutorial4Objects.Count; ++i)
						tutorial4Objects[i].SetActive(false);
					for(int i = 0; i < gameplayObjects.Count; ++i)
						gameplayObjects[i].SetActive(true);
						
					if(!usedSecondArrows)
					{
						secondLeftArrowTemplate.SetActive(false);
						secondUpArrowTemplate.SetActive(false);
						secondDownArrowTemplate.SetActive(false);
						secondRightArrowTemplate.SetActive(false);
					}
					
					if(maleAvatar)
					{
						gwynObject.SetActive(false);
					}
					else
					{
						chuckObject.SetActive(false);
					}
					
					if(exiting == false)
					{
						sndManager.PlaySound(musicClip[currentClip].clip, true);
					}
					
					for(int i = arrows.Count - 1; i >= 0; --i)
					{
						Destroy(arrows[i].gameObject);
						arrows.RemoveAt(i);
					}
					
					screenDistFromTemp = new List<ArrowHit>();
				}
			}
			break;
		case InternalState.Tutorial6:
			string tutorial6Text = "Enjoy you practice! Remember to press \'Play\' when you are ready for the real thing.\n\n<color=#" + tutorialColorString + "> Click here </color> to begin your practice";
			tutorial6Text = tutorial6Text.Replace("Click", "Tap");
			if(DoCoachPopup(new Rect(Screen.width * 0.45f, Screen.height * 0.625f, Screen.width * 0.2f, Screen.height * 0.35f), Screen.height * 0.72f, tutorial6Text))
			{
				motivationalText.SetActive(true);
				internalState = InternalState.TutorialPlay;
			}
			break;
		case InternalState.TutorialPlay:
			// Back button: hides the banner and returns to the Tutorial5 choice between Practice
			// and Play.
			if(DoButton(new Rect(Screen.width * 0.8f, Screen.height * 0.92f, Screen.width * 0.1f, Screen.height * 0.1f), toggleUp, "BackPanelCyan", true))
			{
				motivationalText.SetActive(false);
				internalState = InternalState.Tutorial5;
			}
			break;
		}
	}
	
	/// <summary>
	/// Tutorial flow runs Tutorial, Tutorial2, Tutorial3, Tutorial4, then Tutorial5. From Tutorial5
	/// the player goes to Gameplay, or to Tutorial6 and TutorialPlay, which loops back to
	/// Tutorial5. This class never sets its own Scores value.
	/// </summary>
	enum InternalState
	{
		Menu,
		Tutorial,
		Tutorial2,
		Tutorial3,
		Tutorial4,
		Tutorial5,
		Tutorial6,
		TutorialPlay,
		Gameplay,
		Scores
	}
	/// <summary>
	/// Marks the screen as exiting and stops any track that is still playing. The null check covers
	/// destruction before Start has built musicClip.
	/// </summary>
	public void OnDestroy()
	{
		exiting = true;
		
		if(musicClip != null)
		{
			foreach(MusicClip clip in musicClip)
			{
				if( MenuScreen.sndManager != null && MenuScreen.sndManager.IsSoundPlaying(clip.clip) )
				{
					MenuScreen.sndManager.StopSound(clip.clip);
				}
			}
		}
	}
}
