/*
 * Builds a scrollable editor map of day markers from the JSON map list and animates the camera
 * onto the current day, then handles dragging, zooming and an info pop-up. Start loads textures
 * and the sound, reads the map, fixes the current day and calls BuildMap. BuildMap turns each map
 * entry into a node under mapHolder, joins neighbours with line quads, fills zingDays in map order
 * and sets currentDay and the horizontal scroll bounds. Update first runs a two-second intro
 * scroll and zoom toward currentDay, then handles wheel zoom and touch or mouse dragging. DoGUI
 * then calls TestMapFunc, DoPopUp and DoMapPopUp to draw the pop-up for popUpType, anchored on
 * currentDay; ShowPopUp moves that anchor to another node.
 */
using UnityEngine;
using System.Collections.Generic;


public class ZingMapEditor : MenuScreen
{
	[SerializeField]
	public List<MCP.JSON_Map> map;
	
	[SerializeField]
	public List<ZingDay> zingDays;
	
	/// <summary>
	/// Cached screen rect; DoGUI compares its width with Screen.width to rebuild the pop-up sizes
	/// only on the first frame or after a resize.
	/// </summary>
	Rect screenSize;
	Rect navBarRectFS;
	float todayButtonScale;
	
	float popUpBackgroundScale;
	Texture popUpBackgroundArrow;
	Texture popUpBackgroundArrowFlip;
	Texture popUpBackground;
	Texture avatarImage;
	Texture avatarBackground;
	
	Texture popUpCloseIcon;
	
	//Bools used for the behavior of the pop-up on the map
	bool popUpVisible;
	
	bool hasScrolled;
	
	public class ZingDay
	{
		public GameObject ob;
		public bool isCurrentDay;
	}
	
	public GameObject cameraGo;
	public GameObject currentTarget;
	
	public float damping = 6f;
	public bool smooth = true;
	public float minDistance = 10f;
	
	public GameObject mapHolder;
	public GUITexture mapBackground;
	public string property = string.Empty;
	public Material mapIcon;
	public Texture stageFuture;
	public Texture stageComplete;
	
	public Texture insightFuture;
	public Texture insightComplete;
	
	public Texture lineMid;
	public Texture lineEnd;
	public int currentWaypoint = 0;
	
	//Camera for us to move around the map
	public Camera mapCam;
	
	private Color color;
	
	public int tempVar = 0;
	
	
	private float scrollPos;
	private float startScrollPos;
	private float endScrollPos;
	
	
	//So we can track this bad boy
	private Transform currentDay;
	
	//We need a current popup so we can check for updates later.
	private Transform currentPopup;
	private Transform lastPopup;
	
	//The node we are currently clicking on
	public MapNode.ZingMapNodeType popUpType;
	
	private float desiredCameraZoom;
	
	Touch touch;
	public GameObject avatarPrefab;
	int currentZingDay = 0;
	
	bool movementEnabled = false;
	
	float localTime;
	
	Vector3 initialMapHolderPosition;
	
	float scrollProgress;
	
	AudioClip cameraZoom;
	bool cameraZoomSoundPlaying = false;
	
	/// <summary>
	/// Chooses which branches Update and TestMapFunc run; Start sets normal, and the editor value
	/// has no branch in either switch.
	/// </summary>
	InternalState internalState;
	
	enum InternalState
	{
		editor,
		normal,
		fullscreen
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		mapHolder.name = "MapHolder";
		MapNode.isEditor = true;
		popUpBackgroundArrow = Resources.Load ("map_popup_triangle") as Texture;
		popUpBackgroundArrowFlip = Resources.Load ("map_popup_triangle2") as Texture;
		popUpBackground = Resources.Load("GUI/app_popup_bg") as Texture;
		popUpCloseIcon = Resources.Load("map_popup_close") as Texture;
		avatarImage = Resources.Load("icon_mentorprofile") as Texture;
		cameraZoom = Resources.Load("Audio/ZingUpGUISounds_Default/Default_CameraZoom") as AudioClip;
		map = MCP.ReadJSONMap();
		
		LayerMask layer = LayerMask.NameToLayer("Map");
		
		int count = 0;
		
		zingDays = new List<ZingDay>();
		
		int insightDayCounter = 0;
		
		if(MCP.userInfo != null)
			currentZingDay = int.Parse(MCP.userInfo.memberProfile.currentZingDay);
		else
			currentZingDay = tempVar;
		
		// count starts at 0 and BuildMap uses it as the running index, so each node's dayIndex
		// equals its position in both map and zingDays.
		BuildMap(layer, ref count, ref insightDayCounter);
		
		// currentDay is only set by BuildMap when some index equals currentZingDay, so Update and
		// DoPopUp assume currentZingDay lies within the map.
		currentPopup = currentDay;
		mapCam = GameObject.FindGameObjectWithTag("MapCamera").GetComponent<Camera>();
		
		currentTarget = new GameObject();
		// The target is placed in raw map units with y flipped, without the 0.00125 scale BuildMap
		// applies to the nodes.
		currentTarget.transform.position = new Vector3(map [currentWaypoint].x, -map [currentWaypoint].y, 0f);
		
		internalState = InternalState.normal;
		
		localTime = 0;
		
		initialMapHolderPosition = new Vector3(0, 1f, 0);
		
	}
	
	// The editor's node dragging ends with the editor, so the maps loaded after it take clicks as maps.
	void OnDestroy()
	{
		MapNode.isEditor = false;
	}
	
	void Update ()   
	{
		
		if(!LE_PopUpMenu.baseVisible)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// && binds tighter than ||, so fullscreen enables movement anywhere, while normal
				// needs the press inside the central map area (11.5% to 88.5% of the width, 12% to
				// 66% of the height, measured from the bottom).
				if(internalState == InternalState.fullscreen || internalState == InternalState.normal && 
				   Input.mousePosition.x > Screen.width * 0.115f && 
				   Input.mousePosition.x < Screen.width * 0.885f &&
				   Input.mousePosition.y > Screen.height * 0.12f && 
				   Input.mousePosition.y < Screen.height * 0.66f)
				{
					movementEnabled = true;
				}
			}
			
			// Releasing the button or any open menu pop-up ends a drag and stops a looping zoom
			// sound.
			if(Input.GetMouseButtonUp(0) || MenuScreen.isPopUpVisible)
			{
				if(cameraZoomSoundPlaying)
				{
					sndManager.StopSound(cameraZoom);
					cameraZoomSoundPlaying = false;
				}
				movementEnabled = false;
			}
		}
		
		switch(internalState)
		{
		case InternalState.normal:
		case InternalState.fullscreen:
			UpdateScreen();
			
			localTime += Time.deltaTime;
			
			if(scrollProgress < 1 && !hasScrolled)
			{
				// localTime/2 makes the intro last two seconds, eased by SmoothStep from 0 to 1.
				scrollProgress = Mathf.SmoothStep(0.0f, 1.0f, localTime/2f);
				
				// At progress 1 scrollPos reaches -currentDay.localPosition.x and the y term
				// reaches -currentDay.localPosition.y, putting the current day under the camera; y
				// is still clamped to 0.5..1.5 further down each frame.
				scrollPos = initialMapHolderPosition.x - (currentDay.localPosition.x * scrollProgress);
				mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, initialMapHolderPosition.y - ((currentDay.localPosition.y + initialMapHolderPosition.y) * scrollProgress), mapHolder.transform.position.z);
				
				// Zoom goes from orthographic size 1 to 0.4 as progress goes from 0 to 1.
				cameraGo.GetComponent<Camera>().orthographicSize = 1f - (0.6f * scrollProgress);
			}
			else if(!hasScrolled)
			{
				sndManager.PlayOneShotSound(MenuScreen.popUpOpen);
				popUpType = zingDays[currentZingDay].ob.GetComponentInChildren<MapNode>().nodeType;
				popUpVisible = true;
				hasScrolled = true;
				
				desiredCameraZoom = cameraGo.GetComponent<Camera>().orthographicSize;
			}
			else
			{
				// Moves the zoom toward desiredCameraZoom at 0.25 units per second, stopping once
				// within one step so it does not overshoot and oscillate; the sound is stopped
				// once settled.
				if(cameraGo.GetComponent<Camera>().orthographicSize - 0.25f * Time.deltaTime > desiredCameraZoom)
				{
					cameraGo.GetComponent<Camera>().orthographicSize -= 0.25f * Time.deltaTime;
				}
				else if(cameraGo.GetComponent<Camera>().orthographicSize + 0.25f * Time.deltaTime < desiredCameraZoom)
				{
					cameraGo.GetComponent<Camera>().orthographicSize += 0.25f * Time.deltaTime;
				}
				else
				{
					if(sndManager != null)
						sndManager.StopSound(cameraZoom);
				}
	            if (Input.GetAxis ("Mouse ScrollWheel") < 0) // back
	            {
					// Wheel zoom steps by 0.05 and keeps the target inside 0.3 to 1; from 0.4, one
					// step back gives 0.45.
					if(desiredCameraZoom + 0.05f < 1)
					{
						if(sndManager != null)
						{
							if(!sndManager.IsSoundPlaying(cameraZoom))
							{
								sndManager.PlaySound(cameraZoom, true);
							}
						}
						desiredCameraZoom += 0.05f;
					}
	            }
	            if (Input.GetAxis ("Mouse ScrollWheel") > 0) // forward
	            {
					if(desiredCameraZoom - 0.05f > 0.3f)
					{
						if(sndManager != null)
						{	
							if(!sndManager.IsSoundPlaying(cameraZoom))
							{
								sndManager.PlaySound(cameraZoom, true);
							}
						}
						desiredCameraZoom -= 0.05f;
					}
	            }
				if(movementEnabled && Input.touchCount > 0)
				{
					touch = Input.touches[0];
					if(touch.phase == TouchPhase.Moved)
					{
						// A swipe a quarter of the screen wide moves the map by one unit.
						scrollPos += touch.deltaPosition.x / (Screen.width * 0.25f);
					}
				}
			}
			break;
		}
		if(!LE_PopUpMenu.baseVisible)
		{
			
			// Mouse dragging is not gated by movementEnabled, only by the base menu being hidden.
			if(Input.GetMouseButton(0))
			{
				scrollPos += Input.GetAxis("Mouse X") * 0.1f;
				
				// The check reduces to scrollPos > startScrollPos, so scrollPos stays within
				// endScrollPos..startScrollPos; with map x from 0 to 1600 that range is -2.0 to 0.
				if(-scrollPos < -startScrollPos)
				{
					scrollPos = startScrollPos;
				}
				if(-scrollPos > -endScrollPos)
				{
					scrollPos = endScrollPos;
				}
				
				mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, mapHolder.transform.position.y + Input.GetAxis("Mouse Y") * 0.1f, mapHolder.transform.position.z);
				
			}
			
			if(mapHolder.transform.position.y < 0.5f)
			{
				mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 0.5f, mapHolder.transform.position.z);
			}
			if(mapHolder.transform.position.y > 1.5f)
			{
				mapHolder.transform.position = new Vector3(mapHolder.transform.position.x, 1.5f, mapHolder.transform.position.z);
			}
			
			// Horizontal position always comes from scrollPos, so any x written to mapHolder
			// elsewhere is overwritten here each frame.
			mapHolder.transform.position = new Vector3(scrollPos, mapHolder.transform.position.y, mapHolder.transform.position.z);
		}
	}
	
	public override void DoSideGizmo(bool enableHamburger = true)
	{
		// Always asks the base for the hamburger, whatever value the caller passes.
		base.DoSideGizmo(true);
	}
	
	
	
	public override void DoGUI()
	{
		DoSideGizmo (true);
		
		// With a 1000 pixel wide screen the pop-up becomes 300 pixels square and todayButtonScale
		// becomes 206.25.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
			{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			popUpBackgroundScale = Screen.width * 0.3f;
			todayButtonScale = screenSize.width * 0.275f * 0.75f; 
			navBarRectFS = new Rect(0, Screen.width * 0.055f, Screen.width * 0.05f, Screen.width * 0.2f);
		}
		
		TestMapFunc ();
	}
	
	public void ShowPopUp(MapNode type)
	{
		popUpType = type.nodeType;
		
		// Moves the pop-up anchor to the clicked node, so DoPopUp and the intro both use this node
		// from now on.
		currentDay = zingDays[type.dayIndex].ob.transform;
		lastPopup = currentPopup;
		currentPopup = currentDay;
		
		// The open sound plays only when the pop-up was closed or a different node was picked, not
		// on a repeat click of the open node.
		if(!popUpVisible || currentPopup != lastPopup)
		{
			sndManager.PlayOneShotSound(MenuScreen.popUpOpen);
		}
			
		popUpVisible = true;
	}
	
	#region Functions
	void TestMapFunc()
	{
		switch(internalState)
		{
			case InternalState.normal:
				EndGUI();
				DoPopUp();
				break;
			case InternalState.fullscreen:
				GUI.Box(navBarRectFS, string.Empty, "PopOutGizmo_Header");
				GUI.BeginGroup(navBarRectFS);
				GUI.EndGroup();
				DoPopUp();
				
				break;
		}
	}
	/// <summary>
	/// index and insightDayCounter are passed by ref so Start's counters end past the last entry;
	/// startScrollPos and endScrollPos keep any earlier values, since Min and Max only widen them.
	/// </summary>
	void BuildMap(LayerMask mask, ref int index, ref int insightDayCounter)
	{
		foreach(MCP.JSON_Map m in map)
	    {
			// IndexOf gives the entry's position in the list for finding its successor.
			int nextIndex = map.IndexOf(m)+1;
			
			if(nextIndex != map.Count)
			{
				//Determining whether or not we need to add in a line connecting up day markers (We do not need to do it on the last day)
				Vector2 currentPosition = new Vector2(m.x, m.y);
				Vector2 nextPosition = new Vector2(map[nextIndex].x, map[nextIndex].y);
				
				float distance = Vector2.Distance(currentPosition, nextPosition);
				
				// Vector2.Angle only returns 0 to 180, so the cross product's z sign (equal to the
				// raw y difference) decides when to extend it to 360 - angle and keep the rotation
				// direction.
				float angle = Vector2.Angle(nextPosition - currentPosition, -Vector2.right);
				
				// For a next point straight to the right the angle to -right is 180 and z is 0, so
				// the quad is rotated by -180.
				Vector3 cross = Vector3.Cross(nextPosition - currentPosition, -Vector2.right);
				
				if (cross.z > 0)
					angle = 360 - angle;
				
				currentPosition.x *= 0.00125f;
				currentPosition.y *= -0.00125f;
				
				nextPosition.x *= 0.00125f;
				nextPosition.y *= -0.00125f;
				
				//Create mid line primitive
				GameObject midLine = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				midLine.GetComponent<Renderer>().sharedMaterial = mapIcon;
				midLine.transform.parent = mapHolder.transform;
				midLine.transform.Rotate(new Vector3(0, 0, 1), -angle);
				// The middle quad sits halfway between the two scaled points.
				midLine.transform.localPosition = (currentPosition) + ((nextPosition - currentPosition) / 2f);
				
				midLine.name = "midLine";
				midLine.layer = mask;
				midLine.GetComponent<Renderer>().material.SetTexture(0, lineMid);
				// Length is the scaled distance minus 0.1, leaving room for the two 0.1 wide caps;
				// a raw distance of 400 gives 0.5 - 0.1 = 0.4.
				midLine.transform.localScale = new Vector3((distance * 0.00125f) - 0.1f, 0.1f, 0.1f);
				
				
				//Create start line cap primitive
				GameObject startLine = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				startLine.GetComponent<Renderer>().sharedMaterial = mapIcon;
				startLine.transform.parent = mapHolder.transform;
				startLine.transform.Rotate(new Vector3(0, 0, 1), -angle);
				startLine.transform.localPosition = (currentPosition);
				
				startLine.name = "startLine";
				startLine.layer = mask;
				startLine.GetComponent<Renderer>().material.SetTexture(0, lineEnd);
				startLine.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				
				//Create end line cap primitive
				GameObject endLine = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				endLine.GetComponent<Renderer>().sharedMaterial = mapIcon;
				endLine.transform.parent = mapHolder.transform;
				endLine.transform.Rotate(new Vector3(0, 0, 1), -angle);
				endLine.transform.localPosition = (nextPosition);
				
				endLine.name = "endLine";
				endLine.layer = mask;
				endLine.GetComponent<Renderer>().material.SetTexture(0, lineEnd);
				// The negative x scale mirrors the cap texture so the end cap faces the opposite
				// way to the start cap.
				endLine.transform.localScale = new Vector3(-0.1f, 0.1f, 0.1f);
			}
			
			
			GameObject node = new GameObject();
			node.name = "Node";
			
			GameObject day;
			
			ZingDay currentZingDayObject = new ZingDay();
			currentZingDayObject.ob = node;
			
			//For labeling the current day a completely different way.
			if(index == currentZingDay)
			{
				currentZingDayObject.isCurrentDay = true;
				currentDay = node.transform;
				node.name = "CurrentDay";
				
				
				day = (GameObject)Instantiate(avatarPrefab);
				day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentDay;
				day.GetComponent<MapNode>().dayIndex = index;
				
				node.transform.parent = mapHolder.transform;
				
				node.layer = mask;
				
				day.transform.parent = node.transform;
				day.transform.localPosition = new Vector3(0,0,-1.5f);
				// The new node's own scale is still 1, so the avatar ends at 0.15 of a unit.
				day.transform.localScale = new Vector3(node.transform.localScale.x * 0.15f, node.transform.localScale.y * 0.15f, node.transform.localScale.z * 0.15f);
				
				node.transform.localPosition = new Vector3(m.x * 0.00125f, -m.y * 0.00125f, 0);
				
				if(MCP.userInfo != null)
				{
					if(MCP.userInfo.myAvatar != null)
						day.GetComponentInChildren<StaticSpriteSheet>().PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY, MCP.userInfo.myAvatar.indexColor, MCP.userInfo.myAvatar.sheetIndex);
				}
				else
				{
					day.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1,0,3,1);
				}
				
				// These textures are kept for drawing the avatar inside the pop-ups and
				// DrawAvatar.
				avatarBackground = day.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
				avatarImage = day.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
				
				//Here we do insight day stuff
				if(index == 0 || insightDayCounter == 30)
				{	
					day.GetComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentInsightDay;
					insightDayCounter = 0;
				}
			}
			else
			{
				day = GameObject.CreatePrimitive(PrimitiveType.Quad);
				
				day.GetComponent<Renderer>().sharedMaterial = mapIcon;
				day.layer = mask;
				
				if(index > currentZingDay)
				{
					day.GetComponent<Renderer>().material.SetTexture(0, stageFuture);
				}
				else
				{
					day.GetComponent<Renderer>().material.SetTexture(0, stageComplete);
				}
				
				// A future insight day gets the insight texture but the futureDay node type; only
				// past ones become insightDay.
				if(insightDayCounter == 30 || index == 0)
				{
					
					if(index > currentZingDay)
					{
						day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.futureDay;
					}
					else
					{
						day.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.insightDay;
					}
					
					
					insightDayCounter = 0;
					
					if(index > currentZingDay)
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
					day.AddComponent<MapNode>().nodeType = index > currentZingDay ? MapNode.ZingMapNodeType.futureDay : MapNode.ZingMapNodeType.pastDay;
				}
				
				
				day.transform.parent = node.transform;
				
				day.GetComponent<MapNode>().dayIndex = index;
				
				node.transform.parent = mapHolder.transform;
				
				node.layer = mask;
				
				day.transform.localScale = new Vector3(node.transform.localScale.x * 0.15f, node.transform.localScale.y * 0.15f, node.transform.localScale.z * 0.15f);
				node.transform.localPosition = new Vector3(m.x * 0.00125f, -m.y * 0.00125f, -1);
				
			}
			
			zingDays.Add(currentZingDayObject);
			
			// startScrollPos is the largest and endScrollPos the smallest of the negated scaled x
			// values, the bounds Update clamps scrollPos to.
			startScrollPos = Mathf.Max(startScrollPos, -m.x * 0.00125f);
			endScrollPos = Mathf.Min(endScrollPos, -m.x * 0.00125f);
			
			index ++;
			insightDayCounter++;
	    }
		
		// The map starts scrolled to the start bound before the intro moves it.
		scrollPos = startScrollPos;
	}
	
	void DoPopUp()
	{
		// WorldToScreenPoint measures y from the bottom, while GUI measures from the top, hence
		// the Screen.height - point.y used below.
		Vector2 point = cameraGo.GetComponent<Camera>().WorldToScreenPoint(currentDay.transform.position);
		if(popUpVisible)
		{
			// The pop-up is drawn only while the anchored node's renderer is visible to some
			// camera; past and future day types draw nothing.
			if(currentDay.GetComponentInChildren<Renderer>().isVisible)
			{
				switch(popUpType)
				{	
					case MapNode.ZingMapNodeType.friendDay:
						
						GUI.BeginGroup(new Rect(point.x + popUpBackgroundScale * 0.225f * 0.4f, screenSize.height * 0.325f, popUpBackgroundScale, popUpBackgroundScale));
						GUI.Label(new Rect(0, 0, popUpBackgroundScale, popUpBackgroundScale), string.Empty, "PopUp_Bg");
						
						if(MCP.userInfo != null)
							GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopOutGizmo_Header");
						else
							GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale -popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopOutGizmo_Header");
						
						DoButton(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "View Friends", "RedButton");
						
						GUI.EndGroup();
						
						
						// The arrow flips to point the other way when the node is above the pop-up
						// band, so it still touches the node.
						if(Screen.height - point.y < screenSize.height * 0.33f + popUpBackgroundScale * 0.775f *.5f)
						{
							GUI.Label(new Rect(point.x, Screen.height - point.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrowFlip);
						}
						else
						{
							GUI.Label(new Rect(point.x, Screen.height - point.y - popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrow);
						}
						
						
						break;
					case MapNode.ZingMapNodeType.insightDay:
						DoMapPopUp(point, MapNode.ZingMapNodeType.insightDay);
						break;
					case MapNode.ZingMapNodeType.currentInsightDay:
						DoMapPopUp(point, MapNode.ZingMapNodeType.currentInsightDay);
						break;
					case MapNode.ZingMapNodeType.currentDay:
						DoMapPopUp(point, MapNode.ZingMapNodeType.currentDay);
						break;
					
				}
			}
		}
	}
	
	public void DoMapPopUp(Vector2 point, MapNode.ZingMapNodeType type)
	{
		// On the right half of the screen the GUI is mirrored about the node's GUI position so the
		// background and arrow open leftward.
		if(point.x > Screen.width / 2)
		{
			GUIUtility.ScaleAroundPivot( new Vector2( -1, 1 ), new Vector2(point.x, Screen.height - point.y));
		}
		
		if(internalState == InternalState.fullscreen)
		{
			// In fullscreen the pop-up is skipped when the node is off-screen sideways or within
			// 5% of the pop-up size of the top or bottom edge.
			if(point.y > Screen.height - popUpBackgroundScale * 0.05f || point.y < popUpBackgroundScale * 0.05f || point.x < 0 || point.x > Screen.width)
				return;
		}
		else
		{
			// In normal mode the node must stay inside the central map band, the same width band
			// that Update uses to start a drag.
			if(point.y > Screen.height - (screenSize.height * 0.325f + popUpBackgroundScale * 0.05f) || point.y < Screen.height - (screenSize.height * 0.325f - popUpBackgroundScale * 0.05f + popUpBackgroundScale) || point.x < Screen.width * 0.115f || point.x > Screen.width  * 0.885f)
				return;
		}
		
		float PopUpY;
		
		if(internalState == InternalState.fullscreen)
		{
			
			// Fullscreen centres the pop-up vertically on the node, clamped so it stays on screen;
			// normal mode fixes it at 32.5% of the height.
			PopUpY = Mathf.Min(Screen.height - popUpBackgroundScale, Mathf.Max(0, Screen.height - point.y - popUpBackgroundScale / 2f));
		}
		else
		{
			PopUpY = screenSize.height * 0.325f;
		}
		
		
		Rect popUpRect = new Rect(point.x - popUpBackgroundScale * 0.059f + popUpBackgroundScale * 0.211f, PopUpY, popUpBackgroundScale, popUpBackgroundScale);
		
		
		
		GUI.DrawTexture(popUpRect, popUpBackground);
		
		if(Screen.height - point.y < screenSize.height * 0.33f + popUpBackgroundScale * 0.775f *.5f)
		{
			GUI.DrawTexture(new Rect(point.x, Screen.height - point.y, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrowFlip);
		}
		else
		{
			GUI.DrawTexture(new Rect(point.x, Screen.height - point.y - popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f, popUpBackgroundScale * 0.225f), popUpBackgroundArrow);
		}
		
		// Mirroring twice restores the normal GUI matrix, so text and buttons after this point are
		// not flipped.
		if(point.x > Screen.width / 2)
		{
			GUIUtility.ScaleAroundPivot( new Vector2( -1, 1 ), new Vector2(point.x, Screen.height - point.y));
		}
		
		float reverseOffset = 0;
		
		if(point.x > Screen.width / 2)
		{
			// reverseOffset places the content where the mirrored background ended up: the
			// background spans point.x + 0.152s, and mirrored it starts at point.x - 1.152s, which
			// is exactly point.x + 0.152s plus this offset.
			reverseOffset = -popUpBackgroundScale + (2 * popUpBackgroundScale * 0.059f) - (2 * popUpBackgroundScale * 0.211f);
		}
					
		if(DoButton(new Rect(point.x + popUpBackgroundScale + reverseOffset, PopUpY, popUpBackgroundScale * 0.15f, popUpBackgroundScale * 0.15f), popUpCloseIcon))
		{
			popUpVisible = false;
		}
		
		// Rects inside this group are relative to the pop-up's top-left corner; the group closes
		// at the end of the method.
		GUI.BeginGroup(new Rect(point.x - popUpBackgroundScale * 0.059f + popUpBackgroundScale * 0.211f + reverseOffset, PopUpY, popUpBackgroundScale, popUpBackgroundScale));
		
		
		if(MCP.userInfo != null)
		{
			switch(type)
			{
				case MapNode.ZingMapNodeType.currentInsightDay:
				case MapNode.ZingMapNodeType.currentDay:
				case MapNode.ZingMapNodeType.insightDay:
					GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, "PopUpTitle");
					
					GUI.BeginGroup(new Rect(popUpBackgroundScale * 0.05f, popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.98f, popUpBackgroundScale));
					
					GUI.DrawTexture(new Rect(0, 0, popUpBackgroundScale * 0.3f, popUpBackgroundScale * 0.3f), avatarBackground);
					GUI.DrawTexture(new Rect(popUpBackgroundScale * 0.0625f, popUpBackgroundScale * 0.0625f, popUpBackgroundScale * 0.175f, popUpBackgroundScale * 0.175f), avatarImage);
					
					GUI.Label(new Rect(popUpBackgroundScale * 0.2f, 0, popUpBackgroundScale * 0.7f, todayButtonScale * 0.25f), MCP.userInfo.courseName, "PopUpContent");
					// Progress is the current day out of 180 as a truncated percentage; day 45
					// shows 25%.
					GUI.Label(new Rect(todayButtonScale * 0.4f, todayButtonScale * 0.25f, todayButtonScale * 0.75f, todayButtonScale * 0.25f), (int)(((float)int.Parse(MCP.userInfo.memberProfile.currentZingDay)/180f) * 100) + "%", "PopUpContent");
					
					GUI.EndGroup();
					break;
			}
		}
		else
		{
			GUI.Label(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.1f, popUpBackgroundScale - popUpBackgroundScale * 0.2f, popUpBackgroundScale * 0.15f), "Captain Sparkles", "PopUpTitle");
			
			GUI.BeginGroup(new Rect(popUpBackgroundScale * 0.1f, popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.98f, popUpBackgroundScale));
			
			GUI.DrawTexture(new Rect(0, 0, popUpBackgroundScale * 0.3f, popUpBackgroundScale * 0.3f), avatarBackground);
			GUI.DrawTexture(new Rect(popUpBackgroundScale * 0.0625f, popUpBackgroundScale * 0.0625f, popUpBackgroundScale * 0.175f, popUpBackgroundScale * 0.175f), avatarImage);
			GUI.Label(new Rect(todayButtonScale * 0.4f, 0, todayButtonScale * 0.75f, todayButtonScale * 0.25f), "Zing Sport", "PopUpContent");
			GUI.Label(new Rect(todayButtonScale * 0.4f, todayButtonScale * 0.25f, todayButtonScale * 0.75f, todayButtonScale * 0.25f), (int)(((float)tempVar/180f) * 100) + "%", "PopUpContent");
			
			GUI.EndGroup();
		}
		
		switch(type)
		{
			case MapNode.ZingMapNodeType.currentDay:
				// Integer division gives the insights due so far; on day 65 that is 2, so the
				// button shows for insight number 2 but not 3.
				if(MCP.userInfo != null && int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay / 30)
				{
					if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.335f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Do Insight", "RedButton"))
					{
						if(MCP.isJunior)
							LoadMenu("Insight_Launcher_Jr");
						else
							LoadMenu("Insight_Launcher");
					}
				}
				
				if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Todays Activity", "RedButton"))
				{
					LoadMenu("NewTodaysActivityScreen");
				}
				break;
			case MapNode.ZingMapNodeType.currentInsightDay:
				if(MCP.userInfo != null)
				{
					if(int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) <= currentZingDay / 30)
					{
						if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.335f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Do Insight", "RedButton"))
						{
							if(MCP.isJunior)
								LoadMenu("Insight_Launcher_Jr");
							else
								LoadMenu("Insight_Launcher");
						}
					}
				}
				if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Todays Activity", "RedButton"))
				{
					LoadMenu("NewTodaysActivityScreen");
				}
				break;
			case MapNode.ZingMapNodeType.insightDay:
				if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Insight History", "RedButton"))
				{
					LoadMenu("InsightFeedbackReport_Screen");
				}
				break;
			case MapNode.ZingMapNodeType.friendDay:
				if(DoButton(new Rect(popUpBackgroundScale * 0.125f, popUpBackgroundScale - popUpBackgroundScale * 0.225f, popUpBackgroundScale - popUpBackgroundScale * 0.25f, popUpBackgroundScale * 0.1f), "Friend Profile", "RedButton"))
				{
					LoadMenu("NewTodaysActivityScreen");
				}
				break;
				
		}
	
		GUI.EndGroup();
	}
	
	#endregion
	
	/// <summary>
	/// width and height are doubled and then halved, so the background fills the given size and the
	/// avatar takes half of it, centred; for 100 by 100 the avatar is 50 square, inset by 25.
	/// </summary>
	public void DrawAvatar(float x, float y, float width, float height)
	{
		width *= 2;
		height *= 2;
		
		GUI.DrawTexture(new Rect(x, y, width * 0.5f, height * 0.5f), avatarBackground);
		GUI.DrawTexture(new Rect(x + width * 0.125f, y + height * 0.125f, width * 0.25f, height * 0.25f), avatarImage);
	}
	
}
