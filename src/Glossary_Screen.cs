/*
 * Shows a glossary loaded from a JSON text asset as a scrollable list of titled entries, with a
 * search box and a grid of A–Z and ALL letter buttons to filter it. Start parses the asset into
 * glossary_entries. The letter buttons and the search button fill search_entries and set
 * internalState, and DoGUI draws either the full list or search_entries into a scroll view,
 * measuring the content height as it draws. Panel rectangles and text styles are rebuilt inside
 * DoGUI whenever the screen size changes, and LetterButtons depends on them. Update drives touch
 * scrolling of the right panel and also updates the FAQ_Screen component on the main camera.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

public class Glossary_Screen : MenuScreen
{
    //Panel Rectangles
    private Rect screenSize;
    private Rect leftPanelRect;
    private Rect rightPanelRect;

    private Texture logoutButtonImage;

    private float logoutButtonScale;

    /// <summary>
    /// Starts as the text from MCP.Text(1501); LetterButtons clears it once the field gains focus
    /// while it still holds exactly that text, so clicking into the field empties it.
    /// </summary>
    private string searchString = MCP.Text(1501);

    //Touch input data
    private Touch touch;

    /// <summary>
    /// Height of the search field, the search button and each letter-button row, set to 10% of the
    /// right panel's height whenever DoGUI rebuilds the layout.
    /// </summary>
    private float bottomPanelSpacer;

    private Vector2 scrollVelocity;
    /// <summary>
    /// timeTouch and scrollVelocity are passed by reference to HandleTouchRects every frame, so
    /// being fields lets their values carry over from one frame to the next.
    /// </summary>
    private float timeTouch;
    private float timeTouchPhaseEnded;

    /// <summary>
    /// Filled from jsonFile in Start; the ALL view draws its entries array directly, while letter
    /// picks and searches copy matching entries into search_entries.
    /// </summary>
    public Glossary_Entries glossary_entries;
    private List<Glossary_Entry> search_entries;

    /// <summary>
    /// blank draws nothing in DoGUI, letter draws the full list or a one-letter list depending on
    /// letterState, and search draws the results of the text search. LetterButtons is only reached
    /// through DoGUI when the state is not blank, so starting from blank the state has to be
    /// changed from outside this class before any panel appears.
    /// </summary>
    public enum InternalState
    {
        letter,
        search,
        blank
    }

   

    /// <summary>
    /// Each value's name is both its button label and, for A to Z, the character parsed back for
    /// matching; LetterButtons walks the values in declaration order, so the grid runs A to Z and
    /// then ALL.
    /// </summary>
    private enum LetterState
    {
        A = 0,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I, 
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        ALL
    }


    public class Glossary_Entries
    {
        public Glossary_Entry[] entries;
    }

    /// <summary>
    /// CompareTo orders entries by title with string.Compare, and List.Sort in
    /// PickLetterSearchEntries relies on it; comparing with anything that is not a Glossary_Entry,
    /// including null, returns 0.
    /// </summary>
    public class Glossary_Entry : IComparable
    {
        public string title;
        public string description;
        public int CompareTo(System.Object obj)
        {
            Glossary_Entry other = obj as Glossary_Entry;
            if(other != null)
            {
                return string.Compare(title, other.title);
            }
            return 0;
        }
    }

    private GUIStyle textStyle_Head,
                 textStyle;

    private float scrollHeight;

    /// <summary>
    /// Init runs first, then this object's AudioListener is destroyed. The text of jsonFile must
    /// map onto Glossary_Entries: an object with an entries array whose items carry title and
    /// description.
    /// </summary>
    void Start()
    {
        Init();
        Destroy(gameObject.GetComponent<AudioListener>());

        search_entries = new List<Glossary_Entry>();

        glossary_entries = JsonMapper.ToObject<Glossary_Entries>(jsonFile.text);

        // letterState starts at ALL, so the ALL button is shown as the selected one once the panel
        // appears.
        letterState = LetterState.ALL;
        internalState = InternalState.blank;
    }

    //Process keyboard / touch inputs
    void Update()
    {
        UpdateScreen();

        //Keep track of time passed since finger down
        HandleTouchRects(rightPanelRect, ref timeTouch, ref scrollVelocity, ref scrollPosition);

        // Requires the main camera to carry a FAQ_Screen component, whose Update is driven from
        // here every frame.
        Camera.main.GetComponent<FAQ_Screen>().Update();
    }

    public void SetMaximize(bool maxBool)
    {
        MenuScreen.maximize = maxBool;
    }

    public void SetPositionVec(Vector3 hostVec)
    {
        positionVec = hostVec;
    }

    /// <summary>
    /// For each entry, adds the wrapped heights of the title and the description at 87% of the
    /// panel width, plus 12.5% of the panel height. This matches the 2.5% gap after each title and
    /// the 10% gap after each description that DoGUI uses. The result is never less than the panel
    /// height. Example: with a panel height of 400 and two entries whose titles are 30 high and
    /// descriptions 50 high, the sum is 2 × (30 + 50 + 50) = 260, which is raised to 400.
    /// </summary>
    private float GetScrollHeight(List<Glossary_Entry> entries)
    {
        float totalHeight = 0;

        foreach (Glossary_Entry entry in entries)
        {
            totalHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f);
            totalHeight += textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f);
            totalHeight += (rightPanelRect.height * 0.125f);
        }

        if(totalHeight < rightPanelRect.height)
        {
            totalHeight = rightPanelRect.height;
        }

        Debug.Log("Height of list of " + entries.Count + " =" + totalHeight);

        return totalHeight;
    }

    private float GetScrollHeight(Glossary_Entry[] entries)
    {
        float totalHeight = 0;

        for (int i = 0; i < entries.Length; i ++ )
        {
            totalHeight += textStyle_Head.CalcHeight(new GUIContent(entries[i].title), rightPanelRect.width * 0.87f);
            totalHeight += textStyle.CalcHeight(new GUIContent(entries[i].description), rightPanelRect.width * 0.87f);
        }

        if(totalHeight < rightPanelRect.height)
        {
            totalHeight = rightPanelRect.height;
        }

        Debug.Log("Height of array of " + entries.Length + " =" + totalHeight);

        return totalHeight;
    }

    /// <summary>
    /// Fills search_entries with the entries whose title begins with the letter's uppercase
    /// character, compared case-sensitively, then sorts them by title. Example: LetterState.B
    /// matches "Balance" but not "balance".
    /// </summary>
    private void PickLetterSearchEntries(LetterState letter)
    {
        Debug.Log("Picking letter entries");
        // Clearing first means a new letter replaces the previous results instead of adding to
        // them.
        search_entries.Clear();

        foreach (Glossary_Entry entry in glossary_entries.entries)
        {
            if (entry.title[0] == char.Parse(letter.ToString()))
            {
                search_entries.Add(entry);
            }
        }

        search_entries.Sort();
    }

    /// <summary>
    /// Draws nothing while internalState is blank. Otherwise it rebuilds the layout if the screen
    /// size changed, then draws the right panel's scroll view for the current state and stores the
    /// drawn height in scrollHeight. Last, it draws the search field and the letter buttons in the
    /// left panel.
    /// </summary>
    public override void DoGUI()
    {
        //Check for menu requests
        if (internalState != InternalState.blank)
        {
            DoSideGizmo(true);
            Camera.main.GetComponent<FAQ_Screen>().RunButtons();

            // screenSize starts with zero width, so the first pass that draws always builds the
            // layout, and later passes rebuild it only after a resolution change. Example at 1500
            // × 1000: the right panel sits at x 520, y 200, about 950 wide and 800 − 30 = 770
            // high, which makes bottomPanelSpacer 77.
            if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
            {
                screenSize = new Rect(0, 0, Screen.width, Screen.height);
                leftPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.225f, screenSize.width * 0.3067f, screenSize.height * 0.75f);
                rightPanelRect = new Rect(screenSize.width * 0.3467f, screenSize.height * 0.2f, screenSize.width * 0.6333f, (screenSize.height * 0.8f) - (screenSize.width * 0.02f));

                bottomPanelSpacer = rightPanelRect.height * 0.1f;

                Debug.Log("Hit resize");
                // The styles depend on MCP.isJunior and are fetched only here, so textStyle_Head
                // and textStyle stay null until the first layout pass; GetScrollHeight and the
                // drawing code need them set.
                textStyle_Head = GUI.skin.GetStyle(MCP.isJunior ? "BlueButton" : "BoxCenterCyan");
                textStyle = GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                // The scroll offset goes back to the top whenever the layout is rebuilt.
                scrollPosition = Vector3.zero;
            }

            /*
                * Right Panel - Main informational panel.
                */
            //Backing Panel
            GUI.Box(rightPanelRect, string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

            // Inside this group, coordinates are relative to the right panel's top-left corner.
            GUI.BeginGroup(rightPanelRect);

            // This tint is in effect while the scroll view and its scrollbars are drawn; it is
            // reset to white before the labels are drawn.
            GUI.color = MCP.isJunior ? new Color(0.53f, 0f, 0.57f, 1f) : new Color(0.2f, 0.66f, 1f, 1f);

             //Description panel
             scrollPosition = GUI.BeginScrollView(
                new Rect(
                0f,
                rightPanelRect.height * 0.01f,
                rightPanelRect.width * 0.96f,
                rightPanelRect.height * 0.95f
                ),
                scrollPosition,
                new Rect(
                0f,
                0.0f,
                rightPanelRect.width * 0.87f,
                scrollHeight
                ),
                "VerticalScrollbarWhite",
                "VerticalScrollbarWhite"
                );

                GUI.color = Color.white;
                // Running y position inside the scroll content. Each entry adds its title height
                // plus 2.5% of the panel height, then its description height plus 10%.
                float currentHeight = 0;

                switch (internalState)
                {
                    case InternalState.letter:
                        if(letterState == LetterState.ALL)
                        {
                            // The ALL view reads the parsed array directly, so entries appear in
                            // the order of the JSON file, unsorted.
                            foreach (Glossary_Entry entry in glossary_entries.entries)
                            {

                                GUI.Label(
                                   new Rect(
                                   screenSize.width * 0.05f,
                                   currentHeight,
                                   rightPanelRect.width * 0.87f,
                                   textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f)
                                   ),
                                   entry.title,
                                   textStyle_Head
                                   );

                                currentHeight += rightPanelRect.height * 0.025f;
                                currentHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f);

                                GUI.Label(
                                   new Rect(
                                   rightPanelRect.width * 0.05f,
                                   currentHeight,
                                   rightPanelRect.width * 0.87f,
                                   textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f)
                                   ),
                                   entry.description,
                                   textStyle
                                   );

                                currentHeight += textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f);
                                currentHeight += (rightPanelRect.height * 0.1f);
                            }

                        }
                        else
                        {
                            // A letter with no matching titles shows the message from
                            // MCP.Text(1503) instead of an empty list.
                            if (search_entries.Count > 0)
                            {
                                foreach (Glossary_Entry entry in search_entries)
                                {

                                    GUI.Label(
                                       new Rect(
                                       screenSize.width * 0.05f,
                                       currentHeight,
                                       rightPanelRect.width * 0.87f,
                                       textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f)
                                       ),
                                       entry.title,
                                       textStyle_Head
                                       );

                                    currentHeight += rightPanelRect.height * 0.025f;
                                    currentHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f);

                                    GUI.Label(
                                       new Rect(
                                       rightPanelRect.width * 0.05f,
                                       currentHeight,
                                       rightPanelRect.width * 0.87f,
                                       textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f)
                                       ),
                                       entry.description,
                                       textStyle
                                       );

                                    currentHeight += textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f);
                                    currentHeight += (rightPanelRect.height * 0.1f);
                                }
                            }

                            else
                            GUI.Box
                                    (new Rect
                                        (
                                        rightPanelRect.width * 0.05f,
                                        screenSize.height * 0.3f,
                                        rightPanelRect.width * 0.9f,
                                        rightPanelRect.height * 0.1f
                                        ),
                                        MCP.Text(1503), "MainLabelCenter");

                             } 
                            break;

                    // search_entries here holds the results of the most recent search button
                    // press.
                    case InternalState.search:
                            if (search_entries.Count == 0)
                            {
                            GUI.Box
                                    (new Rect
                                        (
                                        rightPanelRect.width * 0.05f,
                                        screenSize.height * 0.3f,
                                        rightPanelRect.width * 0.9f,
                                        rightPanelRect.height * 0.1f
                                        ),
                                        MCP.Text(1503), "MainLabelCenter");
                            break;
                            }
                            else
                            {
                            foreach (Glossary_Entry entry in search_entries)
                            {
                                
                                GUI.Label(
                                   new Rect(
                                   screenSize.width * 0.05f,
                                   currentHeight,
                                   rightPanelRect.width * 0.87f,
                                   textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f)
                                   ),
                                   entry.title,
                                   textStyle_Head
                                   );

                                currentHeight += rightPanelRect.height * 0.025f;
                                currentHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), rightPanelRect.width * 0.87f);

                                GUI.Label(
                                   new Rect(
                                   rightPanelRect.width * 0.05f,
                                   currentHeight,
                                   rightPanelRect.width * 0.87f,
                                   textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f)
                                   ),
                                   entry.description,
                                   textStyle
                                   );

                                currentHeight += textStyle.CalcHeight(new GUIContent(entry.description), rightPanelRect.width * 0.87f);
                                currentHeight += (rightPanelRect.height * 0.1f); 
                            }
                        }
                        break;
                }
            
                // The height just laid out becomes the content height used by BeginScrollView on
                // the next pass, so the scroll range trails the drawn content by one pass.
                scrollHeight = currentHeight;

            GUI.EndScrollView();

            

            GUI.EndGroup();

                // The left panel gets its own group after the right panel's group ends, so
                // LetterButtons works in coordinates relative to leftPanelRect.
                GUI.BeginGroup(leftPanelRect);
                LetterButtons();
                GUI.EndGroup();
            //End Right Panel
        }
    }

    /// <summary>
    /// Source of the glossary JSON that Start parses.
    /// </summary>
    [SerializeField]
    public TextAsset jsonFile;
    private LetterState letterState;
    public InternalState internalState;

    private string seconds,
                   minutes,
                   interval_seconds,
                   interval_minutes;


    /// <summary>
    /// Draws the search field, the search button and the letter grid inside the left panel's group,
    /// and updates letterState, internalState, search_entries and the scroll position from clicks.
    /// It relies on leftPanelRect and bottomPanelSpacer from DoGUI's layout pass.
    /// </summary>
    public void LetterButtons()
    {
        float heightLocation = 0;
        GUI.SetNextControlName("SearchString");
        // The control is named so that the focus test below can find it.
        searchString = GUI.TextField(new Rect(0, 0, leftPanelRect.width * 0.95f, bottomPanelSpacer), searchString, "MainInput");



        if (GUI.GetNameOfFocusedControl() == "SearchString" && searchString == MCP.Text(1501))
        {
            searchString = string.Empty;
        }

        //Search button
        if (DoButton(new Rect(0, bottomPanelSpacer * 1.075f, leftPanelRect.width * 0.95f, bottomPanelSpacer), MCP.Text(1504), "MainButton"))
        {
            search_entries.Clear();

            //***************NO LINQ***************


            string searchS = searchString.ToLower();

            // Matching ignores case and looks for a substring, first in the title and only if that
            // fails in the description, so each entry is added at most once. An empty search
            // string matches every entry, because IndexOf with an empty string returns 0.
            foreach (Glossary_Entry entry in glossary_entries.entries)
            {
                    //Search the title then description with the string
                    string str = entry.title.ToLower();
                    if (str.IndexOf(searchS) != -1)
                    {
                        Debug.Log("String found = " + entry.title);
                        Debug.Log("Scroll height = " + scrollHeight);

                        search_entries.Add(entry);
                    }

                    else
                    {

                        str = entry.description.ToLower();
                        if (str.IndexOf(searchS) != -1)
                        {
                        Debug.Log("String found = " + entry.title);

                            search_entries.Add(entry);
                        }
                }
            }

            // scrollHeight is computed here from the new results rather than left to the next
            // DoGUI pass, and the scroll offset returns to the top.
            internalState = InternalState.search;
            scrollHeight = GetScrollHeight(search_entries);
            scrollPosition = Vector3.zero;
        }

        else
        {

            // The letter grid is skipped on the pass where the search button was clicked. It
            // starts two rows down (2 × 1.075 × bottomPanelSpacer, for example 165.55 when the
            // spacer is 77). Buttons are 20% of the panel wide on a 25% step, and xPosition wraps
            // after the fourth button in a row. A to X fill six rows, and Y, Z and ALL share the
            // seventh, with ALL 45% wide starting halfway across.
            heightLocation = bottomPanelSpacer * 1.075f * 2;

            float widthLocation = 0;
            int xPosition = 0;
            foreach (LetterState ls in Enum.GetValues(typeof(LetterState)))
            {
                // The selected button is still drawn and still advances the grid position, but its
                // click result is ignored, so pressing it again does nothing.
                if (letterState == ls)
                {
                    if (ls == LetterState.ALL)
                    {
                        DoButton(new Rect(
                              widthLocation,
                              heightLocation,
                              leftPanelRect.width * 0.45f,
                              bottomPanelSpacer),
                              ls.ToString(),
                              "MainButton"
                              );
                    }

                    else
                        DoButton(new Rect(
                                widthLocation,
                                heightLocation,
                                leftPanelRect.width * 0.2f,
                                bottomPanelSpacer),
                                ls.ToString(),
                                "MainButton"
                                );

                    xPosition++;

                    if (xPosition > 3)
                    {
                        heightLocation += bottomPanelSpacer * 1.075f;
                        widthLocation = 0;
                        xPosition = 0;
                    }
                    else
                    {
                        widthLocation += leftPanelRect.width * 0.25f;
                    }

                }
                else
                {
                    if (ls == LetterState.ALL)
                    {
                        if (DoButton(new Rect(
                              widthLocation,
                              heightLocation,
                              leftPanelRect.width * 0.45f,
                              bottomPanelSpacer),
                              ls.ToString(),
                              "MainButton"
                              ))
                        {
                            // Choosing ALL leaves search_entries untouched, because the ALL view
                            // draws glossary_entries directly.
                            letterState = ls;
                            internalState = InternalState.letter;
                            scrollPosition = Vector3.zero;
                        }
                    }
                    else if (DoButton(new Rect(
                                widthLocation,
                                heightLocation,
                                leftPanelRect.width * 0.2f,
                                bottomPanelSpacer),
                                ls.ToString(),
                                "MainButton"))
                    {
                        letterState = ls;
                        // Entries are picked once, on the click, rather than on every GUI pass.
                        PickLetterSearchEntries(letterState);
                        scrollPosition = Vector3.zero;
                        internalState = InternalState.letter;
                    }

                    xPosition++;

                    if (xPosition > 3)
                    {
                        heightLocation += bottomPanelSpacer * 1.075f;
                        widthLocation = 0;
                        xPosition = 0;
                    }
                    else
                    {
                        widthLocation += leftPanelRect.width * 0.25f;
                    }
                }
            }
        }
    }
}
