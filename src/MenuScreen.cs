/*
 * Provides the shared base for the app's immediate-mode GUI screens: Init loads the textures,
 * sounds, skins and colours, finds or creates the single SoundManager and picks the active coach
 * model under the avatar camera. Each OnGUI call applies the static skin and the side-menu matrix,
 * rebuilds font sizes and popup rectangles whenever the screen width changes, then calls the
 * subclass's DoGUI followed by EndGUI. UpdateScreen eases positionVec toward the open or closed
 * offset and rebuilds the static trsMatrix, so the whole screen slides while DoSideGizmo draws the
 * menu panel under that matrix. Static state is shared by every screen: the popup flag that turns
 * the DoButton helpers into inert boxes, the open/closed menu flags, and the lastMenuScreen scene
 * stack that LoadMenu pushes and Back pops. Init must run before any drawing or button helper,
 * since sndManager, the skins and every texture come from it; the Make* methods build uGUI objects
 * from the same skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public abstract class MenuScreen : MonoBehaviour
{
	// Message to be played in the help popup
	[SerializeField]
	protected TextAsset helpPopupText;

	/// <summary>
	/// Starts true and is cleared by EndGUI once DoHelpPopUp reports done, so each screen instance
	/// tries its help popup at most once.
	/// </summary>
	protected bool showHelp = true;

	// Stop people being bother by help popups all the time
	[SerializeField]
	protected bool isHelpEnabled = true;

	// Temporary flag to keep track of what the player wants to do
	protected bool tempRequestHelp = false;

	// Flag set be the player to tell us whether or not they want help popups from now on
	[SerializeField]
	protected bool requestHelp = false;

	protected bool hasSentData = false;

	// The types of popups this will display
	public enum PopUpType
	{
		/// <summary>
		/// DoPopUpBox uses the large window for firstLaunch, doInsight, suggestInsight,
		/// largeNotification and achievement; every other value uses the default window.
		/// </summary>
		firstLaunch,
		doInsight,
		suggestInsight,
		notification,
		warning,
		critical,
		friend,
		/// <summary>
		/// Besides choosing a popup layout, these values pick the opening sound in DoPopUpBox:
		/// zingbitearned plays popUpCash, notenoughzingbits plays negative, and the rest play
		/// popUpOpen.
		/// </summary>
		zingbitearned,
		zingbitspent,
		notenoughzingbits,
		demoOrTrialPurchaseAttempt,
		helpPopup,
		largeNotification,
		achievement,
		buddySystem,
		zingBooster
	}

	/// <summary>
	/// Kept as the inverse of maximize by every toggle in DoSideGizmo; UpdateScreen only eases the
	/// menu back to zero while it is set.
	/// </summary>
	protected bool minimize = true;
	[SerializeField]
	protected Vector2 bubblePointerOffset = new Vector2(19f, 0f);
	/// <summary>
	/// Current slide offset of the screen content; only x is animated, and UpdateScreen bakes it
	/// into trsMatrix as a translation.
	/// </summary>
	protected Vector3 positionVec;
	protected Texture popOutMenuButtonImage;
	protected Texture menuIconHome;
	protected Texture sideGizmoBackground;
	protected Texture menuIconHelp;
	protected Texture menuIconAbout;
	protected Texture menuIconSettings;
	protected Texture menuIconStore;
	protected Texture menuIconZing;
	protected Texture menuIconHistory;
	protected Texture menuIconContact;
	protected Texture menuIconLogout;
	protected Texture backButtonImage;
	protected Texture backButtonImageOverride;
	protected Texture fadeBackground;
	protected Texture popupBubblePointer;
	private Texture popupBubbleLeft;
	protected Texture tickBoxIcon;
	protected Texture tickBoxCheckIcon;
	protected static Texture news_infoImage;
	protected static Texture news_alertImage;
	protected static Texture news_criticalImage;
	protected Texture fullScreen_icon;
	protected Texture exitFullScreen_icon;
	protected Texture fullScreen_iconOverride;
	protected Texture exitFullScreen_iconOverride;
	private Texture zingbit_image;
	protected Texture bulletArrowImage;
	protected Texture bulletCircleImage;
	protected Texture guidedArrowTex;
	protected Texture2D mouseHandSelect;
	protected Texture2D mouseHandNormal;
	protected Sprite menuBackground;
	protected Sprite buttonBackground;
	protected Sprite tickBoxIconSprite;
	protected Sprite tickBoxCheckIconSprite;

	/// <summary>
	/// Shared by all screens, so a slide started on one screen carries into the next unless it is
	/// reset; OnGUI and DoSideGizmo apply it as GUI.matrix.
	/// </summary>
	protected static Matrix4x4 trsMatrix = Matrix4x4.identity;
	/// <summary>
	/// True while the side menu is open; Init and the logout and home paths reset it to false.
	/// </summary>
	protected static bool maximize = false;

	/// <summary>
	/// Set by every popup method while it draws and cleared when a closing button is pressed;
	/// ArePopupsVisible reads it to block ordinary buttons on all screens.
	/// </summary>
	[SerializeField]
	protected static bool isPopUpVisible = false;
	/// <summary>
	/// Chooses which side the menu lives on; Init always sets it true, placing the panel off the
	/// right edge and the back button at top-left.
	/// </summary>
	protected static bool widgetRight = true;

	/// <summary>
	/// Every button and checkbox helper adds one when the mouse is inside its rect; the helpers
	/// here only increment it.
	/// </summary>
	protected int mouseOverCount = 0;

	/// <summary>
	/// Width is zero until the first OnGUI, which forces the sizing block to run once; afterwards
	/// the block runs again only when Screen.width changes.
	/// </summary>
	private Rect baseScreenSize;

	/// <summary>
	/// X of the menu panel's right edge in unscaled coordinates: 0 when the menu sits on the left,
	/// Screen.width * 1.25 when it sits on the right.
	/// </summary>
	protected static float anchorX;

	/// <summary>
	/// Scene stack for the back button: LoadMenu pushes the scene being left, Back pops the top,
	/// and loading Main_Screen_Blank clears it.
	/// </summary>
	public static List<string> lastMenuScreen = new List<string> ();

	/// <summary>
	/// DoSideGizmo writes both each frame, saving the previous value first, so code elsewhere can
	/// detect the menu opening or closing between frames.
	/// </summary>
	public static bool isSideGizmoVisible = false;
	public static bool prevIsSideGizmoVisible = false;

	protected float _fontSize;
	protected float _fontSize_Small;
	protected float _fontSize_Large;
	protected float _fontSize_xLarge;

	/// <summary>
	/// Divisor for the base font size; on a 1080-pixel-tall 16:9 screen 1080 / 27 gives 40 before
	/// the aspect scaling.
	/// </summary>
	private float Ratio = 27f;

	/// <summary>
	/// Raised when a repeat button fires and cleared 0.125 s later by RepeatButtonToggle, which
	/// throttles held repeat buttons.
	/// </summary>
	protected bool repeatButtonToggle;
	protected bool comingFromIdle = false;

	protected Texture chuckAvatar;
	protected Texture lucyAvatar;
	/// <summary>
	/// Static and read from PlayerPrefs in Init; DoBuddyPopup uses it to choose between the two
	/// avatar textures and the two display names.
	/// </summary>
	protected static bool maleAvatar = true;

	private Font defaultFont;

	/// <summary>
	/// Recomputed in OnGUI as 0.45% of the screen height, e.g. 1080 * 0.0045 = 4.86 pixels, and
	/// used to offset icon drop shadows.
	/// </summary>
	protected float shadowOffset;
	protected Color shadowColor;

	/// <summary>
	/// Holds the caller's GUI.skin while DoSideGizmo draws with newZingSkin, so it can be restored
	/// at the end.
	/// </summary>
	private GUISkin skinCache;
	private GUISkin newZingSkin;

	public static AudioClip buttonClick;
	public static AudioClip moveIn;
	public static AudioClip moveOut;
	public static AudioClip negative;
	public static AudioClip popUpSpendCash;
	public static AudioClip open;
	public static AudioClip positive;
	public static AudioClip popUpOpen;
	public static AudioClip popUpCash;

	public GameObject canvas;
	public GameObject eventSystem;

	// In 3D mode, this is the active coach avatar object.
	protected GameObject coachObject;
	/// <summary>
	/// The avatar camera renders into this screen-sized texture, which the coach methods then draw
	/// full-screen with GUI.DrawTexture.
	/// </summary>
	private RenderTexture coachRendTex;

	protected Color colorZingMagenta;
	protected Color colorZingGreen;
	protected Color colorZingCyan;
	protected Color colorZingOrange;
	protected Color colorZingPurple;
	protected Color colorZingLightCyan;

	protected Rect defaultPopUpWindow;
	protected Rect largePopUpWindow;

	/// <summary>
	/// Makes the popup opening sound play only on the first frame a popup is drawn; each closing
	/// button clears it for the next popup.
	/// </summary>
	private bool popUpLaunched;

	private bool helpPopUpLaunched;

	/// <summary>
	/// Static so that every screen shares one skin; OnGUI may replace it with a different asset
	/// when the width changes or a theme is set.
	/// </summary>
	public static GUISkin skin;
	public static GameObject soundManager;
	public static SoundManager sndManager;

	/// <summary>
	/// Set by the two-button popups: false when the confirm button closed the popup, true when
	/// Cancel or Dismiss did; hasPopUpBeenCanceled exposes it.
	/// </summary>
	public bool popUpCanceled;

	/// <summary>
	/// Touch state for HandleTouch and HandleTouchScroll: velocities captured when a finger lifts
	/// decay to zero over inertiaDuration seconds.
	/// </summary>
	private Touch touch;
	private float scrollVelocityY;
	private float scrollVelocityX;
	private float timeTouchPhaseEnded;
	private float inertiaDuration = 3f;

	public class TouchScroll
	{
		public float scrollVelocityY;
		public float scrollVelocityX;
		public float timeTouchPhaseEnded;
		public float inertiaDuration = 3f;
	}

	/// <summary>
	/// Callback type for the uGUI MakeButton overloads, which run a list of these in order on each
	/// click.
	/// </summary>
	public delegate void MyVoidFunc();

	/// <summary>
	/// Actions the first MakeButton overload's click listener switches on; menuName supplies the
	/// scene name for LoadLevel and the address for OpenUrl.
	/// </summary>
	public enum CommonTasks
	{
		DestroyParent = 0,
		LoadLevel = 1,
		MakePopup = 2,
		OpenUrl = 3
	}

	/// <summary>
	/// Written by HandleTouch and HandleTouchScroll; subclasses are expected to feed it to their
	/// scroll views.
	/// </summary>
	public Vector2 scrollPosition;

	public enum BulletType
	{
		Circle = 0,
		Arrow = 1
	}

	/// <summary>
	/// The coach rises from minCoachPos to maxCoachPos in AnimateCoachUp and falls back in
	/// AnimateCoachDown; ShowAndMoveAvatar replaces maxCoachPos with the height it is given.
	/// </summary>
	private float coachPositionY;
	private float maxCoachPos = -1.81f;
	private float minCoachPos = -2.71f;
	private float animCoachTimer;
	private float sideGizmoOffsetY;
	private float sideGizmoHeight;
	public static AudioListener audioListener;

	/// <summary>
	/// Static gate for the hamburger button drawn while the menu is closed; Init sets it true and
	/// EnableFullScreenButton changes it.
	/// </summary>
	private static bool allowFullScreenToggle = false;

	/// <summary>
	/// Subclasses draw their content here; OnGUI calls it after the skin, matrix and font sizes are
	/// set and before EndGUI.
	/// </summary>
	public abstract void DoGUI();

	public void Init()
	{
		// Row height of the side menu, e.g. 1920 * 0.024 * 2.5 = 115.2 pixels on a 1920-wide
		// screen.
		sideGizmoHeight = Screen.width * 0.024f * 2.5f;
		// Resets the static menu state so each newly initialised screen starts with the menu
		// closed on the right and the full-screen toggle allowed.
		GUI.matrix = Matrix4x4.identity;
		maximize = false;
		widgetRight = true;
		shadowColor = new Color (0f, 0f, 0f, 0.65f);
		allowFullScreenToggle = true;

		// Loads the localisation text only when running in the editor.
		if (Application.isEditor) {
			MCP.LoadTextResources ("Localization/ZingUp_EN_Universal_JH");
		}

		// Set up the audio listener component.
		// First we check to see if one already exists. If not,
		// then we add the component.
		if (MCP.userInfo == null) {
			// The AudioListener is added only while no user info is loaded; an existing listener
			// on this object is reused rather than duplicated.
			audioListener = gameObject.GetComponent<AudioListener> ();
			if (audioListener == null) {
				audioListener = gameObject.AddComponent<AudioListener> ();
			}
		}

		// Set up the SoundManager.
		// We first look for a currently instantiated SoundManager since
		// we only want one static one to exist. If we can't find one,
		// then we need to create it.

		soundManager = GameObject.FindGameObjectWithTag ("SoundManager");
		// Looks the manager up by tag so that one instance is shared across screens; the prefab is
		// instantiated only when none is found.
		if (soundManager != null) {
			Debug.Log ("Found existing SoundManager");
			sndManager = soundManager.GetComponent<SoundManager> ();

		} else {
			Debug.Log ("No SoundManager object found creating SoundManager instance");
			// Renaming drops Unity's "(Clone)" suffix from the instance name.
			soundManager = Instantiate (Resources.Load ("SoundManager")) as GameObject;
			soundManager.name = "SoundManager";
			sndManager = soundManager.GetComponent<SoundManager> ();

		}

		// Check some player resource prefs to decide if we need to display any
		// help popups to them, and activate other needed features.
		requestHelp = false;
		// The help flag comes only from the member profile, where the string "1" enables it; no
		// user or profile leaves it false.
		if (MCP.userInfo != null && MCP.userInfo.memberProfile != null) {
			if (MCP.userInfo.memberProfile.isHelpEnabled == "1") {
				requestHelp = true;
			}
		} 
		// The help popup's checkbox edits tempRequestHelp, so it starts at the stored preference
		// and is committed only on Dismiss.
		tempRequestHelp = requestHelp;

		// Load settings and resources
		if (MCP.isJunior) {
			// Junior mode swaps in its own help, contact and logout icons, zingbit image, bubble
			// pointer and menu background.
			menuIconHelp = Resources.Load ("GUI/NewGUI/menu_icon_help") as Texture;
			menuIconContact = Resources.Load ("JrAssets/GUI/icon_contact") as Texture;
			menuIconLogout = Resources.Load ("GUI/NewGUI/menu_icon_logout") as Texture;
			zingbit_image = Resources.Load ("JrAssets/GUI/icon_zingbit") as Texture;

			popupBubblePointer = Resources.Load ("GUI/speechbubble_pointer_jr") as Texture;

			sideGizmoBackground = Resources.Load ("GUI/LL_Purple") as Texture;
			moveOut = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_MoveInJr") as AudioClip;
			moveIn = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_MoveOutJr") as AudioClip;
		} else {
			sideGizmoBackground = Resources.Load ("GUI/LL_Blue") as Texture;
			menuIconHelp = Resources.Load ("GUI/NewGUI/menu_icon_help") as Texture;
			menuIconContact = Resources.Load ("GUI/menuicon_contact") as Texture;
			menuIconLogout = Resources.Load ("GUI/NewGUI/menu_icon_logout") as Texture;
			zingbit_image = Resources.Load ("GUI/zingbit_icon") as Texture;

			popupBubblePointer = Resources.Load ("GUI/speechbubble_pointer") as Texture;

			moveOut = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_MoveInJr") as AudioClip;
			moveIn = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_MoveOutJr") as AudioClip;
		}
			
		// Assets shared by both modes are loaded after the mode-specific ones.
		popOutMenuButtonImage = Resources.Load ("GUI/NewGUI/menu_icon") as Texture;
		backButtonImage = Resources.Load ("GUI/NewGUI/backArrow") as Texture;

		fadeBackground = Resources.Load ("GUI/textbox_overlay") as Texture;

		menuIconHome = Resources.Load ("GUI/NewGUI/menu_icon_home") as Texture;
		menuIconAbout = Resources.Load ("GUI/NewGUI/menu_icon_about") as Texture;
		menuIconSettings = Resources.Load ("GUI/NewGUI/menu_icon_settings") as Texture;
		menuIconZing = Resources.Load ("GUI/NewGUI/menu_icon_sessions") as Texture;
		menuIconHistory = Resources.Load ("GUI/NewGUI/menu_icon_insfbk") as Texture;
		menuIconStore = Resources.Load ("GUI/NewGUI/menu_icon_store") as Texture;

		fullScreen_icon = Resources.Load ("GUI/NewGUI/fullscreen_enter") as Texture;
		exitFullScreen_icon = Resources.Load ("GUI/NewGUI/fullscreen_exit") as Texture;

		news_infoImage = Resources.Load ("news_info") as Texture;
		news_alertImage = Resources.Load ("news_alert") as Texture;
		news_criticalImage = Resources.Load ("news_critical") as Texture;

		bulletArrowImage = Resources.Load ("GUI/bullet_arrow") as Texture;
		bulletCircleImage = Resources.Load ("GUI/bullet_circle") as Texture;

		guidedArrowTex = Resources.Load ("GUI/guide_arrow") as Texture;

		mouseHandSelect = Resources.Load ("Cursor/zingcursor_hand") as Texture2D;
		mouseHandNormal = Resources.Load ("Cursor/zingcursor_arrow") as Texture2D;

		menuBackground = Resources.Load<Sprite> ("menu_bg_sprite") as Sprite;
		buttonBackground = Resources.Load<Sprite> ("GUI/NewStyles/mainButton_bg_sprite") as Sprite;

		tickBoxIcon = Resources.Load ("GUI/NewStyles/tickbox_bg") as Texture;
		tickBoxCheckIcon = Resources.Load ("GUI/NewStyles/tickbox_ticked") as Texture;
		tickBoxIconSprite = Resources.Load<Sprite> ("GUI/NewStyles/tickbox_bg_sprite") as Sprite;
		tickBoxCheckIconSprite = Resources.Load<Sprite> ("GUI/NewStyles/tickbox_ticked_sprite") as Sprite;

		buttonClick = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_ButtonClick") as AudioClip;
		negative = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_Negative") as AudioClip;
		popUpSpendCash = Resources.Load ("Audio/Default_Financial2") as AudioClip;
		open = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_Open") as AudioClip;
		positive = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_Positive") as AudioClip;
		popUpOpen = Resources.Load ("Audio/ZingUpGUISounds_Default/Default_Popup") as AudioClip;
		popUpCash = Resources.Load ("Audio/Default_Financial") as AudioClip;

		chuckAvatar = Resources.Load ("Chuck_Avatar") as Texture;
		lucyAvatar = Resources.Load ("Lucy_Avatar") as Texture;

		maleAvatar = true;
		// A stored value of exactly 1 selects the second avatar; a missing key or any other value
		// keeps maleAvatar true.
		if (PlayerPrefs.HasKey ("TodaysActivityVideoGender")) {
			if (PlayerPrefs.GetInt ("TodaysActivityVideoGender") == 1) {
				maleAvatar = false;
			}
		}

		// Prefabs that MakeCanvas instantiates when the scene has no Canvas or EventSystem of its
		// own.
		canvas = Resources.Load ("Prefabs/Canvas") as GameObject;
		eventSystem = Resources.Load ("Prefabs/EventSystem") as GameObject;

		// Each channel is divided by 256, so a channel written as 256 yields exactly 1.0.
		colorZingMagenta = new Color ((242f / 256f), (0f / 256f), (99f / 256f), 1f);
		colorZingGreen = new Color ((110f / 256f), (214f / 256f), (0f / 256f), 1f);
		colorZingCyan = new Color ((51f / 256f), (168f / 256f), (256f / 256f), 1f);
		colorZingOrange = new Color ((256f / 256f), (122f / 256f), (23f / 256f), 1f);
		colorZingPurple = new Color ((196f / 256f), (23f / 256f), (221f / 256f), 1f);
		colorZingLightCyan = new Color ((153f / 256f), (211f / 256f), (256f / 256f), 1f);

		// Font given to every uGUI Text created by MakeLabel and MakeButton unless a GUI style
		// supplies its own.
		defaultFont = Resources.Load ("GUI/Exo/Exo-SemiBoldItalic") as Font;

		// Only change our skin if we're using a custom theme
		if (MCP.userInfo != null && MCP.userInfo.memberProfile != null) {
			if (MCP.userInfo.memberProfile.themeIndex != null) {
				// themeIndex is parsed with int.Parse, so a non-numeric value throws here.
				MCP.GetTheme (int.Parse (MCP.userInfo.memberProfile.themeIndex));
			}
		}

		// Initialize our skin
		if (MCP.isJunior) {
			skin = Resources.Load ("GUI/NewZingSkinJr") as GUISkin;
		} else {
			skin = Resources.Load ("GUI/NewZingSkin") as GUISkin;
		}

		// Set up the popup windows
		defaultPopUpWindow = new Rect (Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);
		largePopUpWindow = new Rect (Screen.width * 0.15f, Screen.height * 0.2f, Screen.width * 0.7f, Screen.height * 0.6f);

		//Set up the global size variables;
		_fontSize =			Mathf.Min (Screen.width, Screen.height) / Ratio * (Screen.width / Screen.height / 1.77f);
		_fontSize_Small = 	Mathf.Min (Screen.width, Screen.height) / 36f * (Screen.width / Screen.height / 1.77f);
		_fontSize_Large =	Mathf.Min (Screen.width, Screen.height) / 19f * (Screen.width / Screen.height / 1.77f);
		_fontSize_xLarge =	Mathf.Min (Screen.width, Screen.height) / 10f * (Screen.width / Screen.height / 1.77f);

		// Set up the new zingskin
		skin = Resources.Load ("GUI/NewZingSkin") as GUISkin;
		// DoSideGizmo draws with newZingSkin, which follows the junior flag.
		newZingSkin = Resources.Load (MCP.isJunior ? "GUI/NewZingSkinJr" : "GUI/NewZingSkin") as GUISkin;

		// Set up the coach for 3D mode.
		if (coachRendTex == null) {
			// Screen-sized colour target with a 16-bit depth buffer for the avatar camera; created
			// once and reused.
			coachRendTex = new RenderTexture (Screen.width, Screen.height, 16);
		}

		// Here we search for the avatar camera in the scene. The avatar camera contains all of
		// the animated avatars, only one of which will be active at a time. We'll save that
		// active object to a memvar so we can animate it later.
		GameObject avatarCamera = GameObject.FindWithTag ("AvatarCamera") as GameObject;
		// The avatar camera holds every coach model as a child, so selecting a coach means
		// activating one child and hiding the rest.
		if (avatarCamera != null) {
			if (avatarCamera.GetComponent<Camera>() != null) {
				avatarCamera.GetComponent<Camera> ().targetTexture = coachRendTex;
				coachRendTex.name = "CoachRendTex";
			}

			// Find and reveal the selected coach
			if (coachObject == null) {
				// PlayerPrefs overrides the built-in coach name only when it holds a non-empty
				// string.
				string coachName = "cauc_f2_D";
				if (PlayerPrefs.HasKey ("CoachName")) {
					if (PlayerPrefs.GetString ("CoachName") != null && PlayerPrefs.GetString ("CoachName") != string.Empty) {
						coachName = PlayerPrefs.GetString ("CoachName");
					}
				}
				// The matching child is activated and placed at a fixed local position and
				// rotation; children on the Character layer that don't match are hidden, and
				// children on other layers are left as they are.
				for (int i = 0; i < avatarCamera.transform.childCount; i++) {
					if (avatarCamera.transform.GetChild (i).name == coachName) {
						avatarCamera.transform.GetChild (i).gameObject.SetActive (true);
						avatarCamera.transform.GetChild (i).gameObject.transform.localPosition = new Vector3 (-0.7f, -1.9f, 1.2f);
						avatarCamera.transform.GetChild (i).gameObject.transform.localEulerAngles = new Vector3 (0f, 120f, 0f);
						// Stored so the coach animation methods can move this model without
						// searching again.
						coachObject = avatarCamera.transform.GetChild (i).gameObject;
					} else {
						// Hide anyone who isn't selected
						if (avatarCamera.transform.GetChild (i).gameObject.layer == LayerMask.NameToLayer ("Character")) {
							avatarCamera.transform.GetChild (i).gameObject.SetActive (false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Enables or disables the full screen button... remember to set back on the Main Screen!
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
	public void EnableFullScreenButton(bool isEnabled)
	{
		// Static, so the setting outlives this screen until Init sets it back to true.
		allowFullScreenToggle = isEnabled;
	}

	public void HideAllAvatars()
	{
		// Clearing coachObject makes AnimateCoachUp search for the coach again, and clearing
		// MCP.coachIsUp makes the coach popups replay the rise animation.
		coachObject = null;		
		GameObject avatarCamera = GameObject.FindGameObjectWithTag ("AvatarCamera");
		if (avatarCamera != null) {
			foreach (Transform child in avatarCamera.transform) {
				// Only children on the Character layer are hidden; other children of the avatar
				// camera keep their state.
				if (child.gameObject.layer == LayerMask.NameToLayer ("Character")) {
					child.gameObject.SetActive (false);
				}
			}
		}
		MCP.coachIsUp = false;
	}

	/// <summary>
	/// Shows the and move avatar to the position given
	/// </summary>
	public void ShowAndMoveAvatar(bool male, Vector3 pos)
	{
		// Activates the selected coach at pos and makes pos.y the height AnimateCoachUp rises to.
		Debug.Log ("Showing and moving avatar");
		if (coachRendTex == null) {
			coachRendTex = new RenderTexture (Screen.width, Screen.height, 16);
		}
		GameObject avatarCamera = GameObject.FindGameObjectWithTag ("AvatarCamera") as GameObject;
		if (avatarCamera != null) {
			// The target texture is reassigned only when it differs, avoiding a redundant
			// assignment each call.
			if (avatarCamera.GetComponent<Camera> () != null && avatarCamera.GetComponent<Camera>().targetTexture != coachRendTex) {
				avatarCamera.GetComponent<Camera> ().targetTexture = coachRendTex;
				coachRendTex.name = "CoachRendTex";
			}
			string coachName = "cauc_f2_D";
			if (PlayerPrefs.HasKey ("CoachName")) {
				if (PlayerPrefs.GetString ("CoachName") != null && PlayerPrefs.GetString ("CoachName") != string.Empty) {
					coachName = PlayerPrefs.GetString ("CoachName");
				}
			}
			// The loop stops at the matching child, so Character-layer children listed after it
			// keep their current active state.
			foreach (Transform child in avatarCamera.transform) {
				if (child.name == coachName) {
					maxCoachPos = pos.y;
					child.gameObject.transform.localPosition = pos;
					child.gameObject.SetActive (true);
					coachObject = child.gameObject;
					break;
				} else {
					if (child.gameObject.layer == LayerMask.NameToLayer ("Character")) {
						child.gameObject.SetActive (false);
					}
				}
			}
		}
	}

	// This function handle touch screen input that we'll use to scroll around the screen
	// to see all of the content instead of just a part only.
	public void HandleTouch()
	{
		// Only a single-finger touch scrolls; any other count runs the inertia branch.
		if (Input.touchCount == 1) {
			touch = Input.touches [0];

			if (touch.phase == TouchPhase.Began) {

				scrollVelocityY = 0;
				scrollVelocityX = 0;
			} else if (touch.phase == TouchPhase.Stationary) {
			} else if (touch.phase == TouchPhase.Moved) {
				// Drag deltas are multiplied by 8, so a 10-pixel finger move scrolls 80 pixels.
				scrollPosition.x += touch.deltaPosition.x * 8;
				scrollPosition.y += touch.deltaPosition.y * 8;
			} else if (touch.phase == TouchPhase.Ended) {

				// Release velocity is the last frame's delta over its duration, truncated to an
				// int and multiplied by 4: a 10-pixel move in 0.016 s gives 625, then 2500 pixels
				// per second.
				scrollVelocityY = (int)( touch.deltaPosition.y / touch.deltaTime ) * 4;
				scrollVelocityX = (int)( touch.deltaPosition.x / touch.deltaTime ) * 4;
				timeTouchPhaseEnded = Time.time;
			}
		} else {
			if (scrollVelocityY != 0) {
				// t runs from 0 to 1 over inertiaDuration seconds after release, and Lerp fades
				// the velocity linearly to zero; with the 3 s default, one second after release
				// 2500 px/s has become about 1667.
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocityY = Mathf.Lerp (scrollVelocityY, 0, t);
				float frameVelocityX = Mathf.Lerp (scrollVelocityX, 0, t);

				scrollPosition.x += frameVelocityX * Time.deltaTime;
				scrollPosition.y += frameVelocityY * Time.deltaTime;

				// Once t reaches 1 both velocities are zeroed; inertia only runs while
				// scrollVelocityY is non-zero.
				if (t >= 1) {
					scrollVelocityY = 0;
				}
				if (t >= 1) {
					scrollVelocityX = 0;
				}
			}
		}
	}

	/// <summary>
	/// Touch-scroll for one rectangle, with the caller owning the velocity and position through ref
	/// parameters so several areas can scroll independently.
	/// </summary>
	public void HandleTouchRects(Rect rect, ref float timeTouch, ref Vector2 scrollVelocity, ref Vector2 scrollPosition)
	{
		if (Input.touchCount == 1) {
			touch = Input.touches [0];

			Vector3 touchPos = Input.touches [0].position;
			// Touch positions have their origin at the bottom-left while GUI rects use the
			// top-left, so y is flipped before the hit test; a touch at y = 100 on a 1080-high
			// screen becomes 980.
			touchPos.y = Screen.height - touchPos.y;

			if (rect.Contains (touchPos)) {
				if (touch.phase == TouchPhase.Began) {
					scrollVelocity.y = 0;
					scrollVelocity.x = 0;
				} else if (touch.phase == TouchPhase.Stationary) {
				} else if (touch.phase == TouchPhase.Moved) {
					// Horizontal drag is subtracted and vertical drag added, with the same 8x gain
					// as HandleTouch.
					scrollPosition.x -= touch.deltaPosition.x * 8;
					scrollPosition.y += touch.deltaPosition.y * 8;
				} else if (touch.phase == TouchPhase.Ended) {
					// The vertical release velocity is negated and neither velocity gets the 4x
					// factor HandleTouch applies.
					scrollVelocity.y = -(int)(touch.deltaPosition.y / touch.deltaTime);
					scrollVelocity.x = (int)(touch.deltaPosition.x / touch.deltaTime);
					timeTouchPhaseEnded = Time.time;
				}
			}
		} else {
			if (scrollVelocity.x != 0) {
				float t1 = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocity = Mathf.Lerp (scrollVelocityX, 0f, t1);

				scrollPosition.x -= frameVelocity * Time.deltaTime;

				if (t1 >= 1f) {
					scrollVelocity.x = 0f;
				}
			}

			if (scrollVelocity.y != 0) {
				float t2 = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocity = Mathf.Lerp (scrollVelocityY, 0f, t2);


				scrollPosition.y += frameVelocity * Time.deltaTime;

				if (t2 >= 1f) {
					scrollVelocity.y = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Handles the touch scroll.
	/// </summary>
	/// <returns>The touch scroll.</returns>
	/// <param name="scrollRect">Scroll rect.</param>
	public Vector2 HandleTouchScroll(Rect scrollRect)
	{
		// The scroll is applied to the scrollPosition field; the returned value stays the zero
		// vector built here.
		Vector2 scrollPositionTouch = new Vector2 ();

		// Do the scroll followup routine
		if (Input.touchCount != 1) {
			if (scrollVelocityY != 0) {
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float framVelocityY = Mathf.Lerp (scrollVelocityY, 0, t);
				float framVelocityX = Mathf.Lerp (scrollVelocityX, 0, t);

				scrollPosition.x += framVelocityX * Time.deltaTime;
				scrollPosition.y += framVelocityY * Time.deltaTime;

				if (t >= 1) {
					scrollVelocityY = 0;
				}

				if (t >= 1) {
					scrollVelocityX = 0;
				}
			}
		}

		// With no touches there is nothing else to do; with two or more, the first touch is still
		// read below.
		if (Input.touchCount == 0) {
			return scrollPositionTouch;
		}

		// Touch began.
		touch = Input.touches[0];

		if (touch.phase == TouchPhase.Began) {

			scrollVelocityY = 0;
			scrollVelocityX = 0;

			// Touch stationary 
		} else if (touch.phase == TouchPhase.Stationary) {

			// Touch moved
		} else if (touch.phase == TouchPhase.Moved) {
			// Unlike HandleTouch, drags here are applied 1:1 and the release velocity has no 4x
			// factor.
			scrollPosition.x += touch.deltaPosition.x;
			scrollPosition.y += touch.deltaPosition.y;

			// Touch ended 
			// Let the scrolling to flowup and down in a specific time
			// will need to know what time we stoped touching and frame at.
		} else if (touch.phase == TouchPhase.Ended) {

			scrollVelocityY = (int)(touch.deltaPosition.y / touch.deltaTime);
			scrollVelocityX = (int)(touch.deltaPosition.x / touch.deltaTime);
			timeTouchPhaseEnded = Time.time;
		}
		return scrollPositionTouch;
	}

	/// <summary>
	/// Callers need to run this every frame for the menu slide to progress, since positionVec only
	/// moves here.
	/// </summary>
	public void UpdateScreen()
	{
		// Check if we're running in the DebugBuild and
		// if we have the key command for printing global vars that we regularly
		// want to know about to figure out something goofy that may be going on
		// behind the GUI.
		if (Debug.isDebugBuild) {
			// In debug builds, P logs the popup flags and S logs the current scene name.
			if (Input.GetKeyDown (KeyCode.P)) {
				Debug.Log ("PopupVisible: " + isPopUpVisible.ToString () + " PopUpLaunched: " + popUpLaunched.ToString () + " HelpPopupLaunched: " + helpPopUpLaunched.ToString ());
			}

			if (Input.GetKeyDown (KeyCode.S)) {
				Debug.Log ("Current Scene: " + Application.loadedLevelName);
			}
		}
		// Lerp with factor deltaTime * 12.5 closes a fixed share of the remaining gap each frame:
		// at 60 fps about 21%. Lerp clamps the factor to 1, so at frame times above 0.08 s the
		// menu jumps straight to its target.
		if (!widgetRight) {
			if (maximize) {
				positionVec.x = Mathf.Lerp (positionVec.x, Screen.width * 0.25f, Time.deltaTime * 12.5f);
				trsMatrix.SetTRS (positionVec, Quaternion.identity, Vector3.one);
			} else if (minimize) {
				positionVec.x = Mathf.Lerp (positionVec.x, 0f, Time.deltaTime * 12.5f);
				trsMatrix.SetTRS (positionVec, Quaternion.identity, Vector3.one);
			}
		} else {
			if (maximize) {
				// With the menu on the right, opening shifts everything left by a quarter of the
				// screen (-480 on a 1920-wide screen) to reveal the panel past the right edge.
				positionVec.x = Mathf.Lerp (positionVec.x, -Screen.width * 0.25f, Time.deltaTime * 12.5f);
				trsMatrix.SetTRS (positionVec, Quaternion.identity, Vector3.one);
			} else if (minimize) {
				positionVec.x = Mathf.Lerp (positionVec.x, 0f, Time.deltaTime * 12.5f);
				trsMatrix.SetTRS (positionVec, Quaternion.identity, Vector3.one);
			}
		}
	}


	/// <summary>
	/// Draws the menu screen
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.skin 	= skin;
		// Everything DoGUI draws goes through trsMatrix, which is why the whole screen slides when
		// the menu opens.
		GUI.matrix 	= trsMatrix;

		// Some issues with the scaling of the text if it doesn't take it from the View Resolution...
		if ((baseScreenSize.width == 0) || (Screen.width != baseScreenSize.width)) {
			//Set up the popup windows
			defaultPopUpWindow = new Rect (Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);
			largePopUpWindow = new Rect (Screen.width * 0.15f, Screen.height * 0.2f, Screen.width * 0.7f, Screen.height * 0.6f);

			// This block runs on the first frame and whenever the width changes; a height-only
			// change doesn't trigger it. f starts as the box font and is replaced only by the
			// theme-6 branch.
			Font f = GUI.skin.box.font;
			// scaling normalises to a 1.77 aspect: 1920x1080 gives 1.7778 / 1.77 = 1.0044, so the
			// base size is 1080 / 27 * 1.0044 = 40.2, stored as 40 after the int casts below;
			// 1024x768 gives 768 / 27 * 0.753 = 21.4.
			float aspectRatio = (float)Screen.width / (float)Screen.height;
			float scaling = aspectRatio / 1.77f;
			if (MCP.isJunior) {
				_fontSize = Mathf.Min (Screen.width, Screen.height) / Ratio * scaling;
				_fontSize_Small = Mathf.Min (Screen.width, Screen.height) / 36f * scaling;
				_fontSize_Large = Mathf.Min (Screen.width, Screen.height) / 19f * scaling;
				_fontSize_xLarge = Mathf.Min (Screen.width, Screen.height) / 10f * scaling;
				skin = Resources.Load ("GUI/NewZingSkinJr") as GUISkin;
			} else {
				if (MCP.userInfo != null) {
					// themeIndex is parsed again on each resize; 0 and any other value besides 6
					// use the standard skin and divisors, while 6 loads a different skin and font
					// with larger heading and extra-large sizes (/10 and /2).
					if (int.Parse (MCP.userInfo.memberProfile.themeIndex) != 0) {
						if (int.Parse (MCP.userInfo.memberProfile.themeIndex) == 6) {
							_fontSize = Mathf.Min (Screen.width, Screen.height) / Ratio * scaling;
							_fontSize_Small = Mathf.Min (Screen.width, Screen.height) / 28f * scaling;
							_fontSize_Large = Mathf.Min (Screen.width, Screen.height) / 10f * scaling;
							_fontSize_xLarge = Mathf.Min (Screen.width, Screen.height) / 2f * scaling;
							f = Resources.Load ("GUI/EightBit/zx_spectrum-7_bold") as Font;
							skin = Resources.Load ("GUI/eightbit") as GUISkin;
						} else {
							_fontSize = Mathf.Min (Screen.width, Screen.height) / Ratio * scaling;
							_fontSize_Small = Mathf.Min (Screen.width, Screen.height) / 36f * scaling;
							_fontSize_Large = Mathf.Min (Screen.width, Screen.height) / 19f * scaling;
							_fontSize_xLarge = Mathf.Min (Screen.width, Screen.height) / 10f * scaling;
							skin = Resources.Load ("GUI/NewZingSkin") as GUISkin;
						}
					} else {
						_fontSize = Mathf.Min (Screen.width, Screen.height) / Ratio * scaling;
						_fontSize_Small = Mathf.Min (Screen.width, Screen.height) / 36f * scaling;
						_fontSize_Large = Mathf.Min (Screen.width, Screen.height) / 19f * scaling;
						_fontSize_xLarge = Mathf.Min (Screen.width, Screen.height) / 10f * scaling;
						skin = Resources.Load ("GUI/NewZingSkin") as GUISkin;
					}
				} 
				else {
					_fontSize = Mathf.Min (Screen.width, Screen.height) / Ratio * scaling;
					_fontSize_Small = Mathf.Min (Screen.width, Screen.height) / 36f * scaling;
					_fontSize_Large = Mathf.Min (Screen.width, Screen.height) / 19f * scaling;
					_fontSize_xLarge = Mathf.Min (Screen.width, Screen.height) / 10f * scaling;
					skin = Resources.Load ("GUI/NewZingSkin") as GUISkin;
				}
			}

			// The sizes are written into GUI.skin's styles, which changes the loaded skin asset in
			// memory for every screen that uses it.
			GUI.skin.textField.fontSize = (int)_fontSize;
			GUI.skin.textArea.fontSize = (int)_fontSize;
			GUI.skin.toggle.fontSize = (int)_fontSize;
			GUI.skin.label.fontSize = (int)_fontSize;
			GUI.skin.button.fontSize = (int)_fontSize;
			GUI.skin.box.fontSize = (int)_fontSize_Small;

			for (int i = 0; i < GUI.skin.customStyles.Length; i++) {
				// Ignore any Admin GUI styles
				if (GUI.skin.customStyles [i].name.Contains ("Admin"))
					continue;

				GUI.skin.customStyles [i].fontSize = (int)_fontSize;
				// The font held in f is forced onto the custom styles only when the user has a
				// theme name.
				if (MCP.userInfo != null && MCP.userInfo.themeName != null) {
					GUI.skin.customStyles [i].font = f;
				}
			}
			// Heading and small-label styles are fetched by name and given the large and small
			// sizes instead of the base size.
			GUI.skin.GetStyle ("Heading1CenterCyan").fontSize = (int)_fontSize_Large;
			GUI.skin.GetStyle ("Heading1CenterWhite").fontSize = (int)_fontSize_Large;
			GUI.skin.GetStyle ("Heading1CenterDarkBlue").fontSize = (int)_fontSize_Large;
			GUI.skin.GetStyle ("Heading1LeftWhite").fontSize = (int)_fontSize_Large;
			GUI.skin.GetStyle ("Heading2Left").fontSize = (int)_fontSize;
			GUI.skin.GetStyle ("SmallLabelLeft").fontSize = (int)_fontSize_Small;
			GUI.skin.GetStyle ("SmallLabelLeftCyan").fontSize = (int)_fontSize_Small;
			GUI.skin.GetStyle ("SmallLabelLeftWhite").fontSize = (int)_fontSize_Small;
			GUI.skin.GetStyle ("SmallLabelCenterWhite").fontSize = (int)_fontSize_Small;

			// Recording the width here keeps this block from running again until the width
			// changes.
			baseScreenSize = new Rect (0, 0, Screen.width, Screen.height);

			//Set up the popup windows
			defaultPopUpWindow = new Rect (Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);
			largePopUpWindow = new Rect (Screen.width * 0.15f, Screen.height * 0.2f, Screen.width * 0.7f, Screen.height * 0.6f);


			shadowOffset = Screen.height * 0.0045f;
		}

		// EndGUI must follow DoGUI, because it resets GUI.matrix so the help popup is drawn
		// without the menu slide.
		DoGUI ();
		EndGUI ();
	}

	public virtual void EndGUI()
	{
		// Later IMGUI code in this frame, including the help popup, draws in unshifted screen
		// coordinates.
		GUI.matrix = Matrix4x4.identity;

		// The help popup needs all three flags plus a help text asset; DoHelpPopUp returns true at
		// once, so showHelp is cleared on the first frame these conditions hold.
		if (showHelp && requestHelp && isHelpEnabled)
		{
			if(helpPopupText != null)
			{
				if(DoHelpPopUp())
				{
					showHelp = false;
				}
			}
		}
	}

	private string GetDayPostfix(int dayNumber)
	{
		// Matches on the exact day number only: 1, 2 and 3 get their own suffix and every other
		// value gets "th".
		switch (dayNumber) {
		case 1:
			return "st";
		case 2:
			return "nd";
		case 3:
			return "rd";
		default:
			return "th";
		}
	}

	private string GetMonthString(int monthNumber)
	{
		// Month numbers outside 1 to 12 fall through to "Jan".
		switch (monthNumber) {
		case 1:
			return "Jan";
		case 2:
			return "Feb";
		case 3:
			return "Mar";
		case 4:
			return "Apr";
		case 5:
			return "May";
		case 6:
			return "Jun";
		case 7:
			return "Jul";
		case 8:
			return "Aug";
		case 9:
			return "Sep";
		case 10:
			return "Oct";
		case 11:
			return "Nov";
		case 12:
			return "Dec";
		}
		return "Jan";
	}

	public string GetDateString(DateTime date)
	{
		// Builds "<day><suffix> <month abbreviation> <year>" with single spaces and no leading
		// zero on the day.
		string returnString = string.Empty;

		returnString += date.Day.ToString();
		returnString += GetDayPostfix (date.Day);
		returnString += " ";
		returnString += GetMonthString (date.Month);
		returnString += " ";
		returnString += date.Year.ToString ();

		return returnString;
	}

	public void DoTitleBar(string title, GUIStyle style)
	{
		GUIStyle myStyle = style;
		// In junior mode the passed style is ignored in favour of Heading1CenterWhite.
		if (MCP.isJunior) {
			myStyle = GUI.skin.GetStyle ("Heading1CenterWhite");
		}

		// The label is sized to the measured text and centred horizontally; its height is 5% of
		// the screen width. On a 1920-wide screen, a 400-pixel title sits at x = 960 - 200 = 760
		// with height 96.
		Rect titleTextArea = new Rect (Screen.width * 0.5f - myStyle.CalcSize(new GUIContent(title)).x * 0.5f, Screen.height * 0.0f, myStyle.CalcSize(new GUIContent(title)).x, Screen.width * 0.05f);
		GUI.Label (titleTextArea, title, myStyle);
	}

	public void DoTitleBar(string title)
	{
		// Same layout as the overload above, with the style chosen by the junior flag.
		GUIStyle style = GUI.skin.GetStyle (MCP.isJunior ? "Heading1CenterWhite" : "Heading1CenterCyan");

		Rect titleTextArea = new Rect (Screen.width * 0.5f - style.CalcSize(new GUIContent(title)).x * 0.5f, Screen.height * 0.0f, style.CalcSize(new GUIContent(title)).x, Screen.width * 0.05f);
		GUI.Label (titleTextArea, title, style);
	}

	/// <summary>
	/// Draws the back button, the menu toggle and, while maximize is set, the slide-out menu panel
	/// with its navigation rows. Parts drawn under trsMatrix slide with the screen; the toggle
	/// buttons use the identity matrix so they stay fixed on screen. Insight scenes get none of it,
	/// and the caller's GUI.skin is restored at the end.
	/// </summary>
	public virtual void DoSideGizmo(bool enableHamburger = true)
	{
		// Returns before the skin is cached, so nothing needs restoring on this path.
		if (Application.loadedLevelName.Contains ("Insight_"))
			return;

		// Cache the skin
		skinCache = GUI.skin;
		GUI.skin = newZingSkin;

		// Process back button
		if (!widgetRight) {

			// Menu on the left: the panel's right edge is at x = 0 and the back button sits at the
			// top-right corner.
			anchorX = 0;
			if ((lastMenuScreen != null) && (Application.loadedLevelName != "Main_Screen" && Application.loadedLevelName != "Main_Screen_Blank")) {
				// Controls are drawn at half alpha while a popup is up; DoButton already refuses
				// clicks in that state.
				if (isPopUpVisible) {
					GUI.color = new Color (1f, 1f, 1f, 0.5f);
				} else {
					GUI.color = Color.white;
				}

				// On this scene the back arrow is tinted with a mode-specific colour, keeping the
				// half alpha while a popup is visible.
				if (Application.loadedLevelName == "NewTodaysActivityScreen") {
					float colorStrength = 1f;
					if (isPopUpVisible) {
						colorStrength = 0.5f;
					}					
					GUI.color = MCP.isJunior ? new Color (0.5333f, 0f, 0.5765f, colorStrength) : new Color (0.2f, 0.6588f, 1f, colorStrength);
				}

				GUI.DrawTexture (new Rect (Screen.width - Screen.width * 0.05f, Screen.height * 0.01f, Screen.width * 0.04f, Screen.width * 0.04f), backButtonImage);
				GUI.color = Color.white;
				if (DoButton (new Rect (Screen.width - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "TransparentButton", true)) {
					Back ();
				}
			}
		} else {
			// Menu on the right: the panel starts off-screen at anchorX - 0.25 * width =
			// Screen.width. On a 1920 screen anchorX is 2400, the panel starts at x = 1920, and a
			// full -480 slide brings it to x = 1440.
			anchorX = Screen.width + Screen.width * 0.25f;
			// No back button on the main screens; everywhere else it sits at the top-left and pops
			// the scene stack through Back.
			if ((lastMenuScreen != null) && (Application.loadedLevelName != "Main_Screen" && Application.loadedLevelName != "Main_Screen_Blank")) {
				if (isPopUpVisible) {
					GUI.color = new Color (1f, 1f, 1f, 0.5f);
				} else {
					GUI.color = Color.white;
				}

				if (Application.loadedLevelName == "NewTodaysActivityScreen") {
					float colorStrength = 1f;
					if (isPopUpVisible) {
						colorStrength = 0.5f;
					}					
					GUI.color = MCP.isJunior ? new Color (0.5333f, 0f, 0.5765f, colorStrength) : new Color (0.2f, 0.6588f, 1f, colorStrength);
				}

				GUI.DrawTexture (new Rect (Screen.width * 0.01f, Screen.height * 0.01f, Screen.width * 0.04f, Screen.width * 0.04f), backButtonImage);
				GUI.color = Color.white;
				if (DoButton (new Rect (0f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "TransparentButton", true)) {
					Back ();
				}
			}
		}

		// Process Menu Gizmos
		if (maximize) {	
			// The previous value is saved before the flag is set, so code reading both can tell
			// that the menu has just opened.
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = true;

			// The background and home icon are drawn under trsMatrix so they slide in with the
			// content; the matrix then returns to identity for the toggle button.
			GUI.matrix = trsMatrix;
			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.25f, 0f, Screen.width * 0.3f, Screen.height), sideGizmoBackground);
			// Home icon
			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 16f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconHome, ScaleMode.ScaleToFit);
			GUI.matrix = Matrix4x4.identity;
			// Close Button
			if (!widgetRight) {

				// The toggle works only while neither popup flag is set; the sound is moveIn when
				// closing and moveOut when opening, chosen before the flags flip.
				if (DoButton (new Rect (anchorX - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "TransparentButton", false) &&
				   !isPopUpVisible && !Graph_API.isPopUpVisible) {
					sndManager.PlayOneShotSound(maximize == true ? moveIn : moveOut, true);
					maximize = !maximize;
					minimize = !minimize;
				}
			} else {
				// Under the identity matrix this lands at 1.25w - 0.305w = 0.945w, the same spot
				// as the closed-state hamburger, so the button stays in place while the menu
				// slides.
				GUI.DrawTexture (new Rect (anchorX - (Screen.width * 0.25f + Screen.width * 0.055f), Screen.height * 0.02f, Screen.width * 0.04f, Screen.width * 0.04f), popOutMenuButtonImage);
				if (DoButton (new Rect (anchorX - (Screen.width * 0.25f + Screen.width * 0.065f), 0f, Screen.width * 0.065f, Screen.width * 0.06f), string.Empty, "TransparentButton", false) &&
				   !isPopUpVisible && !Graph_API.isPopUpVisible) {
					sndManager.PlayOneShotSound (maximize == true ? moveIn : moveOut, true);
					maximize = !maximize;
					minimize = !minimize;
				}
			}
			// The menu rows below are drawn under trsMatrix so they move with the panel.
			GUI.matrix = trsMatrix;
			// Only the admin row uses this offset; the other rows compute their y directly from
			// Screen.width * 0.024 * k measured up from a bottom margin of 6% of the height.
			sideGizmoOffsetY = Screen.height - (Screen.width*0.024f*18.5f + Screen.height*0.06f);

			// Admin Button
			if (MCP.userInfo != null) {
				if (MCP.userInfo.isMentor) {
					// Mentors get an admin row with two buttons, an icon-sized one and a labelled
					// one, and either opens the admin screen.
					if (DoButton (new Rect (anchorX - Screen.width * 0.23f, sideGizmoOffsetY, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, sideGizmoOffsetY, Screen.width * 0.33f, sideGizmoHeight), "ADMIN", "MainLabelLeftWhite", true)) {
						LoadMenu ("Admin_Screen");
					}
				}
			}

			sideGizmoOffsetY = Screen.height - (Screen.width * 0.024f * 16.5f + Screen.height * 0.06f);
			// Home Screen Button
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 16f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 16f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "HOME", "MainLabelLeftWhite", true)) {
				// On the main screens Home just closes the menu; elsewhere the matrix, visibility
				// flags and slide offset are reset first so the next scene starts with the menu
				// closed.
				if (Application.loadedLevelName == "Main_Screen" || Application.loadedLevelName == "Main_Screen_Blank") {
					maximize = !maximize;
					minimize = !minimize;
				} else {
					GUI.matrix = trsMatrix = Matrix4x4.identity;
					isSideGizmoVisible = prevIsSideGizmoVisible = false;
					positionVec.x = 0f;
					maximize = false;
					minimize = true;
					LoadMenu ("Main_Screen");
				}
			}

			// History and Report Button
			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f*13.5f + Screen.height*0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconHistory, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width * 0.024f * (2.5f);
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 13.5f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 13.5f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "ZINGUP REPORT", "MainLabelLeftWhite", true)) {
				// The report scene name follows the junior flag.
				LoadMenu (MCP.isJunior ? "InsightFeedbackReport_ScreenJr" : "InsightFeedbackReport_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width*0.024f*11f + Screen.height*0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconZing, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width * 0.024f * (2.5f);
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 11f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 11f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "ZING SESSIONS", "MainLabelLeftWhite", true)) {
				LoadMenu ("NewTodaysActivityScreen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height*0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconStore, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width*0.024f*(2.5f);
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 8.5f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "ZING STORE", "MainLabelLeftWhite", true)) {
				LoadMenu ("ZingStore_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 6f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconHelp, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width * 0.024f * 2.5f;
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 6f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 6f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "HELP", "MainLabelLeftWhite", true)) {
				LoadMenu ("FAQ_Screen");
			}

			// Settings Button
			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f*3.5f + Screen.height*0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconSettings, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width*0.024f*(2.5f);
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 3.5f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 3.5f + Screen.height*0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "SETTINGS", "MainLabelLeftWhite", true)) {
				LoadMenu ("Settings_Screen");
			}

			// Logout Button
			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 1f + Screen.height * 0.06f), Screen.width * 0.035f, Screen.width * 0.0325f), menuIconLogout, ScaleMode.ScaleToFit);
			sideGizmoOffsetY += Screen.width * 0.024f*(2.5f);
			if (DoButton (new Rect (anchorX - Screen.width * 0.226f, Screen.height - (Screen.width * 0.024f * 1f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), string.Empty, "MainLabelLeftWhite", true) || DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.height - (Screen.width * 0.024f * 1f + Screen.height * 0.06f), Screen.width * 0.3f, Screen.width * 0.0325f), "LOGOUT", "MainLabelLeftWhite", true)) {
				// Logout clears the login and message flags and closes the menu before tearing the
				// scene down.
				MCP.loginSuccess = MCP.loginCompleted = false;
				MCP.welcomeBackMessageTripped = false;
				MCP.hasDayTripped = false;
				maximize = false;
				trsMatrix = Matrix4x4.identity;
				// The object list is taken before the new camera is created, so the Destroy loop
				// below leaves that camera, its light and its BackgroundPlane in place.
				GameObject[] obj = GameObject.FindObjectsOfType<GameObject> ();
				GameObject objCam = new GameObject();
				objCam.AddComponent<Camera> ();
				objCam.AddComponent<Light> ().type = LightType.Directional;
				objCam.GetComponent<Light> ().intensity = 1.0f;
				objCam.GetComponent<Camera>().orthographic = true;
				objCam.GetComponent<Camera>().tag = "MainCamera";
				objCam.GetComponent<Camera>().transform.position = new Vector3 (0f, 0f, -10f);
				objCam.AddComponent<BackgroundPlane> ();
				foreach (GameObject child in obj) {
					Destroy (child);
				}
				// The splash scene name follows the junior flag.
				Application.LoadLevel (MCP.isJunior ? "SplashScreen_Jr" : "Splash_Screen");
			}

		} else {
			// Closed menu: the toggle is drawn under the identity matrix at a fixed screen
			// position.
			GUI.matrix = Matrix4x4.identity;
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = false;
			if (positionVec.x > -1f) {
				prevIsSideGizmoVisible = isSideGizmoVisible;
				isSideGizmoVisible = false;
			}
			if (!widgetRight) {
				// With the menu on the left, the closed-state toggle sits at anchorX, which is the
				// screen's left edge.
				if (DoButton (new Rect (anchorX - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "TransparentButton", false) &&
				    !isPopUpVisible && !Graph_API.isPopUpVisible) {
					sndManager.PlayOneShotSound (maximize == true ? moveIn : moveOut, true);
					maximize = !maximize;
					minimize = !minimize;
				}
			} else {

				if (isPopUpVisible) {
					GUI.color = new Color (1f, 1f, 1f, 0.5f);
				} else {
					GUI.color = Color.white;
				}

				if (Application.loadedLevelName == "NewTodaysActivityScreen") {
					float colorStrength = 1f;
					if (isPopUpVisible) {
						colorStrength = 0.5f;
					}					
					GUI.color = MCP.isJunior ? new Color (0.5333f, 0f, 0.5765f, colorStrength) : new Color (0.2f, 0.6588f, 1f, colorStrength);
				}

				// The hamburger is drawn only when both the static full-screen flag and the
				// caller's enableHamburger argument allow it.
				if (allowFullScreenToggle && enableHamburger) {
				
					GUI.DrawTexture (new Rect (Screen.width - Screen.width * 0.055f, Screen.height * 0.02f, Screen.width * 0.04f, Screen.width * 0.04f), popOutMenuButtonImage);
					GUI.color = Color.white;
					if (DoButton (new Rect (Screen.width - Screen.width * 0.065f, 0f, Screen.width * 0.065f, Screen.width * 0.06f), string.Empty, "TransparentButton", false) &&
						!isPopUpVisible && !Graph_API.isPopUpVisible) {
						sndManager.PlayOneShotSound (maximize == true ? moveIn : moveOut, true);
						maximize = !maximize;
						minimize = !minimize;
					}
				}
			}
			
			// The MENU heading below is drawn under trsMatrix: at anchorX - 0.22w it is off-screen
			// while closed on the right (1.03w) and slides in with the panel.
			GUI.matrix = trsMatrix;
		}

		GUI.Box (new	Rect (anchorX - Screen.width * 0.22f, Screen.height * 0.015f, Screen.width * 0.2f, Screen.width * 0.05f), "MENU", "Heading1LeftWhite");

		// Restore the original style to GUI.skin
		GUI.skin =  skinCache;
	}

	/// <summary>
	/// Older menu layout with rows stacked every 0.05 * width from the top; its Logout destroys the
	/// SoundManager component and goes to the login scene instead of tearing the scene down.
	/// </summary>
	public virtual void DoSideGizmoOld()
	{
		if (!widgetRight) {

			anchorX = 0;
			// Only Main_Screen suppresses the back button here; Main_Screen_Blank is not excluded.
			if ((lastMenuScreen != null) && (Application.loadedLevelName != "Main_Screen")) {
				GUI.Box (new Rect (Screen.width - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (Screen.width - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), backButtonImage)) {
					Back ();
				}
			}
		} else {

			anchorX = Screen.width + Screen.width * 0.25f;
			if ((lastMenuScreen != null) && (Application.loadedLevelName != "Main_Screen")) {
				GUI.Box (new Rect (0f, 0f, Screen.width*0.05f, Screen.width*0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (0f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), backButtonImage)) {
					Back ();
				}
			}
		}

		GUI.Box (new Rect (anchorX - Screen.width * 0.25f, 0f, Screen.width * 0.25f, Screen.height), string.Empty, "MainLabelCenter");
		// The header strip widens with the slide distance, capped at 20% of the width: on a 1920
		// screen fully open, 480 - 96 = 384, exactly the cap.
		GUI.Box (new Rect (anchorX - Screen.width * 0.25f, 0f, Mathf.Min (Screen.width * 0.2f, positionVec.magnitude - Screen.width * 0.05f), Screen.width * 0.05f), string.Empty, "MainLabelCenter");
		GUI.Box (new Rect (anchorX - Screen.width * 0.22f, 0f, Screen.width * 0.2f, Screen.width * 0.05f), "ZingUp", "MainLabelCenter");
		if (maximize) {	
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = true;

			GUI.matrix = Matrix4x4.identity;
			if (!widgetRight) {
				GUI.Box (new Rect (anchorX, 0f, Screen.width*0.05f, Screen.width*0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (anchorX, 0f, Screen.width * 0.05f, Screen.width * 0.05f), popOutMenuButtonImage, false) &&
				    !isPopUpVisible && !Graph_API.isPopUpVisible) {
					// The sound is chosen from the state before the toggle flips it.
					if (maximize) {
						sndManager.PlayOneShotSound (moveIn, true);
					} else if (minimize) {
						sndManager.PlayOneShotSound (moveOut, true);
					}
					maximize = !maximize;
					minimize = !minimize;
				}
			} else {
				GUI.Box (new Rect (anchorX - (Screen.width * 0.25f + Screen.width * 0.05f), 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (anchorX - (Screen.width * 0.25f + Screen.width * 0.05f), 0f, Screen.width * 0.05f, Screen.width * 0.05f), popOutMenuButtonImage, false) &&
				    !isPopUpVisible && !Graph_API.isPopUpVisible) {
					if (maximize) {
						sndManager.PlayOneShotSound (moveIn, true);
					} else if (minimize) {
						sndManager.PlayOneShotSound (moveOut, true);
					}
					maximize = !maximize;
					minimize = !minimize;
				}
			}
			GUI.matrix = trsMatrix;

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 2, Screen.width * 0.05f, Screen.width * 0.05f), menuIconHome, ScaleMode.ScaleToFit);
			// Each row has an icon-sized button and a labelled button, and either one triggers the
			// action.
			if (DoButton (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 2, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty) ||
			    DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 2, Screen.width * 0.33f, Screen.width * 0.05f), "Home", "MainLabelCenter", true)) {
				LoadMenu ("Main_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 3, Screen.width * 0.05f, Screen.width * 0.05f), menuIconSettings, ScaleMode.ScaleToFit);
			if (DoButton (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 3, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty) ||
			    DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 3, Screen.width * 0.33f, Screen.width * 0.05f), "Settings", "MainLabelCenter", true)) {
				LoadMenu ("Settings_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 4, Screen.width * 0.05f, Screen.width * 0.05f), menuIconHelp, ScaleMode.ScaleToFit);
			if (DoButton (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 4, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty) ||
			    DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 4, Screen.width * 0.33f, Screen.width * 0.05f), "Help", "MainLabelCenter", true)) {
				LoadMenu ("FAQ_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 5, Screen.width * 0.05f, Screen.width * 0.05f), menuIconContact, ScaleMode.ScaleToFit);
			if (DoButton (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 5, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty) ||
			    DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 5, Screen.width * 0.33f, Screen.width * 0.05f), "Contact", "MainLabelCenter", true)) {
				LoadMenu ("ContactZing_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 6, Screen.width * 0.05f, Screen.width * 0.05f), menuIconLogout, ScaleMode.ScaleToFit);
			if (DoButton (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 6, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty) ||
			    DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 6, Screen.width * 0.33f, Screen.width * 0.05f), "Logout", "MainLabelCenter", true)) {
				MCP.loginSuccess = false;
				// Destroys the SoundManager component, not its GameObject, and only when one is
				// set.
				if (sndManager != null)
					Destroy (sndManager);
				LoadMenu ("Login_Screen");
			}

			GUI.DrawTexture (new Rect (anchorX - Screen.width * 0.23f, Screen.width * 0.05f * 7, Screen.width * 0.05f, Screen.width * 0.05f), menuIconAbout, ScaleMode.ScaleToFit);
			// The About row has only the labelled button, with no separate icon button.
			if (DoButton (new Rect (anchorX - Screen.width * 0.18f, Screen.width * 0.05f * 7, Screen.width * 0.33f, Screen.width * 0.05f), "About", "MainLabelCenter", true)) {
				LoadMenu ("About_Screen");
			}
		} else {
			GUI.matrix = Matrix4x4.identity;
			prevIsSideGizmoVisible = isSideGizmoVisible;
			isSideGizmoVisible = false;
			if (positionVec.x > -1f) {
				prevIsSideGizmoVisible = isSideGizmoVisible;
				isSideGizmoVisible = false;
			}
			if (!widgetRight) {
				GUI.Box (new Rect (anchorX, 0f, Screen.width*0.05f, Screen.width*0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (anchorX, 0f, Screen.width*0.05f, Screen.width*0.05f), popOutMenuButtonImage, false) &&
				    !isPopUpVisible && !Graph_API.isPopUpVisible) {
					if (maximize) {
						sndManager.PlayOneShotSound (moveIn, true);
					} else if (minimize) {
						sndManager.PlayOneShotSound (moveOut, true);
					}
					maximize = !maximize;
					minimize = !minimize;
				}
			} else {
				GUI.Box (new Rect (Screen.width - Screen.width * 0.05f, 0f, Screen.width * 0.05f, Screen.width * 0.05f), string.Empty, "MainLabelCenter");
				if (DoButton (new Rect (Screen.width - Screen.width * 0.05f, 0f, Screen.width*0.05f, Screen.width*0.05f), popOutMenuButtonImage, false) &&
				    !isPopUpVisible && !Graph_API.isPopUpVisible) {
					if (maximize) {
						sndManager.PlayOneShotSound (moveIn, true);
					} else if (minimize) {
						sndManager.PlayOneShotSound (moveOut, true);
					}
					maximize = !maximize;
					minimize = !minimize;
				}
			}
			GUI.matrix = trsMatrix;
		}
	}

	/// <summary>
	/// A Button Function to be referenced for whenever a popup has launched that needs to play a variation
	/// on the button sound. This is for convenience now and will contain switches based on how the popup
	/// should respond to a button press.
	/// </summary>
	public bool DoPopUpButton(Rect rect, string text, bool sound = true)
	{
		// Popup buttons skip the ArePopupsVisible check that ordinary DoButton uses; the popup
		// methods set isPopUpVisible while drawing, so an ordinary button inside a popup could
		// never be clicked.
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		// Plays the positive sound rather than buttonClick; sound = false makes the button silent,
		// as the popup checkbox uses it.
		if (GUI.Button (rect, text)) {
			if (sound) {
				sndManager.PlayOneShotSound (positive, true);
			}
			return true;
		}
		return false;
	}

	public bool DoPopUpButton(Rect rect, string text, GUIStyle style, bool sound = true)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (GUI.Button (rect, text, style)) {
			if (sound) {
				sndManager.PlayOneShotSound (positive, true);
			}
			return true;
		}
		return false;
	}

	public bool DoPopUpButton(Rect rect, string text, GUIStyle style, PopUpType type, bool sound = true)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (GUI.Button (rect, text, style)) {
			// The zingbitspent type plays the spending sound; every other type plays positive.
			switch (type) {
			case PopUpType.zingbitspent:
				if (sound) {
					sndManager.PlayOneShotSound (popUpSpendCash, true);
				}
				break;
			default:
				if (sound) {
					sndManager.PlayOneShotSound (positive, true);
				}
				break;
			}

			return true;
		}

		return false;
	}

	public void PlayButtonClickSound()
	{
		// Depends on Init having set sndManager; before that this call has no manager to play
		// through.
		sndManager.PlayOneShotSound (buttonClick, true);
	}

	// A Button Function to be called in almost every
	// game, contains the necessary sound call.
	public bool DoButton(Rect rect, string text, GUIStyle style, bool sound = true)
	{
		// Counts the hover before the popup check, so hovering still counts while the button is
		// drawn inert.
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		// While any popup is visible the button is drawn as a plain box with the same content and
		// style, so the layout stays the same but no click is registered.
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, text, style)) {
				if (sound) {
					sndManager.PlayOneShotSound (buttonClick, true);
				}
				return true;
			}
		} else {
			GUI.Box (rect, text, style);
		}
		return false;
	}

	// A Button Function to be called in almost every
	// game, contains the necessary sound call.
	public bool DoButton(Rect rect, GUIStyle style)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, style)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} else {
			GUI.Box (rect, string.Empty, style);
		}
		return false;
	}

	// A Button Function to be called with a custom texture
	public bool DoButton(Rect rect, Texture tex, GUIStyle style, bool sound = true)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, tex, style)) {
				if (sound) {
					sndManager.PlayOneShotSound (buttonClick, true);
				}
				return true;
			}
		} else {
			GUI.Box (rect, tex, style);
		}
		return false;
	}

	// A Button Function to be called with a custom texture
	public bool DoButton(Rect rect, Texture tex, bool sound)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, tex)) {
				if (sound) {
					sndManager.PlayOneShotSound (buttonClick, true);
				}
				return true;
			}
		} else {
			GUI.Box (rect, tex);
		}
		return false;
	}

	// A Button Function to be called with a custom texture
	public bool DoButton(Rect rect, Texture tex)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, tex)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} else {
			// This overload draws just the texture when blocked, with no box behind it.
			GUI.DrawTexture (rect, tex);
		}
		return false;
	}

	// A Button Function to be called in almost every
	// game, contains the necessary sound call.
	public bool DoButton(Rect rect, string text)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, text)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} else {
			GUI.Box (rect, text);
		}			
		return false;
	}

	// A Button Funciton to be called in almost every game
	// contains the necessary sound and texture call.
	public bool DoButton(Rect rect, string text, Texture texture, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		// wordWrap is set on the caller's style and stays set after this call.
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			// On the click frame the method returns here, before the icon and label are drawn.
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture != null) {
			// The icon is a square 65% of the button height, centred horizontally 5% below the
			// top: a 200x100 button gets a 65x65 icon at (x + 67.5, y + 5), with the shadow copy
			// shifted by shadowOffset.
			Rect textureRect = new Rect (rect.x + rect.width * 0.5f - rect.height * 0.325f, rect.y + rect.height * 0.05f, rect.height * 0.65f, rect.height * 0.65f);
			Rect shadowRect = new Rect (textureRect);
			shadowRect.x += shadowOffset;
			shadowRect.y += shadowOffset;
			GUI.color = shadowColor;
			GUI.DrawTexture (shadowRect, texture, ScaleMode.ScaleToFit);

			GUI.color = Color.white;
			GUI.DrawTexture (textureRect, texture, ScaleMode.ScaleToFit);	
		}

		// The label is measured with the skin's style of the same name but drawn with textStyle,
		// and is centred at 80% of the button height.
		GUI.Label (new Rect (rect.x + rect.width * 0.5f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x * 0.5f, rect.y + rect.height * 0.8f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y * 0.5f, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y), text, textStyle);
		return false;
	}

	public bool DoButton(Rect rect, string text, Texture texture1, Texture texture2, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture1 != null) {
			Rect textureRect = new Rect (rect.x + rect.width * 0.5f - rect.height * 0.325f, rect.y + rect.height * 0.05f, rect.height * 0.65f, rect.height * 0.65f);
			Rect shadowRect = new Rect (textureRect);
			shadowRect.x += shadowOffset;
			shadowRect.y += shadowOffset;
			GUI.color = shadowColor;
			GUI.DrawTexture (shadowRect, texture1, ScaleMode.ScaleToFit);

			GUI.color = Color.white;
			GUI.DrawTexture (textureRect, texture1, ScaleMode.ScaleToFit);	
		} 

		if (texture2 != null) {
			// The second texture is half the icon's size and roughly centred on it: for a 100-high
			// button it is 32.5 square at (x + 83.25, y + 21.75).
			Rect textureRect = new Rect (rect.x + rect.width * 0.5f - rect.height * 0.1675f, rect.y + rect.height * 0.05f + rect.height * 0.1675f, rect.height * 0.325f, rect.height * 0.325f);

			GUI.color = Color.white;
			GUI.DrawTexture (textureRect, texture2);	
		}

		GUI.Label (new Rect (rect.x + rect.width * 0.5f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x * 0.5f, rect.y + rect.height * 0.8f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y * 0.5f, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y), text, textStyle);
		return false;
	}

	public bool DoButton(Rect rect, string text, Texture texture, GUIStyle textStyle, GUIStyle buttonStyle, Color color, bool dropShadow = true)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture != null) {
			Rect textureRect = new Rect (rect.x + rect.width * 0.5f - rect.height * 0.325f, rect.y + rect.height * 0.05f, rect.height * 0.65f, rect.height * 0.65f);
			Rect shadowRect = new Rect (textureRect);
			shadowRect.x += shadowOffset;
			shadowRect.y += shadowOffset;
			// Passing dropShadow false skips the shadow pass and draws only the icon.
			if (dropShadow) {
				GUI.color = shadowColor;
				GUI.DrawTexture (shadowRect, texture, ScaleMode.ScaleToFit);
				GUI.color = Color.white;
			}
			GUI.DrawTexture (textureRect, texture, ScaleMode.ScaleToFit);	
		}

		// The label colour is swapped for this draw only and restored before returning, so the
		// shared style keeps its colour.
		Color originalColor = textStyle.normal.textColor;
		textStyle.normal.textColor = color;
		GUI.Label (new Rect (rect.x + rect.width * 0.5f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x * 0.5f, 
			                           rect.y + rect.height * 0.8f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y * 0.5f, 
			                           GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).x, 
			                           GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y), 
			                           text, textStyle);


		textStyle.normal.textColor = originalColor;
		return false;
	}

	public bool DoButtonNoShadow(Rect rect, string text, Texture texture, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		// Hovering turns the label white for this draw; the original colour is restored at the end
		// of the method.
		Color originalColor = textStyle.normal.textColor;
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
			textStyle.normal.textColor = Color.white;
		}
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture != null) {
			Rect textureRect = new Rect (rect.x + rect.width*0.04f, (rect.height*0.5f) - (rect.height*0.6f)*0.5f, rect.width*0.35f, rect.height * 0.6f);
			GUI.DrawTexture (textureRect, texture, ScaleMode.ScaleToFit);	
		}

		// The label fills the right 55% of the button, starting at 44%, and is vertically centred
		// on the measured height of the text.
		GUI.Label (new Rect (rect.x + rect.width*0.44f, rect.y + rect.height*0.5f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y * 0.5f, rect.width*0.55f, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y), text, textStyle);
		textStyle.normal.textColor = originalColor;
		return false;
	}

	public bool DoButtonNoShadow(Rect rect, string text, Texture texture, Texture hoverTexture, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		Color originalColor = textStyle.normal.textColor;
		bool hasMouseOver = false;
		if (rect.Contains (Event.current.mousePosition)) {
			hasMouseOver = true;
			mouseOverCount++;
			textStyle.normal.textColor = Color.white;
		}
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				// The hover colour is reverted before the early return, so a click doesn't leave
				// the style white.
				textStyle.normal.textColor = originalColor;
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture != null) {
			Rect textureRect = new Rect (rect.x + rect.width*0.04f, rect.y + (rect.height*0.5f - (rect.height*0.6f)*0.5f), rect.width*0.35f, rect.height*0.6f);

			// hoverTexture replaces the icon while hovered, falling back to texture when it is
			// null.
			if (hasMouseOver && hoverTexture != null)
				GUI.DrawTexture (textureRect, hoverTexture, ScaleMode.ScaleToFit);	
			else
				GUI.DrawTexture (textureRect, texture, ScaleMode.ScaleToFit);	
		}

		GUI.Label (new Rect (rect.x + rect.width*0.44f, rect.y + rect.height*0.5f - GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y * 0.5f, rect.width*0.55f, GUI.skin.GetStyle (textStyle.name).CalcSize (new GUIContent (text)).y), text, textStyle);
		textStyle.normal.textColor = originalColor;
		return false;
	}

	/// <summary>
	/// Icon-above-label layout: the icon fills the top 75% of the height inside a 12.5% side
	/// margin, and the label takes the band from 70% to 95%.
	/// </summary>
	public bool DoIconButtonNoShadow(Rect rect, string text, Texture texture, Texture hoverTexture, GUIStyle textStyle, GUIStyle buttonStyle)
	{
		Color originalColor = textStyle.normal.textColor;
		bool hasMouseOver = false;
		if (rect.Contains (Event.current.mousePosition)) {
			hasMouseOver = true;
			mouseOverCount++;
			textStyle.normal.textColor = Color.white;
		}
		textStyle.wordWrap = true;
		if (!ArePopupsVisible()) {
			if (GUI.Button (rect, string.Empty, buttonStyle)) {
				textStyle.normal.textColor = originalColor;
				sndManager.PlayOneShotSound (buttonClick, true);
				return true;
			}
		} 
		else
		{
			GUI.Box(rect, string.Empty, buttonStyle);
		}

		if (texture != null) {
			Rect textureRect = new Rect (rect.x + rect.width * 0.125f, rect.y + rect.height*0.05f, rect.width * 0.75f, rect.height*0.75f);

			if (hasMouseOver && hoverTexture != null)
				GUI.DrawTexture (textureRect, hoverTexture, ScaleMode.ScaleToFit);	
			else
				GUI.DrawTexture (textureRect, texture, ScaleMode.ScaleToFit);	
		}

		// Calculate a rect for the label beneath the icon
		GUI.Label (new Rect (rect.x + rect.width*0.1f, rect.y + rect.height*0.7f, rect.width*0.8f, rect.height*0.25f), text, textStyle);
		textStyle.normal.textColor = originalColor;
		return false;
	}
		
	private System.Collections.IEnumerator RepeatButtonToggle()
	{
		// Clears the throttle flag after 0.125 s, so a held repeat button fires at most about
		// eight times per second.
		yield return new WaitForSeconds (0.125f);
		repeatButtonToggle = false;
		yield break;
	}

	// A DoRepeatButton function that plays the button click sound
	// this is only for when the developer doesn't want to deal
	// with an image
	public bool DoRepeatButton(Rect rect, string text)
	{
		// The text-only overload doesn't count hovers; the others do.
		if (ArePopupsVisible()) {
			GUI.Box (rect, text);
		} else if (GUI.RepeatButton (rect, text) && !repeatButtonToggle) {
			
			// GUI.RepeatButton reports true on every frame it is held; the flag turns that into
			// throttled pulses with one click sound each.
			repeatButtonToggle = true;
			StartCoroutine(RepeatButtonToggle());
			sndManager.PlayOneShotSound (buttonClick, true);
			return true;
		}
		return false;
	}
	
	// A DoRepeatButton function that plays the button click sound
	// this is only for when the developer wants to use an image.
	public bool DoRepeatButton(Rect rect, Texture image)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (ArePopupsVisible()) {
			GUI.Box (rect, image);
		} else if (GUI.RepeatButton (rect, image) && !repeatButtonToggle) {
			
			repeatButtonToggle = true;
			StartCoroutine(RepeatButtonToggle());
			sndManager.PlayOneShotSound (buttonClick, true);
			return true;
		}
		return false;
	}

	public bool DoRepeatButton(Rect rect, string text, GUIStyle style)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (ArePopupsVisible()) {
			GUI.Box (rect, text, style);
		} else if (GUI.RepeatButton (rect, text, style) && !repeatButtonToggle) {
			
			repeatButtonToggle = true;
			StartCoroutine(RepeatButtonToggle());
			sndManager.PlayOneShotSound (buttonClick, true);
			return true;
		}
		return false;
	}

	public bool DoRepeatButton(Rect rect, Texture image, GUIStyle style)
	{
		if (rect.Contains (Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (ArePopupsVisible()) {
			GUI.Box (rect, image, style);
		} else if (GUI.RepeatButton (rect, image, style) && !repeatButtonToggle) {
			
			repeatButtonToggle = true;
			StartCoroutine(RepeatButtonToggle());
			sndManager.PlayOneShotSound (buttonClick, true);
			return true;
		}
		return false;
	}

	public bool ArePopupsVisible()
	{
		// Three sources count as a visible popup: the PopupManager instance, Graph_API's flag and
		// this class's static flag; any one blocks ordinary buttons.
		if (PopupManager.instance != null) {
			if (PopupManager.instance.PopupsVisible) {
				return true;
			}
		}

		if (Graph_API.isPopUpVisible || isPopUpVisible)
			return true;

		return false;
	}

	/// <summary>
	/// Does the bullet.
	/// </summary>
	/// <param name="rect">Rect.</param>
	/// <param name="bulletType">Bullet type.</param>
	public void DoBullet(Rect rect, BulletType bulletType = BulletType.Circle)
	{
		switch (bulletType) {
			case BulletType.Arrow:
				GUI.DrawTexture (rect, bulletArrowImage, ScaleMode.ScaleToFit);
				break;
			case BulletType.Circle:
				// The circle is drawn at half the rect's size and centred: a 40x40 rect draws a
				// 20x20 circle offset by 10 on each axis, while Arrow fills the whole rect.
				GUI.DrawTexture (new Rect(rect.x + rect.width*0.25f, rect.y + rect.height*0.25f, rect.width*0.5f, rect.height*0.5f), bulletCircleImage, ScaleMode.ScaleToFit);
				break;
			default:
				GUI.DrawTexture (rect, bulletCircleImage, ScaleMode.ScaleToFit);
				break;
		}
	}

	/// <summary>
	/// Calculates the start offset by the width of the bullet and fits it into the width of the label
	/// </summary>
	/// <returns>The number of characters (as spaces) to pad the start of the string</returns>
	/// <param name="bulletWidth">The width of the bullet Rect</param>
	/// <param name="textStyle">The textstyle, which contains the width/height of strings</param>
	private int NumberOfSpacesOffset(float bulletWidth, GUIStyle textStyle)
	{
		// Set a default
		int returnCount = 0;

		// Calculating the length of a standard character in the current str
		float minWidth = 0.0f;
		// Uses the minimum width of "a" in this style as the width of one padding space.
		float maxWidth = 0.0f;
		textStyle.CalcMinMaxWidth (new GUIContent ("a"), out minWidth, out maxWidth);

		// A 30-pixel bullet with a 10-pixel character width gives 3, then 6 after the extra three.
		returnCount = (int)(bulletWidth / minWidth);
		returnCount += 3; // Adding three gives us the correct number of extra spaces

		return returnCount;
	}

	/// <summary>
	/// Does the bulleted sentence.
	/// </summary>
	/// <param name="labelRect">Label rect. the padded text rectangle</param>
	/// <param name="bulletRect">Bullet rect. The Padded Bullet rect</param>
	/// <param name="text">Text. The text to display</param>
	/// <param name="textStyle">Text style. label style</param>
	/// <param name="bulletType">Bullet type. The default bullet image</param>
	public void DoBulletedSentence(Rect labelRect, Rect bulletRect, ref string text, GUIStyle textStyle, BulletType bulletType = BulletType.Circle)
	{
		// Get the width of the first letter of the string
		int numStrOffset = NumberOfSpacesOffset (bulletRect.width, textStyle);

		// Padding the label because Unity sucks
		bool shouldBePad = false;
		// text is passed by ref and kept by the caller across frames, so padding is added only if
		// one of the first numStrOffset characters is not a space; after the first frame the
		// prefix is all spaces and the text isn't padded again.
		for (int i = 0; i < numStrOffset; i++) {
			if (i < text.Length) {
				if (text [i] != ' ') {
					shouldBePad = true;
				}
			}
		}

		// Pad the string!
		if (shouldBePad) {
			// With an offset of 6, "Hello" becomes six spaces followed by "Hello"; empty text
			// never triggers padding.
			for (int i = 0; i < numStrOffset; i++) {
				text = " " + text;
			}
		}

		// Draw the string
		GUI.Label (labelRect, text, textStyle);

		// Draw the bullet
		DoBullet (bulletRect, bulletType);
	}

	/// <summary>
	/// Gets the gizmo anchor.
	/// </summary>
	/// <returns>The gizmo anchor.</returns>
	public float GetGizmoAnchor()
	{
		float _return;
		// Divides the slide offset by the screen width: closed gives 0, fully open on the right
		// gives -0.25, fully open on the left gives 0.25.
		Vector2 anchorVector = new Vector2 (positionVec.x, positionVec.y);
		_return = anchorVector.x * (1f/Screen.width);
		return _return;
	}

	/// <summary>
	/// Backs to menu.
	/// </summary>
	/// <param name="menuToLoad">Menu to load.</param>
	public void BackToMenu(string menuToLoad)
	{
		Debug.Log ("MenuScreen: Loading scene '" + menuToLoad + "'");

		// Loads a scene without touching the back stack; Main_Screen is always redirected to its
		// blank variant.
		if (menuToLoad == "Main_Screen") {
			menuToLoad = "Main_Screen_Blank";
			Debug.Log ("MenuScreen: Switching load call to Main_Screen_Blank.");
		}
			
		Application.LoadLevel (menuToLoad);	
	}

	/// <summary>
	/// Debugging function that prints the scene stack, for cases when we get sent to the wrong back.
	/// </summary>
	public void PrintSceneStack()
	{
		if (Debug.isDebugBuild) {
			Debug.Log ("SCENE STACK");
			if (lastMenuScreen != null) {
				// Prints from the top of the stack down, so the first line logged is the scene
				// Back would return to.
				for (int i = lastMenuScreen.Count - 1; i >= 0; i--) {
					Debug.Log ("Scene " + i.ToString () + ": " + lastMenuScreen[i]);
				}
			}
		}
	}

	/// <summary>
	/// Loads the menu and updates a list of the last menu scene. Actual implementation
	/// of hierarchical scene stack.
	/// </summary>
	/// <param name="menuToLoad">Menu to load.</param>
	public void LoadMenu(string menuToLoad)
	{
		// Clears any menu-slide transform before the scene changes.
		GUI.matrix = Matrix4x4.identity;

		Debug.Log ("LoadMenu()::Changing scene from '" + Application.loadedLevelName + "' to '" + menuToLoad + "'");

		if (lastMenuScreen != null) {
			// The current scene is pushed only when the target differs from both the top of the
			// stack and the current scene. With stack [A, B] and current C, loading B pushes
			// nothing; so does reloading C.
			if(lastMenuScreen.Count == 0 || menuToLoad != lastMenuScreen[lastMenuScreen.Count - 1]) {
				if (menuToLoad != Application.loadedLevelName) {
					lastMenuScreen.Add (Application.loadedLevelName);
				} else {
					Debug.Log ("Not adding scene to stack");
				}
			}
			else {
				Debug.Log ("Not adding scene to stack");
			}
		} else {
			Debug.Log("lastMenuScreen is NULL");
		}

		// Requests for Main_Screen are redirected to Main_Screen_Blank after the stack update.
		if (menuToLoad == "Main_Screen") {
			menuToLoad = "Main_Screen_Blank";
			Debug.Log("MenuScreen: Switching load call to Main_Screen_Blank.");
		}

		// Failsafe for restting the Back button, which could be 
		// buggered if the user accesses an external
		// part of the loading flow without reaching the
		// Main_Screen or Main_Screen_Blank scene
		if (menuToLoad == "Main_Screen_Blank") {
			// Reaching the main screen always empties the back stack, so Back starts fresh from
			// there.
			lastMenuScreen.Clear ();
		}

		PrintSceneStack ();
		Application.LoadLevel(menuToLoad);
	}
		
	public bool DoHelpPopUp()
	{
		// Reports the help popup as finished at once, which EndGUI uses to clear showHelp.
		return true;
	}

	/// <summary>
	/// Draws the buddy message popup. Returns 1 once the user has dismissed it, otherwise 0.
	/// </summary>
	public int DoBuddyPopup(ref MCP.ZingMessage message)
	{
		// Called every frame while the message is shown; it sets the shared popup flag and returns
		// 1 on the frame either button is pressed.
		isPopUpVisible = true;

		Rect pW = largePopUpWindow;
		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), fadeBackground, ScaleMode.StretchToFill);
		GUI.Box (largePopUpWindow, string.Empty, "BackPanel");
		GUI.BeginGroup (pW);
		Rect labelPosition = new Rect (pW.width * 0.05f, pW.height * 0.0625f, pW.width * 0.9f, pW.height * 0.125f);
		GUI.Label (labelPosition, message.subject, "MainButton");
		GUI.DrawTexture (new Rect (pW.width * 0.05f, pW.height * 0.2f, pW.width * 0.125f, pW.height * 0.25f), (maleAvatar == true ? chuckAvatar : lucyAvatar), ScaleMode.ScaleToFit);

		// Override the Text Rendering mode to be lefthanged so that the name reads properly
		GUIStyle currentStyle = GUI.skin.FindStyle ("MainLabelCenter");
		// MainLabelCenter is switched to upper-left alignment for the name box and message, then
		// restored.
		TextAnchor tAnchor = currentStyle.alignment;
		currentStyle.alignment = TextAnchor.UpperLeft;
		GUI.Box (new Rect (pW.width * 0.05f, pW.height * 0.45f, pW.width * 0.125f, pW.height * 0.075f), (maleAvatar == true ? "Zed" : "Zee"), "MainButton");

		GUI.Label (new Rect (pW.width * 0.2f, pW.height * 0.225f, pW.width * 0.75f, pW.height * 0.6f), message.message, "MainLabelCenter");
		currentStyle.alignment = tAnchor;

		// Calculate the gap between the two buttons and their width
		float buttonGap = pW.width*0.075f;
		// Three equal gaps and two equal buttons fill the width: with a 1344-wide window the gap
		// is 100.8 and each button is (1344 - 302.4) / 2 = 520.8, placed at x = 100.8 and 722.4.
		float buttonWidth = (pW.width - (buttonGap*3))* 0.5f;

		// The first button also opens the archived-messages scene; both buttons mark the message
		// as tripped locally and start the server update.
		if (DoPopUpButton (new Rect (buttonGap, pW.height * 0.825f, buttonWidth, pW.height * 0.125f), MCP.Text(214), "MainButton", true)) {
			message.hasTripped = "1";
			isPopUpVisible = false;
			StartCoroutine (MCP.MarkNotificationAsTripped (message.id));
			LoadMenu ("ArchivedMessages_Screen");
			return 1;
		}

		if (DoPopUpButton (new Rect (buttonGap * 2 + buttonWidth, pW.height * 0.825f, buttonWidth, pW.height * 0.125f), MCP.Text(211), "MainButton", true)) {
			message.hasTripped = "1";
			isPopUpVisible = false;
			StartCoroutine (MCP.MarkNotificationAsTripped (message.id));
			return 1;
		}
		GUI.EndGroup ();
		return 0;
	}

	/// <summary>
	/// A Function that draws the popup itself. Default popups can display a title, a message and up to two buttons.
	/// This function will return true once the user has pressed one of the buttons that close the popup.
	/// </summary>
	public bool DoPopUpBox(string title, string text, PopUpType type)
	{
		// Called every frame while the popup is up; it returns true only on the frame a closing
		// button is pressed, having cleared the visibility and launch flags.
		isPopUpVisible = true;


		// The content group is inset 10% on each side: the 1152x648 default window gives a group
		// at (499.2, 280.8) sized 921.6x518.4.
		Rect pW = new Rect (defaultPopUpWindow.x + defaultPopUpWindow.width*0.1f, defaultPopUpWindow.y + defaultPopUpWindow.height*0.1f, defaultPopUpWindow.width*0.8f, defaultPopUpWindow.height*0.8f);
		if (type == PopUpType.doInsight || type == PopUpType.suggestInsight ||
		   type == PopUpType.largeNotification || type == PopUpType.achievement ||
		   type == PopUpType.firstLaunch) {
			pW.Set (largePopUpWindow.x + largePopUpWindow.width* 0.1f, largePopUpWindow.y + largePopUpWindow.height*0.1f, largePopUpWindow.width*0.8f, largePopUpWindow.height*0.8f);
		}

		// The opening sound plays only on the first frame; popUpLaunched stays set until a closing
		// button clears it.
		if (!popUpLaunched) {
			switch (type) {
			case PopUpType.zingbitearned:
				sndManager.PlayOneShotSound (popUpCash, true);
				break;
			case PopUpType.notenoughzingbits:
				sndManager.PlayOneShotSound (negative, true);
				break;
			default:
				sndManager.PlayOneShotSound (popUpOpen, true);
				break;
			}
			popUpLaunched = true;
		} 

		// An oversized dark panel, extending past every screen edge, and the fade texture dim
		// everything behind the popup window.
		GUI.Box (new Rect(-Screen.width * 0.2f, -Screen.width * 0.2f, Screen.width*1.2f, Screen.height*2.2f), string.Empty, "BackPanelDark");
		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), fadeBackground);
		if (type != PopUpType.doInsight && type != PopUpType.suggestInsight &&
		   type != PopUpType.largeNotification &&
		   type != PopUpType.achievement && type != PopUpType.firstLaunch) {
			GUI.Box (defaultPopUpWindow, string.Empty, "BackPanel");
		} else {
			GUI.Box (largePopUpWindow, string.Empty, "BackPanel");
		}
		// Coordinates inside the group are relative to pW, so buttons placed at pW.height * 0.85
		// sit in its bottom 15%.
		GUI.BeginGroup (pW);
		if (type != PopUpType.doInsight && type != PopUpType.suggestInsight &&
		   type != PopUpType.largeNotification &&
		   type != PopUpType.achievement && type != PopUpType.firstLaunch) {
			GUI.Label (new Rect (0f, 0f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height * 0.15f), title, "MainLabelCenter");
		} else {
			GUI.Label (new Rect (0f, 0f, largePopUpWindow.width * 0.8f, largePopUpWindow.height * 0.15f), title, "MainLabelCenter");
		}

		// Save old text alignment
		TextAnchor oldTextAlignment = skin.GetStyle ("MainLabelCenter").alignment;

		// Centering the text for display only!
		skin.GetStyle ("MainLabelCenter").alignment = TextAnchor.UpperCenter;

		switch (type) {
		// buddySystem draws only the backdrop and title here and has no closing button.
		case PopUpType.buddySystem:
			break;
		case PopUpType.notification:
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), (MCP.isJunior == true ? "Close" : "Dismiss"), "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.largeNotification:
			GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.375f, pW.height * 0.875f, pW.width * 0.25f, pW.height * 0.125f), "Continue", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.warning:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), news_alertImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "Accept", "MainButton", PopUpType.warning, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.critical:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), news_criticalImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), (MCP.isJunior == true ? "Close" : "Dismiss"), "MainButton", PopUpType.critical, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.friend:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), news_infoImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "Accept", "MainButton", PopUpType.friend, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.zingbitearned:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), zingbit_image, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "OK", "MainButton", PopUpType.zingbitearned, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.zingbitspent:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), zingbit_image, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			// OK and Cancel differ only in popUpCanceled and in the balance refresh OK starts when
			// a user is loaded; callers read hasPopUpBeenCanceled after the true return.
			if (DoPopUpButton (new Rect (pW.width - pW.width * 0.31f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "OK", "MainButton", PopUpType.zingbitspent, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = false;
				if(MCP.userInfo != null)
					StartCoroutine (MCP.UpdateCaptainSugarLump());
				return true;
			}
			if (DoPopUpButton (new Rect (pW.width * 0.01f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "Cancel", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = true;
				return true;
			}

			break;
		case PopUpType.notenoughzingbits:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), zingbit_image, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "OK", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.demoOrTrialPurchaseAttempt:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), news_alertImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "OK", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.helpPopup:
			GUI.DrawTexture (new Rect (0f, 0f, defaultPopUpWindow.height * 0.15f, defaultPopUpWindow.height * 0.15f), news_infoImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			float rectWidth = defaultPopUpWindow.height * 0.15f;
			float rectHeight = defaultPopUpWindow.height * 0.15f;
			// The checkbox row sits three row-heights above the bottom of the group, indented by
			// one row-height.
			Rect checkBox = new Rect(rectWidth, pW.height - rectHeight * 3, pW.width, rectHeight);
			// DoPopupCheckBox uses popup buttons, so it stays clickable while this popup holds the
			// visibility flag.
			tempRequestHelp = DoPopupCheckBox (checkBox, tempRequestHelp, "  Help Enabled");
			if (DoPopUpButton (new Rect (pW.width * 0.5f, pW.height * 0.85f, pW.width * 0.25f, pW.height * 0.15f), "Dismiss", "MainButton", true)) {
				// Dismiss commits the checkbox value and, with a user loaded, stores it in the
				// profile as "1" or "0" and starts the preference upload.
				requestHelp = tempRequestHelp;
				if (MCP.userInfo != null) {
					isPopUpVisible = false;
					popUpLaunched = false;
					MCP.userInfo.memberProfile.isHelpEnabled = requestHelp == true ? "1" : "0";
					StartCoroutine (MCP.UpdateMemberPrefs ());
				}

				return true;
			}
			break;
		case PopUpType.firstLaunch:
			
			GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "Continue", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				return true;
			}
			break;
		case PopUpType.doInsight:
			
			GUI.DrawTexture (new Rect (0f, 0f, largePopUpWindow.height * 0.15f, largePopUpWindow.height * 0.15f), news_infoImage, ScaleMode.StretchToFill, true, 10f);
			GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.375f, pW.height * 0.875f, pW.width * 0.25f, pW.height * 0.125f), "Start Insight", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				// Closing this popup loads the insight launcher scene chosen by the junior flag.
				LoadMenu (MCP.isJunior == true ? "Insight_Launcher_Jr" : "Insight_Launcher");
				return true;
			}
			break;
		case PopUpType.suggestInsight:
			GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
			// Passing PopUpType.notification makes this confirm button play the positive sound.
			if (DoPopUpButton (new Rect (pW.width - pW.width * 0.31f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "Start Insight", "MainButton", PopUpType.notification, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = false;
				LoadMenu (MCP.isJunior == true ? "Insight_Launcher_Jr" : "Insight_Launcher");
				return true;
			}

			if (DoPopUpButton (new Rect (pW.width * 0.01f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "Dismiss", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = true;
				return true;
			}
			break;
		case PopUpType.achievement:
			GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
			if (DoPopUpButton (new Rect (pW.width * 0.25f, pW.height * 0.85f, pW.width * 0.5f, pW.height * 0.15f), "Close", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;

				return true;
			}
			break;
		case PopUpType.zingBooster:
			GUI.Label (new Rect (0f, defaultPopUpWindow.height * 0.2f, defaultPopUpWindow.width * 0.8f, defaultPopUpWindow.height), text, "MainLabelCenter");
			// Both buttons close the popup; OK plays the spending sound, and popUpCanceled records
			// which was pressed.
			if (DoPopUpButton (new Rect (pW.width - pW.width * 0.31f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "OK", "MainButton", PopUpType.zingbitspent, true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = false;
				return true;
			}
			if (DoPopUpButton (new Rect (pW.width * 0.01f, pW.height * 0.85f, pW.width * 0.3f, pW.height * 0.15f), "Cancel", "MainButton", true)) {
				isPopUpVisible = false;
				popUpLaunched = false;
				popUpCanceled = true;
				return true;
			}
			break;
		}

		// Reset the text alignment to original values
		skin.GetStyle ("MainLabelCenter").alignment = oldTextAlignment;

		GUI.EndGroup ();
		return false;
	}

	public bool isPopUpActive()
	{
		// Reads the static flag only; popups shown through PopupManager or Graph_API aren't
		// reflected here.
		return isPopUpVisible;
	}

	public bool hasPopUpBeenCanceled()
	{
		return popUpCanceled;
	}

	public virtual void Back()
	{
		// Pops the back stack and loads the scene below, redirecting Main_Screen to its blank
		// variant; with an empty stack it falls back to Main_Screen_Blank.
		PrintSceneStack ();
		if (Application.loadedLevelName == "InsightFeedbackReport_Screen" || Application.loadedLevelName == "InsightFeedbackReport_ScreenJr") {
			Application.LoadLevel ("MyZing_Screen");
		}

		// In case we load a main menu because we used a wrong scene chain to back to,
		// we must clear the back stack
		if (lastMenuScreen.Count > 0) {

			int last = lastMenuScreen.Count - 1;
			string newScene = lastMenuScreen [last];
			Debug.Log ("Removing '" + lastMenuScreen [last] + "' from lastMenuScreen stack");
			// Both branches remove the top entry before loading, so each Back call steps down
			// exactly one scene.
			if (newScene != "Main_Screen") {
				lastMenuScreen.RemoveAt (last);
				BackToMenu (newScene);
			} else {
				lastMenuScreen.RemoveAt (last);
				Application.LoadLevel ("Main_Screen_Blank");
			}
		} else {
			// Failsafe if we're trying to reference Back but
			// the global screen stack is empty
			Debug.Log ("Loading main screen as failsafe for back button");
			Application.LoadLevel("Main_Screen_Blank");
		}
	}

	public int DoReminderPopUpBox(string title, string text)
	{

		// Always uses the large window; returns 1 for Yes, 2 for No and 0 while still waiting for
		// an answer.
		isPopUpVisible = true;

		Rect pW = new Rect (defaultPopUpWindow.x + defaultPopUpWindow.width*0.1f, defaultPopUpWindow.y + defaultPopUpWindow.height*0.1f, defaultPopUpWindow.width*0.8f, defaultPopUpWindow.height*0.8f);
		pW.Set (largePopUpWindow.x + largePopUpWindow.width* 0.1f, largePopUpWindow.y + largePopUpWindow.height*0.1f, largePopUpWindow.width*0.8f, largePopUpWindow.height*0.8f);

		if (!popUpLaunched) {
			sndManager.PlayOneShotSound (popUpOpen, true);
			popUpLaunched = true;
		} 

		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), fadeBackground);
		GUI.Box (largePopUpWindow, string.Empty, "BackPanel");
		GUI.BeginGroup (pW);
		GUI.Label (new Rect (0f, 0f, largePopUpWindow.width * 0.8f, largePopUpWindow.height * 0.15f), title, "MainButton");
		GUI.DrawTexture (new Rect (0f, 0f, largePopUpWindow.height * 0.15f, largePopUpWindow.height * 0.15f), news_infoImage, ScaleMode.StretchToFill, true, 10f);
		GUI.Label (new Rect (0f, largePopUpWindow.height * 0.2f, largePopUpWindow.width * 0.8f, largePopUpWindow.height), text, "MainLabelCenter");
		if (DoPopUpButton (new Rect (pW.width * 0.15f, pW.height * 0.875f, pW.width * 0.25f, pW.height * 0.125f), "Yes", "MainButton", true)) {
			isPopUpVisible = false;
			popUpLaunched = false;
			return 1;
		}
		if (DoPopUpButton (new Rect (pW.width * 0.6f, pW.height * 0.875f, pW.width * 0.25f, pW.height * 0.125f), "No", "MainButton", true)) {
			isPopUpVisible = false;
			popUpLaunched = false;
			return 2;
		}

		GUI.EndGroup ();
		return 0;
	}

	public bool DoCheckBox(Rect rect, bool toggle, string text)
	{
		// The hover test covers the top-left quarter of rect, while the clickable box is a square
		// half the rect's height.
		if (new Rect (rect.x, rect.y, rect.width * 0.5f, rect.height * 0.5f).Contains(Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (toggle) {
			// The tick box is a square button half the rect's height; a click flips toggle and the
			// matching icon is drawn over it.
			if (DoButton (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft", true)) {
				toggle = !toggle;
			}
			GUI.DrawTexture (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxCheckIcon);
		} else {
			if (DoButton (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", "MainLabelLeft", true)) {
				toggle = !toggle;
			}
			GUI.DrawTexture (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxIcon);
		}

		// The label starts just past the box, at 52.5% of the height, and is nudged up by 10% of
		// the height.
		GUI.Label (new Rect (rect.x + rect.height*0.525f, rect.y - rect.height*0.1f, rect.width, rect.height), text, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

		// Returns the new state; callers must store it and pass it back next frame, since the
		// checkbox keeps no state of its own.
		return toggle;
	}

	// Popup check box changes so that it can play the positive sound
	public bool DoPopupCheckBox(Rect rect, bool toggle, string text)
	{
		if (new Rect (rect.x, rect.y, rect.width * 0.5f, rect.height * 0.5f).Contains(Event.current.mousePosition)) {
			mouseOverCount++;
		}
		if (toggle) {
			// Uses silent popup buttons so the box works while a popup holds the shared flag.
			if (DoPopUpButton (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", false)) {
				toggle = !toggle;
			}
			GUI.DrawTexture (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxCheckIcon);
		} else {
			if (DoPopUpButton (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", false)) {
				toggle = !toggle;
			}
			GUI.DrawTexture (new Rect (rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxIcon);
		}

		GUI.Label (new Rect (rect.x + rect.height*0.525f, rect.y - rect.height*0.25f, rect.width, rect.height), text);

		return toggle;
	}

	/// <summary>
	/// Makes a coach appear and animate upwards
	/// </summary>
	public void AnimateCoachUp()
	{
		// Finds and activates the coach only when none is cached; without a CoachName key the
		// built-in name is used.
		if (coachObject == null) {

			// Find and reveal the selected coach
			string coachName = "cauc_f2_D";
			if (PlayerPrefs.HasKey ("CoachName")) {
				coachName = PlayerPrefs.GetString ("CoachName");
				Debug.Log ("Coachname is: " + coachName);
			}
			if (GameObject.FindWithTag ("AvatarCamera") != null) {
				GameObject avatarCamera = GameObject.FindWithTag ("AvatarCamera");
				for (int i = 0; i < avatarCamera.transform.childCount; i++) {
					GameObject child = avatarCamera.transform.GetChild (i).gameObject;
					if (child.name == coachName) {
						child.SetActive (true);
						coachObject = child;
						break;
					}
				}
			}
		}

		// The timer grows by 1.5 per second, so at 60 fps it adds 0.025 per frame. Position
		// crosses maxCoachPos - 0.02 once 0.9 * t > 0.88, i.e. t > 0.978, which happens at t = 1.0
		// on frame 40 (about 0.67 s).
		animCoachTimer += Time.deltaTime * 1.5f;
		coachPositionY = Mathf.Lerp (minCoachPos, maxCoachPos, animCoachTimer);
		// On arrival the position snaps to the top, MCP.coachIsUp is set and the timer resets so
		// the next animation starts from zero.
		if (coachPositionY > (maxCoachPos - 0.02f)) {
			coachPositionY = maxCoachPos;
			MCP.coachIsUp = true;
			animCoachTimer = 0;  
		}
		Vector3 pos = coachObject.transform.localPosition;
		pos.y = coachPositionY;
		coachObject.transform.localPosition = pos;
	}

	/// <summary>
	/// Makes a coach animate downwards
	/// </summary>
	public void AnimateCoachDown()
	{
		GameObject avatarCamera = GameObject.FindWithTag ("AvatarCamera");
		if (coachObject == null) {
			string coachName = "cauc_f1_D";
			// Find and reveal the selected coach
			for (int i = 0; i < avatarCamera.transform.childCount; i++) {
				GameObject child = avatarCamera.transform.GetChild (i).gameObject;
				if (child.name == coachName) {
					child.SetActive (true);
					coachObject = child;
					break;
				}
			}
		}

		// Mirror of AnimateCoachUp: the same timer rate lerps from maxCoachPos down to minCoachPos
		// and clears MCP.coachIsUp on arrival.
		animCoachTimer += Time.deltaTime * 1.5f;
		coachPositionY = Mathf.Lerp (maxCoachPos, minCoachPos, animCoachTimer);
		if (coachPositionY < (minCoachPos + 0.02f)) {
			coachPositionY = minCoachPos;
			MCP.coachIsUp = false;
			animCoachTimer = 0;  
		}
		Vector3 pos = coachObject.transform.localPosition;
		pos.y = coachPositionY;
		coachObject.transform.localPosition = pos;

		// Creates the render texture on demand, then points the avatar camera at it and draws it
		// full-screen.
		if (coachRendTex == null) {
			coachRendTex = new RenderTexture (Screen.width, Screen.height, 16);
			coachRendTex.name = "CoachRenderTexture";
		}


		if (avatarCamera != null) {
			avatarCamera.GetComponent<Camera> ().targetTexture = coachRendTex;
			if (coachRendTex != null) {
				GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), coachRendTex);
			}
		}
	}

	public bool DoCoachPopup(Rect rect, float pointerHeight, string message, bool pointerOnLeft = true, bool flipPointerVertical = false)
	{
		// Each frame this draws the avatar render full-screen; the speech bubble appears only
		// after MCP.coachIsUp is set, and until then each call advances AnimateCoachUp.
		if (coachRendTex == null) {
			coachRendTex = new RenderTexture (Screen.width, Screen.height, 16);
			coachRendTex.name = "CoachRenderTexture";
		}

		GameObject avatarCamera = GameObject.FindWithTag ("AvatarCamera");
		if (avatarCamera != null) {
			avatarCamera.GetComponent<Camera> ().targetTexture = coachRendTex;
			// IsCreated guards against drawing the render texture before the camera has rendered
			// into it.
			if (coachRendTex != null && coachRendTex.IsCreated ()) {
				GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), coachRendTex);
			}
		}

		if (MCP.coachIsUp) {
			Color originalLabelColor = skin.label.normal.textColor;
			skin.label.normal.textColor = Color.black;

			// Save old text alignment
			TextAnchor oldTextAlignment = skin.label.alignment;

			// Centering the text for display only!
			skin.label.alignment = TextAnchor.UpperCenter;

			float paddingOffset = 15f;
			// The cyan panel's height is the larger of text height plus 20% of rect.height and
			// half of rect.height: for a 400x200 rect with 150 pixels of text, 190 beats 100, so
			// 190 is used.
			if (skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) + rect.height*0.2f > rect.height * 0.5f) {
				GUI.Label (new Rect (rect.x - rect.width * 0.05f,  rect.y - rect.height*0.25f, rect.width * 1.5f, skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) + rect.height * 0.2f), string.Empty, "BackPanelCyan");
			} else {
				GUI.Label (new Rect (rect.x - rect.width * 0.05f,  rect.y - rect.height*0.25f, rect.width * 1.5f, rect.height * 0.5f), string.Empty, "BackPanelCyan");
			}

			Rect bubbleRect = new Rect (0f, 0f, 0f, 0f);
			if (pointerOnLeft) {
				if (flipPointerVertical) {
					// The sign of the pointer rect's width and height sets its orientation: a
					// negative width places it on the right and a negative height flips it
					// vertically.
					bubbleRect = new Rect (rect.x - rect.width * 0.29f + paddingOffset, pointerHeight, rect.width * 0.25f, rect.height * -0.2f);
				} else {
					bubbleRect = new Rect (rect.x - rect.width * 0.29f + paddingOffset, pointerHeight , rect.width * 0.25f, rect.height * 0.2f);
				}
			} else {
				if (flipPointerVertical) {
					bubbleRect = new Rect (rect.x + rect.width * 1.69f - paddingOffset, pointerHeight, rect.width * -0.25f, rect.height * -0.2f);
				} else {
					bubbleRect = new Rect (rect.x + rect.width * 1.69f - paddingOffset, pointerHeight, rect.width * -0.25f, rect.height * 0.2f);
				}
			}
			GUI.DrawTexture (bubbleRect, popupBubblePointer);

			Rect labelRect = new Rect (rect.x + rect.width * 0.15f, rect.y - rect.height * 0.175f, rect.width * 1.125f, skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) + rect.height * 0.2f);
			GUI.Label (labelRect, message, "MainLabelCenterWhite");
			skin.label.normal.textColor = originalLabelColor;
			skin.label.alignment = oldTextAlignment;
			GUI.color = new Color (1f, 1f, 1f, 0.5f);
			// An invisible half-alpha button covers the bubble area, and a click anywhere on it
			// returns true.
			if (GUI.Button (new Rect (rect.x - rect.height * 0.25f, rect.y - rect.height * 0.25f, rect.width * 1.65f, skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) + rect.height * 0.2f), string.Empty, "MainLabelCenterWhite")) {
				return true;
			}
			GUI.color = Color.white;
		} else {
			AnimateCoachUp ();
		}
		return false;
	}

	public void DoCoachPopupNoButton(Rect rect, float pointerHeight, string message, bool pointerOnLeft = true, bool pointerOnTop = false)
	{
		if (coachRendTex == null) {
			coachRendTex = new RenderTexture (Screen.width, Screen.height, 16);
			coachRendTex.name = "CoachRenderTexture";
		}

		GameObject avatarCamera = GameObject.FindWithTag ("AvatarCamera");
		if (avatarCamera != null) {
			avatarCamera.GetComponent<Camera> ().targetTexture = coachRendTex;
			if (coachRendTex != null && coachRendTex.IsCreated ()) {
				GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), coachRendTex);
			}
		}

		if (MCP.coachIsUp) {
			Color originalLabelColor = skin.label.normal.textColor;
			skin.label.normal.textColor = Color.black;

			// Save old text alignment
			TextAnchor oldTextAlignment = skin.label.alignment;

			// Centering the text for display only!
			skin.label.alignment = TextAnchor.UpperCenter;

			float paddingOffset = 16f;
			// Here the panel is at least 35% of the screen height, growing to 1.25 times the text
			// height when that is larger.
			if (skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) * 1.25f > Screen.height * 0.35f) {
				GUI.Label (new Rect (rect.x - rect.width * 0.05f,  rect.y - rect.height*0.25f, rect.width * 1.5f, skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f) * 1.25f), string.Empty, "BackPanelCyan");
			} else {
				GUI.Label (new Rect (rect.x - rect.width * 0.05f,  rect.y - rect.height*0.25f, rect.width * 1.5f, Screen.height * 0.35f), string.Empty, "BackPanelCyan");
			}

			Rect bubbleRect = new Rect (0f, 0f, 0f, 0f);
			if (pointerOnLeft) {
				if (pointerOnTop) {
					bubbleRect = new Rect (rect.x - rect.width * 0.29f + paddingOffset, pointerHeight, rect.width * 0.25f, rect.height * -0.2f);
				} else {
					bubbleRect = new Rect (rect.x - rect.width * 0.29f + paddingOffset, pointerHeight, rect.width * 0.25f, rect.height * 0.2f);
				}
			} else {
				if (pointerOnTop) {
					bubbleRect = new Rect (rect.x + rect.width * 1.69f - paddingOffset, pointerHeight, rect.width * -0.25f, rect.height * -0.2f);
				} else {
					bubbleRect = new Rect (rect.x + rect.width * 1.69f - paddingOffset, pointerHeight, rect.width * -0.25f, rect.height * 0.2f);
				}
			}
			GUI.DrawTexture (bubbleRect, popupBubblePointer);

			Rect labelRect = new Rect (rect.x + rect.width * 0.15f,  rect.y - rect.height*0.125f, rect.width * 1.125f, skin.GetStyle ("MainLabelCenterWhite").CalcHeight (new GUIContent (message), rect.width * 1.125f));
			GUI.Label (labelRect, message, "MainLabelCenterWhite");

			skin.label.normal.textColor = originalLabelColor;
			skin.label.alignment = oldTextAlignment;
		} else {
			AnimateCoachUp ();
		}
	}

	/// <summary>
	/// Adds ZingBits to the member's balance; negative amounts are deducted instead.
	/// </summary>
	/// <param name="zbToAdd">Zb to add.</param>
	public void AddZingBits(int zbToAdd)
	{
		if (MCP.userInfo != null) {
			
			// Negative amounts are passed to DeductZingBits as a positive deduction, so its
			// balance check applies to them.
			if (zbToAdd < 0) {
				DeductZingBits (-zbToAdd);
				return;
			}

			// The balance is stored as a string, so it is parsed, updated and written back, then
			// the profile upload and balance refresh coroutines are started.
			int zbInt = int.Parse (MCP.userInfo.zingBits);
			zbInt = zbInt + zbToAdd;
			MCP.userInfo.zingBits = zbInt.ToString ();

			Debug.Log ("Attempting to add " + zbToAdd.ToString () + " ZingBits to member profile");
			StartCoroutine (MCP.UpdateMemberProfile (false));
			StartCoroutine (MCP.UpdateCaptainSugarLump ());
		}
	}

	/// <summary>
	/// Returns true if successful, returns false if denied
	/// </summary>
	/// <returns><c>true</c>, if zing bits was deducted, <c>false</c> otherwise.</returns>
	/// <param name="zbToDeduct">Zb to deduct.</param>
	public bool DeductZingBits(int zbToDeduct)
	{
		// With no user info loaded nothing is changed and the method returns true.
		if (MCP.userInfo != null) {
			int zbInt = int.Parse (MCP.userInfo.zingBits);

			// Do not allow insolvency
			if (zbToDeduct > zbInt) {
				Debug.Log ("Attempt to deduct " + zbToDeduct.ToString () + " ZingBits from ZB balance " + zbInt.ToString () + " failed.");
				return false;
			}

			int newBalance = zbInt - zbToDeduct;
			MCP.userInfo.zingBits = newBalance.ToString ();

			Debug.Log ("Attempt to deduct " + zbToDeduct.ToString () + " ZingBits from ZB balance " + zbInt.ToString ());
			StartCoroutine (MCP.UpdateMemberProfile (false));
			StartCoroutine (MCP.UpdateCaptainSugarLump ());
		}

		return true;
	}

	/// <summary>
	/// Scales the rect.
	/// </summary>
	/// <returns>The scaled Rect, centered on the original area.</returns>
	/// <param name="area">The Rect you want to scale.</param>
	/// <param name="xscale">Xscale.</param> By what relative amount
	/// <param name="yscale">Yscale.</param> By what relative amount
	public Rect ScaleRect(Rect area, float xscale, float yscale)
	{
		// Scales about the centre: (100, 100, 200, 100) scaled by 1.5 and 2 becomes (50, 50, 300,
		// 200).
		float set_w = area.width * xscale;
		float set_h = area.height * yscale;
		return new Rect (area.x - (set_w - area.width) * 0.5f, area.y - (set_h - area.height) * 0.5f, set_w, set_h);
	}

	public GameObject MakeCanvas(bool isNew = false)
	{
		// Reuses the scene's Canvas unless isNew forces a fresh one; the canvas camera comes from
		// a Camera on this same GameObject.
		GameObject canvasObj = GameObject.Find ("Canvas");
		if (canvasObj == null || isNew) {
			canvasObj = Instantiate (canvas);
			canvasObj.name = "Canvas";
		}
		canvasObj.GetComponent<Canvas> ().worldCamera = GetComponent<Camera> ();
		// A bottom-left pivot gives the canvas its origin at the lower-left corner, which the
		// Make* helpers' y conversions build on.
		canvasObj.GetComponent<Canvas> ().GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);

		GameObject eventSystemObj = GameObject.Find ("EventSystem");
		if (eventSystemObj == null) {
			// An EventSystem is created only if none exists under either its plain or its cloned
			// name.
			eventSystemObj = GameObject.Find ("EventSystem(Clone)");
			if (eventSystemObj == null) {
				eventSystemObj = Instantiate (eventSystem);
				eventSystem.name = "EventSystem";
			}
		}

		return canvasObj;
	}

	public GameObject MakeImage(GameObject parent, Rect rect, Sprite content, bool isSliced = false)
	{
		GameObject imageObj = new GameObject ();
		imageObj.name = "Image";
		imageObj.AddComponent<Image> ();
		imageObj.transform.SetParent (parent.transform);
		// Anchored to the parent's top-left with a bottom-left pivot; localPosition stays relative
		// to the parent's origin.
		imageObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		imageObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		imageObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		// The GUI-style rect is flipped: with the bottom-left pivot, (10, 20, 100, 50) gets
		// localPosition (10, -70), putting its top edge 20 units below the parent's origin.
		imageObj.transform.localPosition = new Vector2 (rect.x, -rect.y - rect.height);
		imageObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		if (isSliced) {
			imageObj.GetComponent<Image> ().type = Image.Type.Sliced;
		}
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		imageObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		if (content != null) {
			imageObj.GetComponent<Image> ().sprite = content;
		}

		return imageObj;
	}

	public GameObject MakeLabel(GameObject parent, Rect rect, string title, TextAnchor anchor = TextAnchor.UpperLeft, string guiStyle = null)
	{
		GameObject labelObj = new GameObject ();
		labelObj.name = "Text";
		labelObj.AddComponent<Text> ();
		labelObj.GetComponent<Text> ().alignment = anchor;
		labelObj.transform.SetParent (parent.transform);
		labelObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		labelObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		labelObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		// y is measured down from the parent's height, matching GUI coordinates when the parent's
		// origin is its bottom-left: in a 500-high parent, (10, 20, 100, 50) gets y = 500 - 70 =
		// 430, top edge at 480.
		labelObj.transform.localPosition = new Vector2 (rect.x, parent.GetComponent<RectTransform> ().rect.height - (rect.y + rect.height));
		labelObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		labelObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		labelObj.GetComponent<Text> ().text = title;
		labelObj.GetComponent<Text> ().font = defaultFont;

		// A named skin style supplies alignment, colour, size and font; without one the text is 12
		// point best-fit and centred at the top, replacing the anchor argument.
		if (guiStyle != null && skin.GetStyle (guiStyle) != null) {
			labelObj.GetComponent<Text> ().alignment = skin.GetStyle (guiStyle).alignment;
			labelObj.GetComponent<Text> ().color = skin.GetStyle (guiStyle).normal.textColor;
			labelObj.GetComponent<Text> ().fontSize = skin.GetStyle (guiStyle).fontSize;
			if (skin.GetStyle (guiStyle).font != null) {
				labelObj.GetComponent<Text> ().font = skin.GetStyle (guiStyle).font;
			}
		} else {
			labelObj.GetComponent<Text> ().fontSize = 12;
			labelObj.GetComponent<Text> ().resizeTextForBestFit = true;
			labelObj.GetComponent<Text> ().alignment = TextAnchor.UpperCenter;
		}

		return labelObj;
	}

	public GameObject MakeLabel(GameObject parent, string title, Rect rect, string guiStyle = null)
	{
		GameObject labelObj = new GameObject ();
		labelObj.AddComponent<Text> ();
		// Parenting keeps world position, but the explicit localPosition below overrides it.
		labelObj.transform.SetParent (parent.transform, true);
		labelObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		labelObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		labelObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		labelObj.transform.localPosition = new Vector2 (rect.x, parent.GetComponent<RectTransform> ().rect.height - (rect.y + rect.height));
		labelObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		labelObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		labelObj.GetComponent<Text> ().text = title;
		labelObj.GetComponent<Text> ().font = defaultFont;

		// This overload also treats an empty style name as no style, and falls back to
		// _fontSize_Small instead of 12.
		if (guiStyle != null && guiStyle != string.Empty && skin.GetStyle (guiStyle) != null) {
			labelObj.GetComponent<Text> ().alignment = skin.GetStyle (guiStyle).alignment;
			labelObj.GetComponent<Text> ().color = skin.GetStyle (guiStyle).normal.textColor;
			labelObj.GetComponent<Text> ().fontSize = skin.GetStyle (guiStyle).fontSize;
			if (skin.GetStyle (guiStyle).font != null) {
				labelObj.GetComponent<Text> ().font = skin.GetStyle (guiStyle).font;
			}
		} else {
			labelObj.GetComponent<Text> ().fontSize = (int)_fontSize_Small;
			labelObj.GetComponent<Text> ().resizeTextForBestFit = true;
			labelObj.GetComponent<Text> ().alignment = TextAnchor.UpperCenter;
		}

		return labelObj;
	}

	public GameObject MakeButton(GameObject parent, string buttonText, Sprite content, Rect rect, CommonTasks task, string menuName = "", string guiStyle = null)
	{
		Debug.Log ("Now here " + buttonText);
		GameObject buttonObj = new GameObject ();
		buttonObj.name = buttonText;
		buttonObj.AddComponent<Image> ();
		buttonObj.AddComponent<Button> ();
		GameObject textObj = new GameObject ();
		textObj.name = "Text Component";
		textObj.AddComponent<Text> ();
		// The text child sits inside the button at 90% of its size.
		textObj.transform.SetParent (buttonObj.transform, false);
		textObj.GetComponent<Text> ().resizeTextForBestFit = true;
		textObj.GetComponent<Text> ().fontSize = 12;
		textObj.GetComponent<Text> ().text = buttonText;
		textObj.GetComponent<Text> ().alignment = TextAnchor.MiddleCenter;
		buttonObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		buttonObj.transform.SetParent (parent.transform);
		buttonObj.transform.localPosition = new Vector2 (rect.x, -rect.y);
		buttonObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		buttonObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		sizeDelt = new Vector2 (rect.width * 0.9f, rect.height * 0.9f);
		textObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		textObj.GetComponent<Text> ().font = defaultFont;
		// Without a sprite the Image is disabled and only the text shows.
		if (content != null) {
			buttonObj.GetComponent<Image> ().type = Image.Type.Sliced;
			buttonObj.GetComponent<Image> ().sprite = content;
		} else {
			buttonObj.GetComponent<Image> ().enabled = false;
			Debug.Log ("NullTexture on: " + buttonText);
		}

		if (guiStyle != null && skin.GetStyle (guiStyle) != null) {
			Text textGUIComponent = textObj.GetComponent<Text> ();
			textGUIComponent.alignment = skin.GetStyle (guiStyle).alignment;
			textGUIComponent.color = skin.GetStyle (guiStyle).normal.textColor;
			textGUIComponent.fontSize = skin.GetStyle (guiStyle).fontSize;
			if (skin.GetStyle (guiStyle).font != null) {
				textGUIComponent.font = skin.GetStyle (guiStyle).font;
				textGUIComponent.color = skin.GetStyle (guiStyle).normal.textColor;
			}
			if (skin.GetStyle (guiStyle).normal.background != null) {
				// When the style has a normal background texture, a new full-texture sprite is
				// built from it on each call and replaces any content sprite.
				buttonObj.GetComponent<Image> ().sprite = Sprite.Create (skin.GetStyle (guiStyle).normal.background, new Rect (0f, 0f, skin.GetStyle (guiStyle).normal.background.width, skin.GetStyle (guiStyle).normal.background.height), new Vector2 (0.5f, 0.5f));
			}
		} else {
			textObj.GetComponent<Text> ().resizeTextForBestFit = true;
		}

		// Add a button listener
		buttonObj.GetComponent<Button> ().onClick.RemoveAllListeners ();
		// The listener switches on task; menuName doubles as the scene name for LoadLevel and the
		// address for OpenUrl.
		buttonObj.GetComponent<Button> ().onClick.AddListener (() => {
			switch (task) {
			case CommonTasks.DestroyParent:
				Destroy (parent);
				break;
			case CommonTasks.LoadLevel:
				LoadMenu (menuName);
				break;
			case CommonTasks.OpenUrl:
				Application.OpenURL (menuName);
				break;
			}
		});

		return buttonObj;
	}

	/// <summary>
	/// Makes a button object and returns it, for use with canvases and panels in Unity 4.6
	/// </summary>
	/// <returns>The button object.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="buttonText">Button text.</param>
	/// <param name="content">Content.</param>
	/// <param name="rect">Rect.</param>
	/// <param name="functionNames">Function names.</param>
	/// <param name="guiStyle">GUI style.</param>
	public GameObject MakeButton(GameObject parent, string buttonText, Sprite content, Rect rect, List<MyVoidFunc> functionNames, string guiStyle = null)
	{
		GameObject buttonObj = new GameObject ();
		buttonObj.name = buttonText;
		// Here the Text sits on the button object itself and the Image is a child that serves as
		// the button's target graphic.
		buttonObj.AddComponent<Text> ();
		buttonObj.AddComponent<Button> ();
		GameObject imageObj = new GameObject ();
		imageObj.AddComponent<Image> ();
		imageObj.transform.SetParent (buttonObj.transform);
		buttonObj.GetComponent<Button> ().targetGraphic = imageObj.GetComponent<Image> ();
		buttonObj.GetComponent<Text> ().resizeTextForBestFit = true;
		buttonObj.GetComponent<Text> ().fontSize = 12;
		buttonObj.GetComponent<Text> ().text = buttonText;
		buttonObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		buttonObj.transform.SetParent (parent.transform);
		buttonObj.transform.localPosition = new Vector2 (rect.x, -rect.y - rect.height);
		buttonObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		buttonObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		imageObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		buttonObj.GetComponent<Text> ().font = defaultFont;
		if (content != null) {
			imageObj.GetComponent<Image> ().type = Image.Type.Sliced;
			imageObj.GetComponent<Image> ().sprite = content;
		} else {
			Debug.Log ("NullTexture on: " + buttonText);
			// Without a sprite the image child is scaled to zero, hiding it while keeping the
			// button clickable.
			imageObj.transform.localScale = Vector3.zero;
		}

		// Add a button listener
		buttonObj.GetComponent<Button> ().onClick.RemoveAllListeners ();
		// The lambda captures the list itself, so entries added to it after this call also run on
		// click, in list order.
		buttonObj.GetComponent<Button> ().onClick.AddListener (() => {
			for (int i = 0; i < functionNames.Count; i++) {
				functionNames [i] ();
			}
		});

		if (guiStyle != null) {
			Debug.Log ("Style = " + guiStyle);
		}
		if (guiStyle != null && skin.GetStyle (guiStyle) != null) {
			Text textGUIComponent = buttonObj.GetComponent<Text> ();
			textGUIComponent.alignment = skin.GetStyle (guiStyle).alignment;
			textGUIComponent.color = skin.GetStyle (guiStyle).normal.textColor;
			textGUIComponent.fontSize = skin.GetStyle (guiStyle).fontSize;
			if (skin.GetStyle (guiStyle).font != null) {
				textGUIComponent.font = skin.GetStyle (guiStyle).font;
			}
		}

		return buttonObj;
	}

	/// <summary>
	/// Makes a button with the default button background and a centered label, running the given functions when clicked
	/// </summary>
	/// <returns>The button object.</returns>
	public GameObject MakeButton(GameObject parent, string buttonText, Rect rect, List<MyVoidFunc> functionNames, string guiStyle = null)
	{
		GameObject buttonObj = new GameObject ();
		buttonObj.name = buttonText;
		buttonObj.AddComponent<Image> ();
		buttonObj.AddComponent<Button> ();
		GameObject textObj = new GameObject ();
		textObj.AddComponent<Text> ();
		textObj.transform.SetParent (buttonObj.transform);
		textObj.GetComponent<Text> ().resizeTextForBestFit = true;
		textObj.GetComponent<Text> ().fontSize = 12;
		textObj.GetComponent<Text> ().font = defaultFont;
		textObj.GetComponent<Text> ().text = buttonText;
		textObj.GetComponent<Text> ().alignment = TextAnchor.MiddleCenter;
		buttonObj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 1);
		buttonObj.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);
		// This overload always uses the shared buttonBackground sprite, sliced, with a centred
		// best-fit label.
		buttonObj.GetComponent<Image> ().type = Image.Type.Sliced;
		buttonObj.GetComponent<Image> ().sprite = buttonBackground;
		buttonObj.transform.SetParent (parent.transform);
		// y comes from the parent's height, the same conversion MakeLabel uses.
		buttonObj.transform.localPosition = new Vector2 (rect.x, parent.GetComponent<RectTransform> ().rect.height - (rect.y + rect.height));
		buttonObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		buttonObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;

		// Add a button listener
		buttonObj.GetComponent<Button> ().onClick.RemoveAllListeners ();
		buttonObj.GetComponent<Button> ().onClick.AddListener (() => {
			for (int i = 0; i < functionNames.Count; i++) {
				functionNames [i] ();
			}
		});

		return buttonObj;
	}

	public Color ConvertColor(int r, int g, int b)
	{
		// Maps 0-255 channels to 0-1 with alpha 1: (255, 128, 0) becomes (1, 0.502, 0).
		float newR = ((float)r) / 255f;
		float newG = ((float)g) / 255f;
		float newB = ((float)b) / 255f;

		return new Color (newR, newG, newB);
	}

	public GameObject MakeCheckbox(GameObject parent, Rect rect, string label, string guiStyle = null)
	{
		GameObject checkBoxObj = new GameObject ();

		checkBoxObj.AddComponent<Toggle> ();
		checkBoxObj.transform.SetParent (parent.transform);
		checkBoxObj.transform.localPosition = new Vector2 (rect.x, rect.y);
		checkBoxObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		Vector2 sizeDelt = new Vector2 (rect.width, rect.height);
		checkBoxObj.GetComponent<RectTransform> ().sizeDelta = sizeDelt;
		// The background and tick images are made with MakeImage and shifted by half the height,
		// then wired into the Toggle as its image and graphic.
		GameObject imageObj = MakeImage (checkBoxObj, new Rect (rect.height * -0.5f, rect.height * -0.5f, rect.width, rect.height), tickBoxIconSprite);
		checkBoxObj.GetComponent<Toggle> ().image = imageObj.GetComponent<Image> ();
		GameObject imageObjTick = MakeImage (checkBoxObj, new Rect (rect.height * -0.5f, rect.height * -0.5f, rect.width, rect.height), tickBoxCheckIconSprite);
		checkBoxObj.GetComponent<Toggle> ().graphic = imageObjTick.GetComponent<Image> ();
		// With no transition the tick appears and disappears instantly.
		checkBoxObj.GetComponent<Toggle> ().toggleTransition = Toggle.ToggleTransition.None;
		// The label sits to the right of the box, four box-widths wide, and is forced to
		// middle-left alignment whatever style it gets.
		GameObject labelObj = MakeLabel (checkBoxObj, label, new Rect (rect.width, rect.height * 0.5f, rect.width*4f, rect.height), guiStyle);
		labelObj.GetComponent<Text> ().alignment = TextAnchor.MiddleLeft;

		return checkBoxObj;
	}
}
