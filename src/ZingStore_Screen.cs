/*
 * Runs an in-game store screen built on Unity's immediate-mode GUI, where the user spends a
 * currency on avatars, themes, games, music and profile add-ons. Start loads icons and takes the
 * inventory from MCP.userInfo when there is one; otherwise it uses an empty inventory and a local
 * balance of 500. Start then hides items the inventory already holds. Each DoGUI pass lays out the
 * panels, the left buttons switch category through DoSideMenuElement, and DoStoreMenu draws the
 * tabs and items of the selected entry. Clicking an item fills pendingItem and clears one of four
 * pop-up flags. DoGUI then shows the matching pop-up, and a confirmed purchase deducts the cost,
 * adds the item to the inventory and reruns UpdateShopFromInventory.
 */
using UnityEngine;
using System.IO;

public class ZingStore_Screen : MenuScreen
{

    //Variables for dropdown menus
    private Rect screenSize;
    private Rect bottomPanelRect;
    private Rect topPanelRect;
    private Rect leftPanelRect;
    private Rect rightPanelRect;
    /// <summary>
    /// Only its size matters, since its origin is zero: 37.5% of the right panel's width and 90% of
    /// its height. It sizes the tab column and serves as a width for measuring text.
    /// </summary>
    private Rect scrollPosRect;
    /// <summary>
    /// The item column's size, 62.5% of the right panel's width. DoStoreMenu uses it for row
    /// widths, heights and thumbnail placement.
    /// </summary>
    private Rect scroll2PosRect;

    private float todayButtonScale;
    private float logoutButtonScale;
    private float teamButtonsWidth;
    private float bottomPanelSpacer;
    /// <summary>
    /// Content height of the tab scroll view. It is floored to 90% of the right panel height, so
    /// the content is never shorter than the view.
    /// </summary>
    private float scrollHeight;
    /// <summary>
    /// Content height of the item scroll view. DoStoreMenu overwrites it on every pass with the
    /// height it actually stacked.
    /// </summary>
    private float scrollHeight2;
    private Vector2 scrollPosition2;

    /// <summary>
    /// Touch timer and velocity pairs, passed by reference to HandleTouchRects from Update. The
    /// first pair drives scrollPosition and the second drives scrollPosition2.
    /// </summary>
    private float touchTimeScroll1 = 0;
    private float touchTimeScroll2 = 0;
    private Vector2 scrollVelocity1;
    private Vector2 scrollVelocity2;

    //Variables for avatars
    public GameObject avatarPrefab;
    private int avatarIndexX;
    private int avatarIndexY;
    private int avatarSheetIndex;
    private int avatarColorIndex;

    //Textures
    private Texture zingBitIcon;
    private Texture lockedIcon;
    private Texture profileAddonIcon;
    private Texture musicTex;

    public Texture[] backgroundTextures;
    /// <summary>
    /// Indexed by Store_Item.indexer for Game entries in UpdateEntries.
    /// </summary>
    public Texture[] gamesImages;
    /// <summary>
    /// internal states:
    ///     -Avatar:
    ///     -Themes (Backgrounds):
    ///     -Games (Move Sets):
    ///     -Misc Things:
    /// </summary>
    private enum InternalStates
    {
        Avatar,
        Themes,
        Games,
        Misc,
        Music

    }
    /// <summary>
    /// Chooses which category DoGUI hands to DoStoreMenu and which left button is drawn blue. Only
    /// Start (Avatar) and DoSideMenuElement set it.
    /// </summary>
    private InternalStates internalState;

    private bool progressVisible;
    private bool courseVisible;

    //Used for adding pop-ups and doing something else on success, only for zingstore
    public bool purchasePopUpTripped = true;
    public bool outOfZingBitsPopUpTripped = true;
    public bool demoOrTrialPopupTripped = true;
    public bool lockedPopupTripped = true;

    //Parameter that signifies if the user is a tryout or demo
    public bool demoOrTrial = false;

    //store entries storing all the items for sale
    public Store_Entry[] store_Entries;

    //default selected entry. mostly used for tabs
    private Store_Entry selectedEntry;

    //Store entry enum types
    public enum Item_Type
    {
        Avatar,
        Theme,
        Game,
        Misc,
        Music
    }

    //class holding information for the item selected
    public class Checkout
    {
        public Item_Type type;
        public string name;
        public int cost;
        /// <summary>
        /// Tile column and row copied from the clicked item. On purchase they become the avatar's
        /// indexX and indexY.
        /// </summary>
        public TextureIndex texindex;
        /// <summary>
        /// Holds the entry's textureSheet, replaced by the item's indexer for themes, games and
        /// misc items. It is stored as the avatar's sheetIndex, the theme's themeIndex or the
        /// add-on's addonIndex.
        /// </summary>
        public int index;
        public int indexColor;
        /// <summary>
        /// The item's filePath, stored as the clip of a purchased music record.
        /// </summary>
        public string path;
    }
    //item waiting for the user's purchase confirmation
    private Checkout pendingItem;

    [System.Serializable]
    public class Store_Entry
    {
        public string title;
        public string text;
        public Item_Type item_type;

        /// <summary>
        /// Sheet number passed to the sprite-sheet lookups. It becomes Checkout.index for avatars
        /// and music.
        /// </summary>
        public int textureSheet;

        public Store_Item[] entry_items;
    }

    [System.Serializable]
    public class Store_Item
    {
        public SpriteTex spriteTex;
        /// <summary>
        /// Column and row of the item's tile in the sprite sheet. Themes count the row from the
        /// opposite edge (see GetImageFromSheet).
        /// </summary>
        public TextureIndex index;
        public string name;
        public string filePath;
        public int cost;
        /// <summary>
        /// For games, an index into gamesImages that is reset to 0 when out of range. For misc
        /// items, it is matched against an inventory add-on's addonIndex. For themes, games and
        /// misc items, it is what a purchase records as the index.
        /// </summary>
        public int indexer;
        /// <summary>
        /// Copied from the matching add-on's unlocked value for misc items. Clicking a locked item
        /// opens the locked notice instead of a purchase.
        /// </summary>
        public bool isLocked;
        /// <summary>
        /// Cleared once the inventory holds a record with this item's name, or for misc items a
        /// bought add-on with its indexer. DoStoreMenu skips hidden items. Nothing here sets it
        /// back to true.
        /// </summary>
        public bool isVisible = true;
       
    }

    [System.Serializable]
    public class TextureIndex
    {
        public int x;
        public int y;
    }

    public class SpriteTex
    {
        public Texture avatarImage;
        public Texture avatarBackground;
    }

    //GUI Styles that needs to be stored a variable since fetching them every until  frame is pretty dumb.
    private GUIStyle textStyle_Head;
    private GUIStyle textStyle;

    public FileInfo[] info;
    public MCP.Inventory inventory;
    /// <summary>
    /// Local balance used when MCP.userInfo is null. Start sets it to 500, and each confirmed
    /// purchase lowers it by the cost.
    /// </summary>
    private int fakeZingBits;

    /// <summary>
    /// Hides owned items by checking every item of each entry against every inventory record of the
    /// matching category, so the cost is items times records. Avatars, games, themes and music
    /// match by name. Misc items match by number and also take their lock state from the inventory.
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
                    for (int k = 0; k < inventory.avatars.Count; k++)
                    {

                        // string.CompareTo compares under the current culture and returns 0 when
                        // the two names sort as equal.
                        if (store_Entries[i].entry_items[j].name.CompareTo(inventory.avatars[k].name) == 0)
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
                    for (int k = 0; k < inventory.games.Count; k++)
                    {

                        if (store_Entries[i].entry_items[j].name.CompareTo(inventory.games[k].gameName) == 0)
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
                    for (int k = 0; k < inventory.themes.Count; k++)
                    {

                        if (store_Entries[i].entry_items[j].name.CompareTo(inventory.themes[k].name) == 0)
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
                    for (int k = 0; k < inventory.music.Count; k++)
                    {

                        if (store_Entries[i].entry_items[j].name.CompareTo(inventory.music[k].name) == 0)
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
                    for (int k = 0; k < inventory.profileAddons.Count; k++)
                    {
                        // int.Parse throws if addonIndex is not an integer string. A record added
                        // by a purchase stores pendingItem.index.ToString(), so "3" matches the
                        // item whose indexer is 3.
                        if(store_Entries[i].entry_items[j].indexer == int.Parse(inventory.profileAddons[k].addonIndex))
                        {
                            // Only the exact value "0" locks the item, and any other value unlocks
                            // it. The item is hidden only when bought is exactly "1".
                            if (inventory.profileAddons[k].unlocked == "0")
                                store_Entries[i].entry_items[j].isLocked = true;
                            else
                                store_Entries[i].entry_items[j].isLocked = false;

                            if(inventory.profileAddons[k].bought == "1")
                                store_Entries[i].entry_items[j].isVisible = false;
                        }
                    }
                }

            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // Init runs first. The screen then opens on the Avatar category with store_Entries[0] as
        // its tab, which assumes store_Entries is non-empty and that its first entry is the one to
        // show.
        Init();
        internalState = InternalStates.Avatar;
        selectedEntry = store_Entries[0];
        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(5, 5, 5, 0);
        zingBitIcon = Resources.Load("GUI/zingbit_icon") as Texture;
        lockedIcon = Resources.Load("GUI/padlock_icon") as Texture;
        musicTex = Resources.Load("GUI/music_icon") as Texture;
        profileAddonIcon = Resources.Load("icon_mentorprofile") as Texture;


        // Builds sprites only for the first entry's items, each with a random colour index from 0
        // to 4, because the int overload of Random.Range excludes its upper bound. Other entries
        // get their sprites when UpdateEntries selects them.
        foreach (Store_Item entry in selectedEntry.entry_items)
        {
            entry.spriteTex = GetTextureFromSheet(entry.index.x, entry.index.y, Random.Range(0, 5), selectedEntry.textureSheet);
        }

        // With a logged-in user, owned items are hidden straight away, and a trial flag of "1"
        // switches the store to demo mode.
        if (MCP.userInfo != null)
        {
            Debug.Log("Getting user inventory from MCP");
            inventory = MCP.userInfo.memberProfile.myInventory;
            Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: " + inventory.games.Count + ", Music count: " + inventory.music.Count);
            UpdateShopFromInventory();

            if (MCP.userInfo.isTrial == "1")
                demoOrTrial = true;
        }
        else
        {
            // Without a user, the store runs on an empty inventory and 500 local currency.
            // UpdateShopFromInventory is not called here, so every item stays visible.
            inventory = new MCP.Inventory();
            fakeZingBits = 500;
            Debug.Log("Inventory: Avatar count: " + inventory.avatars.Count + " ,Theme count: " + inventory.themes.Count + " ,Game count: " + inventory.games.Count + ", Music count: " + inventory.music.Count);
        }

         pendingItem = null;
    }

    /// <summary>
    /// Draws a square currency icon inset 2.5% of the area's width from its left edge, with the
    /// number starting 1.375 icon widths further right. It changes GUI.skin.label's alignment and
    /// font size, and these settings stay in effect for later labels drawn with that skin. For
    /// example, a 1920-pixel-wide screen gives a font size of (int)(1920 × 0.01875) = 36.
    /// </summary>
    void DrawZingCurrency(Rect area, int value)
    {
        Rect r = ScaleRect(area, 1, 0.7f);
        r.x = area.x + area.width * 0.025f;
        r.width = r.height;
        GUI.DrawTexture(r, zingBitIcon);
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        GUI.skin.label.fontSize = (int)(Screen.width * 0.01875f);
        GUI.Label(new Rect(area.x + r.width * 1.375f, area.y, area.width - r.width, area.height), value.ToString());
    }

    void Update()
    {
        // Screen state advances first. Touch dragging is then applied to the tab list through
        // scrollPosRect and to the item list through rightPanelRect.
        UpdateScreen();
        HandleTouchRects(scrollPosRect, ref touchTimeScroll1, ref scrollVelocity1, ref scrollPosition);
        HandleTouchRects(rightPanelRect, ref touchTimeScroll2, ref scrollVelocity2, ref scrollPosition2);
    }




    //handles all the GUI stuff, duh.
    public override void DoGUI()
    {
        DoTitleBar(MCP.Text((int)TextIndex.Title));
        DoSideGizmo(true);
        // Layout is rebuilt only on the first pass or after a width change; a height-only change
        // keeps the old rects. At 1920×1080, rightPanelRect is (384, 194.4, 1440, 864),
        // scrollPosRect is 540×777.6, and scroll2PosRect is 900 wide.
        if (screenSize.width == 0 || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            topPanelRect = new Rect(screenSize.width * 0.025f, screenSize.height * 0.085f, screenSize.width * 0.95f, screenSize.height * 0.1f);
            leftPanelRect = new Rect(screenSize.width * 0f, screenSize.height * 0.225f, screenSize.width * 0.2f, screenSize.height * 0.85f);
            rightPanelRect = new Rect(screenSize.width * 0.2f, screenSize.height * 0.18f, screenSize.width * 0.75f, screenSize.height * 0.8f);
            scrollPosRect = new Rect(0, 0, rightPanelRect.width * 0.375f, rightPanelRect.height * 0.9f);
            scroll2PosRect = new Rect(0, 0, rightPanelRect.width * 0.625f, rightPanelRect.height * 0.9f);


            teamButtonsWidth = leftPanelRect.width * 0.8f;
            // The left buttons are one spacer tall, at offsets 0, 1.5, 3, 4.5 and 6 spacers, which
            // leaves half a spacer between them. A panel height of 864 gives a spacer of 77.76.
            bottomPanelSpacer = rightPanelRect.height * 0.09f;
        
            textStyle_Head = GUI.skin.GetStyle("Spotlight_Label");
            textStyle = GUI.skin.GetStyle("PopOutGizmo_Link");

            scrollHeight = 0;
            scrollHeight2 = 0;
            // Only Avatar titles are summed because the screen opens on Avatar. DoSideMenuElement
            // recomputes this sum for other categories.
            foreach (Store_Entry se in store_Entries)
            {
                if (se.item_type == Item_Type.Avatar)
                {
                    scrollHeight += textStyle_Head.CalcHeight(new GUIContent(se.title), scrollPosRect.width);
                }
            }
            if (scrollHeight < rightPanelRect.height * 0.9f)
                scrollHeight = rightPanelRect.height * 0.9f;

            // scrollHeight2 was just reset to zero, so this sets it to 90% of the panel height
            // until DoStoreMenu measures the real value.
            if (scrollHeight2 < rightPanelRect.height * 0.9f)
                scrollHeight2 = rightPanelRect.height * 0.9f;
        }
        GUI.Box(new Rect(screenSize.width * 0.025f, rightPanelRect.y * 0.52f, screenSize.width * 0.95f, screenSize.height * 0.89f), string.Empty, "GlassBox");

        GUI.BeginGroup(topPanelRect);
        // The currency number starts where the measured label text ends. The balance is the parsed
        // zingBits string of the user, or fakeZingBits when offline.
        Rect zingLabelArea = new Rect(topPanelRect.width * 0.03f, topPanelRect.height * 0.25f, topPanelRect.width * 0.2f, topPanelRect.height * 0.94f);
        Vector2 labelSize = GUI.skin.GetStyle("MyZingButtonLabelLeft").CalcSize(new GUIContent(MCP.Text((int)TextIndex.ZINGBITS)));
        GUI.Label(zingLabelArea, MCP.Text((int)TextIndex.ZINGBITS) + " ", "MyZingButtonLabelLeft");
        DrawZingCurrency(new Rect(zingLabelArea.x + labelSize.x, topPanelRect.height * 0.251f, Screen.width * 0.3f, topPanelRect.height * 0.9f), (MCP.userInfo != null ? int.Parse(MCP.userInfo.zingBits) : fakeZingBits));
        GUI.EndGroup();
        // Inside this group, every rect DoStoreMenu builds is relative to the right panel's
        // corner.
        GUI.BeginGroup(rightPanelRect);
        switch (internalState)
        {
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

        GUI.EndGroup();

        GUI.BeginGroup(leftPanelRect);
        // The current category's button is drawn blue and does nothing when clicked. Each other
        // category's button is red and switches to that category through DoSideMenuElement.
        if (internalState == InternalStates.Avatar)
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, 0, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.AVATAR), "BlueButton", true))
            {

            }
        }
        else
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, 0, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.AVATAR), "RedButton", true))
                DoSideMenuElement(Item_Type.Avatar, InternalStates.Avatar);
        }

        if (internalState == InternalStates.Themes)
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 1.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.THEME), "BlueButton", true))
            {

            }
        }
        else
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 1.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.THEME), "RedButton", true))
                DoSideMenuElement(Item_Type.Theme, InternalStates.Themes);
        }

        if (internalState == InternalStates.Games)
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.GAME), "BlueButton", true))
            {

            }
        }
        else
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 3, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.GAME), "RedButton", true))
                DoSideMenuElement(Item_Type.Game, InternalStates.Games);
        }

        if (internalState == InternalStates.Music)
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.MUSIC), "BlueButton", true))
            {

            }
        }
        else
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 4.5f, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.MUSIC), "RedButton", true))
                DoSideMenuElement(Item_Type.Music, InternalStates.Music);
        }

        if (internalState == InternalStates.Misc)
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 6, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.MISC), "BlueButton", true))
            {
            }
        }
        else
        {
            if (DoButton(new Rect(leftPanelRect.width * 0.56f - teamButtonsWidth * 0.5f, bottomPanelSpacer * 6, teamButtonsWidth, bottomPanelSpacer), MCP.Text((int)TextIndex.MISC), "RedButton", true))
                DoSideMenuElement(Item_Type.Misc, InternalStates.Misc);
        }


        GUI.EndGroup();

        // Confirmation pop-up. DoPopUpBox returns true once the pop-up closes, and
        // hasPopUpBeenCanceled then tells a confirm from a cancel. The flag is restored first so
        // items become clickable again either way.
        if (purchasePopUpTripped == false && demoOrTrial == false)
        {
                string message = MCP.Text((int)TextIndex.CONFIRMZINGBITS);
                if (pendingItem != null)
                    message = MCP.Text((int)TextIndex.CONFIRMZINGBITS1) + " " + pendingItem.cost + " " + MCP.Text((int)TextIndex.CONFIRMZINGBITS2) + pendingItem.name + "'?";


                if (DoPopUpBox(MCP.Text((int)TextIndex.PURCHASE), message, PopUpType.zingbitspent))
                    {

                    purchasePopUpTripped = true;
                    if (!hasPopUpBeenCanceled() && pendingItem != null)
                    {
                        Debug.Log("User confirmed to buy item");
                        if (MCP.userInfo != null)
                        {
                            Debug.Log("Deducting real zingbits");
                            // The real balance is stored as a string, so it is parsed, reduced and
                            // written back before the profile update coroutine starts. int.Parse
                            // throws on a non-numeric value.
                            int newZingBits = int.Parse(MCP.userInfo.zingBits) - pendingItem.cost;
                            MCP.userInfo.zingBits = newZingBits.ToString();

                            StartCoroutine(MCP.UpdateMemberProfile(false));
                        }
                        else
                            fakeZingBits -= pendingItem.cost;

                        // Turns the Checkout into the inventory record type for its category. Each
                        // record copies only the fields that category uses.
                        switch (pendingItem.type)
                        {
                            case Item_Type.Avatar:
                                MCP.MyAvatar avatar = new MCP.MyAvatar();

                                avatar.name = pendingItem.name;
                                avatar.indexX = pendingItem.texindex.x;
                                avatar.indexY = pendingItem.texindex.y;
                                avatar.sheetIndex = pendingItem.index;
                                avatar.indexColor = pendingItem.indexColor;

                                inventory.avatars.Add(avatar);
                                break;
                            case Item_Type.Game:
                                MCP.MyGames game = new MCP.MyGames();

                                game.gameName = pendingItem.name;

                                inventory.games.Add(game);
                                break;
                            case Item_Type.Theme:
                                MCP.MyTheme theme = new MCP.MyTheme();

                                theme.name = pendingItem.name;
                                // For themes, index already holds the item's indexer, as set in
                                // DoStoreMenu.
                                theme.themeIndex = pendingItem.index.ToString();

                                inventory.themes.Add(theme);
                                break;
                            case Item_Type.Music:
                                MCP.MyMusic music = new MCP.MyMusic();
                                music.name = pendingItem.name;
                                music.clip = pendingItem.path;
                                music.selectedActivityMusic = false;
                                music.selectedBackgroundMusic = false;
                                inventory.music.Add(music);
                                break;
                            case Item_Type.Misc:
                                Debug.Log("Index: " + pendingItem.index);
                                MCP.MyProfileAddons profAddon = new MCP.MyProfileAddons();
                                profAddon.name = pendingItem.name;
                                profAddon.addonIndex = pendingItem.index.ToString();
                                // Marking the add-on as bought lets the UpdateShopFromInventory
                                // call below hide it through the indexer match.
                                profAddon.bought = "1";
                                inventory.profileAddons.Add(profAddon);
                                break;
                        }

                        if (MCP.userInfo != null)
                        {
                            Debug.Log("Updating member profile and zingbits");
                            StartCoroutine(MCP.UpdatePurchase());
                        }
                        // After the record is added, the purchase is sent when a user exists, the
                        // store is rescanned so the new item disappears, and the cost feeds
                        // achievement progress.
                        UpdateShopFromInventory();
                        Debug.Log("New Inventory: " + LitJson.JsonMapper.ToJson(inventory));
                        Achievements.AddProgress("Zing Spree", pendingItem.cost);
                        Achievements.AddProgress("Wanderlust", 1, 7);
                    }
                    else
                    {
                        // A cancel drops pendingItem, and purchasePopUpTripped was already
                        // restored above.
                        Debug.Log("User cancelled purchase");
                        pendingItem = null;
                    }
                }
            
        }


        // Out-of-currency pop-up. The shortfall is the cost minus the balance, so a cost of 120
        // against a balance of 80 shows 40.
        if (outOfZingBitsPopUpTripped == false && demoOrTrial == false)
        {
            string message = MCP.Text((int)TextIndex.OFFER);
            if (pendingItem != null)
                if (MCP.userInfo == null)
                    message = MCP.Text((int)TextIndex.OFFER1)  + " " + (pendingItem.cost - fakeZingBits).ToString() + " " + MCP.Text((int)TextIndex.OFFER2) + pendingItem.name + "'";
                else
                    message = MCP.Text((int)TextIndex.OFFER1) + " " + (pendingItem.cost - int.Parse(MCP.userInfo.zingBits)).ToString() + " " + MCP.Text((int)TextIndex.OFFER2) + pendingItem.name + "'";

            if (DoPopUpBox(MCP.Text((int)TextIndex.TITLE), message, PopUpType.notenoughzingbits))
            {
                outOfZingBitsPopUpTripped = true;
               purchasePopUpTripped = true;
            }
        }
        // The demo notice ignores demoOrTrial. Closing it also restores purchasePopUpTripped,
        // although a demo click may have cleared that flag too.
        if (demoOrTrialPopupTripped == false)
        {
            if (DoPopUpBox(MCP.Text((int)TextIndex.TITLE), MCP.Text((int)TextIndex.DEMOORTRIAL), PopUpType.demoOrTrialPurchaseAttempt))
            {
                demoOrTrialPopupTripped = true;
                purchasePopUpTripped = true;
            }
        }

        if (lockedPopupTripped == false)
        {
            string message = MCP.Text((int)TextIndex.LOCKED);
            if (pendingItem != null)
                message = MCP.Text((int)TextIndex.LOCKED1) + pendingItem.name + MCP.Text((int)TextIndex.LOCKED2);
            // The locked notice names the item. Closing it, like closing the other notices, makes
            // items clickable again.
            if (DoPopUpBox(MCP.Text((int)TextIndex.LEVELLOCKED), message, PopUpType.notification))
            {
                lockedPopupTripped = true;
                purchasePopUpTripped = true;
            }
        }
    }

    /// <summary>
    /// Draws two scroll views side by side inside the right-panel group. The left view holds a tab
    /// for each entry of itemType, and the right view holds the items of selectedEntry. A tab click
    /// swaps selectedEntry and rebuilds its sprites, and an item click starts the purchase flow.
    /// </summary>
    void DoStoreMenu(Item_Type itemType)
    { 
        // Left Panel, renders the tabs that display on the left side of the screen.
        scrollPosition = GUI.BeginScrollView(new Rect(0, rightPanelRect.height * 0.05f, scrollPosRect.width * 1.075f, rightPanelRect.height * 0.90f), scrollPosition, new Rect(0, 0, rightPanelRect.width * 0.28f, scrollHeight), false, true);
        GUI.Box(new Rect(0, 0, scrollPosRect.width * 0.95f, scrollHeight), string.Empty, "PopOutGizmo_Header");
        float currentScrollHeight = scrollPosRect.height * 0.025f;
        float currentScrollHeight2 = 0;
        float scale = 1.325f;

        foreach (Store_Entry entry in store_Entries)
        {
            if (entry.item_type == itemType)
            {
                // A tab is twice its textStyle title height, but the next tab moves down by 2.1
                // times the height measured with textStyle_Head. The selected entry's tab is drawn
                // blue.
                if (DoButton(new Rect(scrollPosRect.width * 0.025f, currentScrollHeight, scrollPosRect.width * 0.9f,textStyle.CalcHeight(new GUIContent(entry.title), scrollPosRect.width) * 2), entry.title, (selectedEntry == entry) ? "BlueButton" : "RedButton", true))
                {
                    Debug.Log("Clicked a Submenu");
                    // Choosing a tab resets the item list to its top, because the new entry may
                    // have fewer items.
                    scrollPosition2 = Vector2.zero;
                    selectedEntry = entry;
                    UpdateEntries(entry.textureSheet);

                }
                currentScrollHeight += textStyle_Head.CalcHeight(new GUIContent(entry.title), scrollPosRect.width) * 2.1f;
            }
        }
        GUI.EndScrollView();

        // Right Panel, renders the items that are available to buy
        scrollPosition2 = GUI.BeginScrollView(new Rect(scrollPosRect.width * 1.1f, rightPanelRect.height * 0.05f, scroll2PosRect.width * 0.95f, rightPanelRect.height * 0.90f), scrollPosition2, new Rect(0, 0, rightPanelRect.width * 0.38f, scrollHeight2), false, false);
        foreach (Store_Item entry in selectedEntry.entry_items)
        {


            // Lets skip of this during rendering if its been bought
            if (!entry.isVisible)
                continue;


            // Rows scale with the number of store entries across all categories, not items. For
            // example, a view height of 777.6 with 10 entries gives 777.6 × 1.8 / 10 × 0.4 ≈
            // 55.99, which makes a button about 100.8 tall.
            float heightForItem = scroll2PosRect.height * 1.8f / store_Entries.Length * 0.4f;
            float nameSize = textStyle_Head.CalcHeight(new GUIContent(entry.name), scrollPosRect.width);
            Rect button = new Rect(scroll2PosRect.x, currentScrollHeight2, scroll2PosRect.width * 0.875f, heightForItem * 1.8f);
            // An item is clickable only when no purchase pop-up is pending and no pop-up is
            // active. Otherwise it is drawn as a plain box that looks the same.
            if (purchasePopUpTripped == true)
            {
                if (!isPopUpActive())
                {
                    if (DoButton(button, string.Empty, "PopOutGizmo_Header", true))
                    {
                        Debug.Log("Clicked an Item.");
                        pendingItem = new Checkout();
                        pendingItem.type = itemType;
                        pendingItem.cost = entry.cost;
                        pendingItem.name = entry.name;
                        pendingItem.path = entry.filePath;
                        pendingItem.texindex = entry.index;
                        // Avatars and music keep the sheet number, while themes, games and misc
                        // items use their own indexer.
                        pendingItem.index = selectedEntry.textureSheet;
                        if (itemType == Item_Type.Theme || itemType == Item_Type.Game || itemType == Item_Type.Misc)
                        {
                            pendingItem.index = entry.indexer;
                        }
                        // For a logged-in user with an unlocked item, the balance decides between
                        // the purchase and out-of-currency pop-ups. In demo mode the demo flag is
                        // also cleared, and because the other two pop-ups check demoOrTrial, only
                        // the demo notice appears.
                        if (MCP.userInfo != null)
                        {
                            if (!entry.isLocked)
                            {
                                if (int.Parse(MCP.userInfo.zingBits) >= entry.cost)
                                {
                                    purchasePopUpTripped = false;
                                }
                                else
                                    outOfZingBitsPopUpTripped = false;

                                if (demoOrTrial) demoOrTrialPopupTripped = false;


                            }
                            else
                                lockedPopupTripped = false;
                        }
                        else
                        {
                            // Offline, demo mode is checked first, so each click clears exactly
                            // one flag.
                            if (!entry.isLocked)
                            {
                                if (demoOrTrial)
                                    demoOrTrialPopupTripped = false;
                                else if (fakeZingBits >= entry.cost)
                                    purchasePopUpTripped = false;
                                else
                                    outOfZingBitsPopUpTripped = false;
                            }
                            else
                                lockedPopupTripped = false;
                        }

                    }
                }
                else
                {
                    GUI.Box(button, string.Empty, "PopOutGizmo_Header");
                }
            }
            else
            {
                GUI.Box(button, string.Empty, "PopOutGizmo_Header");
            }
            // The name label sits at the top of the row, and the cost is drawn one name height
            // below it.
            GUI.Label(new Rect(rightPanelRect.width * 0.025f, button.y + nameSize * 0.03f, scroll2PosRect.width * 0.95f, nameSize), entry.name, textStyle_Head);

            // Each cost label is placed just below its item's name, within the item's row.
            DrawZingCurrency(new Rect(rightPanelRect.width * 0.0125f, button.y + nameSize, scrollPosRect.width ,heightForItem), entry.cost);
            // The thumbnail is 20% of the column's width, starts 65% of the way across, and sits
            // 3% of the view height below the row's top.
            Rect picArea = new Rect((scroll2PosRect.width * 0.65f), currentScrollHeight2 + scroll2PosRect.height * 0.03f, (scroll2PosRect.width * 0.2f), scroll2PosRect.height * 0.2f);

            GUI.BeginGroup(picArea);
            // Music items get no thumbnail, only the lock icon when locked.
            if(itemType == Item_Type.Music)
            {
            }
            else
            {

                // spriteTex must already have been filled by Start or UpdateEntries. The texture
                // checks rely on Unity's implicit bool, which is false for null or destroyed
                // textures.
                if (entry.spriteTex.avatarBackground)
                    GUI.DrawTexture(new Rect(0, -7, picArea.width, picArea.height), entry.spriteTex.avatarBackground, ScaleMode.ScaleToFit);
                if (entry.spriteTex.avatarImage)
                    GUI.DrawTexture(new Rect(picArea.width * 0.2f, picArea.height * 0.1f, picArea.width * 0.6f, picArea.width * 0.6f), entry.spriteTex.avatarImage);

                // Misc items draw the add-on icon again, lower in the thumbnail.
                if(itemType == Item_Type.Misc)
                {
                    GUI.DrawTexture(new Rect(picArea.width * 0.2f, picArea.height * 0.5f, picArea.width * 0.6f, picArea.width * 0.6f), profileAddonIcon);
                }
            }
            if (entry.isLocked)
                GUI.DrawTexture(new Rect(0, 0, picArea.width * 0.3f, picArea.width * 0.3f), lockedIcon);
            GUI.EndGroup();
            // Each row advances by four times the measured height of its cost text. This running
            // total becomes scrollHeight2 below.
            currentScrollHeight2 += textStyle.CalcHeight(new GUIContent(entry.cost.ToString()), scroll2PosRect.width) * 4;
            scale+= textStyle.CalcHeight(new GUIContent(entry.cost.ToString()), scroll2PosRect.width) * 0.2f;
        }
        scrollHeight2 = currentScrollHeight2;
        GUI.EndScrollView();
    }

    /// <summary>
    /// Switches category. It resets both scroll positions, selects the first entry of itemType and
    /// rebuilds its sprites, then estimates both content heights before setting the state. If no
    /// entry has that type, selectedEntry keeps the previous category's entry. The item-height
    /// estimate is name height plus cost height plus 2.5% of the view per item, times 1.25, and the
    /// next DoStoreMenu pass replaces it.
    /// </summary>
    void DoSideMenuElement(Item_Type itemType, InternalStates state)
    {
        scrollPosition = scrollPosition2 = Vector2.zero;
        scrollHeight = 0;
        scrollHeight2 = 0;
        bool set = false;
        foreach (Store_Entry se in store_Entries)
        {
            if (se.item_type == itemType)
            {
                scrollHeight += textStyle_Head.CalcHeight(new GUIContent(se.title), scrollPosRect.width);
                if (!set)
                {
                    selectedEntry = se;
                    UpdateEntries(se.textureSheet);
                    set = true;
                }
            }
        }
        foreach(Store_Item entry in selectedEntry.entry_items)
        {
            scrollHeight2 += GUI.skin.label.CalcHeight(new GUIContent(entry.name), scroll2PosRect.width);
            scrollHeight2 += GUI.skin.label.CalcHeight(new GUIContent(entry.cost.ToString()), scroll2PosRect.width);
            scrollHeight2 += scroll2PosRect.height * 0.025f;
        }
        scrollHeight2 *= 1.25f;

        // Both heights are floored to 90% of the panel height, matching the view size.
        if (scrollHeight < rightPanelRect.height * 0.9f)
            scrollHeight = rightPanelRect.height * 0.9f;

        if (scrollHeight2 < rightPanelRect.height * 0.9f)
            scrollHeight2 = rightPanelRect.height * 0.9f;

        internalState = state;
    }

   /// <summary>
   /// Rebuilds the thumbnails of every item in selectedEntry according to its category. Themes get
   /// an image only, games get a gamesImages picture, misc items get the add-on icon, and avatars
   /// and music get a sprite with a random colour index from 0 to 4.
   /// </summary>
   void UpdateEntries(int textureSheet)
    {
        foreach (Store_Item entry in selectedEntry.entry_items)
        {
            if (selectedEntry.item_type == Item_Type.Theme)
                entry.spriteTex = GetImageFromSheet(entry.index.x, entry.index.y, textureSheet);
            else if(selectedEntry.item_type == Item_Type.Game)
            {
                // An out-of-range indexer is rewritten to 0 on the item itself, so the item then
                // uses the first game image. Because indexer is also the purchase index for games,
                // that purchase records 0.
                if(entry.indexer <0  || entry.indexer >= gamesImages.Length)
                {
                    entry.indexer = 0;
                }
                if (entry.spriteTex == null)
                    entry.spriteTex = new SpriteTex();
                // The game image goes into the background slot and the image slot is cleared.
                // DoStoreMenu then draws it over the whole thumbnail with ScaleToFit instead of as
                // the smaller centered image.
                entry.spriteTex.avatarImage = gamesImages[entry.indexer];
                entry.spriteTex.avatarBackground = entry.spriteTex.avatarImage ;
                entry.spriteTex.avatarImage = null;
                Debug.Log("Updating game icons for " + entry.name);
            }
            else if(selectedEntry.item_type == Item_Type.Misc)
            {
                if(entry.spriteTex == null)
                {
                    entry.spriteTex = new SpriteTex();
                }
                entry.spriteTex.avatarImage = profileAddonIcon;
            }
            else
                entry.spriteTex = GetTextureFromSheet(entry.index.x, entry.index.y, Random.Range(0, 5), textureSheet);
        }
    }

    /// <summary>
    /// Uses the prefab's StaticSpriteSheet as a shared picker. PickSprite sets selectedBackground
    /// and selectedAvatar, and both are read back right away before the next pick overwrites them.
    /// </summary>
    SpriteTex GetTextureFromSheet(int x, int y, int colorIndex, int textureSheet)
    {

        SpriteTex tex = new SpriteTex();

        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSprite(x, y, colorIndex, textureSheet);
        tex.avatarBackground = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedBackground;
        tex.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
        return tex;
    }

    SpriteTex GetImageFromSheet(int x, int y, int textureSheet)
    {
        SpriteTex tex = new SpriteTex();
        // Flips the row within the sheet. With 4 rows, y = 0 becomes 3, so a theme's row counts
        // from the opposite edge to an avatar's.
        y = (avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().avatarSheet[textureSheet].tilesY - 1) - y;
        avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().PickSpriteImage(x, y, textureSheet);
        tex.avatarImage = avatarPrefab.GetComponentInChildren<StaticSpriteSheet>().selectedAvatar;
        return tex;
    }
}
