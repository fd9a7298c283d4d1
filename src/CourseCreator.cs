/*
 * Provides an in-game editor, drawn with Unity's immediate-mode GUI, for course files. Each course
 * holds per-component feedback text, a 32-entry score dictionary for each component, tips, opening
 * statements and progress messages. Start lists the *.scc.txt files in Application.dataPath. OnGUI
 * then shows either that file list or the editor, chosen by internalState, and both paths fill the
 * shared course object, either by a JSON load through LitJson or by NewCourse. Inside the editor,
 * componentState, feedbackType, categoryState and progState decide what is drawn, and the tab
 * helpers DoCatButtons and DoProgButtons only change those fields. Text edits go straight into
 * course on each GUI pass; score edits go through the parallel comps and vals lists until their
 * Save button copies them back, and the main Save button serializes course to JSON for SaveData to
 * write into the same folder the chooser reads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// As a MonoBehaviour, Unity calls Start once and then calls OnGUI once for each GUI event, which
/// can mean several times per frame. Every call rebuilds the whole layout from scratch, so anything
/// that must carry over from one call to the next, such as the selected tab, the scroll offset or
/// the measured content height, is kept in the fields below rather than in locals.
/// </summary>
public class CourseCreator : MonoBehaviour {
    //Insight gui skin
    public GUISkin skin;
    /// <summary>
    /// Set from GUI.skin.label at the start of each OnGUI. GUIStyle is a class, so this refers to
    /// the skin's own label style, not a copy. The label font size set on resize therefore also
    /// applies to every feedback text field drawn with this style and to every CalcHeight
    /// measurement taken with it.
    /// </summary>
    private GUIStyle textStyle;
    /// <summary>
    /// Height of the scroll content. It is measured while one pass draws the rows and handed to
    /// BeginScrollView on the next pass, because BeginScrollView needs the height before the rows
    /// that make it up are drawn. It starts at 0, so the first pass of a screen has no scrollable
    /// area until the measurement is stored.
    /// </summary>
    public float scrollSize = 0;
    //Course data
    public Course course;
    //General file data
    public FileInfo[] info;
    /// <summary>
    /// Scroll offset shared by all three scroll views: the file list, the score editor and the
    /// feedback editor. Because they share it, the offset carries over when the screen or the tab
    /// changes, and BeginScrollView limits it to the new content.
    /// </summary>
    private Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// Screen rectangle seen when the font sizes were last computed. Its width starts at 0, which
    /// forces the sizes to be computed on the first OnGUI pass.
    /// </summary>
    private Rect screenSize;

    //Used to navigate components in the editing mode
    private int currentSelectedComponent;

    /// <summary>
    /// Selects the editor sub-screen. editComponents edits the description and score dictionary of
    /// the component at currentSelectedComponent. displayComponents shows the feedback tabs and the
    /// scrolled content for the chosen tab.
    /// </summary>
    public enum ComponentState
    {
        editComponents,
        displayComponents
    }
    /// <summary>
    /// Selects the feedback tab shown in displayComponents. The tab buttons set it, and the drawing
    /// code below the tabs reads it a second time later in the same pass, so a click shows its new
    /// content at once.
    /// </summary>
    public enum FeedbackType
    {
        initial,
        main,
        zingTip,
        progress
    }
    /// <summary>
    /// category1, category2 and category3 are the Low, Medium and High tabs drawn by DoCatButtons.
    /// They select the Low, Medium and High feedback fields of each component. openingStatement
    /// replaces the component grid with the opening-statement fields of the current feedback type.
    /// </summary>
    public enum CategoryState
    {
        category1,
        category2,
        category3,
        openingStatement
    }
    /// <summary>
    /// These are the four progress tabs drawn by DoProgButtons, labelled None, 1-&gt;10%,
    /// 11-&gt;20% and 21%-&gt;. In that order they select progressNone, progressLow, progressMedium
    /// and progressHigh for editing.
    /// </summary>
    public enum ProgressState
    {
        category1,
        category2,
        category3,
        category4
    }
    /// <summary>
    /// Selects the top-level screen drawn by OnGUI. load shows the file chooser and editing shows
    /// the editor.
    /// </summary>
    public enum InternalState
    {
        load,
        editing,
        save
    }
    
    //Fonts
    private float _fontSize = 32;
    /// <summary>
    /// Both starting font sizes are replaced on the first OnGUI pass, because screenSize starts
    /// with width 0 and that triggers the resize block.
    /// </summary>
    private float _fontSize_Small = 35;
    /// <summary>
    /// Divisor for the larger font size: the shorter screen side divided by 27. The smaller size
    /// uses a fixed divisor of 40 in the resize block instead of a field.
    /// </summary>
    private float Ratio = 27;

    private string versionNumber;

    //Course name
    private string courseName = "New name";

    //Used to edit components
    private List<string> comps;
    /// <summary>
    /// Works together with comps: vals[i] holds the value for key comps[i]. Both lists are filled
    /// from a single component's Keys and Values, which a Dictionary enumerates in matching order.
    /// Score edits change only these copies until the score editor's Save button writes them back
    /// into the dictionary.
    /// </summary>
    private List<float> vals;

    /// <summary>
    /// These state fields are public, so the inspector can show them. Start resets componentState,
    /// categoryState, progState and internalState, but feedbackType keeps whatever value it already
    /// holds when the component starts.
    /// </summary>
    public ComponentState componentState;
    public FeedbackType feedbackType;
    public CategoryState categoryState;
    public ProgressState progState;
    public InternalState internalState;
    /// <summary>
    /// Runs once before the first OnGUI. The list of saved files is read only here, so a file saved
    /// later in the session does not appear in the chooser until the component starts again.
    /// </summary>
    void Start()
    {
        //Set internal state
        internalState = InternalState.load;
        // The editor opens on the feedback tabs, with the Low category and the None progress tab
        // selected.
        componentState = ComponentState.displayComponents;
        categoryState = CategoryState.category1;
        progState = ProgressState.category1;


        //Get all .scc.txt files
        DirectoryInfo dir = new DirectoryInfo(Application.dataPath);
        // GetFiles with a pattern searches only the top level of Application.dataPath. A name that
        // SaveData writes, such as Demo_v0.1.scc.txt, matches the pattern.
        info = dir.GetFiles("*.scc.txt");

        //Used to edit components
        if(course != null && course.courseComponents != null && course.courseComponents.Count > 0 && course.courseComponents[0].components != null)
        {
            // Reached only when course already has at least one component with a dictionary. The
            // first component's keys and values then seed the score lists, relying on the same
            // Keys/Values order pairing that the component buttons use.
            comps = new List<string>(course.courseComponents[0].components.Keys);
            vals = new List<float>(course.courseComponents[0].components.Values);
        }
        else
        {
            // With no usable component, the lists start empty rather than null. They are filled
            // when a component button is clicked in the editor.
            comps = new List<string>();
            vals = new List<float>();
        }
    }
    /// <summary>
    /// Each call sets the skin and the font sizes, then draws the screen chosen by internalState. A
    /// button returns true only on the pass that handles its click. TextField returns the string
    /// after any edit, and storing it straight back into course is what makes typing persist,
    /// because the next pass draws from the stored value.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skin;
        // Stored every pass so the feedback fields and height measurements below use the current
        // skin's label style.
        textStyle = GUI.skin.label;

        //Update font sizes if the screen dimensions change
        if (screenSize.width == 0 || Screen.width != screenSize.width)
        {
            // Only a width change, or the first pass, triggers this block. A change of height
            // alone keeps the old sizes. Example: on a 1920x1080 screen the shorter side is 1080,
            // so _fontSize = 1080/27 = 40 and _fontSize_Small = 1080/40 = 27.
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            _fontSize = (Mathf.Min(Screen.width, Screen.height)) / Ratio;
            _fontSize_Small = (Mathf.Min(Screen.width, Screen.height)) / 40;
            // Text fields get the larger size; labels, buttons and boxes get the smaller one. The
            // cast to int drops any fraction: on an 800-pixel shorter side, 800/27 = 29.6, which
            // becomes 29.
            GUI.skin.textField.fontSize = (int)_fontSize;
            GUI.skin.label.fontSize = (int)_fontSize_Small;
            GUI.skin.button.fontSize = (int)_fontSize_Small;
            GUI.skin.box.fontSize = (int)_fontSize_Small;
        }

        // Runs on every pass, not only on resize, so every style in the skin's custom list carries
        // the larger size each time anything is drawn.
        for (int i = 0; i < GUI.skin.customStyles.Length; i++)
        {
            GUI.skin.customStyles[i].fontSize = (int)_fontSize;
        }

        //used to keep track of height contributions for scroll view
        float _totalHeight = 0;

        //Switch internal state
        switch(internalState)
        {
            // File chooser. A header takes the top 15% of the screen, holding the new-course
            // button and the name field, and the list of found files scrolls below it.
            case (InternalState.load):
                //Draw header
                GUI.Box(new Rect(0,0,Screen.width,(Screen.height * 0.15f)),"Course creator","InsightHeader");
 
                // With no saved files there is nothing to choose, so the editor opens on the next
                // pass without NewCourse being called. The editor then works on whatever course
                // already holds.
                if(info.Length == 0)
                {
                    internalState = InternalState.editing;
                }

                GUI.Label(new Rect(0,Screen.height * 0.035f,Screen.width * 0.33f,Screen.height * 0.2f),"Please select a file to load:");

                // NewCourse reads courseName. The name field is drawn after this button, so a
                // click uses the text stored on earlier passes, which is what the user typed.
                if(GUI.Button(new Rect(Screen.width * 0.33f,0,Screen.width * 0.2f,Screen.height * 0.1f),"Create a new course","InsightButton"))
                {
                    NewCourse();
                    internalState = InternalState.editing;
                }

                // Only NewCourse reads this name. Loading a file keeps the name stored inside that
                // file.
                courseName = GUI.TextField(new Rect(Screen.width * 0.54f,0,Screen.width * 0.15f,Screen.height * 0.1f),courseName);

                // The header height is counted before the loop, so the first file button sits at
                // 0.15 of the screen height inside the scroll content, and each later button moves
                // down another 0.15. Example: with a 1000 px screen height and three files, the
                // buttons sit at 150, 300 and 450, and the content height becomes 150 + 3*150 =
                // 600.
                _totalHeight += Screen.height * 0.15f;
                //Start scroll view with total size of all buttons,
                scrollPosition = GUI.BeginScrollView(new Rect(0,(Screen.height * 0.15f),Screen.width,Screen.height - (Screen.height * 0.15f)),
                    scrollPosition,new Rect(0,0,Screen.width * 0.9f,scrollSize));
                foreach(FileInfo finfo in info)
                {
                    if(GUI.Button(new Rect(0,_totalHeight,Screen.width * 0.33f,Screen.height * 0.1f),finfo.Name,"InsightButton"))
                    {
                        // The file is read whole and mapped onto Course by LitJson's JsonMapper.
                        // If the text does not map, the mapper throws before the state changes, so
                        // the chooser stays open.
                        Debug.Log(Application.dataPath + "/" + finfo.Name);
                        //Load file
                        course = JsonMapper.ToObject<Course>(File.ReadAllText(Application.dataPath + "/" + finfo.Name));
                        // Changing the state does not end the loop. The rest of this pass still
                        // draws the file list, and the editor appears on the next pass.
                        internalState = InternalState.editing;
                    }
                    _totalHeight += Screen.height * 0.15f;
                }
                // Stored after the loop, so the BeginScrollView above used the height from the
                // previous pass.
                scrollSize = _totalHeight;
                GUI.EndScrollView();
            
                if(GUI.Button(new Rect(Screen.width * 0.9f,Screen.height * 0.035f,Screen.width * 0.1f,Screen.height * 0.05f),"Quit","RedButton"))
                {
                    // Application.Quit ends a built player; it is ignored while running inside the
                    // Unity editor.
                    Application.Quit();
                }
            break;
            // Editor screen. Each componentState branch opens its own scroll view, and the single
            // EndScrollView after the switch closes it, so any new branch must open one as well.
            case (InternalState.editing):
                //Draw header
                GUI.Box(new Rect(0,0,Screen.width,(Screen.height * 0.15f)),string.Empty,"PopOutGizmo_Header");

                //Draw header labels
                GUI.Label(new Rect(0, Screen.height * 0.00f,Screen.width * .15f, Screen.height * 0.05f), "Version Number:");
                // The label and field calls are interleaved, but their positions pair them by row.
                // The version label at y 0 sits beside the version field at 0.005 of the height,
                // and the course name label at 0.05 sits beside the name field at 0.06.
                course.courseName = GUI.TextField(new Rect(Screen.width * .15f, Screen.height * 0.06f,Screen.width * .15f, Screen.height * 0.05f),course.courseName);

                // The label repeats the current name, so it follows the text as the name field is
                // edited.
                GUI.Label(new Rect(0, Screen.height * 0.05f,Screen.width * .15f, Screen.height * 0.075f),"Course name:" + course.courseName);
                // The version is part of the file name in SaveData. Changing it here makes the
                // next save write a new file instead of replacing the one that was loaded.
                course.versionNumber = GUI.TextField(new Rect(Screen.width * .15f, Screen.height * 0.005f,Screen.width * .1f, Screen.height * 0.05f),course.versionNumber);
                
                // Used as a layout cursor, not a scroll offset. Its y is the top of the next row
                // inside the scroll content, it starts at 0 on every pass, and its final value
                // becomes scrollSize.
                Vector2 _scrollPosition = Vector2.zero;
                switch(componentState)
                {
                    // Score editor for the component at currentSelectedComponent. The rows are
                    // drawn from comps and vals, not from the dictionary itself.
                    case ComponentState.editComponents:
                        //Draw return button
                        if(GUI.Button(new Rect(Screen.width * 0.3f,0,Screen.width * 0.15f,Screen.height * 0.1f),"Save","InsightButton"))
                        {
                            // The loop writes the first 32 list entries back into the dictionary
                            // by key. 32 is the number of keys NewCourse creates, so comps and
                            // vals must hold at least that many. Assigning through the indexer
                            // replaces the value of each existing key.
                            componentState = ComponentState.displayComponents;
                            for(int i = 0; i < 32; i++)
                            {
                                course.courseComponents[currentSelectedComponent].components[comps[i]] = vals[i];
                            }
                        }

                        //Draw name label for current component, allow name change.
                        course.courseComponents[currentSelectedComponent].componentName = GUI.TextField(new Rect(Screen.width * 0.5f,0,Screen.width * 0.25f,Screen.height * 0.1f),course.courseComponents[currentSelectedComponent].componentName);
                        // NewCourse does not set componentDescription, so it stays null until the
                        // component is first opened here. Replacing it with an empty string gives
                        // the text field a string to draw, and that empty string is what gets
                        // saved.
                        if(course.courseComponents[currentSelectedComponent].componentDescription == null)
                        {
                            course.courseComponents[currentSelectedComponent].componentDescription = string.Empty;
                        }

                        // Like the name field above, the description is stored back every pass, so
                        // name and description edits reach course at once, while score edits wait
                        // for Save.
                        course.courseComponents[currentSelectedComponent].componentDescription = GUI.TextField(new Rect(Screen.width * 0.01f,Screen.height * 0.1515f,Screen.width * 0.98f,Screen.height * 0.14f),course.courseComponents[currentSelectedComponent].componentDescription);
                        GUI.Label(new Rect(0,Screen.height * 0.115f,Screen.width * 0.25f,Screen.height * 0.075f),"Feedback area description:");                        
                        // The content height is fixed at 32 rows of 0.1 of the screen height, one
                        // row per default score key, instead of using scrollSize.
                        scrollPosition = GUI.BeginScrollView(new Rect(0,(Screen.height * 0.3f),Screen.width,Screen.height - (Screen.height * 0.3f)),
                            scrollPosition,new Rect(0,0,Screen.width * 0.9f,32 * (Screen.height * 0.1f)));

                        
                        //Draw labels for each value in current component
                        int element_count = 0;

                        // element_count moves in step with the foreach, so each key's label and
                        // its value field share one index into vals.
                        foreach(string key in comps)
                        {
                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.5f,Screen.height * 0.1f),key,"InsightResultLabel");
                            float parsedValue;
                            // The field is drawn from vals on every pass, and the typed text is
                            // kept only if float.TryParse accepts it. Text that fails to parse is
                            // dropped, and the stored number reappears on the next pass. Example:
                            // typing x after 0 gives 0x, which fails, so vals keeps 0.
                            if(float.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f,_scrollPosition.y,Screen.width * 0.5f,Screen.height * 0.1f),vals[element_count].ToString(),"InsightResultLabel"), out parsedValue))
                            {
                                vals[element_count] = parsedValue;
                            }
                            // Each row is a fixed 0.1 of the screen height, so 32 keys exactly
                            // fill the 32-row content set above.
                            _scrollPosition.y += Screen.height * 0.1f;
                            element_count++;
                        }
                    break;
                    // Feedback editor. It draws the Exit and Save buttons, the feedback type tabs
                    // and the tabs that belong to the chosen type, then a scrolled list whose
                    // contents depend on feedbackType together with categoryState or progState.
                    case ComponentState.displayComponents:
                        
                        if(GUI.Button(new Rect(Screen.width * 0.9f,Screen.height * 0.00f,Screen.width * 0.1f,Screen.height * 0.05f),"Exit","RedButton"))
                        {
                            // Leaves without saving. course stays in memory, and the chooser lists
                            // only the files found in Start.
                            internalState = InternalState.load;
                        }
                        if(GUI.Button(new Rect(Screen.width * 0.79f,Screen.height * 0.00f,Screen.width * 0.1f,Screen.height * 0.05f),"Save","RedButton"))
                        {
                            // The whole course is serialized, including every component and its
                            // dictionary. LitJson uses the public field names and dictionary keys
                            // as JSON property names, and loading maps those same names back.
                            string saveString = JsonMapper.ToJson(course);
                            SaveData(saveString);
                            Debug.Log(saveString);
                        }
                        GUI.Label(new Rect(Screen.width * 0.275f,0,Screen.width * 0.15f,Screen.height * 0.05f),"Feedback type:");
                        // Each case draws the same four tab buttons; they differ only in which
                        // button uses RedButton, the style that marks the current tab. A click
                        // changes feedbackType, and the content below reads the field again, so it
                        // already shows the new tab on this pass.
                        switch(feedbackType)
                        {
                            case FeedbackType.initial:
                                if(GUI.Button(new Rect(Screen.width * 0.42f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Initial","RedButton"))
                                {
                                    feedbackType = FeedbackType.initial;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.54f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Main","InsightButton"))
                                {
                                    feedbackType = FeedbackType.main;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.66f,0,Screen.width * 0.11f,Screen.height * 0.055f),"ZingTip","InsightButton"))
                                {
                                    feedbackType = FeedbackType.zingTip;
                                }
                                // The Progress tab sits on the second row, at 0.06 of the height,
                                // next to the category or progress tabs. The other three type tabs
                                // are on the top row.
                                if(GUI.Button(new Rect(Screen.width * 0.78f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Progress","InsightButton"))
                                {
                                    feedbackType = FeedbackType.progress;
                                }
                                // Initial and main share the Low, Medium, High and Opening tabs,
                                // so a single categoryState serves both, and switching type keeps
                                // the chosen category.
                                DoCatButtons();
                            break;
                            case FeedbackType.main:
                                if(GUI.Button(new Rect(Screen.width * 0.42f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Initial","InsightButton"))
                                {
                                    feedbackType = FeedbackType.initial;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.54f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Main","RedButton"))
                                {
                                    feedbackType = FeedbackType.main;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.66f,0,Screen.width * 0.11f,Screen.height * 0.055f),"ZingTip","InsightButton"))
                                {
                                    feedbackType = FeedbackType.zingTip;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.78f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Progress","InsightButton"))
                                {
                                    feedbackType = FeedbackType.progress;
                                }
                                DoCatButtons();
                            break;
                            case FeedbackType.progress:
                                    if(GUI.Button(new Rect(Screen.width * 0.42f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Initial","InsightButton"))
                                    {
                                        feedbackType = FeedbackType.initial;
                                    }
                                    if(GUI.Button(new Rect(Screen.width * 0.54f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Main","InsightButton"))
                                    {
                                        feedbackType = FeedbackType.main;
                                    }
                                    if(GUI.Button(new Rect(Screen.width * 0.66f,0,Screen.width * 0.11f,Screen.height * 0.055f),"ZingTip","InsightButton"))
                                    {
                                        feedbackType = FeedbackType.zingTip;
                                    }
                                    if(GUI.Button(new Rect(Screen.width * 0.78f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Progress","RedButton"))
                                    {
                                        feedbackType = FeedbackType.progress; 
                                    }
                                    // Progress uses its own tabs, held in progState, instead of
                                    // the category tabs.
                                    DoProgButtons();
                            break;
                            case FeedbackType.zingTip:
                                if(GUI.Button(new Rect(Screen.width * 0.42f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Initial","InsightButton"))
                                {
                                    feedbackType = FeedbackType.initial;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.54f,0,Screen.width * 0.11f,Screen.height * 0.055f),"Main","InsightButton"))
                                {
                                    feedbackType = FeedbackType.main;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.66f,0,Screen.width * 0.11f,Screen.height * 0.055f),"ZingTip","RedButton"))
                                {
                                    feedbackType = FeedbackType.zingTip;
                                }
                                if(GUI.Button(new Rect(Screen.width * 0.78f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Progress","InsightButton"))
                                {
                                    feedbackType = FeedbackType.progress;
                                }

                                // The zing tip tab has no sub-tabs; this button appends a
                                // placeholder tip at the end of the list. It needs zingTips to be
                                // non-null, and the zing tip list further down creates the list
                                // whenever it finds it null.
                                if(GUI.Button(new Rect(Screen.width * 0.35f,Screen.height * 0.06f,Screen.width * 0.15f,Screen.height * 0.055f),"Add ZingTip","InsightButton"))
                                {
                                    course.zingTips.Add("New Zing Tip");
                                }

                            break;
                        }

                        //Start scroll view with total size of all buttons,
                        scrollPosition = GUI.BeginScrollView(new Rect(0,(Screen.height * 0.15f),Screen.width,Screen.height - (Screen.height * 0.15f)),
                            scrollPosition,new Rect(0,0,Screen.width * 0.9f,scrollSize));

                        // The per-component grid is shown for the initial and main types unless
                        // the Opening tab is selected. The later branches handle zing tips,
                        // progress, main opening statements and, last, initial opening statements,
                        // which is the only case left over.
                        if(feedbackType != FeedbackType.zingTip && categoryState != CategoryState.openingStatement && feedbackType != FeedbackType.progress)
                        {
                            //for each componment create button to folder to component change
                            for(int i = 0; i < 13; i ++)
                            {
                                // Thirteen rows are drawn, matching the number NewCourse creates,
                                // so a loaded course must have at least 13 components. Each row's
                                // button opens the score editor for that component.
                                if(GUI.Button(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),course.courseComponents[i].componentName,"InsightButton"))
                                {
                                    currentSelectedComponent = i;
                                    // Copies the dictionary's keys and values into the parallel
                                    // lists, so edits happen on the copies until the score
                                    // editor's Save writes them back. componentState changes now,
                                    // but this pass is already inside the display branch, so the
                                    // score editor is drawn from the next pass on.
                                    comps = new List<string>(course.courseComponents[i].components.Keys);
                                    vals = new List<float>(course.courseComponents[i].components.Values);
                                    componentState = ComponentState.editComponents;
                                }
                                
                                // Only initial and main reach this point because of the outer
                                // condition, so the switch needs no other cases.
                                switch(feedbackType)
                                {
                                    case (FeedbackType.initial):
                                    // category1, category2 and category3 edit the Low, Medium and
                                    // High initial feedback of the component in the same row.
                                    switch(categoryState)
                                    {
                                        case(CategoryState.category1):
                                            // The field's height is CalcHeight of its current text
                                            // at the field width, so long text wraps and the field
                                            // grows as the user types.
                                            course.courseComponents[i].initialFeedbackLow = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackLow),Screen.width * 0.72f)),course.courseComponents[i].initialFeedbackLow,textStyle);
                                            float _addHeight1 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackLow),Screen.width * 0.72f);
                                            // Each row advances by at least 0.1 of the screen
                                            // height, the height of the component button, or by
                                            // the text height when that is taller. Example: at a
                                            // 1000 px height, text measuring 60 px advances the
                                            // row by 100, and text measuring 160 px advances it by
                                            // 160.
                                            if(_addHeight1 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += _addHeight1;
                                            }
                                        break;
                                        case(CategoryState.category2):
                                            // Medium initial feedback, sized the same way as the
                                            // Low field, with the row height being the larger of
                                            // the text height and 0.1 of the screen height.
                                            course.courseComponents[i].initialFeedbackMedium = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackMedium),Screen.width * 0.72f)),course.courseComponents[i].initialFeedbackMedium,textStyle);
                                            float _addHeight2 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackMedium),Screen.width * 0.72f);
                                            if(_addHeight2 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += _addHeight2;
                                            }
                                        break;
                                        case(CategoryState.category3):
                                            // High initial feedback, with the same field sizing
                                            // and row advance as the Low and Medium fields.
                                            course.courseComponents[i].initialFeedbackHigh = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackHigh),Screen.width * 0.72f)),course.courseComponents[i].initialFeedbackHigh,textStyle);
                                            float _addHeight3 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].initialFeedbackHigh),Screen.width * 0.72f);
                                            if(_addHeight3 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += _addHeight3;
                                            }
                                        break;
                                    }
                                    break;
                                    case(FeedbackType.main):
                                    // Same layout as the initial type, but the fields write to the
                                    // component's main feedback texts instead.
                                    switch(categoryState)
                                    {
                                        case(CategoryState.category1):
                                            // Low main feedback. The field height follows the
                                            // wrapped text, as in the initial tab.
                                            course.courseComponents[i].mainFeedbackLow = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackLow),Screen.width * 0.72f)),course.courseComponents[i].mainFeedbackLow,textStyle);
                                            float addheight2 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackLow),Screen.width * 0.72f);
                                            // The row advances by the larger of the text height
                                            // and 0.1 of the screen height, so the component
                                            // button always fits in the row.
                                            if(addheight2 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += addheight2;
                                            }
                                        break;
                                        case(CategoryState.category2):
                                            // Medium main feedback, sized and advanced like the
                                            // Low field above.
                                            course.courseComponents[i].mainFeedbackMedium = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackMedium),Screen.width * 0.72f)),course.courseComponents[i].mainFeedbackMedium,textStyle);
                                            float addheight3 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackMedium),Screen.width * 0.72f);
                                            if(addheight3 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += addheight3;
                                            }
                                        break;
                                        case(CategoryState.category3):
                                            // High main feedback, sized and advanced like the Low
                                            // field above.
                                            course.courseComponents[i].mainFeedbackHigh = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackHigh),Screen.width * 0.72f)),course.courseComponents[i].mainFeedbackHigh,textStyle);
                                            float addheight4 = textStyle.CalcHeight(new GUIContent(course.courseComponents[i].mainFeedbackHigh),Screen.width * 0.72f);
                                            if(addheight4 < Screen.height * 0.1f)
                                            {
                                                _scrollPosition.y += Screen.height * 0.1f;
                                            }
                                            else
                                            {
                                                _scrollPosition.y += addheight4;
                                            }
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        //zing tip and progress modes.
                        else if(feedbackType == FeedbackType.zingTip)
                        {
                            // A course whose file had no tips gets a list with one placeholder
                            // tip. A list emptied with Delete is empty rather than null, so it is
                            // not refilled here, and only the Add button adds to it again.
                            if(course.zingTips == null)
                            {
                                course.zingTips = new List<string>();
                                course.zingTips.Add("New Zing Tip");
                            }

                            for(int i = 0; i < course.zingTips.Count; i ++)
                            {
                                // Each tip row has an index label, a Delete button placed 0.11 of
                                // the height below the label, and the text field to the right.
                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"Zing Tip " + i,"InsightButton");
                                if(GUI.Button(new Rect(0,_scrollPosition.y + (Screen.height * 0.11f),Screen.width * 0.2f,Screen.height * 0.05f),"Delete " + i,"RedButton"))
                                {
                                    // Breaking stops this pass right after the removal, so the
                                    // loop never reads index i of the shortened list. The
                                    // remaining tips, with their indexes renumbered, are drawn
                                    // again on the next pass.
                                    course.zingTips.RemoveAt(i);
                                    break;
                                }
                                // The box is drawn first with the same rectangle, so the text
                                // field, which uses the plain label style, shows on top of a
                                // visible background.
                                GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.zingTips[i]),Screen.width * 0.72f)),string.Empty,"PopOutGizmo_Header");
                                course.zingTips[i] = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.zingTips[i]),Screen.width * 0.72f)),course.zingTips[i],textStyle);
                                float _addHeight = textStyle.CalcHeight(new GUIContent(course.zingTips[i]),Screen.width * 0.72f);
                                // Rows are at least 0.2 of the height so that the label (0 to 0.1)
                                // and the Delete button beneath it (0.11 to 0.16) fit before the
                                // next row. Example: at a 1000 px height, a tip measuring 50 px
                                // still takes 200 px, while one measuring 260 px takes 260.
                                if(_addHeight < Screen.height * 0.2f)
                                {
                                    _scrollPosition.y += Screen.height * 0.2f;
                                }
                                else
                                {
                                    _scrollPosition.y += _addHeight;
                                }
                            }
                        }
                        else if(feedbackType == FeedbackType.progress)
                        {
                           // Seeding runs only when all four lists are null, as in a new course,
                           // while a course that already has the lists keeps their entries. None
                           // gets two placeholders and the other three get six each, which matches
                           // the number of guidance labels drawn for each list below.
                           if(course.progressNone == null && course.progressLow == null && course.progressMedium == null && course.progressHigh == null)
                            {  
                                course.progressNone = new List<string>();
                                course.progressLow = new List<string>();
                                course.progressMedium = new List<string>();
                                course.progressHigh = new List<string>();
                                
                                course.progressNone.Add("A use <x>");
                                course.progressNone.Add("B use <x>");

                                course.progressLow.Add("A use <x>");
                                course.progressLow.Add("B use <x>");
                                course.progressLow.Add("C use <x>");
                                course.progressLow.Add("D use <x>");
                                course.progressLow.Add("E use <x>");
                                course.progressLow.Add("F use <x>");

                                course.progressMedium.Add("A use <x>");
                                course.progressMedium.Add("B use <x>");
                                course.progressMedium.Add("C use <x>");
                                course.progressMedium.Add("D use <x>");
                                course.progressMedium.Add("E use <x>");
                                course.progressMedium.Add("F use <x>");

                                course.progressHigh.Add("A use <x>");
                                course.progressHigh.Add("B use <x>");
                                course.progressHigh.Add("C use <x>");
                                course.progressHigh.Add("D use <x>");
                                course.progressHigh.Add("E use <x>");
                                course.progressHigh.Add("F use <x>");
                            }


                            // progState picks which list is edited. Each row shows the guidance
                            // label for its index, if that index has one, and the editable text on
                            // the right.
                            switch(progState)
                            {
                                case(ProgressState.category1):
                                    for(int i = 0; i < course.progressNone.Count; i ++)
                                    {
                                        // Only indices 0 and 1 have a guidance label for this
                                        // list; any later entry would show only its field.
                                        switch(i)
                                        {
                                            case(0):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"A) 'X' cannot exceed 3 feedback areas");
                                            break;
                                            case(1):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"B) 'If feedback areas exceed 3, use this message in addition to (A)");
                                            break;
                                        }
                                        // Same pattern as the tips: a box for the background, then
                                        // the text field with the same rectangle on top of it.
                                        GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressNone[i]),Screen.width * 0.72f)),string.Empty,"PopOutGizmo_Header");
                                        course.progressNone[i] = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressNone[i]),Screen.width * 0.72f)),course.progressNone[i],textStyle);
                                        float _addHeight = textStyle.CalcHeight(new GUIContent(course.progressNone[i]),Screen.width * 0.72f);
                                        // Uses the same 0.2 minimum row height as the tips, so the
                                        // guidance label, which is itself 0.2 of the height tall,
                                        // does not overlap the next row.
                                        if(_addHeight < Screen.height * 0.2f)
                                        {
                                            _scrollPosition.y += Screen.height * 0.2f;
                                        }
                                        else
                                        {
                                            _scrollPosition.y += _addHeight;
                                        }
                                    }
                                    break;
                                case(ProgressState.category2):
                                    // The Low, Medium and High lists each show the same six
                                    // guidance labels by index, and only the list being edited
                                    // differs.
                                    for(int i = 0; i < course.progressLow.Count; i ++)
                                    {
                                        switch(i)
                                        {
                                            case(0):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"A) Total score  1% ≤ x < 50%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(1):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"B) Total score  1% ≤ x < 50% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(2):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"C) Total score  50% ≤ x < 70%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(3):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"D) Total score  50% ≤ x < 70% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(4):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) 'X' cannot exceed 3 feedback areas");
                                            break;
                                            case(5):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) Total score 70% ≤ x < 100% 'X' cannot exceed 3 areas  ");
                                            break;                                             
                                        }
                                        GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressLow[i]),Screen.width * 0.72f)),string.Empty,"PopOutGizmo_Header");
                                        course.progressLow[i] = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressLow[i]),Screen.width * 0.72f)),course.progressLow[i],textStyle);
                                        // The row advance uses the same 0.2 minimum as the None
                                        // list, or the text height when that is taller.
                                        float _addHeight = textStyle.CalcHeight(new GUIContent(course.progressLow[i]),Screen.width * 0.72f);
                                        if(_addHeight < Screen.height * 0.2f)
                                        {
                                            _scrollPosition.y += Screen.height * 0.2f;
                                        }
                                        else
                                        {
                                            _scrollPosition.y += _addHeight;
                                        }
                                    }
                                    break;
                                case(ProgressState.category3):
                                    // Medium progress list, with the same labels and row sizing as
                                    // the Low list.
                                    for(int i = 0; i < course.progressMedium.Count; i ++)
                                    {
                                        switch(i)
                                        {
                                            case(0):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"A) Total score  1% ≤ x < 50%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(1):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"B) Total score  1% ≤ x < 50% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(2):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"C) Total score  50% ≤ x < 70%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(3):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"D) Total score  50% ≤ x < 70% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(4):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) 'X' cannot exceed 3 feedback areas");
                                            break;
                                            case(5):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) Total score 70% ≤ x < 100% 'X' cannot exceed 3 areas  ");
                                            break;                                             
                                        }
                                        GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressMedium[i]),Screen.width * 0.72f)),string.Empty,"PopOutGizmo_Header");
                                        course.progressMedium[i] = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressMedium[i]),Screen.width * 0.72f)),course.progressMedium[i],textStyle);
                                        float _addHeight = textStyle.CalcHeight(new GUIContent(course.progressMedium[i]),Screen.width * 0.72f);
                                        if(_addHeight < Screen.height * 0.2f)
                                        {
                                            _scrollPosition.y += Screen.height * 0.2f;
                                        }
                                        else
                                        {
                                            _scrollPosition.y += _addHeight;
                                        }
                                    }
                                    break;
                                case(ProgressState.category4):
                                    // High progress list, with the same labels and row sizing as
                                    // the Low list.
                                    for(int i = 0; i < course.progressHigh.Count; i ++)
                                    {
                                        switch(i)
                                        {
                                            case(0):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"A) Total score  1% ≤ x < 50%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(1):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"B) Total score  1% ≤ x < 50% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(2):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"C) Total score  50% ≤ x < 70%  'X' cannot exceed 3 areas ");
                                            break;
                                            case(3):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"D) Total score  50% ≤ x < 70% If 'X' exceeds 3 areas use this message as well as (A)");
                                            break;
                                            case(4):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) 'X' cannot exceed 3 feedback areas");
                                            break;
                                            case(5):
                                                GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.2f),"E) Total score 70% ≤ x < 100% 'X' cannot exceed 3 areas  ");
                                            break;                                             
                                        }
                                        GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressHigh[i]),Screen.width * 0.72f)),string.Empty,"PopOutGizmo_Header");
                                        course.progressHigh[i] = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.72f,textStyle.CalcHeight(new GUIContent(course.progressHigh[i]),Screen.width * 0.72f)),course.progressHigh[i],textStyle);
                                        float _addHeight = textStyle.CalcHeight(new GUIContent(course.progressHigh[i]),Screen.width * 0.72f);
                                        if(_addHeight < Screen.height * 0.2f)
                                        {
                                            _scrollPosition.y += Screen.height * 0.2f;
                                        }
                                        else
                                        {
                                            _scrollPosition.y += _addHeight;
                                        }
                                    }
                                    break;
                            }

                        }
                        else if(feedbackType == FeedbackType.main)
                        {
                          // All eight main statements must be non-null for the fields to be drawn.
                          // If any is null, the else branch below sets all eight to defaults, and
                          // the fields appear on the next pass.
                          if(course.main_openingstatementHigh1 != null && course.main_openingstatementHigh2 != null && course.main_openingstatementMedium1 != null && course.main_openingstatementMedium2 != null
                            && course.main_openingstatementLow1 != null && course.main_openingstatementLow2 != null && course.main_openingstatementMixed1 != null && course.main_openingstatementMixed2 != null)
                        {
                            // Draws four rows of paired statements, for scores that are all high,
                            // all medium, all low or mixed. Each row has a label and two fields
                            // side by side, each 0.35 of the width, at x 0.21 and 0.58.
                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category High");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementHigh1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh1),Screen.width * 0.35f)),course.main_openingstatementHigh1,textStyle);
                            float addheight1 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementHigh2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh2),Screen.width * 0.35f)),course.main_openingstatementHigh2,textStyle);
                            float addheight2 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementHigh2),Screen.width * 0.35f);
                            // If both texts are shorter than 0.1 of the height, the row takes a
                            // fixed 0.15; otherwise it takes the taller of the two. Example: at a
                            // 1000 px height, text heights of 60 and 80 give a row of 150, while
                            // 60 and 130 give 130.
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category Medium");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementMedium1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium1),Screen.width * 0.35f)),course.main_openingstatementMedium1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementMedium2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium2),Screen.width * 0.35f)),course.main_openingstatementMedium2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementMedium2),Screen.width * 0.35f);
                            // The Medium row uses the same two-field height rule as the High row.
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category Low");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementLow1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow1),Screen.width * 0.35f)),course.main_openingstatementLow1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementLow2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow2),Screen.width * 0.35f)),course.main_openingstatementLow2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementLow2),Screen.width * 0.35f);
                            // The Low row uses the same two-field height rule.
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"Feedback area scores are mixed");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementMixed1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed1),Screen.width * 0.35f)),course.main_openingstatementMixed1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.main_openingstatementMixed2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed2),Screen.width * 0.35f)),course.main_openingstatementMixed2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.main_openingstatementMixed2),Screen.width * 0.35f);
                            // The Mixed row uses the same two-field height rule, and its advance
                            // ends the content height measured for this tab.
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;
                        }
                        else
                        {
                            // Runs when any of the eight statements is null, as in a new course,
                            // and replaces all eight, including any that already held text.
                            course.main_openingstatementHigh1 = "Main opening statement high 1";
                            course.main_openingstatementHigh2 = "Main opening statement high 2";
                            course.main_openingstatementMedium1 = "Main opening statement medium 1";
                            course.main_openingstatementMedium2 = "Main opening statement medium 2";
                            course.main_openingstatementLow1 = "Main opening statement low 1";
                            course.main_openingstatementLow2 = "Main opening statement low 2";
                            course.main_openingstatementMixed1 = "Main opening statement mixed 1";
                            course.main_openingstatementMixed2 = "Main opening statement mixed 2";
                        }
                        }
                        else
                        {
                            // Reached only for the initial type with the Opening tab selected. It
                            // uses the same layout and row heights as the main statements above,
                            // but on the initial fields.
                            if(course.initial_openingstatementHigh1 != null && course.initial_openingstatementHigh2 != null && course.initial_openingstatementMedium1 != null && course.initial_openingstatementMedium2 != null
                            && course.initial_openingstatementLow1 != null && course.initial_openingstatementLow2 != null && course.initial_openingstatementMixed1 != null && course.initial_openingstatementMixed2 != null)
                        {
                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category High");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementHigh1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh1),Screen.width * 0.35f)),course.initial_openingstatementHigh1,textStyle);
                            float addheight1 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementHigh2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh2),Screen.width * 0.35f)),course.initial_openingstatementHigh2,textStyle);
                            float addheight2 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementHigh2),Screen.width * 0.35f);
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category Medium");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementMedium1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium1),Screen.width * 0.35f)),course.initial_openingstatementMedium1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementMedium2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium2),Screen.width * 0.35f)),course.initial_openingstatementMedium2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMedium2),Screen.width * 0.35f);
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"All Feedback area scores are in Category Low");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementLow1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow1),Screen.width * 0.35f)),course.initial_openingstatementLow1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementLow2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow2),Screen.width * 0.35f)),course.initial_openingstatementLow2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementLow2),Screen.width * 0.35f);
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;

                            GUI.Label(new Rect(0,_scrollPosition.y,Screen.width * 0.2f,Screen.height * 0.1f),"Feedback area scores are mixed");
                            GUI.Box(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed1),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementMixed1 = GUI.TextField(new Rect((Screen.width * 0.21f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed1),Screen.width * 0.35f)),course.initial_openingstatementMixed1,textStyle);
                            addheight1 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed1),Screen.width * 0.35f);
                            GUI.Box(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed2),Screen.width * 0.35f)),string.Empty,"PopOutGizmo_Header");
                            course.initial_openingstatementMixed2 = GUI.TextField(new Rect((Screen.width * 0.58f),_scrollPosition.y,Screen.width * 0.35f,textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed2),Screen.width * 0.35f)),course.initial_openingstatementMixed2,textStyle);
                            addheight2 = textStyle.CalcHeight(new GUIContent(course.initial_openingstatementMixed2),Screen.width * 0.35f);
                            if(addheight1 < Screen.height * 0.1f && addheight2 < Screen.height * 0.1f)
                            {
                                _scrollPosition.y += Screen.height * 0.15f;
                            }
                            else if(addheight1 > addheight2)
                            {
                                _scrollPosition.y += addheight1;
                            }
                            else
                            {
                                _scrollPosition.y += addheight2;
                            }
                            addheight1 = 0; addheight2 = 0;
                        }
                        else
                        {
                            // Placeholder text for the initial statements. The <n> markers are
                            // stored as ordinary text and are not interpreted anywhere in this
                            // class.
                            course.initial_openingstatementHigh1 = "Initial opening statement high 1 use <n>";
                            course.initial_openingstatementHigh2 = "Initial opening statement high 2 use <n>";
                            course.initial_openingstatementMedium1 = "Initial opening statement medium 1 use <n>";
                            course.initial_openingstatementMedium2 = "Initial opening statement medium 2 use <n>";
                            course.initial_openingstatementLow1 = "Initial opening statement low 1";
                            course.initial_openingstatementLow2 = "Initial opening statement low 2 use <n>";
                            course.initial_openingstatementMixed1 = "Initial opening statement mixed 1 use <n>";
                            course.initial_openingstatementMixed2 = "Initial opening statement mixed 2 use <n>";
                        }
                        }
                    break;
                }

                // The cursor's final y becomes the content height for the next pass's
                // BeginScrollView in the feedback editor. In the score editor it equals
                // comps.Count rows of 0.1 of the height.
                if(_scrollPosition.y != scrollSize)
                {
                    scrollSize = _scrollPosition.y;
                }
                // Closes the scroll view opened by whichever componentState branch ran on this
                // pass.
                GUI.EndScrollView();

            break;
        }
    }

    //Saves data to the application.datapath folder. in name of arguments.
    public void SaveData(string saveData)
    {
        // Writes saveData to Application.dataPath under the course name, "_v", the version and
        // ".scc.txt", creating the file or replacing one with the same name. Example: name Demo
        // and version 0.1 give Demo_v0.1.scc.txt, which matches the pattern Start searches for.
        Debug.Log("Saving activitymatrix data...");
        // If the name or version contains characters not allowed in a file name, the StreamWriter
        // constructor throws and nothing is written.
        TextWriter tw = new StreamWriter(Application.dataPath + "/" + course.courseName + "_v" + course.versionNumber + ".scc.txt");
        // WriteLine adds a line break after the JSON, and Close flushes the text to the file and
        // releases it.
        tw.WriteLine(saveData);
        tw.Close();
        Debug.Log("Saved to: " + Application.dataPath + "/" + course.courseName + "_v" + course.versionNumber + ".scc.txt");
    }
    //Created a new course
    public void NewCourse()
    {
        //Create new course
        course = new Course();
        // Builds a course with 13 components and an empty tip list. The opening statements and the
        // progress lists stay null, and they get placeholders the first time their tabs are drawn.
        course.versionNumber = "0.1";
        // Uses the name typed into the field on the chooser screen.
        course.courseName = courseName;
    
        //Create new list of course components
        course.courseComponents = new List<CourseComponent>();
        // An empty but non-null list, so the zing tip tab finds a list and does not add its
        // placeholder tip for a new course.
        course.zingTips = new List<string>();
        
        //Fill course components with default structures for each and every one of the elements needed.
        for(int i = 0; i < 13; i ++)
        {
            // Each component gets a name numbered from 1, the same placeholder in all three
            // initial and all three main feedback fields, and its own new dictionary, so edits to
            // one component's scores do not reach another.
            course.courseComponents.Add(new CourseComponent());

            course.courseComponents[i].componentName = "Component " + (i + 1);
            course.courseComponents[i].initialFeedbackHigh = "Initial Feedback";
            course.courseComponents[i].initialFeedbackMedium = "Initial Feedback";
            course.courseComponents[i].initialFeedbackLow = "Initial Feedback";
            course.courseComponents[i].mainFeedbackHigh = "Main Feedback";
            course.courseComponents[i].mainFeedbackMedium = "Main Feedback";
            course.courseComponents[i].mainFeedbackLow = "Main Feedback";
            // Creates 32 score keys, all starting at 0. The score editor's Save loop and its
            // scroll height both assume this count, and the keys become JSON property names when
            // the course is saved.
            course.courseComponents[i].components = new Dictionary<string,float>()
            {
                {"Emotional_Intelligence", 0},
                {"Verbal_Short_Term_Memory", 0},
                {"Auditory_Short_Term_Memory", 0},

                {"Auditory_Discrimination_Phonological", 0},
                {"Auditory_Figure_Ground_Discrimination", 0},

                {"Balance_13", 0},
                {"Balance_14", 0},

                {"Reaction_Sped_6", 0},
                {"Reaction_Speed_8", 0},
                {"Reaction_Speed_9", 0},
                {"Reaction_Speed_11", 0},

                {"Spatial_Planning", 0},

                {"Working_Memory_3", 0},
                {"Working_Memory_5", 0},

                {"Short_Term_Visual_Memory", 0},

                {"Visual_Tracking_Saccades_1", 0},
                {"Visual_Tracking_Saccades_5", 0},
                {"Visual_Tracking_Pursuit", 0},

                {"Selective_Attention", 0},
                {"Focused_Attention", 0},
                {"Impulse_Control_2", 0},
                {"Impulse_Control_3", 0},
                {"Impulse_Control_4", 0},
                {"Impulse_Control_5", 0},
                {"Impulse_Control_6", 0},

                {"Alternating_Attention", 0},
                {"Divided_Attention", 0},

                {"Visual_Processing_Speed_2", 0},
                {"Visual_Processing_Speed_11", 0},

                {"Auditory_Processing_Speed_With_Distraction", 0},
                {"Auditory_Processing_Speed_Phonological", 0},

                {"Timing", 0},

            };
        }
       // Logs the first component's keys and values to the console, one line per key.
       foreach(KeyValuePair<string, float> keypair in course.courseComponents[0].components)
       {
           Debug.Log(keypair.Key + " = " + keypair.Value);
       }
    }
    /// <summary>
    /// Draws the Low, Medium, High and Opening tabs on the second row. The case for the current
    /// categoryState draws the active tab in RedButton style, and a click sets categoryState. The
    /// grid below reads that field later in the same pass, so the new category shows at once.
    /// </summary>
    void DoCatButtons()
    {
    switch(categoryState)
    {
        case(CategoryState.category1):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Low","RedButton"))
            {
                categoryState = CategoryState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Medium","InsightButton"))
            {
                categoryState = CategoryState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"High","InsightButton"))
            {
                categoryState = CategoryState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Opening","InsightButton"))
            {
                categoryState = CategoryState.openingStatement;
            }
        break;
        case(CategoryState.category2):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Low","InsightButton"))
            {
                categoryState = CategoryState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Medium","RedButton"))
            {
                categoryState = CategoryState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"High","InsightButton"))
            {
                categoryState = CategoryState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Opening","InsightButton"))
            {
                categoryState = CategoryState.openingStatement;
            }
        break;
        case(CategoryState.category3):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Low","InsightButton"))
            {
                categoryState = CategoryState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Medium","InsightButton"))
            {
                categoryState = CategoryState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"High","RedButton"))
            {
                categoryState = CategoryState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Opening","InsightButton"))
            {
                categoryState = CategoryState.openingStatement;
            }
        break;
        case(CategoryState.openingStatement):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Low","InsightButton"))
            {
                categoryState = CategoryState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Medium","InsightButton"))
            {
                categoryState = CategoryState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"High","InsightButton"))
            {
                categoryState = CategoryState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"Opening","RedButton"))
            {
                categoryState = CategoryState.openingStatement;
            }
        break;
    }
    }
    /// <summary>
    /// Follows the same pattern as DoCatButtons, but for progState, with the tabs None, 1-&gt;10%,
    /// 11-&gt;20% and 21%-&gt; setting category1 through category4.
    /// </summary>
    void DoProgButtons()
    {
        switch(progState)
    {
        case(ProgressState.category1):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"None","RedButton"))
            {
                progState = ProgressState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"1->10%","InsightButton"))
            {
                progState = ProgressState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"11->20%","InsightButton"))
            {
                progState = ProgressState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"21%->","InsightButton"))
            {
                progState = ProgressState.category4;
            }
        break;
        case(ProgressState.category2):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"None","InsightButton"))
            {
                progState = ProgressState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"1->10%","RedButton"))
            {
                progState = ProgressState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"11->20%","InsightButton"))
            {
                progState = ProgressState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"21%->","InsightButton"))
            {
                progState = ProgressState.category4;
            }
        break;
        case(ProgressState.category3):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"None","InsightButton"))
            {
                progState = ProgressState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"1->10%","InsightButton"))
            {
                progState = ProgressState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"11->20%","RedButton"))
            {
                progState = ProgressState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"21%->","InsightButton"))
            {
                progState = ProgressState.category4;
            }
        break;
        case(ProgressState.category4):
            if(GUI.Button(new Rect(Screen.width * 0.3f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"None","InsightButton"))
            {
                progState = ProgressState.category1;
            }
            if(GUI.Button(new Rect(Screen.width * 0.42f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"1->10%","InsightButton"))
            {
                progState = ProgressState.category2;
            }
            if(GUI.Button(new Rect(Screen.width * 0.54f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"11-20%","InsightButton"))
            {
                progState = ProgressState.category3;
            }
            if(GUI.Button(new Rect(Screen.width * 0.66f,Screen.height * 0.06f,Screen.width * 0.11f,Screen.height * 0.055f),"21%->","RedButton"))
            {
                progState = ProgressState.category4;
            }
        break;
    }
    }

    /// <summary>
    /// Holds the data saved and loaded as JSON by LitJson, whose property names are these public
    /// field names. Renaming a field changes its JSON name, so files written before the change
    /// would no longer fill it.
    /// </summary>
    [Serializable]
    public class Course
    {
        //General data.
        public string courseName;
        public string versionNumber;

        //Course components
        public List<CourseComponent> courseComponents; 
        /// <summary>
        /// Edited on the zing tip tab. When it is null, that tab replaces it with a list holding
        /// one placeholder tip.
        /// </summary>
        public List<string> zingTips;

        //Opening statement components for initial feedback based on score
        public string initial_openingstatementHigh1;
        /// <summary>
        /// Eight initial statements, two for each score group (High, Medium, Low, Mixed), edited
        /// together on the Opening tab of the initial type. If any one of them is null, all eight
        /// are reset to defaults.
        /// </summary>
        public string initial_openingstatementHigh2;
        public string initial_openingstatementMedium1;
        public string initial_openingstatementMedium2;
        public string initial_openingstatementLow1;
        public string initial_openingstatementLow2;
        public string initial_openingstatementMixed1;
        public string initial_openingstatementMixed2;

        //Opening statement components for main feedback based on score
        public string main_openingstatementHigh1;
        /// <summary>
        /// The main type's counterparts of the initial statements, with the same eight-field layout
        /// and the same reset-all rule when any one is null.
        /// </summary>
        public string main_openingstatementHigh2;
        public string main_openingstatementMedium1;
        public string main_openingstatementMedium2;
        public string main_openingstatementLow1;
        public string main_openingstatementLow2;
        public string main_openingstatementMixed1;
        public string main_openingstatementMixed2;

        //Feedback for progress.
        public List<string> progressNone;
        /// <summary>
        /// The progress lists, edited on the four progress tabs in the order None, Low, Medium,
        /// High. They are seeded with two and six placeholders only when all four are null.
        /// </summary>
        public List<string> progressLow;
        public List<string> progressMedium;
        public List<string> progressHigh;

    }
    /// <summary>
    /// One of the 13 rows in the feedback grid. It holds the row's name, a description edited in
    /// the score editor, six feedback texts and the score dictionary.
    /// </summary>
    [Serializable]
    public class CourseComponent
    {
        //General data
        public string componentName;
        public string componentDescription;

        //Feedback for low, medium and high categories.
        public string initialFeedbackLow;
        /// <summary>
        /// The Low, Medium and High tabs choose among these three initial texts, or the three main
        /// texts below, depending on the feedback type.
        /// </summary>
        public string initialFeedbackMedium;
        public string initialFeedbackHigh;

        public string mainFeedbackLow;
        public string mainFeedbackMedium;
        public string mainFeedbackHigh;

        //A dictionary of all the components belonging to the current course component (Feedback areas).
        public Dictionary<string,float> components;
    }
}
