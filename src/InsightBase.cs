/*
 * Abstract base for IMGUI screens that show a demo viewport, paged instructions and shared drawing
 * helpers. Init loads the skin, textures, colours and clips from Resources, builds a pool of
 * AudioSources, starts the looping blink and ripple coroutines and enters demo mode; it has to run
 * before OnGUI draws anything that uses those assets. Each OnGUI pass rebuilds the layout when the
 * screen width changes, draws the highlight overlay, calls the subclass's DoGUI, and then EndGUI
 * draws the demo cursor, tap ripples and the full-screen fade on top. Cursor, highlight and fade
 * animations run as coroutines that write fields the draw pass reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public abstract class InsightBase : MonoBehaviour
{	
	/// <summary>
	/// When true the demo layout is used; SetDemoMode changes it together with the visible rect and
	/// the demo camera.
	/// </summary>
	[SerializeField] protected bool demoMode = false;
	/// <summary>
	/// SetDemoMode sets this to 0 on enable and to -1 on disable; stepping through other values is
	/// left to subclasses.
	/// </summary>
	[SerializeField] protected int demoState = 0;
	protected float demoTimer;
	/// <summary>
	/// Cursor animation phases: Moving while MoveCursor interpolates, Selecting for the short click
	/// pose, Finished when idle and ready to accept a new StartCursorMovement.
	/// </summary>
	protected enum CursorState : int {Moving=0, Selecting, Finished}
    /// <summary>
    /// Highlight phases: Showing at a fixed alpha, Fading while FadeHighlight lowers alpha,
    /// Finished when nothing is drawn and Showhighlight may start again.
    /// </summary>
    protected enum HighlightState : int { Showing=0, Fading, Finished}

	/// <summary>
	/// One tap ripple in the demo: UpdateCursorSelections ramps alpha from 1 to 0 and size from 0
	/// to 1 over duration seconds from startTime, and EndGUI draws it centred on position.
	/// </summary>
	[System.Serializable]
	public class CursorSelect
	{
		public Vector2 position;
		public float startTime, alpha, duration, size;
		
		public CursorSelect(Vector2 pos, float startTime, float duration)
		{
			this.position = pos;
			this.startTime = startTime;
			this.alpha = 1.0f;
			this.duration = duration;
			// Size starts at 0 so the ripple grows outward from the tap point.
			this.size = 0.0f;
		}
	}
	
	/// <summary>
	/// Live ripples; MoveCursor adds them, UpdateCursorSelections ages and prunes them, StopCursor
	/// empties the list.
	/// </summary>
	[SerializeField] protected List <CursorSelect> cursorSelections;
    
	/// <summary>
	/// Number of AudioSources Init creates; it is read in Init and IsSoundPlaying, so set it before
	/// Init runs.
	/// </summary>
	public int audioPolyphony = 4;
	// Textures
	private Texture whiteBackground;
	protected Texture buttonDisabled, buttonEnabled, buttonPressed;
	private Texture progressBarLeftOff, progressBarLeftOn, progressBarMidOff, progressBarMidOn, progressBarRightOff, progressBarRightOn;
	/// <summary>
	/// Setting this forces OnGUI to rebuild the layout on its next pass even if the screen width is
	/// unchanged.
	/// </summary>
	protected bool reinitScreen = false;
    /// <summary>
    /// Flipped every 0.75 s by UpdateProgressTimer; drives the blinking START label and the
    /// blinking progress-bar segment.
    /// </summary>
    protected bool progressBarHighlightShow = false;

	// Colours
	protected Color colorZingMagenta;
	protected Color colorZingGreen;
	protected Color colorZingCyan;
	protected Color colorZingOrange;
	protected Color colorZingPurple;
	protected Color colorZingLightCyan;
	
	// Audio clips
	protected AudioClip click, pop, win, swish, negative, positive, buzzer, highbeep;
	
	// Audio sources
	private AudioSource[] audioSources = null;
	
	// Panel styling
	private Texture titleBarLeft;
	protected Texture titleBarRight, guiPanelBorder;
	private Texture logoHeader;
	private Texture timerBarBorder;
	private Texture shape_circle, shape_circle_tick;
	
	// Screen size
	protected Rect baseScreenSize;
	
	// Skin
	protected GUISkin skin;
	
	// Other stuff used to keep things together
	protected string insightNumber = string.Empty;
	/// <summary>
	/// Zero-based index of the instruction page shown by DrawInstructionsScreen.
	/// </summary>
	protected int currentInstructionScreen = 0;
	/// <summary>
	/// Static, so the value is shared by every instance; shown as lit segments of the 13-step
	/// progress bar.
	/// </summary>
	public static int insightProgress;
	protected Rect leftPanelRect, rightPanelRect;
	/// <summary>
	/// fadeAlpha is written by FadeScreen and read by EndGUI while fadingScreen is true.
	/// </summary>
	protected float fadeStartTime, fadeDuration, fadeAlpha, fadeAlphaStart;
	/// <summary>
	/// Recomputed in OnGUI's layout rebuild from the smaller screen dimension.
	/// </summary>
	protected float _fontSize, _fontSize_Small, _fontSize_Large, _fontSize_xLarge;
	protected bool fadingScreen = false, getFeedback = false, hasSentData = false;
	protected int sendDataFailedCount = 0;
	protected bool highlightStopped=false;
	/// <summary>
	/// Handles kept so Stophighlight can stop the exact coroutines that are running.
	/// </summary>
	private Coroutine highlightRoutine, fadeRoutine;
	protected CursorState demoCursorState = CursorState.Finished;
	/// <summary>
	/// Polled by MoveCursor and SelectCursor each frame; setting it makes them leave their loops at
	/// the next step.
	/// </summary>
	protected bool cursorStopped = false;

    [SerializeField] protected HighlightState highlightState = HighlightState.Finished;
	protected Texture cursorTexture;
	protected Texture cursorTextureSelected;
	protected Texture selectTexture;
	protected float cursorClickSize;
	protected Vector2 cursorStartPos, cursorEndPos, cursorPos;
	protected float cursorMoveStartTime, cursorMoveDuration, cursorSelectStartTime, cursorSelectDuration;
	/// <summary>
	/// Fraction of the visible display width used as the cursor's side length; lerped from 0.35
	/// down to 0.15 during a move.
	/// </summary>
	protected float cursorScale;
	protected Texture highlightTexture;
    protected bool highlihghtVisible=false;
	protected float highlightDuration;
	protected float highlightStartTime;
	/// <summary>
	/// Alpha of the highlight overlay; set to 0.25 when a highlight starts and lowered by
	/// FadeHighlight.
	/// </summary>
	protected float highlightAlpha = 0.5f;
	protected Rect highlightArea;
	protected int sinDegree = 0;
    /// <summary>
    /// Divisor for the base font size: smaller screen dimension divided by Ratio.
    /// </summary>
    protected float Ratio = 27.0f;
	/// <summary>
	/// Screen-space rect of the demo viewport on the right-hand side of the screen; recomputed in
	/// Init and on every layout rebuild.
	/// </summary>
	protected Rect demoRect;
	/// <summary>
	/// The rect whose width sizes the demo cursor and ripples: demoRect in demo mode, the full
	/// screen otherwise.
	/// </summary>
	protected Rect visibleDisplayRect;
    protected Camera mainCamera = null;
    protected Camera demoCamera = null;
	protected Color fadeColor = Color.white;
	protected float fadeAlphaEnd = 1.0f;
	/// <summary>
	/// Used to detect size changes; a zero width on the first draw triggers the initial layout.
	/// </summary>
	[SerializeField] protected Rect screenSize;
    /// <summary>
    /// Subclass screen content, called from OnGUI between the highlight overlay and EndGUI's
    /// overlays.
    /// </summary>
    public abstract void DoGUI();
	/// <summary>
	/// Each entry supplies a title and instruction pages for DrawInstructionsScreen, selected by
	/// the caller's index.
	/// </summary>
	public List<InsightAssesment> insights;
   
    
	/// <summary>
	/// Switches layout, demo camera and demoState together; leaving demo mode also cancels cursor
	/// and highlight animations so nothing from the demo stays on screen.
	/// </summary>
	public void SetDemoMode(bool enabled)
	{
		demoMode = enabled;
		if(enabled)
		{
			visibleDisplayRect = demoRect;
			if(demoCamera != null)
				demoCamera.enabled = true;
			demoState = 0;
		}
		else
		{
			StopCursor();
			Stophighlight();
            visibleDisplayRect = screenSize;
			if(demoCamera != null)
				demoCamera.enabled = false;
			demoState = -1;
		}
	}
	
	/// <summary>
	/// Starts a colour overlay whose alpha moves from alphastart to alphaend over duration seconds;
	/// EndGUI paints it after everything else.
	/// </summary>
	public void StartScreenFade(Color col, float duration, float alphastart, float alphaend)
	{
		fadeColor = col;
		fadeAlphaStart = alphastart;
		fadeAlpha = fadeAlphaStart;
		fadeAlphaEnd = alphaend;
		
		fadeDuration = duration;
		fadingScreen = true;
		fadeStartTime = Time.time;	
		// A second call while a fade runs overwrites the shared fields, so every running
		// FadeScreen follows the newest values.
		StartCoroutine(FadeScreen());
	}
	
	/// <summary>
	/// With duration 0 the first step computes 0/0, which is NaN; the comparison is false and the
	/// fade jumps straight to alphaend.
	/// </summary>
	public IEnumerator FadeScreen()
	{
		while((Time.time - fadeStartTime)/fadeDuration <= 1.0f) 
		{
			float progress = (Time.time - fadeStartTime)/fadeDuration;
			// Example: start 0, end 1, duration 2, and 0.5 s in gives progress 0.25 and alpha
			// 0.25.
			fadeAlpha = Mathf.Lerp(fadeAlphaStart, fadeAlphaEnd, progress);
			yield return null;
		}
		// Snaps to the exact end value, since the last frame inside the loop usually stops just
		// short of progress 1.
		fadeAlpha = fadeAlphaEnd;
		fadingScreen = false;
	}
	
	/// <summary>
	/// Call this before OnGUI draws, since the skin, textures and audio pool it creates are read by
	/// the drawing and sound methods.
	/// </summary>
	public void Init()
	{
		// A localization resource is loaded here only when MCP.userInfo is null.
		if (MCP.userInfo == null)
		{
			MCP.LoadTextResources("Localization/ZingUp_EN_Universal_JH");
		}
		
		// The demo camera is searched for only when this object has its own Camera, and it is
		// matched by GameObject name.
		mainCamera = GetComponent<Camera>();
        if (mainCamera)
        {
            Camera[] cams = Camera.allCameras;
            foreach (Camera c in cams)
            {
                if (c.gameObject.name == "DemoCamera")
                {
                    demoCamera = c;
                    break;
                }
            }
        }
		cursorPos = cursorStartPos = cursorEndPos = Vector2.zero;
		// Same formula as the layout rebuild in OnGUI; on 1000x800, for example, this gives x 644,
		// y 160, w 337.5, h 340.
		demoRect = new Rect(Screen.width*0.644f, Screen.height * 0.2f, Screen.width*0.3375f, Screen.height*0.425f);
		Debug.Log("Demo rect is set: " + demoRect.ToString());

       
		// The listener is kept in a static field, so later instances find it and do not add
		// another one.
		if (MCP.userInfo == null &&
			audioListener == null &&
			MenuScreen.audioListener == null)
		{
			audioListener = gameObject.AddComponent<AudioListener>();
		}
		
		// Skin choice depends on MCP.isJunior; a failed load leaves skin null and is only logged
		// below.
		if (MCP.isJunior)
			skin = Resources.Load("GUI/InsightSkin_Jr") as GUISkin;
		else
			skin = Resources.Load("GUI/InsightSkin") as GUISkin;
		
		cursorSelections = new List<CursorSelect>();
		
		if(!skin)
		{
			Debug.Log ("Can't load skin!");
		}
		
		// Load all textures
		cursorTexture = Resources.Load("Insight_Assets/Textures/insight_pointer") as Texture;
		cursorTextureSelected = Resources.Load("Insight_Assets/Textures/insight_pointer2") as Texture;
		selectTexture = Resources.Load("Insight_Assets/Textures/pointer_tap") as Texture;
		highlightTexture = Resources.Load("Insight_Assets/Textures/shape_circle_filled") as Texture;
		whiteBackground = Resources.Load("Insight_Assets/Textures/WhiteBox_4px") as Texture;
		buttonDisabled = Resources.Load("Insight_Assets/Textures/guibutton_inactive") as Texture;
		buttonEnabled = Resources.Load("Insight_Assets/Textures/guibutton_normal") as Texture;
		buttonPressed = Resources.Load("Insight_Assets/Textures/guibutton_press") as Texture;
		progressBarLeftOff = Resources.Load("Insight_Assets/Textures/progressbar_start_white") as Texture;
		progressBarLeftOn = Resources.Load("Insight_Assets/Textures/progressbar_start_complete_white") as Texture;
		progressBarMidOff = Resources.Load("Insight_Assets/Textures/progressbar_mid_white") as Texture;
		progressBarMidOn = Resources.Load("Insight_Assets/Textures/progressbar_mid_complete_white") as Texture;
		progressBarRightOff = Resources.Load("Insight_Assets/Textures/progressbar_end_white") as Texture;
		progressBarRightOn = Resources.Load("Insight_Assets/Textures/progressbar_end_complete_white") as Texture;
		timerBarBorder = Resources.Load("Insight_Assets/Textures/countdownbar_border") as Texture;
		guiPanelBorder = Resources.Load("Insight_Assets/Textures/gui_panel_border") as Texture;
		
        colorZingMagenta = new Color(242f/256f, 0f, 99f/256f);
		colorZingGreen = new Color(110f/256f, 214f/256f, 0f);
		colorZingCyan = new Color(51f/256f, 168f/256f, 1f);
		colorZingOrange = new Color(1f, 122f/256f, 23f/256f);
		colorZingPurple = new Color(196f/256f, 23f/256f, 221f/256f);
        colorZingLightCyan = new Color(153f/256f, 211f/256f, 1f); // for use with the new font

		// Load audio
		audioSources = new AudioSource[audioPolyphony];
		for(int i=0; i < audioSources.Length; i++){
			audioSources[i] = gameObject.AddComponent<AudioSource>();
		}
		click = Resources.Load("Insight_Assets/Audio/Clack") as AudioClip;
		positive = Resources.Load("Insight_Assets/Audio/Ding_C4") as AudioClip;
		pop = Resources.Load("Insight_Assets/Audio/Pop1") as AudioClip;
		win = Resources.Load ("Insight_Assets/Audio/WinAnnounce") as AudioClip;
		swish = Resources.Load("Insight_Assets/Audio/Swish") as AudioClip;
		negative = Resources.Load ("Insight_Assets/Audio/Negative") as AudioClip;
		buzzer = Resources.Load("Insight_Assets/Audio/NegativeBuzzer") as AudioClip;
		highbeep = Resources.Load("Insight_Assets/Audio/HighBeep") as AudioClip;
		
		// Panel styling
		titleBarLeft = Resources.Load("Insight_Assets/Textures/titletext_border") as Texture;
		titleBarRight = Resources.Load("Insight_Assets/Textures/titletext_border2") as Texture;
		logoHeader = Resources.Load("Insight_Assets/Textures/insight_logo_header") as Texture;
		
		shape_circle = Resources.Load("Insight_Assets/Textures/shape_circle") as Texture;
		shape_circle_tick = Resources.Load("Insight_Assets/Textures/shape_circle_tick") as Texture;
		
		insightNumber = string.Empty;
        if (MCP.userInfo != null)
        {
            // The displayed number is the stored one plus one, so "4" becomes " #5"; int.Parse
            // throws if the stored text is not a whole number.
            insightNumber = " #" + (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) + 1);
        }
		
		// Runs for the object's lifetime, flipping progressBarHighlightShow.
		StartCoroutine(UpdateProgressTimer());
		ResetInstructionsScreen();
        if (demoCamera != null)
        {
            // Limits the demo camera's viewport to the same screen area the GUI uses for the demo.
            SetCameraToScreenRect(demoCamera, demoRect);
        }
        // Runs for the object's lifetime, ageing and pruning ripples.
        StartCoroutine(UpdateCursorSelections());
		// Starts in demo mode, which also resets demoState to 0.
		SetDemoMode(true);
	}
	
	/// <summary>
	/// Ignored unless the previous cursor animation has Finished, so calling it every frame only
	/// takes effect once the last one is done.
	/// </summary>
	public void StartCursorMovement(Vector2 start, Vector2 end, float duration)
	{
		if (demoCursorState != CursorState.Finished)
			return;
		
		cursorStopped = false;
		demoCursorState = CursorState.Moving;
		cursorScale = 0.35f;
		
		StopCoroutine(MoveCursor());
		cursorStartPos = start;
		cursorPos = start;
		cursorEndPos = end;
		cursorMoveStartTime = Time.time;
		// Only three quarters of the requested time is spent moving; duration 2, for example,
		// moves for 1.5 s before the 0.5 s click pose.
		cursorMoveDuration = duration * 0.75f;
		cursorClickSize = 0.0f;
		
		StartCoroutine(MoveCursor());
	}
	
	/// <summary>
	/// Moves and shrinks the cursor until progress reaches 1, then plays a click, adds a 2-second
	/// ripple at the end point and hands over to SelectCursor; a stop request skips the click
	/// entirely.
	/// </summary>
	public IEnumerator MoveCursor()
	{
		while (!cursorStopped)
		{
			float progress = (Time.time - cursorMoveStartTime) / cursorMoveDuration;
			// Lerp clamps progress, so cursorPos never goes past cursorEndPos.
			cursorPos = Vector2.Lerp(cursorStartPos, cursorEndPos, progress);
			cursorScale = Mathf.Lerp (0.35f, 0.15f, progress);
			
			// Checked after the update, so the final frame places the cursor exactly at the end
			// point.
			if (progress >= 1.0f)
			{
				break;
			}
			yield return null;
		}
		
		if (!cursorStopped)
		{
			// display the cursor selected image for a small amount of time
			// then do the visuals from the tap on the on the highlight square
			PlaySound(click, 1.0f);
			CursorSelect cs = new CursorSelect(cursorPos, Time.time, 2.0f);
			cursorSelections.Add(cs);
			demoCursorState = InsightBase.CursorState.Selecting;
			cursorSelectDuration = 0.5f;
		
			cursorSelectStartTime = Time.time;
		
			StartCoroutine(SelectCursor());
		}
	}
	
	/// <summary>
	/// Holds the Selecting state for cursorSelectDuration seconds, then sets Finished, even when it
	/// is stopped early.
	/// </summary>
	public IEnumerator SelectCursor()
	{
		while (!cursorStopped)
		{
			float progress = (Time.time - cursorSelectStartTime) / cursorSelectDuration;
			if (progress >= 1.0f)
			{
				break;
			}
			yield return null;
		}
		demoCursorState = InsightBase.CursorState.Finished;
	}
	
	/// <summary>
	/// Also clears the ripples so nothing from the demo stays drawn, and sets Finished so a new
	/// movement can start.
	/// </summary>
	public void StopCursor()
	{
		cursorStopped = true;
		StopCoroutine(MoveCursor());
		StopCoroutine(SelectCursor());
		cursorSelections.Clear();
		
		demoCursorState = CursorState.Finished;
	}
	
	/// <summary>
	/// Stops the stored coroutines and marks the highlight Finished, so OnGUI stops drawing it and
	/// Showhighlight will accept a new one.
	/// </summary>
	public void Stophighlight()
	{
        highlightStopped = true;
        if (highlightRoutine != null) StopCoroutine(highlightRoutine);
        if (fadeRoutine != null) StopCoroutine(fadeRoutine);
        highlightState = HighlightState.Finished;
	}
	
	// Shows the highlight over an area to indicate where the player should focus
	public void Showhighlight(Vector2 pos, float radius, float duration)
	{
		// Converts centre and radius into the bounding square; centre (100, 50) with radius 20
		// gives x 80, y 30, 40 by 40.
		Rect area = new Rect(pos.x - radius, pos.y - radius, radius*2f, radius*2f);
		Showhighlight(area, duration);
	}
	
	/// <summary>
	/// Ignored while a highlight is showing or fading; a new one starts only after the last one
	/// reaches Finished or after Stophighlight.
	/// </summary>
	public void Showhighlight(Rect area, float duration)
	{	
		if(highlightState != HighlightState.Finished)
		{
			return;
		}
        
		StopCoroutine(UpdateHighlight());
		StopCoroutine(FadeHighlight());
		
		highlightStopped = false;
		highlightState = HighlightState.Showing;
		highlightAlpha = 0.25f;
		
		highlightArea = area;
		highlightDuration = duration;
		highlightStartTime = Time.time;
		highlightRoutine = StartCoroutine(UpdateHighlight());
	}
	
	/// <summary>
	/// Waits out the show time at constant alpha, then reuses highlightStartTime and
	/// highlightDuration for a 1.5-second fade unless it was stopped in the meantime.
	/// </summary>
	public IEnumerator UpdateHighlight()
	{		
		while(Time.time - highlightStartTime < highlightDuration)
		{
			yield return null;
		}
		
		if(!highlightStopped)
		{		
			highlightDuration = 1.5f;
			highlightStartTime = Time.time;
			
			fadeRoutine = StartCoroutine(FadeHighlight());
			highlightState = HighlightState.Fading;
		}
	}
	
	/// <summary>
	/// Every 25 ms, recomputes each ripple's alpha and size from its age.
	/// </summary>
	public IEnumerator UpdateCursorSelections()
	{
		while(true) {
			
			int removeAt = -1;
			int index = 0;
			foreach(CursorSelect cs in cursorSelections)
			{
				// Example: duration 2 and 0.5 s old gives progress 0.25, alpha 0.75, size 0.25;
				// Lerp clamps, so an expired ripple stays at alpha 0 until it is removed.
				float progress = (Time.time - cs.startTime)/cs.duration;
				cs.alpha = Mathf.Lerp(1.0f, 0.0f, progress);
			   	cs.size = Mathf.Lerp(0.0f, 1.0f, progress);
				
				// Removal waits until after the foreach, because changing the list while
				// enumerating it throws; one expired ripple, the last one found, goes per tick.
				if(progress > 1.0f)
				{
					removeAt = index;
				}
				index++;
			}
			
			if(removeAt >= 0)
				cursorSelections.RemoveAt(removeAt);
			
			yield return new WaitForSeconds(0.025f);
		}
	}
	
	/// <summary>
	/// Each frame lerps from the already-lowered alpha toward zero, so alpha falls faster than
	/// linearly; once the time is up the state becomes Finished and drawing stops.
	/// </summary>
	public IEnumerator FadeHighlight()
	{
		while(Time.time - highlightStartTime < highlightDuration)
		{
			highlightAlpha = Mathf.Lerp(highlightAlpha, 0.0f, (Time.time - highlightStartTime)/highlightDuration);
			yield return null;
		}
		highlightState = HighlightState.Finished;
	}
	
	/// <summary>
	/// Converts a GUI rect in pixels with a top-left origin into a camera viewport rect in 0 to 1
	/// units with a bottom-left origin.
	/// </summary>
	public void SetCameraToScreenRect(Camera cam, Rect r)
	{
		Rect tmp = new Rect(r);
		tmp.x /= Screen.width;
		tmp.width /= Screen.width;
		tmp.height /= Screen.height;
		tmp.y /= Screen.height;
		// Flips the vertical axis; y 0.2 and height 0.425 give viewport y 1 - 0.625 = 0.375.
		tmp.y = 1.0f - (tmp.height + tmp.y);
		cam.rect = tmp;
	}
	
	/// <summary>
	/// Checks the first audioPolyphony sources in the pool and returns true as soon as one is
	/// playing.
	/// </summary>
	public bool IsSoundPlaying()
    {
		bool isPlaying = false;
		
		for(int i=0; i < audioPolyphony; i++)
		{
			if(audioSources[i].isPlaying)
			{
				isPlaying = true;
				break;
			}
		}
		
		return isPlaying;
    }
	
	
	/// <summary>
	/// Endless loop that toggles the blink flag every 0.75 s.
	/// </summary>
	private IEnumerator UpdateProgressTimer()
    {
        while (true)
        {
            progressBarHighlightShow = !progressBarHighlightShow;
            yield return new WaitForSeconds(0.75f);
        }
    }
	
	public void ResetInstructionsScreen()
	{
		currentInstructionScreen = 0;
	}
	
	/// <summary>
	/// Draws one instruction page of insights[index]; returns true when there are no insights or
	/// START was clicked on this pass, and false otherwise, so it is called from a GUI pass each
	/// frame.
	/// </summary>
	public bool DrawInstructionsScreen(int index, Texture screenshot=null)
	{		
		if(insights.Count <= 0)
			return true;
		// An out-of-range index falls back to the first insight instead of throwing.
		if(index < 0 || index >= insights.Count)
			index = 0;
        
		GUI.color = Color.white;
		
		DrawLogoHeader(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.width * 0.35f, Screen.height * 0.15f), MCP.Text(2011) + insightNumber);
		GUI.DrawTexture(new Rect(Screen.width*0.55f, Screen.height*0.013f, Screen.width*0.50f, Screen.height*0.15f), titleBarRight);
		
		// Column header
		GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        
		Rect headerRect = new Rect(Screen.width*0.6f, Screen.height*0.0525f, Screen.width*0.375f, Screen.height*0.075f);
		GUI.Label(headerRect, insights[index].insightName);
		
		// GUI border panels
		DrawGUIPanelBorder(new Rect(leftPanelRect.x - Screen.width*0.20f, leftPanelRect.y + leftPanelRect.height * 0.1f, leftPanelRect.width * 1.2f, leftPanelRect.height * 0.9f));
        DrawGUIPanelBorder(new Rect(rightPanelRect.x, rightPanelRect.y, rightPanelRect.width * 1.2f, rightPanelRect.height));

		Rect preview = demoRect;
		if(screenshot!=null)
		{
			FillColor(preview, Color.black);
			GUI.DrawTexture(preview, screenshot, ScaleMode.ScaleToFit);
		}
		DrawRectOutline(ScaleRect(preview, 1.01f, 1.01f), Color.white);
				
		GUI.color = currentInstructionScreen == 0 ? new Color(1f, 1f, 1f, 0.5f) : Color.white;	
		
		Rect startButton = new Rect(Screen.width*0.65f, Screen.height*0.65f, Screen.width*0.325f, Screen.height*0.2f);
		GUI.color = Color.white;
		
		// this is the blinking START button that starts the game
		if(currentInstructionScreen >= insights[index].instructionScreen.Count-1)
		{
			// The label blinks by switching between the text and an empty string with
			// progressBarHighlightShow.
			if(GUI.Button(startButton, progressBarHighlightShow ? MCP.Text(2015) : string.Empty, "LightBlueButton"))
			{
				PlaySound(click, 1.0f);
				return true;
			}
		}
		else
		{
			GUI.Box(ScaleRect(startButton, 0.9f, 0.8f), string.Empty, "InsightBorder");
		}
		
		GUI.color = Color.white;
		
		GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		Rect instructionHeader = new Rect(leftPanelRect.width* 0.0375f, leftPanelRect.y - leftPanelRect.height * 0.02f, leftPanelRect.width*0.9f, leftPanelRect.height * 0.1f);
		
		// The page counter is one-based: page index 0 of 3 pages shows 1 of 3.
		GUI.Label(instructionHeader, MCP.Text(2021) + ": " + (currentInstructionScreen + 1).ToString() + " of " + insights[index].instructionScreen.Count.ToString());
		GUI.skin.label.fontStyle = FontStyle.Normal;
		
		// Rects inside the group are relative to leftPanelRect's top-left corner until
		// GUI.EndGroup.
		GUI.BeginGroup(leftPanelRect);
		
		float yPos = leftPanelRect.height * 0.15f;
		GUI.skin.label.fontSize = (int)(Screen.width * 0.029f);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.skin.label.wordWrap = true;
		GUI.skin.label.fontStyle = FontStyle.Italic;
		
		// Each entry is a numeric text id: int.Parse throws on anything else, and MCP.Text gives
		// the string shown.
		foreach(string st in insights[index].instructionScreen[currentInstructionScreen].textLines)
		{
			string s = MCP.Text(int.Parse(st));
			
			GUI.Label(new Rect(leftPanelRect.width * 0.0375f, yPos, leftPanelRect.width *0.85f, GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(s), leftPanelRect.width * 0.05f)), s);
			// Lines are stacked by their measured wrapped height, so a long line pushes the next
			// one down.
			yPos += GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(s), leftPanelRect.width * 0.55f);
		}
		GUI.skin.label.fontStyle = FontStyle.Normal;
		
		if(currentInstructionScreen > 0)
		{
			if(GUI.Button(new Rect(leftPanelRect.width*0.025f, leftPanelRect.height - leftPanelRect.height * 0.175f, leftPanelRect.width * 0.175f, leftPanelRect.height * 0.175f), MCP.Text(2013), "LightBlueButton"))
			{
				PlaySound(swish, Random.Range(0.99f, 1.01f));
				// The clamp keeps the page index at 0 or above.
				if(--currentInstructionScreen < 0)
				{
					currentInstructionScreen = 0;
				}
			}
		}
		
		if(currentInstructionScreen < insights[index].instructionScreen.Count-1)
		{
			if(GUI.Button(new Rect(leftPanelRect.width - leftPanelRect.width * 0.275f, leftPanelRect.height - leftPanelRect.height * 0.175f, leftPanelRect.width * 0.175f, leftPanelRect.height * 0.175f), MCP.Text(2014), "LightBlueButton"))
			{
				PlaySound(swish, Random.Range(0.99f, 1.01f));
				// The clamp keeps the index on the last page.
				if(++currentInstructionScreen >= insights[index].instructionScreen.Count)
				{
					currentInstructionScreen = insights[index].instructionScreen.Count-1;
				}
			}
		}
		GUI.EndGroup();
		
		GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.Label(new Rect(Screen.width * 0.025f, Screen.height*0.8975f , Screen.width * 0.175f, Screen.height * 0.1f), MCP.Text(2116) + ": ");
		// The bar always has 13 segments; the segment at insightProgress blinks.
		DrawProgressBar(new Rect(Screen.width * 0.15f, Screen.height*0.9125f, Screen.width * 0.825f, Screen.height * 0.075f), insightProgress, 13, true);
		return false;
	}
	
	/// <summary>
	/// Centre point; (10, 20, 100, 40) gives (60, 40).
	/// </summary>
	public Vector2 RectCentre(Rect r)
	{
		Vector2 ret = new Vector2(r.x + r.width*0.5f, r.y + r.height*0.5f);
		return ret;
	}

	/// <summary>
	/// Tints the white texture with c and restores GUI.color afterwards, so later drawing keeps its
	/// colour.
	/// </summary>
	public void FillColor(Rect rect, Color c)
	{
        Color save = GUI.color;
		GUI.color = c;
		GUI.DrawTexture(rect, whiteBackground);
		GUI.color = save;
	}
	
	/// <summary>
	/// Builds a new style on each call: rich-text tags are honoured, and text is white, wrapped and
	/// centred.
	/// </summary>
	public void DrawFormattedText(Rect r, string s, int fontSize, FontStyle style=FontStyle.Normal)
	{
		GUIStyle ts = new GUIStyle();
		ts.normal.textColor = Color.white;
		ts.wordWrap = true;
		ts.richText = true;
		ts.alignment = TextAnchor.MiddleCenter;
		ts.fontSize = fontSize;
		ts.fontStyle = style;
		
		GUI.Label(r, s, ts);
	}
	
	/// <summary>
	/// Scales about the centre; width 100 at 1.25 becomes 125 and x moves left by 12.5.
	/// </summary>
	public Rect ScaleRect(Rect area, float xscale, float yscale)
	{
		float width = area.width * xscale;
		float height = area.height * yscale;
		return new Rect(area.x - (width - area.width)*0.5f, area.y - (height - area.height)*0.5f, width, height);
	}
	
	/// <summary>
	/// The default scale of 1.25 draws the texture larger than area, centred on it.
	/// </summary>
	public void DrawTexture(Rect area, Texture tex, float scale=1.25f, ScaleMode scalemode = ScaleMode.StretchToFill)
	{
		Rect area2 = ScaleRect(area, scale, scale);
		GUI.DrawTexture(area2, tex, scalemode);
	}
	
	/// <summary>
	/// Returns the first idle source; if all are busy, source 0 is reused and its current clip is
	/// cut off.
	/// </summary>
	private void GetAudio(ref AudioSource source)
	{
		for(int i=0; i<audioSources.Length; i++)
		{
			if(!audioSources[i].isPlaying)
			{
				source = audioSources[i];
				return;
			}
		}
		source = audioSources[0];
	}
	
	/// <summary>
	/// The clip plays on a pool source chosen by GetAudio, with the pitch given per call.
	/// </summary>
	public void PlaySound(AudioClip clip, float pitch = 1.0f)
	{
		AudioSource source = new AudioSource();
		GetAudio(ref source);
		
		source.pitch = pitch;
		source.clip = clip;
		source.Play();
	}
	
	public void DrawGUISolidPanel(Rect r)
	{
		GUI.Box (r, string.Empty, "InsightSolidBorder");
	}
	
	/// <summary>
	/// Draws four one-pixel strips along the inside of r's edges, so the outline stays within r.
	/// </summary>
	public void DrawRectOutline(Rect r, Color col)
	{
		Color saved = GUI.color;
		
		// top
		Rect line = new Rect(r.x, r.y, r.width, 1.0f);
		FillColor(line, col);
        
		// bottom
		line.Set(r.x, r.y+r.height-1f, r.width, 1.0f);
		FillColor(line, col);
		
		// left
		line.Set(r.x, r.y, 1.0f, r.height);
		FillColor(line, col);
		
		// right
		line.Set(r.x + r.width-1.0f, r.y, 1.0f, r.height);
		FillColor(line, col);
		
		GUI.color = saved;	
	}
	
	/// <summary>
	/// Text is drawn in black in an inner area offset by a quarter of r's size, using _fontSize
	/// from OnGUI's layout rebuild.
	/// </summary>
	public void DrawLogoHeader(Rect r, string text)
	{
		Rect r2 = new Rect(r.x + r.width * 0.25f, r.y + r.height * 0.25f, r.width * 0.6f, r.height * 0.5f);
        GUI.DrawTexture(r, logoHeader, ScaleMode.StretchToFill);
		Color saved = GUI.color;
		
		int saved_font = GUI.skin.label.fontSize;
		GUI.color = new Color(0f, 0f, 0f, 1f);
		GUI.skin.label.fontSize = (int)_fontSize;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter ;
		GUI.Label(r2, text);
		GUI.color = saved;
		GUI.skin.label.fontSize = saved_font;
	}
	
	/// <summary>
	/// Font size scales with r's width, so width 200 at textscale 1 gives 30; GUI.skin.label keeps
	/// that size and alignment after the call.
	/// </summary>
	public void DrawTitleLeft(Rect r, string text, float textscale=1)
	{
		Rect r2 = new Rect(r.x + r.width * 0.05f, r.y, r.width * 0.8f, r.height);
		GUI.DrawTexture(r, titleBarLeft);
		Color saved = GUI.color;
		
		GUI.skin.label.fontSize = (int)(r.width * 0.15f * textscale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(r2, text);
		GUI.color = saved;
	}
	
	/// <summary>
	/// Draws total equal segments across area and lights the first progress of them, clamping
	/// progress to 0..total; with showprogress, 5 of 13 lights segments 0 to 4 and blinks segment
	/// 5, and at progress equal to total no segment blinks.
	/// </summary>
	public void DrawProgressBar(Rect area, int progress, int total, bool showprogress = false)
	{
		if(progress > total)
			progress = total;
		if(progress < 0)
			progress = 0;
		
		// A total of 0 makes step infinite, but the loop then draws nothing.
		float step = area.width / total;
		
		for(int i=0; i<total; i++)
		{
			GUI.color = colorZingCyan;
            
			// if true then the progress icon is lit up, otherwise, it's off.
			// the box at the current progress blinks.
			bool on = i < progress;
            
            if (showprogress && i == progress){
                on = progressBarHighlightShow;
            }
			
			// using the first and last box's textures for these
			Rect b = new Rect(area.x + i * step, area.y, step, area.height);
            // The first and last segments use end-cap textures and the rest use the middle
            // texture.
            if (i == 0)
            {
                GUI.DrawTexture(b, on ? progressBarLeftOn : progressBarLeftOff);
            }
            else if (i == total - 1)
            {
                GUI.DrawTexture(b, on ? progressBarRightOn : progressBarRightOff);
            }
            else
            {
                GUI.DrawTexture(b, on ? progressBarMidOn : progressBarMidOff);
            }
		}
	}
	
	public void DrawGUIPanelBorder(Rect r)
	{
        GUI.Box(r, string.Empty, "InsightBorder");
	}
	
	/// <summary>
	/// Progress is clamped to 0..1 and scales the fill width, which sits inside the border texture
	/// at fixed fractions of r.
	/// </summary>
	public void DrawTimer(Rect r, float progress)
	{
		progress = Mathf.Clamp01(progress);
		GUI.DrawTexture(r, timerBarBorder);
		
		Rect fill = new Rect(r.x + r.width*0.013183594f, r.y + r.height*0.359375f, r.width*0.97314453f*progress, r.height*0.2734375f);
		FillColor(fill, colorZingCyan);
	}
	
	public bool InsightButton(Rect r)
	{
		return false;
	}
	
	public void UpdateScreen()
	{
	}
	
	public void DrawBackground()
	{
	}
    
    
	/// <summary>
	/// Hook run at the start of each OnGUI pass, after the skin is set and before the layout check.
	/// </summary>
	public virtual void PreGUI() {}
    /// <summary>
    /// Per-frame entry: sets the skin, rebuilds the layout when needed, draws the highlight under
    /// the subclass content, then calls DoGUI and EndGUI in that order so the overlays end up on
    /// top.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = skin;
		PreGUI();
		// The layout is rebuilt on the first draw (width 0), on a width change, or when
		// reinitScreen is set; a change in height alone does not trigger it.
		if (screenSize.width == 0 || Screen.width != screenSize.width || reinitScreen)
		{
			reinitScreen = false;
			screenSize = new Rect(0f, 0f, Screen.width, Screen.height);
			demoRect = new Rect(Screen.width*0.644f, Screen.height * 0.2f, Screen.width*0.3375f, Screen.height*0.425f);
			visibleDisplayRect = demoMode ? demoRect:screenSize;
			
			leftPanelRect = new Rect(screenSize.x, screenSize.y + screenSize.height * 0.2f, screenSize.width * 0.675f, Screen.height*0.685f);
			rightPanelRect = new Rect(screenSize.x + (screenSize.width - screenSize.width*0.375f), screenSize.height * 0.165f, screenSize.width*0.585f, screenSize.height*0.72f);
			GUI.skin.GetStyle("InsightHeader").normal.textColor = colorZingLightCyan;

            GUI.skin.GetStyle("InsightButtonStart").normal.textColor = colorZingLightCyan;
            GUI.skin.GetStyle("InsightInformationText").normal.textColor = colorZingLightCyan;

			// Ratio is a float, so 800 / 27 gives about 29.6.
			_fontSize = Mathf.Min(Screen.width, Screen.height)/Ratio;	
			// The minimum of two ints is an int, so this is integer division: 800 / 36 gives 22,
			// 800 / 19 gives 42 and 800 / 10 gives 80.
			_fontSize_Small = Mathf.Min(Screen.width, Screen.height)/36;	
			_fontSize_Large = Mathf.Min(Screen.width, Screen.height)/19;	
			_fontSize_xLarge = Mathf.Min(Screen.width, Screen.height)/10;	
			baseScreenSize = new Rect(0f, 0f, Screen.width,		Screen.height);
			GUI.skin.GetStyle("InsightInformationText").fontSize = (int)_fontSize;
		}
		
		// Drawn before DoGUI, so the subclass content appears over the highlight.
		if(highlightState != HighlightState.Finished)
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, highlightAlpha);
			GUI.DrawTexture(highlightArea, highlightTexture);
		}
		
		DoGUI();
		EndGUI();
	}
	
	/// <summary>
	/// Draws the demo overlays after DoGUI: the cursor (pointer while moving, pressed pointer while
	/// selecting), then the ripples, then the screen fade over everything.
	/// </summary>
	public virtual void EndGUI()
	{
		if(demoCursorState == CursorState.Moving)
		{
			GUI.color = Color.white;
            // The square's side is the visible display width times cursorScale, with cursorPos as
            // its top-left corner.
            GUI.DrawTexture(new Rect(cursorPos.x, cursorPos.y, visibleDisplayRect.width * cursorScale, visibleDisplayRect.width * cursorScale), cursorTexture);
            
		}
		else if(demoCursorState == CursorState.Selecting)
		{
			GUI.color = Color.white;            
            GUI.DrawTexture(new Rect(cursorPos.x, cursorPos.y,visibleDisplayRect.width * cursorScale, visibleDisplayRect.width * cursorScale), cursorTextureSelected);
		}
		
		foreach(CursorSelect cs in cursorSelections)
		{
			// A ripple grows to a quarter of the visible display width and is centred on its
			// position.
			float size = cs.size * (visibleDisplayRect.width * 0.25f);
			
			Rect r = new Rect(cs.position.x - size * 0.5f, 
                              cs.position.y - size * 0.5f, 
                              size, 
                              size);
			Color col = new Color(1.0f, 1.0f, 1.0f, cs.alpha);
			GUI.color = col;
			GUI.DrawTexture(r, selectTexture);
		}
		
		if(fadingScreen)
		{	// sort of a back to front fade. The fade color is set after everything has been drawn.
			FillColor(new Rect(0f, 0f, Screen.width, Screen.height), new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha));
		}
	}
    
    
	/// <summary>
	/// Draws a clickable circle at the top-left of rect with the text to its right and returns the
	/// flipped state after a click; toggle is passed by value, so the caller must store the return
	/// value.
	/// </summary>
	public bool DoCheckBox(Rect rect, bool toggle, string text)
    {
		Color saved = GUI.color;
		GUI.color = colorZingLightCyan;

        if (toggle)
        {
            if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " "))
            {
                toggle = !toggle;
            }
            // The tick or the empty circle is drawn after the button, so it shows on top of it.
            GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), shape_circle_tick);
		}
        else
        {
            if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " "))
            {
                toggle = !toggle;
            }			
			GUI.DrawTexture(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), shape_circle);
		}
		GUI.color = saved;
        
	
		GUI.Label(new Rect(rect.x + rect.height* 0.525f, rect.y - rect.height * 0.25f, rect.width, rect.height), text, "InsightInformationText");
        
		return toggle;
    }
	
	/// <summary>
	/// Static, so every instance sees the listener Init may have added.
	/// </summary>
	protected static AudioListener audioListener = null;

	/// <summary>
	/// One instruction page; textLines holds numeric text ids that DrawInstructionsScreen looks up
	/// through MCP.Text.
	/// </summary>
	[System.Serializable]
    public class InstructionsScreen
    {
        public string[] textLines;
        public Texture2D screenshot;
    }
    /// <summary>
    /// Per-insight data: insightName becomes the column header, and DrawInstructionsScreen steps
    /// through the instructionScreen pages.
    /// </summary>
    [System.Serializable]
    public class InsightAssesment
    {
        public string insightName;
        public string levelToLoad;
        public List<InstructionsScreen> instructionScreen;
    }
}
