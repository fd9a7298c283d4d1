/*
 * Runs the in-app store screen, built with Unity's immediate-mode GUI, where items are bought with
 * zingbits. Start picks the entry named by MCP.storeEntryIndex and builds its item textures. It
 * then loads the member inventory, or an empty inventory with a 500 balance when there is no user
 * info, and hides items already owned. Each DoGUI call lays out the panels, lets DoStoreMenu draw
 * the entry list and item rows for the active tab, and draws the five tab buttons, which switch
 * categories through DoSideMenuElement. BUY clicks fill pendingItem and raise popups; confirming
 * one deducts the price, adds the item to the inventory and starts the profile update coroutines.
 * OnDestroy resets the MCP values that Start reads.
 */
using LitJson;
using System.IO;
using UnityEngine;
using static MCP;

/// <summary>
/// Start, DoGUI and DoStoreMenu share state here. selectedEntry is the entry whose items fill the
/// right panel, internalState picks the active tab, and pendingItem carries the chosen item from
/// the BUY click to the confirmation popup.
/// </summary>
public class NewZingStore_Screen : MenuScreen {
    [System.Serializable]
    public class Store_Entry {
        public string title;
        public string text;
        public Item_Type item_type;
        public int textureSheet;
        public Store_Item[] entry_items;
    }

    /// <summary>
    /// Item_Type and InternalStates run in parallel, but the code maps between them with switch
    /// statements in Start and DoGUI rather than by casting the numeric values.
    /// </summary>
    public enum Item_Type { Avatar, Theme, Game, Music, Misc }

    public enum InternalStates { Avatar, Themes, Games, Music, Misc };

    [System.Serializable]
    public class Store_Item {
        public SpriteTex spriteTex;
        public TextureIndex index;
        public string name;
        public string filePath;
        public int cost;
        public bool isVisible = true;
        public int indexer;
        public bool isLocked;
        /// <summary>
        /// Compared in UpdateShopFromInventory against the member's currentInsightNumber minus one
        /// to lock Game items.
        /// </summary>
        public int tier;
    }

    [System.Serializable]
    public class TextureIndex {
        public int x;
        public int y;
    }

    /// <summary>
    /// Carries one purchase from the BUY click to the confirmation. index holds the entry's
    /// textureSheet for Avatar and Music items, or the item's indexer for Theme, Game and Misc
    /// items. Start sets it to -1, and it returns to -1 when a purchase is cancelled.
    /// </summary>
    public class Checkout {
        public Item_Type type;
        public string name;
        public int cost;
        public TextureIndex texindex;
        public int index;
        public int indexColor;
        public string path;
    }

    /// <summary>
    /// Textures drawn for one item row. avatarRect is the UV rectangle passed to
    /// DrawTextureWithTexCoords, and avatarColor tints Avatar images only. Game items keep their
    /// picture in avatarBackground and leave avatarImage null.
    /// </summary>
    public class SpriteTex {
        public Texture avatarImage;
        public Texture avatarBackground;
        public Rect avatarRect;
        public Color avatarColor;
    }

    public FileInfo[] info;

    /// <summary>
    /// Layout rectangles. DoGUI rebuilds them on the first draw and whenever the screen size
    /// changes; Start also sets singlePanel and doublePanel so that scroll2PosRect has a size on
    /// the first layout pass.
    /// </summary>
    private Rect screenSize, bottomPanelRect, topPanelRect, rightPanelRect, singlePanel, doublePanel;

    /// <summary>
    /// scrollHeight and scrollHeight2 are the content heights of the left and right scroll views.
    /// They are always raised to at least 90% of rightPanelRect's height, so a short list still
    /// fills the view.
    /// </summary>
    private float topButtonWidth, todayButtonScale, logoutButtonScale, scrollHeight, scrollHeight2;
    private Vector2 scrollPosition2;

    private Rect scrollPosRect, scroll2PosRect;

    /// <summary>
    /// Per-view touch state, passed by reference to HandleTouchRects on every Update.
    /// </summary>
    private float touchTimeScroll1, touchTimeScroll2;
    private Vector2 scrollVelocity1, scrollVelocity2;

    public GameObject avatarPrefab;
    private int avatarIndexX, avatarIndexY, avatarSheetIndex, avatarColorIndex;
    private Texture zingBitIcon, lockedIcon, profileAddonIcon, musicTex, lineDividers;
    /// <summary>
    /// Indexed by a Game item's indexer in UpdateEntries; an out-of-range indexer is reset to 0
    /// first.
    /// </summary>
    public Texture[] backgroundTextures;
    public Texture[] gamesImages;

    public InternalStates internalState;

    private bool progressVisible;
    private bool courseVisible;

    public bool demoOrTrial, skipPurchaseButton;
    public bool doneInit;

    public Store_Entry[] store_Entries;
    public Store_Entry selectedEntry;
    private int storeItemIndex;
    private GUIStyle textStyle_Head, textStyle;

    public Checkout pendingItem;

    /// <summary>
    /// Balance used when there is no user info. Start sets it to 500 and a confirmed purchase
    /// subtracts from it; nothing is saved.
    /// </summary>
    private int fakeZingBits;

    public Inventory inventory;

    private bool entryOnScreen;

    /// <summary>
    /// These four flags have inverted sense: false means the popup is pending, and DoGUI draws it
    /// every frame until it is dismissed, which sets the flag back to true. Each dismissal also
    /// sets purchasePopUpTripped to true, which brings the BUY buttons back.
    /// </summary>
    public bool purchasePopUpTripped = true;
    public bool outOfZingBitsPopUpTripped = true;
    public bool demoOrTrialPopupTripped = true;
    public bool lockedPopupTripped = true;

    /// <summary>
    /// True until DoStoreMenu has auto-selected one entry; see the comment in that loop.
    /// </summary>
    private bool doFirstEntryUpdate = true;

    /// <summary>
    /// Marks every store item against the inventory. Names are matched for Avatar, Game, Theme and
    /// Music, and Misc items are matched by indexer against addonIndex. The method only sets
    /// isVisible to false and never back to true, so a hidden item stays hidden for the screen's
    /// lifetime. Game locks are only set here, while Misc locks are set or cleared from the addon's
    /// unlocked flag. int.Parse throws on a non-numeric currentInsightNumber or addonIndex.
    /// </summary>
    private void UpdateShopFromInventory() {
        Debug.Log("Updating shop with user inventory");
        for(int i = 0; i < store_Entries.Length; i++) {
            if(store_Entries[i].item_type == Item_Type.Avatar) {
                for(int x = 0; x < store_Entries[i].entry_items.Length; x++) {
                    foreach(MyAvatar a in inventory.avatars) {
                        if(store_Entries[i].entry_items[x].name.CompareTo(a.name) == 0) {
                            store_Entries[i].entry_items[x].isVisible = false;
                        }
                    }
                }
            } else if(store_Entries[i].item_type == Item_Type.Game) {
                for(int x = 0; x < store_Entries[i].entry_items.Length; x++) {
                    foreach(MyGames a in inventory.games) {
                        if(store_Entries[i].entry_items[x].name.CompareTo(a.gameName) == 0) {
                            Debug.Log("Hiding " + a.gameName);
                            store_Entries[i].entry_items[x].isVisible = false;
                        }
                    }

                    // For example, with currentInsightNumber "3", items with tier 3 or above are
                    // locked because tier > 2, while tiers 0 to 2 stay unlocked.
                    if(userInfo != null && userInfo.memberProfile != null && store_Entries[i].entry_items[x].tier > int.Parse(userInfo.memberProfile.currentInsightNumber) - 1) {
                        store_Entries[i].entry_items[x].isLocked = true;
                    }
                }
            } else if(store_Entries[i].item_type == Item_Type.Theme) {
                for(int x = 0; x < store_Entries[i].entry_items.Length; x++) {
                    if(isJunior) {
                        store_Entries[i].entry_items[x].isVisible = false;
                    }
                    foreach(MyTheme a in inventory.themes) {
                        // In junior mode every theme is hidden, whether or not the inventory holds
                        // any themes.
                        if(store_Entries[i].entry_items[x].name.CompareTo(a.name) == 0 || isJunior) {
                            store_Entries[i].entry_items[x].isVisible = false;
                        }
                    }
                }
            } else if(store_Entries[i].item_type == Item_Type.Music) {
                for(int x = 0; x < store_Entries[i].entry_items.Length; x++) {
                    foreach(MyMusic a in inventory.music) {
                        if(store_Entries[i].entry_items[x].name.CompareTo(a.name) == 0) {
                            store_Entries[i].entry_items[x].isVisible = false;
                        }
                    }
                }
            } else if(store_Entries[i].item_type == Item_Type.Misc) {
                for(int x = 0; x < store_Entries[i].entry_items.Length; x++) {
                    foreach(MyProfileAddons a in inventory.profileAddons) {
                        // Misc items are matched by number, not by name; the addon's bought flag,
                        // not its presence, decides whether the item is hidden.
                        if(store_Entries[i].entry_items[x].indexer == int.Parse(a.addonIndex)) {
                            if(a.unlocked == "0") {
                                store_Entries[i].entry_items[x].isLocked = true;
                            } else {
                                store_Entries[i].entry_items[x].isLocked = false;
                            }
                            if(a.bought == "1") {
                                store_Entries[i].entry_items[x].isVisible = false;
                            }
                        }
                    }
                }
            }
        }
    }

    // Use this for initialization
    private void Start() {
        // Init runs first because everything below reads store_Entries and the skin-dependent
        // state it prepares. An MCP.storeEntryIndex outside store_Entries throws at the next line.
        Init();
        Debug.Log("store_Entries: " + store_Entries.Length + " MCP.storeEntryIndex: " + MCP.storeEntryIndex);
        selectedEntry = store_Entries[MCP.storeEntryIndex];

        purchasePopUpTripped = MCP.storeItemPurchasedTripped;
        // storeItemIndex starts as the entry index and is replaced by the position of the item
        // named MCP.storeItemName when one matches. It is then used as an index into that entry's
        // items for a purchase pending on open.
        storeItemIndex = MCP.storeEntryIndex;

        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(5, 5, 5, 0);

        zingBitIcon = Resources.Load("GUI/zingbit_icon") as Texture;
        lockedIcon = Resources.Load("padlock_icon") as Texture;
        musicTex = Resources.Load("GUI/music_icon") as Texture;
        profileAddonIcon = Resources.Load("icon_mentorprofile") as Texture;
        lineDividers = Resources.Load("Graphs/whitebg") as Texture;

        // Left panel takes a third of the usable width and the right panel takes the remaining two
        // thirds. For example, at 1920x1080 singlePanel is x 38.4, y 243, w 614.4, h 797.52,
        // doublePanel starts at x 691.2 with w 1190.4, and each tab is 368.64 wide.
        singlePanel = new Rect((Screen.width * 0.02f), (Screen.height * 0.225f), (Screen.width - Screen.width * 0.04f) / 3, Screen.height * 0.774f - (Screen.width * 0.02f));
        doublePanel = new Rect((Screen.width * 0.04f) + (singlePanel.width), Screen.height * 0.225f, (singlePanel.width * 2) - Screen.width * 0.02f, Screen.height * 0.774f - (Screen.width * 0.02f));
        topButtonWidth = (Screen.width - Screen.width * 0.04f) / 5f;

        pendingItem = new Checkout();
        pendingItem.index = -1;

        int i = 0;
        foreach(Store_Item item in selectedEntry.entry_items) {
            // Random.Range with int arguments excludes the upper bound, so each item gets a colour
            // index from 0 to 4, chosen afresh each time textures are rebuilt.
            item.spriteTex = GetTextureFromSheet(item.index.x, item.index.y, Random.Range(0, 5), selectedEntry.textureSheet);

            if(item.name == MCP.storeItemName) {
                storeItemIndex = i;
                pendingItem.name = MCP.storeItemName;
            }

            i++;
        }

        // Logged-in path. The shop is filtered against the member's stored inventory, and isTrial
        // "1" switches the screen into demo mode, where the demo popup replaces the purchase
        // confirmation.
        if(userInfo != null) {
            Debug.Log("Getting user inventory from MCP");
            inventory = userInfo.memberProfile.myInventory;
            Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: "
                + inventory.games.Count + ", Music count: " + inventory.music.Count);
            UpdateShopFromInventory();

            if(userInfo.isTrial == "1") {
                demoOrTrial = true;
            }

        } else {
            // Guest path: a fresh inventory with a 500 balance. UpdateShopFromInventory is not
            // called here, so every item starts visible and unlocked.
            inventory = new Inventory();
            fakeZingBits = 500;
            Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: "
                + inventory.games.Count + ", Music count: " + inventory.music.Count);
        }

        if(!skipPurchaseButton) {
            pendingItem.index = -1;
        }

        // When the screen opens with a purchase already pending (MCP.storeItemPurchasedTripped
        // false) and the balance is short of the item's cost, the out-of-funds popup is raised as
        // well.
        if(userInfo != null && !purchasePopUpTripped) {
            int a = selectedEntry.entry_items[storeItemIndex].cost;
            if(a > int.Parse(userInfo.zingBits)) {
                outOfZingBitsPopUpTripped = false;
            }
        }

        // Builds the Checkout the same way a BUY click in DoStoreMenu does, then switches to the
        // tab matching the entry's type, so the pending purchase is shown in its own category.
        if(!purchasePopUpTripped) {
            pendingItem = new Checkout();
            pendingItem.type = selectedEntry.item_type;
            pendingItem.cost = selectedEntry.entry_items[storeItemIndex].cost;
            pendingItem.name = selectedEntry.entry_items[storeItemIndex].name;
            pendingItem.path = selectedEntry.entry_items[storeItemIndex].filePath;
            pendingItem.texindex = selectedEntry.entry_items[storeItemIndex].index;
            pendingItem.index = selectedEntry.textureSheet;
            if(selectedEntry.item_type == Item_Type.Theme || selectedEntry.item_type == Item_Type.Game || selectedEntry.item_type == Item_Type.Misc) {
                pendingItem.index = selectedEntry.entry_items[storeItemIndex].indexer;
            }
            if(demoOrTrial) {
                demoOrTrialPopupTripped = false;
            }

            switch(selectedEntry.item_type) {
                case Item_Type.Avatar:
                internalState = InternalStates.Avatar;
                break;
                case Item_Type.Game:
                internalState = InternalStates.Games;
                break;
                case Item_Type.Misc:
                internalState = InternalStates.Misc;
                break;
                case Item_Type.Music:
                internalState = InternalStates.Music;
                break;
                case Item_Type.Theme:
                internalState = InternalStates.Themes;
                break;
            }
        }
    }

    /// <summary>
    /// Clears the MCP values Start reads, so the next time the store opens it starts on the first
    /// entry with no pending purchase.
    /// </summary>
    void OnDestroy() {
        // reset static variable since store is not static
        MCP.storeEntryIndex = 0;
        MCP.storeItemPurchasedTripped = true;
        MCP.storeItemName = string.Empty;
    }

    /// <summary>
    /// Draws the zingbit icon at the left edge of area, square with sides equal to the height
    /// ScaleRect returns, and the value to its right, offset by 1.275 icon widths. GetStyle returns
    /// the skin's shared style object, so the alignment is changed for this label only and then
    /// restored.
    /// </summary>
    private void DrawZingCurrency(Rect area, int value) {
        GUIStyle tempStyle = GUI.skin.GetStyle(isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

        Rect iconPos = ScaleRect(area, 1f, 0.7f);
        iconPos.x = area.x + area.width * 0.005f;
        iconPos.width = iconPos.height;
        GUI.DrawTexture(iconPos, zingBitIcon);

        TextAnchor tempAlign = tempStyle.alignment;
        tempStyle.alignment = TextAnchor.MiddleLeft;
        GUI.Label(new Rect(area.x + iconPos.width * 1.275f, area.y, area.width - iconPos.width, area.height), value.ToString(), tempStyle);
        tempStyle.alignment = tempAlign;
    }

    /// <summary>
    /// Touch handling runs after UpdateScreen and writes scrollPosition and scrollPosition2, which
    /// DoStoreMenu passes into its two BeginScrollView calls on the next GUI pass.
    /// </summary>
    private void Update() {
        UpdateScreen();

        HandleTouchRects(scrollPosRect, ref touchTimeScroll1, ref scrollVelocity1, ref scrollPosition);
        HandleTouchRects(rightPanelRect, ref touchTimeScroll2, ref scrollVelocity2, ref scrollPosition2);
    }

    /// <summary>
    /// Marks the map day whose dayIndex string equals dayToAward as completed. If that day was
    /// already completed and dayToAward is 12, day 57 is tried instead. The UpdateMapAchievements
    /// coroutine starts only when a day actually changed from "0" to "1".
    /// </summary>
    private void ProcessAchievement(int dayToAward) {
        if(MCP.userInfo == null) {
            return;
        }

        bool hasDayBeenAwarded = false;
        MapDay dayToComplete = new MapDay();
        foreach(MapDay aDay in MCP.userInfo.memberProfile.newMapAchievements.mapDays) {
            if(aDay.dayIndex == dayToAward.ToString()) {
                dayToComplete = aDay;
                break;
            }
        }

        if(dayToComplete.completed == "0") {
            dayToComplete.completed = "1";
            hasDayBeenAwarded = true;
        } else {
            if(dayToAward == 12) {
                dayToAward = 57;
                foreach(MapDay someDay in MCP.userInfo.memberProfile.newMapAchievements.mapDays) {
                    if(someDay.dayIndex == dayToAward.ToString()) {
                        dayToComplete = someDay;
                        break;
                    }
                }

                if(dayToComplete.completed == "0") {
                    dayToComplete.completed = "1";
                    hasDayBeenAwarded = true;
                }
            }
        }

        if(hasDayBeenAwarded && MCP.userInfo.memberProfile.newMapAchievements != null && MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count != 0) {
            StartCoroutine(UpdateMapAchievements());
        }
    }

    /// <summary>
    /// Draw order matters here. Panels and the active category come first, then the tabs, and the
    /// popups last so they sit on top. Each popup block runs every frame while its flag is false.
    /// </summary>
    public override void DoGUI() {
        GUI.skin = skin;

        DoTitleBar(Text(500));

        DoSideGizmo(true);

        // Layout is rebuilt on the first draw (width 0) or after a resolution change.
        // scroll2PosRect copies doublePanel's size before doublePanel is recomputed below, so on
        // the first pass it takes the size Start set.
        if(screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height) {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);

            topPanelRect = new Rect((screenSize.width * 0.025f), (screenSize.height * 0.085f), (screenSize.width * 0.95f), (screenSize.height * 0.1f));
            rightPanelRect = new Rect((screenSize.width * 0.2f), (screenSize.height * 0.18f), (screenSize.width * 0.75f), (screenSize.height * 0.8f));

            scrollPosRect = new Rect(0, 0, rightPanelRect.width * 0.375f, rightPanelRect.height * 0.9f);
            scroll2PosRect = new Rect(0, 0, doublePanel.width, doublePanel.height);

            singlePanel = new Rect((screenSize.width * 0.02f), (screenSize.height * 0.225f), (screenSize.width - screenSize.width * 0.04f) / 3, screenSize.height * 0.774f - (screenSize.width * 0.02f));
            doublePanel = new Rect((screenSize.width * 0.04f) + (singlePanel.width), screenSize.height * 0.225f, (singlePanel.width * 2) - screenSize.width * 0.02f, screenSize.height * 0.774f - (screenSize.width * 0.02f));
            topButtonWidth = (screenSize.width - screenSize.width * 0.04f) / 5f;

            textStyle_Head = GUI.skin.GetStyle("MainLabelLeft");
            textStyle = GUI.skin.GetStyle("MainLabelLeft");

            scrollHeight = 0;
            scrollHeight2 = 0;
            // Only Avatar entry titles count toward the initial left-view height here;
            // DoSideMenuElement recomputes it for the chosen category when the user switches tabs.
            foreach(Store_Entry entry in store_Entries) {
                if(entry.item_type == Item_Type.Avatar) {
                    scrollHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), scrollPosRect.width);
                }
            }
            if(scrollHeight < rightPanelRect.height * 0.9f) {
                scrollHeight = rightPanelRect.height * 0.9f;
            }
            if(scrollHeight2 < rightPanelRect.height * 0.9f) {
                scrollHeight2 = rightPanelRect.height * 0.9f;
            }
        }

        // Both boxes are drawn 1% of the screen height taller than their panels.
        GUI.Box(new Rect(singlePanel.x, singlePanel.y, singlePanel.width, singlePanel.height + screenSize.height * 0.01f), string.Empty, isJunior ? "BackPanelTransparent" : "BackPanel");
        GUI.Box(new Rect(doublePanel.x, doublePanel.y, doublePanel.width, doublePanel.height + screenSize.height * 0.01f), string.Empty, isJunior ? "BackPanelTransparent" : "BackPanel");
        GUI.BeginGroup(topPanelRect);

        GUI.EndGroup();

        switch(internalState) {
            case InternalStates.Avatar:
            DoStoreMenu(Item_Type.Avatar);
            break;
            case InternalStates.Games:
            DoStoreMenu(Item_Type.Game);
            break;
            case InternalStates.Themes:
            DoStoreMenu(Item_Type.Theme);
            break;
            case InternalStates.Music:
            DoStoreMenu(Item_Type.Music);
            break;
            case InternalStates.Misc:
            DoStoreMenu(Item_Type.Misc);
            break;
        }

        // Five tabs sit side by side, each topButtonWidth wide, starting at 2% of the screen
        // width; at 1920 wide they start at x 38.4, 407.04, 775.68, 1144.32 and 1512.96. The
        // active tab uses a magenta style and ignores clicks, while the others switch category
        // through DoSideMenuElement.
        float buttonPlacement = (screenSize.width * 0.02f);

        if(internalState == InternalStates.Avatar) {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(502), "TabLeftMagenta")) { }
        } else {
            if(DoButton(new Rect(screenSize.width * 0.02f, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(502), "TabLeftMain")) {
                DoSideMenuElement(Item_Type.Avatar, InternalStates.Avatar);
            }
        }
        buttonPlacement += topButtonWidth;

        if(internalState == InternalStates.Themes) {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(503), "TabCenterMagenta")) { }
        } else {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(503), "TabCenterMain")) {
                DoSideMenuElement(Item_Type.Theme, InternalStates.Themes);
            }
        }
        buttonPlacement += topButtonWidth;

        if(internalState == InternalStates.Games) {
            // Set on every frame in which the Games tab is the active one.
            doneInit = true;
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(504), "TabCenterMagenta")) {
            }
        } else {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(504), "TabCenterMain")) {
                DoSideMenuElement(Item_Type.Game, InternalStates.Games);
            }
        }
        buttonPlacement += topButtonWidth;


        if(internalState == InternalStates.Music) {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(505), "TabCenterMagenta")) { }
        } else {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(505), "TabCenterMain")) {
                DoSideMenuElement(Item_Type.Music, InternalStates.Music);
            }
        }
        buttonPlacement += topButtonWidth;

        if(internalState == InternalStates.Misc) {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(506), "TabRightMagenta")) { }
        } else {
            if(DoButton(new Rect(buttonPlacement, screenSize.height * 0.125f, topButtonWidth, screenSize.height * 0.075f), Text(506), "TabRightMain")) {
                DoSideMenuElement(Item_Type.Misc, InternalStates.Misc);
            }
        }

        // Confirmation popup. DoPopUpBox returns true once the popup is closed, and
        // hasPopUpBeenCanceled tells a cancel from a confirm. A confirm deducts the cost, records
        // the item in the matching inventory list, starts the profile coroutines for logged-in
        // users and re-filters the shop so the bought item disappears.
        if(!purchasePopUpTripped && !demoOrTrial) {
            string message = Text(507);

            if(pendingItem.type >= 0) {
                message = Text(508) + " " + pendingItem.cost + " " + Text(509) + pendingItem.name + "'?";
            } else {
                Debug.Log("Pending Item was EMPTY");
            }

            if(DoPopUpBox(Text(511), message, PopUpType.zingbitspent)) {
                purchasePopUpTripped = true;
                if(!hasPopUpBeenCanceled() && pendingItem.type >= 0) {
                    Debug.Log("User confirmed to buy item");
                    if(userInfo != null) {
                        Debug.Log("Deducting real zingbits");
                        // zingBits is held as a string; for example "300" with a cost of 120
                        // becomes "180". int.Parse throws if it is not numeric.
                        int tempZingbits = int.Parse(userInfo.zingBits) - pendingItem.cost;
                        userInfo.zingBits = tempZingbits.ToString();
                        StartCoroutine(UpdateMemberProfile(false));
                    } else {
                        fakeZingBits -= pendingItem.cost;
                    }

                    // Copies the Checkout fields into a new inventory record for its type. Theme
                    // and Misc records store pendingItem.index, the item's indexer, as a string.
                    switch(pendingItem.type) {
                        case Item_Type.Avatar:
                        MyAvatar newAvatar = new MyAvatar();
                        newAvatar.name = pendingItem.name;
                        newAvatar.indexX = pendingItem.texindex.x;
                        newAvatar.indexY = pendingItem.texindex.y;
                        newAvatar.sheetIndex = pendingItem.index;
                        newAvatar.indexColor = pendingItem.indexColor;
                        inventory.avatars.Add(newAvatar);
                        break;
                        case Item_Type.Game:
                        MyGames newGame = new MyGames();
                        newGame.gameName = pendingItem.name;
                        inventory.games.Add(newGame);

                        // These three game names each complete a different map day through
                        // ProcessAchievement.
                        if(newGame.gameName == "Honeycomb Hex") {
                            ProcessAchievement(21);
                        }

                        if(newGame.gameName == "Synapse") {
                            ProcessAchievement(53);
                        }

                        if(newGame.gameName == "Puzzle Slider") {
                            ProcessAchievement(62);
                        }
                        break;
                        case Item_Type.Theme:
                        MyTheme newTheme = new MyTheme();
                        newTheme.name = pendingItem.name;
                        newTheme.themeIndex = pendingItem.index.ToString();
                        inventory.themes.Add(newTheme);
                        break;
                        case Item_Type.Music:
                        MyMusic newMusic = new MyMusic();
                        newMusic.name = pendingItem.name;
                        newMusic.clip = pendingItem.path;
                        newMusic.selectedActivityMusic = false;
                        newMusic.selectedBackgroundMusic = false;
                        inventory.music.Add(newMusic);
                        break;
                        case Item_Type.Misc:
                        Debug.Log("Index: " + pendingItem.index);
                        MyProfileAddons newProfileAddon = new MyProfileAddons();
                        newProfileAddon.name = pendingItem.name;
                        newProfileAddon.addonIndex = pendingItem.index.ToString();
                        newProfileAddon.bought = "1";
                        inventory.profileAddons.Add(newProfileAddon);
                        ProcessAchievement(26);
                        break;
                    }

                    if(userInfo != null) {
                        Debug.Log("Updating member profile and zingbits");
                        StartCoroutine(UpdatePurchase());
                    }

                    // Re-filtering after the inventory changes hides the item just bought, for
                    // guests as well, since their inventory is kept locally.
                    UpdateShopFromInventory();
                    Debug.Log("New Inventory: " + JsonMapper.ToJson(inventory));

                    //Achievements
                    Achievements.AddProgress("Zing Spree", pendingItem.cost);
                    Achievements.AddProgress("Wanderlust", 1, 7);
                } else {
                    Debug.Log("User cancelled purchase");
                    skipPurchaseButton = false;
                    // Resetting the index to -1 returns pendingItem to its state before any
                    // purchase was chosen.
                    pendingItem.index = -1;
                }
            }
        }

        // The message shows the shortfall, cost minus balance; for example, a cost of 150 against
        // a balance of 100 shows 50. Closing this popup also clears the pending purchase flag.
        if(!outOfZingBitsPopUpTripped && !demoOrTrial) {
            string message = Text(512);

            if(pendingItem.type >= 0) {
                if(userInfo == null) {
                    message = Text(513) + " " + (pendingItem.cost - fakeZingBits).ToString() + " " + Text(514) + pendingItem.name + "'";
                } else {
                    message = Text(513) + " " + (pendingItem.cost - int.Parse(userInfo.zingBits)).ToString() + " " + Text(514) + pendingItem.name + "'";
                }
            }
            if(DoPopUpBox(Text(516), message, PopUpType.notenoughzingbits)) {
                outOfZingBitsPopUpTripped = true;
                purchasePopUpTripped = true;
            }
        }


        // Raised instead of the confirmation in demo or trial mode. Closing it restores the BUY
        // buttons.
        if(!demoOrTrialPopupTripped && DoPopUpBox(Text(516), Text(517), PopUpType.demoOrTrialPurchaseAttempt)) {
            demoOrTrialPopupTripped = true;
            purchasePopUpTripped = true;
        }

        // Raised by BUY on a locked item; closing it restores the BUY buttons.
        if(!lockedPopupTripped) {
            string message = Text(518);

            if(DoPopUpBox(Text(521), message, PopUpType.notification)) {
                lockedPopupTripped = true;
                purchasePopUpTripped = true;
            }
        }
    }

    /// <summary>
    /// Draws the active category. The left panel shows the balance and a scrolling list of buttons
    /// for entries of itemType, and clicking one makes it selectedEntry. The right panel lists
    /// selectedEntry's visible items with a picture, name, price and BUY button, and records the
    /// real content height in scrollHeight2 for the next frame.
    /// </summary>
    public void DoStoreMenu(Item_Type itemType) {
        GUIStyle tempStyle = GUI.skin.GetStyle(isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

        GUI.BeginGroup(singlePanel);

        GUI.Label(new Rect(singlePanel.width * 0.085f, singlePanel.height * 0.045f, (GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("MY ZINGBITS:")).x), GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("MY ZINGBITS:")).y), "MY ZINGBITS:", isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");
        DrawZingCurrency(new Rect(singlePanel.width * 0.55f, singlePanel.height * 0.015f, screenSize.width * 0.3f, topPanelRect.height * 0.9f), userInfo == null ? fakeZingBits : int.Parse(userInfo.zingBits));

        GUI.color = isJunior ? Color.white : new Color(0.2f, 0.66f, 1f, 0.5f);
        scrollPosition = GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, rightPanelRect.height * 0.05f, scrollPosRect.width * 1.05f, rightPanelRect.height * 0.9f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.28f, scrollHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
        GUI.color = Color.white;

        // Each entry button is twice its text height and the next one starts 2.5 text heights
        // down, which leaves half a line of gap between buttons.
        float tempPosition = scrollPosRect.height * 0.085f;
        float tempHeight = 0;
        float tempHeight2 = 0;
        float currentSubStyle = 1.325f;
        foreach(Store_Entry entry in store_Entries) {
            if(entry.item_type == itemType) {
                // doFirstEntryUpdate acts as a click on the entry chosen at Start on the first
                // draw, or on the first matching entry when the entry chosen at Start belongs to
                // another type. This loads that entry's item textures.
                if(DoButton(new Rect(scrollPosRect.width * 0.025f, tempPosition, scrollPosRect.width * 0.9f, GUI.skin.GetStyle("MainButton").CalcHeight(new GUIContent(entry.title), scrollPosRect.width) * 2), entry.title, selectedEntry == entry ? "MainButtonMagentaSolid" : "MainButton") || (doFirstEntryUpdate && (selectedEntry == entry || selectedEntry.item_type != itemType))) {
                    doFirstEntryUpdate = false;
                    Debug.Log("Clicked a Submenu");
                    scrollPosition2 = Vector2.zero;
                    selectedEntry = entry;
                    //Reset the Selected Submenu
                    UpdateEntries(entry.textureSheet);
                }
                tempPosition += GUI.skin.GetStyle("MainButton").CalcHeight(new GUIContent(entry.title), scrollPosRect.width) * 2.5f;
            }
        }
        GUI.EndScrollView();

        GUI.EndGroup();

        GUI.BeginGroup(doublePanel);
        GUI.color = isJunior ? Color.white : new Color(0.2f, 0.66f, 1f, 0.5f);
        scrollPosition2 = GUI.BeginScrollView(new Rect(singlePanel.width * 0.05f, rightPanelRect.height * 0.025f, scroll2PosRect.width * 0.95f, rightPanelRect.height * 0.9f), scrollPosition2, new Rect(0, 0, rightPanelRect.width * 0.38f, scrollHeight2), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
        GUI.color = Color.white;

        TextAnchor tempAlign = tempStyle.alignment;

        tempStyle.alignment = TextAnchor.UpperLeft;
        // Hidden items are skipped before tempHeight advances, so owned items leave no gap in the
        // list.
        foreach(Store_Item item in selectedEntry.entry_items) {
            if(!item.isVisible)
                continue;

            // The row height depends on the total number of entries across all categories. For
            // example, with a view height of 797.52 and 10 entries it is 797.52 * 1.8 / 10 * 0.4,
            // about 57.4, and the image box is 1.8 times that, about 103.4.
            float height = (scroll2PosRect.height * 1.8f / (float)store_Entries.Length * 0.4f);
            float width = textStyle_Head.CalcHeight(new GUIContent(item.name), tempStyle.CalcSize(new GUIContent("MainLabelLeft")).x);

            Rect imagePos = new Rect(scroll2PosRect.x, tempHeight, scroll2PosRect.width * 0.875f, height * 1.8f);

            // BUY buttons are drawn only while no purchase is pending and no popup is active, so a
            // second click cannot overwrite pendingItem while a popup is open.
            if(purchasePopUpTripped) {
                if(isPopUpActive() == false) {
                    if(DoButton(new Rect(imagePos.width * 0.6725f, tempHeight + (imagePos.height * 0.35f), imagePos.width * 0.15f, (imagePos.height * 0.35f)), "BUY", "MainButton")) {
                        Debug.Log("Clicked an Item.");
                        // The same Checkout fill as in Start, so the confirmation in DoGUI can
                        // handle either path.
                        pendingItem.type = itemType;
                        pendingItem.cost = item.cost;
                        pendingItem.name = item.name;
                        pendingItem.path = item.filePath;
                        pendingItem.texindex = item.index;
                        pendingItem.index = selectedEntry.textureSheet;
                        if(itemType == Item_Type.Theme || itemType == Item_Type.Game || itemType == Item_Type.Misc) {
                            pendingItem.index = item.indexer;
                        }

                        // For a logged-in user, the lock is checked first, then the balance. In
                        // demo or trial mode, the demo popup is raised in place of the confirmation.
                        // For a guest, demo or trial mode is checked before the balance, so a
                        // guest in that mode never reaches the confirmation.
                        if(userInfo != null) {
                            if(!item.isLocked) {
                                if(int.Parse(userInfo.zingBits) >= item.cost) {
                                    purchasePopUpTripped = false;
                                } else {
                                    outOfZingBitsPopUpTripped = false;
                                }
                                if(demoOrTrial) {
                                    demoOrTrialPopupTripped = false;
                                }
                            } else {
                                lockedPopupTripped = false;
                            }
                        } else {
                            if(!item.isLocked) {
                                if(demoOrTrial) {
                                    demoOrTrialPopupTripped = false;
                                } else {
                                    if(fakeZingBits >= item.cost) {
                                        purchasePopUpTripped = false;
                                    } else {
                                        outOfZingBitsPopUpTripped = false;
                                    }
                                }
                            } else {
                                lockedPopupTripped = false;
                            }
                        }
                    }
                }
            }

            TextAnchor tempAnchor = tempStyle.alignment;
            tempStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(rightPanelRect.width * 0.15f, 10 * currentSubStyle + (imagePos.height * 0.25f), rightPanelRect.width * 0.5f, width), item.name, tempStyle);
            tempStyle.alignment = tempAnchor;

            DrawZingCurrency(new Rect(imagePos.width * 0.825f, 10 * currentSubStyle + (imagePos.height * 0.125f), scrollPosRect.width, height), item.cost);


            Rect avatarImagePos = new Rect(0, tempHeight + scroll2PosRect.height * 0.03f, scroll2PosRect.height * 0.15f, scroll2PosRect.height * 0.15f);
            entryOnScreen = false;
            // A row's picture, padlock and divider are drawn only when its top lies within 90% of
            // the panel height (plus the picture height below) of the current scroll offset. Rows
            // outside that band still advance tempHeight.
            if((tempHeight + scroll2PosRect.height * 0.03f) > scrollPosition2.y - rightPanelRect.height * 0.9f &&
                (tempHeight + scroll2PosRect.height * 0.03f) < scrollPosition2.y + rightPanelRect.height * 0.9f + avatarImagePos.height) {
                entryOnScreen = true;
            }

            if(entryOnScreen) {
                GUI.BeginGroup(avatarImagePos);
                // Music and Misc items always show a fixed icon; other types show the textures
                // UpdateEntries stored in spriteTex.
                if(itemType == Item_Type.Music) {
                    GUI.DrawTexture(new Rect(avatarImagePos.width * 0.2f, avatarImagePos.height * 0.35f, avatarImagePos.width * 0.6f, avatarImagePos.width * 0.6f), musicTex);
                } else if(itemType == Item_Type.Misc) {
                    GUI.DrawTexture(new Rect(avatarImagePos.width * 0.2f, avatarImagePos.height * 0.35f, avatarImagePos.width * 0.6f, avatarImagePos.width * 0.6f), profileAddonIcon);
                } else {
                    // Unity objects convert to false when null or destroyed. Game items only have
                    // a background, so just the first draw runs for them.
                    if(item.spriteTex.avatarBackground) {
                        GUI.DrawTexture(new Rect(0, avatarImagePos.height * 0.1f, avatarImagePos.height, avatarImagePos.height), item.spriteTex.avatarBackground, ScaleMode.ScaleToFit);
                    }
                    if(item.spriteTex.avatarImage) {
                        if(itemType == Item_Type.Avatar) {
                            // Only avatars take the sheet's tint colour; GUI.color is reset to
                            // white right after so later draws are not tinted.
                            GUI.color = item.spriteTex.avatarColor;
                        }
                        GUI.DrawTextureWithTexCoords(new Rect(avatarImagePos.height * 0.2f, avatarImagePos.height * 0.29f, avatarImagePos.height * 0.6f, avatarImagePos.height * 0.6f), item.spriteTex.avatarImage, item.spriteTex.avatarRect);
                        GUI.color = Color.white;
                    }
                }

                // The padlock is tinted magenta and drawn over the top-left corner of the picture.
                if(item.isLocked) {
                    GUI.color = new Color(0.95f, 0f, 0.39f, 1f);
                    GUI.DrawTexture(new Rect(0, avatarImagePos.height * 0.1f, avatarImagePos.width * 0.3f, avatarImagePos.width * 0.3f), lockedIcon);
                    GUI.color = Color.white;
                }

                GUI.EndGroup();

                GUI.color = isJunior ? new Color(1, 1, 1, 0.25f) : new Color(0.2666f, 0.2666f, 0.2666f, 0.25f);
                GUI.DrawTexture(new Rect(imagePos.width * 0.2f, imagePos.y + imagePos.height * 0.85f, doublePanel.width * 0.715f, Mathf.RoundToInt(imagePos.height * 0.015f)), lineDividers);
                GUI.color = Color.white;
            }

            // Each visible row advances the content height by three text lines. tempHeight2 keeps
            // only the last row's step, so scrollHeight2 becomes the full list height plus one
            // extra row of margin.
            tempHeight += textStyle.CalcHeight(new GUIContent(item.cost.ToString()), scroll2PosRect.width) * 3f;
            tempHeight2 = textStyle.CalcHeight(new GUIContent(item.cost.ToString()), scroll2PosRect.width) * 3f;

            currentSubStyle += textStyle.CalcHeight(new GUIContent(item.cost.ToString()), scroll2PosRect.width) * 0.3f;
        }
        tempStyle.alignment = tempAlign;

        scrollHeight2 = tempHeight + tempHeight2;

        GUI.EndScrollView();
        GUI.EndGroup();
    }

    public void DoSideMenuElement(Item_Type itemType, InternalStates state) {
        // Switches the screen to another category. The first entry of itemType becomes
        // selectedEntry and its textures are loaded, both scroll views go back to the top, and the
        // two content heights are estimated. If no entry has that type, selectedEntry keeps its
        // previous value.
        scrollPosition = scrollPosition2 = Vector2.zero;
        scrollHeight = 0;
        scrollHeight2 = 0;
        bool doneCalculating = false;
        foreach(Store_Entry entry in store_Entries) {
            if(entry.item_type == itemType) {
                Debug.Log("entry: " + entry.title);
                scrollHeight += GUI.skin.GetStyle(isJunior ? "MainLabelLeftWhite" : "MainLabelLeft").CalcHeight(new GUIContent(entry.title), scrollPosRect.width);
                if(!doneCalculating) {
                    selectedEntry = entry;
                    UpdateEntries(entry.textureSheet);
                    doneCalculating = true;
                }
            }
        }

        // Estimate per item: one line for the name, one for the price and 2.5% of the view height,
        // with 25% added at the end. DoStoreMenu replaces scrollHeight2 with its measured total on
        // the next draw.
        foreach(Store_Item item in selectedEntry.entry_items) {
            scrollHeight2 += GUI.skin.label.CalcHeight(new GUIContent(item.name), scroll2PosRect.width);
            scrollHeight2 += GUI.skin.label.CalcHeight(new GUIContent(item.cost.ToString()), scroll2PosRect.width);
            scrollHeight2 += scroll2PosRect.height * 0.025f;
        }
        scrollHeight2 *= 1.25f;

        if(scrollHeight < rightPanelRect.height * 0.9f) {
            scrollHeight = rightPanelRect.height * 0.9f;
        }
        if(scrollHeight2 < rightPanelRect.height * 0.9f) {
            scrollHeight2 = rightPanelRect.height * 0.9f;
        }
        internalState = state;
    }

    /// <summary>
    /// Rebuilds the drawable textures for every item of selectedEntry by type. Themes come from the
    /// sheet without a background, games from gamesImages, Misc items get the profile add-on icon,
    /// and Avatar and Music items get a sheet sprite with a random colour. textureSheet is used
    /// only by the sheet lookups.
    /// </summary>
    public void UpdateEntries(int textureSheet) {
        foreach(Store_Item item in selectedEntry.entry_items) {
            if(selectedEntry.item_type == Item_Type.Theme) {
                item.spriteTex = GetImageFromSheet(item.index.x, item.index.y, textureSheet);
            } else if(selectedEntry.item_type == Item_Type.Game) {
                // An out-of-range indexer is written back as 0, and that changed value is what a
                // later BUY puts into pendingItem.index.
                if(item.indexer < 0 || item.indexer >= gamesImages.Length) {
                    item.indexer = 0;
                }
                if(item.spriteTex == null) {
                    item.spriteTex = new SpriteTex();
                }
                // The game picture is moved into the background slot and avatarImage is cleared,
                // so DoStoreMenu draws it as a full picture without UV cropping or tint.
                item.spriteTex.avatarImage = gamesImages[item.indexer];
                item.spriteTex.avatarBackground = item.spriteTex.avatarImage;
                item.spriteTex.avatarImage = null;
                Debug.Log("Updating game icons for " + item.name);
            } else if(selectedEntry.item_type == Item_Type.Misc) {
                if(item.spriteTex == null) {
                    item.spriteTex = new SpriteTex();
                }
                item.spriteTex.avatarImage = profileAddonIcon;
            } else {
                item.spriteTex = GetTextureFromSheet(item.index.x, item.index.y, Random.Range(0, 5), textureSheet);
            }
        }
    }

    /// <summary>
    /// Uses the prefab's StaticSpriteSheet as a shared scratch selector. PickSprite sets its
    /// selected fields, which are copied out at once because the next call overwrites them. The
    /// returned SpriteTex holds references to the same textures, not copies.
    /// </summary>
    private SpriteTex GetTextureFromSheet(int x, int y, int colorIndex, int textureSheet) {
        SpriteTex returnVar = new SpriteTex();

        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(x, y, colorIndex, textureSheet);

        returnVar.avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
        returnVar.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
        returnVar.avatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
        returnVar.avatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;

        return returnVar;
    }

    /// <summary>
    /// Same as GetTextureFromSheet but through PickSpriteImage with no colour index, and the
    /// background slot is left empty.
    /// </summary>
    private SpriteTex GetImageFromSheet(int x, int y, int textureSheet) {
        SpriteTex returnVar = new SpriteTex();

        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSpriteImage(x, y, textureSheet);

        returnVar.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
        returnVar.avatarRect = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarSpriteRect;
        returnVar.avatarColor = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatarColor;

        return returnVar;
    }

    /// <summary>
    /// While a popup is visible, the base EndGUI drawing is dimmed to half-transparent grey; the
    /// colour is reset afterwards so the next GUI pass starts untinted.
    /// </summary>
    public override void EndGUI() {
        if(isPopUpVisible) {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        base.EndGUI();
        GUI.color = Color.white;
    }
}
