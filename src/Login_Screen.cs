/*
 * Draws and runs a login form with Unity's immediate-mode GUI, then moves on to the next scene
 * once login succeeds. Start loads textures and any remembered credentials from PlayerPrefs. OnGUI
 * lays out and handles the form on every GUI event, and Update watches the shared MCP login flags
 * to time out and to pick the next scene. Clicking login or pressing Enter saves or clears the
 * remembered values and starts the DoLogin coroutine, which checks the credentials through MCP
 * and, on success, updates the streak award before sending the profile back. The flags
 * loginClicked, isLoggingIn, loginProblem, noConnectivity and outOfDate decide which controls are
 * live and which overlay is drawn.
 */
using UnityEngine;
using System.Collections;
using System;

public class Login_Screen : MonoBehaviour 
{
	/// <summary>
	/// Set by LoadMainScreen to the scene load it starts for Main_Screen.
	/// </summary>
	AsyncOperation loading;

	public GUISkin			skin;
	private Rect 			screenSize;
	private Texture 		backgroundImage;
	private Texture			zingLogoImage;
	private Texture 		waitingIcon;
	private Texture 		fadeBackground;
	private Texture			tickBoxIcon;
	private Texture			tickBoxCheckIcon;
	private Texture			quitIcon;
	private Rect 			loginGroupRect;
	/// <summary>
	/// Becomes true once the password field differs from the loaded value or is empty. Until then
	/// the show-password checkbox is dimmed and its clicks are dropped.
	/// </summary>
	private bool 			passwordChanged;
	private bool 			showPassword;
	private bool 			startFullscreen;
	private float			buttonSpacer;
	private float			elementHeight;
	private float 			zingLogoScale;
	private bool			rememberMe;
	/// <summary>
	/// True while passwordToEdit still holds the value read from PlayerPrefs. That value is already
	/// in hashed form, so DoLogin sends it as is, and the save path does not hash it a second time.
	/// </summary>
	private bool			storedPassword;
	private float 			rotAngle;
	private Vector2 		pivotPoint;
	private bool			loginClicked;
	private bool 			loginProblem;
	/// <summary>
	/// Seconds since login was clicked without MCP.loginCompleted. Update adds to it, OnGUI
	/// compares it with timeoutLimit, and only the LoginProblem dismiss buttons reset it to 0.
	/// </summary>
	private float			timeout;
	private bool			enterKeyPressed;
	/// <summary>
	/// These start values are replaced on the first OnGUI call by the smaller screen side divided
	/// by Ratio, 34 and 20.
	/// </summary>
	private float _fontSize = 30f;
	private float _fontSize_Small = 32f;
	private float _fontSize_Large = 32f;
	private float Ratio = 27f;
	private float timeoutLimit = 12f;
	protected Texture2D 		mouseHandSelect;
	protected Texture2D 		mouseHandNormal;
	/// <summary>
	/// Raised by DoButton and DoCheckBox on every GUI event in which the pointer lies inside a
	/// control's rect.
	/// </summary>
	protected int				mouseOverCount;
	/// <summary>
	/// PlayerPrefs key names, assigned in Start.
	/// </summary>
	private string 			ppStrStartFullScreen;
	private string 			ppStrRememberMe;
	private string 			ppStrUserName;
	private string 			ppStrPassword;
	
	/// <summary>
	/// Text of the password field. It starts as the placeholder and is replaced in Start by the
	/// stored hash when credentials were remembered.
	/// </summary>
	public string 			passwordToEdit="Password";	
	private string 			userNameToEdit="Username";
	/// <summary>
	/// Stored hash loaded in Start, or empty when none was loaded. OnGUI compares the field against
	/// it to detect an edit.
	/// </summary>
	private string 			password = string.Empty;
	private string 			updateAppURL = MCP.siteURL + "downloads/";
	private bool 			noConnectivity;				// No Communications
	private bool 			isLoggingIn;
	private bool			outOfDate;					// Update Required
	private bool			levelLoading;

	void Start()
	{
		ppStrStartFullScreen = "StartFullScreen";
		ppStrRememberMe = "RememberMe";
		ppStrUserName = "UserName";
		ppStrPassword = "Password";

		// MCP.isJunior chooses both this skin and the background image loaded below.
		skin = Resources.Load((MCP.isJunior == true) ? "GUI/NewZingSkinJr" : "GUI/NewZingSkin") as GUISkin;
		
		Debug.Log("MCP.cortexVersion: " + MCP.cortexVersion);
		
		MCP.LoadTextResources("Localization/ZingUp_EN_Universal_JH");

		// Clears the shared result flags so that a result left from an earlier attempt cannot
		// trigger the success overlay or the scene change.
		MCP.loginCompleted	= false;
		MCP.loginSuccess 	= false;

		fadeBackground 		= Resources.Load("menu_bg") as Texture;
		backgroundImage 	= Resources.Load((MCP.isJunior == true) ? "JrAssets/monster_wallpaper" : "GUI/NewGUI/appbg_v4") as Texture;

		zingLogoImage 		= Resources.Load("GUI/NewStyles/zingup_logo_cyan") as Texture;

		waitingIcon 		= Resources.Load("waiting_symbol_cyan") as Texture;
		
		tickBoxIcon 		= Resources.Load("GUI/NewStyles/tickbox_bg") as Texture;
		tickBoxCheckIcon 	= Resources.Load("GUI/NewStyles/tickbox_ticked") as Texture;
		
		quitIcon 			= Resources.Load("activityicon_close") as Texture;

		mouseHandSelect 	= Resources.Load("Cursor/zingcursor_hand") as Texture2D;
		mouseHandNormal 	= Resources.Load("Cursor/zingcursor_arrow") as Texture2D;

		// Load the player set PlayerPrefs
		if (PlayerPrefs.HasKey(ppStrRememberMe) && PlayerPrefs.GetInt(ppStrRememberMe) == 1)
		{
			// The username is restored only when RememberMe is 1, and the password only when a
			// username is stored as well.
			rememberMe = true;

			if (PlayerPrefs.HasKey(ppStrUserName))
			{
				userNameToEdit = PlayerPrefs.GetString(ppStrUserName);

				if (PlayerPrefs.HasKey(ppStrPassword))
				{
					passwordToEdit = PlayerPrefs.GetString(ppStrPassword);
					storedPassword = true;
					// Copying the hash into password lets OnGUI treat the field as unedited until
					// the user types.
					password = passwordToEdit;
				}
			}
		}

		// If the key is absent, startFullscreen keeps its default of false.
		if (PlayerPrefs.HasKey(ppStrStartFullScreen))
		{
			if (PlayerPrefs.GetInt(ppStrStartFullScreen) == 1)
				startFullscreen = true;
			else
				startFullscreen = false;
		}

		// A null MCP.cortexVersion is taken as no server contact. The inputs are then shown
		// read-only and the Text(17) panel replaces the login button.
		noConnectivity = false;
		if (MCP.cortexVersion == null)
		{
			noConnectivity = true;
		}

		showPassword = false;
		passwordChanged = false;
	}

	/// <summary>
	/// Maps a streak length to an award, and returns 0 for 0 or less. For example, 1 gives 10, 4
	/// gives 50, 29 gives 75, 30 gives 125, and 150 or more gives 500.
	/// </summary>
	private int GetStreakAward(int streak)
	{
		int zbRet = 0;

		if (streak == 1)
			zbRet = 10;
		else if (streak == 2)
			zbRet = 15;
		else if (streak == 3)
			zbRet = 25;
		else if (streak == 4)
			zbRet = 50;
		else if (streak >= 5 && streak < 30)
			zbRet = 75;
		else if (streak >= 30 && streak < 60)
			zbRet = 125;
		else if (streak >= 60 && streak < 90)
			zbRet = 200;
		else if (streak >= 90 && streak < 150)
			zbRet = 325;
		else if (streak >= 150)
			zbRet = 500;

		return zbRet;
	}

	/// <summary>
	/// isLoggingIn stays true from the first step until the end, which keeps the live login button
	/// hidden. A typed password is hashed as Md5Sum(password + secretKey), the same form that is
	/// saved to PlayerPrefs. Each call is awaited, so each server step starts only after the one
	/// before it has finished.
	/// </summary>
	private IEnumerator DoLogin()
	{
		isLoggingIn = true;

		if (storedPassword)
		{
			yield return StartCoroutine(MCP.CheckLogin(userNameToEdit, password));
		}
		else
		{
			yield return StartCoroutine(MCP.CheckLogin(userNameToEdit, MCP.Md5Sum(passwordToEdit + MCP.secretKey)));
		}

		if (MCP.loginSuccess)
		{
			yield return StartCoroutine(MCP.GetMemberProfile());
			
			// CheckConsecutiveDay sets consecutiveDay. A value of 1 extends the streak, 3 resets
			// it to "0", and any other value leaves it unchanged.
			MCP.CheckConsecutiveDay();

			if (MCP.consecutiveDay == 1)
			{
				// The streak is held as a string, so it is parsed, incremented and parsed again.
				// For example, "4" becomes "5", GetStreakAward(5) is 75, and 75 is added to
				// zingBits. int.Parse throws on a non-numeric value.
				int currentZingStreak = int.Parse(MCP.userInfo.memberProfile.currentZingStreak);

				MCP.userInfo.memberProfile.currentZingStreak = (currentZingStreak + 1).ToString();

				currentZingStreak = int.Parse(MCP.userInfo.memberProfile.currentZingStreak);

				int zbAward = GetStreakAward(currentZingStreak);
				// Set even when the award is 0, so it reflects only this login.
				MCP.zbStreakAward = zbAward;
				if (zbAward > 0)
				{
					int zbNew = int.Parse(MCP.userInfo.zingBits) + zbAward;
					MCP.userInfo.zingBits = zbNew.ToString();
				}
			}
			else if (MCP.consecutiveDay == 3)
			{
				MCP.userInfo.memberProfile.currentZingStreak = "0";
			}

			yield return StartCoroutine(MCP.UpdateMemberStreak());
			yield return StartCoroutine(MCP.UpdateMemberProfile(false));
			yield return StartCoroutine(MCP.UpdateCaptainSugarLump());

			MCP.SetPlayerName(MCP.userInfo.username);
		}

		isLoggingIn = false;
	}

	/// <summary>
	/// Unity calls this several times per frame, once for layout, repaint and each input event.
	/// Every control below is therefore redrawn and hit-tested on each call.
	/// </summary>
	private void OnGUI ()
	{
		GUI.skin = skin;

		// Layout is recomputed only on the first call, when the width is still 0, or when the
		// width changes; a change in height alone does not trigger it. At 1920x1080 the fonts
		// become 40, 31 and 54, elementHeight becomes 91.8, buttonSpacer 140.4 and zingLogoScale
		// 1.08.
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect (0, 0, Screen.width, Screen.height);

			// Set Fonts
			_fontSize = Mathf.Min(screenSize.width, screenSize.height) /  Ratio;
			_fontSize_Small = Mathf.Min(screenSize.width, screenSize.height) / 34f;
			_fontSize_Large = Mathf.Min(screenSize.width, screenSize.height) / 20f;

			GUI.skin.textField.fontSize 			= (int)_fontSize;
			GUI.skin.label.fontSize 				= (int)_fontSize;
			GUI.skin.button.fontSize  				= (int)_fontSize;
			GUI.skin.box.fontSize  					= (int)_fontSize_Small;
			
			for(int i=0; i<GUI.skin.customStyles.Length; i++)
			{
				// Styles whose names contain Admin keep their own font sizes.
				if(GUI.skin.customStyles[i].name.Contains("Admin"))
					continue;

				GUI.skin.customStyles[i].fontSize = (int)_fontSize;
			}

			// Set after the loop, because the loop had just given MainButton the normal size.
			GUI.skin.GetStyle("MainButton").fontSize 	= (int)_fontSize_Large;
			
			elementHeight 	= screenSize.height * 0.085f;
			// Margins of 10% on each side. Only its width and height are used later, to size the
			// centred update and no-connectivity panels.
			loginGroupRect 	= new Rect(screenSize.x + screenSize.width * 0.1f, screenSize.height * 0.075f, screenSize.width - (screenSize.width * 0.2f), screenSize.height * 0.85f);
			buttonSpacer 	= screenSize.height * 0.13f;
			zingLogoScale 	= screenSize.height * 0.001f;
		}

		GUI.DrawTexture(screenSize, backgroundImage, ScaleMode.StretchToFill, true, 10);
		
		if (!MCP.isJunior)
			GUI.Box(new Rect(screenSize.width * 0.02f, screenSize.width * 0.02f, screenSize.width * 0.96f, screenSize.height - (screenSize.width * 0.04f)), string.Empty, "BackPanel");

		// Debug builds show a title line with a version label.
		if (Debug.isDebugBuild)
		{
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.GetStyle("Heading1CenterCyan").fontSize = (int)_fontSize_Large;
			GUI.Label(new Rect(0f, screenSize.width * 0.02f, screenSize.width, screenSize.height * 0.1f), MCP.Text(0) + " 1.0.0.6.3", "Heading1CenterCyan");
		}

		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		// Rows sit at multiples of buttonSpacer: username at 2, password at 3, show-password at 4,
		// remember-me at 4.7 and 4.9, and the login button at 6.5.
		GUI.Label(new Rect(screenSize.width * 0.02f, buttonSpacer * 2, screenSize.width * 0.225f, elementHeight), MCP.Text(1), "MainLabelRight");
		GUI.Label(new Rect(screenSize.width * 0.02f, buttonSpacer * 3, screenSize.width * 0.225f, elementHeight), MCP.Text(2), "MainLabelRight");
		GUI.Label(new Rect(screenSize.width * 0.02f, buttonSpacer * 4.7f, screenSize.width * 0.225f, elementHeight), MCP.Text(4), "MainLabelRight");

		// While the form is disabled, the checkbox is still drawn but its result is dropped, so
		// clicks cannot change rememberMe.
		if (!noConnectivity && !outOfDate && MCP.cortexVersion != null && !loginProblem)
		{
			rememberMe = DoCheckBox(new Rect(screenSize.width * 0.265f, buttonSpacer * 4.9f, screenSize.width * 0.225f, elementHeight), rememberMe, string.Empty);
		}
		else
		{
			DoCheckBox(new Rect(screenSize.width * 0.265f, buttonSpacer * 4.9f, screenSize.width * 0.225f, elementHeight), rememberMe, string.Empty);
		}

		// While the field still holds the loaded value, this box is dimmed and its result dropped,
		// so the field cannot be switched to plain text.
		if (passwordChanged)
		{
			GUI.Label(new Rect(screenSize.width * 0.02f, buttonSpacer * 4, screenSize.width * 0.225f, elementHeight), MCP.Text(14), "MainLabelRight");
			showPassword = DoCheckBox(new Rect(screenSize.width * 0.265f, buttonSpacer * 4.15f, screenSize.width * 0.225f, elementHeight), showPassword, string.Empty);
		}
		else
		{
			GUI.color = new Color(1f, 1f, 1f, 0.5f);
			GUI.Label(new Rect(screenSize.width * 0.02f, buttonSpacer * 4, screenSize.width * 0.225f, elementHeight), MCP.Text(14), "MainLabelRight");
			GUI.color = Color.white;
			DoCheckBox(new Rect(screenSize.width * 0.265f, buttonSpacer * 4.15f, screenSize.width * 0.225f, elementHeight), showPassword, string.Empty);
		}

		// The link is sized to its text and placed 4% from the right edge. DoButton runs first, so
		// the link is drawn and counted even when the form is disabled, but the URL opens only
		// while the form is enabled.
		if (DoButton(new Rect(screenSize.width - (screenSize.width * 0.04f) - GUI.skin.label.CalcSize(new GUIContent(MCP.Text(5))).x, buttonSpacer * 4.2f, GUI.skin.label.CalcSize(new GUIContent(MCP.Text(5))).x, elementHeight), MCP.Text(5), "MainLabelRight") && !noConnectivity && !outOfDate && MCP.cortexVersion != null && !loginProblem)
		{
			Application.OpenURL(MCP.siteURL + "resetpassword.php");
		}
		
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		// The alignment is saved here and restored after the username field. The italic font style
		// is not reset, so it stays on the skin.
		TextAnchor normal = GUI.skin.textField.alignment;
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		GUI.skin.textField.fontStyle = FontStyle.Italic;

		if (!noConnectivity && !outOfDate && MCP.cortexVersion != null && !loginProblem)
		{
			userNameToEdit = GUI.TextField(new Rect(screenSize.width * 0.265f, buttonSpacer * 2, screenSize.width * 0.695f, elementHeight), userNameToEdit, "MainInput");
		} 
		else 
		{
			// Shows the username as a read-only box while the form is disabled.
			GUI.Box(new Rect(screenSize.width * 0.265f, buttonSpacer * 2, screenSize.width * 0.695f, elementHeight), userNameToEdit, "MainInput");
		}

		// Clears the Username placeholder once the control named UserNameToEdit has keyboard
		// focus.
		if (GUI.GetNameOfFocusedControl() == "UserNameToEdit" && userNameToEdit == "Username")
		{
			userNameToEdit = string.Empty;
		}
		
		GUI.skin.textField.alignment = normal;

		if (!noConnectivity && !outOfDate && MCP.cortexVersion != null && !loginProblem)
		{
			if (!showPassword)
				passwordToEdit = GUI.PasswordField(new Rect(screenSize.width * 0.265f, buttonSpacer * 3, screenSize.width * 0.695f, elementHeight), passwordToEdit, "*"[0], 32, "MainInput");
			else
				passwordToEdit = GUI.TextField(new Rect(screenSize.width * 0.265f, buttonSpacer * 3, screenSize.width * 0.695f, elementHeight), passwordToEdit, "MainInput");
		}
		else
		{
			GUI.PasswordField(new Rect(screenSize.width * 0.265f, buttonSpacer * 3, screenSize.width * 0.695f, elementHeight), passwordToEdit, "*"[0], 25, "MainInput");
		}

		// Any difference from the loaded hash, or an empty field, marks the field as edited and
		// drops storedPassword, so the typed text gets hashed. Nothing here sets passwordChanged
		// back to false. With nothing stored, password is empty and differs from the "Password"
		// placeholder, so passwordChanged is true from the first call.
		if (passwordToEdit.CompareTo(password) != 0 || passwordToEdit == string.Empty)
		{
			if (storedPassword)
				storedPassword = false;

			passwordChanged = true;
		}

		// Enter is seen when the first character typed this frame is '\r'. The flag stays set
		// until the login branch or a LoginProblem dismiss button consumes it.
		if (Input.inputString.Length > 0)
		if (Input.inputString[0] == '\r')
		{
			enterKeyPressed = true;
		}

		// Each blocking state shows something different. No connectivity shows a message panel.
		// Out-of-date shows an update panel whose button opens updateAppURL and quits. A login
		// problem, or a login in progress, turns the button into an inert box.
		if (!noConnectivity)
		{
			if (!outOfDate)
			{
				if (!loginProblem && !isLoggingIn)
				{
					GUI.skin.GetStyle("MainButton").fontSize = (int)_fontSize_Large;

					if (DoButton(new Rect(screenSize.width * 0.265f, buttonSpacer * 6.5f, screenSize.width * 0.695f, elementHeight), MCP.Text(3).ToUpper(), "MainButton") || enterKeyPressed)
					{
						enterKeyPressed = false;
						loginProblem = false;
						loginClicked = true;

						// With remember-me set, the username is saved, and the hash is saved only
						// when it is not already the stored one. Without it, all three keys are
						// cleared.
						if (rememberMe)
						{
							PlayerPrefs.SetInt(ppStrRememberMe, 1);
							PlayerPrefs.SetString(ppStrUserName, userNameToEdit);

							if (!storedPassword)
								PlayerPrefs.SetString(ppStrPassword, MCP.Md5Sum(passwordToEdit + MCP.secretKey));
						}
						else
						{
							PlayerPrefs.SetInt(ppStrRememberMe, 0);
							PlayerPrefs.SetString(ppStrUserName, string.Empty);
							PlayerPrefs.SetString(ppStrPassword, string.Empty);
						}

						// StartCoroutine runs DoLogin up to its first yield straight away, so
						// isLoggingIn is true before this OnGUI call returns.
						StartCoroutine(DoLogin());
					}
				}
				else
				{
					GUI.Box(new Rect(screenSize.width * 0.265f, buttonSpacer * 6.5f, screenSize.width * 0.695f, elementHeight), MCP.Text(3).ToUpper(), "MainButton");
				}
			}
			else
			{
				GUI.Box(new Rect(screenSize.width * 0.5f - (loginGroupRect.width * 0.5f * 0.5f), loginGroupRect.height * 0.25f, loginGroupRect.width * 0.5f, loginGroupRect.height * 0.5f), string.Empty, "BackPanel");
				GUI.Label(new Rect(screenSize.width * 0.5f - (loginGroupRect.width * 0.5f * 0.5f), loginGroupRect.height * 0.325f, loginGroupRect.width * 0.49f, loginGroupRect.height * 0.5f), MCP.Text(20), "MainLabelCenter");

				if (DoButton(new Rect(screenSize.width * 0.5f - (loginGroupRect.width * 0.4f * 0.5f), loginGroupRect.height * 0.55f, loginGroupRect.width * 0.4f, loginGroupRect.height * 0.1f), "www.app-site.example", "MainButton"))
				{
					Application.OpenURL(updateAppURL);
					Application.Quit();
				}
			}
		}
		else
		{
			GUI.Box(new Rect(screenSize.width * 0.5f - (loginGroupRect.width * 0.5f * 0.5f), loginGroupRect.height * 0.25f, loginGroupRect.width * 0.5f, loginGroupRect.height * 0.5f), string.Empty, "BackPanel");
			GUI.Label(new Rect(screenSize.width * 0.5f - (loginGroupRect.width * 0.5f * 0.5f), loginGroupRect.height * 0.4f, loginGroupRect.width * 0.5f, loginGroupRect.height * 0.5f), MCP.Text(17), "MainLabelCenter");
		}

		GUI.skin.label.alignment = TextAnchor.LowerLeft;
		
		// Drawn as a clickable logo whose click does nothing, though hover is still counted.
		if (DoButton(new Rect(screenSize.width * 0.04f, screenSize.width * 0.04f, zingLogoImage.width * zingLogoScale, zingLogoImage.height * zingLogoScale), zingLogoImage, "TransparentButton"))
		{
		}

		// The quit control is hidden in web player builds.
		if (!Application.isWebPlayer)
		{
			GUI.Box(new Rect(screenSize.width - (screenSize.width * 0.05f), 0f, screenSize.width * 0.05f, screenSize.width * 0.05f), string.Empty, "MainLabelCenter");
		
			GUI.color = new Color(0.19921875f, 0.65625f, 1, 1);
			
			if (GUI.Button(new Rect(screenSize.width * 0.96f - (screenSize.width * 0.05f), screenSize.height * 0.05f, screenSize.width * 0.05f, screenSize.width * 0.05f), quitIcon, "TransparentButton"))
			{
				Debug.Log("Quitting ZingUp App");
				Application.Quit();
			}
			
			GUI.color = Color.white;
		}

		// After 12 seconds without completion, the form switches to the no-connectivity state.
		// Nothing in this class clears that state again.
		if(loginClicked && !MCP.loginCompleted && timeout > timeoutLimit)
		{
			noConnectivity = true;
		}

		// A completed login that failed raises loginProblem, and LoginProblem then draws the
		// matching overlay.
		if (loginClicked && MCP.loginCompleted && !MCP.loginSuccess)
		{
			loginProblem = true;
		}

		// On success, a dimmed overlay with a rotating waiting icon is shown. RotateAroundPivot
		// changes GUI.matrix for the rest of this call. rotAngle grows by 55 × Time.deltaTime on
		// each OnGUI call.
		if (MCP.loginSuccess)
		{
			loginProblem = false;
		
			GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
			GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), String.Empty, "BackPanel");
			GUI.Label(new Rect(0, screenSize.height * 0.4f, screenSize.width, screenSize.height * 0.05f), MCP.Text(6), "MainLabelCenter");

			pivotPoint = new Vector2(screenSize.width * 0.5f, screenSize.height * 0.55f);

			GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);

			GUI.DrawTexture(new Rect(screenSize.width * 0.5f - (screenSize.width * 0.0375f), screenSize.height * 0.55f - (screenSize.width * 0.0375f), screenSize.width * 0.075f, screenSize.width * 0.075f), waitingIcon);
			
			rotAngle += 55f * Time.deltaTime;
		}

		// Called last so its overlay covers the form.
		LoginProblem();
	}

	/// <summary>
	/// Counts the timeout each frame. After a successful login, it brings the StartFullScreen key
	/// into line with startFullscreen and applies it on every frame. Then, once only, it picks the
	/// next scene.
	/// </summary>
	private void Update()
	{	
		if (loginClicked && !MCP.loginCompleted)
			timeout += Time.deltaTime;

		if (MCP.loginSuccess)
		{
			// After these three checks, the stored value matches startFullscreen.
			if (!PlayerPrefs.HasKey(ppStrStartFullScreen) && startFullscreen)
			{
				PlayerPrefs.SetInt(ppStrStartFullScreen, 1);
			}

			if (PlayerPrefs.HasKey(ppStrStartFullScreen))
			{
				if (PlayerPrefs.GetInt(ppStrStartFullScreen) == 1 && !startFullscreen)
				{
					PlayerPrefs.SetInt(ppStrStartFullScreen, 0);
				}
				
				if (PlayerPrefs.GetInt(ppStrStartFullScreen) == 0 && startFullscreen)
				{
					PlayerPrefs.SetInt(ppStrStartFullScreen, 1);
				}
				
				if (PlayerPrefs.HasKey(ppStrStartFullScreen))
				{
					if (PlayerPrefs.GetInt(ppStrStartFullScreen) == 1)
					{
						// A value of 1 goes full screen at the desktop resolution; any other value
						// switches to windowed mode.
						Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
					}
					else
					{
						Screen.fullScreen = false;
					}
				}
			}

			// Waiting for isLoggingIn to clear lets DoLogin finish its profile updates before the
			// scene changes. levelLoading is set first so that later frames do not start another
			// load.
			if (loginClicked && !isLoggingIn && !loginProblem && !levelLoading)
			{
				levelLoading = true;

				if (!MCP.userInfo.eulaAgreed)
				{
					Application.LoadLevel("EULA_Screen");
				}
				else if (!MCP.userInfo.disclaimerAgreed)
				{
					Application.LoadLevel("Disclaimer");
				}
				else
				{
					StartCoroutine(LoadMainScreen());
				}
			}
		}
	}

	private IEnumerator LoadMainScreen()
	{
		loading = Application.LoadLevelAsync("Main_Screen");
		yield return null;
	}

	/// <summary>
	/// Draws a square with a side of half rect.height at the rect's top-left corner. A click flips
	/// the value, and the ticked or empty texture is painted over the button. For example, an
	/// elementHeight of 91.8 gives a 45.9 square. Callers must assign the returned value to keep
	/// the change.
	/// </summary>
	public bool DoCheckBox(Rect rect, bool toggle, string text)
	{
		if (new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f).Contains(Event.current.mousePosition))
		{		
			mouseOverCount++;
		}

		if (toggle)
		{
			if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " "))
			{
				toggle = !toggle;
			}

			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxCheckIcon);
		}
		else
		{
			if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " "))
			{
				toggle = !toggle;
			}

			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxIcon);
		}

		GUI.Label(new Rect(rect.x + (rect.height * 0.55f), rect.y - (rect.height * 0.4f), rect.width, rect.height), text);
		
		return toggle;
	}

	/// <summary>
	/// Same as the overload above, except that guiStyle is used for the button and the label, and
	/// the label is raised by 0.1 of the height instead of 0.4.
	/// </summary>
	public bool DoCheckBox(Rect rect, bool toggle, string text, GUIStyle guiStyle)
	{
		if (new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f).Contains(Event.current.mousePosition))
		{		
			mouseOverCount++;
		}
		
		if (toggle)
		{
			if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", guiStyle))
			{
				toggle = !toggle;
			}
			
			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxCheckIcon);
		}
		else
		{
			if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " ", guiStyle))
			{
				toggle = !toggle;
			}
			
			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), tickBoxIcon);
		}
		
		GUI.Label(new Rect(rect.x + (rect.height * 0.55f), rect.y - (rect.height * 0.1f), rect.width, rect.height), text, guiStyle);
		
		return toggle;
	}

	/// <summary>
	/// Counts hover and returns GUI.Button's result, which is true only on the event in which the
	/// click is released.
	/// </summary>
	private bool DoButton(Rect rect, string text, GUIStyle guiStyle)
	{
		if (rect.Contains(Event.current.mousePosition))
		{
			mouseOverCount++;
		}

		if (GUI.Button(rect, text, guiStyle))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Same as above, using the skin's default button style.
	/// </summary>
	private bool DoButton(Rect rect, string text)
	{
		if (rect.Contains(Event.current.mousePosition))
		{
			mouseOverCount++;
		}
		
		if (GUI.Button(rect, text))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Image variant of the styled DoButton.
	/// </summary>
	private bool DoButton(Rect rect, Texture image, GUIStyle guiStyle)
	{
		if (rect.Contains(Event.current.mousePosition))
		{
			mouseOverCount++;
		}
		
		if (GUI.Button(rect, image, guiStyle))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Image variant using the default button style.
	/// </summary>
	private bool DoButton(Rect rect, Texture image)
	{
		if (rect.Contains(Event.current.mousePosition))
		{
			mouseOverCount++;
		}
		
		if (GUI.Button(rect, image))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Draws nothing unless loginProblem is set, and otherwise branches on the status string in
	/// MCP.userInfo.loginSuccess. For unverified, disabled, other statuses and a null userInfo, the
	/// dialog can be dismissed by button or Enter. For notadult and notjunior it offers only a
	/// button that opens the downloads page and quits.
	/// </summary>
	private void LoginProblem()
	{
		if (loginProblem)
		{
			if (MCP.userInfo != null)
			{
				if (MCP.userInfo.loginSuccess.CompareTo("unverified") == 0)
				{
					GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
					GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), String.Empty, "BackPanel");
					
					GUI.Label(new Rect(screenSize.width * 0.25f, screenSize.height * 0.35f, screenSize.width * 0.5f, screenSize.height * 0.5f), MCP.Text(7), "MainLabelCenter");

					if (DoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.1f, screenSize.height * 0.1f), MCP.Text(8), "MainButton")  || enterKeyPressed)
					{
						// Clearing the MCP flags stops OnGUI and Update from acting on the old
						// result. Clearing loginClicked and timeout keeps the timeout from firing
						// during the next attempt.
						enterKeyPressed = false;
						MCP.loginSuccess = false;
						MCP.loginCompleted = false;
						loginClicked = false;
						timeout = 0f;
						loginProblem = false;
					}
				}
				else if (MCP.userInfo.loginSuccess.CompareTo("disabled") == 0)
				{
					GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
					GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), String.Empty, "BackPanel");
					GUI.Label(new Rect(screenSize.width * 0.25f, screenSize.height * 0.15f, screenSize.width * 0.5f, screenSize.height * 0.5f), MCP.Text(9), "MainLabelCenter");

					if (DoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.1f, screenSize.height * 0.1f), MCP.Text(8), "MainButton")  || enterKeyPressed)
					{
						enterKeyPressed = false;
						MCP.loginSuccess = false;
						MCP.loginCompleted = false;
						loginClicked = false;
						timeout = 0f;
						loginProblem = false;
					}
				}
				else if (MCP.userInfo.loginSuccess.CompareTo("notadult") == 0)
				{
					GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
					GUI.Box(new Rect(screenSize.width * 0.2f, screenSize.height * 0.2f, screenSize.width * 0.6f, screenSize.height * 0.6f), MCP.Text(10), "BackPanel");
					
					if (DoButton(new Rect(screenSize.width * 0.33f, screenSize.height * 0.6f, screenSize.width * 0.33f, screenSize.height * 0.1f), MCP.Text(11), "MainButton"))
					{
						Application.OpenURL(MCP.siteURL + "downloads");
						Application.Quit();
					}
				}
				else if (MCP.userInfo.loginSuccess.CompareTo("notjunior") == 0)
				{
					GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
					GUI.Box(new Rect(screenSize.width * 0.2f, screenSize.height * 0.2f, screenSize.width * 0.6f, screenSize.height * 0.6f), MCP.Text(10), "BackPanel");
					
					if (DoButton(new Rect(screenSize.width * 0.33f, screenSize.height * 0.6f, screenSize.width * 0.33f, screenSize.height * 0.1f), MCP.Text(12), "MainButton"))
					{
						Application.OpenURL(MCP.siteURL + "downloads");
						Application.Quit();
					}
				}
				else
				{
					GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
					GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), String.Empty, "BackPanel");
					GUI.Label(new Rect(0, screenSize.height * 0.4f, screenSize.width, screenSize.height * 0.1f), MCP.Text(13), "MainLabelCenter");

					if (DoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.1f, screenSize.height * 0.1f), MCP.Text(8), "MainButton")  || enterKeyPressed)
					{
						enterKeyPressed = false;
						MCP.loginSuccess = false;
						MCP.loginCompleted = false;
						loginClicked = false;
						timeout = 0f;
						loginProblem = false;
					}
				}
			}
			else
			{
				GUI.DrawTexture(new Rect(0, 0, screenSize.width, screenSize.height), fadeBackground, ScaleMode.StretchToFill);
				GUI.Box(new Rect(screenSize.width * 0.25f, screenSize.height * 0.25f, screenSize.width * 0.5f, screenSize.height * 0.5f), String.Empty, "BackPanel");
				GUI.Label(new Rect(0, screenSize.height * 0.4f, screenSize.width, screenSize.height * 0.1f), MCP.Text(13), "MainLabelCenter");

				if (DoButton(new Rect(screenSize.width * 0.45f, screenSize.height * 0.6f, screenSize.width * 0.1f, screenSize.height * 0.1f), MCP.Text(8), "MainButton")  || enterKeyPressed)
				{
					enterKeyPressed = false;
					MCP.loginSuccess = false;
					MCP.loginCompleted = false;
					loginClicked = false;
					timeout = 0f;
					loginProblem = false;
				}
			}
		}
	}
}
