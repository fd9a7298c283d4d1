/*
 * Provides an abstract Unity base for instruction and demo screens. It draws the shared IMGUI
 * elements (instruction pages, progress bars, timers, countdowns, fades) and runs a small demo
 * layer that moves a pointer, shows tap ripples and highlights areas. Init must run first: it
 * loads textures, sounds and the skin, builds the AudioSource pool, finds the cameras, starts the
 * long-running coroutines and switches into demo mode. Each OnGUI call then rebuilds the layout if
 * the screen width changed, draws any highlight, calls the subclass's DoGUI and finishes with
 * EndGUI overlays. Coroutines write the cursor, highlight, ripple and fade fields, and the GUI
 * methods read them every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Subclasses supply DoGUI and can override PreGUI, OnGUI and EndGUI. The pooled PlaySound,
/// StopSound and IsSoundPlaying need the sources that Init creates.
/// </summary>
public abstract class InsightBaseJr : MonoBehaviour
{
    /// <summary>
    /// One tap ripple. MoveCursor adds it, UpdateCursorSelections animates its alpha and size over
    /// time, and EndGUI draws it centred on position.
    /// </summary>
    [System.Serializable]
    public class CursorSelect
    {
        public Vector2 position;
        public float startTime;
        public float alpha;
        public float duration;
        public float size;

        /// <summary>
        /// Starts fully opaque at zero size. duration is in seconds and controls both the animation
        /// and when the entry becomes removable.
        /// </summary>
        public CursorSelect(Vector2 pos, float startTime, float duration)
        {
            this.position = pos;
            this.startTime = startTime;
            this.alpha = 1.0f;
            this.duration = duration;
            this.size = 0.0f;
        }
    };
    #region Class Definitions
    /// <summary>
    /// One assessment entry in insights. DrawInstructionsScreen selects one by index and pages
    /// through its instructionScreen list.
    /// </summary>
    [System.Serializable]
    public class InsightAssesment
    {
        public string insightName;
        public string levelToLoad;
        public List<InstructionsScreen> instructionScreen;
    }

    /// <summary>
    /// textLines holds numeric text ids that are parsed with int.Parse when drawn. When
    /// audioInstructionTouch is set it is played instead of audioInstruction.
    /// </summary>
    [System.Serializable]
    public class InstructionsScreen
    {
        public string[] textLines;
        public AudioClip audioInstruction;
        public AudioClip audioInstructionTouch;
        public Texture2D screenshot;
    }


    #endregion

    /// <summary>
    /// StartCursorMovement only accepts a new move while the state is Finished, and EndGUI draws
    /// the pointer only in Moving or Selecting.
    /// </summary>
    protected enum CursorState { Moving, Selecting, Finished };
    /// <summary>
    /// Showhighlight only starts while the state is Finished, and OnGUI draws the highlight in both
    /// other states.
    /// </summary>
    protected enum HighlightState { Showing, Fading, Finished };

    /// <summary>
    /// Init replaces this list with an empty one and StopCursor clears it, so serialized contents
    /// do not survive Init.
    /// </summary>
    [SerializeField]
    protected List<InsightBaseJr.CursorSelect> cursorSelections;

    /// <summary>
    /// Stays empty unless MCP.userInfo exists. In that case Init sets it to " #" followed by the
    /// profile's current number plus one.
    /// </summary>
    protected string insightNumber = string.Empty;
    /// <summary>
    /// Read only when Init sizes the AudioSource pool, so it has to be set before Init runs.
    /// </summary>
    public int audioPolyphony = 4;

    /// <summary>
    /// Divisor for _fontSize in OnGUI. On a 1920x1080 screen min(1920,1080)/27 gives 40.
    /// </summary>
    protected float Ratio = 27f;

    #region Textures
    private Texture whiteBackground = null;
    protected Texture buttonDisabled = null;
    protected Texture buttonEnabled = null;
    protected Texture buttonPressed = null;
    private Texture progressBarLeftOff = null;
    private Texture progressBarLeftOn = null;
    private Texture progressBarMidOff = null;
    private Texture progressBarMidOn = null;
    private Texture progressBarRightOff = null;
    private Texture progressBarRightOn = null;
    /// <summary>
    /// UpdateProgressTimer flips this every 0.75 s. It makes the current progress block and the
    /// last-page continue label blink.
    /// </summary>
    protected bool progressBarHighlightShow = false;
    #endregion

    #region Colours
    protected Color colorZingMagenta;
    protected Color colorZingGreen;
    protected Color colorZingCyan;
    protected Color colorZingOrange;
    protected Color colorZingPurple;
    protected Color colorZingLightCyan;
#endregion

    #region Fonts
    protected Font monsterFont1 = null;
    #endregion

    #region UI Sounds

    protected AudioClip click = null;
    protected AudioClip pop = null;
    protected AudioClip win = null;
    protected AudioClip swish = null;
    protected AudioClip negative = null;
    protected AudioClip positive = null;
    protected AudioClip buzzer = null;
    protected AudioClip highbeep = null;
    protected AudioClip eggBreak;

    /// <summary>
    /// Fixed pool of AudioSources added in Init. GetAudio hands out an idle one.
    /// </summary>
    private AudioSource[] audioSources;
    #endregion

    #region Borders/UI elements
    protected Texture titleBarRight = null;
    protected Texture guiPanelBorder = null;
    private Texture timerBarBorder = null;
    protected Texture instructionsTableTop = null;
    protected Texture instructionsTV = null;
    
    private Texture shape_circle = null;
    private Texture shape_circle_tick = null;
    #endregion

    /// <summary>
    /// Rebuilt in OnGUI alongside screenSize whenever the layout is recomputed.
    /// </summary>
    protected Rect baseScreenSize = new Rect();

    #region Screen Text

    /// <summary>
    /// Set in OnGUI from the smaller screen dimension. It stays 0 until the first layout pass, and
    /// DrawLogoHeader scales from it.
    /// </summary>
    protected float _fontSize;
    protected float _fontSize_Small;
    protected float _fontSize_Large;
    protected float _fontSize_xLarge;

    #endregion


    /// <summary>
    /// Static, so only one listener is added across all instances of the screen, and only when
    /// MenuScreen has none either.
    /// </summary>
    protected static AudioListener audioListener = null;

    protected bool getFeedback = false;
    protected Rect leftPanelRect = new Rect();
    protected bool hasSentData = false;

		/// <summary>
		/// Set by SetDemoMode. OnGUI uses it to choose between demoRect and the full screen for
		/// visibleDisplayRect.
		/// </summary>
		[SerializeField] 
    protected bool demoMode = false;
		/// <summary>
		/// SetDemoMode sets this to 0 on enable and -1 on disable. Paging onto the last instruction
		/// page also resets it to 0.
		/// </summary>
		[SerializeField] 
		protected int demoState = 0;
    /// <summary>
    /// Receives Time.time when paging lands on the last instruction page.
    /// </summary>
    protected float demoTimer = 0.0f;

    /// <summary>
    /// Screen-space area, with the origin at top left, where the demo camera renders and the
    /// instruction screenshot is drawn.
    /// </summary>
    protected Rect demoRect;
    /// <summary>
    /// Equals demoRect in demo mode and the full screen otherwise. EndGUI scales the pointer and
    /// ripple sizes by its width.
    /// </summary>
    protected Rect visibleDisplayRect;

    protected bool highlightStopped = false;
    /// <summary>
    /// Coroutine handles are kept so that Stophighlight can stop the exact running instances.
    /// </summary>
    private Coroutine highlightRoutine, fadeRoutine;
    /// <summary>
    /// Set by StopCursor. MoveCursor and SelectCursor check it each frame and leave their loops
    /// once it is true.
    /// </summary>
    protected bool cursorStopped = false;
    protected float startDemoPause = 0;
    protected CursorState demoCursorState = CursorState.Finished;

    //move the cursor around
    protected Texture cursorTexture;
    protected Texture cursorTextureSelected;
    protected Texture selectTexture;
    /// <summary>
    /// Zeroed at the start of every cursor move.
    /// </summary>
    protected float cursorClickSize = 0.0f;
    protected Vector2 cursorStartPos = new Vector2();
    protected Vector2 cursorEndPos = new Vector2();
    protected Vector2 cursorPos = new Vector2();
    protected float cursorMoveStartTime;
    protected float cursorMoveDuration;
    protected float cursorSelectStartTime;
    protected float cursorSelectDuration;
    /// <summary>
    /// Pointer size as a fraction of visibleDisplayRect width. MoveCursor shrinks it from 0.35 to
    /// 0.15 during the move.
    /// </summary>
    protected float cursorScale;

    //texture for highlighting an area
    protected Texture highlightTexture;
    /// <summary>
    /// Opacity used for the highlight texture in OnGUI. Showhighlight resets it to 0.25 and
    /// FadeHighlight takes it to 0.
    /// </summary>
    protected float highlightAlpha = 0.5f;
		[SerializeField] 
    protected HighlightState highlightState = HighlightState.Finished;
    protected bool highlihghtVisible;
    protected float highlightDuration;
    protected float highlightStartTime;
    /// <summary>
    /// Screen rect drawn by OnGUI while highlightState is not Finished.
    /// </summary>
    protected Rect highlightArea;

    protected int sinDegree = 0;

    protected Camera mainCamera = null;
    protected Camera demoCamera = null;
		/// <summary>
		/// A width of 0 forces OnGUI to rebuild the layout on its first call.
		/// </summary>
		[SerializeField] 
    protected Rect screenSize = new Rect();
    
    protected GUISkin skin;
    /// <summary>
    /// Zero-based page within the selected insight's instructionScreen list.
    /// </summary>
    protected int currentInstructionScreen = 0;
    /// <summary>
    /// Shared by all instances. It is drawn as a 13-block progress bar on the instruction screen.
    /// </summary>
    public static int insightProgress = 0;

    public List<InsightAssesment> insights;

    /// <summary>
    /// Switches the camera masks, the background plane, the demo camera and visibleDisplayRect
    /// between the demo view and the full view. Disabling also stops any running pointer or
    /// highlight.
    /// </summary>
    public void SetDemoMode(bool enabled)
    {
        Debug.Log("Setting Demo Mode: " + enabled);
        demoMode = enabled;
        if (enabled)
        {
            visibleDisplayRect = demoRect;
            if (mainCamera)
            {
                // ANDing with the single Demo bit keeps that bit only if it was already set and
                // clears every other layer. The OR then adds layer 0, so the mask ends as Demo (if
                // previously on) plus Default.
                mainCamera.cullingMask &= (1 << LayerMask.NameToLayer("Demo"));
                mainCamera.cullingMask |= (1 << 0);
            }
					GameObject bgPlane = GameObject.Find("Main Camera/BackgroundPlane");
					if(bgPlane != null)
					{
              bgPlane.GetComponent<Renderer>().enabled = true;
					}

					if (demoCamera != null)
                demoCamera.enabled = true;

            demoState = 0;
        }
        else
        {
            // Stops the pointer and highlight first so that no demo overlay stays on screen after
            // leaving demo mode.
            StopCursor();
            Stophighlight();
            // This branch assumes mainCamera and its BackgroundPlane child exist, since neither
            // lookup result is null-checked here.
            mainCamera.transform.Find("BackgroundPlane").GetComponent<Renderer>().enabled = false;
            // Shows every layer except Demo, then makes sure layer 0 is on.
            mainCamera.cullingMask = ~(1 << LayerMask.NameToLayer("Demo"));
            mainCamera.cullingMask |= (1 << 0);
            visibleDisplayRect = screenSize;
            if (demoCamera != null)
                demoCamera.enabled = false;
            demoState = -1;
        }
    }

    /// <summary>
    /// One-time setup that must run before any drawing or sound call. It ends by starting two
    /// coroutines and entering demo mode.
    /// </summary>
    public void Init()
    {
        if (MCP.userInfo == null)
            MCP.LoadTextResources("Localization/ZingUp_EN_Universal_JH");

        #region Cameras
        // Looks only at cameras on this GameObject. c.name is the GameObject's name, so this
        // matches only when the object itself is called "Main Camera".
        Camera[] cams = gameObject.GetComponents<Camera>();
        foreach (Camera c in cams)
        {
            if (c.name == "Main Camera")
            {
                mainCamera = c;
                break;
            }
        }

        if (mainCamera == null)
        {
            Debug.Log("main camera reference is null!");
        }

        // Camera.allCameras lists only enabled cameras, so a disabled DemoCamera is not found and
        // demoCamera stays null.
        Camera[] cameras = Camera.allCameras;
        foreach (Camera cam in cameras)
        {
            if (cam.gameObject.name == "DemoCamera")
            {
                demoCamera = cam;
                demoCamera.enabled = true;
                break;
            }
        }
        #endregion

        cursorPos = cursorStartPos = cursorEndPos = Vector2.zero;
        // First demo area estimate. OnGUI replaces it on its first layout pass with a taller one
        // (0.45 of the height instead of 0.4).
        demoRect = new Rect((Screen.width * 0.58225f), Screen.height * 0.2875f, Screen.width * 0.35825f, Screen.height * 0.4f);

        // Adds a listener only when there is no user info and neither this class nor MenuScreen
        // already holds one.
        if (MCP.userInfo == null && audioListener == null && MenuScreen.audioListener == null)
        {
            audioListener = gameObject.AddComponent<AudioListener>();
        }

        // The as-cast yields null when the asset is missing or has another type, which the check
        // below reports.
        skin = Resources.Load("GUI/InsightSkin_Jr") as GUISkin;
        cursorSelections = new List<CursorSelect>();

        if (!skin)
        {
            Debug.Log("Can't load skin!");
        }

        monsterFont1 = Resources.Load("GUI/MonsterFonts/LuckiestGuy") as Font;
        instructionsTableTop = Resources.Load("Jr Insight Monsters/monster_table_bg") as Texture;
        instructionsTV = Resources.Load("JrAssets/monitor2048px") as Texture;

        cursorTexture = Resources.Load("JrAssets/monster_pointer") as Texture;
        cursorTextureSelected = Resources.Load("JrAssets/monster_pointer") as Texture;
        selectTexture = Resources.Load("Insight_Assets/Textures/pointer_tap") as Texture;
        highlightTexture = Resources.Load("Insight_Assets/Textures/shape_circle_filled") as Texture;

        whiteBackground = Resources.Load("Insight_Assets/Textures/WhiteBox_4px") as Texture;
        buttonDisabled = Resources.Load("Insight_Assets/Textures/guibutton_inactive") as Texture;
        buttonEnabled = Resources.Load("Insight_Assets/Textures/guibutton_normal") as Texture;
        buttonPressed = Resources.Load("Insight_Assets/Textures/guibutton_press") as Texture;
        progressBarLeftOff = Resources.Load("JrAssets/insight_progress_future") as Texture;
        progressBarLeftOn = Resources.Load("JrAssets/insight_progress_complete") as Texture;
        progressBarMidOff = Resources.Load("JrAssets/insight_progress_future") as Texture;
        progressBarMidOn = Resources.Load("JrAssets/insight_progress_complete") as Texture;
        progressBarRightOff = Resources.Load("JrAssets/insight_progress_future") as Texture;
        progressBarRightOn = Resources.Load("JrAssets/insight_progress_complete") as Texture;

        popupBackground = Resources.Load("GUI/popup_bg") as Texture;
        timerBarBorder = Resources.Load("Insight_Assets/Textures/countdownbar_border") as Texture;
        guiPanelBorder = Resources.Load("Insight_Assets/Textures/guibuttonwhite_press") as Texture;

        colorZingMagenta = new Color(0.9453125f, 0, 0.38671875f);
        colorZingGreen = new Color(0.4296875f, 0.8359375f, 0);
        colorZingCyan = new Color(0.19921875f, 0.65625f, 1);
        colorZingOrange = new Color(1, 0.4765625f, 0.08984375f);
        colorZingPurple = new Color(0.765625f, 0.08984375f, 0.86328125f);
        colorZingLightCyan = new Color(0.59765625f, 0.82421875f, 1.0f);

        // Pool size is fixed here. Later changes to audioPolyphony do not resize it.
        audioSources = new AudioSource[audioPolyphony];

        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i] = gameObject.AddComponent<AudioSource>();
        }

        click = Resources.Load("Insight_Assets/Audio/Clack") as AudioClip;
        positive = Resources.Load("Insight_Assets/Audio/Ding_C4") as AudioClip;
        pop = Resources.Load("Insight_Assets/Audio/Pop1") as AudioClip;
        win = Resources.Load("Insight_Assets/Audio/WinAnnounce") as AudioClip;
        swish = Resources.Load("Insight_Assets/Audio/Swish") as AudioClip;
        negative = Resources.Load("Insight_Assets/Audio/Negative") as AudioClip;
        buzzer = Resources.Load("Insight_Assets/Audio/NegativeBuzzer") as AudioClip;
        highbeep = Resources.Load("Insight_Assets/Audio/HighBeep") as AudioClip;
        eggBreak = Resources.Load("JrAssets/EggBreak") as AudioClip;
        // Two start clips. DrawCountdownScreen picks one at random.
        goSounds = new AudioClip[2];
        goSounds[0] = Resources.Load("JrAssets/Go1") as AudioClip;
        goSounds[1] = Resources.Load("JrAssets/Go2") as AudioClip;

        titleBarRight = Resources.Load("Insight_Assets/Textures/titletext_border2") as Texture;

        shape_circle = Resources.Load("Insight_Assets/Textures/shape_circle") as Texture;
        shape_circle_tick = Resources.Load("Insight_Assets/Textures/shape_circle_tick") as Texture;

        // Runs for the lifetime of this object and drives the blinking progress block.
        StartCoroutine(UpdateProgressTimer());

        ResetInstructionsScreen();

        insightNumber = string.Empty;

        if (MCP.userInfo != null)
        {
            // int.Parse throws if the stored number is not numeric. For "4" the result is " #5".
            insightNumber = " #" + (int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) + 1).ToString();
        }

        if (demoCamera != null)
            SetCameraToScreenRect(demoCamera, demoRect);

        // Runs for the lifetime of this object, animating and pruning tap ripples.
        StartCoroutine(UpdateCursorSelections());
        SetDemoMode(true);
    }

    /// <summary>
    /// Colour and target alpha of the full-screen fade drawn in EndGUI.
    /// </summary>
    protected Color fadeColor = Color.white;
    protected float fadeAlphaEnd = 1;
    /// <summary>
    /// Sets up a timed full-screen tint that EndGUI draws while fadingScreen is true. With duration
    /// 2 and alpha 0 to 1, the alpha is 0.5 one second in. When the fade ends the flag clears and
    /// the overlay stops drawing, even at an end alpha of 1.
    /// </summary>
    public void StartScreenFade(Color col, float duration, float alphastart, float alphaend)
    {
        fadeColor = col;
        fadeAlphaStart = alphastart;
        fadeAlpha = fadeAlphaStart;
        fadeAlphaEnd = alphaend;
        fadeDuration = duration;
        fadeStartTime = Time.time;
        fadingScreen = true;
        StartCoroutine(FadeScreen());
    }
    /// <summary>
    /// Timing and state for FadeScreen. EndGUI reads fadingScreen and fadeAlpha each frame.
    /// </summary>
    protected float fadeStartTime = 0;
    protected float fadeDuration = 0;
    protected bool fadingScreen = false;
    protected float fadeAlpha = 0.0f;
    protected float fadeAlphaStart = 0.0f;

    /// <summary>
    /// Recomputes alpha from elapsed time every frame. The loop exits before progress reaches 1, so
    /// the last alpha set can fall slightly short of fadeAlphaEnd. With zero duration and no
    /// elapsed time the ratio is NaN, the test fails and the fade ends at once.
    /// </summary>
    public IEnumerator FadeScreen()
    {
        while (((Time.time - fadeStartTime) / fadeDuration) < 1.0f)
        {
            float progress = (Time.time - fadeStartTime) / fadeDuration;
            fadeAlpha = Mathf.Lerp(fadeAlphaStart, fadeAlphaEnd, progress);
            yield return null;
        }
        fadingScreen = false;
    }

    /// <summary>
    /// Ignored unless the previous move and select have finished. The move uses 75% of duration and
    /// SelectCursor adds a fixed 0.5 s, so duration 2 gives a 1.5 s glide then a 0.5 s press.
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
        cursorMoveDuration = duration * 0.75f;
        cursorClickSize = 0.0f;
        StartCoroutine(MoveCursor());
    }

    /// <summary>
    /// Lerp clamps its factor, so the pointer stops exactly on cursorEndPos when progress reaches
    /// 1. Unless stopped, it then clicks, adds a 2 s ripple at the end point and hands over to
    /// SelectCursor.
    /// </summary>
    public IEnumerator MoveCursor()
    {
        while (!cursorStopped)
        {
            float progress = (Time.time - cursorMoveStartTime) / cursorMoveDuration;
            cursorPos = Vector2.Lerp(cursorStartPos, cursorEndPos, progress);
            cursorScale = Mathf.Lerp(0.35f, 0.15f, progress);
            if (progress >= 1.0f)
                break;
            yield return null;
        }

        if (!cursorStopped)
        {
            PlaySound(click, 1.0f);
            CursorSelect cs = new CursorSelect(cursorPos, Time.time, 2.0f);
            cursorSelections.Add(cs);
            demoCursorState = CursorState.Selecting;
            cursorSelectDuration = 0.5f;
            cursorSelectStartTime = Time.time;
            StartCoroutine(SelectCursor());
        }
    }


    /// <summary>
    /// Holds the Selecting state for cursorSelectDuration. It sets Finished whether it timed out or
    /// was stopped.
    /// </summary>
    public IEnumerator SelectCursor()
    {
        while (!cursorStopped)
        {
            float progress = (Time.time - cursorSelectStartTime) / cursorSelectDuration;
            if (progress >= 1.0f)
                break;
            yield return null;
        }
        demoCursorState = CursorState.Finished;
    }

    /// <summary>
    /// Setting cursorStopped makes any running move or select loop exit on its next frame. Clearing
    /// the list removes any ripples still on screen.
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
    /// Sets the flag that keeps UpdateHighlight from starting the fade. Showhighlight clears
    /// highlightStopped again when the next highlight starts.
    /// </summary>
    public void Stophighlight()
    {
        highlightStopped = true;
        // Stops the stored coroutines and marks the highlight Finished, so OnGUI stops drawing it
        // and Showhighlight will accept a new one.
        if (highlightRoutine != null) StopCoroutine(highlightRoutine);
        if (fadeRoutine != null) StopCoroutine(fadeRoutine);
        highlightState = HighlightState.Finished;
    }

    /// <summary>
    /// Converts a centre and radius into the square that bounds the circle. pos (100,50) with
    /// radius 20 gives Rect(80,30,40,40).
    /// </summary>
    public void Showhighlight(Vector2 pos, float radius, float duration)
    {
        Rect highlightArea = new Rect(pos.x - radius, pos.y - radius, radius * 2, radius * 2);
        Showhighlight(highlightArea, duration);
    }

    /// <summary>
    /// Ignored while a highlight is still showing or fading. Each accepted call restarts at alpha
    /// 0.25 and clears highlightStopped.
    /// </summary>
    public void Showhighlight(Rect area, float duration)
    {
        if (highlightState != HighlightState.Finished)
            return;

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
    /// Waits out the display time, then reuses highlightStartTime and highlightDuration as a 1.5 s
    /// fade window for FadeHighlight. Nothing follows if Stophighlight ran meanwhile.
    /// </summary>
    public IEnumerator UpdateHighlight()
    {
        while ((Time.time - highlightStartTime) < highlightDuration)
        {
            yield return null;
        }
        if (!highlightStopped)
        {
            highlightDuration = 1.5f;
            highlightStartTime = Time.time;
            fadeRoutine = StartCoroutine(FadeHighlight());
            highlightState = HighlightState.Fading;
        }
    }

    /// <summary>
    /// Ticks every 0.025 s. Each ripple fades from alpha 1 to 0 while growing from size 0 to 1 over
    /// its duration, with Lerp clamping at the ends. Only one expired entry is removed per tick,
    /// the last one found, because removing inside the foreach would break the enumeration.
    /// </summary>
    public IEnumerator UpdateCursorSelections()
    {
        while (true)
        {

            int removeAt = -1;
            int index = 0;
            foreach (CursorSelect cs in cursorSelections)
            {
                float progress = (Time.time - cs.startTime) / cs.duration;
                cs.alpha = Mathf.Lerp(1, 0, progress);
                cs.size = Mathf.Lerp(0, 1, progress);
                if (progress > 1.0f)
                {
                    removeAt = index;
                }
                index++;
            }
            if (removeAt >= 0)
                cursorSelections.RemoveAt(removeAt);
            yield return new WaitForSeconds(0.025f);
        }
    }

    /// <summary>
    /// Lerps from the current alpha rather than a fixed start while the factor grows, so the alpha
    /// drops faster than linearly and reaches 0 at the end of the window. It then marks the
    /// highlight Finished.
    /// </summary>
    public IEnumerator FadeHighlight()
    {
        while ((Time.time - highlightStartTime) < highlightDuration)
        {
            highlightAlpha = Mathf.Lerp(highlightAlpha, 0f, (Time.time - highlightStartTime) / highlightDuration);
            yield return null;
        }
        highlightState = HighlightState.Finished;
    }
    #region Camera

    /// <summary>
    /// Converts a GUI rect, with its origin at top left and measured in pixels, into a camera
    /// viewport rect, normalised with its origin at bottom left. On 1000x800, r=(100,200,300,400)
    /// gives x 0.1, w 0.3, h 0.5, y 0.25, and y is flipped to 1-(0.5+0.25)=0.25.
    /// </summary>
    public void SetCameraToScreenRect(Camera cam, Rect r)
    {
        //Top left corner is 0,0
        Rect result = new Rect(r);
        result.x /= (float)Screen.width;
        result.width /= (float)Screen.width;
        result.height /= (float)Screen.height;
        result.y /= (float)Screen.height;

        result.y = (1f - (result.height + result.y));
        cam.rect = result;
    }
    #endregion

    /// <summary>
    /// Returns true as soon as any pooled source is playing.
    /// </summary>
    public bool IsSoundPlaying()
    {
        bool playing = false;
        for (int i = 0; i < audioPolyphony; i++)
        {
            if (audioSources[i].isPlaying)
            {
                playing = true;
                break;
            }
        }
        return playing;
    }

    /// <summary>
    /// Toggles the blink flag every 0.75 s, so each on or off phase lasts that long.
    /// </summary>
    private IEnumerator UpdateProgressTimer()
    {
        while (true)
        {
            progressBarHighlightShow = !progressBarHighlightShow;
            yield return new WaitForSeconds(0.750f);
        }
    }

    public void ResetInstructionsScreen()
    {
        currentInstructionScreen = 0;
    }

    /// <summary>
    /// Temporarily overrides the named style's size and alignment and restores them at the end. By
    /// default the font is 10% of the rect width, and a 400 px rect gives size 40 with a 3 px
    /// shadow offset. GUI.color is left as the text colour.
    /// </summary>
    public void DrawDropShadowText(Rect r, string text, string style,
        Color? c = null, int fontsize = -1)
    {
        GUIStyle gstyle = GUI.skin.GetStyle(style);
        int originalFontSize = gstyle.fontSize;
        TextAnchor origAlign = gstyle.alignment;
        if (fontsize == -1)
        {
            gstyle.fontSize = (int)(r.width * 0.1f);
        }
        else
        {
            gstyle.fontSize = fontsize;
        }
        gstyle.alignment = TextAnchor.MiddleCenter;
        Rect shadowRect = new Rect(r.x + (r.width * 0.0075f), r.y + (r.height * 0.0075f), r.width, r.height);
        GUI.color = Color.black;
        GUI.Label(shadowRect, text, style);
        GUI.color = (c != null) ? (Color)c : Color.white;
        GUI.Label(r, text, style);
        gstyle.fontSize = originalFontSize;
        gstyle.alignment = origAlign;
    }

    /// <summary>
    /// Draws one frame of the instruction pages and must be called every OnGUI. It returns true
    /// when insights is empty or the continue button on the last page is pressed, and false
    /// otherwise. An out-of-range index falls back to 0.
    /// </summary>
    public bool DrawInstructionsScreen(int index, Texture screenshot = null)
    {
        if (insights.Count <= 0)
        {
            return true;
        }
        if (index < 0 || index >= insights.Count)
        {
            index = 0;
        }

        // playedInstructionAudio lets each page's narration start only once. The paging buttons
        // and the continue button clear it again.
        if (!playedInstructionAudio)
        {
            playedInstructionAudio = true;
            if (insights[index].instructionScreen[currentInstructionScreen].audioInstructionTouch)
                PlaySound(insights[index].instructionScreen[currentInstructionScreen].audioInstructionTouch, 1.0f);
            else if (insights[index].instructionScreen[currentInstructionScreen].audioInstruction)
                PlaySound(insights[index].instructionScreen[currentInstructionScreen].audioInstruction, 1.0f);
        }

        GUI.skin.label.fontStyle = FontStyle.Normal;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(0, Screen.height * 0.75f, Screen.width, Screen.height * 0.45f), instructionsTableTop);
        DrawLogoHeader(new Rect(Screen.width * 0.05f, Screen.height * 0.01f, Screen.width * 0.35f, Screen.height * 0.15f), MCP.Text(2111));

        GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.color = colorZingMagenta;
        Rect titleAreaRect = new Rect(Screen.width * 0.6f, Screen.height * 0.06f, Screen.width * 0.375f, Screen.height * 0.075f);
        GUI.Label(titleAreaRect, insights[index].insightName);
        GUI.color = Color.white;

        Rect demoScreenArea = demoRect;
        if (screenshot != null)
        {
            GUI.Box(demoScreenArea, string.Empty, "BlueButton");
            GUI.DrawTexture(demoScreenArea, screenshot, ScaleMode.ScaleToFit);
        }

        GUI.color = currentInstructionScreen == 0 ? new Color(1, 1, 1, 0.5f) : Color.white;
        Rect backArea = new Rect(Screen.width * 0.125f, Screen.height * 0.7f, Screen.width * 0.25f, Screen.height * 0.2f);

        GUI.color = Color.white;

        // The large continue button appears only on the last page, and its label blinks with
        // progressBarHighlightShow.
        if (currentInstructionScreen >= insights[index].instructionScreen.Count - 1)
        {
            if (GUI.Button(backArea, (progressBarHighlightShow ? MCP.Text(2115) : string.Empty), "InsightWhiteButton"))
            {
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstruction);
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstructionTouch);
                PlaySound(click, 1.0f);
                // Clears the flag so the first page's audio plays again the next time the screens
                // are shown.
                playedInstructionAudio = false;
                return true;
            }
        }
        GUI.color = colorZingMagenta;
        GUI.skin.label.fontSize = (int)(Screen.width * 0.03f);
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        GUI.skin.label.fontStyle = FontStyle.Normal;
        // Page counter shown as a 1-based "n of m".
        GUI.Label(new Rect(leftPanelRect.width * 0.0375f, leftPanelRect.y - (leftPanelRect.height * 0.02f), leftPanelRect.width*0.9f, leftPanelRect.height * 0.1f),
            MCP.Text(2121) + ": " + (currentInstructionScreen + 1) + " of " + insights[index].instructionScreen.Count);
        GUI.color = Color.white;
        // Rects inside the group are relative to leftPanelRect until EndGroup.
        GUI.BeginGroup(leftPanelRect);
        // Lines stack downward from 15% of the panel height. Each line advances yy by the height
        // CalcHeight measures at 87% of the panel width.
        float yy = leftPanelRect.height * 0.15f;
        GUI.skin.label.fontSize = (int)(Screen.width * 0.029f);
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUI.skin.label.wordWrap = true;
        GUI.skin.label.fontStyle = FontStyle.Normal;
        int lineNum = 0;

        foreach (string text in insights[index].instructionScreen[currentInstructionScreen].textLines)
        {
            // Every textLines entry has to parse as an integer here, otherwise int.Parse throws
            // mid-draw.
            string instructionString = MCP.Text(int.Parse(text));
            float h = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(instructionString), leftPanelRect.width * 0.87f);
            Rect textRect = new Rect(leftPanelRect.width * 0.0375f, yy, leftPanelRect.width * 0.85f, h);
            insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum] = insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum].Replace("Press the space bar", "Tap the screen");
            insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum] = insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum].Replace("Click on", "Tap");
            insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum] = insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum].Replace("Click", "Tap");
            insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum] = insights[index].instructionScreen[currentInstructionScreen].textLines[lineNum].Replace("click", "tap");
            GUI.Label(textRect, instructionString, "Label");
            yy += h;
            lineNum++;
        }
        GUI.skin.label.fontStyle = FontStyle.Normal;
        // The back button exists only after the first page. The index is clamped at 0, and only a
        // real move re-arms the page audio.
        if (currentInstructionScreen > 0)
        {
            if (GUI.Button(new Rect(leftPanelRect.width * 0.025f, leftPanelRect.height - (leftPanelRect.height * 0.175f), leftPanelRect.width * 0.175f, leftPanelRect.height * 0.175f), MCP.Text(2113), "InsightWhiteButtonSmall"))
            {
                PlaySound(swish, UnityEngine.Random.Range(0.99f, 1.01f));
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstruction);
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstructionTouch);
                currentInstructionScreen--;
                if (currentInstructionScreen < 0)
                    currentInstructionScreen = 0;
                else
                    playedInstructionAudio = false;
                if (currentInstructionScreen == insights[index].instructionScreen.Count - 1)
                {
                    demoTimer = Time.time;
                    demoState = 0;
                }
            }
        }
        // The next button exists only before the last page. Landing on the last page stamps
        // demoTimer and resets demoState to 0.
        if (currentInstructionScreen < insights[index].instructionScreen.Count - 1)
        {
            if (GUI.Button(new Rect(leftPanelRect.width - (leftPanelRect.width * 0.275f), leftPanelRect.height - (leftPanelRect.height * 0.175f), leftPanelRect.width * 0.175f, leftPanelRect.height * 0.175f), MCP.Text(2114), "InsightWhiteButtonSmall"))
            {
                PlaySound(swish, UnityEngine.Random.Range(0.99f, 1.01f));
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstruction);
                StopSound(insights[index].instructionScreen[currentInstructionScreen].audioInstructionTouch);
                currentInstructionScreen++;
                if (currentInstructionScreen >= insights[index].instructionScreen.Count)
                {
                    currentInstructionScreen = insights[index].instructionScreen.Count - 1;
                }
                else
                {
                    playedInstructionAudio = false;
                }
                if (currentInstructionScreen == insights[index].instructionScreen.Count - 1)
                {
                    demoTimer = Time.time;
                    demoState = 0;
                }
            }
        }
        GUI.EndGroup();
        // The monitor frame is drawn after the text group so that it sits over the demo area.
        GUI.DrawTexture(new Rect(Screen.width * 0.5375f, Screen.height * 0.125f, Screen.width * 0.45f, Screen.height * 0.8f), instructionsTV);

        GUI.skin.label.fontSize = (int)(Screen.width * 0.025f);
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        GUI.Label(new Rect(Screen.width * 0.025f, Screen.height * 0.9125f, Screen.width * 0.175f, Screen.height * 0.1f), MCP.Text(2116) + ": ");
        // Fixed 13 blocks, with the block at insightProgress blinking.
        DrawProgressBar(new Rect(Screen.width * 0.15f, Screen.height * 0.9125f, Screen.width * 0.825f, Screen.height * 0.075f), insightProgress, 13, true);
        return false;
    }

    public Vector2 RectCentre(Rect r)
    {
        Vector2 result = new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
        return result;
    }

    /// <summary>
    /// Tints the white texture with c and then restores the previous GUI.color.
    /// </summary>
    public void FillColor(Rect rect, Color c)
    {
        Color temp = GUI.color;
        GUI.color = c;
        GUI.DrawTexture(rect, whiteBackground);
        GUI.color = temp;
    }

    /// <summary>
    /// Builds a fresh style each call. Its text colours copy the current GUI.color, and it uses the
    /// monster font with rich text and word wrap.
    /// </summary>
    public void DrawFormattedText(Rect r, string s, int fontSize, FontStyle style = FontStyle.Normal)
    {

        GUIStyle gstyle = new GUIStyle();
        gstyle.normal.textColor = GUI.color;
        gstyle.active.textColor = GUI.color;
        gstyle.focused.textColor = GUI.color;
        gstyle.font = monsterFont1;
        gstyle.wordWrap = true;
        gstyle.richText = true;
        gstyle.alignment = TextAnchor.MiddleCenter;
        gstyle.fontSize = fontSize;
        gstyle.fontStyle = style;
        GUI.Label(r, s, gstyle);

    }

    /// <summary>
    /// Scales about the rect's centre. (10,10,100,50) scaled by 2 becomes (-40,-15,200,100).
    /// </summary>
    public Rect ScaleRect(Rect area, float xscale, float yscale)
    {
        float w = (area.width * xscale);
        float h = (area.height * yscale);
        return new Rect(area.x - ((w - area.width) * 0.5f), area.y - ((h - area.height) * 0.5f), w, h);
    }

    /// <summary>
    /// Defaults to enlarging the area by 25% about its centre before drawing.
    /// </summary>
    public void DrawTexture(Rect area, Texture tex, float scale = 1.25f, ScaleMode scalemode = ScaleMode.StretchToFill)
    {

        Rect r = ScaleRect(area, scale, scale);
        GUI.DrawTexture(r, tex, scalemode);
    }

    /// <summary>
    /// A negative texture-coordinate width or height samples the texture in reverse along that
    /// axis, mirroring the image.
    /// </summary>
    public void DrawFlippedTexture(Rect area, Texture tex, float scale = 1.25f, bool flipx = false, bool flipy = false)
    {
        Rect r = ScaleRect(area, scale, scale);
        GUI.DrawTextureWithTexCoords(r, tex, new Rect(0.0f, 0.0f, (flipx ? -1 : 1), (flipy ? -1 : 1)));
    }

    /// <summary>
    /// Takes the first idle source. When all are busy it reuses source 0, cutting off whatever it
    /// was playing.
    /// </summary>
    private void GetAudio(ref AudioSource source)
    {
        for (int i = 0; i < audioSources.Length; i++)
        {
            if (!audioSources[i].isPlaying)
            {
                source = audioSources[i];
                return;
            }
        }
        source = audioSources[0];
    }

    /// <summary>
    /// Callers pass pitches near 1, such as random values between 0.99 and 1.01, to vary repeated
    /// sounds slightly.
    /// </summary>
    public void PlaySound(AudioClip clip, float pitch = 1.0f)
    {
        AudioSource sfx = new AudioSource();
        GetAudio(ref sfx);
        sfx.pitch = pitch;
        sfx.clip = clip;
        sfx.Play();
    }

    /// <summary>
    /// Stops only the first playing source whose clip matches. A second copy of the same clip keeps
    /// playing.
    /// </summary>
    public void StopSound(AudioClip clip)
    {
        for (int i = 0; i < audioSources.Length; i++)
        {
            if (audioSources[i].clip == clip && audioSources[i].isPlaying)
            {
                audioSources[i].Stop();
                break;
            }
        }
    }

    public void DrawGUISolidPanel(Rect r)
    {
        GUI.Box(r, string.Empty, "InsightSolidBorder");
    }

    /// <summary>
    /// Draws four 1-pixel strips along the top, bottom, left and right edges using FillColor.
    /// </summary>
    public void DrawRectOutline(Rect r, Color col)
    {
        Color tempCol = GUI.color;
        Rect pr = new Rect(r.x, r.y, r.width, 1.0f);
        FillColor(pr, col);
        pr.Set(r.x, r.y + r.height - 1, r.width, 1.0f);
        FillColor(pr, col);
        pr.Set(r.x, r.y, 1.0f, r.height);
        FillColor(pr, col);
        pr.Set(r.x + r.width - 1.0f, r.y, 1.0f, r.height);
        FillColor(pr, col);
        GUI.color = tempCol;
    }

    /// <summary>
    /// The font is 1.2 times _fontSize, so it depends on OnGUI having computed the layout first.
    /// </summary>
    public void DrawLogoHeader(Rect r, string text)
    {
        Color tempColor = GUI.color;
        GUI.color = new Color(1, 1, 1);
        GUI.skin.label.fontSize = (int)(_fontSize * 1.2f);
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(r, text, "InsightTitleLabel");
        GUI.color = tempColor;
    }

    /// <summary>
    /// The text sits 5% in from the left and spans 80% of the width. Its font is 15% of the rect
    /// width times textscale, and the style is restored afterwards.
    /// </summary>
    public void DrawTitleLeft(Rect r, string text, float textscale = 1.0f)
    {
        Rect textRect = new Rect(r.x + (r.width * 0.05f), r.y, r.width * 0.8f, r.height);
        GUI.Box(r, string.Empty, "InsightSolidBorder");
        Color prevColor = GUI.color;
        GUIStyle gstyle = GUI.skin.GetStyle("InsightTitleLabel");
        TextAnchor prevAlignment = gstyle.alignment;
        int prevFontSize = gstyle.fontSize;
        gstyle.fontSize = (int)(r.width * 0.15f * textscale);
        gstyle.alignment = TextAnchor.MiddleCenter;
        GUI.Label(textRect, text, "InsightTitleLabel");
        gstyle.alignment = prevAlignment;
        gstyle.fontSize = prevFontSize;
        GUI.color = prevColor;
    }

    /// <summary>
    /// Clamps progress into 0..total and splits the width into total equal blocks. With total 13
    /// and progress 4, blocks 0 to 3 are on, block 4 blinks if showprogress is set, and 5 to 12 are
    /// off. With a total of 0 the loop draws nothing.
    /// </summary>
    public void DrawProgressBar(Rect area, int progress, int total, bool showprogress = false)
    {
        if (progress > total)
        {
            progress = total;
        }
        if (progress < 0)
        {
            progress = 0;
        }
        float blockWidth = area.width / (float)total;
        for (int i = 0; i < total; i++)
        {
            GUI.color = Color.white;
            bool enabled = (i < progress);
            if (showprogress && (i == progress))
            {
                enabled = progressBarHighlightShow;
            }
            Rect blockRect = new Rect(area.x + (i * blockWidth), area.y, blockWidth, area.height);
            if (i == 0)
                GUI.DrawTexture(blockRect, enabled ? progressBarLeftOn : progressBarLeftOff, ScaleMode.ScaleToFit);
            else if (i == total - 1)
                GUI.DrawTexture(blockRect, enabled ? progressBarRightOn : progressBarRightOff, ScaleMode.ScaleToFit);
            else
                GUI.DrawTexture(blockRect, enabled ? progressBarMidOn : progressBarMidOff, ScaleMode.ScaleToFit);
        }
    }
    /// <summary>
    /// Same layout as the plain overload, but every block is tinted with color, and GUI.color is
    /// left at that colour.
    /// </summary>
    public void DrawProgressBar(Rect area, int progress, int total, Color color, bool showprogress = false)
    {
        if (progress > total)
        {
            progress = total;
        }
        if (progress < 0)
        {
            progress = 0;
        }
        float blockWidth = area.width / (float)total;
        for (int i = 0; i < total; i++)
        {
            GUI.color = color;
            bool enabled = (i < progress);
            if (showprogress && (i == progress))
            {
                enabled = progressBarHighlightShow;
            }
            Rect blockRect = new Rect(area.x + (i * blockWidth), area.y, blockWidth, area.height);
            if (i == 0)
                GUI.DrawTexture(blockRect, enabled ? progressBarLeftOn : progressBarLeftOff, ScaleMode.ScaleToFit);
            else if (i == total - 1)
                GUI.DrawTexture(blockRect, enabled ? progressBarRightOn : progressBarRightOff, ScaleMode.ScaleToFit);
            else
                GUI.DrawTexture(blockRect, enabled ? progressBarMidOn : progressBarMidOff, ScaleMode.ScaleToFit);
        }
    }

    public void DrawGUIPanelBorder(Rect r)
    {
        GUI.Box(r, string.Empty, "InsightBorder");
    }

    /// <summary>
    /// Clamps progress to 0..1 and draws the border. The cyan fill's width scales with progress
    /// inside fixed fractions of the border rect.
    /// </summary>
    public void DrawTimer(Rect r, float progress)
    {
        progress = Mathf.Clamp01(progress);
        GUI.DrawTexture(r,timerBarBorder);
        Rect innerRect = new Rect(
            r.x + (r.width * 0.013183594f),
            r.y + (r.height * 0.359375f),
            r.width * 0.97314453f * progress,
            r.height * 0.2734375f);
        FillColor(innerRect,colorZingCyan);
    }

    /// <summary>
    /// Same geometry as the cyan version. Here both the border and the fill take color, and
    /// GUI.color stays tinted afterwards.
    /// </summary>
    public void DrawTimer(Rect r, float progress, Color color)
    {
        progress = Mathf.Clamp01(progress);
        GUI.color = color;
        GUI.DrawTexture(r, timerBarBorder);
        Rect innerRect = new Rect(
            r.x + (r.width * 0.013183594f),
            r.y + (r.height * 0.359375f),
            r.width * 0.97314453f * progress,
            r.height * 0.2734375f);
        FillColor(innerRect, color);
    }

    #region Button Drawing

    public bool InsightButton(Rect r)
    {
        return false;
    }
    #endregion

    public void UpdateScreen()
    {

    }

    public void DrawBackground()
    {

    }

    /// <summary>
    /// Hook that runs after the skin is set and before the layout check.
    /// </summary>
    public virtual void PreGUI()
    {
    }

    /// <summary>
    /// The order of steps is fixed: skin, PreGUI, layout rebuild, highlight, subclass DoGUI, then
    /// EndGUI overlays on top.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.skin = skin;
        PreGUI();
        // The layout rebuilds only on the first call or when the width changes. A change in height
        // alone does not trigger it.
        if (screenSize.width == 0 || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            demoRect = new Rect((Screen.width * 0.58225f), Screen.height * 0.2875f, Screen.width * 0.35825f, Screen.height * 0.45f);
            if (demoCamera)
                SetCameraToScreenRect(demoCamera, demoRect);
            // Reapplies the current mode so a resize keeps cursor and ripple sizing in step with
            // the visible area.
            visibleDisplayRect = demoMode ? demoRect : screenSize;
            leftPanelRect = new Rect(screenSize.x, screenSize.y + screenSize.height * 0.175f, screenSize.width * 0.55f, Screen.height * 0.685f);
            GUI.skin.GetStyle("InsightHeader").normal.textColor = colorZingLightCyan;
            GUI.skin.GetStyle("InsightButtonStart").normal.textColor = colorZingLightCyan;
            GUI.skin.GetStyle("InsightInformationText").normal.textColor = colorZingLightCyan;
            _fontSize = Mathf.Min(Screen.width, Screen.height) / Ratio;
            // This line runs after _fontSize is recomputed, so it picks up the current size.
            GUI.skin.GetStyle("InsightInformationText").fontSize = (int)_fontSize;
            // Screen sizes are ints, so these divide as integers. At 1920x1080 the sizes are 30,
            // 56 and 108, while _fontSize divides by the float Ratio and gives 40.
            _fontSize_Small = Mathf.Min(Screen.width, Screen.height) / 36;
            _fontSize_Large = Mathf.Min(Screen.width, Screen.height) / 19;
            _fontSize_xLarge = Mathf.Min(Screen.width, Screen.height) / 10;

            baseScreenSize = new Rect(0, 0, Screen.width, Screen.height);
        }
        // Drawn before DoGUI, so the subclass's GUI appears on top of the highlight.
        if (highlightState != HighlightState.Finished)
        {
            GUI.color = new Color(1.0f, 1.0f, 1.0f, highlightAlpha);
            GUI.DrawTexture(highlightArea, highlightTexture);
        }

        DoGUI();
        EndGUI();
    }

    /// <summary>
    /// Subclasses draw their own screen here, between the highlight and the EndGUI overlays.
    /// </summary>
    public abstract void DoGUI();

    /// <summary>
    /// Runs after DoGUI so that the pointer, ripples and fade cover the subclass's content. The
    /// fade comes last and tints everything.
    /// </summary>
    public virtual void EndGUI()
    {
        if (demoCursorState == CursorState.Moving)
        {
            GUI.color = Color.white;
            // The pointer's top-left corner sits at cursorPos. It is square, with a side equal to
            // the visible width times cursorScale.
            GUI.DrawTexture(new Rect(cursorPos.x, cursorPos.y, visibleDisplayRect.width * cursorScale, visibleDisplayRect.width * cursorScale), cursorTexture);
        }
        else if (demoCursorState == CursorState.Selecting)
        {
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(cursorPos.x, cursorPos.y, visibleDisplayRect.width * cursorScale, visibleDisplayRect.width * cursorScale), cursorTextureSelected);
        }

        foreach (CursorSelect cs in cursorSelections)
        {
            // A ripple reaches a quarter of the visible width at full size and is centred on its
            // recorded position.
            float size = cs.size * (visibleDisplayRect.width * 0.25f);
            Rect csRect = new Rect(cs.position.x - size * 0.5f, cs.position.y - size * 0.5f, size, size);
            Color col = new Color(1, 1, 1, cs.alpha);
            GUI.color = col;
            GUI.DrawTexture(csRect, selectTexture);
        }

        if (fadingScreen)
        {
            Color temp = GUI.color;
            FillColor(new Rect(0, 0, Screen.width, Screen.height), new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha));
            GUI.color = temp;
        }
    }


    /// <summary>
    /// Draws an invisible button under a tick or empty circle and returns the toggled value when it
    /// is pressed. The caller has to store the result to keep the state.
    /// </summary>
    public bool DoCheckBox(Rect rect, bool toggle, string text)
    {

        Color prevCol = GUI.color;
        GUI.color = colorZingLightCyan;
        if (toggle)
        {
            if (GUI.Button(new Rect(rect.x, rect.y, rect.height * 0.5f, rect.height * 0.5f), " "))
            {
                toggle = !toggle;
            }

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

        GUI.color = prevCol;
        GUI.Label(new Rect(rect.x + rect.height * 0.525f, rect.y-rect.height*0.25f, rect.width, rect.height), text, "InsightInformationText");
        return toggle;
    }


    /// <summary>
    /// Static countdown state shared by all instances. Nothing in this class resets it between
    /// countdowns.
    /// </summary>
    public static float countdownTimer;
    public static bool playedGoSound = false;
    public static float colorTimer = 1.0f;
    public static float countdownCount = 4;

    public void DrawCountdownGUI()
    {
        GUIStyle gstyle = GUI.skin.GetStyle("InsightTitleLabel");
        Color orig = GUI.color;
        int fontsize = gstyle.fontSize;
        FontStyle fs = gstyle.fontStyle;
        TextAnchor ta = gstyle.alignment;
        gstyle.fontSize = (int)(Screen.height * 0.25f);
        gstyle.fontStyle = FontStyle.Normal;
        gstyle.alignment = TextAnchor.MiddleCenter;
        FillColor(new Rect(0, 0, Screen.width, Screen.height), new Color(0, 0, 0, 0.5f));
        // The alpha is the time left until the next tick. It starts near 1 after each tick and
        // fades to 0 over the second.
        GUI.color = new Color(colorZingLightCyan.r, colorZingLightCyan.g, colorZingLightCyan.b, (countdownTimer - Time.time));

        // Shows the number while the count is above 0, then the text for id 2127 once it reaches
        // 0.
        if (countdownCount > 0)
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), countdownCount.ToString(), "InsightTitleLabel");
        else
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), MCP.Text(2127), "InsightTitleLabel");

        GUI.color = orig;
        gstyle.fontSize = fontsize;
        gstyle.fontStyle = fs;
        gstyle.alignment = ta;

    }

    /// <summary>
    /// progress is a fraction. 0.25 appends "25 %" to the text. The label colour, size and
    /// alignment are restored afterwards.
    /// </summary>
    public void DrawProgressWindow(Rect r, string text, float progress)
    {

        Color originalColor = GUI.color;
        int origLabelSize = GUI.skin.label.fontSize;
        TextAnchor origAlignment = GUI.skin.label.alignment;

        GUI.DrawTexture(r, popupBackground);
        GUI.color = Color.black;
        GUI.skin.label.fontSize = (int)(r.width * 0.05f);
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(r, text + (progress * 100.0f).ToString() + " %");


        GUI.color = originalColor;
        GUI.skin.label.fontSize = origLabelSize;
        GUI.skin.label.alignment = origAlignment;

    }

    /// <summary>
    /// Two start clips that Init fills in.
    /// </summary>
    protected AudioClip[] goSounds = null;

    protected AudioClip beepSound = null;

    /// <summary>
    /// Cleared when paging or leaving the instruction screens so the narration can play again.
    /// </summary>
    protected bool playedInstructionAudio = false;

    protected Texture popupBackground = null;




    /// <summary>
    /// Call this once per frame. Each time Time.time passes countdownTimer the count drops by one
    /// and the timer moves 1 s ahead. Starting from 4 with a past timer it goes 3, 2, 1, 0 (the
    /// start sound plays once here) and then -1, at which point it returns true.
    /// </summary>
    public bool DrawCountdownScreen()
    {
        if (Time.time > countdownTimer)
        {
            countdownCount -= 1;
            countdownTimer = Time.time + 1.0f;
        }
        if (countdownCount < 1 && !playedGoSound)
        {
            playedGoSound = true;
            // The int Random.Range excludes its upper bound, so the index is 0 or 1. The float
            // pitch range includes both ends.
            PlaySound(goSounds[UnityEngine.Random.Range(0, goSounds.Length)], UnityEngine.Random.Range(0.98f, 1.1f));

        }
        if (countdownCount < 0)
        {
            return true;
        }

        return false;
    }
}
