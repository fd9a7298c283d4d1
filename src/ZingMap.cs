/*
 * Shows a scrollable, zoomable map of numbered days, with popups for the selected day or reward.
 * Start loads textures, reads map points through MCP.ReadJSONMap and calls BuildMap, which creates
 * one node per point under mapHolder, joins neighbouring points with stretched line spheres and
 * marks the current day. Update runs a two-second eased pan onto that day, then turns touch, wheel
 * and pinch input into scrollPos, verticalScroll and desiredCameraZoom, and eases the camera
 * toward that zoom. DoGUI draws the top bar, nav bar and slider for the normal or fullscreen state
 * and calls DoMapPopUp, whose target is set by ShowPopUp or ShowSubPopUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Zing map.
/// </summary>
public class ZingMap : MenuScreen
{
	/// <summary>
	/// The map data.
	/// </summary>
	List<MCP.JSON_Map> map;
	/// <summary>
	/// Holds one entry per map point in build order, so zingDays[i] is the entry for day index i.
	/// ShowPopUp looks up a node's anchor through this list by dayIndex, and the end of the intro
	/// scroll in Update looks up the current day by currentZingDay. Its order must therefore match
	/// the order of map and the dayIndex values BuildMap gives the nodes.
	/// </summary>
	List<ZingDay> zingDays; 
    /// <summary>
    /// The button border.
    /// </summary>
    float buttonBorder;
    /// <summary>
    /// The size of the screen.
    /// </summary>
    Rect screenSize;
    /// <summary>
    /// The top panel rect.
    /// </summary>
    Rect topPanelRect;
    /// <summary>
    /// The bottom panel rect.
    /// </summary>
    Rect bottomPanelRect;
    /// <summary>
    /// The nav bar rect F.
    /// </summary>
    Rect navBarRectFS;
    /// <summary>
    /// The nav bar rect.
    /// </summary>
    Rect navBarRect;
    /// <summary>
    /// The insight history.
    /// </summary>
    Texture insightHistory;
    /// <summary>
    /// The today button scale.
    /// </summary>
    float todayButtonScale;
    /// <summary>
    /// The pop up background scale.
    /// </summary>
    float popUpBackgroundScale;
    /// <summary>
    /// The pop up background arrow.
    /// </summary>
    Texture popUpBackgroundArrow;
    /// <summary>
    /// The pop up background arrow flip.
    /// </summary>
    Texture popUpBackgroundArrowFlip;
    /// <summary>
    /// The pop up background.
    /// </summary>
    Texture popUpBackground;
    /// <summary>
    /// The avatar image.
    /// </summary>
    Texture avatarImage;
    /// <summary>
    /// The avatar background.
    /// </summary>
    Texture avatarBackground;
    /// <summary>
    /// The pop up close icon.
    /// </summary>
    Texture popUpCloseIcon;
    /// <summary>
    /// The zing bit icon.
    /// </summary>
    Texture zingBitIcon;
    /// <summary>
    /// The fullscreen icon.
    /// </summary>
    Texture fullscreenIcon;
    /// <summary>
    /// The exit fullscreen icon.
    /// </summary>
    Texture exitFullscreenIcon;
    /// <summary>
    /// The map home.
    /// </summary>
    Texture mapHome;
    /// <summary>
    /// The map zoomin.
    /// </summary>
    Texture mapZoomin;
    /// <summary>
    /// The map zoomout.
    /// </summary>
    Texture mapZoomout;
    /// <summary>
    /// The pop up visible.
    /// </summary>
    bool popUpVisible;
    /// <summary>
    /// Whether the initial scroll to the current day has finished.
    /// </summary>
    bool hasScrolled;
    /// <summary>
    /// The selected map node.
    /// </summary>
    MapNode selectedMapNode;
    /// <summary>
    /// The map camera object.
    /// </summary>
    public GameObject cameraGo;
    /// <summary>
    /// The current target.
    /// </summary>
    public GameObject currentTarget;
    /// <summary>
    /// The map holder.
    /// </summary>
    public GameObject mapHolder;
    /// <summary>
    /// The map background.
    /// </summary>
    public GUITexture mapBackground;
    /// <summary>
    /// The map texture object.
    /// </summary>
    public GameObject mapTexture;
    /// <summary>
    /// The map icon material.
    /// </summary>
    public Material mapIcon;
    /// <summary>
    /// The future stage texture.
    /// </summary>
    public Texture stageFuture;
    /// <summary>
    /// The completed stage texture.
    /// </summary>
    public Texture stageComplete;
    /// <summary>
    /// The future insight texture.
    /// </summary>
    public Texture insightFuture;
    /// <summary>
    /// The completed insight texture.
    /// </summary>
    public Texture insightComplete;
    /// <summary>
    /// The line middle texture.
    /// </summary>
    public Texture lineMid;
    /// <summary>
    /// The line end texture.
    /// </summary>
    public Texture lineEnd;
    /// <summary>
    /// The achievement texture.
    /// </summary>
    public Texture achievementTex;
    /// <summary>
    /// The today's activity texture.
    /// </summary>
    public Texture todayActivityTex;
    /// <summary>
    /// The current waypoint.
    /// </summary>
    public int currentWaypoint;
    /// <summary>
    /// The map camera.
    /// </summary>
    public Camera mapCam;
    /// <summary>
    /// The color.
    /// </summary>
    Color color;
    /// <summary>
    /// The zing day used when no user is logged in.
    /// </summary>
    public int tempVar;
    /// <summary>
    /// The scroll position.
    /// </summary>
    float scrollPos;
    /// <summary>
    /// The start scroll position.
    /// </summary>
    float startScrollPos;
    /// <summary>
    /// The end scroll position.
    /// </summary>
    float endScrollPos;
    /// <summary>
    /// The vertical scroll.
    /// </summary>
    float verticalScroll;
    /// <summary>
    /// The current day.
    /// </summary>
    Transform currentDay;
    /// <summary>
    /// The current popup.
    /// </summary>
    Transform currentPopup;
    /// <summary>
    /// The last popup.
    /// </summary>
    Transform lastPopup;
    /// <summary>
    /// The offset y.
    /// </summary>
    float offsetY;
    /// <summary>
    /// The pop up type.
    /// </summary>
    public MapNode.ZingMapNodeType popUpType;
    /// <summary>
    /// The desired camera zoom.
    /// </summary>
    float desiredCameraZoom;
    /// <summary>
    /// The touch.
    /// </summary>
    Touch touch;
    /// <summary>
    /// The avatar prefab.
    /// </summary>
    public GameObject avatarPrefab;

    /// <summary>
    /// The size of the screen height.
    /// </summary>
    static float sHeight = Screen.height;

    /// <summary>
    /// The size of the screen width.
    /// </summary>
    static float sWidth = Screen.width;
    /// <summary>
    /// The size of the screen div.
    /// </summary>
    static float screenDiv = sWidth / sHeight;

    /// <summary>
    /// The map clamp.
    /// </summary>
    static float mapClamp = 2.1f - sWidth / sHeight;
    /// <summary>
    /// The b enable mouse click.
    /// </summary>
    static bool bEnableMouseClick = false;
    /// <summary>
    /// Writability of the mouse click
    /// </summary>
    /// <returns><c>true</c>, if mouse click enabled was gotten, <c>false</c> otherwise.</returns>
	public bool GetMouseClickEnabled()
	{
		// Reports the static flag that Update clears on every frame of the intro scroll and sets
		// on every frame after it. Because the flag is static, every ZingMap instance and every
		// caller shares one value, and it reads false until the first Update after the intro has
		// finished.
		return bEnableMouseClick;
	}

    /// <summary>
    /// Buttons the wait.
    /// </summary>
    /// <returns>The wait.</returns>
	IEnumerator ButtonWait()
	{
		// Paces the zoom repeat buttons. DoGUI sets repeatButtonEnabled and starts this coroutine
		// by its string name, so further presses are ignored until the flag clears 0.1 seconds
		// later. Holding a RepeatButton therefore gives about ten zoom steps per second, e.g. 10 ×
		// 0.055 = 0.55 of desiredCameraZoom per second in the normal state. StartCoroutine with a
		// string finds the method by name, so renaming this method without updating those strings
		// leaves the flag set and the zoom buttons inert.
		yield return new WaitForSeconds(0.1f);
		repeatButtonEnabled = false;
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start()
	{
		// The base MenuScreen setup runs before any of this screen's own state is built, so
		// anything it prepares is ready for the loads and BuildMap below.
		Init();
        // Every line piece and day node made by BuildMap is parented to this holder, so moving the
        // holder pans the whole map; Update sets its x and y from scrollPos and verticalScroll
        // every frame.
        mapHolder.name = "MapHolder";

        //grab all the GUI and texture
       insightHistory = (Texture)Resources.Load("JrAssets/icon_insight");
       // Textures are loaded from Resources by path. Resources.Load returns null for a path it
       // cannot find, and the cast keeps that null, so a renamed or moved asset surfaces only when
       // the texture is drawn or applied, not here.
       popUpBackgroundArrow = (Texture)Resources.Load("map_popup_triangle");
       popUpBackgroundArrowFlip = (Texture)Resources.Load("map_popup_triangle2");
       popUpBackground = (Texture)Resources.Load("GUI/app_popup_bg");
       popUpCloseIcon = (Texture)Resources.Load("map_popup_close");
       avatarImage = (Texture)Resources.Load("icon_mentorprofile");
       zingBitIcon = (Texture)Resources.Load("GUI/zingbit_icon");
       fullscreenIcon = (Texture)Resources.Load("GUI/playericon_fullscreen");
       exitFullscreenIcon = (Texture)Resources.Load("GUI/playericon_exitfullscreen");
       mapHome = (Texture)Resources.Load("GUI/map_home");
       mapZoomin = (Texture)Resources.Load("GUI/map_zoomin");
       mapZoomout = (Texture)Resources.Load("GUI/map_zoomout");
       achievementTex = (Texture)Resources.Load("JrAssets/icon_achievements");
        todayActivityTex = (Texture)Resources.Load("activity_icon");
       // These MapNode fields are static and shared by every node and by the popup code:
       // DoMapPopUp draws the lock and unlock icons from them, and the reward collection code
       // swaps node textures to the completed, open-chest and unlocked-chest ones. They must be
       // assigned before any node is shown or collected, which holds because this runs before
       // BuildMap.
       MapNode.zbRewardIcon = (Texture)Resources.Load("MapIcons/zingbit_unlocked");
       MapNode.gameUnlockIcon = (Texture)Resources.Load("MapIcons/game_locked");
       MapNode.unlockedChestIcon = (Texture)Resources.Load("MapIcons/treasurechest2-1");
       MapNode.openChestIcon = (Texture)Resources.Load("MapIcons/treasurechest3-1");
       MapNode.lockedChestIcon = (Texture)Resources.Load("MapIcons/treasurechest1-1");
       MapNode.zbRewardLockIcon = (Texture)Resources.Load("MapIcons/zingbit_locked");
       MapNode.gameLockedIcon = (Texture)Resources.Load("MapIcons/game_locked");
       MapNode.gameCompletedIcon = (Texture)Resources.Load("MapIcons/game_locked");
       MapNode.zbRewardCompletedIcon = (Texture)Resources.Load("MapIcons/zingbit_reward_complete");
		// This clip is the looping zoom sound: Update starts it when the wheel changes the zoom
		// target and stops it once the camera size has reached desiredCameraZoom.
		cameraZoom = (AudioClip) Resources.Load("Audio/ZingUpGUISounds_Default/Default_CameraZoom");

        // In junior mode both the framed background texture and the texture on the map plane's
        // material are replaced before any node is built; other modes keep whatever textures the
        // scene assigned to these objects.
        if (MCP.isJunior)
        {
            mapBackground.texture = (Texture)Resources.Load("JrAssets/GUI/zingjr_glassbg");
            mapTexture.GetComponent<Renderer>().material.SetTexture(0, (Texture)Resources.Load("MapIcons/mapbg1"));

        }
        
        // The list of map points drives everything after it: its count is the number of days
        // built, its order is the day order, and currentWaypoint indexes it below, so
        // currentWaypoint must be less than map.Count.
        map = MCP.ReadJSONMap();

       // NameToLayer returns the number of the "Map" layer, or −1 if no such layer exists. The
       // cast to LayerMask only carries that number, and BuildMap assigns it to GameObject.layer
       // on every line piece and node, so here it works as a layer index rather than a bit mask.
       LayerMask mask = (LayerMask)LayerMask.NameToLayer("Map");
       // index and insightDayCounter are passed by ref so BuildMap advances both once per point.
       // Both start at zero, which makes point 0 the first day and also the first insight day.
       int index = 0;
       // A fresh list on each Start; BuildMap appends exactly one entry per map point, so after it
       // returns zingDays.Count equals map.Count.
       zingDays = new List<ZingDay>();
       int insightDayCounter = 0;

		//test current zing day for map centering
       if (MCP.userInfo != null)
       {
           // The current day decides which node gets the avatar, which nodes are typed past or
           // future, where the intro scroll ends, and when chests may open. int.Parse throws a
           // FormatException if the profile value is not a plain integer, which would stop Start
           // before the map is built.
           currentZingDay = int.Parse(MCP.userInfo.memberProfile.currentZingDay);
       }
       else
       {
           // With no logged-in user the current day comes from the inspector field tempVar. It
           // must still be a valid index into the map points, or no node becomes currentDay and
           // the intro scroll in Update has no target to move to.
           currentZingDay = tempVar;
       }
       // BuildMap must run after currentZingDay is set, because every node's type and texture are
       // chosen by comparing its index with it, and before currentDay is read below, because
       // BuildMap is the only place that assigns currentDay.
       BuildMap(mask, ref index, ref insightDayCounter);

       // Seeding currentPopup with the current day means that a later ShowPopUp or ShowSubPopUp on
       // that same transform while the popup is already showing does not replay the open sound.
       currentPopup = currentDay;
       // The map camera is looked up by tag. FindGameObjectWithTag returns null when no active
       // object carries the tag, and GetComponent on null then throws, so the scene must contain
       // an active object tagged "MapCamera" with a Camera.
       mapCam = GameObject.FindGameObjectWithTag("MapCamera").GetComponent<Camera>();
       currentTarget = new GameObject();
       // currentTarget is a new empty object placed at the raw map coordinates of point
       // currentWaypoint with y negated, e.g. point (400, 200) gives (400, −200, 0). Unlike the
       // day nodes it is neither scaled by 0.00125 nor parented to mapHolder.
       currentTarget.transform.position = new Vector3(map[currentWaypoint].x, -map[currentWaypoint].y, 0);

       // The screen always opens in the framed normal state; the fullscreen button in DoGUI is the
       // only code that switches to the other state.
       internalState = InternalState.normal;

       // localTime drives the intro scroll: Update adds Time.deltaTime each frame and feeds
       // localTime / 2 into SmoothStep, so the eased pan and zoom finish two seconds after this
       // reset. The holder's starting position is taken as the origin, so the pan target reduces
       // to the negated local position of the current day.
       localTime = 0.0f;
       initialMapHolderPosition = new Vector3(0.0f, 0.0f, 0.0f);

       StartCoroutine("ButtonWait");

        //if its the first time running through the game, then show dialogue box and popup

        if (MCP.userInfo != null && (MCP.userInfo.currentZingDay == 0 && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0))
        {
            // A user still on day 0 with no exercise today gets the getting-started popup. The
            // same two-part test greys out and blocks the profile, store and insight buttons in
            // the top bar until the user moves past day 0 or logs an exercise.
            firstRunthroughPopup = true;
        }
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        movementEnabled = true;
        //check screen size changes
        UpdateScreen();
        if (internalState == InternalState.normal)
        {
            // In the normal state the camera viewport is reapplied every frame: left edge at the
            // side gizmo anchor plus 0.025, bottom at 0.025, 95% wide and 65% tall in viewport
            // units, so the map view follows the gizmo as it moves. In fullscreen DoGUI has set
            // the full-screen rect and this step is skipped.
            cameraGo.GetComponent<Camera>().rect = new Rect(GetGizmoAnchor() + 0.025f, 0.025f, 0.95f, 0.65f);
        }

        // Pinch zoom: the change in distance between the two fingers from the last frame to this
        // one is turned into a change of desiredCameraZoom. Fingers moving apart give a negative
        // difference and lower the target, zooming in; fingers moving together give a positive
        // difference and raise it, zooming out.
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            // Example: the fingers were 300 px apart last frame and are 280 px apart now, so
            // deltaMagnitudeDiff is 20, and when the step is taken the zoom target rises by 20 ×
            // 0.0025 = 0.05 before the clamp.
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            // If the camera is orthographic...
            if (GetComponent<Camera>().orthographic)
            {
                if (desiredCameraZoom + (deltaMagnitudeDiff * (Screen.width * 0.01f)) < 0.85f || desiredCameraZoom + deltaMagnitudeDiff * (Screen.width * 0.01f) > ((mapClamp)))
                {
                    desiredCameraZoom += deltaMagnitudeDiff * 0.0025f;
                }
                // The pinch target is then held between mapClamp and 0.95; at 1920×1080, where
                // mapClamp is 2.1 − 1.778 = 0.322, that is 0.322 to 0.95, so pinching alone cannot
                // reach the 1.0 that the home button sets.
                desiredCameraZoom = Mathf.Clamp(desiredCameraZoom, mapClamp, 0.95f);
            }
            else
            {
                // Keep the field of view within a valid range.
                GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 0.1f, 179.9f);
            }
        }

        // The framed background tracks the side gizmo the same way the camera viewport does: its
        // x, in viewport units, is the gizmo anchor plus 0.5, while the pixelInset set in DoGUI
        // supplies its size around that point.
        mapBackground.transform.position = new Vector3(GetGizmoAnchor() + 0.5f, mapBackground.transform.position.y, mapBackground.transform.position.z);
        // localTime keeps growing after the intro, but it is read only by the intro branch below,
        // so its later value has no effect.
        localTime += Time.deltaTime;

        // Intro phase: until scrollProgress reaches 1, the map pans from the holder's start toward
        // the current day and the camera zooms in. SmoothStep over localTime / 2 gives an
        // ease-in-out curve, e.g. 0.5 after one second and 1.0 after two; on the first frame it
        // reaches 1, the next branch runs instead.
        if (scrollProgress < 1.0f && !hasScrolled)
        {
            // Node clicks stay disabled for the whole intro through the static flag that
            // GetMouseClickEnabled exposes, so a tap cannot open a popup while the map is still
            // moving.
            bEnableMouseClick = false;
            scrollProgress = Mathf.SmoothStep(0.0f, 1.0f, localTime / 2.0f);

            // The pan shifts the holder left by the day's local x scaled by progress: a day at
            // local x 3.0 moves scrollPos from 0 toward −3.0, and at progress 0.5 it is −1.5.
            scrollPos = initialMapHolderPosition.x - currentDay.transform.localPosition.x * scrollProgress;

            // The vertical target is the negated local y of the day, since the start y is 0, kept
            // between 0.5 and 1.5: a day at local y −1.0 gives 1.0, one at −2.0 gives 1.5 and one
            // at −0.2 gives 0.5. A difference of exactly 0.5 or 1.5 passes none of the first three
            // tests and takes the final branch, which gives 0.
            if (initialMapHolderPosition.y - currentDay.transform.localPosition.y < 1.5f && initialMapHolderPosition.y - currentDay.transform.localPosition.y > 0.5f)
            {
                verticalScroll = initialMapHolderPosition.y - currentDay.transform.localPosition.y;
            }
            else if (initialMapHolderPosition.y - currentDay.transform.localPosition.y > 1.5f)
            {
                verticalScroll = 1.5f;
            }
            else if (initialMapHolderPosition.y - currentDay.transform.localPosition.y < 0.5f)
            {
                verticalScroll = 0.5f;
            }
            else
            {
                verticalScroll = 0.0f;
            }
            mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, initialMapHolderPosition.y - ((currentDay.transform.localPosition.y + initialMapHolderPosition.y) * scrollProgress), mapHolder.transform.position.z);
			// The intro zoom depends on the aspect ratio: size = 1 − 0.6 × progress × (screenDiv −
			// 0.88888), clamped between mapClamp and 0.85. At 1920×1080 (screenDiv 1.778, mapClamp
			// 0.322) it starts at 1.0, clamped to 0.85, and ends at 1 − 0.533 = 0.467; at 4:3 it
			// would end at 0.733 but the clamp raises it to mapClamp, 0.767.
			cameraGo.GetComponent<Camera>().orthographicSize = Mathf.Clamp(1.0f - 0.6f*scrollProgress * (screenDiv - (0.88888f)), mapClamp, 0.85f);
        }
        else if (!hasScrolled)
        {
			// Runs once, on the first frame after the intro ends, because hasScrolled is then set.
			// It opens the popup for the current day using the type BuildMap gave that day's
			// MapNode, and copies the camera's size into desiredCameraZoom so the easing below
			// starts from where the intro stopped. zingDays[currentZingDay] throws if the current
			// day is past the last map point.
			bEnableMouseClick = false;
            MenuScreen.sndManager.PlayOneShotSound(popUpOpen, true);
            popUpType = zingDays[currentZingDay].ob.GetComponentInChildren<MapNode>().nodeType;
            popUpVisible = true;
            hasScrolled = true;
            desiredCameraZoom = cameraGo.GetComponent<Camera>().orthographicSize;
        }
        else
        {
			// Interactive phase: clicks are allowed and the camera's orthographic size moves
			// toward desiredCameraZoom at 0.5 units per second. At 60 fps a step is about 0.0083,
			// so going from 0.8 to 0.5 takes about 36 frames; once the gap is smaller than one
			// step the size stays put and the looping zoom sound is stopped.
			bEnableMouseClick = true;
            if (cameraGo.GetComponent<Camera>().orthographicSize - (0.5f * Time.deltaTime) > desiredCameraZoom)
            {
                cameraGo.GetComponent<Camera>().orthographicSize -= 0.5f * Time.deltaTime;
            }
            else if (cameraGo.GetComponent<Camera>().orthographicSize + (0.5f * Time.deltaTime) < desiredCameraZoom)
            {
                cameraGo.GetComponent<Camera>().orthographicSize += 0.5f * Time.deltaTime;
            }
            else
            {
                // MenuScreen.sndManager is static and can be destroyed together
                // with the objects of the current scene.
                if(MenuScreen.sndManager != null)   
                    MenuScreen.sndManager.StopSound(cameraZoom);
            }
            // Mouse wheel: scrolling down (negative axis) adds 0.05 to the zoom target, zooming
            // out, while the result stays below 1.0; scrolling up subtracts 0.05 while the result
            // stays above mapClamp. The zoom sound is started only when it is not already playing,
            // so repeated wheel ticks do not restart it.
            if (Input.GetAxis("Mouse ScrollWheel") < 0 && desiredCameraZoom + 0.05f < 1.0f)
            {
                if (MenuScreen.sndManager != null && !MenuScreen.sndManager.IsSoundPlaying(cameraZoom))
                {
                    MenuScreen.sndManager.PlaySound(cameraZoom, true);
                }
                desiredCameraZoom += 0.05f;
            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0 && desiredCameraZoom - 0.05f > mapClamp)
            {
                if (MenuScreen.sndManager != null && !MenuScreen.sndManager.IsSoundPlaying(cameraZoom))
                {
                    MenuScreen.sndManager.PlaySound(cameraZoom, true);
                }
                desiredCameraZoom -= 0.05f;
            }
            // One-finger drag pans the map. Each pixel of movement is divided by Screen.width ×
            // 0.06 / desiredCameraZoom, so pan speed follows the zoom: at width 1000 and zoom 0.5
            // the divisor is 120 and a 60 px drag moves 0.5 units, while at zoom 1.0 the same drag
            // moves 1.0 unit.
            if (movementEnabled && Input.touchCount == 1)
            {
                // Only the first touch is read; its deltaPosition is its movement in pixels since
                // the previous frame, and only the Moved phase changes the pan.
                touch = Input.touches[0];
                if (touch.phase == TouchPhase.Moved)
                {
                    // The horizontal move is applied only when the new position stays strictly
                    // between endScrollPos and startScrollPos, where end is the more negative
                    // value. A move that would overshoot is dropped whole rather than clamped, so
                    // a fast drag can leave the map slightly short of either end.
                    if (scrollPos + (touch.deltaPosition.x / (Screen.width * 0.06f / desiredCameraZoom)) < startScrollPos)
                    {
                        if (scrollPos + (touch.deltaPosition.x / (Screen.width * 0.06f / desiredCameraZoom)) > endScrollPos)
                        {
                            scrollPos += (touch.deltaPosition.x / (Screen.width * 0.06f / desiredCameraZoom));
                        }
                    }
                    // Vertical drag uses the same pixel scale and is kept strictly inside 0.5 to
                    // 1.5, the same band the intro uses for verticalScroll; a move that would
                    // leave the band is dropped whole.
                    if (verticalScroll + (touch.deltaPosition.y / (Screen.width * 0.06f / desiredCameraZoom)) < 1.5f)
                    {
                        if (verticalScroll + (touch.deltaPosition.y / (Screen.width * 0.06f / desiredCameraZoom)) > 0.5f)
                        {
                            verticalScroll += (touch.deltaPosition.y / (Screen.width * 0.06f / desiredCameraZoom));
                        }
                    }
                }
            }
        }
        if (mapHolder.transform.position.y < 0.5f)
        {
            mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 0.5f, mapHolder.transform.position.z);
        }
        if (mapHolder.transform.position.y > 1.5f)
        {
            mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 1.5f, mapHolder.transform.position.z);
        }
        // scrollPos and verticalScroll hold the pan state: this write sets the holder's x and y
        // from them every frame, replacing any position given to the holder earlier in the frame,
        // and keeps its z.
        mapHolder.transform.position = new Vector3(scrollPos, verticalScroll, mapHolder.transform.position.z);
    }

    /// <summary>
    /// Draws the side gizmo.
    /// </summary>
    /// <param name="enableHamburger"></param>
    public override void DoSideGizmo(bool enableHamburger = true)
    {
        base.DoSideGizmo();
    }


    /// <summary>
    /// Dos the GUI.
    /// </summary>
    public override void DoGUI()
    {
        // The side gizmo is drawn first in every pass, so the rest of this screen's controls are
        // drawn after it and appear over it where they overlap.
        DoSideGizmo();

        //do screen size based changes
        if (screenSize.width == 0 || (Screen.width != screenSize.width))
        {
            //get current screen size attributes
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            //top map bar
            topPanelRect = new Rect(screenSize.width * 0.0175f, (screenSize.height * 0.1f), screenSize.width * 0.965f, screenSize.height - (0.8125f * screenSize.height));
            // Layout is rebuilt only on the first pass, when screenSize.width is still 0, or when
            // the screen width changes; a change of height alone keeps the old rects. The top bar
            // spans 96.5% of the width from 10% down and is 18.75% of the height tall, e.g. 1852.8
            // × 202.5 px at 1920×1080, giving a border of 46.32 px.
            buttonBorder = topPanelRect.width * 0.025f;
            // Four equal buttons with three borders between them fill the bar exactly: (1852.8 − 3
            // × 46.32) / 4 = 428.46 px at 1920 wide, and 4 × 428.46 + 3 × 46.32 = 1852.8.
            // todayButtonScale is also the size unit for the avatar, the zingbit label and some
            // text inside the day popup.
            todayButtonScale = (topPanelRect.width - (buttonBorder * 3)) / 4.0f;
            //background
            mapBackground.pixelInset = new Rect(-(screenSize.width * 0.485f), -(screenSize.height * 0.485f), screenSize.width * 0.97f, screenSize.height * 0.675f);
            //bottom zoom bar
            bottomPanelRect = new Rect(screenSize.width * 0.025f, (screenSize.height * 0.325f), screenSize.width * 0.95f, screenSize.height * 0.675f);
            //pop up
            popUpBackgroundScale = Screen.width * 0.3f;
            //NORMAL AND FULL
            //nav bar
            navBarRectFS = new Rect(0, (Screen.width * 0.055f), (Screen.width * 0.05f), Screen.width * 0.2f);
			// The normal nav bar sits inside the bottom panel, inset by 2.5% of the panel height,
			// 7.5% of the panel wide and 85% of it tall. At 1920×1080 the panel is 1824 × 729 px
			// starting at (48, 351), so the bar is 136.8 × 619.65 px at about (66.2, 369.2). The
			// fullscreen bar instead hugs the left edge and is sized from the screen width alone.
			navBarRect = new Rect(bottomPanelRect.x + (bottomPanelRect.height * 0.025f), bottomPanelRect.y + (bottomPanelRect.height * 0.025f), (bottomPanelRect.width * 0.075f), (bottomPanelRect.height * 0.85f));
        }

        //Test for and present first run-through tutorial popup
        if (firstRunthroughPopup)
        {
            if (DoPopUpBox("Getting Started", "Now select 'Zing Session' to do your physical activities.", PopUpType.largeNotification))
            {
                firstRunthroughPopup = false;
            }
        }

        //draw the map ui
        switch (internalState)
        {
            // Normal state: title, four-button top bar, nav bar, slider, day popup and unlock
            // notice, all placed from the rects computed above.
            case InternalState.normal:

                //display title in map
                DoTitleBar(MCP.Text(300));
                // Rects inside this group are relative to the top bar's top-left corner, so the
                // four buttons are laid out from x = 0 in steps of todayButtonScale +
                // buttonBorder.
                GUI.BeginGroup(topPanelRect);

                //change Glass Buttn Attribs
                //save current attribs
                int savedBorderRight = GUI.skin.GetStyle("GlassButton").border.right;
                // GUI.skin.GetStyle returns the skin's own GlassButton style, so changes to it
                // affect every later control drawn with that style, on this screen and any other.
                // Its four border and four padding values are saved here and written back after
                // the last top-bar button, before the group ends.
                int savedBorderLeft = GUI.skin.GetStyle("GlassButton").border.left;
                int savedBorderTop = GUI.skin.GetStyle("GlassButton").border.top;
                int savedBorderBottom = GUI.skin.GetStyle("GlassButton").border.bottom;
                int savedPaddingRight = GUI.skin.GetStyle("GlassButton").padding.right;
                int savedPaddingLeft = GUI.skin.GetStyle("GlassButton").padding.left;
                int savedPaddingTop = GUI.skin.GetStyle("GlassButton").padding.top;
                int savedPaddingBottom = GUI.skin.GetStyle("GlassButton").padding.bottom;
                //modify them
                GUI.skin.GetStyle("GlassButton").border.bottom = 0;
                GUI.skin.GetStyle("GlassButton").border.top = 0;
                GUI.skin.GetStyle("GlassButton").border.right = 0;
                GUI.skin.GetStyle("GlassButton").border.left = 0;

                // Border is zeroed and padding set to 1% of the screen width, e.g. 19 px at 1920
                // wide once the cast truncates 19.2. Any value changed here must also be saved
                // above and restored below, or the change stays in the shared style.
                GUI.skin.GetStyle("GlassButton").padding.bottom = (int)(Screen.width * 0.01f);
                GUI.skin.GetStyle("GlassButton").padding.top = (int)(Screen.width * 0.01f);
                GUI.skin.GetStyle("GlassButton").padding.right = (int)(Screen.width * 0.01f);
                GUI.skin.GetStyle("GlassButton").padding.left = (int)(Screen.width * 0.01f);

                //draw today's avatar and dynamic badge stats
                styleCache = GUI.skin.GetStyle("MyZingButtonLabel");
                // styleCache is the skin's MyZingButtonLabel style object itself, since GUIStyle
                // is a reference type, so this font size also applies to controls that name that
                // style. It is 1.75% of the width here (33 px at 1920) and is restored from
                // fontSizeCache before the group ends.
                fontSizeCache = styleCache.fontSize;
                styleCache.fontSize = (int)(Screen.width * 0.0175f);
                // Profile button: with a user it opens the client profile only when the user is
                // past day 0 or has exercised today, and MCP.selectedFriend is cleared first; with
                // no user it always opens.
                if (DoButton(new Rect(0, 0, todayButtonScale, topPanelRect.height), "Profile", null, styleCache, "GlassButton"))
                {
                    if (MCP.userInfo != null)
                    {
                        if (MCP.userInfo.currentZingDay != 0 || int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) > 0)
                        {
                            MCP.selectedFriend = null;
                            LoadMenu("ClientProfile_Screen");
                        }
                    }
                    else
                    {
                        LoadMenu("ClientProfile_Screen");
                    }
                }
                //draw avatar image
                DrawAvatar(topPanelRect.x + (todayButtonScale * 0.25f), (todayButtonScale * 0.025f), todayButtonScale * 0.33f, todayButtonScale * 0.33f);
                //block if its the user's first time and they haven't done the start activity
                if (MCP.userInfo != null && (MCP.userInfo.currentZingDay == 0 && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0))
                {
                    // The first-run overlays are black GUI.Box covers drawn after each button on
                    // the same rect, so they only dim it; the click is blocked separately by the
                    // matching condition inside each button's handler. GUI.color tints every later
                    // GUI draw, so it is reset to white straight away.
                    GUI.color = Color.black;
                    GUI.Box(new Rect(0, 0, todayButtonScale, topPanelRect.height), string.Empty, "GlassButton");
                    GUI.color = Color.white;
                }

                string currencyString;
                if (MCP.userInfo != null)
                {
                    // With a user the balance is zingBits appended to an empty string, so it shows
                    // with no digit grouping; without one a fixed literal is shown.
                    currencyString = "" + MCP.userInfo.zingBits;
                }
                else
                {
                    currencyString = "2,547,165,152";
                }
                //zing levels button
                if (DoButton(new Rect(todayButtonScale + buttonBorder, 0, todayButtonScale, topPanelRect.height), MCP.Text(347), null, "MyZingButtonLabel", "GlassButton"))
                {
                    // Store button uses the same gate as the profile button: it opens only past
                    // day 0 or after an exercise today, and always opens when no user is logged
                    // in.
                    if (MCP.userInfo != null)
                    {
                        if (MCP.userInfo.currentZingDay != 0 || int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) > 0)
                        {
                            LoadMenu("ZingStore_Screen");
                        }
                    }
                    else
                    {
                        LoadMenu("ZingStore_Screen");
                    }
                }
                //draw zingbits count
                Rect rect = new Rect(topPanelRect.width * 0.35f, todayButtonScale * 0.125f, todayButtonScale * 0.5f, todayButtonScale * 0.13f);
                // The balance label starts at 35% of the bar width, which falls inside the second
                // button: at 1852.8 px that is about 648.5, within the button's span from 474.8 to
                // 903.3.
                GUI.Label(rect, currencyString, "MyZingButtonLabelLeft");
                //draw zingbit icon
                Rect zingbitIconRect = new Rect(topPanelRect.x + todayButtonScale + buttonBorder + (todayButtonScale * 0.125f), (todayButtonScale * 0.1f), todayButtonScale * 0.175f, todayButtonScale * 0.175f);
                Rect zingbitIconRectShadow = new Rect(zingbitIconRect);
                // Shadow pattern used throughout this screen: the texture is first drawn offset by
                // shadowOffset with a 75% black tint, then drawn again untinted at the real rect,
                // so the dark copy shows only along two edges.
                zingbitIconRectShadow.x += shadowOffset;
                zingbitIconRectShadow.y += shadowOffset;
                GUI.color = new Color(0, 0, 0, 0.75f);
                GUI.DrawTexture(zingbitIconRectShadow, zingBitIcon);
                GUI.color = Color.white;
                GUI.DrawTexture(zingbitIconRect, zingBitIcon);

                //block if its the user's first time and they haven't done the start activity
                if (MCP.userInfo != null && (MCP.userInfo.currentZingDay == 0 && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0))
                {
                    GUI.color = Color.black;
                    // Same first-run overlay for the store button, at the second slot, x =
                    // todayButtonScale + buttonBorder.
                    GUI.Box(new Rect(todayButtonScale + buttonBorder, 0, todayButtonScale, topPanelRect.height), string.Empty, "GlassButton");
                    GUI.color = Color.white;
                }

                //If junior increase font size
                if (MCP.userInfo != null && (MCP.isJunior))
                {
                    // Junior mode raises the shared label font to 2% of the width, 38 px at 1920;
                    // because styleCache is the MyZingButtonLabel style itself, the insight button
                    // below, which names that style, is drawn at this size too.
                    styleCache.fontSize = (int)(Screen.width * 0.02f);
                }

                //today's activity button
                if (DoButton(new Rect(((todayButtonScale + buttonBorder) * 2), 0, todayButtonScale, topPanelRect.height), MCP.Text(301), todayActivityTex, styleCache, "GlassButton"))
                {
                    // Today's activity has no first-run gate and no overlay, so it is the one
                    // top-bar action a new user can take.
                    LoadMenu("NewTodaysActivityScreen");
                }
                //insight feedback 
                if (DoButton(new Rect(((todayButtonScale + buttonBorder) * 3), 0, todayButtonScale, topPanelRect.height), MCP.Text(302), insightHistory, "MyZingButtonLabel", "GlassButton"))
                {
                    // Insight feedback opens only for a logged-in user who has passed the
                    // first-run condition; with no user, or a first-run user, the click does
                    // nothing.
                    if (MCP.userInfo != null)
                    {
                        if (MCP.userInfo.currentZingDay != 0 || int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) > 0)
                        {
                            LoadMenu("InsightFeedbackReport_Screen");
                        }
                    }
                }

                //block if its the user's first time and they haven't done the start activity
                if (MCP.userInfo != null && (MCP.userInfo.currentZingDay == 0 && int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) <= 0))
                {
                    GUI.color = Color.black;
                    // The third overlay covers the insight button in slot 3; slot 2, today's
                    // activity, is left uncovered.
                    GUI.Box(new Rect(((todayButtonScale + buttonBorder) * 3), 0, todayButtonScale, topPanelRect.height), string.Empty, "GlassButton");
                    GUI.color = Color.white;
                }
                // The label font is put back first, then all eight GlassButton values, completing
                // the save and restore; code added between save and restore that returns early
                // would leave both styles changed for the rest of the program.
                styleCache.fontSize = fontSizeCache;
                //change Glass Buttn Attribs - set back to original style settings
                GUI.skin.GetStyle("GlassButton").padding.bottom = savedPaddingBottom;
                GUI.skin.GetStyle("GlassButton").padding.top = savedPaddingTop;
                GUI.skin.GetStyle("GlassButton").padding.right = savedPaddingRight;
                GUI.skin.GetStyle("GlassButton").padding.left = savedPaddingLeft;
                GUI.skin.GetStyle("GlassButton").border.bottom = savedBorderBottom;
                GUI.skin.GetStyle("GlassButton").border.top = savedBorderTop;
                GUI.skin.GetStyle("GlassButton").border.right = savedBorderRight;
                GUI.skin.GetStyle("GlassButton").border.left = savedBorderLeft;

                GUI.EndGroup();

                //draw the navbar
                GUI.Box(navBarRect, string.Empty, "PopOutGizmo_Header");
                GUI.BeginGroup(navBarRect);

                // Nav bar buttons form one column: each icon is 56.25% of the bar width square and
                // starts at 22.5% of it across, the first starts 12% of the width down and each
                // next one 105% of the width lower. At 136.8 px wide that gives 76.95 px icons at
                // y 16.4, 160.0, 303.7 and 447.3.
                offsetY = navBarRect.width * 0.12f;
                //fullscreen
                if (DoButton(new Rect(navBarRect.width * 0.225f, offsetY, navBarRect.width * 0.5625f, navBarRect.width * 0.5625f), fullscreenIcon))
                {
                    // Entering fullscreen gives the map camera the whole screen; Update stops
                    // resetting the viewport because the state is no longer normal.
                    cameraGo.GetComponent<Camera>().rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
                    internalState = InternalState.fullscreen;
                }
                offsetY += navBarRect.width * 1.05f;

                //get mouse over state for the buttons for overriding clickability of various widgets
                if (new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f).Contains(Event.current.mousePosition))
                {
                    // The hover rect starts at 12% and is 75% of the bar wide, so it encloses the
                    // icon, which spans 22.5% to 78.75%, with a margin on every side;
                    // mouseOverCount is raised while the pointer is inside it.
                    mouseOverCount++;
                }
                //zoom out
                if (GUI.RepeatButton(new Rect(navBarRect.width * 0.225f, offsetY, navBarRect.width * 0.5625f, navBarRect.width * 0.5625f), mapZoomout))
                {
                    // RepeatButton reports true on every pass while it is held;
                    // repeatButtonEnabled and ButtonWait cut that to one step per 0.1 s. Zoom out
                    // adds 0.055 only while the result stays below 1.0, e.g. from 0.95 a step
                    // would give 1.005 and is skipped.
                    if (!repeatButtonEnabled)
                    {

                        repeatButtonEnabled = true;
                        StartCoroutine("ButtonWait");
                        if (desiredCameraZoom + 0.055f < 1.0f)
                        {
                            desiredCameraZoom += 0.055f;
                        }
                    }
                }
                offsetY += navBarRect.width * 1.05f;

                //get mouse over state for the buttons for overriding clickability of various widgets
                if (new Rect(navBarRect.width * 0.12f, offsetY, navBarRect.width * 0.75f, navBarRect.width * 0.75f).Contains(Event.current.mousePosition))
                {
                    mouseOverCount++;
                }
                //zoom in
                if (GUI.RepeatButton(new Rect(navBarRect.width * 0.225f, offsetY, navBarRect.width * 0.5625f, navBarRect.width * 0.5625f), mapZoomin))
                {
                    // Zoom in subtracts 0.055 only while the result stays above mapClamp; at
                    // 1920×1080, with mapClamp 0.322, a target of 0.37 can no longer step down
                    // because 0.315 is below the limit.
                    if (!repeatButtonEnabled)
                    {
                        repeatButtonEnabled = true;
                        StartCoroutine("ButtonWait");
                        if (desiredCameraZoom - 0.055f > mapClamp)
                        {
                            desiredCameraZoom -= 0.055f;
                        }
                    }
                }
                offsetY += navBarRect.width * 1.05f;

                //zoom home
                if (DoButton(new Rect(navBarRect.width * 0.225f, offsetY, navBarRect.width * 0.5625f, navBarRect.width * 0.5625f), mapHome, false))
                {
                    // Home resets only the zoom target, to 1.0; the pan is left where it is, and
                    // Update eases the camera out to the new size at 0.5 units per second.
                    desiredCameraZoom = 1.0f;
                }
                GUI.EndGroup();
                //draw the slider for swiping the day
                if (!hasScrolled)
                {
                    // While the intro runs, the slider is drawn but its return value is discarded,
                    // so it shows the pan without letting the user drag it; afterwards its value
                    // is written back to scrollPos. startScrollPos is the negated leftmost node x
                    // and so the larger value, which puts the slider's left end at the map's
                    // start.
                    GUI.HorizontalSlider(new Rect(bottomPanelRect.x + (bottomPanelRect.width*0.005f), screenSize.height * 0.9375f, bottomPanelRect.width*0.985f, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));
                }
                else
                {
                    scrollPos = GUI.HorizontalSlider(new Rect(bottomPanelRect.x + (bottomPanelRect.width * 0.005f), screenSize.height * 0.9375f, bottomPanelRect.width * 0.985f, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));
                }
                // The day popup and unlock notice are drawn after this, so they appear over the
                // top bar, nav bar and slider.
                EndGUI();

                DoMapPopUp();

                //display popup alerts
                if (itemUnlockedPopup)
                {
                    // The unlock notice raised by opening a chest is drawn only in the normal
                    // state; in fullscreen the flag stays set and the notice appears once the user
                    // returns to the framed view.
                    if (DoPopUpBox(MCP.Text(303), itemUnlockedPopupText, PopUpType.notification))
                    {
                        itemUnlockedPopup = false;
                    }
                }

                break;
            // Fullscreen: a narrower nav bar at the left edge with exit, zoom out, zoom in and
            // home, then the slider and day popup; the top bar and unlock notice are not drawn.
            case InternalState.fullscreen:

                //draw the navbar
                GUI.Box(navBarRectFS, string.Empty, "PopOutGizmo_Header");
                GUI.BeginGroup(navBarRectFS);
                offsetY = navBarRectFS.width * 0.12f;

                if (DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), exitFullscreenIcon))
                {
                    // Leaving fullscreen resets the zoom target to 1.0 and sets the framed
                    // viewport without the gizmo offset; Update reapplies the offset from the next
                    // frame because the state is normal again.
                    desiredCameraZoom = 1.0f;
                    
                    cameraGo.GetComponent<Camera>().rect = new Rect(0.025f, 0.025f, 0.95f, 0.65f);
                    internalState = InternalState.normal;
                }
                // Fullscreen buttons are 75% of the bar width, start 12% across and step down by
                // one full bar width each.
                offsetY += navBarRectFS.width;
                if (GUI.RepeatButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapZoomout))
                {
                    if (!repeatButtonEnabled)
                    {
                        repeatButtonEnabled = true;
                        StartCoroutine("ButtonWait");
                        if (desiredCameraZoom + 0.05f < 1.0f)
                        {
                            desiredCameraZoom += 0.05f;
                        }
                    }
                }
                offsetY += navBarRectFS.width;
                if (GUI.RepeatButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapZoomin))
                {
                    if (!repeatButtonEnabled)
                    {
                        repeatButtonEnabled = true;
                        StartCoroutine("ButtonWait");
                        // Fullscreen zoom steps are 0.05 instead of 0.055, and zooming in stops at
                        // a fixed 0.3 rather than at mapClamp, so where mapClamp is above 0.3
                        // fullscreen allows a closer zoom; at 1920×1080 mapClamp is 0.322.
                        if (desiredCameraZoom - 0.05f > 0.3f)
                        {
                            desiredCameraZoom -= 0.05f;
                        }
                    }
                }
                offsetY += navBarRectFS.width;
                if (DoButton(new Rect(navBarRectFS.width * 0.12f, offsetY, navBarRectFS.width * 0.75f, navBarRectFS.width * 0.75f), mapHome, false))
                {
                    desiredCameraZoom = 1.0f;
                }
                // After the nav group closes, the fullscreen slider, placed at 89% of the screen
                // height, always writes scrollPos, with no check on the intro state.
                GUI.EndGroup();

                //draw the slider for swiping the day
                scrollPos = GUI.HorizontalSlider(new Rect(bottomPanelRect.x, screenSize.height * 0.89f, bottomPanelRect.width, screenSize.height * 0.065f), scrollPos, startScrollPos, endScrollPos, GUI.skin.GetStyle("MapSlider"), GUI.skin.GetStyle("MapSliderThumb"));
                DoMapPopUp();
                break;
        }

        //Test for and present first run-through tutorial popup
        if (firstRunthroughPopup)
        {
            if (DoPopUpBox("Getting Started", "Now select 'Today's Activity' to do your physical activities.", PopUpType.largeNotification))
            {
                firstRunthroughPopup = false;
            }
        }
    }

    /// <summary>
    /// Type of the map node.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="pos">Position.</param>
    public void ShowSubPopUp(MapNode type, Transform pos)
    {
        // Selects a reward sub-node: the popup type comes from that node, and the popup is
        // anchored at the given transform instead of at the day's node. selectedMapNode is set
        // here, and the lock icon and the Behavioural, Game and Chest texts in DoMapPopUp read it.
        // The open sound plays when the popup was hidden or the anchor changed.
        popUpType = type.nodeType;
        currentDay = pos;
        lastPopup = currentPopup;
        currentPopup = currentDay;
        selectedMapNode = type;
        // dayIndex counts from zero; the log adds one, the same offset the reward code uses when
        // matching MCP map achievement entries.
        Debug.Log("Selected day = " + (selectedMapNode.dayIndex + 1));
        if (!popUpVisible || currentPopup != lastPopup)
        {
            MenuScreen.sndManager.PlayOneShotSound(popUpOpen, true);
        }
        popUpVisible = true;
    }

    /// <summary>
    /// Shows the pop up.
    /// </summary>
    /// <param name="type">Type.</param>
    public void ShowPopUp(MapNode type)
    {
        // Selects a day node: its anchor is looked up through zingDays by the node's dayIndex, so
        // dayIndex must be a valid index into the built days. selectedMapNode is left unchanged,
        // so it keeps whatever sub-node ShowSubPopUp last chose, or null if none was chosen.
        popUpType = type.nodeType;
        currentDay = zingDays[type.dayIndex].ob.transform;
        lastPopup = currentPopup;
        currentPopup = currentDay;
        if (!popUpVisible || currentPopup != lastPopup)
        {
            MenuScreen.sndManager.PlayOneShotSound(popUpOpen, true);
        }
        popUpVisible = true;
    }

    /// <summary>
    /// Builds the map.
    /// </summary>
    /// <param name="mask">Mask.</param>
    /// <param name="index">Index.</param>
    /// <param name="insightDayCounter">Insight day counter.</param>
    void BuildMap(LayerMask mask, ref int index, ref int insightDayCounter)
    {
        // Walks the map points in order and builds each day under mapHolder: a line piece to the
        // next point, a parent object named Node or CurrentDay, and a child that is either the
        // avatar prefab for the current day or a sphere textured as past, future or insight. index
        // and insightDayCounter advance once per point, minX and maxX collect the horizontal
        // extent, and the scroll range is set from them at the end.
        foreach (MCP.JSON_Map entry in map)
        {
            GameObject mid;
            // The next point is found from the current entry's list position plus one; for the
            // last point this equals map.Count, so no line piece is made after it.
            int tempIndex = this.map.IndexOf(entry) + 1;
            if (tempIndex != map.Count)
            {
                Vector2 currentPos = new Vector2(entry.x, entry.y);
                Vector2 tempPos = new Vector2(map[tempIndex].x, map[tempIndex].y);

                float i = Vector2.Distance(currentPos, tempPos);
                // i is the length between the points in raw map units, and the angle is measured
                // from the −x axis. Vector2.Angle is unsigned, from 0 to 180, so the cross product
                // picks the half: with both Vector2s widened to z = 0, cross.z equals the y
                // difference, and when it is positive the angle becomes 360 − angle.
                float angle = Vector2.Angle(tempPos - currentPos, -Vector2.right);
                Vector3 cross = Vector3.Cross(tempPos - currentPos, -Vector2.right);
                // Example: the next point is 100 map units from here with the same x, (0, +100);
                // the unsigned angle to −x is 90, cross.z is 100 > 0, so the angle becomes 270 and
                // the piece is rotated by −270 degrees about z.
                if (cross.z > 0)
                    angle = 360 - angle;

                // Map coordinates are scaled by 0.00125 into local units with y negated, so larger
                // map y values sit lower in the scene; e.g. point (800, 400) becomes (1.0, −0.5).
                // Day nodes use the same conversion, so lines and nodes line up.
                currentPos.x *= 0.00125f;
                currentPos.y *= -0.00125f;
                tempPos.x *= 0.00125f;
                tempPos.y *= -0.00125f;
                // Each line piece is a primitive sphere, parented to mapHolder, placed at the
                // midpoint of the two scaled points and stretched along its rotated local x,
                // textured with lineMid.
                mid = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                mid.GetComponent<Renderer>().material = mapIcon;
                mid.transform.parent = mapHolder.transform;
                mid.transform.Rotate(new Vector3(0, 0, 1), -angle);
                mid.transform.localPosition = currentPos + ((tempPos - currentPos) / 2);
                mid.name = "midLine";
                mid.isStatic = true;
                mid.layer = mask;
                mid.GetComponent<Renderer>().material.mainTexture = lineMid;
				// Length along x is the scaled distance minus 0.1, e.g. points 400 map units apart
				// give 0.5 − 0.1 = 0.4, so each piece is 0.1 shorter than the distance between the
				// two centres. Points 80 map units apart or less give an x scale of zero or below.
				mid.transform.localScale = new Vector3(i*0.00125f - 0.1f, 0.1f, 0.1f);
            }

            // The parent object holds the day's position; the visible sphere or avatar is its
            // child, and reward sub-nodes are parented to it later, so this transform is what
            // zingDays stores and what popups anchor to.
            GameObject nodeParent = new GameObject();
            nodeParent.name = "Node";
            GameObject day;
            ZingDay tempDay = new ZingDay();
            tempDay.ob = nodeParent;

            // Current day: the avatar prefab replaces the sphere, the parent is named CurrentDay
            // and becomes currentDay, the target of the intro pan and first popup. Its parent sits
            // at z 0 with the avatar at local z −1.5, while other days' parents sit at z −1.0.
            if (index == currentZingDay)
            {
                tempDay.isCurrentDay = true;
                currentDay = nodeParent.transform;
                nodeParent.name = "CurrentDay";
                day = Instantiate(avatarPrefab) as GameObject;
                day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentDay;
                day.GetComponent<MapNode>().dayIndex = index;
                nodeParent.transform.parent = mapHolder.transform;
                nodeParent.layer = mask;
                day.transform.parent = nodeParent.transform;
                day.transform.localPosition = new Vector3(0.0f, 0.0f, -1.5f);
                // Child scale is 15% of the parent's scale, and a new parent has scale 1, so day
                // visuals are 0.15 units. The parent's position is set after parenting, so it is
                // read in mapHolder's local space.
                day.transform.localScale = new Vector3(nodeParent.transform.localScale.x * 0.15f, nodeParent.transform.localScale.y * 0.15f, nodeParent.transform.localScale.z * 0.15f);
                nodeParent.transform.localPosition = new Vector3(entry.x * 0.00125f, -entry.y * 0.00125f, 0.0f);
                // With a user, the avatar sprite is picked from the profile's myAvatar indices
                // when that is present; with no user a fixed set of indices is used.
                // avatarBackground and avatarImage are then read back from the sprite component,
                // so the top bar and popups show the same picture as the map.
                if (MCP.userInfo != null)
                {
					if(MCP.userInfo.myAvatar != null)
					{
					day.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX,MCP.userInfo.myAvatar.indexY,MCP.userInfo.myAvatar.indexColor,MCP.userInfo.myAvatar.sheetIndex);
					}
                }
                else
                {
                    day.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
                }
                avatarBackground = day.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
                avatarImage = day.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;


                // The current day is an insight day at index 0 or when the counter reaches 30,
                // matching the rule used for the other days.
                if (index == 0 || insightDayCounter == 30)
                {
                    day.GetComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentInsightDay;
                    insightDayCounter = 0;

                }

                //ADD REWARD ICONS
                if (index == 0 || index == 4 || index == 7 || index == 13 || index == 21 || index == 27 || index == 34 || index == 40 || index == 43 || index == 49 || index == 52 || index == 57 || index == 60)
                {
                    // Days 0, 4, 7, 13, 21, 27, 34, 40, 43, 49, 52, 57 and 60 carry one reward
                    // sub-node. The MapNode is initialised and given one SubNode, whose scale (35%
                    // of the parent's), parent, offset and type are filled in here; the sub-node
                    // objects themselves are made later, when BuildSubNodes is broadcast.
                    day.GetComponent<MapNode>().Init();

                    day.GetComponent<MapNode>().subNodes.Add(new MapNode.SubNode());

                    //player streak reward node
                    day.GetComponent<MapNode>().dayIndex = index;
                    day.GetComponent<MapNode>().subNodes[0].localScale = new Vector3(nodeParent.transform.localScale.x * 0.35f, nodeParent.transform.localScale.y * 0.35f, nodeParent.transform.localScale.z * 0.35f);
                    day.GetComponent<MapNode>().subNodes[0].parent = nodeParent.transform;

					// The offset places the icon beside the day, and the type chooses the popup
					// branch: Behavioural at 0, 4, 13, 40, 43 and 60, Game at 7, 21, 34, 49 and
					// 57, Chest at 27 and 52. The same table appears again for non-current days
					// and in DoMapPopUp's day cases, so a change must be made in all three.
					switch(index)
					{
						case 0:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 4:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 7:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 13:
						day.GetComponent<MapNode>().subNodes[0].posX = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 21:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 27:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Chest;
						break;

						case 34:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 40:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 43:
						day.GetComponent<MapNode>().subNodes[0].posX = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 49:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 52:
						day.GetComponent<MapNode>().subNodes[0].posX = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Chest;
						break;

						case 57:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.05f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 60:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

					}

                }
            }
            else
            {
                // Other days are spheres sharing the mapIcon material; reading .material
                // afterwards gives each sphere its own copy, so setting one day's texture does not
                // change the others.
                day = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                day.GetComponent<Renderer>().sharedMaterial = mapIcon;
                day.layer = mask;
                // Days after currentZingDay get the future texture and earlier days the completed
                // one; the current day itself never reaches this branch.
                if (index > currentZingDay)
                {
                    day.GetComponent<Renderer>().material.mainTexture = stageFuture;
                }
                else
                {
                    day.GetComponent<Renderer>().material.mainTexture = stageComplete;
                }
                // Insight days fall on point 0 and every 30th point after it: the counter equals
                // the index until it is reset, so it reads 30 at point 30 and, after another
                // reset, 30 at point 60. Future insight days are typed futureDay and others
                // insightDay, and both get an insight texture that replaces the stage texture set
                // above.
                if (insightDayCounter == 30 || index == 0)
                {
                    if (index > currentZingDay)
                    {
                        day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.futureDay;
                    }
                    else
                    {
                        day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.insightDay;
                    }
                    // The counter resets only on an insight day, so the next insight day falls
                    // exactly 30 points later.
                    insightDayCounter = 0;
                    if (index > currentZingDay)
                    {
                        day.GetComponent<Renderer>().material.SetTexture(0, insightFuture);
                    }
                    else
                    {
                        day.GetComponent<Renderer>().material.SetTexture(0, insightComplete);
                    }
                }
                else
                {
                    // Ordinary days are futureDay after the current day and pastDay before it;
                    // DoMapPopUp has no case for either type, so selecting one shows no popup.
                    day.AddComponent<MapNode>().nodeType = index > currentZingDay ? MapNode.ZingMapNodeType.futureDay : MapNode.ZingMapNodeType.pastDay;
                }
                day.transform.parent = nodeParent.transform;
                day.GetComponent<MapNode>().dayIndex = index;
                nodeParent.transform.parent = mapHolder.transform;
                nodeParent.layer = mask;
                day.transform.localScale = new Vector3(nodeParent.transform.localScale.x * 0.15f, nodeParent.transform.localScale.y * 0.15f, nodeParent.transform.localScale.z * 0.15f);
                // Non-current parents sit at z −1.0 with the sphere at local z 0, while the
                // current day's parent is at z 0 with its avatar at −1.5.
                nodeParent.transform.localPosition = new Vector3(entry.x * 0.00125f, -entry.y * 0.00125f, -1.0f);

                //ADD REWARD ICONS
                if (index == 0 || index == 4 || index == 7 || index == 13 || index == 21 || index == 27 || index == 34 || index == 40 || index == 43 || index == 49 || index == 52 || index == 57 || index == 60)
                {

                    // Reward sub-nodes for non-current days are set up exactly as in the
                    // current-day block above.
                    day.GetComponent<MapNode>().Init();
                    day.GetComponent<MapNode>().subNodes.Add(new MapNode.SubNode());

                    //player streak reward node
                    day.GetComponent<MapNode>().dayIndex = index;
                    day.GetComponent<MapNode>().subNodes[0].localScale = new Vector3(nodeParent.transform.localScale.x * 0.35f, nodeParent.transform.localScale.y * 0.35f, nodeParent.transform.localScale.z * 0.35f);
                    day.GetComponent<MapNode>().subNodes[0].parent = nodeParent.transform;

					switch(index)
					{
						case 0:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 4:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 7:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 13:
						day.GetComponent<MapNode>().subNodes[0].posX = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 21:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 27:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Chest;
						break;

						case 34:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 40:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 43:
						day.GetComponent<MapNode>().subNodes[0].posX = 0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

						case 49:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 52:
						day.GetComponent<MapNode>().subNodes[0].posX = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Chest;
						break;

						case 57:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.2f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.05f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Game;
						break;

						case 60:
						day.GetComponent<MapNode>().subNodes[0].posX = -0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posY = 0.25f;
                        day.GetComponent<MapNode>().subNodes[0].posZ = -0.1f;
                        day.GetComponent<MapNode>().subNodes[0].nodeType = MapNode.ZingMapNodeType.Behavioural;
						break;

					}
                }
            }

            // minX starts at 100 and maxX at 0, so points with scaled x from 0 to 100 set both
            // bounds; e.g. nodes spanning x 0.1 to 5.0 give minX 0.1 and maxX 5.0.
            if (nodeParent.transform.localPosition.x < minX)
            {
                minX = nodeParent.transform.localPosition.x;
            }
            if (nodeParent.transform.localPosition.x > maxX)
            {
                maxX = nodeParent.transform.localPosition.x;
            }
            // Days are added in point order, keeping zingDays[index] aligned with each node's
            // dayIndex.
            zingDays.Add(tempDay);
            index++;
            insightDayCounter++;
        }
        // BroadcastMessage calls BuildSubNodes on every component of mapHolder and of its
        // children, so each MapNode builds its sub-nodes from the data filled in above. It must
        // run after every node is parented to mapHolder, which is why it comes after the loop.
        mapHolder.BroadcastMessage("BuildSubNodes");
        // The scroll range is the negated horizontal extent: with minX 0.1 and maxX 5.0,
        // startScrollPos is −0.1, endScrollPos is −5.0, and scrollPos starts at the left end.
        // Putting the holder at −x brings the node at local x to world x 0.
        startScrollPos = -minX;
        endScrollPos = -maxX;
        scrollPos = startScrollPos;
        verticalScroll = startScrollPos;
    }

    /// <summary>
    /// Does the map pop up.
    /// </summary>
    void DoMapPopUp()
    {
        // Finds the anchor's screen position. WorldToScreenPoint measures y from the bottom of the
        // screen, so GUI rects below use Screen.height − point.y.
        Vector2 point = cameraGo.GetComponent<Camera>().WorldToScreenPoint(currentDay.transform.position);

        // The popup is drawn only while the anchor's renderer is visible to a camera, so panning
        // the node out of view hides it without clearing popUpVisible; it reappears when the node
        // comes back.
        if (popUpVisible && currentDay.GetComponentInChildren<Renderer>().isVisible)
        {
            switch (popUpType)
            {
				case MapNode.ZingMapNodeType.friendDay:
                    // friendDay draws its own box at a fixed top of 32.5% of the screen height,
                    // starting 0.09 × popup size to the right of the anchor, with the user's name
                    // as header and a button.
                    GUI.BeginGroup(new Rect(point.x + (popUpBackgroundScale * 0.225f * 0.4f), screenSize.height * 0.325f, popUpBackgroundScale, popUpBackgroundScale));
                    GUI.Label(new Rect(0, 0, popUpBackgroundScale, popUpBackgroundScale), string.Empty, "PopUp_Bg");
                    if (MCP.userInfo != null)
                    {
                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - (popUpBackgroundScale * 0.2f), popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopOutGizmo_Header");
                    }
                    else
                    {
                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - (popUpBackgroundScale * 0.2f), popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopOutGizmo_Header");
                    }
                    DoButton(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale - (popUpBackgroundScale * 0.2f), popUpBackgroundScale * 0.15f), MCP.Text(348), "RedButton", true);
                    GUI.EndGroup();


                    // The arrow depends on the anchor's height: when its GUI y is below 33% of the
                    // screen height plus 38.75% of the popup size (579.6 px at 1080 high with a
                    // 576 px popup), the flipped arrow is drawn below the anchor point, otherwise
                    // the normal arrow above it.
                    if (Screen.height - point.y < screenSize.height * 0.33f + (popUpBackgroundScale * 0.775f * 0.5f))
                    {
                        GUI.Label(new Rect(point.x, Screen.height - point.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrowFlip);
                    }
                    else
                    {
                        GUI.Label(new Rect(point.x, Screen.height - point.y - (popUpBackgroundScale * 0.225f), popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrow);
                    }
                    break;
                case MapNode.ZingMapNodeType.insightDay:
                    // The remaining popup types share the two-argument DoMapPopUp; types with no
                    // case here, such as pastDay, futureDay and ZbUnlock, draw nothing.
                    DoMapPopUp(point, MapNode.ZingMapNodeType.insightDay);
                    break;
                case MapNode.ZingMapNodeType.currentInsightDay:
                    DoMapPopUp(point, MapNode.ZingMapNodeType.currentInsightDay);
                    break;
                case MapNode.ZingMapNodeType.currentDay:
                    DoMapPopUp(point, MapNode.ZingMapNodeType.currentDay);
                    break;
                case MapNode.ZingMapNodeType.Behavioural:
                    DoMapPopUp(point, MapNode.ZingMapNodeType.Behavioural);
                    break;
                case MapNode.ZingMapNodeType.Game:
                    DoMapPopUp(point, MapNode.ZingMapNodeType.Game);
                    break;
                case MapNode.ZingMapNodeType.Chest:
                    DoMapPopUp(point, MapNode.ZingMapNodeType.Chest);
                    break;
            }
        }
    }

    /// <summary>
    /// Does the map pop up.
    /// </summary>
    /// <param name="point">Point.</param>
    /// <param name="type">Type.</param>
    public void DoMapPopUp(Vector2 point, MapNode.ZingMapNodeType type)
    {
        //mirror flip rects if greater than center
        if (point.x > Screen.width / 2)
        {
			// Anchors on the right half get a mirrored popup: ScaleAroundPivot(−1, 1) about the
			// anchor flips the background and arrow to the left, and the same call after them
			// flips the GUI matrix back, since mirroring twice cancels. Text, buttons and icons
			// are drawn after the flip back and moved with the size offset instead, so they are
			// never mirrored.
			GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), new Vector2(point.x, Screen.height - point.y));
        }
        if (internalState == InternalState.fullscreen)
        {
            // In fullscreen the popup is skipped when the anchor lies within 5% of the popup size
            // of the top or bottom edge, or beyond either side of the screen; point.y counts from
            // the bottom.
            if (point.y > Screen.height - (popUpBackgroundScale * 0.05f) || point.y < (popUpBackgroundScale * 0.05f) || point.x < 0 || point.x > Screen.width)
            {
                return;
            }
        }
        else
        {
            // In the normal state the anchor must lie inside the framed map area: at 1920×1080
            // with a 576 px popup, point.y must be between 181.8 and 700.2 from the bottom and x
            // between 220.8 and 1699.2, the middle 77% of the width.
            if (point.y > Screen.height - (screenSize.height * 0.325f + (popUpBackgroundScale * 0.05f)) || point.y < Screen.height - ((screenSize.height * 0.325f) - (popUpBackgroundScale * 0.05f) + popUpBackgroundScale) || point.x < Screen.width * 0.115f || point.x > Screen.width * 0.885f)
            {
                return;
            }

        }

        float tempOffset;
        if (internalState == InternalState.fullscreen)
        {
            // Fullscreen centres the popup vertically on the anchor but keeps it on screen: top =
            // min(H − s, max(0, GUI y − s/2)). At H 1080 and s 576, an anchor at GUI y 300 gives
            // 12 and one at 1000 gives min(504, 712) = 504. The normal state fixes the top at
            // 32.5% of the screen height.
            tempOffset = Mathf.Min(Screen.height - popUpBackgroundScale, Mathf.Max(0, Screen.height - point.y - (popUpBackgroundScale / 2)));
        }
        else
        {
            tempOffset = screenSize.height * 0.325f;
        }
        // The background starts (0.211 − 0.059) × s to the right of the anchor, about 87.5 px for
        // s = 576, and is s wide, so it spans from 87.5 to 663.5 px right of the anchor before any
        // mirroring.
        Rect popUpRect = new Rect(point.x - (popUpBackgroundScale * 0.059f) + (popUpBackgroundScale * 0.211f), tempOffset, popUpBackgroundScale, popUpBackgroundScale);
        GUI.DrawTexture(popUpRect, popUpBackground);
        if (Screen.height - point.y < screenSize.height * 0.33f + (popUpBackgroundScale * 0.775f * 0.5f))
        {
            // The flipped arrow is drawn with its top at the anchor's GUI y; the normal arrow
            // below it is drawn 0.225 × s higher, so its bottom touches the anchor.
            GUI.DrawTexture(new Rect(point.x, Screen.height - point.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrowFlip);
        }
        else
        {

            GUI.DrawTexture(new Rect(point.x, Screen.height - point.y - (popUpBackgroundScale * 0.225f), popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrow);
        }
        //do flip back
        if (point.x > Screen.width/2)
        {
			GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), new Vector2(point.x, Screen.height - point.y));
        }
        float size = 0;
        if (point.x > Screen.width / 2)
        {
            // size moves the unmirrored parts onto the mirrored popup: size = −s + 0.118s − 0.422s
            // = −1.304s, about −751 px for s = 576. The mirrored background spans from about 663.5
            // to 87.5 px left of the anchor, and the content group's x, anchor + 87.5 − 751, lands
            // on its left edge at about −663.5.
            size = -popUpBackgroundScale + (2 * popUpBackgroundScale * 0.059f) - (2 * popUpBackgroundScale * 0.211f);
        }

        // The close button sits at anchor + s + size: 576 px right of the anchor normally, inside
        // the background's right end at 663.5; mirrored it is at about −175 px, inside the
        // mirrored background's right end at −87.5. Closing only clears popUpVisible; the
        // selection is kept.
        if (DoButton(new Rect(point.x + (popUpBackgroundScale) + size, tempOffset, popUpBackgroundScale * 0.15f, popUpBackgroundScale * 0.15f), popUpCloseIcon))
        {
            popUpVisible = false;
        }

        //Check and draw reward number
        if (selectedMapNode != null)
        {
            // When the selected sub-node's state is locked or unlocked, a 0.4 × s icon for that
            // state and popup type is drawn over the popup's top-left corner, 0.1 × s above its
            // top; the normal and collected states draw no icon here.
            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
            {
                switch (selectedMapNode.unlockState)
                {
                    case MapNode.UnlockState.locked:
                        switch (type)
                        {
                            case MapNode.ZingMapNodeType.Game:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.gameLockedIcon);
                                break;
                            case MapNode.ZingMapNodeType.Behavioural:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.zbRewardLockIcon);
                                break;
                            case MapNode.ZingMapNodeType.Chest:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.lockedChestIcon);
                                break;
                        }

                        break;
                    case MapNode.UnlockState.unlocked:
                        switch (type)
                        {
                            case MapNode.ZingMapNodeType.Game:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.gameUnlockIcon);
                                break;
                            case MapNode.ZingMapNodeType.Behavioural:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.zbRewardIcon);
                                break;
                            case MapNode.ZingMapNodeType.Chest:
                                GUI.DrawTexture(new Rect(point.x + size + (popUpBackgroundScale * 0.05f), tempOffset - (popUpBackgroundScale * 0.1f), (popUpBackgroundScale * 0.4f), (popUpBackgroundScale * 0.4f)), MapNode.unlockedChestIcon);
                                break;
                        }
                        break;
                }

            }
        }

        // The content group is the background rect shifted by size, so positions inside are
        // relative to the popup's top-left whether or not it is mirrored. Day popups show the
        // user's name, the avatar with a shadow and the profile's current day; without a user they
        // show a fixed title and label instead.
        GUI.BeginGroup(new Rect(point.x - (popUpBackgroundScale * 0.059f) + (popUpBackgroundScale * 0.211f) + size, tempOffset, popUpBackgroundScale, popUpBackgroundScale));
        if (MCP.userInfo != null)
        {
            switch (type)
            {
                case MapNode.ZingMapNodeType.currentInsightDay:
                case MapNode.ZingMapNodeType.currentDay:
                case MapNode.ZingMapNodeType.insightDay:

                    float avatarBorderPositionOffsetX = 0.05f;
                    float avatarBorderPositionOffsetY = -0.03f;
                    GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.12f, popUpBackgroundScale - (popUpBackgroundScale * 0.2f), popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopUpTitle");
                    GUI.BeginGroup(new Rect((popUpBackgroundScale * 0.05f), (popUpBackgroundScale * 0.3f), popUpBackgroundScale * 0.98f, popUpBackgroundScale));

					Rect avatarBgRect = new Rect(popUpBackgroundScale * (0.0f + avatarBorderPositionOffsetX),
                                             popUpBackgroundScale * (0.0f + avatarBorderPositionOffsetY),
                                             popUpBackgroundScale * 0.3f,
                                             popUpBackgroundScale * 0.3f);
					Rect avatarBgRectShadow = new Rect(avatarBgRect);
					avatarBgRectShadow.x += shadowOffset;
					avatarBgRectShadow.y += shadowOffset;
					// shadowColor tints the offset copy; GUI.color must go back to white before
					// the real draws, or the avatar background and image would be tinted as well.
					GUI.color = shadowColor;	// Shadow color
					GUI.DrawTexture(avatarBgRectShadow, avatarBackground);
					GUI.color = Color.white;	// Reset the color to normal
                    GUI.DrawTexture(avatarBgRect, avatarBackground);
                    GUI.DrawTexture(new Rect(popUpBackgroundScale * (0.0625f + avatarBorderPositionOffsetX),
                                             popUpBackgroundScale * (0.0625f + avatarBorderPositionOffsetY),
                                             popUpBackgroundScale * 0.175f,
                                             popUpBackgroundScale * 0.175f), avatarImage);
					
                    int tempFontSize = GUI.skin.GetStyle("PopUpContent").fontSize;
                    GUI.skin.GetStyle("PopUpContent").fontSize = 16;
                    bool tempWordWrap = GUI.skin.GetStyle("PopUpContent").wordWrap;
                    GUI.skin.GetStyle("PopUpContent").wordWrap = true;
                    GUI.skin.GetStyle("PopUpContent").fontSize = tempFontSize;
                    GUI.skin.GetStyle("PopUpContent").wordWrap = tempWordWrap;

                    // This label is sized from todayButtonScale, the top-bar button width, rather
                    // than from the popup size, so it follows the top-bar layout computed in
                    // DoGUI.
                    Rect rect = new Rect(todayButtonScale * 0.5125f, todayButtonScale * 0.05f, todayButtonScale * 0.6f, todayButtonScale * 0.225f);
                    GUI.Label(rect, "Zing day: " + MCP.userInfo.memberProfile.currentZingDay, "PopUpContentLeft");
                    GUI.EndGroup();
                    break;
            }

        }
        else
        {
            switch (type)
            {
                case MapNode.ZingMapNodeType.currentInsightDay:
                case MapNode.ZingMapNodeType.currentDay:
                case MapNode.ZingMapNodeType.insightDay:
                    GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - (popUpBackgroundScale * 0.2f), popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopUpTitle");
                    GUI.BeginGroup(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.98f, popUpBackgroundScale));

					Rect avatarBgRect = new Rect((0.0f), (0.0f), popUpBackgroundScale*0.3f, popUpBackgroundScale*0.3f);
					Rect avatarBgRectShadow = new Rect(avatarBgRect);
					avatarBgRectShadow.x += shadowOffset;
					avatarBgRectShadow.y += shadowOffset;
					GUI.color = shadowColor;	// Shadow color
					GUI.DrawTexture(avatarBgRectShadow, avatarBackground);
					GUI.color = Color.white;	// Reset the color to normal
                    GUI.DrawTexture(avatarBgRect, avatarBackground);
                    GUI.DrawTexture(new Rect((popUpBackgroundScale * 0.0625f), (popUpBackgroundScale * 0.0625f), popUpBackgroundScale * 0.175f, popUpBackgroundScale * 0.175f), avatarImage);
                    GUI.Label(new Rect(todayButtonScale * 0.4f, 0, todayButtonScale * 0.75f, todayButtonScale * 0.25f), "Zing Sport", "PopUpContent");
                    GUI.EndGroup();
                    break;
                case MapNode.ZingMapNodeType.Game:
                    break;
                case MapNode.ZingMapNodeType.Behavioural:
                    break;
            }
        }
        switch (type)
        {
            case MapNode.ZingMapNodeType.currentDay:
                if (MCP.userInfo != null)
                {
                    // The insight launch button appears while the profile's insight number is at
                    // most currentZingDay / 30 in integer division: on day 45 that is 1, so
                    // insight numbers 0 and 1 show it and 2 does not; on day 29 only 0 does.
                    // Junior mode loads a different launcher scene.
                    if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay/30)
                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.42f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.125f), MCP.Text(349), "RedButton", true))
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

                // Today's activity is always offered on the current-day popup, 74% of the way
                // down, below the insight button at 58%.
                if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.26f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.125f), MCP.Text(301), "RedButton", true))
                {
                    LoadMenu("NewTodaysActivityScreen");
                }
                break;
            case MapNode.ZingMapNodeType.currentInsightDay:
                // The current insight day uses the same insight rule for a user and always shows
                // the launcher without one; its buttons are 10% of s tall at 66.5% and 77.5% down
                // the popup.
                if (MCP.userInfo != null)
                {
                    if (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay/30)
                    {
                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.335f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(349), "RedButton", true))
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
                    if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.335f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(349), "RedButton", true))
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
                if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(301), "RedButton", true))
                {
                    LoadMenu("NewTodaysActivityScreen");
                }
                break;
            case MapNode.ZingMapNodeType.insightDay:
                // A past insight day links to the feedback report instead of the launcher.
                if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(350), "RedButton", true))
                {
                    LoadMenu("InsightFeedbackReport_Screen");
                }
                break;
            case MapNode.ZingMapNodeType.friendDay:
                if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(351), "RedButton", true))
                {
                    LoadMenu("NewTodaysActivityScreen");
                }
                break;
            case MapNode.ZingMapNodeType.ZbUnlock:
                break;
            case MapNode.ZingMapNodeType.Behavioural:
                // Reward texts are chosen by the selected sub-node's dayIndex, so these cases must
                // match the Behavioural days set in BuildMap: 0, 4, 13, 40, 43 and 60.
                switch (selectedMapNode.dayIndex)
                {
                    case 0:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(304), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(305), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(306), "RedButton", true))
                                        {
                                            // Collecting: each map achievement entry whose
                                            // dayIndex string parses to the node's dayIndex + 1 is
                                            // marked collected, so node 4 matches entry "5". The
                                            // node then switches to collected with the completed
                                            // reward icon, AddZingBits gets 100 and the popup
                                            // closes. int.Parse throws if any entry's dayIndex is
                                            // not a plain integer.
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.zbRewardCompletedIcon;
                                                }
                                            }
                                            AddZingBits(100);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(305), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(304), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }

                        break;
                    case 4:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(309), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(310), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(306), "RedButton", true))
                                        {
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.zbRewardCompletedIcon;
                                                }
                                            }
                                            AddZingBits(100);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(311), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(309), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                    case 13:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(312), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(313), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(306), "RedButton", true))
                                        {
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.zbRewardCompletedIcon;
                                                }
                                            }
                                            // Collecting day 13 also marks the entry with day 28
                                            // completed and unlocks the chest on node 27, found by
                                            // the object name "Day 27 SubNode", switching it to
                                            // the unlocked chest texture. GameObject.Find matches
                                            // only active objects with that exact name. This
                                            // reward passes 50 to AddZingBits rather than 100.
                                            foreach (MCP.MapDay insightDay in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                Debug.Log(insightDay.dayIndex);
                                                if (int.Parse(insightDay.dayIndex) == 28)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(insightDay)].completed = "1";
                                                    GameObject insightChestGo = GameObject.Find("Day 27 SubNode");
                                                    if (insightChestGo == null)
                                                    {
                                                        Debug.Log("Day not found!");
                                                    }
                                                    insightChestGo.GetComponent<MapNode>().unlockState = MapNode.UnlockState.unlocked;
                                                    insightChestGo.GetComponent<MapNode>().GetComponent<Renderer>().material.mainTexture = MapNode.unlockedChestIcon;
                                                    Debug.Log("Chest unlock for day = " + insightChestGo.GetComponent<MapNode>().dayIndex);
                                                }
                                            }
                                            AddZingBits(50);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(314), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(312), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(352), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                    case 40:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(315), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(316), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(317), "RedButton", true))
                                        {

                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(315), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(315), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                            {

                            }
                        }

                        break;
                    case 43:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(318), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(319), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(306), "RedButton", true))
                                        {
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.zbRewardCompletedIcon;
                                                }
                                            }
                                            AddZingBits(100);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(320), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(320), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                    case 60:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(321), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(322), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(306), "RedButton", true))
                                        {
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.zbRewardCompletedIcon;
                                                }
                                            }
                                            AddZingBits(100);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(323), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(321), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }
                        break;
                }
                break;
            case MapNode.ZingMapNodeType.Game:
                switch (selectedMapNode.dayIndex)
                {
                    case 7:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(324), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(325), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                                        {


                                            // Game rewards mark the entry collected and give the
                                            // node the completed game icon, then add a profile
                                            // addon to the user's inventory instead of zingbits;
                                            // here the addon is marked bought and the coroutine
                                            // from MCP.UpdateMemberProfile is started.
                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.gameCompletedIcon;
                                                }
                                            }

                                            Debug.Log("ADDING PROFILE ADDON ( FAVOURITE FOOD )");
                                            MCP.MyProfileAddons favFood = new MCP.MyProfileAddons();
                                            favFood.addonIndex = "1";
                                            favFood.name = "Favourite Food";
                                            favFood.bought = "1";
                                            MCP.userInfo.memberProfile.myInventory.profileAddons.Add(favFood);
                                            StartCoroutine(MCP.UpdateMemberProfile(false));
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(327), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(324), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }

                        break;
                    case 21:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(355), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(356), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                                        {


                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.gameCompletedIcon;
                                                }
                                            }

                                            //add addon
                                            MCP.MyProfileAddons favFood = new MCP.MyProfileAddons();
                                            favFood.addonIndex = "1";
                                            favFood.name = "Horoscope";
                                            favFood.bought = "1";
                                            MCP.userInfo.memberProfile.myInventory.profileAddons.Add(favFood);
                                            StartCoroutine(MCP.UpdateMemberProfile(false));
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(357), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(329), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }

                        break;
                    case 34:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(330), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(331), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                                        {


                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.gameCompletedIcon;
                                                }
                                            }

                                            //add addon
                                            MCP.MyProfileAddons favFood = new MCP.MyProfileAddons();
                                            favFood.addonIndex = "1";
                                            favFood.name = "Horoscope";
                                            MCP.userInfo.memberProfile.myInventory.profileAddons.Add(favFood);
                                            AddZingBits(0);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(331), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(353), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                    case 49:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(332), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(333), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                                        {


                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.gameCompletedIcon;
                                                }
                                            }

                                            //add addon
                                            MCP.MyProfileAddons favFood = new MCP.MyProfileAddons();
                                            favFood.addonIndex = "1";
                                            favFood.name = "Horoscope";
                                            MCP.userInfo.memberProfile.myInventory.profileAddons.Add(favFood);
                                            AddZingBits(0);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(333), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(334), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                    case 57:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(335), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(336), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(326), "RedButton", true))
                                        {


                                            foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                            {
                                                if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                {
                                                    MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                    selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                    selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.gameCompletedIcon;
                                                }
                                            }

                                            //add addon
                                            MCP.MyProfileAddons favFood = new MCP.MyProfileAddons();
                                            favFood.addonIndex = "2";
                                            favFood.name = "Dream";
                                            MCP.userInfo.memberProfile.myInventory.profileAddons.Add(favFood);
                                            AddZingBits(0);
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(337), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(337), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                }
                break;
            case MapNode.ZingMapNodeType.Chest:
                // The Chest cases must match BuildMap's chest days, 27 and 52; the chest on day 27
                // is also the one that collecting the day 13 reward unlocks.
                switch (selectedMapNode.dayIndex)
                {
                    case 27:
                        if (selectedMapNode != null)
                        {


                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(341), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        // The chest can only be opened once its day has been reached
                                        if (currentZingDay >= selectedMapNode.dayIndex)
                                        {
                                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(338), "PopUpContent");
                                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(339), "RedButton", true))
                                            {


                                                // Opening a chest marks its entry collected, shows
                                                // the open chest texture, adds a theme to the
                                                // inventory, passes −500 to AddZingBits and raises
                                                // itemUnlockedPopup with a message that DoGUI shows
                                                // in the normal state until its box reports a close.
                                                foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                                {
                                                    if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                    {
                                                        MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                        selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                        selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.openChestIcon;
                                                    }
                                                }

                                                //add visual theme
                                                MCP.MyTheme theTheme = new MCP.MyTheme();
                                                theTheme.name = "Clouds";
                                                theTheme.themeIndex = "7";
                                                MCP.userInfo.memberProfile.myInventory.themes.Add(theTheme);
                                                AddZingBits(-500);
                                                popUpVisible = false;
                                                itemUnlockedPopup = true;
                                                itemUnlockedPopupText = MCP.Text(340);
                                            }
                                        }
                                        else
                                        {
                                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(341), "PopUpContent");
                                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                            {
                                                popUpVisible = false;
                                            }
                                        }

                                        break;
                                    case MapNode.UnlockState.collected:
                                        selectedMapNode.unlockState = MapNode.UnlockState.unlocked;
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(342), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(343), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }

                        break;
                    case 52:
                        if (selectedMapNode != null)
                        {
                            if (selectedMapNode.unlockState != MapNode.UnlockState.normal)
                            {
                                switch (selectedMapNode.unlockState)
                                {
                                    case MapNode.UnlockState.locked:
                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(343), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                    case MapNode.UnlockState.unlocked:
                                        // The chest can only be opened once its day has been reached
                                        if (currentZingDay >= selectedMapNode.dayIndex)
                                        {
                                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(344), "PopUpContent");
                                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(339), "RedButton", true))
                                            {


                                                foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                                                {
                                                    if (int.Parse(day.dayIndex) == selectedMapNode.dayIndex + 1)
                                                    {
                                                        MCP.userInfo.memberProfile.mapAchievements.mapDays[MCP.userInfo.memberProfile.mapAchievements.mapDays.IndexOf(day)].collected = "1";
                                                        selectedMapNode.unlockState = MapNode.UnlockState.collected;
                                                        selectedMapNode.GetComponent<Renderer>().material.mainTexture = MapNode.openChestIcon;
                                                    }
                                                }

                                                // Day 52 repeats the day 27 opening steps with a
                                                // different theme and message.
                                                MCP.MyTheme theTheme = new MCP.MyTheme();
                                                theTheme.name = "Wormhole";
                                                theTheme.themeIndex = "8";
                                                MCP.userInfo.memberProfile.myInventory.themes.Add(theTheme);
                                                AddZingBits(-500);
                                                popUpVisible = false;
                                                itemUnlockedPopup = true;
                                                itemUnlockedPopupText = MCP.Text(346);
                                            }
                                        }
                                        else
                                        {
                                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(341), "PopUpContent");
                                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                            {
                                                popUpVisible = false;
                                            }
                                        }
                                        break;
                                    case MapNode.UnlockState.collected:

                                        GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(354), "PopUpContent");
                                        if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                                        {
                                            popUpVisible = false;
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.01f, popUpBackgroundScale * 0.8f, popUpBackgroundScale * 0.8f), MCP.Text(343), "PopUpContent");
                            if (DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - (popUpBackgroundScale * 0.225f), popUpBackgroundScale - (popUpBackgroundScale * 0.25f), popUpBackgroundScale * 0.1f), MCP.Text(308), "RedButton", true))
                            {
                                popUpVisible = false;
                            }
                        }


                        break;
                }
                break;
        }

        // Closes the content group opened before the type switch; every path through the switch
        // reaches this point, so each BeginGroup is matched.
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the avatar.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    public void DrawAvatar(float x, float y, float width, float height)
    {
        // Draws the avatar inside a width × height box: the values are doubled and then halved, so
        // the background fills exactly the given size, and the image is inset by a quarter and
        // half as large; e.g. a 100 × 100 box gets a 50 × 50 image at offset (25, 25). A 75% black
        // copy offset by shadowOffset is drawn first as the shadow.
        width *= 2.0f;
        height *= 2.0f;

        Rect tempRect = new Rect(x + shadowOffset, y + shadowOffset, width * 0.5f, height * 0.5f);
		GUI.color = new Color(0, 0, 0, 0.75f);	// Shadow color
        GUI.DrawTexture(tempRect, avatarBackground);
		GUI.color = Color.white;	// Reset the color to normal
        GUI.DrawTexture(new Rect(x, y, width * 0.5f, height * 0.5f), avatarBackground);
        GUI.DrawTexture(new Rect(x + width * 0.125f, y + height * 0.125f, width * 0.25f, height * 0.25f), avatarImage);
    }

    /// <summary>
    /// Zing day.
    /// </summary>
    class ZingDay
    {
        /// <summary>
        /// The ob.
        /// </summary>
        public GameObject ob;

        /// <summary>
        /// The is current day.
        /// </summary>
        public bool isCurrentDay;
    }

    /// <summary>
    /// The damping.
    /// </summary>
    public float damping = 6.0f;
	
    /// <summary>
    /// The smooth.
    /// </summary>
    public bool smooth = true;
	
    /// <summary>
    /// The minimum distance.
    /// </summary>
    public float minDistance = 10.0f;
    
    /// <summary>
    /// The property.
    /// </summary>
	public string property = "";
	
    /// <summary>
    /// The minimum x.
    /// </summary>
    private float minX = 100;

    /// <summary>
    /// The current zing day.
    /// </summary>
    int currentZingDay;

    /// <summary>
    /// The max x.
    /// </summary>
    float maxX;
    /// <summary>
    /// The movement enabled.
    /// </summary>
    bool movementEnabled;

    /// <summary>
    /// The local time.
    /// </summary>
    float localTime;

    /// <summary>
    /// The initial map holder position.
    /// </summary>
    Vector3 initialMapHolderPosition;

    /// <summary>
    /// The scroll progress.
    /// </summary>
    float scrollProgress;

    /// <summary>
    /// The vertical scroll prog.
    /// </summary>
    float verticalScrollProg;

    /// <summary>
    /// The itemun locked popup.
    /// </summary>
    bool itemUnlockedPopup;
    /// <summary>
    /// The itemun locked popup text.
    /// </summary>
    string itemUnlockedPopupText = string.Empty;
    /// <summary>
    /// The repeat button enabled.
    /// </summary>
	bool repeatButtonEnabled;

    /// <summary>
    /// The camera zoom.
    /// </summary>
	AudioClip cameraZoom;
    /// <summary>
    /// The first runthrough popup.
    /// </summary>
    bool firstRunthroughPopup;

    /// <summary>
    /// The style cache.
    /// </summary>
    GUIStyle styleCache;
    /// <summary>
    /// The font size cache.
    /// </summary>
    int fontSizeCache;

    /// <summary>
    /// Display state of the map.
    /// </summary>
    private enum InternalState
    {
        /// <summary>
        /// normal shows the framed map with the top bar, with the camera viewport set each frame by
        /// Update; fullscreen gives the camera the whole screen and uses the smaller left nav bar.
        /// </summary>
        normal,
        fullscreen,
    }

    /// <summary>
    /// Internal State
    /// </summary>
    private InternalState internalState;
}
