using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MentorProfileViewer_Screen : MyZingTeam_Screen {
	
	[System.Serializable] public class MyMessages {
		public string name;
		public string date;
		public string course;
		public string contact;
		public string email;
		public string phoneNumber;
	}
	
	[System.Serializable] public class MentorStats {
		public float charisma;
		public float drive;
		public float loyalty;
		public float fellowship;
		public float health;        
		public float experience;
	}
	
	Rect screenSize;
	Rect topPanelRect;
	Rect contactPanelRect;
	Rect statsPanelRect;
	Rect rightPanelRect;
	
	float todayButtonScale = 0;
	float elementHeight;
	
	Texture closeIconImage;
	Texture defaultPhotoImage;
	Texture message;
	Texture email;
	Texture call;
	Texture avatarImage;
	Texture avatarBackground;
	Texture emptyStar;
	Texture loginButtonImage;
	Texture buttonAlphaImage;
	string messageSubject = string.Empty;
	string messageBody = string.Empty;
	string editButtonLabel = string.Empty;
	string backCamName = string.Empty;
	
	enum InternalState {
		displayProfile,
		contactContact,
		sendPM,
		readPM,
		editing,
		requestWebcam,
		takePicture,
		saveProfile
	}
	
	int selectedMessageIndex = 0;
	bool isEditing = false;
	
	public bool webcamApproved=false, webcamAsked=false;
	public bool startWebcamCalled = false;
	bool profileSaved = false;
	bool showProfileSavedPopup = false;
	bool loadServerPicture = true;
	
	MyMessages selectedTeamMember;
	public MentorStats mentorStats;
	public List<MyMessages> friend;
	
	//Mentor Profile
	public MCP.MentorProfile profile = null;
	
	
	//Webcam vars
	WebCamTexture webcamTexture;
	public GameObject webCamPlane;
	InternalState internalState = InternalState.displayProfile;
	bool newPicTaken = false;
	float offsetProfileY = 0;
	
	MCP.AmbassadorProfile localAmbProfile = null;
	
	bool setProfile = false;
	// Use this for initialization
	void Start () 
	{
		setProfile = false;
		Init();
		selectedTeamMember = new MyMessages();
		
		SetState(AmbCentralState.myProfile);
		
		if(MCP.isJunior) {
			closeIconImage = Resources.Load("JrAssets/GUI/icon_close") as Texture;
			message = Resources.Load("JrAssets/GUI/icon_messages") as Texture;
			email = Resources.Load("JrAssets/GUI/icon_contact") as Texture;
		}
		else {
			closeIconImage = Resources.Load("menuicon_logout") as Texture;
			message = Resources.Load("message") as Texture;
			email = Resources.Load("email") as Texture;
		}
		
		if(MCP.friendAmbassadorProfile != null) {
			StartCoroutine(MCP.GetAmbassadorProfile(MCP.friendAmbassadorProfile.guid, false));	
		}
		else {
			StartCoroutine(MCP.GetAmbassadorProfile(MCP.userInfo.guid, true));
		}
		
		loginButtonImage = Resources.Load("right_arrow") as Texture;
		defaultPhotoImage = Resources.Load("GUI/headphoto_overlay") as Texture;
		MenuScreen.news_infoImage = Resources.Load("news_info") as Texture;
		MenuScreen.news_alertImage = Resources.Load("news_alert") as Texture;
		MenuScreen.news_criticalImage = Resources.Load("news_critical") as Texture;
		call = Resources.Load("call") as Texture;
		buttonAlphaImage = Resources.Load("networkfeed_panel") as Texture;
		emptyStar = Resources.Load("GUI/star_empty") as Texture;
		
		internalState = InternalState.displayProfile;
		
		for(int i=0; i<WebCamTexture.devices.Length; i++) {
			Debug.Log("Device:" + WebCamTexture.devices[i].name + "IS FRONT FACING:" + WebCamTexture.devices[i].isFrontFacing);
			if(WebCamTexture.devices[i].isFrontFacing) {
				backCamName = WebCamTexture.devices[i].name;
			}
		}
		
		avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1,0,3,1);
		
		avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
		avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
	}
	
	public override void Update() 
	{
		UpdateScreen();
		base.Update();
		HandleTouch();
		
		if(internalState==InternalState.saveProfile && profileSaved == true) { 
			showProfileSavedPopup = MenuScreen.isPopUpVisible = true;
			internalState = InternalState.displayProfile;
		}
		
		if(MCP.isTransmitting == false && setProfile == false) {
			if(MCP.friendAmbassadorProfile != null) {
				Debug.Log("SETTING LOCAL PROFILE TO FRIEND");
				localAmbProfile = MCP.friendAmbassadorProfile;
			}
			else {
				Debug.Log("SETTING LOCAL PROFILE TO AMBASSSADOR");
				localAmbProfile = MCP.userInfo.ambassadorProfile;
				localAmbProfile.guid = MCP.userInfo.guid;
				if(localAmbProfile.contract == null || localAmbProfile.contract == string.Empty) {
					StartCoroutine(MCP.GetAmbassasdorContract());	
				}
				
				if(newPicTaken == false && loadServerPicture == true) {
					StartCoroutine(MCP.GetPictureFromServer(localAmbProfile.guid));
					loadServerPicture = false;
				}
			}
			setProfile = true;
		}
	}
	
	public override void DoGUI()
	{
		if(MCP.friendAmbassadorProfile != null) {
			DoSideGizmo(true);
		}
		else {
			base.DoGUI();
		}
		
		if(screenSize.width == 0 || Screen.width != screenSize.width) {
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect(Screen.width * 0.02f, bottomPanelSpacer + Screen.width * 0.02f, Screen.width * 0.96f, Screen.height * 0.8f - Screen.width * 0.02f);			
			contactPanelRect = new Rect(screenSize.width * 0.225f, screenSize.height * 0.33f, screenSize.width * 0.78f, screenSize.height - screenSize.height * 0.49f);
			statsPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.1575f + topPanelRect.height, topPanelRect.width, screenSize.height * 0.275f);
			todayButtonScale = screenSize.width * 0.25f * 0.75f;
			
			elementHeight = screenSize.height * 0.085f;
			
			webcamTexture = new WebCamTexture(backCamName, Mathf.FloorToInt(Screen.width), Mathf.FloorToInt(Screen.height), 24);
		}
		
		//top panel
		if(MCP.friendAmbassadorProfile != null) {
			GUI.BeginGroup(new Rect(screenSize.width * 0.0f, screenSize.height * 0.0f, screenSize.width * 1f, screenSize.height * 1f));
			{
				rightPanelRect = new Rect(screenSize.width*0.26f, screenSize.height * 0.22f, screenSize.width*0.7f, screenSize.height*0.65f);
				GUI.Box(new Rect(screenSize.width * 0.02f,
				                 Screen.height * 0.1f +bottomPanelSpacer + Screen.width * 0.02f, 
				                 screenSize.width * 0.96f, 
				                 Screen.height * 0.855f - Screen.width * 0.02f),string.Empty, "BackPanel");
			}
		}
		else {
			GUI.BeginGroup(new Rect(screenSize.width * 0.0f, screenSize.height * 0.0f, screenSize.width * 1f, screenSize.height * 1f));
			rightPanelRect = new Rect(screenSize.width * 0.26f, screenSize.height * 0.22f, screenSize.width * 0.7f, screenSize.height * 0.725f);
			GUI.Box(new Rect(screenSize.width * 0.02f,
			                 Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f, 
			                 screenSize.width * 0.96f, Screen.height - (Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f) - Screen.width * 0.02f),string.Empty, "BackPanel");
		}
		
		if(isEditing) {
			editButtonLabel = "Stop Editing";
		}
		else {
			editButtonLabel = "Edit";
		}
		
		if( MCP.userInfo != null && localAmbProfile != null && profile != null ) {
			float offsetY = 0;
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f, 0, todayButtonScale*0.5f, todayButtonScale*0.5f), avatarBackground);
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f + (todayButtonScale*0.5f) * 0.25f, (todayButtonScale*0.5f) * 0.25f, todayButtonScale*0.25f, todayButtonScale*0.25f), avatarImage);

			GUI.Label(new Rect(topPanelRect.width * 0.33f + todayButtonScale*0.5f, 0, screenSize.width*0.25f, topPanelRect.height * 0.1f), profile.firstName + " " + profile.lastName,"ScreenTitle");
			offsetY += topPanelRect.height * 0.1f;
			GUI.Label(new Rect(topPanelRect.width * 0.33f + todayButtonScale*0.5f, offsetY, screenSize.width*0.25f, topPanelRect.height * 0.1f), profile.title);
			
			offsetY += topPanelRect.height * 0.225f;
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f, offsetY, topPanelRect.height * 0.35f,topPanelRect.height * 0.35f),emptyStar);
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f + topPanelRect.height * 0.35f, offsetY, topPanelRect.height * 0.35f,topPanelRect.height * 0.35f),emptyStar);
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f + topPanelRect.height * 0.7f, offsetY, topPanelRect.height * 0.35f,topPanelRect.height * 0.35f),emptyStar);
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f + topPanelRect.height * 1.05f, offsetY, topPanelRect.height * 0.35f,topPanelRect.height * 0.35f),emptyStar);
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.33f + topPanelRect.height * 1.4f, offsetY, topPanelRect.height * 0.35f,topPanelRect.height * 0.35f),emptyStar);
			offsetY += topPanelRect.height * 0.1f;
			GUI.Label(new Rect(topPanelRect.width * 0.33f ,offsetY, topPanelRect.width * 0.6f, topPanelRect.height * 0.5f), "Mission statement:" + profile.mission, "MainLabelLeft");
			
			offsetY += topPanelRect.height * 0.5f;
			GUI.Box(new Rect(0,0, topPanelRect.width * 0.3f, topPanelRect.width * 0.33f), string.Empty, "BackPanel");
		}
		if(localAmbProfile != null) {
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.35f, 
				topPanelRect.width * 0.2f, topPanelRect.width * 0.2f), 
				localAmbProfile.picture == null ? defaultPhotoImage : localAmbProfile.picture);
		}
		else {
			GUI.DrawTexture(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 0.35f, 
				topPanelRect.width * 0.2f, topPanelRect.width * 0.2f), 
				defaultPhotoImage);	
		}
		
		GUI.EndGroup();
		
		//only ths target user can edit his profile
		if(MCP.friendAmbassadorProfile == null && DoButton(new Rect(topPanelRect.width * 0.05f,topPanelRect.height *0.85f, topPanelRect.width * 0.2f, topPanelRect.height * 0.11f),editButtonLabel, "MainButton")) {
			if(isEditing == false) {
				internalState = InternalState.editing;
			}
			else {
				internalState = InternalState.displayProfile;
			}
		}
		
		switch(internalState) {
			case InternalState.saveProfile:
				GUI.Box(rightPanelRect, "Saving Profile...", "BackPanel");
				break;
		
			case InternalState.requestWebcam:
				#if !UNITY_EDITOR
				if(Application.HasUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone)) {
					webcamAsked = webcamApproved = startWebcamCalled = true;
					webcamTexture.Play();
					internalState = InternalState.takePicture;
				}
				else {
				#endif
					if(startWebcamCalled == false) {
						startWebcamCalled = true;
						webcamAsked = false;
						webcamApproved = false;
						
						StartCoroutine(StartWebcam());
					}
					if(webcamAsked == true) {
						if(webcamApproved == true) {
							if(WebCamTexture.devices.Length > 0) {
								if(webcamApproved == true && webcamAsked == true) {
									webcamTexture.Play();	
								}
								internalState = InternalState.takePicture;
							}				
							else {
								internalState = InternalState.editing;
							}
						}
						else {
							internalState = InternalState.editing;
						}
					}
				#if !UNITY_EDITOR
				}
				#endif
				break;
			
			//-----------------------------------------------------------------------------------
			case InternalState.displayProfile:
				isEditing = false;
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
				scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.26f, screenSize.height * 0.22f,screenSize.width*0.69f, screenSize.height*0.725f), scrollPosition, 
					new Rect(0f, 0f, rightPanelRect.width*0.8f,offsetProfileY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				offsetProfileY = 0;
				bool canSeeFieldsInfomration = false;
				if(MCP.userInfo != null && localAmbProfile != null && localAmbProfile.guid == MCP.userInfo.guid ) {
					canSeeFieldsInfomration = true;
				}
				
				float offsetPct = 0.05f;
				if(MCP.userInfo != null && localAmbProfile != null) {
					if(localAmbProfile.firstName + localAmbProfile.lastName != string.Empty) {
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
						GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(403), "MainLabelLeft");
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
						GUI.Label(new Rect(screenSize.x + screenSize.width*0.23f, offsetProfileY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f), localAmbProfile.firstName + " " + localAmbProfile.lastName,"MainLabelLeft");
						offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.firstName + " " + localAmbProfile.lastName),screenSize.width * 0.28f) + Screen.height * offsetPct;
					}
					if(canSeeFieldsInfomration == true) {
						if(localAmbProfile.address != string.Empty) {
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
							GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(432), "MainLabelLeft");
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
							GUI.Label(new Rect(screenSize.x + screenSize.width*0.23f, offsetProfileY, screenSize.width * 0.28f, rightPanelRect.height * 0.15f), localAmbProfile.address,"MainLabelLeft");	
							offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.address),screenSize.width * 0.28f) + Screen.height * offsetPct;
						}
						if(localAmbProfile.email != string.Empty) {
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
							GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(437), "MainLabelLeft");
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
							GUI.Label(new Rect(screenSize.x +screenSize.width* 0.23f, offsetProfileY, screenSize.width*0.28f, rightPanelRect.height * 0.15f), localAmbProfile.email,"MainLabelLeft");	
							offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.email),screenSize.width * 0.28f) + Screen.height * offsetPct;
						}
						if(localAmbProfile.phoneNumber != string.Empty) {
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
							GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(433) + " ", "MainLabelLeft");
							GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
							GUI.Label(new Rect(screenSize.x +screenSize.width* 0.23f, offsetProfileY, screenSize.width*0.28f, rightPanelRect.height * 0.15f), localAmbProfile.phoneNumber,"MainLabelLeft");	
							offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.phoneNumber),screenSize.width * 0.28f) + Screen.height * offsetPct;
						}
						
					}
					if(localAmbProfile.ambassadorURL != string.Empty) {
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
						GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(434) + " ", "MainLabelLeft");
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleLeft;
						if(DoButton(new Rect(screenSize.x +screenSize.width* 0.23f, offsetProfileY, screenSize.width*0.45f, rightPanelRect.height * 0.15f), "www.ambassador-site.example/amb/" + localAmbProfile.ambassadorURL,"MainLabelLeft")) {
							Debug.Log("Opening ambassador URL");
							Application.OpenURL("www.ambassador-site.example/amb/" + localAmbProfile.ambassadorURL);
						}
						offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.ambassadorURL),screenSize.width * 0.28f) + Screen.height * offsetPct;
					}
					if(canSeeFieldsInfomration == true && localAmbProfile.contract != string.Empty) {
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.MiddleRight;
						GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(435) + " ", "MainLabelLeft");
						GUI.skin.GetStyle("MainLabelLeft").alignment = TextAnchor.UpperLeft;
						
						if(localAmbProfile.contract != null) {
							GUI.Label(new Rect(screenSize.x +screenSize.width* 0.23f, offsetProfileY + screenSize.height * 0.039f, screenSize.width*0.42f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.contract),screenSize.width*0.42f)), 
								localAmbProfile.contract,"MainLabelLeft");
						}
						offsetProfileY += GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(localAmbProfile.contract), screenSize.width*0.42f) + Screen.height * offsetPct;
					}
				}
				else {
					GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), MCP.Text(407),"MainLabelLeft");
					offsetProfileY += rightPanelRect.height * 0.1f;
					GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), MCP.Text(408),"MainLabelLeft");
					offsetProfileY += rightPanelRect.height * 0.1f;
					GUI.Label(new Rect(screenSize.x + screenSize.width*0.01f, offsetProfileY, screenSize.width * 0.8525f, rightPanelRect.height * 0.15f), MCP.Text(409),"MainLabelLeft");
					offsetProfileY += rightPanelRect.height * 0.1f;
				}
				
				GUI.EndScrollView();
				
				//stat box
				GUI.BeginGroup(statsPanelRect);
				GUI.EndGroup();
				
				
				if(MCP.friendAmbassadorProfile == null && DoButton(new Rect(topPanelRect.width * 0.05f, topPanelRect.height * 1, topPanelRect.width * 0.2f, topPanelRect.height * 0.1f), "Save", "MainButton"))
				{
					internalState = InternalState.saveProfile;
					profileSaved = false;
					StartCoroutine(SaveProfile());
				}
				webcamTexture.Stop();
				break ;
			//--------------------displayProfile end ---------------------------------------
			
			//-----------------------------------------------------------------------------------
			case InternalState.editing:
				isEditing = true;
				float offsetECY = rightPanelRect.height*0f;
				if(WebCamTexture.devices.Length>0 && DoButton(new Rect(topPanelRect.width * 0.05f, topPanelRect.height *0.7375f, topPanelRect.width * 0.2f, topPanelRect.height * 0.1f), "Take Photo", "MainButton"))
				{
					
					internalState = InternalState.requestWebcam;
				}
				//flip pic if mirrored
				if(DoButton(new Rect(topPanelRect.width * 0.05f, topPanelRect.height *1f, topPanelRect.width * 0.2f, topPanelRect.height * 0.1f), "Invert", "MainButton") && localAmbProfile.picture != null)
				{
					localAmbProfile.picture = this.FlipTexture(localAmbProfile.picture);
				}
				//flip pic if mirrored
				if(DoButton(new Rect(topPanelRect.width * 0.05f, topPanelRect.height *1.1f, topPanelRect.width * 0.2f, topPanelRect.height * 0.1f), "Mirror", "MainButton") && localAmbProfile.picture != null)
				{
					localAmbProfile.picture = this.FlipTextureHorizontal(localAmbProfile.picture);
				}
				GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
				scrollPosition = GUI.BeginScrollView(new Rect(screenSize.width*0.26f, screenSize.height * 0.22f,screenSize.width*0.7f, screenSize.height*0.69f), scrollPosition,
					new Rect(0f, 0f, rightPanelRect.width * 0.5f,0), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
				GUI.color = Color.white;
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleRight;
				GUI.Label(new Rect(screenSize.width*-0.03f, offsetECY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(403),"SmallLabelLeft");
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleLeft;
				GUI.color = new Color(1f, 1f, 1f, 0.5f);
				GUI.Label(new Rect(screenSize.width*0.18f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.165f, screenSize.height * 0.07f), localAmbProfile.firstName ,"MainInput");
				GUI.Label(new Rect(screenSize.width*0.35f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.165f, screenSize.height * 0.07f), localAmbProfile.lastName ,"MainInput");
				GUI.color = Color.white;
				
				offsetECY += rightPanelRect.height * 0.15f;
				
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleRight;
				GUI.Label(new Rect(screenSize.width*-0.03f, offsetECY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(432),"SmallLabelLeft");
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleLeft;
				localAmbProfile.address = GUI.TextField(new Rect(screenSize.width*0.18f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.335f, screenSize.height * 0.07f), localAmbProfile.address, "MainInput");
				offsetECY += rightPanelRect.height * 0.15f;
				
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleRight;
				GUI.Label(new Rect(screenSize.width*-0.03f, offsetECY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(437),"SmallLabelLeft");
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleLeft;
				localAmbProfile.email = GUI.TextField(new Rect(screenSize.width*0.18f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.335f, screenSize.height * 0.07f), localAmbProfile.email, "MainInput");
				offsetECY += rightPanelRect.height * 0.15f;
				
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleRight;
				GUI.Label(new Rect(screenSize.width*-0.03f, offsetECY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(433) + " ","SmallLabelLeft");
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleLeft;
				localAmbProfile.phoneNumber = GUI.TextField(new Rect(screenSize.width*0.18f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.335f, screenSize.height * 0.07f), localAmbProfile.phoneNumber, "MainInput");
				offsetECY += rightPanelRect.height * 0.15f;
				
				GUI.skin.GetStyle("SmallLabelLeft").alignment = TextAnchor.MiddleRight;
				GUI.Label(new Rect(screenSize.width*-0.03f, offsetECY, screenSize.width * 0.2f, rightPanelRect.height * 0.15f), MCP.Text(434) +  " ","SmallLabelLeft");
				GUI.color=new Color(1f, 1f, 1f, 0.5f);
				GUI.Label(new Rect(screenSize.width*0.18f, offsetECY + Screen.height * 0.03f, screenSize.width * 0.5f, screenSize.height * 0.07f), "http://www.ambassador-site.example/amb/" + localAmbProfile.ambassadorURL,"MainInput");
				GUI.color = Color.white;
				
				
				GUI.EndScrollView();
				
				break ;
			//--------------------editing end ---------------------------------------
			
			//-----------------------------------------------------------------------------------
			case InternalState.takePicture:
				if(webcamTexture != null) {
					if (webcamTexture.width < 100) {
						// camera is loading - needed for computers
					}
					else {
			            Rect rect = new Rect(rightPanelRect);
			            if(Screen.orientation == ScreenOrientation.LandscapeRight){
			                Vector2 rotationPivot = new Vector2(screenSize.width * 0.26f + rightPanelRect.width/2, screenSize.height * 0.22f + rightPanelRect.height/2);
			                float rotationDegree = 180;
			                GUIUtility.RotateAroundPivot( rotationDegree, rotationPivot);
			                GUI.Box(rect, webcamTexture, "BackPanel");
			                GUIUtility.RotateAroundPivot(-rotationDegree, rotationPivot);
			            }
			            else {
			                GUI.Box(rect, webcamTexture, "BackPanel");
			            }
					}
				
					if (webcamTexture.isPlaying && DoButton(new Rect(topPanelRect.width * 0.05f, topPanelRect.height *0.7375f, topPanelRect.width * 0.2f, topPanelRect.height * 0.1f), "Snap", "MainButton"))
					{
						// Grab a texture snapshot from the webcam (PAINFULLY slow)
						Color[] pixelSnap = webcamTexture.GetPixels(Mathf.FloorToInt((webcamTexture.width-webcamTexture.height)*0.5f), 0, Mathf.FloorToInt(webcamTexture.height), Mathf.FloorToInt(webcamTexture.height));
						Texture2D newTex = new Texture2D(Mathf.FloorToInt(webcamTexture.height), Mathf.FloorToInt(webcamTexture.height));
						newTex.SetPixels(pixelSnap);
						newTex.Apply();
						
						localAmbProfile.picture = newTex;
						
						newPicTaken = true;
						
						internalState = InternalState.editing;
					}
				}
				
				if(DoButton(new Rect(topPanelRect.width * 0.05f,topPanelRect.height *0.85f, topPanelRect.width * 0.2f, topPanelRect.height * 0.11f),"Back", "MainButton")) {
					
					internalState = InternalState.editing;
				}
				break;
			case InternalState.contactContact:
				GUI.BeginGroup(contactPanelRect);
				GUI.DrawTexture(new Rect(0,0,todayButtonScale, todayButtonScale), buttonAlphaImage);
				if(DoButton(new Rect(0,0,todayButtonScale, todayButtonScale), message))
				{				
					internalState = InternalState.sendPM;
				}
				GUI.DrawTexture(new Rect(contactPanelRect.width * 0.375f - todayButtonScale * 0.5f, 0, todayButtonScale, todayButtonScale), buttonAlphaImage);	
				if(DoButton(new Rect(contactPanelRect.width * 0.375f - todayButtonScale * 0.5f, 0,todayButtonScale, todayButtonScale), email))
				{					
					Application.OpenURL("mailto:" + selectedTeamMember.email);
				}
				GUI.DrawTexture(new Rect(contactPanelRect.width * 0.625f - todayButtonScale * 0.5f, 0, todayButtonScale, todayButtonScale), buttonAlphaImage);
				if(DoButton(new Rect(contactPanelRect.width * 0.625f - todayButtonScale * 0.5f, 0,todayButtonScale, todayButtonScale), call))
				{				
					Application.OpenURL("tel:" + selectedTeamMember.phoneNumber);
				}
				GUI.EndGroup();
				break;
			case InternalState.sendPM:
				GUI.BeginGroup(topPanelRect);					
				GUI.Label(new Rect(0, 0, topPanelRect.width * 0.45f, elementHeight), "Send Message to");
				GUI.Label(new Rect(GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Send Message To  ")).x, 0, topPanelRect.width - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Send Message To: ")).x, elementHeight), selectedTeamMember.name); 	
				GUI.Label(new Rect(0, elementHeight * 1, topPanelRect.width * 0.45f, elementHeight), "Subject");
				messageSubject = GUI.TextField(new Rect(GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Subject")).x + topPanelRect.width * 0.015f, 
					                                        elementHeight * 1, topPanelRect.width - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Subject:")).x - topPanelRect.width * 0.015f, elementHeight), messageSubject);	
				GUI.Label(new Rect(0, elementHeight * 2, topPanelRect.width, elementHeight), "Message");
				messageBody = GUI.TextField(new Rect(0, elementHeight * 3, topPanelRect.width, elementHeight * 4.5f), messageBody);	
			
				if(DoButton(new Rect(0, elementHeight * 8, topPanelRect.width * 0.5f, elementHeight), "Send", "MainButton"))
				{
					StartCoroutine(MCP.PostPrivateMessage(selectedTeamMember.name, MCP.userInfo.username, messageSubject, messageBody, "0"));
					internalState = InternalState.displayProfile;
				}
				if(DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.145f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight), "Cancel", "MainButton"))
				{
					internalState = InternalState.contactContact;
				}
				GUI.DrawTexture(new Rect(topPanelRect.width - topPanelRect.width * 0.15f, elementHeight * 8, elementHeight, elementHeight), closeIconImage, ScaleMode.ScaleToFit);				
				GUI.DrawTexture(new Rect(screenSize.width * 0.01f, elementHeight * 8, elementHeight * 0.85f, elementHeight * 0.85f), loginButtonImage, ScaleMode.ScaleToFit);
				GUI.EndGroup();
				break ;
				
			//-----------------------------------------------------------------------------------
			case InternalState.readPM:
				GUI.BeginGroup(topPanelRect);
				GUI.Label(new Rect(0, 0, topPanelRect.width * 0.45f, elementHeight), "Message from:");
				GUI.Label(new Rect(GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Send Message To  ")).x, 0, topPanelRect.width - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Message From: ")).x, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].from); 	
				GUI.Label(new Rect(0, elementHeight * 1, topPanelRect.width * 0.45f, elementHeight), "Subject:");
				GUI.Label(new Rect(GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Subject:")).x + topPanelRect.width * 0.015f, elementHeight * 1, topPanelRect.width - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Subject:")).x - topPanelRect.width * 0.015f, elementHeight), MCP.zingMessages.messages[selectedMessageIndex].subject);	
				GUI.Label(new Rect(0, elementHeight * 2, topPanelRect.width, elementHeight), "Message:");
				GUI.Label(new Rect(0, elementHeight * 3, topPanelRect.width, elementHeight * 4.5f), MCP.zingMessages.messages[selectedMessageIndex].message);
				
				if(DoButton(new Rect(0, elementHeight * 8, topPanelRect.width * 0.3f, elementHeight), "Reply", "MainButton"))
				{
					internalState = InternalState.sendPM;
				}
				if(DoButton(new Rect(topPanelRect.width * 0.35f, elementHeight * 8, topPanelRect.width * 0.3f, elementHeight), "Delete", "MainButton"))
				{			
				}
				if(DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.145f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight), "Cancel", "MainButton"))
				{
					internalState = InternalState.contactContact;
				}
				GUI.DrawTexture(new Rect(topPanelRect.width - topPanelRect.width * 0.15f, elementHeight * 8, elementHeight, elementHeight), closeIconImage, ScaleMode.ScaleToFit);
				GUI.DrawTexture(new Rect(screenSize.width*0.01f, elementHeight * 8, elementHeight * 0.85f, elementHeight * 0.85f), loginButtonImage, ScaleMode.ScaleToFit);
				GUI.EndGroup();
				break ;
			//-----------------------------------------------------------------------------------

		}
		
		if(showProfileSavedPopup == true) {
			if(DoPopUpBox("Saved", "Your profile has been saved", MenuScreen.PopUpType.notification) == true) {
				showProfileSavedPopup = MenuScreen.isPopUpVisible = false;
			}
		}
	}
	
	private float CalculateStatValue(MentorStat stat)
	{		
		switch(stat)
		{
		case MentorStat.charisma:
			return float.Parse(profile.charisma);
		case MentorStat.drive:
			return float.Parse(profile.drive);
		case MentorStat.fellowship:
			return float.Parse(profile.fellowship);
		case MentorStat.health:
			return float.Parse(profile.health);
		case MentorStat.loyalty:
			return float.Parse(profile.loyalty);
		}
		
		return 0f;
	}
	
	enum MentorStat{
		charisma,
		drive,
		loyalty,
		fellowship,
		health,
		experience
	}
	
	IEnumerator StartWebcam() {
		Debug.Log("Starting Webcam");
		if(WebCamTexture.devices.Length > 0) {
			yield return Application.RequestUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone);
			if (Application.HasUserAuthorization(UserAuthorization.WebCam | UserAuthorization.Microphone))
			{
			   webcamApproved = true;
			}
			else
			 {
			   webcamApproved = false;
			 }
		}
		else {
			webcamApproved = false;
		}
		webcamAsked = true;
		
		if(WebCamTexture.devices.Length > 0 && webcamApproved == true && webcamAsked == true) {
			webcamTexture.Play();
		}
	}
	
	IEnumerator SaveProfile() {
		profileSaved = false;
		loadServerPicture = true;
		yield return StartCoroutine(MCP.SetAmbassadorProfile(MCP.userInfo.guid));
		
		if(localAmbProfile != null && localAmbProfile.picture != null) {
			MCP.mentorProfilePicture = localAmbProfile.picture.EncodeToPNG();
			yield return StartCoroutine(MCP.SendPictureToServer());			
		}
		profileSaved = true;
	}

	Texture2D FlipTextureHorizontal(Texture2D original) {
		 Texture2D flipped = new Texture2D(original.width,original.height);
		 int xN = original.width;
		 int yN = original.height;

		 for(int i=0;i < xN; i++){
		        for(int j=0;j<yN;j++){
		        	flipped.SetPixel(i,yN-1-j,original.GetPixel(xN-1-i,yN-1-j));
		       }
		   }
		 flipped.Apply();
 		 return flipped;
	}
	Texture2D FlipTexture(Texture2D original) {
		 Texture2D flipped = new Texture2D(original.width,original.height);
		 int xN = original.width;
		 int yN = original.height;

		 for(int i=0;i < xN; i++){
		        for(int j=0;j<yN;j++){
		        	flipped.SetPixel(xN-1-i,j,original.GetPixel(xN-1-i,yN-1-j));
		       }
		   }
		 flipped.Apply();
 		 return flipped;
	}


	
	void OnDestroy() {
		webcamTexture.Stop();
		Destroy(webcamTexture);
		MCP.friendAmbassadorProfile = null;
	}
	
	public override void Back() {
		if(MCP.friendAmbassadorProfile != null) {
			base.Back();
		}
		else {
			Application.LoadLevel("ZingSocial_Screen");
		}
	}
}
