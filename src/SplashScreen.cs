/*
 * Shows a logo that fades in, holds and fades out while an audio ident plays, and loads
 * levelToLoad either right after the fade-in or after the fade-out, depending on splashType.
 * Update only moves alpha for the current FadeStatus, while OnGUI draws the logo and changes state
 * when alpha passes 1 or 0, so the sequence needs both callbacks to advance. Start also clears
 * MCP.userInfo, seeds missing PlayerPrefs defaults, hides the cursor outside debug builds and
 * turns off portrait autorotation.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
    public enum SplashType {
        LoadNextLevelThenFadeOut,
        FadeOutThenLoadNextLevel
    };
    public enum LogoPositioning {
        Centered,
        Stretched
    };
    public string levelToLoad = string.Empty;

    float timeFadingInFinished = 0;
    /// <summary>
    /// Alpha change per second; at 0.3, a fade from 0 past 1 takes about 3.3 seconds.
    /// </summary>
    public float fadeSpeed = 0.3f;
    public float waitTime = 0.5f;

    public bool startAutomatically = true;

    FadeStatus status = FadeStatus.FadeIn;

    public Texture2D splashLogo;
    public int guiDepth;

    Rect splashLogoPos = new Rect();

    AudioClip zingIdentHit;
    AudioSource audioSource;

    Rect screenSize;

    public SplashType splashType;
    public bool waitForInput;

    enum FadeStatus {
        Paused,
        FadeIn,
        FadeWaiting,
        FadeOut
    };

    float alpha = 0;
    Camera oldCam;
    GameObject oldCamGO;

    public LogoPositioning logoPositioning;

    /// <summary>
    /// Set when the load starts after fade-in, so that OnLevelWasLoaded strips the kept camera only
    /// in that mode.
    /// </summary>
    bool loadingNextLevel;

    void Awake() {
    }

    // Use this for initialization
    void Start() {
        zingIdentHit = Resources.Load("Audio/ZingIdentHit") as AudioClip;

        // play ident
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = zingIdentHit;

        if(startAutomatically) {
            status = FadeStatus.FadeIn;
        }
        else {
            status = FadeStatus.Paused;
        }

        // Requires a camera tagged MainCamera; it is kept so that it can be pushed behind or
        // destroyed later.
        oldCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        oldCamGO = GameObject.FindGameObjectWithTag("MainCamera").gameObject;

        if(logoPositioning == LogoPositioning.Centered) {
            splashLogoPos.width = Screen.width * 0.3f;
            splashLogoPos.height = Screen.height * 0.3f;

            // The logo covers 30% of each dimension and is offset from the centre by 45% of its
            // size: on a 1920-wide screen it is 576 wide and starts at x 700.8.
            splashLogoPos.x = Screen.width * 0.5f - splashLogoPos.width * 0.45f;
            splashLogoPos.y = Screen.height * 0.5f - splashLogoPos.height * 0.45f;
        }
        else {
            splashLogoPos.x = 0f;
            splashLogoPos.y = 0f;
            splashLogoPos.width = Screen.width;
            splashLogoPos.height = Screen.height;
        }

        if(MCP.userInfo != null) {
            MCP.userInfo = null;
        }

        // In this mode the load happens partway through the splash, so the splash, the main camera
        // and the MCP object are kept alive across it to finish the fade-out over the new scene.
        if(splashType == SplashType.LoadNextLevelThenFadeOut) {
            // Keep the splash screen alive if its loading a new level on fadeOut
            DontDestroyOnLoad(this);
            DontDestroyOnLoad(GameObject.FindGameObjectWithTag("MainCamera"));
            DontDestroyOnLoad(GameObject.Find("MCP"));
        }

        if(Application.levelCount <= 1 || levelToLoad == string.Empty) {
            Debug.LogWarning("Invalid levelToLoad value.");
        }

        // initialize the audio
        if(PlayerPrefs.HasKey("SoundVolume")) {
            audioSource.volume = PlayerPrefs.GetFloat("SoundVolume");
        }
        // The ident plays only when SoundEnabled is stored as 1; with no stored value it stays
        // silent.
        if(PlayerPrefs.HasKey("SoundEnabled")) {
            if(PlayerPrefs.GetInt("SoundEnabled") == 1) {
                audioSource.Play();
            }
        }

        if(!Debug.isDebugBuild) {
            Cursor.visible = false;
        }

        if(!PlayerPrefs.HasKey("CoachName")) {
            PlayerPrefs.SetString("CoachName", "cauc_f2_D");
        }

        if(!PlayerPrefs.HasKey("TodaysActivityVideoGender")) {
            PlayerPrefs.SetInt("TodaysActivityVideoGender", 1);
        }

        if(!PlayerPrefs.HasKey("CoachNumber")) {
            PlayerPrefs.SetInt("CoachNumber", 0);
        }

        Screen.autorotateToPortrait = Screen.autorotateToPortraitUpsideDown = false;
    }

    public void StartSplash() {
        status = FadeStatus.FadeIn;
    }

    void Update() {
        switch(status) {
            case FadeStatus.FadeIn:
            // Alpha may rise past 1 here; OnGUI clamps it for drawing and uses the overshoot to
            // detect the end of the fade.
            alpha += fadeSpeed * Time.deltaTime;
            break;
            case FadeStatus.FadeWaiting:
            // Without waitForInput, the logo holds for waitTime seconds after fade-in; with it,
            // the hold lasts until a key is pressed.
            if((!waitForInput && Time.time >= (timeFadingInFinished + waitTime)) || (waitForInput && Input.anyKey))
                status = FadeStatus.FadeOut;
            break;
            case FadeStatus.FadeOut:
            alpha += -fadeSpeed * Time.deltaTime;
            break;
        }
    }

    void OnGUI() {
        // If the screenSize has changed, then change the splashLogoPosition accordingly
        if((screenSize.width == 0) || (screenSize.height == 0) || ((screenSize.width != Screen.width) || (screenSize.height != Screen.height))) {
            // The rect starts at zero size, so the layout is computed on the first OnGUI call and
            // again whenever the window size changes.
            screenSize = new Rect(0, 0, Screen.width, Screen.height);

            if(logoPositioning == LogoPositioning.Centered) {
                splashLogoPos.width = screenSize.width * 0.3f;
                splashLogoPos.height = screenSize.height * 0.3f;

                splashLogoPos.x = screenSize.width * 0.5f - splashLogoPos.width * 0.45f;
                splashLogoPos.y = screenSize.height * 0.5f - splashLogoPos.height * 0.45f;
            }
            else {
                splashLogoPos.x = 0f;
                splashLogoPos.y = 0f;
                splashLogoPos.width = screenSize.width;
                splashLogoPos.height = screenSize.height;
            }
        }

        GUI.depth = guiDepth;

        // State changes happen only inside this check, so with no splashLogo assigned alpha keeps
        // rising and neither a load nor the cleanup ever runs.
        if(splashLogo != null) {
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(alpha));
            GUI.DrawTexture(splashLogoPos, splashLogo, ScaleMode.StretchToFill);

            if(alpha > 1) {
                // When a fadein is complete
                status = FadeStatus.FadeWaiting;

                timeFadingInFinished = Time.time;
                alpha = 1f;

                if(splashType == SplashType.LoadNextLevelThenFadeOut) {
                    // A depth of -1000 lets the cameras of the newly loaded scene render over the
                    // kept camera.
                    oldCam.depth = -1000;

                    loadingNextLevel = true;
                    if(Application.levelCount >= 1 && levelToLoad != string.Empty) {
                        Application.LoadLevel(levelToLoad);
                    }
                }
            }
            // When the fade-out ends, FadeOutThenLoadNextLevel loads the level now; the other mode
            // destroys the remembered camera object and this component, which leaves its
            // GameObject in place.
            if(alpha < 0) {
                // When a fadeout is complete
                if(splashType == SplashType.FadeOutThenLoadNextLevel) {
                    if(Application.levelCount >= 1 && levelToLoad != string.Empty) {
                        Application.LoadLevel(levelToLoad);
                    }
                }
                else {
                    // Destroy old camera if we didnt load the next level
                    Destroy(oldCamGO);

                    // Destroy this splashScreen
                    Destroy(this);
                }
            }
        }
    }

    void OnLevelWasLoaded(int lvlIdx) {
        if(loadingNextLevel) {
            // Removes the kept camera's AudioListener and GUILayer so that they do not sit
            // alongside the new scene's own.
            Destroy(oldCam.GetComponent<AudioListener>());
            Destroy(oldCam.GetComponent<GUILayer>());
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
    }
}
