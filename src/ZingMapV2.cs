/*
 * Builds a scrollable course map from the JSON point list and drives its camera, zoom and popups.
 * Start loads textures, reads the points and calls BuildMap. BuildMap parents segment quads and
 * one node per point under mapHolder, records the current day's node in currentDay and sets the
 * slider range. Update runs a two-second eased pan and zoom from the map's top-left to that node,
 * then handles wheel zoom and touch drag and clamps mapHolder. DoGUI draws the header panel, nav
 * gizmo and slider; it shares desiredCameraZoom and scrollPos with Update. DoPopUp and DoMapPopUp
 * draw the popup for currentDay, which ShowPopUp repoints to the node it is given.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ZingMapV2 : MenuScreen
{
	List<MCP.JSON_Map> map; // This is our JSON map object. We will use this to build our map.
	/// <summary>
	/// Filled by BuildMap in map order, so a list index equals the day index stored in each node's
	/// MapNode.dayIndex; Update and ShowPopUp look entries up by currentZingDay and dayIndex.
	/// </summary>
	List<ZingDay> zingDays; // A data structure used to hold all our nodes

	// Misc map data
	Rect screenSize;

	Rect topPanelRect; // The day meter and friend meter
	Rect bottomPanelRect; // The bottom map area

	/// <summary>
	/// Nav gizmo rect used in fullscreen mode; both nav rects are recomputed in DoGUI only when the
	/// screen width changes.
	/// </summary>
	Rect navBarRectFS;
	Rect navBarRect; // The map navigation gizmo
	
	Texture insightHistory;

	// GUI Sizing
	float todayButtonScale;
	/// <summary>
	/// Side length in pixels of the square popup, 30% of screen width; nearly every popup offset is
	/// a fraction of it.
	/// </summary>
	float popUpBackgroundScale;

	// Textures
	Texture popUpBackgroundArrow; // The little pointer on the popup
	Texture popUpBackgroundArrowFlip; // The little pointer on the popup (flipped, when popup's way up top
	Texture popUpBackground; // The background box we draw on to present our data
	Texture avatarImage; // The composite avatar texture we display on the map
	Texture avatarBackground; // Texture of the avatars background texture
	Texture popUpCloseIcon; // The little x to close the pop up map
	Texture zingBitIcon;
	Texture fullscreenIcon;
	Texture exitFullscreenIcon;
	Texture mapHome;
	Texture mapZoomin;
	Texture mapZoomout;

	/// <summary>
	/// Set once the intro pan ends and by ShowPopUp; cleared only by the popup's close button.
	/// </summary>
	bool popUpVisible;
	/// <summary>
	/// False while the intro pan runs; once true, Update applies wheel zoom and drag and DoGUI lets
	/// the slider write scrollPos.
	/// </summary>
	bool hasScrolled;

	public GameObject cameraGo;
	public GameObject currentTarget;

	public GameObject mapHolder; // The only thing that scrolls around. Map objects are parented to this.

	// Background
	public GUITexture mapBackground;

	// Node Textures
	public Material mapIcon;

	public Texture stageFuture; // Upcoming stage node
	public Texture stageComplete; // Completed stage node

	public Texture insightFuture; // Upcoming insight node
	public Texture insightComplete; // Completed insight node

	public Texture lineMid; // Middle line node
	public Texture lineEnd; // End line node

	/// <summary>
	/// Index into map used only in Start to place currentTarget.
	/// </summary>
	public int currentWaypoint = 0;

	public Camera mapCam; // ZingMap's camera

	Color color;

	/// <summary>
	/// Stands in for the current day and the progress percentage whenever MCP.userInfo is null.
	/// </summary>
	public int tempVar;

	// For camera scroll auto movement
	float scrollPos;
	/// <summary>
	/// Slider range set at the end of BuildMap as the negated smallest and largest node X, so
	/// moving the slider shifts the holder opposite to the nodes.
	/// </summary>
	float startScrollPos;
	float endScrollPos;

	Transform currentDay; // The node where our avatar is
	Transform currentPopup; // The node we want to see a popup on
	Transform lastPopup; // The node we *did* want to see a popup on, in case we open/close the same popup

	float offsetY; // Used as a "counter" for our nav gizmos

	public MapNode.ZingMapNodeType popUpType;
	
	/// <summary>
	/// Target orthographic size; Update eases the camera toward it, while buttons and the wheel
	/// move it in steps of 0.05, normally kept between 0.3 and 1.
	/// </summary>
	private float desiredCameraZoom;

	private Touch touch;

	// parents
	class ZingDay
	{
		public GameObject ob;
		public bool isCurrentDay = false;
	}

	public GameObject avatarPrefab;

	/// <summary>
	/// Compared with each point's index in BuildMap to decide past, current and future nodes.
	/// </summary>
	int currentZingDay; // Which was the current day that day:month:year

	/// <summary>
	/// Node X values are map units times 0.00125, so these start values mean maxX never ends below
	/// 0 and minX never above 100.
	/// </summary>
	float maxX = 0; // Used to figure out where the slider should terminate on the right
	float minX = 100; // To calculate min width of the slider

	bool movementEnabled = false; // Determines if scrolling around the map is enabled

	/// <summary>
	/// normal insets the map camera into the central viewport; fullscreen gives the camera the
	/// whole screen.
	/// </summary>
	enum InternalState { normal, fullscreen };

	InternalState internalState;

	private float localTime; // Local Time that counts up continuously from Start()

	public float damping = 6.0f;
	public bool smooth = true;
	public float minDistance = 10.0f;

	/// <summary>
	/// Start of the intro pan, set to (0, 1, 0) in Start.
	/// </summary>
	Vector3 initialMapHolderPosition;

	public string property = string.Empty;

	/// <summary>
	/// Eased 0..1 progress of the intro pan; the pan stops once it reaches 1.
	/// </summary>
	float scrollProgress = 0;

	/// <summary>
	/// While true, the zoom RepeatButtons are ignored. ButtonWait clears it 0.1 s later, so a held
	/// button steps the zoom at most about ten times a second.
	/// </summary>
	bool repeatButtonEnabled = false;

	AudioClip cameraZoom;
	/// <summary>
	/// Set when a nav zoom button starts the zoom sound, so Update knows to stop it on mouse
	/// release.
	/// </summary>
	bool cameraZoomSoundPlaying = false;

	/// <summary>
	/// Clears the repeat gate after a tenth of a second; started once in Start and after every
	/// accepted zoom button press.
	/// </summary>
	IEnumerator ButtonWait()
	{
		yield return new WaitForSeconds(0.1f);
		repeatButtonEnabled = false;
	}

	/// <summary>
	/// BuildMap must run before currentPopup is set and before Update uses currentDay, because
	/// BuildMap is what assigns currentDay. That only happens if currentZingDay is a valid index
	/// into the map.
	/// </summary>
	void Start()
	{
		Init();

		mapHolder.name = "MapHolder";

		// Load textures
		insightHistory = Resources.Load("insight_history") as Texture;
		popUpBackgroundArrow = Resources.Load("map_popup_triangle") as Texture;
		popUpBackgroundArrowFlip = Resources.Load("map_popup_triangle2") as Texture;
		popUpBackground = Resources.Load("GUI/app_popup_bg") as Texture;
		popUpCloseIcon = Resources.Load("map_popup_close") as Texture;
		avatarImage = Resources.Load("icon_mentorprofile") as Texture;
		zingBitIcon = Resources.Load("GUI/zingbit_icon") as Texture;
		fullscreenIcon = Resources.Load("GUI/playericon_fullscreen") as Texture;
		exitFullscreenIcon = Resources.Load("GUI/playericon_exitfullscreen") as Texture;
		mapHome = Resources.Load("GUI/map_home") as Texture;
		mapZoomin = Resources.Load("GUI/map_zoomin") as Texture;
		mapZoomout = Resources.Load("GUI/map_zoomout") as Texture;
		cameraZoom = Resources.Load("Audio/ZingUpGUISounds_Default/Default_CameraZoom") as AudioClip;

		// Fetch the JSON Map
		map = MCP.ReadJSONMap();

		// BuildMap our map
		LayerMask mask = LayerMask.NameToLayer("Map");

		int index = 0; // How many days on the map

		zingDays = new List<ZingDay>(); // Reset our collection

		int insightDayCounter = 0; // Counts current day from last insight

		// Get the players current day of study
		if(MCP.userInfo!=null){
			// The day arrives as a string; int.Parse throws a FormatException if it is not a plain
			// integer.
			currentZingDay = int.Parse(MCP.userInfo.memberProfile.currentZingDay);
		}
		else{
			currentZingDay = tempVar;
		}

		// Fills zingDays, sets currentDay, minX and maxX and the slider range; index and the
		// insight counter come back advanced past the last point.
		BuildMap(mask, ref index, ref insightDayCounter);

		currentPopup = currentDay;

		mapCam = GameObject.FindGameObjectWithTag("MapCamera").GetComponent<Camera>();

		currentTarget = new GameObject();
		// Uses the raw map coordinates with y negated, without the 0.00125 scale BuildMap applies
		// to nodes.
		currentTarget.transform.position = new Vector3(map[currentWaypoint].x, -map[currentWaypoint].y, 0);

		internalState = InternalState.normal;

		localTime = 0;

		initialMapHolderPosition = new Vector3(0, 1f, 0);

		// Started here as well, so repeatButtonEnabled is cleared again shortly after the screen
		// opens.
		StartCoroutine(ButtonWait());
	}
	
	void Update()
	{
		// A press only starts a drag in fullscreen, or inside the map viewport: x between 11.5%
		// and 88.5% of the width and y between 12% and 66% from the bottom. That is the camera
		// rect 0.115 + 0.77 and 0.12 + 0.54.
		if (Input.GetMouseButtonDown(0))
		{
			if (internalState == InternalState.fullscreen
				||
				(
					internalState == InternalState.normal
					&& Input.mousePosition.x > Screen.width * 0.115f
					&& Input.mousePosition.x < Screen.width * 0.885f
					&& Input.mousePosition.y > Screen.height * 0.120f
					&& Input.mousePosition.y < Screen.height * 0.66f
				)
			)
			{
				movementEnabled = true;
			}
		}
		
		// Releasing the button, or any MenuScreen popup being shown, ends the drag and stops the
		// zoom sound the nav buttons started.
		if (Input.GetMouseButtonUp(0) || MenuScreen.isPopUpVisible)
		{
			if (cameraZoomSoundPlaying)
			{
				sndManager.StopSound(cameraZoom);
				cameraZoomSoundPlaying = false;
			}

			movementEnabled = false;
		}

		UpdateScreen();

		if (internalState == InternalState.normal)
		{
			// Normalized viewport of 77% by 54% at (0.115, 0.12), shifted right by GetGizmoAnchor
			// each frame so it follows the same offset as the background below.
			cameraGo.GetComponent<Camera>().rect = new Rect(GetGizmoAnchor() + 0.115f, 0.12f, 0.77f, 0.54f);
		}
		
		mapBackground.transform.position = new Vector3(GetGizmoAnchor() + 0.5f, mapBackground.transform.position.y, mapBackground.transform.position.z);

		// Local Time increase
		localTime += Time.deltaTime;

		// Interpolate between our initial position (top left of map) and the player avatar
		if (scrollProgress < 1f && !hasScrolled)
		{
			// SmoothStep on localTime/2 makes the pan last two seconds. At 0.5 s, t = 0.25 gives
			// 0.156; at 1 s, t = 0.5 gives 0.5; from 2 s on it stays at 1.
			scrollProgress = Mathf.SmoothStep(0f, 1f, localTime/2);
			// Moves X from 0 toward minus the current node's local X, shifting the holder left by
			// the node's offset.
			scrollPos = initialMapHolderPosition.x - currentDay.transform.localPosition.x * scrollProgress;
			
			// Y eases from 1 to minus the node's local Y. Node Y values are negated map values, so
			// a node at -0.8 ends at 0.8, and the clamp at the end of Update then keeps it within
			// 0.5 to 1.5.
			mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, initialMapHolderPosition.y - (currentDay.transform.localPosition.y + initialMapHolderPosition.y) * scrollProgress, mapHolder.transform.position.z);

			// Zooms in from size 1 to 0.4 over the pan.
			cameraGo.GetComponent<Camera>().orthographicSize = 1f - 0.6f * scrollProgress;
		}
		else
		{
			// Runs once, on the first frame after the pan finishes: it opens the current day's
			// popup and takes the reached size (about 0.4) as the zoom target.
			if (!hasScrolled)
			{
				// Tap into the static classes sound manager to play our currently loaded sound (PEZ dispensing sound)
				sndManager.PlayOneShotSound(popUpOpen);

				popUpType = zingDays[currentZingDay].ob.GetComponentInChildren<MapNode>().nodeType;
				popUpVisible = true;
				hasScrolled = true;
				desiredCameraZoom = cameraGo.GetComponent<Camera>().orthographicSize;
			}
			else
			{
				// Smooth Camera Translation towards desired position
				if (cameraGo.GetComponent<Camera>().orthographicSize - 0.25f * Time.deltaTime > desiredCameraZoom)
				{
					cameraGo.GetComponent<Camera>().orthographicSize -= 0.25f * Time.deltaTime;
				}
				else if (cameraGo.GetComponent<Camera>().orthographicSize + 0.25f * Time.deltaTime < desiredCameraZoom)
				{
					cameraGo.GetComponent<Camera>().orthographicSize += 0.25f * Time.deltaTime;
				}
				else
				{
					// Target reached, so the looping zoom sound is stopped.
					if (sndManager != null)
					{
						sndManager.StopSound(cameraZoom);
					}
				}
				// END Smooth Camera Translation towards desired position

				// Smooth out our zoom button event triggers, cameraZoom sound layering problem
				if (Input.GetAxis("Mouse ScrollWheel") < 0f && desiredCameraZoom + 0.05f < 1f )
				{
					if (sndManager != null && !sndManager.IsSoundPlaying(cameraZoom))
					{
						sndManager.PlaySound(cameraZoom);
					}
					
					desiredCameraZoom += 0.05f;
				}
				
				if (Input.GetAxis("Mouse ScrollWheel") > 0f && desiredCameraZoom - 0.05f > 0.3f)
				{
					if (sndManager != null && !sndManager.IsSoundPlaying(cameraZoom))
					{
						sndManager.PlaySound(cameraZoom);
					}

					desiredCameraZoom -= 0.05f;
				}

				// Dragging a quarter of the screen width horizontally moves scrollPos by one world
				// unit; this only applies after the intro and while movementEnabled is set.
				if (movementEnabled && Input.touchCount > 0)
				{
					touch = Input.touches[0];
					if (touch.phase == TouchPhase.Moved)
					{
						scrollPos += touch.deltaPosition.x / (Screen.width * 0.25f);
					}
				}
			}
		}

		// Clamp our map holder so that we can't scroll too far up or down
		if (mapHolder.transform.position.y < 0.5f)
		{
			mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 0.5f, mapHolder.transform.position.z);
		}
		// With the check above, this keeps the holder's Y within 0.5 to 1.5. The next line then
		// writes scrollPos into X every frame, so the slider, the drag and the intro pan are the
		// only things that move the map sideways.
		if (mapHolder.transform.position.y > 1.5f)
		{
			mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 1.5f, mapHolder.transform.position.z);
		}
		
		// Update mapHolders position
		mapHolder.transform.position = new Vector3(scrollPos, mapHolder.transform.position.y, mapHolder.transform.position.z);
	}
		
	/// <summary>
	/// Forwards to the base using the base's default argument, whatever value is passed here.
	/// </summary>
	public override void DoSideGizmo(bool enableHamburger = true)
	{
		base.DoSideGizmo();
	}

	public override void DoGUI()
	{
		DoSideGizmo();
		
		// Set our screen size so that we have something to pass to our GUI functions
		// Dynamically adjust our sizes during gizmo transition
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);

			// x 11%, y 10%, width 78%, height 51% of the screen; on a 1000×800 screen that is
			// (110, 80, 780, 408).
			topPanelRect = new Rect(screenSize.width * 0.11f, screenSize.height * 0.10f, screenSize.width * 0.78f, screenSize.height - screenSize.height * 0.49f);

			mapBackground.pixelInset = new Rect(-(screenSize.width * 0.4f), -(screenSize.height * 0.47f), screenSize.width * 0.805f, screenSize.height * 0.66f);
			
			// Derived from the top panel; with the 1000×800 example, y = 0.65 × 408 = 265.2 and
			// height = 800 − 420.24 = 379.76.
			bottomPanelRect = new Rect(screenSize.width * 0.10f, topPanelRect.height * 0.65f, screenSize.width * 0.75f, screenSize.height - topPanelRect.height * 1.03f);

			// Popup Dimensions
			popUpBackgroundScale = Screen.width * 0.3f;

			// Today button Dimensions
			todayButtonScale = screenSize.width * 0.275f * 0.75f;
			
			// Hugs the left edge: 5% of the width wide and 20% of the width tall, starting 5.5% of
			// the width down.
			navBarRectFS = new Rect(0, Screen.width * 0.055f, Screen.width * 0.05f, Screen.width * 0.200f);
			
			// With the 1000×800 example this sits at x = 121 and y ≈ 278.5, 70 px wide and 420 px
			// tall.
			navBarRect = new Rect(topPanelRect.x * 1.1f, bottomPanelRect.y * 1.05f, Screen.width * 0.070f, 0.525f * Screen.height);
		}

		// Switch between "window" modes
		switch(internalState)
		{
		
		case InternalState.normal:

			DoTitleBar("My Zing");

			// Day meter
			GUI.BeginGroup(topPanelRect);
			
			// Stunt the active toggle button style so we dont have issues with it requiring an image
			int rightB = GUI.skin.GetStyle("GlassButton").border.right;
			// Together with the read above, these save GlassButton's border and padding. GUI.skin
			// styles are shared by every control, so the values must be put back after the header
			// buttons or all later GlassButtons would draw with them.
			int leftB = GUI.skin.GetStyle("GlassButton").border.left;
			int topB = GUI.skin.GetStyle("GlassButton").border.top;
			int bottomB = GUI.skin.GetStyle("GlassButton").border.bottom;
			
			int rightP = GUI.skin.GetStyle("GlassButton").padding.right;
			int leftP = GUI.skin.GetStyle("GlassButton").padding.left;
			int topP = GUI.skin.GetStyle("GlassButton").padding.top;
			int bottomP = GUI.skin.GetStyle("GlassButton").padding.bottom;
			
			// Removes the border and gives 1%-of-width padding on each side for the header
			// buttons.
			GUI.skin.GetStyle("GlassButton").border.bottom = 0;
			GUI.skin.GetStyle("GlassButton").border.top = 0;
			GUI.skin.GetStyle("GlassButton").border.right = 0;
			GUI.skin.GetStyle("GlassButton").border.left = 0;
			
			GUI.skin.GetStyle("GlassButton").padding.bottom = (int)(Screen.width * 0.01f);
			GUI.skin.GetStyle("GlassButton").padding.top = (int)(Screen.width * 0.01f);
			GUI.skin.GetStyle("GlassButton").padding.right = (int)(Screen.width * 0.01f);
			GUI.skin.GetStyle("GlassButton").padding.left = (int)(Screen.width * 0.01f);

			// Its click result isn't acted on; it draws the framed backdrop that the course name,
			// percentage and avatar are placed on.
			if (DoButton(new Rect(0, 0, todayButtonScale * 1.1f, todayButtonScale * 0.5f), "", "GlassButton", true))
			{
			}

			if (MCP.userInfo != null)
			{
				GUI.Label(new Rect(0, todayButtonScale * 0.33f, todayButtonScale * 1.1f, todayButtonScale * 0.15f), MCP.userInfo.courseName, "MyZingButtonLabel");
				// Progress is the day over 180 days, truncated: day 45 gives 25%, and days past
				// 180 show over 100%.
				GUI.Label(new Rect(todayButtonScale * 0.30f, todayButtonScale * 0.07f, todayButtonScale * 0.70f, todayButtonScale * 0.25f), (int)((int.Parse(MCP.userInfo.memberProfile.currentZingDay) / 180f) * 100f) + "%", "ScreenTitle");
			}
			else
			{
				GUI.Label(new Rect(0, todayButtonScale * 0.33f, todayButtonScale * 1.1f, todayButtonScale * 0.15f), "Zing Sport", "MyZingButtonLabel");
				GUI.Label(new Rect(todayButtonScale * 0.30f, todayButtonScale * 0.07f, todayButtonScale * 0.70f, todayButtonScale * 0.25f), (int) ((tempVar / 180f)*100f) + "%", "ScreenTitle");
			}

			// DrawAvatar doubles and then halves the size, so the background ends up 0.34 ×
			// todayButtonScale square.
			DrawAvatar(todayButtonScale * 0.007f, todayButtonScale * 0.007f, todayButtonScale * 0.34f, todayButtonScale * 0.34f);
			
			string zingBits;
			if (MCP.userInfo != null)
			{
				zingBits = "" + MCP.userInfo.zingBits;
			}
			else
			{
				zingBits = "2,547,165,152";
			}

			// The ZingBit shop button's left edge is 62% of the panel width minus
			// todayButtonScale; its count, icon and caption below use the same anchor.
			if (DoButton(new Rect((topPanelRect.width * 0.62f) - todayButtonScale, 0, todayButtonScale * 1.1f, todayButtonScale * 0.5f), "GlassButton"))
			{
				LoadMenu("ZingStore_Screen");
			}

			GUI.Label(new Rect((topPanelRect.width * 0.62f) - todayButtonScale + todayButtonScale * 0.3f, todayButtonScale * 0.1f, todayButtonScale * 0.75f, todayButtonScale * 0.15f), zingBits, "MyZingButtonLabel");
			GUI.DrawTexture(new Rect((topPanelRect.width * 0.62f) - todayButtonScale * 0.95f, todayButtonScale * 0.05f, todayButtonScale * 0.25f, todayButtonScale * 0.25f), zingBitIcon);
			GUI.Label(new Rect((topPanelRect.width * 0.62f) - todayButtonScale * 0.95f, todayButtonScale * 0.33f, todayButtonScale, todayButtonScale * 0.15f), "ZingBit Shop", "MyZingButtonLabel");

		
			if (DoButton(new Rect(topPanelRect.width - todayButtonScale * 1.1f, 0, todayButtonScale * 1.1f, todayButtonScale * 0.5f), insightHistory, "GlassButton", true))
			{
				LoadMenu("InsightFeedbackReport_Screen");
			}
			
			// Unstunt the active toggle button style so we dont have issues with it requiring an image
			GUI.skin.GetStyle("GlassButton").padding.bottom = bottomP;
			GUI.skin.GetStyle("GlassButton").padding.top = topP;
			GUI.skin.GetStyle("GlassButton").padding.right = rightP;
			GUI.skin.GetStyle("GlassButton").padding.left = leftP;
			
			GUI.skin.GetStyle("GlassButton").border.bottom = bottomB;
			GUI.skin.GetStyle("GlassButton").border.top = topB;
			GUI.skin.GetStyle("GlassButton").border.right = rightB;
			GUI.skin.GetStyle("GlassButton").border.left = leftB;

			GUI.EndGroup();


			GUI.Box(navBarRect, "", "PopOutGizmo_Header");

			GUI.BeginGroup(navBarRect);
			
			// Nav buttons are 0.75 × width squares; the first sits 0.12 × width from the top, and
			// each next one is 1.05 × width lower.
			offsetY = navBarRect.width * 0.12f;


			// Entering fullscreen gives the camera the full screen; Update stops re-insetting the
			// viewport while the state is fullscreen.
			if(DoButton(new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f), fullscreenIcon))
			{
				cameraGo.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
				internalState = InternalState.fullscreen;
			}

			offsetY += navBarRect.width * 1.05f;
			
			
			// RepeatButton returns true on every GUI pass while held; the repeatButtonEnabled gate
			// turns that into one 0.05 step per 0.1 s.
			if (GUI.RepeatButton(new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f), mapZoomout)&& !repeatButtonEnabled)
			{
				repeatButtonEnabled = true;
				StartCoroutine(ButtonWait());
				
				if (desiredCameraZoom + 0.05f < 1f)
				{
					desiredCameraZoom += 0.05f;

					// Zoom out sound
					if (!sndManager.IsSoundPlaying(cameraZoom))
					{
						// The flag lets Update stop this sound when the mouse is released.
						sndManager.PlaySound(cameraZoom, false);
						cameraZoomSoundPlaying = true;
					}

				}
			}

			offsetY += navBarRect.width * 1.05f;

			
			if (GUI.RepeatButton(new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f), mapZoomin)&& !repeatButtonEnabled)
			{
				repeatButtonEnabled = true;
				StartCoroutine(ButtonWait());
				
				if (desiredCameraZoom - 0.05f > 0.3f)
				{
					desiredCameraZoom -= 0.05f;
					
					// Zoom in sound
					if (!sndManager.IsSoundPlaying(cameraZoom))
					{
						sndManager.PlaySound(cameraZoom, false);
						cameraZoomSoundPlaying = true;
					}
				}
			}

			offsetY += navBarRect.width * 1.05f;

			
			// Home resets the target to size 1, the fully zoomed-out view, which the step buttons
			// alone cannot reach.
			if (DoButton(new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f), mapHome, false))
			{
				desiredCameraZoom = 1f;
			}
			GUI.EndGroup();

			// During the intro the slider only shows progress; its return value is dropped so the
			// user can't fight the pan.
			if (!hasScrolled)
			{
				GUI.HorizontalSlider(new Rect(topPanelRect.x, screenSize.height * 0.89f, topPanelRect.width, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));
			}
			else
			{
				scrollPos = GUI.HorizontalSlider(new Rect(topPanelRect.x, screenSize.height * 0.89f, topPanelRect.width, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));
			}
			
			EndGUI();

			DoPopUp();

			break;


		// Fullscreen skips the title bar and header panel but still draws the slider and the
		// popup.
		case InternalState.fullscreen:
		
			GUI.Box(navBarRectFS, "", "PopOutGizmo_Header");
			
			GUI.BeginGroup(navBarRectFS);
			
			offsetY = navBarRectFS.width * 0.12f;
			
			if(DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), exitFullscreenIcon))
			{
				desiredCameraZoom = 1f;
				cameraGo.GetComponent<Camera>().rect = new Rect(0.115f, 0.12f, 0.77f, 0.54f);
				internalState = InternalState.normal;
			}

			// In fullscreen the buttons step by exactly one gizmo width rather than 1.05.
			offsetY += navBarRectFS.width;
			
			if (DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapZoomout, false))
			{
				// Here the bound is checked against the camera's current size, not against
				// desiredCameraZoom as in normal mode.
				if (cameraGo.GetComponent<Camera>().orthographicSize + 0.05f < 1f)
				{
					desiredCameraZoom += 0.05f;
				}
			}

			offsetY += navBarRectFS.width;

			
			if (DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapZoomin, false))
			{
				if (cameraGo.GetComponent<Camera>().orthographicSize - 0.05f > 0.3f)
				{
					desiredCameraZoom -= 0.05f;
				}
			}

			offsetY += navBarRectFS.width;

			
			if (DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapHome, false))
			{
				desiredCameraZoom = 1f;
			}

			GUI.EndGroup();

			scrollPos = GUI.HorizontalSlider(new Rect(topPanelRect.x, screenSize.height * 0.89f, topPanelRect.width, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));

			DoPopUp();

			break;
		}
	}

	// We communicate to the gui functions, via our MapNode objects which we interact with via the MapCamera
	public void ShowPopUp(MapNode type)
	{
		// Repoints currentDay at the tapped node's day, so DoPopUp now anchors the popup there
		// rather than at the avatar node.
		popUpType = type.nodeType;
		currentDay = zingDays[type.dayIndex].ob.transform;
		lastPopup = currentPopup;
		currentPopup = currentDay;
		
		// The open sound plays only when the popup was hidden or a different node was tapped, not
		// when the same node is tapped again.
		if(!popUpVisible || currentPopup != lastPopup)
		{
			// Tap into the static classes sound manager to play our currently loaded sound (PEZ dispensing sound)
			sndManager.PlayOneShotSound(popUpOpen);
		}
		
		popUpVisible = true;
	}

	/// <summary>
	/// For each point except the last it builds three quads for the segment to the next point: a
	/// stretched middle and two end caps. It then builds one day node per point and finally derives
	/// the slider range.
	/// </summary>
	void BuildMap(LayerMask mask, ref int index, ref int insightDayCounter)
	{
		// Start Building the Map
		foreach (MCP.JSON_Map method in map)
		{
			// For the last entry this equals map.Count, so no segment is built from it.
			int nextPointIndex = map.IndexOf(method) +1;

			if (nextPointIndex != map.Count)
			{
				Vector2 p1 = new Vector2(method.x, method.y);
				Vector2 p2 = new Vector2(map[nextPointIndex].x, map[nextPointIndex].y);

				float distance = Vector2.Distance(p1, p2);
				// Vector2.Angle is unsigned (0–180) from the left direction; the cross product's
				// sign picks the side and turns it into 0–360. For p2 − p1 = (0, 10), the angle is
				// 90 and cross z = 10 > 0, so cornerAngle becomes 270.
				float cornerAngle = Vector2.Angle(p2-p1, -Vector2.right);
				
				Vector3 cross = Vector3.Cross(p2 - p1, -Vector2.right);
				if(cross.z > 0)
				{
					cornerAngle = 360-cornerAngle;
				}
				
				// Map coordinates are not in world space, need to divide our stuff
				p1.x = p1.x * 0.00125f;
				p1.y = -p1.y * 0.00125f;
				p2.x = p2.x * 0.00125f;
				p2.y = -p2.y * 0.00125f;
				
				// Create a GameObject 
				GameObject lineMidOb = GameObject.CreatePrimitive(PrimitiveType.Quad);
				lineMidOb.GetComponent<Renderer>().sharedMaterial = mapIcon;
				lineMidOb.transform.parent = mapHolder.transform;
				lineMidOb.transform.Rotate(new Vector3(0, 0, 1),-cornerAngle);
				// The middle quad sits at the segment's midpoint.
				lineMidOb.transform.localPosition = p1 + (p2-p1)/2;
				lineMidOb.name = "midLine";
				
				// Set map layer so that our map cameras culling layer is aptly set
				lineMidOb.layer = mask;
				
				// Reading .material gives this renderer its own material instance, so the texture
				// set here doesn't change mapIcon for the other quads.
				lineMidOb.GetComponent<Renderer>().material.SetTexture(0, lineMid);
				
				// Length is the scaled distance minus one cap width: 400 map units give 0.5 − 0.1
				// = 0.4, leaving 0.05 at each end under the 0.1-wide caps centred on the points.
				lineMidOb.transform.localScale = new Vector3((distance * 0.00125f ) - 0.1f, 0.1f, 0.1f);

				// Create a GameObject 
				GameObject lineStart= GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				lineStart.GetComponent<Renderer>().sharedMaterial = mapIcon;
				lineStart.transform.parent = mapHolder.transform;
				lineStart.transform.Rotate(new Vector3(0, 0, 1),-cornerAngle);
				lineStart.transform.localPosition = p1;
				lineStart.name = "startLine";
				
				lineStart.layer = mask;
				
				lineStart.GetComponent<Renderer>().material.SetTexture(0, lineEnd);

				lineStart.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

				// Create a GameObject 
				GameObject lineEndOb = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				lineEndOb.GetComponent<Renderer>().sharedMaterial = mapIcon;
				lineEndOb.transform.parent = mapHolder.transform;
				lineEndOb.transform.Rotate(new Vector3(0, 0, 1),-cornerAngle);
				lineEndOb.transform.localPosition = p2;
				lineEndOb.name = "endLine";
				
				lineEndOb.layer = mask;
				
				lineEndOb.GetComponent<Renderer>().material.SetTexture(0, lineEnd);

				// Negative X scale mirrors the end cap relative to the start cap.
				lineEndOb.transform.localScale = new Vector3(-0.1f, 0.1f, 0.1f);
			}

			// Empty parent per day, holding either the avatar or a stage quad; zingDays keeps it.
			GameObject obj = new GameObject();
			obj.name = "Node";

			// Create a element in our data structure that parents child data to
			ZingDay parent = new ZingDay();
			parent.ob = obj;

			GameObject stageOb;

			// The current day gets the avatar prefab instead of a quad and becomes currentDay.
			if (index == currentZingDay)
			{
				parent.isCurrentDay = true;
				currentDay = obj.transform;
				
				obj.name = "CurrentDay";

				stageOb = (GameObject)Instantiate (avatarPrefab);
				stageOb.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentDay;

				stageOb.GetComponent<MapNode>().dayIndex = index;
				
				// Map holder parenting
				obj.transform.parent = mapHolder.transform;
			
				// Set map layer in case of reparenting
				obj.layer = mask;
				stageOb.transform.parent = obj.transform;
			
				// Z of −1.5 relative to the parent; other day nodes are placed at −1.
				stageOb.transform.localPosition = new Vector3(0,0,-1.5f);
				stageOb.transform.localScale = new Vector3(obj.transform.localScale.x * 0.15f, obj.transform.localScale.y * 0.15f, obj.transform.localScale.z * 0.15f);
				
				// AvatarMap Node Placement (Map Holder adjusted)
				obj.transform.localPosition = new Vector3(map[index].x * 0.00125f, -map[index].y * 0.00125f, 0);

				if (MCP.userInfo != null)
				{
					if (MCP.userInfo.myAvatar != null)
					{
						//This is the code that picks up my Avatar from the insight or the Classroom
						stageOb.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY, MCP.userInfo.myAvatar.indexColor, MCP.userInfo.myAvatar.sheetIndex);
					}
					else
					{
						//Do nothing since there is no avatar.
					}
				}
				else
				{
					// With no user info, a fixed sprite selection is shown.
					stageOb.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0 , 3, 1);
				}


				// These become the avatar textures used by the header and the popups, replacing
				// the icon loaded in Start.
				avatarBackground = stageOb.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
				avatarImage = stageOb.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;

				// Today is marked as an insight day on day 0, or when exactly 30 days have passed
				// since the last insight, matching the spacing used for the other nodes.
				if (index == 0 || insightDayCounter == 30)
				{
					stageOb.GetComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentInsightDay;
					insightDayCounter = 0;
				}
			}
			else
			{
				stageOb = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				stageOb.GetComponent<Renderer>().sharedMaterial = mapIcon;
				stageOb.layer = mask;
				
				// Set our textures and MapNode data for past and future days

				if (index > currentZingDay)
				{
					stageOb.GetComponent<Renderer>().material.SetTexture(0, stageFuture);
				}
				else
				{
					stageOb.GetComponent<Renderer>().material.SetTexture(0, stageComplete);
				}

				// Day 0 and every day where the counter reached 30 are insight days. The counter
				// resets here and is incremented after each point, so indexes 0, 30, 60… qualify.
				// Future insight days get the futureDay type but the insightFuture texture.
				if (insightDayCounter == 30 || index == 0)
				{
					if (index > currentZingDay)
					{
						stageOb.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.futureDay;
					}
					else
					{
						stageOb.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.insightDay;
					}

					insightDayCounter = 0;

					if (index > currentZingDay)
					{
						stageOb.GetComponent<Renderer>().material.SetTexture(0, insightFuture);
					}
					else
					{
						stageOb.GetComponent<Renderer>().material.SetTexture(0, insightComplete);
					}
				}
				else
				{
					// Ordinary days are typed only as past or future relative to currentZingDay.
					stageOb.AddComponent<MapNode>().nodeType = index > currentZingDay ? MapNode.ZingMapNodeType.futureDay : MapNode.ZingMapNodeType.pastDay;
				}
				
				stageOb.transform.parent = obj.transform;
				stageOb.GetComponent<MapNode>().dayIndex = index;
				
				obj.transform.parent = mapHolder.transform;
			
				obj.layer = mask;
			
				stageOb.transform.localScale = new Vector3(obj.transform.localScale.x * 0.15f, obj.transform.localScale.y * 0.15f, obj.transform.localScale.z * 0.15f);
				
				// AvatarMap Node Placement
				obj.transform.localPosition = new Vector3(map[index].x * 0.00125f, -map[index].y * 0.00125f, -1f);
			}

			// Keep our min and max X local position for our slider
			if (obj.transform.localPosition.x < minX)
			{
				minX = obj.transform.localPosition.x;
			}

			if (obj.transform.localPosition.x > maxX)
			{
				maxX = obj.transform.localPosition.x;
			}
			
			// Every point gets an entry, including the last one, which has no segment.
			zingDays.Add(parent);

			index++;
			insightDayCounter++;
		}

		// Fix issues where the mapHolder Transform is not lgobally adjusted between Awake() and Update()
		startScrollPos = -minX;
		endScrollPos = -maxX;
		scrollPos = startScrollPos;
	}
	
	void DoPopUp()
	{
		// Our screenspace position in pixels, so we can easily switch between resolutions
		Vector2 e = cameraGo.GetComponent<Camera>().WorldToScreenPoint(currentDay.transform.position);

		// Draws only while the node's renderer is visible and the popup is open.
		if (popUpVisible && currentDay.GetComponentInChildren<Renderer>().isVisible)
		{
			switch(popUpType)
			{
			case MapNode.ZingMapNodeType.friendDay:
				
				// GUI Group
				GUI.BeginGroup(new Rect(e.x + popUpBackgroundScale * 0.225f * 0.4f, screenSize.height * 0.325f, popUpBackgroundScale, popUpBackgroundScale));
				
				// Popup Background
				GUI.Label(new Rect(0, 0, popUpBackgroundScale, popUpBackgroundScale), "", "PopUp_Bg");
				
				// Popup Title
				if (MCP.userInfo != null)
				{
					GUI.Label (new Rect (popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopOutGizmo_Header");
				}
				else
				{
					GUI.Label (new Rect (popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopOutGizmo_Header");
				}	

				DoButton(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 1-popUpBackgroundScale * 0.25f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "View Friends", "RedButton", true);

				GUI.EndGroup ();
				
				// Draw Popup Arrow indicating which Zing Day were popping up from
				if (Screen.height - e.y < screenSize.height * 0.33f + (popUpBackgroundScale * 0.775f * 0.5f))
				{
					GUI.Label (new Rect (e.x, Screen.height - e.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrowFlip);
				}
				else
				{
					GUI.Label (new Rect (e.x, Screen.height - e.y - popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrow);
				}
				
				break;

			case MapNode.ZingMapNodeType.insightDay:
				DoMapPopUp(e, MapNode.ZingMapNodeType.insightDay);
				break;

			case MapNode.ZingMapNodeType.currentInsightDay:
				DoMapPopUp(e, MapNode.ZingMapNodeType.currentInsightDay);
				break;

			case MapNode.ZingMapNodeType.currentDay:
				DoMapPopUp(e, MapNode.ZingMapNodeType.currentDay);
				break;

			default:
				break;
			}
		}
	}

	/// <summary>
	/// On the right half of the screen, the background and arrow are drawn mirrored around the node
	/// with GUIUtility.ScaleAroundPivot, and the second call restores the matrix. The close button
	/// and contents are then drawn unmirrored and moved by xOffset to land inside the mirrored box.
	/// </summary>
	public void DoMapPopUp(Vector2 point, MapNode.ZingMapNodeType type)
	{
		if (point.x > Screen.width / 2)
		{
			GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), new Vector2(point.x,Screen.height - point.y));
		}

		if (internalState == InternalState.fullscreen)
		{
			// Check popup isn't going to be clipped by the top or bottom of the screen
			if (point.y > Screen.height - (popUpBackgroundScale * 0.05f) || point.y < popUpBackgroundScale * 0.05f || point.x < 0 || point.x > Screen.width)
			{
				return;
			}
		}
		else
		{
			// Check popup isn't going to be clipped by the top or bottom of the screen or the screenspace
			if (point.y > Screen.height - (screenSize.height * 0.325f + (popUpBackgroundScale * 0.05f)) || point.y < Screen.height - (screenSize.height * 0.325f - (popUpBackgroundScale * 0.05f) + popUpBackgroundScale) || point.x < Screen.width * 0.115f || point.x > Screen.width * 0.885f)
			{
				return;
			}
		}

		float clampedY;

		if (internalState == InternalState.fullscreen)
		{
			// Fullscreen centres the popup vertically on the node and clamps it between 0 and
			// Screen.height − size.
			clampedY = Mathf.Min(Screen.height - popUpBackgroundScale, Mathf.Max(0, Screen.height - point.y - popUpBackgroundScale / 2));
		}
		else
		{
			clampedY = screenSize.height * 0.325f;
		}

		// New rect for our popup
		Rect rect = new Rect(point.x - popUpBackgroundScale * 0.059f + popUpBackgroundScale * 0.211f , clampedY, popUpBackgroundScale, popUpBackgroundScale);

		GUI.DrawTexture(rect, popUpBackground);

		// Draw Popup Arrow indicating which Zing Day were popping up from
		if (Screen.height - point.y < screenSize.height * 0.33f + (popUpBackgroundScale * 0.775f * 0.5f))
		{
			Rect arrow = new Rect(point.x, Screen.height - point.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f);
			GUI.DrawTexture(arrow, popUpBackgroundArrowFlip);
		}
		else
		{
			Rect arrow = new Rect(point.x, Screen.height - point.y - popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f);
			GUI.DrawTexture(arrow, popUpBackgroundArrow);
		}
		
		if (point.x > Screen.width / 2)
		{
			GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), new Vector2(point.x, Screen.height - point.y));
		}
	
		float xOffset = 0;

		if (point.x > Screen.width / 2)
		{
			// −1.304 × size, −391.2 px for 300, moves the content group to point.x − 345.6. That
			// mirrors the unflipped span point.x + 45.6 to + 345.6, and the close button moves
			// from point.x + 300 to point.x − 91.2.
			xOffset = -popUpBackgroundScale + popUpBackgroundScale * 0.059f * 2 - popUpBackgroundScale * 0.211f * 2;
		}

		if (DoButton(new Rect(point.x + popUpBackgroundScale + xOffset, clampedY, popUpBackgroundScale * 0.15f, popUpBackgroundScale * 0.15f), popUpCloseIcon))
		{
			popUpVisible = false;
		}


		GUI.BeginGroup(new Rect(point.x - popUpBackgroundScale * 0.059f + popUpBackgroundScale * 0.211f + xOffset, clampedY, popUpBackgroundScale, popUpBackgroundScale));
		
		// With user info, only these three types get the name, avatar, course and percentage
		// block; without it, the fixed fallback header is drawn for every type.
		if (MCP.userInfo != null)
		{
			switch (type)
			{
			case MapNode.ZingMapNodeType.currentInsightDay:
			case MapNode.ZingMapNodeType.currentDay:
			case MapNode.ZingMapNodeType.insightDay:
				
				// Popup Title
				GUI.Label(new Rect(popUpBackgroundScale * 0.100f, popUpBackgroundScale * 0.100f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopUpTitle");
				
				GUI.BeginGroup(new Rect(popUpBackgroundScale * 0.05f, popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.98f, popUpBackgroundScale));
				
				GUI.DrawTexture(new Rect(0, 0, popUpBackgroundScale * 0.3f, popUpBackgroundScale * 0.3f), avatarBackground);
				GUI.DrawTexture(new Rect(popUpBackgroundScale * 0.0625f, popUpBackgroundScale *  0.0625f, popUpBackgroundScale * 0.175f, popUpBackgroundScale * 0.175f), avatarImage);
				GUI.Label(new Rect(popUpBackgroundScale * 0.2f, 0, popUpBackgroundScale * 0.7f, todayButtonScale * 0.25f), MCP.userInfo.courseName, "PopUpContent");
				GUI.Label(new Rect(todayButtonScale * 0.40f, todayButtonScale * 0.25f, todayButtonScale * 0.75f, todayButtonScale * 0.25f), (int) ((int.Parse(MCP.userInfo.memberProfile.currentZingDay) / 180f) * 100f) + "%", "PopUpContent");
				
				GUI.EndGroup();
				break;
			}
			
		}
		else
		{
			GUI.Label (new Rect (popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopUpTitle");
			
			GUI.BeginGroup(new Rect(popUpBackgroundScale * 0.100f, popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.98f, popUpBackgroundScale));
			
			GUI.DrawTexture(new Rect(0, 0, popUpBackgroundScale * 0.3f, popUpBackgroundScale * 0.3f), avatarBackground);
			GUI.DrawTexture(new Rect(popUpBackgroundScale * 0.0625f, popUpBackgroundScale *  0.0625f, popUpBackgroundScale * 0.175f, popUpBackgroundScale * 0.175f), avatarImage);
			GUI.Label(new Rect(todayButtonScale * 0.40f, 0, todayButtonScale * 0.75f, todayButtonScale * 0.25f), "Zing Sport", "PopUpContent");
			GUI.Label(new Rect(todayButtonScale * 0.40f, todayButtonScale * 0.25f, todayButtonScale * 0.75f, todayButtonScale * 0.25f), (int) ((tempVar / 180f)*100f) + "%", "PopUpContent");
			GUI.EndGroup();
		}

		switch (type)
		{
		case MapNode.ZingMapNodeType.currentDay:
			
			if (MCP.userInfo != null)
			{
				// Do Insight shows while the insight number is at most the day divided by 30 using
				// integer division: on day 65 that is 2, so insight numbers up to 2 show the
				// button.
				if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay / 30)
				{
					if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.335f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Do Insight", "RedButton", true))
					{
						// Junior users go to a separate launcher screen.
						if (MCP.isJunior)
						{
							LoadMenu("Insight_Launcher_Jr");
						}
						else
						{
							LoadMenu("Insight_Launcher");
						}
					}
				}
			}
			
			if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Todays Activity", "RedButton", true))
			{
				LoadMenu("NewTodaysActivityScreen");
			}
			break;
			
		case MapNode.ZingMapNodeType.currentInsightDay:
			
			if (MCP.userInfo != null)
			{
				if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay / 30)
				{
					if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.335f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Do Insight2", "RedButton", true))
					{
						if (MCP.isJunior)
						{
							LoadMenu("Insight_Launcher_Jr");
						}
						else
						{
							LoadMenu("Insight_Launcher");
						}
					}
				}
			}
			else
			{
				// Without user info, tempVar takes the place of the insight number in the same
				// check.
				if (tempVar / 30 <= currentZingDay / 30)
				{
					if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.335f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Do Insight3", "RedButton", true))
					{
						if (MCP.isJunior)
						{
							LoadMenu("Insight_Launcher_Jr");
						}
						else
						{
							LoadMenu("Insight_Launcher");
						}
					}
				}
			}

			
			if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Todays Activity", "RedButton", true))
			{
				LoadMenu("NewTodaysActivityScreen");
			}
			break;
			
			
		case MapNode.ZingMapNodeType.insightDay:
			
			if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Insight History", "RedButton", true))
			{
				LoadMenu("InsightFeedbackReport_Screen");
			}
			break;
			
		case MapNode.ZingMapNodeType.friendDay:
			
			if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.250f, popUpBackgroundScale * 0.1f), "Friend Profile", "RedButton", true))
			{
				LoadMenu("NewTodaysActivityScreen");
			}
			break;
		}
		
		// Closes the group opened for the popup contents.
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Width and height are doubled and then halved, so the background fills exactly the given
	/// size. The avatar is half that size, inset by a quarter: for width 0.34T it is 0.17T, placed
	/// 0.085T in.
	/// </summary>
	public void DrawAvatar(float x, float y, float width, float height)
	{
		width *= 2;
		height *= 2;

		GUI.DrawTexture(new Rect(x, y, width * 0.5f, height * 0.5f), avatarBackground);
		GUI.DrawTexture(new Rect(x + width * 0.125f, y + height * 0.125f, width * 0.25f, height * 0.25f), avatarImage);
	}
}
