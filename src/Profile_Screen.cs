/*
 * Drives a profile menu screen with two panels. On the left it shows the user's avatar and profile
 * details and lets them edit these; on the right is a shop of avatars and profile additions. Start
 * copies the member profile and inventory from MCP.userInfo and replaces null strings in the
 * profile addons. It then reads addons 1 to 3 into local fields, awards achievements and builds
 * avatarList, with default male and female avatars added if missing. DrawProfile is driven from
 * outside on each GUI pass, and Update applies touch drags to the scroll positions that pass uses.
 * Saving writes the edited fields back into the addons and starts MCP update coroutines, and
 * OnDestroy copies the chosen avatar back to MCP.userInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class Profile_Screen : MenuScreen
{
    /// <summary>
    /// Birthday parts for profile addon 2, which stores them as "day.month" (for example "12.MAR").
    /// The edit view limits the day to 1..31 and resets a full three-letter month that is not a
    /// month name to "JAN".
    /// </summary>
    string birthdayDay = "1";
    string birthdayMonth = "JAN";
    /// <summary>
    /// Text for addon 1 (favorite food) and addon 3 (dream for future). Start replaces a null
    /// content with an empty string, so these are non-null after Start for the label measurements
    /// in DrawProfile.
    /// </summary>
    string favoriteFood = string.Empty;
    string dreamForFuture = string.Empty;

    /// <summary>
    /// Seconds an avatar or color press must wait before another is accepted. DrawProfile and
    /// DoStarSign also use the same 0.3 value as a fraction of panel height or width in their
    /// layout math.
    /// </summary>
    private const float AVATAR_BUTTON_WAIT_TIME = 0.3f;
    /// <summary>
    /// Countdown for the debounce. It starts full, so the first arrow press is accepted only after
    /// the edit view has drawn for 0.3 seconds of Time.deltaTime; every accepted press sets it back
    /// to full.
    /// </summary>
    private float avatarSelectTimer = AVATAR_BUTTON_WAIT_TIME;

    Texture helpIcon;
    Texture storeSplitter;
    Texture zingbitIcon;
    public Texture avatarImage;
    public Texture avatarBackground;
    public Rect avatarRect;
    public GameObject avatarPrefab;
    public int entryIndex;
    public int itemIndex;

    /// <summary>
    /// Set in Start from MCP.userInfo.memberProfile and its myInventory. When no user profile
    /// exists, inventory is a fresh MCP.Inventory and memberProfile stays null, which skips all
    /// addon and avatar setup.
    /// </summary>
    public MCP.MemberProfile memberProfile;
    public MCP.Inventory inventory;

    #region Misc Variables
    /// <summary>
    /// Bought flags are true when an addon's bought string is "1" and show flags when its showing
    /// string is "1". The profile view shows a field only when its show flag is set; the edit view
    /// reserves space for a field when its bought flag is set.
    /// </summary>
    bool statsBought;
    bool horoscopesBought;
    bool favFoodBought;
    bool dreamBought;
    bool showStats;
    bool showHoroscope;
    bool showFavoriteFood;
    bool showDreamForFuture;
    /// <summary>
    /// Set true in Start when MCP.userInfo.isTrial is the string "1"; it is never set back to false
    /// in this class.
    /// </summary>
    public bool demoOrTrial;
    #endregion

    /// <summary>
    /// One shop category. item_type decides which tab draws its items and which inventory list
    /// hides them. textureSheet is passed to the sprite sheet lookup for the items of the first
    /// entry in Start.
    /// </summary>
    [System.Serializable]
    public class Store_Entry
    {
        public string title;
        public string text;
        public Item_Type item_type;
        public int textureSheet;

        public Store_Item[] entry_items;

        public Store_Entry()
        {

        }
    }

    /// <summary>
    /// One purchasable item. index is its cell on the sprite sheet. isVisible goes false when the
    /// user already owns it, and isLocked is set for Misc items whose addon has unlocked "0". Items
    /// with either flag are skipped by the shop lists. indexer is matched against addonIndex for
    /// Misc items and handed to the store screen for avatar purchases.
    /// </summary>
    [System.Serializable]
    public class Store_Item
    {
        public SpriteTex spriteTex;
        public TextureIndex index;
        public bool isVisible = true;
        public string name;
        public string filePath;
        public int cost;
        public int indexer;
        public bool isLocked;
        public int tier;

        public Store_Item()
        {

        }
    }

    /// <summary>
    /// Column (x) and row (y) of a cell on a sprite sheet, passed straight to GetTextureFromSheet.
    /// </summary>
    [System.Serializable]
    public class TextureIndex
    {
        public int x;
        public int y;

        public TextureIndex()
        {

        }
    }

    /// <summary>
    /// Only Avatar entries are drawn in the Avatars tab and only Misc entries in the Additions tab;
    /// Theme, Game and Music entries are touched only by UpdateShopFromInventory.
    /// </summary>
    public enum Item_Type
    {
        Avatar,
        Theme,
        Game,
        Misc,
        Music
    }

    #region Profile Variables
    /// <summary>
    /// Copies of the panel rects, saved on each DrawProfile call so Update can hit-test touches.
    /// Until the first DrawProfile call they are zero-sized.
    /// </summary>
    Rect rightPanelProf;
    Rect leftPanelProf;
    /// <summary>
    /// Each scroll region keeps a position, a velocity and a time value, and HandleTouchRects
    /// updates all three through ref. The avatars and additions regions both use rightPanelProf,
    /// and the profile and edit regions both use leftPanelProf.
    /// </summary>
    Vector2 avatarScrollPos = Vector2.zero;
    Vector2 avatarScrollVel = Vector2.zero;
    float avatarScrollTime;
    float avatarOffsetY;
    Vector2 additionsScrollPos = Vector2.zero;
    Vector2 additionsScrollVel = Vector2.zero;
    float additionsScrollTime;
    float additionalOffsetY;
    Vector2 profileScrollPos = Vector2.zero;
    Vector2 profileScrollVel = Vector2.zero;
    float profileScrollTime;
    float profileScrollHeight = 0.0f;
    Vector2 storeScrollVel = Vector2.zero;
    float storeScrollTime;
    float storeScrollHeight = 0.0f;
    Vector2 editScrollPos = Vector2.zero;
    Vector2 editScrollVel = Vector2.zero;
    float editScrollTime;
    float editScrollHeight;
    /// <summary>
    /// checkBoxOffset is the y where the edit-view checkboxes start, and it is reset on each edit
    /// pass. offsetY is the running y cursor shared by both left-panel views. The value it ends
    /// with after one pass becomes the scroll content height on the next pass.
    /// </summary>
    float checkBoxOffset;
    float offsetY;
    #endregion

    public Texture[] gamesImages;
    Texture leftArrowTex;
    Texture rightArrowTex;
    /// <summary>
    /// Chooses what the left panel draws: the read-only profile or the edit form. Transparent
    /// buttons in the profile view switch to edit, and Save switches back.
    /// </summary>
    public enum InternalState
    {
        profile,
        edit
    }
    /// <summary>
    /// Active tab of the right-hand shop panel.
    /// </summary>
    public enum StoreState
    {
        avatars,
        additions
    }

    public Texture blurTex;
    private StoreState storeState;
    private InternalState internalState;
    private bool setStoreScroll;

    public bool goToStore;

    /// <summary>
    /// avatarIndex points into avatarList and wraps at both ends. colorIndex is a tint index that
    /// the edit arrows keep in 0..5.
    /// </summary>
    int avatarIndex;
    int colorIndex;

    /// <summary>
    /// Start assigns inventory.avatars to this field, so both names refer to one list. The default
    /// avatars Start adds therefore also show up in the inventory's own list.
    /// </summary>
    List<MCP.MyAvatar> avatarList = new List<MCP.MyAvatar>();
    List<MCP.AvatarImage> avatarImageList = new List<MCP.AvatarImage>();
    /// <summary>
    /// Visual pieces of one avatar as produced by StaticSpriteSheet: a background texture, the
    /// sheet texture holding the figure, the texture-coordinate rect of the figure within that
    /// sheet, and its tint.
    /// </summary>
    public class SpriteTex
    {
        public Texture avatarImage;
        public Texture avatarBackground;
        public Rect avatarRect;
        public Color avatarColor;
    }

    /// <summary>
    /// The avatar look currently shown in the left panel. It stays empty, and so draws nothing,
    /// until UpdateAvatar fills it.
    /// </summary>
    SpriteTex tempSpriteTex = new SpriteTex();

    public Store_Entry[] store_Entries;
    public Store_Entry selectedEntry;

    /// <summary>
    /// Set for each avatar shop item while drawing, to tell whether it lies near enough to the
    /// visible scroll window to draw.
    /// </summary>
    private bool zingerOnScreen;
    /// <summary>
    /// true means no popup. A failed purchase sets it false, and DrawPopups shows the
    /// not-enough-ZingBits box until DoPopUpBox returns true.
    /// </summary>
    private bool notEnoughZingbitsTripped = true;
    public bool purchasePopUpTripped = true;

    bool canSelectAvatar;

    static Dictionary<string, int> rt;
    /// <summary>
    /// Init runs first, and the first store entry is picked before its items are given sprites, so
    /// store_Entries must hold at least one entry.
    /// </summary>
    void Start()
    {
        Init();
        // Only the items of this first entry get a SpriteTex below; the avatar list draws a
        // picture only for items whose spriteTex is non-null.
        selectedEntry = store_Entries[0];

        // The "as Texture" casts give null when the resource is missing or not a Texture, and the
        // draw calls then receive null.
        helpIcon = (Texture)Resources.Load("Graphs/insightchart_help") as Texture;
        storeSplitter = (Texture)Resources.Load("Graphs/whitebg") as Texture;
		zingbitIcon = (Texture)Resources.Load("GUI/zingbit_icon") as Texture;

        leftArrowTex = (Texture)Resources.Load("GUI/NewGUI/arrow2_left") as Texture;
        rightArrowTex = (Texture)Resources.Load("GUI/NewGUI/arrow2_right") as Texture;

        foreach (Store_Item si in selectedEntry.entry_items)
        {
            si.spriteTex = new SpriteTex();
            // Random.Range with int arguments excludes the upper bound, so shop previews get a
            // tint from 0..4, while the edit arrows allow 0..5.
            si.spriteTex = GetTextureFromSheet(si.index.x, si.index.y, UnityEngine.Random.Range(0, 5), selectedEntry.textureSheet, ref si.spriteTex);
        }

        // memberProfile is set only here, so the later "memberProfile != null" block runs only
        // when MCP.userInfo and its profile both exist.
        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null)
        {
            memberProfile = MCP.userInfo.memberProfile;
        }

        // With a profile present, items the user already owns are hidden from the shop before
        // anything is drawn.
        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null)
        {
            Debug.Log("Getting user inventory from MCP");
            inventory = MCP.userInfo.memberProfile.myInventory;
            if (inventory != null)
            {
                Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: " + inventory.games.Count + ", Music count: " + inventory.music.Count);

                UpdateShopFromInventory();
            }

            if (MCP.userInfo.isTrial == "1")
            {
                demoOrTrial = true;
            }
        }
        else
        {
            // With no profile, an empty inventory is used so the shop shows every item and Save
            // skips the addon update because memberProfile handling never ran.
            inventory = new MCP.Inventory();
            Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: " + inventory.games.Count + ", Music count: " + inventory.music.Count);
        }

        if (memberProfile != null)
        {
            // Takes the inventory reference again from memberProfile, which at this point is the
            // same myInventory read above.
            inventory = memberProfile.myInventory;
            int cnt = 0;
            if (inventory != null)
            {
                // First pass replaces null strings so the string comparisons and
                // int.Parse(addonIndex) below, and the same parse on Save, get "0" or an empty
                // string instead of null.
                foreach (MCP.MyProfileAddons mpa in inventory.profileAddons)
                {
                    if (mpa.bought == null)
                    {
                        mpa.bought = "0";
                    }

                    if (mpa.name == null)
                    {
                        mpa.name = string.Empty;
                    }

                    if (mpa.showing == null)
                    {
                        mpa.showing = "0";
                    }

                    if (mpa.content == null)
                    {
                        mpa.content = string.Empty;
                    }

                    if (mpa.addonIndex == null)
                    {
                        mpa.addonIndex = "0";
                    }

                    if (mpa.unlocked == null)
                    {
                        mpa.unlocked = "0";
                    }
                }

                // Second pass counts bought addons and copies each addon into local fields by
                // addonIndex: 1 favorite food, 2 birthday, 3 dream for future. Index 4 and any
                // other index are left alone.
                foreach (MCP.MyProfileAddons prof in inventory.profileAddons)
                {
                    if (prof.bought == "1")
                        cnt++;

                    switch (int.Parse(prof.addonIndex))
                    {
                        case 1:
                            favFoodBought = prof.bought == "1" ? true : false;
                            showFavoriteFood = prof.showing == "1" ? true : false;
                            favoriteFood = prof.content;
                            if (favoriteFood == null)
                                favoriteFood = string.Empty;
                            break;
                        case 2:
                            horoscopesBought = prof.bought == "1" ? true : false;
                            showHoroscope = prof.showing == "1" ? true : false;
                            // Content "12.MAR" splits on '.' into ["12", "MAR"], giving
                            // birthdayDay "12" and birthdayMonth "MAR". Empty or null content
                            // keeps the defaults "1" and "JAN".
                            string d = prof.content;

                            string[] splitter = new string[] { string.Empty, string.Empty };
                            if (d != string.Empty && d != null)
                            {
                                splitter = d.Split('.');
                                birthdayDay = splitter[0];
                                birthdayMonth = splitter[1];

                            }
                            break;
                        case 3:
                            dreamBought = prof.bought == "1" ? true : false;
                            showDreamForFuture = prof.showing == "1" ? true : false;
                            dreamForFuture = prof.content;
                            if (dreamForFuture == null)
                                dreamForFuture = string.Empty;
                            break;
                        case 4:
                            break;
                    }
                }
                // From here avatarList and inventory.avatars are the same list object.
                avatarList = inventory.avatars;
            }

            // ------------ achievement AWARD -------
            if (cnt > 0)
                ProcessAchievement(12);
            // One bought addon awards map day 12; two or more also award map day 57. For example,
            // cnt 2 calls ProcessAchievement twice, and cnt 0 calls neither.
            if (cnt > 1)
                ProcessAchievement(57);

            // The avatar tint starts from the saved profile image color, or stays 0 if there is
            // none.
            if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.profileImage != null)
                colorIndex = MCP.userInfo.memberProfile.profileImage.indexColor;

            tempSpriteTex = new SpriteTex();

            // Both "Avatar" and "Player" spellings count as already owning the male or female
            // default.
            bool hasMaleAvatar = false, hasFemaleAvatar = false;
            foreach (MCP.MyAvatar ma in avatarList)
            {
                if (ma.name == "Male Avatar" || ma.name == "Male Player")
                    hasMaleAvatar = true;

                if (ma.name == "Female Avatar" || ma.name == "Female Player")
                    hasFemaleAvatar = true;
            }

            // The defaults use sheet 1 with tint 0, the male at cell (0,0) and the female at cell
            // (1,0). They are added to the shared list, so they also appear in inventory.avatars.
            if (!hasMaleAvatar)
            {
                MCP.MyAvatar maleAvatar = new MCP.MyAvatar();
                maleAvatar.indexColor = 0;
                maleAvatar.indexX = 0;
                maleAvatar.indexY = 0;
                maleAvatar.name = "Male Avatar";
                maleAvatar.sheetIndex = 1;
                avatarList.Add(maleAvatar);
            }

            if (!hasFemaleAvatar)
            {
                MCP.MyAvatar femaleAvatar = new MCP.MyAvatar();
                femaleAvatar.indexColor = 0;
                femaleAvatar.indexX = 1;
                femaleAvatar.indexY = 0;
                femaleAvatar.name = "Female Avatar";
                femaleAvatar.sheetIndex = 1;
                avatarList.Add(femaleAvatar);
            }

            // Selects the avatar whose cell matches MCP.userInfo.myAvatar; if several match, the
            // last one wins because the loop does not stop. With no match avatarIndex stays 0 and
            // tempSpriteTex stays empty, so the left panel shows no avatar until an arrow is
            // pressed.
            for (int i = 0; i < avatarList.Count; i++)
            {
                if (MCP.userInfo.myAvatar != null && avatarList[i].indexX == MCP.userInfo.myAvatar.indexX && avatarList[i].indexY == MCP.userInfo.myAvatar.indexY)
                {
                    avatarIndex = i;
                    UpdateAvatar(avatarIndex, avatarList, colorIndex, ref tempSpriteTex);
                }
            }
        }

        // Fills the star sign data that SetUserStarSign in the edit view and in DoStarSign look
        // things up in.
        StarSigns.PopulateStarSigns();
    }

    /// <summary>
    /// Marks one map-achievement day complete and uploads the achievements. The day is found by
    /// comparing its dayIndex string with the number as text, for example "12".
    /// </summary>
    private void ProcessAchievement(int dayToAward)
    {
        bool update = false;
        MCP.MapDay thisDay = new MCP.MapDay();
        // If no day matches, or the list is null, thisDay stays a new MapDay that is not in the
        // list, so marking it changes nothing stored in the profile.
        if (MCP.userInfo.memberProfile.newMapAchievements != null)
        foreach (MCP.MapDay md in MCP.userInfo.memberProfile.newMapAchievements.mapDays)
        {
            if (md.dayIndex == dayToAward.ToString())
            {
                thisDay = md;
                break;
            }
        }

        // Only a day still at "0" is flipped. A day already "1" leaves update false, so running
        // Start again does not send the same award twice.
        if (thisDay.completed == "0")
        {
            thisDay.completed = "1";
            update = true;
        }

        // The upload coroutine starts only after a change and only when the achievement list
        // exists and is not empty.
        if (update && MCP.userInfo.memberProfile.newMapAchievements != null && MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count != 0)
            StartCoroutine(MCP.UpdateMapAchievements());
    }


    /// <summary>
    /// In the tutorial the scroll positions are pinned to the top; otherwise touch drags are
    /// applied to every scroll region each frame, whichever view or tab is showing.
    /// </summary>
    void Update()
    {
        if (MCP.isTutorial)
        {
            scrollPosition = Vector2.zero;
            avatarScrollPos = Vector2.zero;
        }
        else
        {
            // Because the avatar and additions regions share rightPanelProf, one drag on the right
            // panel moves both of their positions, not just the visible tab's.
            HandleTouchRects(rightPanelProf, ref avatarScrollTime, ref avatarScrollVel, ref avatarScrollPos);
            HandleTouchRects(rightPanelProf, ref additionsScrollTime, ref additionsScrollVel, ref additionsScrollPos);
            HandleTouchRects(leftPanelProf, ref profileScrollTime, ref profileScrollVel, ref profileScrollPos);
            HandleTouchRects(leftPanelProf, ref editScrollTime, ref editScrollVel, ref editScrollPos);
        }
    }

    /// <summary>
    /// Only sets the GUI skin. DrawProfile and DrawPopups, which do the drawing, are not called
    /// from here.
    /// </summary>
    public override void DoGUI()
    {
        GUI.skin = skin;
    }

    /// <summary>
    /// Shows the not-enough-ZingBits box while the flag is false. The flag becomes true again once
    /// DoPopUpBox returns true.
    /// </summary>
    public void DrawPopups()
    {
        if ((!notEnoughZingbitsTripped) && DoPopUpBox(MCP.Text(516), "You do not have enough ZingBits to purchase the item.", PopUpType.notenoughzingbits))
        {
            notEnoughZingbitsTripped = true;
        }

    }

    /// <summary>
    /// Copies the chosen tint and the selected avatar's cell, name and sheet into the profile
    /// image, and its cell into myAvatar, so the choice outlives the screen. Both copies read
    /// avatarList[avatarIndex].
    /// </summary>
    public void OnDestroy()
    {
        if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.profileImage != null)
        {
            MCP.userInfo.memberProfile.profileImage.indexColor = colorIndex;
            MCP.userInfo.memberProfile.profileImage.indexX = avatarList[avatarIndex].indexX;
            MCP.userInfo.memberProfile.profileImage.indexY = avatarList[avatarIndex].indexY;
            MCP.userInfo.memberProfile.profileImage.name = avatarList[avatarIndex].name;
            MCP.userInfo.memberProfile.profileImage.sheetIndex = avatarList[avatarIndex].sheetIndex;
        }

        if (MCP.userInfo != null && MCP.userInfo.myAvatar != null && avatarList[avatarIndex] != null)
        {
            MCP.userInfo.myAvatar.indexX = avatarList[avatarIndex].indexX;
            MCP.userInfo.myAvatar.indexY = avatarList[avatarIndex].indexY;
        }
    }

    /// <summary>
    /// Profile Page
    /// </summary>
    /// <param name="bottomPanel"></param>
    /// <param name="leftPanel"></param>
    /// <param name="rightPanel"></param>
    /// <param name="singlePanel"></param>
    public void DrawProfile(Rect bottomPanel, Rect leftPanel, Rect rightPanel, Rect singlePanel, GameObject avatarPrefab)
    {
        // The rects are kept for Update's touch handling of the next frame.
        rightPanelProf = rightPanel;
        leftPanelProf = leftPanel;

        GUI.skin.label.alignment = TextAnchor.UpperLeft;

        GUI.BeginGroup(leftPanel);
        GUI.Box(new Rect(leftPanel.x, leftPanel.y, leftPanel.width, leftPanel.height), string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

        // Position and size of the hint line at the top of the left panel, scaled from the panel
        // sizes; the label height comes from the style's measured size of the hint text.
        float mtPX = leftPanel.width * 0.09f;
        float mtPY = singlePanel.height * 0.06f;
        float mtPW = singlePanel.width * 0.7f;
        float len = GUI.skin.GetStyle("SmallLabelLeftCyan").CalcSize(new GUIContent("Click on an item to edit")).y;
        GUI.Label(new Rect(mtPX, mtPY, mtPW, len), "Click on an item to edit.", MCP.isJunior ? "SmallLabelLeftWhite" : "SmallLabelLeftCyan");
        GUI.DrawTexture(new Rect(leftPanel.width * 0.05f, singlePanel.height * 0.055f, singlePanel.width * 0.07f, singlePanel.width * 0.07f), helpIcon);

        // Profile view: read-only rows laid out top to bottom with offsetY. Each row has a
        // transparent button over it that switches to the edit view, except in the tutorial.
        if (internalState == InternalState.profile)
        {
            GUI.color = MCP.isJunior ? Color.white : new Color(0.2f, 0.66f, 1, 1);
            // In the tutorial the stored scroll position is passed in but the result is thrown
            // away, so the user cannot scroll this view.
            if (MCP.isTutorial)
            {
                GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.2f, leftPanel.width * 0.95f, leftPanel.height * 0.75f), profileScrollPos, new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.2f, leftPanel.width * 0.9f, offsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            else
            {
                // The content height is offsetY as it was left by the previous pass, because this
                // pass has not laid out its rows yet.
                profileScrollPos = GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.2f, leftPanel.width * 0.95f, leftPanel.height * 0.75f), profileScrollPos, new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.2f, leftPanel.width * 0.9f, offsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            GUI.color = Color.white;

            if (MCP.userInfo != null)
            {
                // Rows start 20% down the left panel, beside the avatar picture.
                offsetY = leftPanel.height * 0.20f;

                if (tempSpriteTex != null)
                {
                    // The avatar is drawn at half of the given size, so it takes the top-left 0.35
                    // of the panel width, and the text rows begin at 0.35 of the width to its
                    // right.
                    DrawAvatarList(0, singlePanel.height * 0.16f, leftPanel.width * 0.7f, leftPanel.width * 0.7f, tempSpriteTex.avatarBackground, tempSpriteTex.avatarImage, tempSpriteTex.avatarRect, tempSpriteTex.avatarColor);
                }

                // DoButton is drawn and evaluated before the tutorial check, so the button exists
                // in the tutorial but its click is ignored.
                if (DoButton(new Rect(0, singlePanel.height * 0.145f, leftPanel.width * 0.7f, leftPanel.width * 0.7f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                {
                    internalState = InternalState.edit;
                }

                if (MCP.userInfo != null && MCP.userInfo.firstName != null && MCP.userInfo.lastName != null)
                {
                    GUI.Label(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width * 0.8f, leftPanel.height * 0.075f), MCP.Text(403), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    GUI.Label(new Rect(leftPanel.width * 0.55f, offsetY, singlePanel.width * 0.8f, GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(MCP.userInfo.firstName + " " + MCP.userInfo.lastName), singlePanel.width * 0.8f)), MCP.userInfo.firstName + " " + MCP.userInfo.lastName, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    if (DoButton(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }

                    // Moves the cursor down by the wrapped height of the name plus a 2% gap, so a
                    // long name that wraps pushes the following rows down.
                    offsetY += GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(MCP.userInfo.firstName + " " + MCP.userInfo.lastName), singlePanel.width * 0.8f) + leftPanel.height * 0.02f;
                }

                if (MCP.userInfo != null && MCP.userInfo.username != null)
                {
                    GUI.Label(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width * 0.8f, leftPanel.height * 0.1f), MCP.Text(404), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    GUI.Label(new Rect(leftPanel.width * 0.55f, offsetY, singlePanel.width * 0.8f, GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(MCP.userInfo.username), singlePanel.width * 0.8f)), MCP.userInfo.username, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    if (DoButton(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }
                    offsetY += GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(MCP.userInfo.username), singlePanel.width * 0.8f) + leftPanel.height * 0.02f;
                }

                // Once the cursor passes 70% of the panel height the rows are below the avatar, so
                // they move to the 5% left margin. For example, with a 1000-pixel panel and
                // offsetY 720, xPos becomes 0.05 of the width.
                float xPos = leftPanel.width * 0.35f;
                if (offsetY > leftPanel.height * 0.70f)
                {
                    xPos = leftPanel.width * 0.05f;
                }

                if (MCP.userInfo != null)
                {
                    GUI.Label(new Rect(xPos, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Zing Day:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    // Shows currentZingDay plus one, so a stored 0 is shown as 1.
                    GUI.Label(new Rect(xPos + leftPanel.width * 0.2f, offsetY, singlePanel.width, leftPanel.height * 0.1f), (MCP.userInfo.currentZingDay + 1).ToString(), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    if (DoButton(new Rect(xPos, offsetY, singlePanel.width, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }
                    offsetY += leftPanel.height * 0.1f;
                }

                xPos = leftPanel.width * 0.35f;
                if (offsetY > leftPanel.height * 0.7f)
                {
                    xPos = leftPanel.width * 0.05f;
                }

                if (MCP.userInfo != null)
                {
                    GUI.Label(new Rect(xPos, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Zing Start:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    // The format string gives day/month/year, for example 07/03/2024, when created
                    // holds a DateTime.
                    string createdDateString = string.Format("{0:dd/MM/yyyy}", MCP.userInfo.created);
                    GUI.Label(new Rect(xPos + leftPanel.width * 0.2f, offsetY, singlePanel.width, leftPanel.height * 0.1f), createdDateString, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    if (DoButton(new Rect(xPos, offsetY, singlePanel.width, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }
                    offsetY += leftPanel.height * 0.1f;
                }

                // Focus Areas and everything after always start at or below 70% of the panel
                // height, clear of the avatar.
                if (offsetY < leftPanel.height * 0.7f)
                {
                    offsetY = leftPanel.height * 0.7f;
                }

                if (MCP.userInfo != null)
                {
                    // "Life" always comes first, and commas in courseName get a space after them.
                    // For example, "Sleep,Diet" gives "Life, Sleep, Diet".
                    string flow = "Life";
                    if (MCP.userInfo.courseName != null && MCP.userInfo.courseName != string.Empty)
                    {
                        flow += (", " + MCP.userInfo.courseName.Replace(",", ", "));
                    }
                    GUI.Label(new Rect(leftPanel.width * 0.05f, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Focus Areas:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    GUI.skin.label.wordWrap = true;
                    // The label box is at least 10% of the panel height and grows to the wrapped
                    // text height measured at 60% of the panel width.
                    float maxLen = leftPanel.height * 0.1f;
                    if (GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(flow), leftPanel.width * 0.6f) > maxLen)
                    {
                        maxLen = GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(flow), leftPanel.width * 0.6f);
                    }
                    GUI.Label(new Rect(leftPanel.width * 0.375f, offsetY, leftPanel.width * 0.575f, maxLen), flow, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                    if (DoButton(new Rect(leftPanel.width * 0.375f, offsetY, leftPanel.width * 0.575f, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }

                    // Advances by the measured text height plus a 2.5% gap.
                    offsetY += (GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(flow), leftPanel.width * 0.6f) + leftPanel.height * 0.025f);
                    GUI.skin.label.wordWrap = false;
                }

                // This row depends only on showDreamForFuture, while the favorite food row also
                // needs favFoodBought.
                if (showDreamForFuture)
                {
                    GUI.Label(new Rect(leftPanel.width * 0.05f, offsetY, leftPanel.width * 0.4f, leftPanel.height * 0.1f), MCP.Text(411) + " ", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    float maxLen = leftPanel.height * 0.1f;
                    if (GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(dreamForFuture), leftPanel.width * 0.6f) > maxLen)
                    {
                        maxLen = GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(dreamForFuture), leftPanel.width * 0.6f);
                    }

                    // The style object is shared through the skin, so its alignment is saved,
                    // forced to upper-left for the dream text and put back. Otherwise every later
                    // label using that style would be drawn upper-left.
                    var col = skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").alignment;
                    skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").alignment = TextAnchor.UpperLeft;

                    GUI.Label(new Rect(leftPanel.width * 0.375f, offsetY, leftPanel.width * 0.575f, maxLen), dreamForFuture, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").alignment = col;

                    // Advances by the text height plus 2.5%, or by 10% of the panel height when
                    // that would be less.
                    if (GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(dreamForFuture), leftPanel.width * 0.6f) + leftPanel.height * 0.025f > leftPanel.height * 0.1f)
                    {
                        offsetY += GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(dreamForFuture), leftPanel.width * 0.6f) + leftPanel.height * 0.025f;
                    }
                    else
                    {
                        offsetY += leftPanel.height * 0.1f;
                    }
                    if (DoButton(new Rect(leftPanel.width * 0.05f, offsetY, leftPanel.width * 0.9f, leftPanel.height * 0.1f), string.Empty, "TransparentButton") && !MCP.isTutorial)
                    {
                        internalState = InternalState.edit;
                    }
                }

                // When the horoscope addon is bought and shown, the profile view draws nothing for
                // it.
                if (horoscopesBought && showHoroscope)
                {

                }

                // Same label-and-height pattern as the dream row: at least 10% of the panel
                // height, more if the text wraps.
                if (favFoodBought && showFavoriteFood)
                {
                    GUI.Label(new Rect(leftPanel.width * 0.05f, offsetY, leftPanel.width * 0.4f, leftPanel.height * 0.1f), MCP.Text(410), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    float maxLen = leftPanel.height * 0.1f;
                    if (GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(favoriteFood), leftPanel.width * 0.6f) > maxLen)
                    {
                        maxLen = GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(favoriteFood), leftPanel.width * 0.6f);
                    }
                    GUI.Label(new Rect(leftPanel.width * 0.375f, offsetY, leftPanel.width * 0.575f, maxLen), favoriteFood, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    if (GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(favoriteFood), leftPanel.width * 0.6f) > leftPanel.height * 0.1)
                    {
                        offsetY += GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(favoriteFood), leftPanel.width * 0.6f);
                    }
                    else
                    {
                        offsetY += leftPanel.height * 0.1f;
                    }
                }
            }

            // Closes whichever BeginScrollView call the profile branch opened, tutorial or not.
            GUI.EndScrollView();
        }
        else if (internalState == InternalState.edit)
        {
            GUI.color = MCP.isJunior ? Color.white : new Color(0.2f, 0.66f, 1, 1);
            // The content height is the larger of the text cursor and the checkbox cursor from the
            // last pass, plus a 20% margin, so the lowest field or checkbox can be scrolled into
            // view.
            editScrollPos = GUI.BeginScrollView(new Rect(leftPanel.width * 0.05f, leftPanel.height * 0.2f, leftPanel.width * 0.935f, leftPanel.height * 0.75f), editScrollPos, new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.2f, leftPanel.width * 0.9f, (offsetY > checkBoxOffset ? offsetY : checkBoxOffset) + leftPanel.height * 0.2f), "HorizontalScrollbarWhite", "VerticalScrollbarWhite");
            GUI.color = Color.white;

            if (tempSpriteTex != null)
            {
                // The preview sits between the arrows, at 0.285 of the panel width and 0.3 of its
                // height.
                DrawAvatarList(leftPanel.width * 0.285f, leftPanel.height * AVATAR_BUTTON_WAIT_TIME, leftPanel.width * 0.7f, leftPanel.width * 0.7f, tempSpriteTex.avatarBackground, tempSpriteTex.avatarImage, tempSpriteTex.avatarRect, tempSpriteTex.avatarColor);
            }

            // ------------------ avatar area -----------------
            
            // label title
            GUI.Label(new Rect(leftPanel.width * 0.04f, leftPanel.height * 0.225f, leftPanel.width * 0.4f, leftPanel.height * 0.1f), "Profile Avatar:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
            
            // 2 x buttons
            GUI.color = colorZingMagenta;

            // The debounce timer counts down only while the edit view is drawn. Once it reaches
            // zero, any avatar or color arrow is accepted; each accepted press sets the timer back
            // to 0.3 seconds and blocks further presses.
            if (avatarSelectTimer <= 0.0f)
                canSelectAvatar = true;
            else
                avatarSelectTimer -= Time.deltaTime;

            // Next avatar, wrapping to the first. With 4 avatars, index 3 becomes 4, which is past
            // Count-1, so it wraps to 0.
            if (DoButton(new Rect(leftPanel.width * 0.665f, leftPanel.height * AVATAR_BUTTON_WAIT_TIME, leftPanel.width * 0.15f, leftPanel.height * 0.15f), rightArrowTex, "TransparentButton") && canSelectAvatar)
            {
                avatarSelectTimer = AVATAR_BUTTON_WAIT_TIME;
                canSelectAvatar = false;
                avatarIndex++;
                if (avatarIndex > avatarList.Count - 1)
                {
                    avatarIndex = 0;
                }
                UpdateAvatar(avatarIndex, avatarList, colorIndex, ref tempSpriteTex);
            }

            // Previous avatar, wrapping to the last. Index 0 becomes -1, which wraps to Count-1.
            if (DoButton(new Rect(leftPanel.width * 0.1f, leftPanel.height * AVATAR_BUTTON_WAIT_TIME, leftPanel.width * 0.15f, leftPanel.height * 0.15f), leftArrowTex, "TransparentButton") && canSelectAvatar)
            {
                avatarSelectTimer = AVATAR_BUTTON_WAIT_TIME;
                canSelectAvatar = false;
                avatarIndex--;
                if (avatarIndex < 0)
                {
                    avatarIndex = avatarList.Count - 1;
                }
                UpdateAvatar(avatarIndex, avatarList, colorIndex, ref tempSpriteTex);
            }

            // ------------------ colors ---
            GUI.color = Color.white;
            // label title
            GUI.Label(new Rect(leftPanel.width * 0.04f, leftPanel.height * 0.5f, leftPanel.width * 0.4f, leftPanel.height * 0.1f), "Avatar Color:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

            // 2 x buttons
            GUI.color = colorZingMagenta;
            // The color arrows are repeat buttons, so holding one steps the tint once per debounce
            // period. Tints run 0..5: 5 goes to 0 here and 0 goes to 5 on the left arrow.
            if (DoRepeatButton(new Rect(leftPanel.width * 0.665f, leftPanel.height * 0.6f, leftPanel.width * 0.15f, leftPanel.height * 0.15f), rightArrowTex, "TransparentButton") && canSelectAvatar)
            {
                avatarSelectTimer = AVATAR_BUTTON_WAIT_TIME;
                canSelectAvatar = false;
                colorIndex++;
                if (colorIndex > 5)
                {
                    colorIndex = 0;
                }
                UpdateAvatar(avatarIndex, avatarList, colorIndex, ref tempSpriteTex);
            }

            if (DoRepeatButton(new Rect(leftPanel.width * 0.1f, leftPanel.height * 0.6f, leftPanel.width * 0.15f, leftPanel.height * 0.15f), leftArrowTex, "TransparentButton") && canSelectAvatar)
            {
                avatarSelectTimer = AVATAR_BUTTON_WAIT_TIME;
                canSelectAvatar = false;
                colorIndex--;
                if (colorIndex < 0)
                {
                    colorIndex = 5;
                }
                UpdateAvatar(avatarIndex, avatarList, colorIndex, ref tempSpriteTex);
            }

            GUI.color = Color.white;

            // ---------------- personality -------------------------
            offsetY = leftPanel.height * 0.85f;

            // label bday
            GUI.Label(new Rect(leftPanel.width * 0.04f, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Birthday:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

            // text fields
            birthdayDay = GUI.TextField(new Rect(leftPanel.width * 0.6f, offsetY, singlePanel.width * 0.225f, leftPanel.height * 0.075f), birthdayDay, "MainInput");
            // The edit form starts at 85% of the panel height. The month is shown upper-cased and
            // capped at 3 characters by TextField, and the day field has no length cap.
            birthdayMonth = GUI.TextField(new Rect(leftPanel.width * 0.75f, offsetY, singlePanel.width * 0.31f, leftPanel.height * 0.075f), birthdayMonth.ToUpper(), 3, "MainInput");
            // Fields go 20% lower, and the checkbox column starts 2% below that, on the left side
            // of the panel.
            offsetY += leftPanel.height * 0.2f;

            checkBoxOffset = offsetY + leftPanel.height * 0.02f;

            // ensure bday is set properly
            int tryday = 0;
            // An empty day is left alone while the user types. Otherwise "45" becomes "31", and
            // "0" or non-numeric text such as "ab" (TryParse leaves tryday 0) becomes "1".
            if (birthdayDay.Length > 0)
            {
                int.TryParse(birthdayDay, out tryday);
                if (tryday > 31)
                {
                    birthdayDay = "31";
                }
                if (tryday < 1)
                {
                    birthdayDay = "1";
                }
            }
            // The month is checked only once it has three letters, so partial input like "MA"
            // survives while typing, but "XYZ" becomes "JAN".
            if (birthdayMonth.Length >= 3 && !IsMonthValid(birthdayMonth.ToUpper()))
            {
                birthdayMonth = "JAN";
            }

            // The star sign is recalculated, and the Debug.Log written, on every GUI pass while
            // the horoscope is bought and shown.
            if (horoscopesBought && showHoroscope)
            {
                StarSigns.SetUserStarSign(birthdayDay, birthdayMonth);

                Debug.Log("Day= " + birthdayDay + "Month= " + birthdayMonth + "StarSign= " + (StarSigns.currentStartSign != null ? StarSigns.currentStartSign.latin : string.Empty));

                GUI.Label(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Horoscope: ", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                // The Latin sign name is shown only when the month is a real month and a sign was
                // found.
                if (IsMonthValid(birthdayMonth.ToUpper()) && StarSigns.currentStartSign != null)
                {
                    float maxLen = leftPanel.height * 0.1f;
                    if (GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(StarSigns.currentStartSign.latin), leftPanel.width * 0.6f) > maxLen)
                    {
                        maxLen = GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(StarSigns.currentStartSign.latin), leftPanel.width * 0.6f);
                    }
                    GUI.Label(new Rect(leftPanel.width * 0.55f, offsetY, leftPanel.width * 0.3f, maxLen), StarSigns.currentStartSign.latin, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                }

                offsetY += leftPanel.height * 0.1f;
            }
            else if (horoscopesBought)
            {
                // A bought but hidden horoscope still takes a 10% row, so the rows below keep
                // their positions when it is toggled.
                offsetY += leftPanel.height * 0.1f;
            }

            if (favFoodBought && showFavoriteFood)
            {
                GUI.Label(new Rect(leftPanel.width * 0.35f, offsetY, leftPanel.width * 0.4f, leftPanel.height * 0.1f), MCP.Text(410) + " ", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                // Favorite food is edited in place and capped at 24 characters.
                favoriteFood = GUI.TextArea(new Rect(leftPanel.width * 0.6f, offsetY, leftPanel.width * 0.3f, leftPanel.height * 0.075f), favoriteFood, 24, "MainInput");

                offsetY += leftPanel.height * 0.1f;
            }
            else if (favFoodBought)
            {
                offsetY += leftPanel.height * 0.1f;
            }

            if (dreamBought && showDreamForFuture)
            {
                GUI.Label(new Rect(leftPanel.width * 0.35f, offsetY, singlePanel.width, leftPanel.height * 0.1f), "Dream for Future:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                offsetY += leftPanel.height * 0.1f;

                var col = skin.GetStyle("MainInput").alignment;
                skin.GetStyle("MainInput").alignment = TextAnchor.UpperLeft;
                // The dream field is capped at 255 characters and drawn upper-left. The shared
                // MainInput alignment is put back afterwards so other inputs are not affected.
                dreamForFuture = GUI.TextField(new Rect(leftPanel.width * 0.35f, offsetY, leftPanel.width * 0.55f, leftPanel.height * 0.3f), dreamForFuture, 255, "MainInput");
                skin.GetStyle("MainInput").alignment = col;

                offsetY += leftPanel.height * 0.3f;
            }
            else if (dreamBought)
            {
                // A hidden dream reserves 40% of the panel height: its 10% label row plus its 30%
                // field.
                offsetY += leftPanel.height * 0.4f;
            }

            if (horoscopesBought) // show horoscopes
            {
                // The show checkboxes stack down the left column from checkBoxOffset in the order
                // horoscope, food, dream, stats, 10% each. Their values are only held locally
                // until Save writes them out.
                showHoroscope = DoCheckBox(new Rect(leftPanel.width * 0.05f, checkBoxOffset, leftPanel.width * 0.1f, leftPanel.height * 0.1f), showHoroscope, string.Empty);
                GUI.Label(new Rect(leftPanel.width * 0.1f, checkBoxOffset + leftPanel.height * 0.04f - (GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(418)), leftPanel.width * 0.25f) * 0.5f), leftPanel.width * 0.25f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(418)), leftPanel.width * 0.25f)), MCP.Text(418), MCP.isJunior ? "SmallLabelLeftWhite" : "SmallLabelLeft");
                checkBoxOffset += leftPanel.height * 0.1f;
            }

            if (favFoodBought) // show favorite food
            {
                showFavoriteFood = DoCheckBox(new Rect(leftPanel.width * 0.05f, checkBoxOffset, leftPanel.width * 0.1f, leftPanel.height * 0.1f), showFavoriteFood, string.Empty);
                GUI.Label(new Rect(leftPanel.width * 0.1f, checkBoxOffset + leftPanel.height * 0.04f - (GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(417)), leftPanel.width * 0.25f) * 0.5f), leftPanel.width * 0.25f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(417)), leftPanel.width * 0.25f)), MCP.Text(417), MCP.isJunior ? "SmallLabelLeftWhite" : "SmallLabelLeft");
                checkBoxOffset += leftPanel.height * 0.1f;
            }

            if (dreamBought) // show dream for future
            {
                // Word wrap on SmallLabelLeft is saved, turned on for the dream checkbox label and
                // restored. The offset after this box advances by that label's wrapped height
                // instead of a fixed 10%.
                var wwrap = GUI.skin.GetStyle("SmallLabelLeft").wordWrap;
                GUI.skin.GetStyle("SmallLabelLeft").wordWrap = true;
                showDreamForFuture = DoCheckBox(new Rect(leftPanel.width * 0.05f, checkBoxOffset, leftPanel.width * 0.1f, leftPanel.height * 0.1f), showDreamForFuture, string.Empty);
                GUI.Label(new Rect(leftPanel.width * 0.1f, checkBoxOffset + leftPanel.height * 0.04f - (GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(419)), leftPanel.width * 0.25f) * 0.5f), leftPanel.width * 0.25f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(419)), leftPanel.width * 0.25f)), MCP.Text(419), MCP.isJunior ? "SmallLabelLeftWhite" : "SmallLabelLeft");
                checkBoxOffset += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(419)), leftPanel.width * 0.25f);
                GUI.skin.GetStyle("SmallLabelLeft").wordWrap = wwrap;
            }

            if (statsBought)
            {
                showStats = DoCheckBox(new Rect(leftPanel.width * 0.05f, checkBoxOffset, leftPanel.width * 0.1f, leftPanel.height * 0.1f), showStats, string.Empty);
                GUI.Label(new Rect(leftPanel.width * 0.115f, checkBoxOffset + leftPanel.height * 0.005f, leftPanel.width * 0.2f, leftPanel.height * 0.2f), MCP.Text(420), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                checkBoxOffset += leftPanel.height * 0.1f;
            }

            GUI.EndScrollView();
        }

        if (internalState == InternalState.edit)
        {
            // Save returns to the profile view and writes showing flags and content back into
            // addons 1 to 3. Birthday is written as "day.month", the form Start splits on '.'. It
            // then starts the profile and prefs update coroutines. Without a user or inventory
            // only the view changes.
            if (DoButton(new Rect(leftPanel.width * 0.76f, leftPanel.height * 0.05f, leftPanel.width * 0.2f, leftPanel.height * 0.075f), "Save", "MainButton") && !MCP.isTutorial)
            {
                internalState = InternalState.profile;
                if (MCP.userInfo != null && inventory != null)
                {
                    foreach (MCP.MyProfileAddons mpa in inventory.profileAddons)
                    {
                        // int.Parse relies on Start having replaced a null addonIndex with "0";
                        // text that is not a number would throw here.
                        switch (int.Parse(mpa.addonIndex))
                        {
                            case 1:
                                mpa.showing = showFavoriteFood ? "1" : "0";
                                mpa.content = favoriteFood;
                                break;
                            case 2:
                                mpa.showing = showHoroscope ? "1" : "0";
                                mpa.content = birthdayDay + "." + birthdayMonth;
                                break;
                            case 3:
                                mpa.showing = showDreamForFuture ? "1" : "0";
                                mpa.content = dreamForFuture;
                                break;
                            case 4:
                                break;
                        }
                    }

                    StartCoroutine(MCP.UpdateMemberProfile(false));
                    StartCoroutine(MCP.UpdateMemberPrefs());
                }
              }
        }

        // Closes the left-panel group; the right panel below gets its own group with coordinates
        // relative to rightPanel.
        GUI.EndGroup();

        GUI.BeginGroup(rightPanel);
        GUI.Box(new Rect(0, 0, rightPanel.width, rightPanel.height), string.Empty, MCP.isJunior ? "BackPanelTransparent" : "BackPanel");

        GUI.Label(new Rect(singlePanel.width * 0.05f, singlePanel.width * 0.05f, singlePanel.width * 0.9f, singlePanel.height * 0.06f), "PROFILE SHOP", "Heading2Left");
        GUI.Label(new Rect(singlePanel.width * 0.05f, singlePanel.width * 0.1f + singlePanel.height * 0.03f, singlePanel.width * 0.5f, singlePanel.height * 0.06f), "ZingBits: ", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
        if (MCP.userInfo != null)
        {
            // zingBits is displayed as a string, and the coin icon is placed left of the
            // right-aligned number by subtracting that number's measured width.
            GUI.Label(new Rect(singlePanel.width * 0.35f, singlePanel.width * 0.1f + singlePanel.height * 0.03f, singlePanel.width * 0.5f, singlePanel.height * 0.06f), MCP.userInfo.zingBits, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelRight");
            GUI.DrawTexture(new Rect(singlePanel.width * 0.85f - GUI.skin.GetStyle("MainLabelRight").CalcSize(new GUIContent(MCP.userInfo.zingBits)).x - singlePanel.width * 0.1f, singlePanel.width * 0.1f + singlePanel.height * 0.025f, singlePanel.width * 0.1f, singlePanel.width * 0.1f), zingbitIcon);
        }

        // Shop lists start 27.5% down the panel.
        float cntY = 0.275f * singlePanel.height;
        int idx = 0;
        int cnt = 0;
        if (storeState == StoreState.avatars)
        {
            // In the tutorial both tab buttons are drawn at half alpha, and the Additions tab
            // ignores clicks.
            if (MCP.isTutorial)
            {
                GUI.color = new Color(1, 1, 1, 0.5f);
            }
            // Avatars is the active tab here, so its button does nothing when pressed.
            if (DoButton(new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.175f, singlePanel.width * 0.4f, singlePanel.height * 0.075f), "Avatars", "MainButtonMagenta"))
            {

            }
            if (DoButton(new Rect(singlePanel.width * 0.5f, singlePanel.height * 0.175f, singlePanel.width * 0.4f, singlePanel.height * 0.075f), "Additions", "MainButton") && !MCP.isTutorial)
            {
                storeState = StoreState.additions;
            }
            GUI.color = Color.white;

            GUI.color = MCP.isJunior ? Color.white : new Color(0.2f, 0.66f, 1, 1);
            if (MCP.isTutorial)
            {
                // As on the left, the tutorial passes the scroll position in but ignores the
                // result, so the shop cannot scroll.
                GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.9f, singlePanel.height * 0.7f), avatarScrollPos, new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.725f, avatarOffsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            else
            {
                avatarScrollPos = GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.9f, singlePanel.height * 0.7f), avatarScrollPos, new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.725f, avatarOffsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            }
            GUI.color = Color.white;

            // The cursor restarts on each pass, and its final value becomes the scroll content
            // height for the next pass.
            avatarOffsetY = singlePanel.height * 0.275f;
            foreach (Store_Entry se in store_Entries)
            {
                if (se.item_type == Item_Type.Avatar)
                {
                    foreach (Store_Item sitem in se.entry_items)
                    {
                        // Owned or locked items are skipped without advancing the cursor, so they
                        // take no space in the list.
                        if (!sitem.isVisible || sitem.isLocked)
                        {
                            cnt++;
                            continue;
                        }
                        zingerOnScreen = false;
                        // Only items near the scroll window are drawn: from 0.7 of the panel
                        // height above the scroll position to 0.7 of the height plus a quarter
                        // width below it. With scroll y 0, height 1000 and width 500, the band is
                        // -700 to 825. Items outside it still advance the cursor, so the content
                        // height stays the same.
                        if (avatarOffsetY > avatarScrollPos.y - singlePanel.height * 0.7f && avatarOffsetY < avatarScrollPos.y + singlePanel.height * 0.7f + (singlePanel.width * 0.25f))
                        {
                            zingerOnScreen = true;
                        }

                        if (zingerOnScreen)
                        {
                            if (sitem.spriteTex != null)
                            {
                                // The image is centered in the 0.25-width background: it is 0.14
                                // of the width, so it is inset by (0.25 - 0.14) / 2 = 0.055 of the
                                // width on each side, and tinted with the item's color.
                                GUI.DrawTexture(new Rect(singlePanel.width * 0.6f, avatarOffsetY, singlePanel.width * 0.25f, singlePanel.width * 0.25f), sitem.spriteTex.avatarBackground);
                                GUI.color = sitem.spriteTex.avatarColor;
                                GUI.DrawTextureWithTexCoords(new Rect(singlePanel.width * 0.6f + (singlePanel.width * 0.25f * 0.5f) - (singlePanel.width * 0.14f * 0.5f), avatarOffsetY + (singlePanel.width * 0.25f * 0.5f) - (singlePanel.width * 0.14f * 0.5f), singlePanel.width * 0.14f, singlePanel.width * 0.14f), sitem.spriteTex.avatarImage, sitem.spriteTex.avatarRect);
                            }
                            GUI.color = Color.white;
                        }
                        // Each avatar item uses 6% of the panel height before its BUY row, 13.5%
                        // for that row, and 2% after the splitter, which is 21.5% of the height
                        // per item.
                        avatarOffsetY += singlePanel.height * 0.06f;
                        if (zingerOnScreen)
                        {
                            if (MCP.isTutorial)
                            {
                                GUI.color = new Color(1, 1, 1, 0.5f);
                            }
                            if (DoButton(new Rect(singlePanel.width * 0.05f, avatarOffsetY, singlePanel.width * 0.3f, singlePanel.height * 0.075f), "BUY", "MainButton") && MCP.userInfo != null)
                            {
                                // zingBits is parsed from its string on each press. If the user
                                // can afford the item, the purchase is handed to ZingStore_Screen
                                // through MCP's static store fields (item indexer, name, and the
                                // purchased flag set false). Otherwise the not-enough popup flag
                                // is cleared so DrawPopups shows it.
                                if (int.Parse(MCP.userInfo.zingBits) >= sitem.cost)
                                {

                                    if (!MCP.isTutorial)
                                    {
                                        MCP.storeEntryIndex = sitem.indexer;
                                        MCP.storeItemName = sitem.name;
                                        MCP.storeItemPurchasedTripped = false;
                                        Debug.Log("MCP.storeItemName: " + MCP.storeItemName);
                                        Debug.Log("MCP.storeEntryIndex: " + MCP.storeEntryIndex);

                                        // The store fields are set before the menu loads, so
                                        // ZingStore_Screen can read which item was chosen.
                                        LoadMenu("ZingStore_Screen");
                                    }
                                }
                                else
                                {
                                    Debug.Log("You do not have enough zingbits to purchase: " + sitem.name);

                                    if (!MCP.isTutorial)
                                    {
                                        notEnoughZingbitsTripped = false;
                                    }
                                }
                            }
                            GUI.color = Color.white;
                            GUI.DrawTexture(new Rect(singlePanel.width * 0.375f, avatarOffsetY + singlePanel.height * 0.005f, singlePanel.width * 0.1f, singlePanel.width * 0.1f), zingbitIcon);
                            GUI.Label(new Rect(singlePanel.width * 0.485f, avatarOffsetY + singlePanel.height * 0.005f, GUI.skin.GetStyle(MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcSize(new GUIContent(sitem.cost.ToString())).x, singlePanel.width * 0.1f), sitem.cost.ToString(), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                        }

                        avatarOffsetY += singlePanel.height * 0.135f;

                        if (zingerOnScreen) // spacer
                        {
                            GUI.color = MCP.isJunior ? new Color(1f, 1f, 1f, 0.25f) : new Color(0.2666f, 0.2666f, 0.2666f, 0.25f);
                            // Splitter height is rounded to whole pixels so the thin line draws
                            // crisply.
                            GUI.DrawTexture(new Rect(singlePanel.width * 0.05f, avatarOffsetY, singlePanel.width * 0.775f, Mathf.RoundToInt(singlePanel.height * 0.005f)), storeSplitter);
                        }

                        avatarOffsetY += singlePanel.height * 0.02f;
                        GUI.color = Color.white;

                        cnt++;
                    }
                }

                idx++;
            }
            GUI.EndScrollView();
        }
        else if (storeState == StoreState.additions)
        {
            // Additions tab: shows only Misc entries. There is no on-screen culling here, so every
            // visible item is drawn on each pass.
            if (DoButton(new Rect(singlePanel.width * 0.05f, singlePanel.height * 0.175f, singlePanel.width * 0.4f, singlePanel.height * 0.075f), "Avatars", "MainButton"))
            {
                storeState = StoreState.avatars;
            };
            if (DoButton(new Rect(singlePanel.width * 0.5f, singlePanel.height * 0.175f, singlePanel.width * 0.4f, singlePanel.height * 0.075f), "Additions", "MainButtonMagenta"))
            {

            }
            cntY = 0.275f * singlePanel.height;
            // In junior mode the scrollbar tint is purple instead of the light blue used
            // elsewhere.
            GUI.color = MCP.isJunior ? new Color(0.53f, 0.0f, 0.576f, 1.0f) : new Color(0.2f, 0.66f, 1, 1);
            additionsScrollPos = GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.9f, singlePanel.height * 0.75f), additionsScrollPos, new Rect(singlePanel.width * 0.05f, cntY, singlePanel.width * 0.725f, additionalOffsetY), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
            GUI.color = Color.white;

            // Additions start lower than avatars, at 32.5% of the panel height, and the final
            // cursor is the next pass's content height.
            additionalOffsetY = singlePanel.height * 0.325f;
            idx = 0;
            cnt = 0;
            foreach (Store_Entry se in store_Entries)
            {
                // Misc
                if (se.item_type == Item_Type.Misc)
                {
                    foreach (Store_Item sitem in se.entry_items)
                    {
                        if (!sitem.isVisible || sitem.isLocked)
                        {
                            cnt++;
                            continue;
                        }
                        else
                        {
                            // The item name wraps within 60% of the panel width, and the cursor
                            // moves down by its wrapped height plus 1.5% before the Buy row.
                            GUI.Label(new Rect(singlePanel.width * 0.05f, additionalOffsetY, singlePanel.width * 0.775f, GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(sitem.name), singlePanel.width * 0.6f)), sitem.name, MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                            additionalOffsetY += (GUI.skin.GetStyle("MainLabelLeft").CalcHeight(new GUIContent(sitem.name), singlePanel.width * 0.6f) + singlePanel.height * 0.015f);

                            if (DoButton(new Rect(singlePanel.width * 0.05f, additionalOffsetY, singlePanel.width * 0.3f, singlePanel.height * 0.075f), "Buy", "MainButton"))
                            {
                                // For additions the store screen always receives entry index 4
                                // rather than the item's indexer, together with the item name.
                                if (int.Parse(MCP.userInfo.zingBits) >= sitem.cost)
                                {
                                    if (!MCP.isTutorial)
                                    {
                                        LoadMenu("ZingStore_Screen");
                                        MCP.storeEntryIndex = 4;
                                        MCP.storeItemName = sitem.name;
                                        MCP.storeItemPurchasedTripped = false;
                                    }
                                }
                                else
                                {
                                    Debug.Log("You do not have enough zingbits to purchase: " + sitem.name);

                                    if (!MCP.isTutorial)
                                    {
                                        notEnoughZingbitsTripped = false;
                                    }
                                }
                            }
                            GUI.DrawTexture(new Rect(singlePanel.width * 0.375f, additionalOffsetY + singlePanel.height * 0.005f, singlePanel.width * 0.1f, singlePanel.width * 0.1f), zingbitIcon);
                            GUI.Label(new Rect(singlePanel.width * 0.485f, additionalOffsetY + singlePanel.height * 0.005f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(sitem.cost.ToString())).x, singlePanel.width * 0.1f), sitem.cost.ToString(), MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
                            // Each additions item ends with a 10% price row, a splitter, and a
                            // 2.5% gap.
                            additionalOffsetY += singlePanel.height * 0.1f;

                            GUI.color = MCP.isJunior ? new Color(1f, 1f, 1f, 0.25f) : new Color(0.2666f, 0.2666f, 0.2666f, 0.25f);
                            GUI.DrawTexture(new Rect(singlePanel.width * 0.05f, additionalOffsetY, singlePanel.width * 0.775f, Mathf.RoundToInt(singlePanel.height * 0.005f)), storeSplitter);
                            additionalOffsetY += singlePanel.height * 0.025f;
                            GUI.color = Color.white;
                            cnt++;
                        }
                    }
                }
                idx++;
            }
            GUI.EndScrollView();
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Refreshes spriteTex for avatarList[index] with the given tint. index must be within the
    /// list. A null entry leaves spriteTex unchanged.
    /// </summary>
    public void UpdateAvatar(int index, List<MCP.MyAvatar> avatarList, int color, ref SpriteTex spriteTex)
    {
        if (avatarList[index] != null)
        {
            spriteTex = GetTextureFromSheet(avatarList[index].indexX, avatarList[index].indexY, color, avatarList[index].sheetIndex, ref spriteTex);
        }
    }

    /// <summary>
    /// Draws one avatar, not a list. A background at half the given size is drawn with a shadow
    /// copy shifted by shadowOffset, and the tinted image is drawn at a quarter size, centered. For
    /// width 200 at x 0, the box spans 0..100 and the image 25..75. If either texture is null,
    /// nothing is drawn.
    /// </summary>
    public void DrawAvatarList(float x, float y, float width, float height, Texture avatarBackground, Texture avatarImage, Rect avatarRect, Color avatarColor)
    {
        if (avatarBackground == null || avatarImage == null)
        {
            return;
        }

        Rect avatarBG = new Rect(x, y, width * 0.5f, height * 0.5f);

        Rect shadowRect = new Rect(avatarBG);
        shadowRect.x += shadowOffset;
        shadowRect.y += shadowOffset;

        GUI.DrawTexture(shadowRect, avatarBackground, ScaleMode.ScaleToFit);
        GUI.DrawTexture(avatarBG, avatarBackground, ScaleMode.ScaleToFit);
        GUI.color = avatarColor;
        GUI.DrawTextureWithTexCoords(new Rect(x + width * 0.125f, y + height * 0.125f, width * 0.25f, height * 0.25f), avatarImage, avatarRect);
        GUI.color = Color.white;
    }

    /// <summary>
    /// Like DrawAvatarList but uses the public avatar fields and the current GUI.color, with no
    /// tint or null check of its own.
    /// </summary>
    public void DrawAvatar(float x, float y, float width, float height)
    {
        Rect avatarBG = new Rect(x, y, width * 0.5f, height * 0.5f);

        Rect shadowRect = new Rect(avatarBG);
        shadowRect.x += shadowOffset;
        shadowRect.y += shadowOffset;

        GUI.DrawTexture(shadowRect, avatarBackground, ScaleMode.ScaleToFit);
        GUI.DrawTexture(avatarBG, avatarBackground, ScaleMode.ScaleToFit);
        GUI.DrawTextureWithTexCoords(new Rect(x + width * 0.125f, y + height * 0.125f, width * 0.25f, height * 0.25f), avatarImage, avatarRect);
        GUI.color = Color.white;
    }

    /// <summary>
    /// Asks the StaticSpriteSheet under avatarPrefab (the field, not DrawProfile's parameter) to
    /// pick the cell, tint and sheet, then copies its selected background, image, rect and color.
    /// With no sheet component, spriteTex comes back unchanged. It returns the same object it was
    /// given by ref, and callers assign it back.
    /// </summary>
    SpriteTex GetTextureFromSheet(int x, int y, int colorIndex, int textureSheet, ref SpriteTex spriteTex)
    {
        StaticSpriteSheet staticSpriteSheet = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>();
        if (staticSpriteSheet)
        {
            staticSpriteSheet.PickSprite(x, y, colorIndex, textureSheet);
            spriteTex.avatarBackground = staticSpriteSheet.selectedBackground;
            spriteTex.avatarImage = staticSpriteSheet.selectedAvatar;
            spriteTex.avatarRect = staticSpriteSheet.selectedAvatarSpriteRect;
            spriteTex.avatarColor = staticSpriteSheet.selectedAvatarColor;
        }

        return spriteTex;
    }

    /// <summary>
    /// Flips the row so y counts from the other end of the sheet: with tilesY 4, y 0 becomes 3.
    /// Only the image, rect and color are copied; the background is left as it was.
    /// </summary>
    SpriteTex GetImageFromSheet(int x, int y, int textureSheet, ref SpriteTex spriteTex)
    {
        StaticSpriteSheet staticSpriteSheet = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>();
        if (staticSpriteSheet)
        {
            y = staticSpriteSheet.avatarSheet[textureSheet].tilesY - 1 - y;
            staticSpriteSheet.PickSpriteImage(x, y, textureSheet);
            spriteTex.avatarImage = staticSpriteSheet.selectedAvatar;
            spriteTex.avatarRect = staticSpriteSheet.selectedAvatarSpriteRect;
            spriteTex.avatarColor = staticSpriteSheet.selectedAvatarColor;
        }
        return spriteTex;
    }

    /// <summary>
    /// Accepts only exact upper-case English three-letter month abbreviations, so callers
    /// upper-case the input first.
    /// </summary>
    bool IsMonthValid(string month)
    {
        switch (month)
        {
            case "JAN": return true;
            case "FEB": return true;
            case "MAR": return true;
            case "APR": return true;
            case "MAY": return true;
            case "JUN": return true;
            case "JUL": return true;
            case "AUG": return true;
            case "SEP": return true;
            case "OCT": return true;
            case "NOV": return true;
            case "DEC": return true;
            default: return false;
        }
    }

    /// <summary>
    /// Sets the star sign from the birthday fields, then draws a header box, the large sign symbol
    /// in magenta, and the sign's names. It returns the y cursor moved past the last line. The
    /// label font is 2.5 times _fontSize_xLarge and centered while the symbol is drawn, then
    /// restored.
    /// </summary>
    public float DoStarSign(float offsetY, Rect panel)
    {
        StarSigns.SetUserStarSign(birthdayDay, birthdayMonth);

        int oldFontSize = GUI.skin.label.fontSize;
        TextAnchor oldAlign = GUI.skin.label.alignment;
        GUI.skin.label.fontSize = (int)(_fontSize_xLarge * 2.5f);
        GUI.skin.label.alignment = TextAnchor.UpperCenter;

        if (StarSigns.currentStartSign != null)
        {
            // The header box height is measured from the symbol at the enlarged font size.
            GUI.Label(new Rect(panel.width * 0.025f, offsetY, panel.width * 0.25f, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), panel.width * AVATAR_BUTTON_WAIT_TIME)), string.Empty, "PopOutGizmo_Header");

            offsetY += panel.height * 0.15f;

            Color old = GUI.color;
            GUI.color = colorZingMagenta;
            if (MCP.isJunior)
            {
                // Junior mode draws the symbol 15% of the panel height below the cursor, and the
                // other mode 10% above it.
                GUI.Label(new Rect(panel.width * 0.0f, offsetY + panel.height * 0.15f, panel.width * AVATAR_BUTTON_WAIT_TIME, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), panel.width * 0.4f)), string.Empty + StarSigns.currentStartSign.symbol);
            }
            else
            {
                GUI.Label(new Rect(panel.width * 0.0f, offsetY - panel.height * 0.1f, panel.width * AVATAR_BUTTON_WAIT_TIME, GUI.skin.label.CalcHeight(new GUIContent(string.Empty + StarSigns.currentStartSign.symbol), panel.width * 0.4f)), string.Empty + StarSigns.currentStartSign.symbol);
            }
            GUI.color = old;

            GUI.skin.label.fontSize = oldFontSize;
            GUI.skin.label.alignment = oldAlign;

            // The info lines start 10% higher, beside the symbol. Each line after the first moves
            // the cursor by its own wrapped height at 60% of the panel width.
            offsetY -= panel.height * 0.1f;
            GUI.Label(new Rect(panel.width * 0.078f, offsetY, panel.width * 0.45f, panel.height * 0.15f), MCP.Text(426), "InnerLabel");
            GUI.Label(new Rect(panel.width * 0.35f, offsetY, panel.width * 0.6f, panel.height * 0.15f), MCP.Text(427) + " " + StarSigns.currentStartSign.latin, "InnerLabel");
            offsetY += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(427) + " " + StarSigns.currentStartSign.latin), panel.width * 0.6f);

            GUI.Label(new Rect(panel.width * 0.35f, offsetY, panel.width * 0.6f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(428) + " " + StarSigns.currentStartSign.english), panel.width * AVATAR_BUTTON_WAIT_TIME)), MCP.Text(428) + " " + StarSigns.currentStartSign.english, "InnerLabel");
            offsetY += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(428) + " " + StarSigns.currentStartSign.english), panel.width * 0.6f);

            GUI.Label(new Rect(panel.width * 0.35f, offsetY, panel.width * 0.6f, panel.height * 0.15f), MCP.Text(429) + " " + StarSigns.currentStartSign.greek, "InnerLabel");
            offsetY += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(429) + " " + StarSigns.currentStartSign.greek), panel.width * 0.6f);

            GUI.Label(new Rect(panel.width * 0.35f, offsetY, panel.width * 0.6f, panel.height * 0.15f), MCP.Text(430) + " " + StarSigns.currentStartSign.sanskrit, "InnerLabel");
            offsetY += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(430) + " " + StarSigns.currentStartSign.sanskrit), panel.width * 0.6f);

            GUI.Label(new Rect(panel.width * 0.35f, offsetY, panel.width * 0.5f, GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(431) + " " + StarSigns.currentStartSign.sumeroBabylonian), panel.width * 0.5f)), MCP.Text(431) + " " + StarSigns.currentStartSign.sumeroBabylonian, "InnerLabel");
            offsetY += GUI.skin.label.CalcHeight(new GUIContent(MCP.Text(431) + " " + StarSigns.currentStartSign.sumeroBabylonian), panel.width * 0.6f);
        }
        return offsetY;
    }

    /// <summary>
    /// Hides shop items the user already owns. Avatar, Game, Theme and Music items are matched by
    /// name against the matching inventory list; CompareTo returning 0 means the strings compare
    /// equal under the current culture. Misc items are matched by indexer against the addon's
    /// parsed addonIndex. They are locked when unlocked is "0", unlocked otherwise, and hidden when
    /// bought is "1".
    /// </summary>
    void UpdateShopFromInventory()
    {
        Debug.Log("Updating shop with user inventory");
        for (int i = 0; i < store_Entries.Length; i++)
        {
            if (store_Entries[i].item_type == Item_Type.Avatar)
            {
                for (int j = 0; j < store_Entries[i].entry_items.Length; j++)
                {
                    foreach (MCP.MyAvatar ma in inventory.avatars)
                    {
                        if (store_Entries[i].entry_items[j].name.CompareTo(ma.name) == 0)
                        {
                            store_Entries[i].entry_items[j].isVisible = false;
                        }
                    }
                }
            }
            else if (store_Entries[i].item_type == Item_Type.Game)
            {
                for (int j = 0; j < store_Entries[i].entry_items.Length; j++)
                {
                    foreach (MCP.MyGames mg in inventory.games)
                    {
                        if (store_Entries[i].entry_items[j].name.CompareTo(mg.gameName) == 0)
                        {
                            store_Entries[i].entry_items[j].isVisible = false;
                        }
                    }
                }
            }
            else if (store_Entries[i].item_type == Item_Type.Theme)
            {
                for (int j = 0; j < store_Entries[i].entry_items.Length; j++)
                {
                    foreach (MCP.MyTheme mt in inventory.themes)
                    {
                        if (store_Entries[i].entry_items[j].name.CompareTo(mt.name) == 0)
                        {
                            store_Entries[i].entry_items[j].isVisible = false;
                        }
                    }
                }
            }
            else if (store_Entries[i].item_type == Item_Type.Music)
            {
                for (int j = 0; j < store_Entries[i].entry_items.Length; j++)
                {
                    foreach (MCP.MyMusic mm in inventory.music)
                    {
                        if (store_Entries[i].entry_items[j].name.CompareTo(mm.name) == 0)
                        {
                            store_Entries[i].entry_items[j].isVisible = false;
                        }
                    }
                }
            }
            else if (store_Entries[i].item_type == Item_Type.Misc)
            {
                for (int j = 0; j < store_Entries[i].entry_items.Length; j++)
                {
                    foreach (MCP.MyProfileAddons pa in inventory.profileAddons)
                    {
                        // A Misc item's lock state is reset on every matching addon, so if several
                        // addons share one index the last one decides.
                        if (store_Entries[i].entry_items[j].indexer == int.Parse(pa.addonIndex))
                        {
                            if (pa.unlocked == "0")
                            {
                                store_Entries[i].entry_items[j].isLocked = true;
                            }
                            else
                            {
                                store_Entries[i].entry_items[j].isLocked = false;
                            }

                            if (pa.bought == "1")
                            {
                                store_Entries[i].entry_items[j].isVisible = false;
                            }
                        }

                    }
                }
            }
        }
    }

}
