/*
 * Draws the games menu as one horizontally scrolling strip of tier panels. Each panel lists that
 * tier's games with PLAY or UNLOCK buttons, a preview link and a tournament prize area. Awake
 * reads MCP.userInfo (or its absence) to decide which games show and which tiers are locked,
 * counts the tiers and builds the panel rects. It also builds tierGames, tournamentGames and the
 * preview lists, all in the same order as myGames. DoGUI switches on internalState, either handing
 * control to an added store component or drawing the panels; Update loads a challenge game's scene
 * when a challenge is pending. Clicks that fail a purchase check only clear a flag, and EndGUI
 * then draws the matching popup through DrawPopups.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides DoGUI, Back and EndGUI from MenuScreen and relies on its helpers (DoButton, LoadMenu,
/// DoTitleBar and others) for drawing and navigation.
/// </summary>
public class MyGames_Screen_New : MenuScreen {
    /// <summary>
    /// Cached screen rect that all layout is derived from; DoGUI compares it with Screen.width and
    /// Screen.height each frame and rebuilds the tier rects when they differ.
    /// </summary>
    Rect screenSize;
    Rect bottomPanelRect;

    /// <summary>
    /// Icon side length, 13.5% of screen width; each game slot in a tier advances by 1.25 times
    /// this value.
    /// </summary>
    private float gameIconSize;

    private Vector2 myGamesScrollVelocity;
    private Vector2 cortexGamesScrollVelocity;

    private float touchTimeMyGames;
    private float touchTimeCortexGames;

    /// <summary>
    /// Scroll offset of the tier strip; Update's touch handling and GUI.BeginScrollView both read
    /// and write it, and it is forced to zero every frame during the tutorial.
    /// </summary>
    private Vector2 cortexGamesScrollPosition;
    /// <summary>
    /// Source list set outside this class; every other per-game list is built from it in Awake and
    /// keeps its order, so a game's index here is also its preview index.
    /// </summary>
    public List<MyGames> myGames;
    /// <summary>
    /// Names matched against myGames in Awake; a match inside an unlocked tier makes the game
    /// playable and marks it cortexGame, which keeps it out of the purchase path.
    /// </summary>
    public List<CortexGames> cortexGames;
    GUIStyle styleCache;

    Texture infoIcon;
    Texture zingbitIcon;
    Texture lockedIcon;
    /// <summary>
    /// Inverted flag: true means no popup; a click that lacks zingbits sets it false, and
    /// DrawPopups shows the popup until its box returns true.
    /// </summary>
    bool notEnoughZingbitsTripped = true;
    bool notEnoughInsightsTripped = true;
    /// <summary>
    /// One more than the highest tier number in myGames, with a minimum of 1, so it counts tiers 0
    /// through the highest.
    /// </summary>
    public int tiers;
    /// <summary>
    /// One rect per tier, in scroll-view content coordinates, laid out left to right; the resize
    /// code assigns by index, so the list must keep exactly tiers entries.
    /// </summary>
    private List<Rect> tierRects;
    /// <summary>
    /// DoGUI rewrites this and botPanelRect for each tier it draws, so between frames they hold the
    /// last tier's values; all tiers share one height, so the scroll view's content height is the
    /// same either way.
    /// </summary>
    private Rect topPanelRect;
    private Rect botPanelRect;

    [Serializable]
    public class MyGames {
        public string gameName;
        public string sceneToLoad;
        public Texture gameIcon;
        public Texture previewPic;
        public Color gameColor;
        public string description;
        /// <summary>
        /// True when the game can be played (owned, a cortex game in an unlocked tier, or no user
        /// at all); false draws a padlock and an UNLOCK button instead of PLAY.
        /// </summary>
        public bool show;
        public bool tierLocked;
        public bool cortexGame;
        public int tier;
        public int price;
    }

    [Serializable]
    public class CortexGames {
        public string gameName;
        public string sceneToLoad;
        public Texture gameIcon;
    }

    public List<TierGames> tierGames;
    public List<TournamentGame> tournamentGames;
    public enum InternalState {
        gameScreen,
        store,
        challenge,
    }

    /// <summary>
    /// Per-game copy used for drawing, filled from myGames once in Awake; its show and cortexGame
    /// values are a snapshot taken at that time.
    /// </summary>
    public class TierGames {
        public string gameName;
        public string sceneToLoad;
        public Texture gameIcon;
        public Color gameColor;
        public bool show;
        public bool tierLocked;
        public bool cortexGame;
        public int tier;
        public int price;
    }

    /// <summary>
    /// One entry per tier for the tournament area; tierLocked starts true and Awake sets it true
    /// again.
    /// </summary>
    public class TournamentGame {
        public string gameName;
        public string sceneToLoad;
        public Texture gameIcon;
        public Color gameColor;
        public bool show;
        public int tier;
        public bool tierLocked = true;
    }

    private float scrollWidth;
    /// <summary>
    /// Screen mode. Challenge is set in Awake when MCP.gameChallengeInfo names a game, and Update
    /// then loads that game's scene.
    /// </summary>
    private InternalState internalState = InternalState.gameScreen;
    /// <summary>
    /// Guards DoGUI so the store component is added to the GameObject only once.
    /// </summary>
    private bool doStore;
    private NewZingStore_Screen store;
    public GameObject avatarPrefab;
    private Texture avatarBackground;
    private Texture avatarImage;
    private Texture musicTex;
    public TextAsset storeEntriesText;
    /// <summary>
    /// Parsed from storeEntriesText in Awake and handed to the store component when the store state
    /// first runs.
    /// </summary>
    protected NewZingStore_Screen.Store_Entry[] zingStore_Entries;
    public Texture[] gamesImages;
    /// <summary>
    /// Highest tier index the member may play; tiers above it are dimmed, locked and hidden.
    /// </summary>
    private int tierUnlocked;
    private string tierUnlockedString;
    /// <summary>
    /// The member's currentInsightNumber minus one, or 1 with no user; for example "3" gives 2,
    /// unlocking tiers 0, 1 and 2.
    /// </summary>
    private int currentInsight;
    private NewZingStore_Screen.InternalStates storeState;
    /// <summary>
    /// Store entry shape: a title and text, an item type, a texture sheet number and an array of
    /// Store_Item.
    /// </summary>
    public class Store_Entry {
        public string title;
        public string text;
        public Item_Type item_type;
        public int textureSheet;
        public Store_Item[] entry_items;
    }
    /// <summary>
    /// One purchasable item: its sprite textures, a sheet position, cost, lock and visibility
    /// state, and tier.
    /// </summary>
    public class Store_Item {
        public SpriteTex spriteTex;
        public TextureIndex index;
        public string name;
        public string filePath;
        public int cost;
        public int indexer;
        public bool isLocked;
        public bool isVisible = true;
        public int tier;
    }
    public enum Item_Type {
        Avatar,
        Theme,
        Game,
        Misc,
        Music
    }
    public class SpriteTex {
        public Texture avatarImage;
        public Texture avatarBackground;
        public Rect avatarRect;
        public Color avatarColor;
    }
    /// <summary>
    /// Describes one pending purchase: its item type, name, cost, texture position, indexes and
    /// path.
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
    public class TextureIndex {
        public int x;
        public int y;
    }

    /// <summary>
    /// Preview data held in lists parallel to myGames; index selects the entry shown, and -1 means
    /// nothing is selected.
    /// </summary>
    public class PreviewPopUp {
        public bool isVisible;
        public List<string> title;
        public List<string> content;
        public List<Texture> picture;
        public List<Texture> gameIcon;
        public List<Color> gameColor;
        public int index = -1;
    }

    private PreviewPopUp previewPopUp;
    /// <summary>
    /// Balance shown in place of the member's zingBits when MCP.userInfo is null; Awake sets it to
    /// 1000.
    /// </summary>
    private int fakeZingBits;
    private Texture closePreviewPopUp;
    // These are all the awake, start, update functions

    void Awake () {
        Init();

        // Every rect built below scales from this size.
        screenSize = new Rect(0, 0, Screen.width, Screen.height);

        // Preliminary pass: show everything for a guest and hide everything for a member; the
        // branches below set the final values.
        foreach (MyGames game in myGames) {
            game.show = MCP.userInfo == null ? true : false;
        }

        infoIcon = Resources.Load("news_info") as Texture;
        zingbitIcon = Resources.Load("GUI/zingbit_icon") as Texture;
        lockedIcon = Resources.Load("padlock_icon") as Texture;

        closePreviewPopUp = Resources.Load("GUI/closeButton") as Texture;

        // With a user, currentInsightNumber must parse as an integer, or int.Parse throws and the
        // rest of Awake does not run.
        currentInsight = MCP.userInfo == null ? 1 : int.Parse(MCP.userInfo.memberProfile.currentInsightNumber) - 1;
        tierUnlocked = currentInsight;
        tierUnlockedString = string.Empty;

        // Cleared so no game counts as selected until a PLAY or icon click sets it.
        MCP.gameName = string.Empty;

        // Minimum of one tier; the loops below raise it to the highest tier number plus one.
        tiers = 1;

        // For a member, a game shows if it is in the inventory or is a cortex game in an unlocked
        // tier. The tier check at the end runs last, so even an owned game above tierUnlocked ends
        // up hidden and tierLocked.
        if (MCP.userInfo != null) {
            int i = 0;
            foreach (MyGames game in myGames) {
                game.show = false;
                if (game.tier > tierUnlocked) {
                    game.show = false;
                }

                // Go through MyGames
                foreach (MCP.MyGames mGames in MCP.userInfo.memberProfile.myInventory.games) {
                    if (game.gameName == mGames.gameName) {
                        Debug.Log("1 Showing Game: " + game.gameName);
                        game.show = true;
                    }
                }

                // Go through CortexGames
                foreach (CortexGames cortexGame in cortexGames) {
                    // The tier bound means a cortex game above the unlocked tier is neither shown
                    // nor marked cortexGame, so UNLOCK later reports missing insights for it.
                    if (game.gameName == cortexGame.gameName && game.tier <= tierUnlocked) {
                        Debug.Log("2 Showing Game: " + game.gameName);
                        game.show = true;
                        game.cortexGame = true;
                    }
                }

                // Tracks the highest tier; for example games in tiers 0, 1 and 2 leave tiers at 3.
                if (game.tier + 1 > tiers) {
                    tiers = game.tier + 1;
                }

                // Runs after both matching loops, so it overrides any show set above for a game in
                // a locked tier.
                if (game.tier > tierUnlocked) {
                    game.tierLocked = true;
                    game.show = false;
                }
                i++;
            }
        } else {
            // A guest sees every game as playable and gets a fixed display balance.
            foreach (MyGames game in myGames) {
                game.show = true;
                if (game.tier + 1 > tiers) {
                    tiers = game.tier + 1;
                }
            }

            fakeZingBits = 1000;
        }

        // Filled in myGames order, so the g counter in DoGUI, which counts every game, indexes
        // these lists directly.
        previewPopUp = new PreviewPopUp();
        previewPopUp.gameIcon = new List<Texture>();
        previewPopUp.content = new List<string>();
        previewPopUp.title = new List<string>();
        previewPopUp.gameColor = new List<Color>();
        previewPopUp.picture = new List<Texture>();
        foreach (MyGames game in myGames) {
            previewPopUp.gameIcon.Add(game.gameIcon);
            previewPopUp.content.Add(game.description);
            previewPopUp.title.Add(game.gameName);
            previewPopUp.gameColor.Add(game.gameColor);
            previewPopUp.picture.Add(game.previewPic);
        }

        // Dynamically size tiers and iterate to form each tiers panel rect
        tierRects = new List<Rect>();

        // Same formula as the resize path in DoGUI; the two must stay in step or panels jump when
        // the screen size changes.
        gameIconSize = screenSize.width * 0.135f;

        float gameListWidth;
        int gamesInTier;
        for (int i = 0; i < tiers; i++) {
            gamesInTier = 0;
            foreach (MyGames game in myGames) {
                if (game.tier == i) {
                    gamesInTier++;
                }
            }

            // Every tier is at least four slots wide. With a 1000-pixel-wide screen the icon is
            // 135 and a slot is 168.75, so two games give 168.75*4+50 = 725 and six games give
            // 168.75*6+50 = 1062.5.
            if (gamesInTier < 4) {
                gameListWidth = (gameIconSize * 1.25f * 4) + screenSize.width * 0.05f;
            } else {
                gameListWidth = (gameIconSize * 1.25f * gamesInTier) + (screenSize.width * 0.05f);
            }

            // scrollWidth accumulates each tier's width plus 2%, so subtracting the current tier's
            // share gives that tier's left edge.
            scrollWidth += gameListWidth * 1.02f;

            // Each tier starts after the previous tiers, each followed by a 2% gap. The height
            // leaves room for the 10% title bar and the scrollbar.
            tierRects.Add(new Rect(scrollWidth - gameListWidth * 1.02f, 0, gameListWidth, (screenSize.height - (screenSize.height * 0.1f) - (screenSize.width * 0.045f))));
        }
        // Adds a 3% trailing margin so the last panel does not end exactly at the scroll view's
        // edge.
        scrollWidth += screenSize.width * 0.03f;

        // Starting values from tier 0, used only for the first frame's scroll content height
        // before DoGUI's tier loop overwrites them.
        topPanelRect = new Rect(tierRects[0].x, 0, tierRects[0].width, tierRects[0].height * 0.65f);
        botPanelRect = new Rect(tierRects[0].x, tierRects[0].y + (tierRects[0].height * 0.7f), tierRects[0].width, tierRects[0].height * 0.4f);

        // A draw copy of each game made now, so later changes to myGames entries do not reach
        // tierGames.
        tierGames = new List<TierGames>();
        foreach (MyGames mGame in myGames) {
            TierGames game = new TierGames();
            game.tier = mGame.tier;
            game.gameName = mGame.gameName;
            game.gameIcon = mGame.gameIcon;
            game.gameColor = mGame.gameColor;
            game.sceneToLoad = mGame.sceneToLoad;
            game.show = mGame.show;
            game.cortexGame = mGame.cortexGame;
            game.price = mGame.price;
            tierGames.Add(game);
        }

        tournamentGames = new List<TournamentGame>();
        // This builds exactly one tournament entry per tier, taken from the first game found in
        // that tier, or null when the tier has no games. DoGUI reads tournamentGames[i] by tier
        // number.
        for (int i = 0; i < tiers; i++) {
            foreach (MyGames mGame in myGames) {
                if (i == mGame.tier) {
                    TournamentGame game = new TournamentGame();
                    game.tier = mGame.tier;
                    game.gameName = mGame.gameName;
                    game.gameIcon = mGame.gameIcon;
                    game.gameColor = mGame.gameColor;
                    game.sceneToLoad = mGame.sceneToLoad;
                    game.show = mGame.show;
                    game.tierLocked = true;
                    tournamentGames.Add(game);
                    break;
                }
            }
            // The count equals i only when the loop above added nothing for this tier; the null
            // keeps tournamentGames[i] aligned with tier i.
            if (tournamentGames.Count == i) {
                tournamentGames.Add(null);
            }
        }

        // storeEntriesText must be assigned here, or reading .text throws and the challenge check
        // below never runs.
        zingStore_Entries = JsonMapper.ToObject<NewZingStore_Screen.Store_Entry[]>(storeEntriesText.text);

        // A pending challenge with a non-empty game name switches the state, and Update then loads
        // that game's scene every frame until the level changes.
        if (MCP.gameChallengeInfo != null && MCP.gameChallengeInfo.gameName != null &&
            MCP.gameChallengeInfo.gameName != string.Empty) {
            internalState = InternalState.challenge;
        }
    }

    private void Start () {
        // Temporarily show and move the avatar. 
        if (MCP.isTutorial) {
            // In the tutorial only, the base class's maleAvatar is shown at a fixed local
            // position.
            ShowAndMoveAvatar(maleAvatar, new Vector3(1.0f, -1.85f, 1.2f));
        }
    }

    /// <summary>
    /// Maps a game name to its scene name for the challenge path; for example "Sudoku" becomes
    /// "Sudoku-Unity" and "RalraNex" becomes "MainZingRalraNex", while names not listed are
    /// returned unchanged.
    /// </summary>
    private string GetGameSceneName (string gameName) {
        if (gameName == "BrainBlocks") {
            gameName += "Scene";
        }

        if (gameName == "BlockPairs") {
            gameName = "BP-Unity";
        }

        if (gameName == "Sudoku") {
            gameName += "-Unity";
        }

        if (gameName == "RalraNex") {
            gameName = "MainZing" + gameName;
        }

        return gameName;
    }

    /// <summary>
    /// Runs the base screen's UpdateScreen first, then tutorial pinning or touch scrolling, then
    /// the challenge scene load.
    /// </summary>
    void Update () {
        // Call Update functions
        UpdateScreen();

        if (MCP.isTutorial) {
            if (coachObject != null) {
                // After the assignment the x is 0.8, which is never 0.95, so this block runs on
                // every tutorial frame and keeps the coach at x 0.8 with a 210-degree yaw.
                if (coachObject.transform.localPosition.x != 0.95f) {
                    Vector3 temp = coachObject.transform.localPosition;
                    temp.x = 0.8f;
                    coachObject.transform.localPosition = temp;
                    coachObject.transform.localEulerAngles = new Vector3(0, 210, 0);
                }
            }

            // Both scroll offsets are held at zero so the tutorial's popups and arrows stay lined
            // up with the first panel.
            scrollPosition = Vector2.zero;
            cortexGamesScrollPosition = Vector2.zero;
        } else {
            // Call touch rect support for scrolling
            HandleTouchRects(
                new Rect(screenSize.width * 0.1f, screenSize.height * 0.1f, screenSize.width * 0.9f, screenSize.height * 0.9f),
                ref touchTimeCortexGames, ref cortexGamesScrollVelocity, ref cortexGamesScrollPosition);
        }

        // Takes effect after UpdateScreen, so the challenge game's scene loads directly, without a
        // button press.
        if (internalState == InternalState.challenge) {
            string sceneToLoad = GetGameSceneName(MCP.gameChallengeInfo.gameName);
            Application.LoadLevel(sceneToLoad);
        }
    }

    // Here is where the GUI functions are held
    public override void DoGUI () {
        GUI.skin = skin;
        switch (internalState) {
            case InternalState.store:
                // Make sure we doStore
                if (!doStore) {
                    store = gameObject.AddComponent<NewZingStore_Screen>();
                    store.skipPurchaseButton = true;
                    store.store_Entries = zingStore_Entries;
                    store.avatarPrefab = avatarPrefab;
                    store.gamesImages = gamesImages;
                    doStore = true;
                }

                // Make sure we are initializing
                if (!store.doneInit) {
                    store.internalState = NewZingStore_Screen.InternalStates.Games;
                    store.DoSideMenuElement(NewZingStore_Screen.Item_Type.Game, NewZingStore_Screen.InternalStates.Games);
                }
                break;
            case InternalState.gameScreen:
                // The side gizmo is hidden while a preview is open. In the tutorial it appears
                // only at step "18".
                if (!previewPopUp.isVisible) {
                    if (!MCP.isTutorial) {
                        //// Top right menu button - Important!
                        DoSideGizmo(true);
                    } else {
                        if (MCP.userInfo.memberProfile.tutorialStep == "18") {
                            DoSideGizmo(false);
                        }
                    }
                }

                // Title bar of MyGames
                DoTitleBar("Zing Games", "Heading1CenterCyan");

                // Scroll bar
                GUI.color = Color.white;
                // The viewport starts under the 10% title bar. The content is scrollWidth wide but
                // only about a third of a panel tall, so scrolling is horizontal only.
                cortexGamesScrollPosition = GUI.BeginScrollView(
                    new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f,
                    screenSize.width * 0.96f, (screenSize.height - (screenSize.height * 0.1f) - (screenSize.width * 0.015f))), cortexGamesScrollPosition,
                    new Rect(0, 0, scrollWidth, topPanelRect.height * 0.6f), "HorizontalScrollbarWhite", "HorizontalScrollbarWhite");
                GUI.color = Color.white;

                // Each tier is drawn as two back panels (top 60% and bottom 35%, with a 5% gap),
                // then drawn inside a group so later rects are relative to the tier's own corner.
                for (int i = 0; i < tiers; i++) {
                    topPanelRect = new Rect(tierRects[i].x, 0, tierRects[i].width, tierRects[i].height * 0.6f);
                    botPanelRect = new Rect(tierRects[i].x, tierRects[i].y + (tierRects[i].height * 0.65f), tierRects[i].width, tierRects[i].height * 0.35f);
                    GUI.Box(new Rect(tierRects[i].x, tierRects[i].y, tierRects[i].width, tierRects[i].height * 0.6f), "", MCP.isJunior ? "BackPanelTransparent" : "BackPanel");
                    GUI.Box(new Rect(tierRects[i].x, tierRects[i].y + (tierRects[i].height * 0.65f), tierRects[i].width, tierRects[i].height * 0.35f), "", MCP.isJunior ? "BackPanelTransparent" : "BackPanel");
                    GUI.BeginGroup(tierRects[i]);

                    // For example with tierUnlocked 1, tier index 2 is labelled "GROUP 3 -
                    // COMPLETE INSIGHT #3 TO UNLOCK".
                    if (i > tierUnlocked) {
                        tierUnlockedString = " - COMPLETE INSIGHT #" + (i + 1) + " TO UNLOCK";
                    } else {
                        tierUnlockedString = string.Empty;
                    }

                    GUI.Label(new Rect(tierRects[i].width * 0.025f, tierRects[i].height * 0.035f,
                        GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("GROUP " + (i + 1) + tierUnlockedString)).x,
                        GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("GROUP " + (i + 1) + tierUnlockedString)).y),
                        "GROUP " + (i + 1) + tierUnlockedString,
                        "Heading2Left");

                    // Locked tiers are drawn at 45% alpha; the same tint is applied again per game
                    // below.
                    if (i > tierUnlocked) {
                        GUI.color = new Color(1, 1, 1, 0.45f);
                    } else {
                        GUI.color = Color.white;
                    }
                    // The balance is right-aligned so its text ends near 92.5% of the panel width;
                    // with a member, zingBits must parse as an integer.
                    DrawZingCurrency(
                        new Rect(tierRects[i].width * 0.925f - GUI.skin.GetStyle("MainLabelLeftMagenta").CalcSize(new GUIContent(MCP.userInfo == null ? fakeZingBits.ToString() : MCP.userInfo.zingBits)).x,
                            tierRects[i].height * 0.045f,
                            tierRects[i].width * 0.04f + GUI.skin.GetStyle("MainLabelLeftMagenta").CalcSize(new GUIContent(MCP.userInfo == null ? fakeZingBits.ToString() : MCP.userInfo.zingBits)).x,
                            tierRects[i].width * 0.04f), MCP.userInfo == null ? fakeZingBits : int.Parse(MCP.userInfo.zingBits));

                    // The slot position advances only for games in this tier, starting 2.5% in
                    // from the panel's left edge.
                    float gamePos = tierRects[i].width * 0.025f;
                    // Counts every game in tierGames, not only this tier's, so it stays equal to
                    // the game's index in myGames and the preview lists.
                    int g = 0;
                    foreach (TierGames game in tierGames) {
                        if (game.tier == i) {
                            if (i > tierUnlocked) {
                                GUI.color = new Color(1, 1, 1, 0.45f);
                            } else {
                                GUI.color = Color.white;
                            }
                            // Clicking the icon of a playable game loads its scene; clicking an
                            // unplayable one follows the same purchase checks as the UNLOCK button
                            // below.
                            if (DoButton(new Rect(gamePos, tierRects[i].height * 0.19f, gameIconSize, gameIconSize), game.gameName.ToUpper(), game.gameIcon, "MainLabelCenter", "Label", game.gameColor) && !MCP.isTutorial) {
                                if (!MCP.isTutorial) {
                                    if (game.show && !previewPopUp.isVisible) {
                                        MCP.gameName = game.gameName;
                                        LoadMenu(game.sceneToLoad);
                                    } else {
                                        if (!MCP.isTutorial) {
                                            // A purchase is possible only in an unlocked tier and
                                            // for a non-cortex game. For example a price of 200
                                            // with zingBits "150" raises the zingbits popup
                                            // instead of opening the store.
                                            if (game.tier <= tierUnlocked && !game.cortexGame) {
                                                if (int.Parse(MCP.userInfo.zingBits) >= game.price) {
                                                    // These MCP fields tell the store screen which entry
                                                    // and item to preselect before it loads.
                                                    MCP.storeEntryIndex = 1;
                                                    MCP.storeItemName = game.gameName;
                                                    MCP.storeItemPurchasedTripped = false;
                                                    Debug.Log("Setting up purchase of item: " + game.gameName);
                                                    LoadMenu("ZingStore_Screen");
                                                } else {
                                                    Debug.Log("You do not have enough zingbits to purchase: " + game.gameName);
                                                    notEnoughZingbitsTripped = false;
                                                }
                                            } else if (game.tier > tierUnlocked) {
                                                Debug.Log("You have not reached the correct insight to play this game: " + game.gameName);
                                                notEnoughInsightsTripped = false;
                                            } else {
                                                print("Else");
                                            }
                                        }
                                    }
                                } else {
                                    if (game.gameName == "Brain Blocks") {
                                        if (MCP.userInfo.firstLaunch == "1") {
                                            MCP.userInfo.memberProfile.tutorialStep = "18";
                                        }
                                    }
                                }
                            }
                            
                            // The preview link sits just above the icon and passes g so the popup
                            // shows this game's entry.
                            if (!previewPopUp.isVisible) {
                                if (!MCP.isTutorial) {
                                    DoPreviewButton(
                                        new Rect(gamePos, tierRects[i].height * 0.135f, gameIconSize, gameIconSize), g);
                                }
                            }

                            // An unplayable game gets an UNLOCK button below its icon and a
                            // magenta padlock on its corner, dimmed to 45% in locked tiers.
                            if (!game.show) {
                                if (DoButton(new Rect(gamePos, tierRects[i].height * 0.215f + (gameIconSize * 0.9f), gameIconSize, tierRects[i].height * 0.075f), "UNLOCK", "MainButton", true)) {
                                    if (!MCP.isTutorial && !previewPopUp.isVisible) {
                                        if (game.tier <= tierUnlocked && !game.cortexGame) {
                                            if (int.Parse(MCP.userInfo.zingBits) >= game.price) {
                                                MCP.storeEntryIndex = 1;
                                                MCP.storeItemName = game.gameName;
                                                MCP.storeItemPurchasedTripped = false;
                                                Debug.Log("Setting up purchase of item: " + game.gameName);
                                                LoadMenu("ZingStore_Screen");
                                            } else {
                                                Debug.Log("You do not have enough zingbits to purchase: " + game.gameName);
                                                notEnoughZingbitsTripped = false;
                                            }
                                        } else if (game.tier > tierUnlocked) {
                                            Debug.Log("You have not reached the correct insight to play this game: " + game.gameName);
                                            notEnoughInsightsTripped = false;
                                        } else {
                                            print("Else");
                                        }
                                    }
                                }

                                // In the tutorial the UNLOCK button is covered with the menu
                                // background texture.
                                if (MCP.isTutorial) {
                                    GUI.DrawTexture(new Rect(gamePos, tierRects[i].height * 0.215f + (gameIconSize * 0.9f), gameIconSize, tierRects[i].height * 0.075f), menuBackground.texture);
                                }

                                if (game.tier <= tierUnlocked) {
                                    GUI.color = new Color(0.9453f, 0.0f, 0.3867f, 1);
                                } else {
                                    GUI.color = new Color(0.9453f, 0.0f, 0.3867f, 0.45f);
                                }
                                GUI.DrawTexture(new Rect(gamePos + gameIconSize * 0.7f, tierRects[i].height * 0.19f, gameIconSize * 0.2f, gameIconSize * 0.2f), lockedIcon);
                                GUI.color = Color.white;
                            } else {
                                // PLAY records the chosen game in MCP.gameName and loads its
                                // scene, unless a preview popup is open.
                                if (DoButton(new Rect(gamePos, tierRects[i].height * 0.215f + (gameIconSize * 0.9f), gameIconSize, tierRects[i].height * 0.075f), "PLAY", "MainButton", true)) {
                                    if (!MCP.isTutorial) {
                                        if (game.show && !previewPopUp.isVisible) {
                                            LoadMenu(game.sceneToLoad);
                                            MCP.gameName = game.gameName;
                                        }
                                    } else {
                                        if (game.gameName == "Brain Blocks") {
                                            if (MCP.userInfo.firstLaunch == "1") {
                                                MCP.userInfo.memberProfile.tutorialStep = "18";
                                            }
                                        }
                                    }
                                }

                                // In the tutorial the PLAY button is covered with a
                                // half-transparent black box.
                                if (MCP.isTutorial) {
                                    GUI.color = new Color(0, 0, 0, 0.5f);
                                    GUI.Box(new Rect(gamePos, tierRects[i].height * 0.215f + (gameIconSize * 0.9f), gameIconSize, tierRects[i].height * 0.075f), "", "MainButton");
                                    GUI.color = Color.white;
                                }
                            }

                            // On a first launch at tutorial step "17", an extra UNLOCK button over
                            // Brain Blocks moves the tutorial to step "18".
                            if (MCP.userInfo != null) {
                                if (MCP.userInfo.memberProfile.tutorialStep == "17" && MCP.userInfo.firstLaunch == "1") {
                                    if (game.gameName == "Brain Blocks") {
                                        if (DoButton(new Rect(gamePos, tierRects[i].height * 0.215f + (gameIconSize * 0.9f), gameIconSize, tierRects[i].height * 0.075f), "UNLOCK", "MainButton", true)) {
                                            MCP.userInfo.memberProfile.tutorialStep = "18";
                                        }
                                    }
                                }
                            }

                            gamePos += gameIconSize * 1.25f;
                        }
                        // Incremented outside the tier check; see where g is declared.
                        g++;
                    }

                    GUI.color = Color.white;
                    // The tournament heading sits in the bottom panel, since botPanelRect.y is 65%
                    // of the tier height inside the group.
                    GUI.Label(new Rect(tierRects[i].width * 0.025f, tierRects[i].height * 0.035f + botPanelRect.y,
                    GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("TOURNAMENT - COMING SOON")).x,
                    GUI.skin.GetStyle("Heading2Left").CalcSize(new GUIContent("TOURNAMENT - LOCKED")).y),
                    "TOURNAMENT - COMING SOON",
                    "Heading2Left"
                );

                    GUI.color = new Color(0.9453f, 0.0f, 0.3867f);

                    GUI.color = Color.white;

                    // The whole tournament area is drawn at 25% alpha.
                    GUI.color = new Color(1, 1, 1, 0.25f);
                    // A null entry means this tier has no games, so no tournament icon or name is
                    // drawn.
                    if (tournamentGames[i] != null) {
                        if (DoButton(new Rect(tierRects[i].width * 0.025f, tierRects[i].height * 0.125f + botPanelRect.y, gameIconSize, gameIconSize),
                            "", tournamentGames[i].gameIcon,
                            "MainLabelCenter", "Label", tournamentGames[i].gameColor) && !MCP.isTutorial) {
                            // Loading needs show true and tierLocked false and no open preview;
                            // Awake sets tierLocked true on every entry.
                            if (tournamentGames[i].show && !tournamentGames[i].tierLocked && !previewPopUp.isVisible) {
                                MCP.gameName = tournamentGames[i].gameName;
                                LoadMenu(tournamentGames[i].sceneToLoad);
                            }
                        }
                        GUI.color = new Color(tournamentGames[i].gameColor.r, tournamentGames[i].gameColor.g, tournamentGames[i].gameColor.b, 0.25f);
                        GUI.Label(new Rect(tierRects[i].width * 0.01f + gameIconSize, tierRects[i].height * 0.085f + botPanelRect.y, gameIconSize * 3, gameIconSize), tournamentGames[i].gameName.ToUpper(), "Heading1LeftWhite");
                    }

                    GUI.color = new Color(1, 1, 1, 0.25f);

                    // Prize amounts shown as text in the three rows below.
                    int first = 1000;
                    int second = 600;
                    int third = 350;

                    // The style belongs to the shared skin, so its alignment is saved here and
                    // restored after the prize rows; without that, every later label using this
                    // style would stay upper-left.
                    TextAnchor anchorCache = GUI.skin.GetStyle("MainLabelLeftMagenta").alignment;
                    GUI.skin.GetStyle("MainLabelLeftMagenta").alignment = TextAnchor.UpperLeft;

                    // The prize block starts at 60% of the panel width and 7.5% of its height
                    // below the bottom panel's top.
                    float rightBoxPosX = tierRects[i].width * 0.6f;
                    float rightBoxPosY = (tierRects[i].height * 0.075f) + botPanelRect.y;

                    // Draw Labels for Prizes
                    GUI.Label(new Rect(rightBoxPosX, rightBoxPosY,
                        GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Prizes: ")).x, (topPanelRect.width * 0.05f)), "Prizes: ", "MainLabelLeft");

                    
                    // Moves x past "Prizes: " plus a 5% gap; each ordinal label is then drawn so
                    // that it ends at this x.
                    rightBoxPosX += GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Prizes: ")).x + tierRects[i].width * 0.05f;

                    GUI.Label(new Rect(rightBoxPosX - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("1st:")).x, rightBoxPosY, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("1st:")).x, (topPanelRect.width * 0.05f)),
                        "1st:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    // The icon and amount positions scale x by 1.01 and 1.1, so their gap from the
                    // label grows as the panel gets wider.
                    GUI.DrawTexture(new Rect(rightBoxPosX * 1.01f, rightBoxPosY, tierRects[i].height * 0.055f, tierRects[i].height * 0.055f), zingbitIcon);
                    GUI.Label(new Rect(rightBoxPosX * 1.1f, rightBoxPosY * 1.01f, GUI.skin.GetStyle("MainLabelLeftMagenta").CalcSize(new GUIContent(first.ToString() + " Prize")).x,
                       GUI.skin.label.CalcSize(new GUIContent(first + " Prize")).y), first + " Prize", "MainLabelLeftMagenta");
                    // Each prize row is 7.5% of the tier height below the one before.
                    rightBoxPosY += tierRects[i].height * 0.075f;

                    GUI.Label(new Rect(rightBoxPosX - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("2nd:")).x, rightBoxPosY, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("2nd:")).x, (topPanelRect.width * 0.05f)),
                        "2nd:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    GUI.DrawTexture(new Rect(rightBoxPosX * 1.01f, rightBoxPosY, tierRects[i].height * 0.055f, tierRects[i].height * 0.055f), zingbitIcon);
                    GUI.Label(new Rect(rightBoxPosX * 1.1f, rightBoxPosY * 1.01f, GUI.skin.GetStyle("MainLabelLeftMagenta").CalcSize(new GUIContent(second.ToString() + " Prize")).x,
                        GUI.skin.label.CalcSize(new GUIContent(second.ToString() + " Prize")).y), second.ToString() + " Prize", "MainLabelLeftMagenta");
                    rightBoxPosY += tierRects[i].height * 0.075f;

                    GUI.Label(new Rect(rightBoxPosX - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("3rd:")).x, rightBoxPosY, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("3rd:")).x, (topPanelRect.width * 0.05f)),
                        "3rd:", MCP.isJunior ? "MainLabelLeftWhite" : "MainLabelLeft");

                    GUI.DrawTexture(new Rect(rightBoxPosX * 1.01f, rightBoxPosY, tierRects[i].height * 0.055f, tierRects[i].height * 0.055f), zingbitIcon);
                    GUI.Label(new Rect(rightBoxPosX * 1.1f, rightBoxPosY * 1.01f, GUI.skin.GetStyle("MainLabelLeftMagenta").CalcSize(new GUIContent(third.ToString() + " Prize")).x,
                        GUI.skin.label.CalcSize(new GUIContent(third.ToString() + " Prize")).y), third.ToString() + " Prize", "MainLabelLeftMagenta");

                    GUI.skin.GetStyle("MainLabelLeftMagenta").alignment = anchorCache;
                    GUI.color = Color.white;
                    // Closes the group opened for this tier; every BeginGroup must be matched
                    // before EndScrollView.
                    GUI.EndGroup();
                }

                // Here we determine when to spawn the new rects depending on changes in screenSize
                if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height) {
                    screenSize = new Rect(0, 0, Screen.width, Screen.height);

                    gameIconSize = screenSize.width * 0.135f;

                    //Screen size changed recalculate and reposition panel rects.
                    scrollWidth = 0;

                    float gameListSize;
                    int amountInTier;
                    for (int i = 0; i < tiers; i++) {
                        amountInTier = 0;
                        foreach (MyGames game in myGames) {
                            if (game.tier == i) {
                                amountInTier++;
                            }
                        }

                        if (amountInTier < 4) {
                            gameListSize = (gameIconSize * 1.25f * 4) + screenSize.width * 0.05f;
                        } else {
                            gameListSize = (gameIconSize * 1.25f * amountInTier) + (screenSize.width * 0.05f);
                        }

                        scrollWidth += gameListSize * 1.02f;

                        // Overwrites existing entries by index; the list already holds one rect
                        // per tier from Awake.
                        tierRects[i] = new Rect(scrollWidth - gameListSize * 1.02f, 0, gameListSize, (screenSize.height - (screenSize.height * 0.1f) - (screenSize.width * 0.045f)));
                    }
                    scrollWidth += screenSize.width * 0.03f;

                    topPanelRect = new Rect(tierRects[0].x, 0, tierRects[0].width, tierRects[0].height * 0.65f);
                    botPanelRect = new Rect(tierRects[0].x, tierRects[0].y + (tierRects[0].height * 0.7f), tierRects[0].width, tierRects[0].height * 0.4f);
                    gameIconSize = screenSize.width * 0.135f;
                }

                // Closes the scroll view opened above the tier loop.
                GUI.EndScrollView();

                // Coach popups for the tutorial: firstLaunch "0" shows a popup whose confirm
                // button calls Back, and steps "17" and "18" show a popup with a guiding arrow.
                if (MCP.isTutorial) {
                    if (int.Parse(MCP.userInfo.firstLaunch) == 0) {
                        if (DoCoachPopup(new Rect(screenSize.width * 0.25f, screenSize.height * 0.35f, screenSize.width * 0.3f, screenSize.height * 0.35f), screenSize.height * 0.55f, MCP.Text(5710) + "\n\n" + MCP.Text(5721), false, false)) {
                            Back();
                        }
                    } else if (MCP.userInfo.memberProfile.tutorialStep == "17") {
                        DoCoachPopup(new Rect(screenSize.width * 0.25f, screenSize.height * 0.525f, screenSize.width * 0.3f, screenSize.height * 0.55f), screenSize.height * 0.625f, MCP.Text(5710) + MCP.Text(5722), false, false);
                        GUI.DrawTexture(new Rect(screenSize.width * 0.1f, screenSize.height * 0.525f, screenSize.width * 0.1f, screenSize.height * 0.15f), guidedArrowTex);
                    } else if (MCP.userInfo.memberProfile.tutorialStep == "18") {
                        DoCoachPopup(new Rect(screenSize.width * 0.25f, screenSize.height * 0.65f, screenSize.width * 0.3f, screenSize.height * 0.35f), screenSize.height * 0.65f, MCP.Text(5711), false, false);
                        GUI.DrawTexture(new Rect(screenSize.width * 0.025f, screenSize.height * 0.075f, screenSize.width * 0.1f, screenSize.height * 0.15f), guidedArrowTex);
                    }
                }

                // Drawn after the scroll view ends, so the preview covers the whole screen above
                // the panels.
                if (previewPopUp.isVisible) {
                    DoPreviewPopUp();
                }

                break;
        }
    }

    /// <summary>
    /// Draws a square zingbit icon 2.5% in from the area's left edge, sized from the area's height
    /// after ScaleRect, and puts the value label 1.3 icon widths to its right.
    /// </summary>
    private void DrawZingCurrency (Rect area, int value) {
        Rect displayRect = ScaleRect(area, 1.0f, 0.7f);
        displayRect.x = area.x + (area.width * 0.025f);
        displayRect.width = displayRect.height;
        GUI.DrawTexture(displayRect, zingbitIcon);

        GUI.Label(new Rect(area.x + displayRect.width * 1.3f, area.y, area.width - displayRect.width, area.height), value.ToString(), "MainLabelLeftMagenta");
    }

    /// <summary>
    /// Forces white so the preview link is not dimmed with a locked tier, then puts the previous
    /// GUI.color back so the caller's tint continues. A transparent button over the icon and label
    /// opens the popup for the given index.
    /// </summary>
    private void DoPreviewButton (Rect area, int index) {
        Color cache = GUI.color;
        GUI.color = Color.white;

        GUI.DrawTexture(new Rect(area.x + area.width * 0.15f, area.y, area.width * 0.25f, area.height * 0.25f), infoIcon);
        GUI.Label(new Rect(area.x + area.width * 0.40f, area.y + area.height * 0.075f, GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Preview")).x,
            GUI.skin.GetStyle("SmallLabelLeft").CalcSize(new GUIContent("Preview")).y), "Preview", MCP.isJunior ? "SmallLabelLeftWhite" : "SmallLabelLeft");

        if (DoButton(new Rect(area.x + area.width * 0.15f, area.y, area.width * 0.85f, area.height * 0.25f), string.Empty, "TransparentButton", true)) {
            if (!MCP.isTutorial) {
                previewPopUp.isVisible = true;
                previewPopUp.index = index;
            }
        }

        GUI.color = cache;
    }

    /// <summary>
    /// Nothing is drawn until a preview link has set an index. The lists are indexed directly, so
    /// they must have as many entries as myGames.
    /// </summary>
    private void DoPreviewPopUp () {
        if (previewPopUp.index > -1) {
            // A 75% black box over the whole screen sits behind the window.
            GUI.color = new Color(0, 0, 0, 0.75f);
            GUI.Box(new Rect(0, 0, screenSize.width, screenSize.height), "", "BoxCenterWhite");
            GUI.color = Color.white;

            Rect windowRect = new Rect(screenSize.width * 0.15f, screenSize.height * 0.15f, screenSize.width * 0.7f, screenSize.height * 0.7f);
            GUI.Box(new Rect(windowRect), "", MCP.isJunior ? "BackPanel" : "BackPanel");
            if (DoButton(new Rect(windowRect.x + windowRect.width * 0.945f, windowRect.y - (windowRect.height * 0.045f), windowRect.width * 0.1f, windowRect.height * 0.1f), closePreviewPopUp, "TransparentButton", true)) {
                if (!MCP.isTutorial) {
                    // Resetting the index and returning at once means the group below is never
                    // drawn with index -1.
                    previewPopUp.index = -1;
                    previewPopUp.isVisible = false;

                    return;
                }
            }

            // Inside the group the window shows the icon and the tinted title at the top, the
            // description in the left quarter and the preview picture scaled to fit the right
            // side.
            GUI.BeginGroup(windowRect);
            GUI.DrawTexture(new Rect(windowRect.width * 0.05f, windowRect.height * 0.05f, windowRect.width * 0.1f, windowRect.width * 0.1f), previewPopUp.gameIcon[previewPopUp.index]);

            GUI.color = previewPopUp.gameColor[previewPopUp.index];
            GUI.Label(new Rect(windowRect.width * 0.155f, windowRect.height * 0.1f, windowRect.width * 0.7f, GUI.skin.GetStyle("Heading1LeftWhite").CalcSize(new GUIContent(previewPopUp.title[previewPopUp.index])).y), previewPopUp.title[previewPopUp.index], "Heading1LeftWhite");
            GUI.color = Color.white;

            GUI.Label(new Rect(windowRect.width * 0.05f, windowRect.height * 0.25f, windowRect.width * 0.25f, windowRect.height * .8f), previewPopUp.content[previewPopUp.index], "MainLabelLeft");
            GUI.DrawTexture(new Rect(windowRect.width * 0.325f, windowRect.height * 0.25f, windowRect.width * 0.625f, windowRect.height * 0.65f), previewPopUp.picture[previewPopUp.index], ScaleMode.ScaleToFit);

            GUI.EndGroup();
        }
    }

    /// <summary>
    /// In the tutorial, going back moves the member to step "19" and moves the coach to x -0.78
    /// before the base Back runs; coachObject must be set here.
    /// </summary>
    public override void Back () {
        if (MCP.isTutorial) {
            MCP.userInfo.memberProfile.tutorialStep = "19";
            Vector3 temp = coachObject.transform.localPosition;
            temp.x = -0.78f;
            coachObject.transform.localPosition = temp;
        }

        base.Back();
    }

    /// <summary>
    /// Each flag set false by a failed click shows its popup until DoPopUpBox returns true, which
    /// sets the flag back; both popups use the same popup type and can be open at once.
    /// </summary>
    public void DrawPopups () {
        if (!notEnoughZingbitsTripped) {
            if (DoPopUpBox(MCP.Text(516), "You do not have enough ZingBits to purchase the item.",
                PopUpType.notenoughzingbits)) {
                notEnoughZingbitsTripped = true;
            }
        }

        if (!notEnoughInsightsTripped) {
            if (DoPopUpBox(MCP.Text(516), "You have not completed enough insights to unlock this item.",
                PopUpType.notenoughzingbits)) {
                notEnoughInsightsTripped = true;
            }
        }
    }

    /// <summary>
    /// The base EndGUI is skipped during the tutorial, but the purchase popups are drawn in every
    /// case, after the base call.
    /// </summary>
    public override void EndGUI () {
        if (!MCP.isTutorial) {
            base.EndGUI();
        }
        DrawPopups();
    }
}
