/*
 * Keeps a list of dismissible popup windows drawn over a dark overlay. AddPopup places each new
 * popup at a random position. OnGUI draws the popups in list order and fades each one in. Update
 * uses the same list to drag a popup by its header and to remove at most one dismissed popup per
 * frame. Start creates the list and loads textures, skin and sounds, and Awake publishes the
 * component as instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
    // Fields
    [SerializeField]
    public List<Popup> popups;
    /// <summary>
    /// Set in Awake to the most recently awoken component.
    /// </summary>
    public static PopupManager instance;

    /// <summary>
    /// Seconds for a popup's alpha to rise from 0 to 1.
    /// </summary>
    private float fadeduration = 0.5f;
    private Texture icon;
    private Texture background;
    private Texture fadeBackground;
    private GUISkin skin;
    private AudioClip buttonClick;
    private AudioClip popupAnnounce;

    /// <summary>
    /// Index of the popup being dragged, or -1 when none. clickOffset is that popup's top-left
    /// minus the grab point, in GUI coordinates.
    /// </summary>
    private int movingIndex = -1;
    private Vector2 clickOffset = Vector2.zero;

    [System.Serializable]
    public class Popup
    {
        public string message;
        public string title;
        public Texture icon;
        public Texture background;
        public bool remove;

        public Rect area;
        public Rect headerArea;

        public float startTime;
    }


    /* Add a popup message at a random position on screen. The announce sound
     * is played when it is the first popup being shown. */
    public void AddPopup(string msg, string title)
    {
        Popup p = new Popup();
        p.message = msg;
        p.title = title;
        p.remove = false;
        p.area.width = Screen.width * 0.5f;
        p.area.height = Screen.height * 0.5f;
        // The window is half the screen in each axis, so x falls between 0 and half the screen
        // width and the window stays on screen.
        p.area.x = Random.Range(0, Screen.width - p.area.width);
        p.area.y = Random.Range(0, Screen.height - p.area.height);

        // The top 15% of the window is both the title bar and the drag handle.
        p.headerArea = new Rect(p.area.x, p.area.y, p.area.width, p.area.height * 0.15f);

        if (popups.Count == 0 && MenuScreen.sndManager != null)
            MenuScreen.sndManager.PlaySound(popupAnnounce, true);

        p.startTime = Time.time;
        popups.Add(p);
    }

    /* Get state information.
     * Returns true when some messages are being displayed, false otherwise. */
    public bool PopupsVisible
    {
        get
        {
            if (popups != null && popups.Count > 0)
                return true;

            return false;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        popups = new List<Popup>();
        icon = Resources.Load("news_info") as Texture;
        background = Resources.Load("GUI/app_popup_bg") as Texture;
        fadeBackground = Resources.Load("GUI/textbox_overlay") as Texture;
        skin = Resources.Load(MCP.isJunior ? "GUI/NewZingSkinJr" : "GUI/NewZingSkin") as GUISkin;
        buttonClick = Resources.Load("Audio/ZingUpGUISounds_Default/Default_Positive") as AudioClip;
        popupAnnounce = Resources.Load("Audio/ZingUpGUISounds_Default/Default_Notification") as AudioClip;
    }

    void Update()
    {
        int removeIndex = -1;

        if (popups != null && popups.Count > 0)
        {

            // Release is handled before press, so a drag ends on button up and a new one can start
            // on a later press.
            if (Input.GetMouseButtonUp(0))
            {
                movingIndex = -1;
                clickOffset = Vector2.zero;
            }

            if (Input.GetMouseButtonDown(0))
            {
                Vector2 mp = Input.mousePosition;
                // Input.mousePosition measures y from the bottom and GUI rects measure it from the
                // top, so y is flipped before the hit test.
                mp.y = Screen.height - mp.y;

                for (int i = 0; i < popups.Count; i++)
                {
                    // The first popup in list order whose header contains the point wins. Where
                    // headers overlap, that is the one drawn underneath.
                    if (popups[i].headerArea.Contains(mp))
                    {
                        movingIndex = i;
                        // For example, a window at (100, 50) grabbed at (130, 60) gives an offset
                        // of (-30, -10). Moving the pointer to (230, 160) then puts the window at
                        // (200, 150).
                        clickOffset = new Vector2(popups[i].area.x, popups[i].area.y) - mp;
                        break;
                    }
                }

            }

            /* Find popups that need to be removed */
            for (int i = 0; i < popups.Count; i++)
            {
                if (popups[i].remove)
                {
                    // Only the first flagged popup is removed this frame; any others go on later
                    // frames.
                    removeIndex = i;
                    break;
                }
            }

            /* Update position of currently moving popup */
            if (movingIndex >= 0 && movingIndex < popups.Count)
            {
                Vector2 mp = Input.mousePosition + (Vector3)clickOffset;
                // y is recomputed in GUI coordinates; the line above added the offset to the
                // screen-space y.
                mp.y = Screen.height - Input.mousePosition.y + clickOffset.y;
                popups[movingIndex].area.x = mp.x;
                popups[movingIndex].area.y = mp.y;

                popups[movingIndex].headerArea.x = mp.x;
                popups[movingIndex].headerArea.y = mp.y;
            }

            /* Remove popups as required */
            if (removeIndex >= 0)
            {
                popups.RemoveAt(removeIndex);
                // Removal shifts later indexes, so any drag in progress is cancelled.
                movingIndex = -1;
            }
        }
    }

    void OnGUI()
    {
        GUI.skin = skin as GUISkin;

        if (popups.Count > 0)
        {
            /* Draw black background to make the popups more readable */
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeBackground);

            /* Draw each popup */
            foreach (Popup popup in popups)
            {
                DrawPopup(popup);
            }
        }
    }

	/* Draws one popup window. This is called within an OnGUI. */
    void DrawPopup(Popup p)
    {
        // Alpha grows linearly: 0.25 s after adding it is 0.5, it reaches 1 at 0.5 s, and later
        // values exceed 1.
        float timeFract = (Time.time - p.startTime) / fadeduration;
        GUI.color = new Color(1, 1, 1, timeFract);

        /* Draw the window */
        GUI.Box(p.area, string.Empty, "BackPanel");

        /* Draw the icon and label */
        GUI.Box(p.headerArea, p.title, "PopupHeader");
        GUI.DrawTexture(new Rect(p.area.x, p.area.y, p.area.height * 0.15f, p.area.height * 0.15f), icon, ScaleMode.StretchToFill, true, 10);

        // The message starts 1.25 header heights below the top and ends at 80% of the window
        // height, where the button row begins.
        GUI.Label(new Rect(p.area.x,
            p.area.y + (p.headerArea.height * 1.25f),
            p.area.width,
            (p.area.height * 0.80f) - (p.headerArea.height * 1.25f)),
            p.message, "MainLabelCenter");

        /* Draw the "dismiss" button */
        if (GUI.Button(new Rect(
            p.area.x + p.area.width * 0.25f,
            p.area.y + p.area.height * 0.8f,
            p.area.width * 0.5f,
            p.area.height * 0.15f),
            "Dismiss", "MainButton"))
        {
            if (MenuScreen.sndManager != null)
                MenuScreen.sndManager.PlaySound(buttonClick, true);

            // Only flags the popup; Update removes it from the list.
            p.remove = true;
        }

        // Restores full opacity so GUI drawn after this popup is not faded.
        GUI.color = Color.white;
    }
}
