/*
 * Fetches a user's downline, builds it into a tree up to four levels deep, and shows it as a
 * horizontally scrollable 3D graph of cylinders joined by lines, with an immediate-mode GUI
 * overlay on top. Update runs a small state machine. In Loading it starts the download once and
 * waits for MCP.isTransmitting to clear, then PopulateDownstream parses the JSON into nested
 * Client objects. Drawing then calls DrawDownstream once to compute widths and create the scene
 * objects. DoGUI projects each node's cylinder to screen space to place hit buttons and labels,
 * and a press stores that node for DoPopUps to show. Dragging moves the holder object within
 * limits set by maxGraphWidth.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public partial class MLM_Downstream : MyZingTeam_Screen
{
    /// <summary>
    /// Loading and Drawing each end once their one-shot work is done. MyTeam and MyRevenue are idle
    /// in Update and are only switched by the two tab buttons in DoGUI, which also use them to
    /// choose the overlay.
    /// </summary>
    public enum InternalState
    {
        Loading,
        Drawing,
        MyTeam,
        MyRevenue
    }
    /// <summary>
    /// Root of the built tree, with totals and layout widths. The tierN counts sum the clientCount
    /// reported for every node at that depth. totalClientCount adds those sums, plus one for each
    /// node, to the root count.
    /// </summary>
    public class ClientStream
    {
        /// <summary>
        /// Top-level nodes, made only from records whose tier string is "1".
        /// </summary>
        public List<Client> downstream;
        /// <summary>
        /// clientCount is copied from the JSON root. maxCount is the largest number of nodes found
        /// at any single depth.
        /// </summary>
        public int clientCount,
                    totalClientCount,
                    tier1ClientCount,
                    tier2ClientCount,
                    tier3ClientCount,
                    tier4ClientCount,
                    maxCount;
        /// <summary>
        /// The tierN widths are scratch accumulators reused inside DrawDownstream. After the loops,
        /// tier2MaxWidth and tier3MaxWidth hold the sums for the last sibling group processed, and
        /// tier1MaxWidth holds the recentring span.
        /// </summary>
        public float maxWidth,
                   tier1MaxWidth,
                   tier2MaxWidth,
                   tier3MaxWidth,
                   tier4MaxWidth;
    }
    /// <summary>
    /// Flat record as LitJson deserializes it. tier is text, and sguid holds the guid of the
    /// record's parent, which is the only link PopulateDownstream uses to nest records.
    /// </summary>
    public class Downstream
    {
        public string tier,
                        firstname,
                        lastname,
                        username,
                        guid,
                        sguid;
        /// <summary>
        /// Count reported by the server for this record; it is copied to the node and added into
        /// the tier and total sums.
        /// </summary>
        public int clientCount;
    }
    /// <summary>
    /// Tree node built from a Downstream record. It holds copied identity fields, its children, the
    /// subtree width computed by DrawDownstream, and the scene objects created for it.
    /// </summary>
    public class Client
    {
        /// <summary>
        /// Parsed from the record's tier string with int.Parse.
        /// </summary>
        public int tier;
        public string firstname,
                    lastname,
                    username,
                    guid,
                    sguid;
        /// <summary>
        /// Children. PopulateDownstream creates this list for nodes at depths 1 to 3. Depth-4 nodes
        /// leave it null, and no loop here reads it at that depth.
        /// </summary>
        public List<Client> downstream;
        public int clientCount;
        /// <summary>
        /// width is the horizontal space, in layout units of 1, reserved for this node's subtree;
        /// DrawDownstream sets it in its first pass.
        /// </summary>
        public float width,
                   maxWidth;
        public bool shifted;


        /// <summary>
        /// clientObj is the node's cylinder, whose world position drives every GUI placement;
        /// clientLine is the line object drawn from the parent toward it.
        /// </summary>
        public GameObject clientObj,
                         clientLine;

    }
    /// <summary>
    /// Top-level JSON shape: a flat list of every downline record and the user's own client count.
    /// </summary>
    public class RootObject
    {
        public List<Downstream> downstream;

        public int clientCount;
    }
    /// <summary>
    /// Cached screen rectangle, rebuilt in DoGUI whenever the screen size changes, so layout
    /// fractions follow resizes.
    /// </summary>
    Rect screenSize;

    public GUITexture glassBackground = null;
    /// <summary>
    /// Loaded in Start with Resources.Load. The "as" casts yield null if an asset is missing or has
    /// another type.
    /// </summary>
    Texture crossLines, helpIcon, graphLines;
    Material lineMat, holderMat, ambMat;
    /// <summary>
    /// Popup size: 30% of screen width by 40% of screen height, recomputed together with
    /// screenSize.
    /// </summary>
    float popUpWidth, popUpHeight;
    /// <summary>
    /// While true, HandleTouch, graph dragging and the node hit buttons are all skipped, so input
    /// goes only to the popup.
    /// </summary>
    bool showPopUp;

    /// <summary>
    /// Node whose details DoPopUps draws; set when that node's hit button is pressed.
    /// </summary>
    Client popUpData;
    Texture popUpBg, popUpCloseIcon;
    /// <summary>
    /// Camera used to project node positions to screen space. Its pixel rectangle is the horizontal
    /// band where node buttons and labels are allowed.
    /// </summary>
    public Camera graphCam;

    /// <summary>
    /// Null until DrawDownstream runs; the drag code checks this, so no dragging happens while
    /// loading.
    /// </summary>
    GameObject downstreamHolder;
    /// <summary>
    /// Latch that keeps the download coroutine from being started more than once while in Loading.
    /// </summary>
    public bool sentData;

    /// <summary>
    /// Passed as the second argument to MCP.GetDownstream.
    /// </summary>
    int tierCount;
    public RootObject downstream;
    public ClientStream clientStream;
    string downstreamString;
    /// <summary>
    /// Starts at Loading, because Loading is the first enum member and therefore the default value.
    /// </summary>
    InternalState internalState;

    /// <summary>
    /// Init and SetState run first from the base screen. The empty RootObject and the client list
    /// must exist before PopulateDownstream appends to clientStream.downstream.
    /// </summary>
    void Start()
    {
        Init();
        SetState(AmbCentralState.myRevenue);
        downstream = new RootObject();
        clientStream = new ClientStream();
        clientStream.downstream = new List<Client>();

        // The negative width and height make the inset extend back from the origin at 52% × 53.55%
        // of the screen. Update reapplies the same inset every frame.
        glassBackground.pixelInset = new Rect(Screen.width * 0.52f, Screen.height * 0.5355f, -(Screen.width * 0.04f), -(Screen.height * 0.247f));
        crossLines = Resources.Load("Graphs/whitebg") as Texture;
        helpIcon = Resources.Load("news_info") as Texture;
        popUpBg = Resources.Load("GUI/app_popup_bg") as Texture;
        popUpCloseIcon = Resources.Load("map_popup_close") as Texture;
        ambMat = Resources.Load("Ambassador/ambIcon") as Material;
        holderMat = Resources.Load("Ambassador/holderIcon") as Material;
        lineMat = Resources.Load("Ambassador/lineMat") as Material;
    }

    /// <summary>
    /// The base screen updates before the state machine runs, and the glass inset is reapplied
    /// every frame so it tracks resolution changes.
    /// </summary>
    public override void Update()
    {
        UpdateScreen();
        base.Update();
        glassBackground.pixelInset = new Rect(Screen.width * 0.52f, Screen.height * 0.5355f, -(Screen.width * 0.04f), -(Screen.height * 0.247f));

        switch (internalState)
        {
            // The request starts on the first Loading frame. Parsing happens on the first frame
            // where MCP.isTransmitting reads false, and PopulateDownstream reads
            // MCP.downstreamString at that point.
            case InternalState.Loading:
                if (!sentData)
                {
                    StartCoroutine(MCP.GetDownstream(MCP.userInfo.guid, tierCount));
                    sentData = true;
                }
                if (!MCP.isTransmitting)
                {
                    PopulateDownstream();
                    internalState = InternalState.Drawing;
                }
                break;
            // Drawing lasts exactly one frame. It builds the scene and moves to MyTeam, so
            // DrawDownstream runs once per screen visit.
            case InternalState.Drawing:
                DrawDownstream();
                internalState = InternalState.MyTeam;
                break;
            case InternalState.MyTeam:
                break;
            case InternalState.MyRevenue:
                break;
            default:
                break;
        }


        // Dragging only starts once the graph exists and no node popup is open.
        if (!showPopUp && downstreamHolder != null)
        {
            // In the editor, the horizontal mouse axis drives the drag while the left button is
            // held, scaled by 0.1. On device, a single touch's delta is used, scaled by 0.06.
            if (Application.isEditor)
            {
                if (Input.GetMouseButton(0))
                {
                    // scrollPos accumulates the scaled mouse movement whether or not the move
                    // below is allowed.
                    scrollPos += Input.GetAxis("Mouse X") * 0.1f;
                    // Together with the next test, a move of d is applied only if x + d stays
                    // strictly inside ±(maxGraphWidth + 1.5). For example, with maxGraphWidth 4, x
                    // 5.4 and d 0.2, the check 5.4 < 5.5 − 0.2 fails and the holder stays put.
                    if (downstreamHolder.transform.position.x < maxGraphWidth + 1.5f - Input.GetAxis("Mouse X") * 0.1f)
                    {
                        if (downstreamHolder.transform.position.x > -maxGraphWidth - 1.5f - Input.GetAxis("Mouse X") * 0.1f)
                        {
                            downstreamHolder.transform.position = new Vector3(downstreamHolder.transform.position.x + Input.GetAxis("Mouse X") * 0.1f, downstreamHolder.transform.position.y, downstreamHolder.transform.position.z);
                        }
                    }
                }
            }
            else
            {
                // Only exactly one touch drags; two or more touches are ignored here.
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.touches[0];
                    // Example: a touch moving 50 pixels to the right in one frame gives a step of
                    // 3 world units.
                    float nScrollPos = (touch.deltaPosition.x) * 0.06f;
                    if (downstreamHolder.transform.position.x < maxGraphWidth + 1.5f - nScrollPos)
                    {
                        if (downstreamHolder.transform.position.x > -maxGraphWidth - 1.5f - nScrollPos)
                        {
                            downstreamHolder.transform.position = new Vector3(downstreamHolder.transform.position.x + nScrollPos, downstreamHolder.transform.position.y, downstreamHolder.transform.position.z);
                        }
                    }
                }
            }
        }
        // The graph camera is enabled only while the base screen's positionVec.x is above −0.1% of
        // screen width, which is −1.92 on a 1920-pixel-wide screen. DoGUI uses the same test for
        // the MyTeam node labels.
        if (positionVec.x > -(screenSize.width * 0.001f))
        {
            if (GameObject.Find("Graph Camera") != null)
            {
                GameObject.Find("Graph Camera").GetComponent<Camera>().enabled = true;
            }
        }
        else
        {
            if (GameObject.Find("Graph Camera") != null)
            {
                GameObject.Find("Graph Camera").GetComponent<Camera>().enabled = false;
            }
        }
        // The glass background is reactivated and placed every frame at the base gizmo anchor's x,
        // with z set to 5.
        glassBackground.gameObject.SetActive(true);
        glassBackground.transform.position = new Vector3(0 + GetGizmoAnchor(), 0, 5);
    }
    float scrollPos, prevScrollPos, diffScrollPos;
    Touch touch;
    /// <summary>
    /// Node counts per depth, incremented in PopulateDownstream and used only to compute
    /// clientStream.maxCount.
    /// </summary>
    int tier1Count, tier2Count, tier3Count, tier4Count;
    /// <summary>
    /// Largest tier width seen so far. It only grows, and it sets the drag limits in Update.
    /// </summary>
    float maxGraphWidth;
    bool showHelpPopup;
    public float floatAdjuster;
    /// <summary>
    /// Draws all GUI for the screen each GUI pass: node hit buttons, a tab-dependent side column
    /// with in-graph labels, the rule lines, the headline, the node popup and the help popup, in
    /// that order so later elements paint on top.
    /// </summary>
    public override void DoGUI()
    {
        // A width of 0 means the first call. After that, the cache and the popup size are rebuilt
        // only when the real screen size differs.
        if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            popUpWidth = screenSize.width * 0.3f;
            popUpHeight = screenSize.height * 0.4f;
        }
        base.DoGUI();

        // HandleTouch from the base screen is skipped while a node popup is open.
        if (!showPopUp)
        {
            HandleTouch();
        }
        // This group covers the whole screen, so coordinates inside it are unchanged screen
        // pixels.
        GUI.BeginGroup(new Rect(screenSize.width * 0, screenSize.height * 0, screenSize.width * 1, screenSize.height * 1));
        Vector3 pos;
        // Node hit buttons are squares sized to 4.5% of screen width, for example about 86 pixels
        // at 1920 wide.
        float buttonWidth = screenSize.width * 0.045f;

        // Skipped in Loading and Drawing because clientObj is only assigned inside DrawDownstream;
        // reading it earlier would dereference null.
        if (internalState != InternalState.Drawing && internalState != InternalState.Loading)
        {
            if (!showPopUp)
            {
                // The four nested loops walk depths 1 to 4. A button is drawn only when the node's
                // projected x lies strictly inside the camera's horizontal pixel range, so
                // scrolled-off nodes get no hit area.
                for (int i = 0; i < clientStream.downstream.Count; i++)
                {
                    pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].clientObj.transform.position);
                    if (pos.x > graphCam.pixelRect.x)
                    {
                        if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                        {
                            // GUI y runs downward while the projected y runs upward, so y is
                            // flipped. For example, at a height of 1080 and a projected y of 800,
                            // the button's top is 280 minus half its size. The empty label turns
                            // the button into a hit area over the cylinder.
                            if (DoButton(new Rect(pos.x - buttonWidth * 0.5f, screenSize.height - pos.y - buttonWidth * 0.5f, buttonWidth, buttonWidth), string.Empty, "MainLabelCenter", true))
                            {
                                popUpData = clientStream.downstream[i];
                                showPopUp = true;
                            }
                        }
                    }
                    // The same projection, range check and popup selection are repeated for the
                    // depth-2 children.
                    for (int j = 0; j < clientStream.downstream[i].downstream.Count; j++)
                    {
                        pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].clientObj.transform.position);
                        if (pos.x > graphCam.pixelRect.x)
                        {
                            if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                            {
                                if (DoButton(new Rect(pos.x - buttonWidth * 0.5f, screenSize.height - pos.y - buttonWidth * 0.5f, buttonWidth, buttonWidth), string.Empty, "MainLabelCenter", true))
                                {
                                    popUpData = clientStream.downstream[i].downstream[j];
                                    showPopUp = true;
                                }
                            }
                        }
                        // Same again for depth 3.
                        for (int k = 0; k < clientStream.downstream[i].downstream[j].downstream.Count; k++)
                        {
                            pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].clientObj.transform.position);
                            if (pos.x > graphCam.pixelRect.x)
                            {
                                if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                                {
                                    if (DoButton(new Rect(pos.x - buttonWidth * 0.5f, screenSize.height - pos.y - buttonWidth * 0.5f, buttonWidth, buttonWidth), string.Empty, "MainLabelCenter", true))
                                    {
                                        popUpData = clientStream.downstream[i].downstream[j].downstream[k];
                                        showPopUp = true;
                                    }
                                }
                            }
                            // Same again for depth 4. These are the deepest nodes the tree holds.
                            for (int l = 0; l < clientStream.downstream[i].downstream[j].downstream[k].downstream.Count; l++)
                            {
                                pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientObj.transform.position);
                                if (pos.x > graphCam.pixelRect.x)
                                {
                                    if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                                    {
                                        if (DoButton(new Rect(pos.x - buttonWidth * 0.5f, screenSize.height - pos.y - buttonWidth * 0.5f, buttonWidth, buttonWidth), string.Empty, "MainLabelCenter", true))
                                        {
                                            popUpData = clientStream.downstream[i].downstream[j].downstream[k].downstream[l];
                                            showPopUp = true;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
        // Client tab: tab buttons, help icon, a right-hand column with the root count and the four
        // tier sums, and each node's clientCount centred on its cylinder.
        if (internalState == InternalState.MyTeam)
        {
            // This is the active tab, shown in the highlighted style, so pressing it changes
            // nothing.
            if (DoButton(new Rect(screenSize.width * 0.57f, screenSize.height * 0.22f, screenSize.width * 0.125f, screenSize.height * 0.075f), "Clients", "MainButtonMagenta", true))
            {
            }
            if (DoButton(new Rect(screenSize.width * 0.7f, screenSize.height * 0.22f, screenSize.width * 0.125f, screenSize.height * 0.075f), "Revenue", "MainButton", true))
            {
                internalState = InternalState.MyRevenue;
            }
            // The help icon sits left of the "Total" header, offset by that word's measured width
            // in the label skin.
            if (DoButton(new Rect(screenSize.width * 0.91f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, screenSize.height * 0.23f, screenSize.width * 0.04f, screenSize.width * 0.04f), helpIcon, "TransparentButton", true))
            {
                showHelpPopup = true;
            }
            // The first row starts 28.5% of the way down plus half a text line. Later rows step by
            // 13% and then 12.5%, so rows two to five sit near the rule lines drawn at 41.25% and
            // every 12.5% after.
            float ypos = screenSize.height * 0.11f + (GUI.skin.label.CalcSize(new GUIContent("Total")).y * 0.5f) + screenSize.height * 0.175f;
            // Row 1 shows the root clientCount. The four rows after it show tier1ClientCount
            // through tier4ClientCount.
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent(clientStream.clientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.clientCount.ToString())).y), clientStream.clientCount.ToString());
            ypos += screenSize.height * 0.13f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier1ClientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier1ClientCount.ToString())).y), clientStream.tier1ClientCount.ToString());
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier2ClientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier2ClientCount.ToString())).y), clientStream.tier2ClientCount.ToString());
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier3ClientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier3ClientCount.ToString())).y), clientStream.tier3ClientCount.ToString());
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier4ClientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.tier4ClientCount.ToString())).y), clientStream.tier4ClientCount.ToString());


            GUI.color = new Color(0.0586f, 0.227f, 0.297f);
            // In-graph count labels are drawn only while the graph camera is enabled by the same
            // positionVec test used in Update.
            if (positionVec.x > -(screenSize.width * 0.001f))
            {
                for (int i = 0; i < clientStream.downstream.Count; i++)
                {
                    pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].clientObj.transform.position);
                    if (pos.x > graphCam.pixelRect.x)
                    {
                        if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                        {
                            // Centred on the node: half the measured text width is subtracted from
                            // the projected x, and half the text height from the flipped y.
                            GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].clientCount.ToString())).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].clientCount.ToString())).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].clientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].clientCount.ToString())).y), clientStream.downstream[i].clientCount.ToString());
                        }
                    }
                    for (int j = 0; j < clientStream.downstream[i].downstream.Count; j++)
                    {
                        pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].clientObj.transform.position);
                        if (pos.x > graphCam.pixelRect.x)
                        {
                            if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                            {
                                GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].clientCount.ToString())).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].clientCount.ToString())).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].clientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].clientCount.ToString())).y), clientStream.downstream[i].downstream[j].clientCount.ToString());
                            }
                        }
                        for (int k = 0; k < clientStream.downstream[i].downstream[j].downstream.Count; k++)
                        {
                            pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].clientObj.transform.position);
                            if (pos.x > graphCam.pixelRect.x)
                            {
                                if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                                {
                                    GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].clientCount.ToString())).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].clientCount.ToString())).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].clientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].clientCount.ToString())).y), clientStream.downstream[i].downstream[j].downstream[k].clientCount.ToString());
                                }
                            }
                            for (int l = 0; l < clientStream.downstream[i].downstream[j].downstream[k].downstream.Count; l++)
                            {
                                pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientObj.transform.position);
                                if (pos.x > graphCam.pixelRect.x)
                                {
                                    if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                                    {
                                        GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount.ToString())).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount.ToString())).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount.ToString())).x, GUI.skin.label.CalcSize(new GUIContent(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount.ToString())).y), clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount.ToString());
                                    }
                                }
                            }
                        }
                    }
                }

                GUI.color = Color.white;
            }
        }
        else if (internalState == InternalState.MyRevenue)
        {
            // Revenue tab. The Clients button switches back to MyTeam, and the highlighted Revenue
            // button does nothing.
            if (DoButton(new Rect(screenSize.width * 0.57f, screenSize.height * 0.22f, screenSize.width * 0.125f, screenSize.height * 0.075f), "Clients", "MainButton", true))
            {
                internalState = InternalState.MyTeam;
            }
            if (DoButton(new Rect(screenSize.width * 0.7f, screenSize.height * 0.22f, screenSize.width * 0.125f, screenSize.height * 0.075f), "Revenue", "MainButtonMagenta", true))
            {
            }
            // The help icon here is offset by the width of "%  Total", so it sits further left
            // than on the Clients tab.
            if (DoButton(new Rect(screenSize.width * 0.91f - GUI.skin.label.CalcSize(new GUIContent("%  Total")).x, screenSize.height * 0.23f, screenSize.width * 0.04f, screenSize.width * 0.04f), helpIcon, "TransparentButton", true))
            {
                showHelpPopup = true;
            }
            // The "%" column header goes at 22% plus half a line, one row above the first
            // percentage.
            float ypos = screenSize.height * 0.11f + (GUI.skin.label.CalcSize(new GUIContent("%")).y * 0.5f);
            GUI.Label(new Rect(screenSize.width * 0.94f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("%")).x, ypos + screenSize.height * 0.11f, GUI.skin.label.CalcSize(new GUIContent("%")).x, GUI.skin.label.CalcSize(new GUIContent("%")).y), "%");
            ypos += screenSize.height * 0.175f;
            // The percentage column is fixed text: 25% beside the root row, 8% beside tier 1, and
            // 5% beside tiers 2 to 4. It does not come from data.
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("25%")).x, ypos, GUI.skin.label.CalcSize(new GUIContent("25%")).x, GUI.skin.label.CalcSize(new GUIContent("25%")).y), "25%");
            ypos += screenSize.height * 0.13f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("8%")).x, ypos, GUI.skin.label.CalcSize(new GUIContent("8%")).x, GUI.skin.label.CalcSize(new GUIContent("8%")).y), "8%");
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("5%")).x, ypos, GUI.skin.label.CalcSize(new GUIContent("5%")).x, GUI.skin.label.CalcSize(new GUIContent("5%")).y), "5%");
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("5%")).x, ypos, GUI.skin.label.CalcSize(new GUIContent("5%")).x, GUI.skin.label.CalcSize(new GUIContent("5%")).y), "5%");
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x - GUI.skin.label.CalcSize(new GUIContent("5%")).x, ypos, GUI.skin.label.CalcSize(new GUIContent("5%")).x, GUI.skin.label.CalcSize(new GUIContent("5%")).y), "5%");
            // ypos is reset to the first row's position so the amount column lines up with the
            // percentage rows.
            ypos = screenSize.height * 0.11f + (GUI.skin.label.CalcSize(new GUIContent("%")).y * 0.5f);
            ypos += screenSize.height * 0.175f;
            // Each amount is a count × 31.2 × the row's rate, formatted with two decimals. For
            // example, a root clientCount of 10 gives 10 × 31.2 × 0.25 = 78.00.
            GUI.Label(new Rect(screenSize.width * 0.96f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent((clientStream.clientCount * 31.2 * 0.25).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.clientCount * 31.2 * 0.25).ToString("F2"))).y), ((clientStream.clientCount * 31.2 * 0.25).ToString("F2")));
            ypos += screenSize.height * 0.13f;
            // The float rate is widened to double, so 0.08f carries a tiny error, but F2 still
            // rounds it away. For example, a tier1ClientCount of 5 gives 12.48.
            GUI.Label(new Rect(screenSize.width * 0.96f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier1ClientCount * 31.2 * 0.08f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier1ClientCount * 31.2 * 0.08f).ToString("F2"))).y), ((clientStream.tier1ClientCount * 31.2 * 0.08f).ToString("F2")));
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.96f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier2ClientCount * 31.2 * 0.05f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier2ClientCount * 31.2 * 0.05f).ToString("F2"))).y), ((clientStream.tier2ClientCount * 31.2 * 0.05f).ToString("F2")));
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.96f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier3ClientCount * 31.2 * 0.05f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier3ClientCount * 31.2 * 0.05f).ToString("F2"))).y), ((clientStream.tier3ClientCount * 31.2 * 0.05f).ToString("F2")));
            ypos += screenSize.height * 0.125f;
            GUI.Label(new Rect(screenSize.width * 0.96f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, ypos, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier4ClientCount * 31.2 * 0.05f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.tier4ClientCount * 31.2 * 0.05f).ToString("F2"))).y), ((clientStream.tier4ClientCount * 31.2 * 0.05f).ToString("F2")));

            // Each node label is its own clientCount × 31.2 × 0.25 at every depth. Unlike the
            // Clients tab, these labels ignore the positionVec test.
            GUI.color = new Color(0.0586f, 0.227f, 0.297f);
            for (int i = 0; i < clientStream.downstream.Count; i++)
            {
                pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].clientObj.transform.position);
                if (pos.x > graphCam.pixelRect.x)
                {
                    if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                    {
                        GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].clientCount * 31.2 * 0.25).ToString("F2"))).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].clientCount * 31.2 * 0.25).ToString("F2"))).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].clientCount * 31.2 * 0.25).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].clientCount * 31.2 * 0.25).ToString("F2"))).y), (clientStream.downstream[i].clientCount * 31.2f * 0.25f).ToString("F2"));
                    }
                }
                for (int j = 0; j < clientStream.downstream[i].downstream.Count; j++)
                {
                    pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].clientObj.transform.position);
                    if (pos.x > graphCam.pixelRect.x)
                    {
                        if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                        {
                            GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].clientCount * 31.2f * 0.25f).ToString("F2"))).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].clientCount * 31.2f * 0.25f).ToString("F2"))).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].clientCount * 31.2f * 0.25f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].clientCount * 31.2f * 0.25f).ToString("F2"))).y), (clientStream.downstream[i].downstream[j].clientCount * 31.2f * 0.25f).ToString("F2"));
                        }
                    }
                    for (int k = 0; k < clientStream.downstream[i].downstream[j].downstream.Count; k++)
                    {
                        pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].clientObj.transform.position);
                        if (pos.x > graphCam.pixelRect.x)
                        {
                            if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                            {
                                GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].clientCount * 31.2f * 0.25f).ToString("F2"))).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].clientCount * 31.2f * 0.25f).ToString("F2"))).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].clientCount * 31.2f * 0.25f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].clientCount * 31.2f * 0.25f).ToString("F2"))).y), (clientStream.downstream[i].downstream[j].downstream[k].clientCount * 31.2f * 0.25f).ToString("F2"));
                            }
                        }
                        for (int l = 0; l < clientStream.downstream[i].downstream[j].downstream[k].downstream.Count; l++)
                        {
                            pos = graphCam.WorldToScreenPoint(clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientObj.transform.position);
                            if (pos.x > graphCam.pixelRect.x)
                            {
                                if (pos.x < graphCam.pixelWidth + graphCam.pixelRect.x)
                                {
                                    GUI.Label(new Rect(pos.x - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount * 31.2f * 0.25f).ToString("F2"))).x * 0.5f, screenSize.height - pos.y - GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount * 31.2f * 0.25f).ToString("F2"))).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount * 31.2f * 0.25f).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent((clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount * 31.2f * 0.25f).ToString("F2"))).y), (clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientCount * 31.2f * 0.25f).ToString("F2"));
                                }
                            }
                        }
                    }
                }
            }
            GUI.color = Color.white;
        }
        // Four rule textures at 20% alpha span 95% of the width from a 2.5% margin, placed at
        // 41.25%, 53.75%, 66.25% and 78.75% of the height. Their thickness is floor(0.65% of
        // height), which is 7 pixels at 1080.
        GUI.color = new Color(0.0586f, 0.227f, 0.297f, 0.2f);
        float ypos2 = screenSize.height * 0.4125f;
        GUI.DrawTexture(new Rect(screenSize.width * 0.025f, ypos2, screenSize.width * 0.95f, Mathf.Floor(screenSize.height * 0.0065f)), crossLines);
        ypos2 += screenSize.height * 0.125f;
        GUI.DrawTexture(new Rect(screenSize.width * 0.025f, ypos2, screenSize.width * 0.95f, Mathf.Floor(screenSize.height * 0.0065f)), crossLines);
        ypos2 += screenSize.height * 0.125f;
        GUI.DrawTexture(new Rect(screenSize.width * 0.025f, ypos2, screenSize.width * 0.95f, Mathf.Floor(screenSize.height * 0.0065f)), crossLines);
        ypos2 += screenSize.height * 0.125f;
        GUI.DrawTexture(new Rect(screenSize.width * 0.025f, ypos2, screenSize.width * 0.95f, Mathf.Floor(screenSize.height * 0.0065f)), crossLines);

        GUI.color = Color.white;
        // The headline uses totalClientCount, which includes one for each node plus every reported
        // count. It is centred on 20% of the screen width.
        string part1 = "You are transforming " + clientStream.totalClientCount.ToString() + " lives";
        GUI.Label(new Rect(screenSize.width * 0.2f - GUI.skin.label.CalcSize(new GUIContent(part1)).x * 0.5f, screenSize.height * 0.2f + GUI.skin.label.CalcSize(new GUIContent(part1)).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent(part1)).x, GUI.skin.label.CalcSize(new GUIContent(part1)).y), part1);
        GUI.Label(new Rect(screenSize.width * 0.95f - GUI.skin.label.CalcSize(new GUIContent("Total")).x, screenSize.height * 0.22f + GUI.skin.label.CalcSize(new GUIContent("Total")).y * 0.5f, GUI.skin.label.CalcSize(new GUIContent("Total")).x, GUI.skin.label.CalcSize(new GUIContent("Total")).y), "Total");


        // The node popup is drawn last inside the full-screen group, so it paints over the graph
        // overlay.
        if (showPopUp)
        {
            DoPopUps();
        }

        GUI.EndGroup();
        // Help popups are drawn outside the group, and each tab shows its own text. The flag
        // clears once DoPopUpBox returns true.
        if (showHelpPopup)
        {
            if (internalState == InternalState.MyTeam)
            {
                if (DoPopUpBox("My Revenue Information (Client Page)", "The number on the side represents the total number of clients and ambassadors in that tier.", PopUpType.largeNotification))
                {
                    showHelpPopup = false;
                }
            }
            if (internalState == InternalState.MyRevenue)
            {
                if (DoPopUpBox("My Revenue Information (Revenue Page)", "The numbers within the circle is the estimated amount of revenue that the ambassador will earn from their downline.\n\nThe numbers on the right hand side are the amount that you will earn from each level of your downline.", PopUpType.largeNotification))
                {
                    showHelpPopup = false;
                }
            }
        }
    }
    /// <summary>
    /// Lays the tree out in three steps. A width pass works bottom-up, giving each node the larger
    /// of its child count and the sum of its children's widths. A build pass creates parented
    /// cylinders and lines, placing each node at the sum of its earlier siblings' widths. A final
    /// step recentres tier 1 and records maxGraphWidth.
    /// </summary>
    public void DrawDownstream()
    {
        // The holder has no parent, so its local position is also its world position. It and every
        // object below it use layer 13.
        downstreamHolder = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        downstreamHolder.GetComponent<Renderer>().material = holderMat;
        downstreamHolder.transform.localPosition = new Vector3(0, 1.75f, -1);
        downstreamHolder.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        downstreamHolder.name = "downstreamHolder";
        downstreamHolder.layer = 13;
        float tier3Pos = 0f;
        clientStream.tier1MaxWidth = 0f;
        // One layout unit. Every leaf reserves this width.
        float width = 1f;
        // Worked example: a tier-1 node has children A and B. A has three leaf children, so its
        // width is max(3, 1 + 1 + 1) = 3. B has no children, so its width is 1. The tier-1 node's
        // width is then max(2, 3 + 1) = 4.
        for (int i = 0; i < clientStream.downstream.Count; i++)
        {
            if (clientStream.downstream[i].downstream.Count > 0)
                clientStream.downstream[i].width = width * clientStream.downstream[i].downstream.Count;
            else
                clientStream.downstream[i].width = width;
            // Reset for each tier-1 node, so it collects only that node's children's widths.
            clientStream.tier2MaxWidth = 0f;
            for (int j = 0; j < clientStream.downstream[i].downstream.Count; j++)
            {
                if (clientStream.downstream[i].downstream[j].downstream.Count > 0)
                    clientStream.downstream[i].downstream[j].width = width * clientStream.downstream[i].downstream[j].downstream.Count;
                else
                    clientStream.downstream[i].downstream[j].width = width;

                // Reset for each tier-2 node. A tier-3 node's width is its number of tier-4
                // children, or 1 if it has none.
                clientStream.tier3MaxWidth = 0f;
                for (int k = 0; k < clientStream.downstream[i].downstream[j].downstream.Count; k++)
                {

                    if (clientStream.downstream[i].downstream[j].downstream[k].downstream.Count > 0)
                        clientStream.downstream[i].downstream[j].downstream[k].width = width * clientStream.downstream[i].downstream[j].downstream[k].downstream.Count;
                    else
                        clientStream.downstream[i].downstream[j].downstream[k].width = width;
                    clientStream.tier3MaxWidth += clientStream.downstream[i].downstream[j].downstream[k].width;
                }
                // The larger of the child count and the summed child widths wins, so a node always
                // covers its whole subtree.
                clientStream.downstream[i].downstream[j].width = clientStream.tier3MaxWidth > clientStream.downstream[i].downstream[j].width ? clientStream.tier3MaxWidth : clientStream.downstream[i].downstream[j].width;
                clientStream.tier2MaxWidth += clientStream.downstream[i].downstream[j].width;

            }

            clientStream.downstream[i].width = clientStream.tier2MaxWidth > clientStream.downstream[i].width ? clientStream.tier2MaxWidth : clientStream.downstream[i].width;
            clientStream.tier1MaxWidth += clientStream.downstream[i].width;
        }
        // Subtracting one unit gives a span that centres equal-width siblings. For example, three
        // leaf tier-1 nodes sum to 3, which becomes 2; they sit at 0, 1 and 2, and shifting by
        // half of 2 moves them to −1, 0 and 1.
        clientStream.tier1MaxWidth -= width;

        // tier1Pos is the running left offset, equal to the sum of the widths of earlier tier-1
        // siblings.
        float tier1Pos = 0f, tier2Pos = 0f;
        for (int i = 0; i < clientStream.downstream.Count; i++)
        {
            if (i > 0)
            {
                tier1Pos += clientStream.downstream[i - 1].width;

            }
            // Tier-1 cylinders sit one unit below the holder and are its children, so moving the
            // holder drags the whole graph.
            GameObject client = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            client.GetComponent<Renderer>().material = ambMat;
            client.name = "Tier 1 client " + i;
            client.transform.parent = downstreamHolder.transform;
            client.transform.localPosition = new Vector3(tier1Pos, -1f, 0);
            client.layer = 13;
            clientStream.downstream[i].clientObj = client;
            // The line object sits at the holder's origin and useWorldSpace is false, so its
            // points are in local space. Its end point is 1.5 × the client's local position and is
            // recomputed after recentring.
            GameObject lineObj = new GameObject();
            LineRenderer line = lineObj.AddComponent<LineRenderer>();
            lineObj.transform.parent = downstreamHolder.transform;
            lineObj.transform.localPosition = new Vector3(0, 0, 0);
            lineObj.name = "Tier1 LINE " + i;
            lineObj.layer = 13;
            line.material = lineMat;
            line.useWorldSpace = false;
            // The line uses a constant width of 0.1 and two vertices: the parent end and the child
            // end.
            line.SetWidth(0.1f, 0.1f);
            line.SetVertexCount(2);
            line.SetPosition(0, new Vector3(0, 0, 0));
            line.SetPosition(1, new Vector3(client.transform.localPosition.x * 1.5f, client.transform.localPosition.y * 1.5f, 0.1f));
            clientStream.downstream[i].clientLine = lineObj;
            for (int j = 0; j < clientStream.downstream[i].downstream.Count; j++)
            {
                // At j == 0 the offset restarts at 0, so each child's x is relative to its own
                // parent cylinder.
                if (j > 0)
                {
                    tier2Pos += clientStream.downstream[i].downstream[j - 1].width;
                }
                else
                {
                    tier2Pos = 0;
                }
                GameObject subclient = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                subclient.GetComponent<Renderer>().material = ambMat;
                subclient.name = "Tier 2 client " + j;
                subclient.transform.parent = client.transform;
                // Children are placed 1.25 below their parent, with the accumulated offset scaled
                // by 1.5.
                subclient.transform.localPosition = new Vector3(tier2Pos * 1.5f, -1.25f, 0);
                subclient.layer = 13;
                clientStream.downstream[i].downstream[j].clientObj = subclient;
                // A list's Count is never negative, so every tier-2 node gets a connecting line.
                // Its end point is the child's local position within the parent's space.
                if (clientStream.downstream[i].downstream[j].downstream.Count >= 0)
                {
                    GameObject subLineObj = new GameObject();
                    LineRenderer subLine = subLineObj.AddComponent<LineRenderer>();
                    subLineObj.transform.parent = client.transform;
                    subLineObj.transform.localPosition = new Vector3(0, 0, 0);
                    subLineObj.name = "Tier2 LINE " + i;
                    subLineObj.layer = 13;
                    subLine.material = lineMat;
                    subLine.useWorldSpace = false;
                    subLine.SetWidth(0.1f, 0.1f);
                    subLine.SetVertexCount(2);
                    subLine.SetPosition(0, new Vector3(0, 0, 0));
                    subLine.SetPosition(1, new Vector3(subclient.transform.localPosition.x, subclient.transform.localPosition.y, 0.1f));
                    clientStream.downstream[i].downstream[j].clientLine = subLineObj;
                }
                for (int k = 0; k < clientStream.downstream[i].downstream[j].downstream.Count; k++)
                {
                    // tier3Pos is declared outside all the loops and restarts at 0 for each tier-2
                    // parent's first child.
                    if (k > 0)
                    {
                        tier3Pos += clientStream.downstream[i].downstream[j].downstream[k - 1].width;
                    }
                    else
                    {
                        tier3Pos = 0;
                    }
                    GameObject subclient2 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                    subclient2.GetComponent<Renderer>().material = ambMat;
                    subclient2.name = "Tier 3 client " + k;
                    subclient2.transform.parent = subclient.transform;
                    subclient2.transform.localPosition = new Vector3(tier3Pos * 1.5f, -1.25f, 0);
                    subclient2.layer = 13;
                    clientStream.downstream[i].downstream[j].downstream[k].clientObj = subclient2;
                    // As at depth 2, this test always holds, so every tier-3 node gets a line.
                    if (clientStream.downstream[i].downstream[j].downstream[k].downstream.Count >= 0)
                    {
                        GameObject subLineObj2 = new GameObject();
                        LineRenderer subLine2 = subLineObj2.AddComponent<LineRenderer>();
                        subLineObj2.transform.parent = subclient.transform;
                        subLineObj2.transform.localPosition = new Vector3(0, 0, 0);
                        subLineObj2.name = "Tier3 LINE " + k;
                        subLineObj2.layer = 13;
                        subLine2.material = lineMat;
                        subLine2.useWorldSpace = false;
                        subLine2.SetWidth(0.1f, 0.1f);
                        subLine2.SetVertexCount(2);
                        subLine2.SetPosition(0, new Vector3(0, 0, 0));
                        subLine2.SetPosition(1, new Vector3(subclient2.transform.localPosition.x, subclient2.transform.localPosition.y, 0.1f));
                        clientStream.downstream[i].downstream[j].downstream[k].clientLine = subLineObj2;
                    }
                    // Depth-4 nodes are always leaves of width 1, so they are spaced at a fixed l
                    // × 1.5 instead of by accumulated widths.
                    for (int l = 0; l < clientStream.downstream[i].downstream[j].downstream[k].downstream.Count; l++)
                    {
                        GameObject subclient4 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                        subclient4.GetComponent<Renderer>().material = ambMat;
                        subclient4.name = "Tier 4 client " + l;
                        subclient4.transform.parent = subclient2.transform;
                        subclient4.transform.localPosition = new Vector3(width * l * 1.5f, -1.25f, 0);
                        subclient4.layer = 13;
                        clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientObj = subclient4;
                        GameObject subLineObj3 = new GameObject();
                        LineRenderer subLine3 = subLineObj3.AddComponent<LineRenderer>();
                        subLineObj3.transform.parent = subclient2.transform;
                        subLineObj3.transform.localPosition = new Vector3(0, 0, 0);
                        subLineObj3.layer = 13;
                        subLineObj3.name = "Tier4 LINE " + l;
                        subLine3.material = lineMat;
                        subLine3.useWorldSpace = false;
                        subLine3.SetWidth(0.1f, 0.1f);
                        subLine3.SetVertexCount(2);
                        subLine3.SetPosition(0, new Vector3(0, 0, 0));
                        subLine3.SetPosition(1, new Vector3(subclient4.transform.localPosition.x, subclient4.transform.localPosition.y, 0.1f));
                        clientStream.downstream[i].downstream[j].downstream[k].downstream[l].clientLine = subLineObj3;
                    }
                }
            }
        }
        // Only tier-1 positions are shifted. Deeper cylinders and lines are parented below them
        // and move along.
        float midTier1 = clientStream.tier1MaxWidth / 2f;
        for (int i = 0; i < clientStream.downstream.Count; i++)
        {
            clientStream.downstream[i].clientObj.transform.localPosition -= new Vector3(midTier1, 0, 0);
        }
        // Tier-1 line end points are rebuilt after the shift because they live in the holder's
        // space. Deeper lines are relative to their parents and need no update.
        for (int i = 0; i < clientStream.downstream.Count; i++)
        {
            clientStream.downstream[i].clientLine.transform.GetComponent<LineRenderer>().SetPosition(1, new Vector3(clientStream.downstream[i].clientObj.transform.localPosition.x * 1.5f, clientStream.downstream[i].clientObj.transform.localPosition.y * 1.5f, 0.1f));
        }

        // maxGraphWidth keeps the largest tier width seen so far and never decreases, even if the
        // graph is drawn again.
        if (clientStream.tier1MaxWidth > maxGraphWidth)
        {
            maxGraphWidth = clientStream.tier1MaxWidth;
        }
        if (clientStream.tier2MaxWidth > maxGraphWidth)
        {
            maxGraphWidth = clientStream.tier2MaxWidth;
        }
        if (clientStream.tier3MaxWidth > maxGraphWidth)
        {
            maxGraphWidth = clientStream.tier3MaxWidth;
        }
        if (clientStream.tier4MaxWidth > maxGraphWidth)
        {
            maxGraphWidth = clientStream.tier4MaxWidth;
        }
    }
    /// <summary>
    /// Builds the tree by taking each tier "1" record as a root, then rescanning the whole flat
    /// list at each depth for records whose sguid equals the parent's guid. A record is attached
    /// under every parent whose guid matches, whatever its own tier says. Nothing here resets the
    /// counters or the client list, so it must run only once per screen.
    /// </summary>
    public void PopulateDownstream()
    {
        downstream.downstream = new List<Downstream>();

        // LitJson maps JSON fields to the public fields by name and throws on malformed text. If
        // the JSON has no downstream array, the list stays null and the Count read below throws.
        downstream = JsonMapper.ToObject<RootObject>(MCP.downstreamString);
        clientStream.clientCount = downstream.clientCount;
        clientStream.totalClientCount = downstream.clientCount;
        for (int i = 0; i < downstream.downstream.Count; i++)
        {
            // The comparison is an exact string match, so a tier given as "01" or " 1" is not
            // treated as a root.
            if (downstream.downstream[i].tier == "1")
            {
                Client tempClient = new Client();
                // int.Parse throws a FormatException if the tier text isn't a whole number.
                tempClient.tier = int.Parse(downstream.downstream[i].tier);
                tempClient.firstname = downstream.downstream[i].firstname;
                tempClient.lastname = downstream.downstream[i].lastname;
                tempClient.username = downstream.downstream[i].username;
                tempClient.guid = downstream.downstream[i].guid;
                tempClient.clientCount = downstream.downstream[i].clientCount;
                // Example: a root count of 5 and one leaf tier-1 record with clientCount 3 end
                // with totalClientCount 9 (5 + 3, plus 1 for the node) and tier1ClientCount 3.
                clientStream.totalClientCount += downstream.downstream[i].clientCount;
                clientStream.tier1ClientCount += downstream.downstream[i].clientCount;

                tempClient.downstream = new List<Client>();
                // This inner scan covers the full list for each root, so the deepest nesting costs
                // up to n⁴ comparisons for n records.
                for (int j = 0; j < downstream.downstream.Count; j++)
                {
                    if (downstream.downstream[j].sguid == downstream.downstream[i].guid)
                    {
                        Client tempClient2 = new Client();
                        tempClient2.tier = int.Parse(downstream.downstream[j].tier);
                        tempClient2.firstname = downstream.downstream[j].firstname;
                        tempClient2.lastname = downstream.downstream[j].lastname;
                        tempClient2.guid = downstream.downstream[j].guid;
                        tempClient2.clientCount = downstream.downstream[j].clientCount;
                        clientStream.totalClientCount += downstream.downstream[j].clientCount;
                        clientStream.tier2ClientCount += downstream.downstream[j].clientCount;

                        tempClient2.downstream = new List<Client>();
                        for (int k = 0; k < downstream.downstream.Count; k++)
                        {
                            if (downstream.downstream[k].sguid == downstream.downstream[j].guid)
                            {
                                Client tempClient3 = new Client();
                                tempClient3.tier = int.Parse(downstream.downstream[k].tier);
                                tempClient3.firstname = downstream.downstream[k].firstname;
                                tempClient3.lastname = downstream.downstream[k].lastname;
                                tempClient3.username = downstream.downstream[k].username;
                                tempClient3.guid = downstream.downstream[k].guid;
                                tempClient3.clientCount = downstream.downstream[k].clientCount;
                                clientStream.totalClientCount += downstream.downstream[k].clientCount;
                                clientStream.tier3ClientCount += downstream.downstream[k].clientCount;
                                tempClient3.downstream = new List<Client>();
                                for (int l = 0; l < downstream.downstream.Count; l++)
                                {
                                    if (downstream.downstream[l].sguid == downstream.downstream[k].guid)
                                    {
                                        Client tempClient4 = new Client();
                                        tempClient4.tier = int.Parse(downstream.downstream[l].tier);
                                        tempClient4.firstname = downstream.downstream[l].firstname;
                                        tempClient4.lastname = downstream.downstream[l].lastname;
                                        tempClient4.username = downstream.downstream[l].username;
                                        tempClient4.guid = downstream.downstream[l].guid;
                                        tempClient4.clientCount = downstream.downstream[l].clientCount;
                                        clientStream.totalClientCount += downstream.downstream[l].clientCount;
                                        clientStream.tier4ClientCount += downstream.downstream[l].clientCount;
                                        tempClient3.downstream.Add(tempClient4);
                                        // tierN counters count nodes, while the clientStream tier
                                        // fields sum the reported client counts.
                                        tier4Count++;
                                        clientStream.totalClientCount += 1;
                                    }

                                }

                                tempClient2.downstream.Add(tempClient3);
                                tier3Count++;
                                clientStream.totalClientCount += 1;
                            }

                        }
                        tempClient.downstream.Add(tempClient2);
                        tier2Count++;
                        clientStream.totalClientCount += 1;
                    }

                }
                clientStream.downstream.Add(tempClient);
                tier1Count++;
                clientStream.totalClientCount += 1;
            }
        }
        // maxCount is the largest number of nodes at any one depth.
        clientStream.maxCount = tier1Count;
        if (clientStream.maxCount < tier2Count)
        {
            clientStream.maxCount = tier2Count;
        }
        if (clientStream.maxCount < tier3Count)
        {
            clientStream.maxCount = tier3Count;
        }
        if (clientStream.maxCount < tier4Count)
        {
            clientStream.maxCount = tier4Count;
        }
    }
    /// <summary>
    /// Draws the selected node's detail card next to its cylinder. The card sits 10% of its width
    /// to the right and is vertically centred on the node. It flips to the left if it would pass
    /// the camera's right edge, and it is pulled up if it would pass the screen bottom.
    /// </summary>
    public void DoPopUps()
    {
        Vector2 worldPos = graphCam.WorldToScreenPoint(popUpData.clientObj.transform.position);
        Vector2 pos = new Vector2(worldPos.x + popUpWidth * 0.1f, screenSize.height - worldPos.y - popUpHeight / 2);
        // Example at 1920 × 1080 with a popup width of 576: a node at x 1500 with the camera's
        // right edge at 1840 overflows, since 1500 + 576 > 1840, so the card moves to 1500 − 633.6
        // = 866.4.
        if (worldPos.x + popUpWidth > graphCam.pixelWidth + graphCam.pixelRect.x)
        {
            pos.x = worldPos.x - popUpWidth * 1.1f;
        }
        // Example with a popup height of 432: a node 200 pixels above the bottom has a flipped y
        // of 880, and 880 + 432 > 1080, so the card's top becomes 880 − 432 = 448.
        if (screenSize.height - worldPos.y + popUpHeight > screenSize.height)
        {
            pos.y = screenSize.height - worldPos.y - popUpHeight;
        }
        Rect popUpRect = new Rect(pos.x, pos.y, popUpWidth, popUpHeight);
        // A 40% black box over the whole screen dims everything drawn before it.
        GUI.color = new Color(0f, 0f, 0f, 0.4f);
        GUI.Box(new Rect(0, 0, screenSize.width, screenSize.height), string.Empty);
        GUI.color = Color.white;
        GUI.DrawTexture(popUpRect, popUpBg);
        // Inside this group, label and button coordinates are relative to the card's top-left
        // corner.
        GUI.BeginGroup(popUpRect);
        GUI.color = new Color(0.0586f, 0.227f, 0.297f);
        GUI.Label(new Rect(popUpRect.width * 0.5f - GUI.skin.label.CalcSize(new GUIContent(popUpData.firstname + " " + popUpData.lastname)).x * 0.5f, popUpRect.height * 0.15f, GUI.skin.label.CalcSize(new GUIContent(popUpData.firstname + " " + popUpData.lastname)).x, GUI.skin.label.CalcSize(new GUIContent(popUpData.firstname + " " + popUpData.lastname)).y), popUpData.firstname + " " + popUpData.lastname);
        GUI.Label(new Rect(popUpRect.width * 0.5f - GUI.skin.label.CalcSize(new GUIContent("Clients: " + popUpData.clientCount)).x * 0.5f, popUpRect.height * 0.35f, GUI.skin.label.CalcSize(new GUIContent("Clients: " + popUpData.clientCount)).x, GUI.skin.label.CalcSize(new GUIContent("Clients: " + popUpData.clientCount)).y), "Clients: " + popUpData.clientCount);
        // Uses the same clientCount × 31.2 × 0.25 figure as the node labels on the Revenue tab.
        GUI.Label(new Rect(popUpRect.width * 0.5f - GUI.skin.label.CalcSize(new GUIContent("Revenue: " + (popUpData.clientCount * 31.2 * 0.25).ToString("F2"))).x * 0.5f, popUpRect.height * 0.5f, GUI.skin.label.CalcSize(new GUIContent("Revenue: " + (popUpData.clientCount * 31.2 * 0.25).ToString("F2"))).x, GUI.skin.label.CalcSize(new GUIContent("Revenue: " + (popUpData.clientCount * 31.2 * 0.25).ToString("F2"))).y), "Revenue: " + (popUpData.clientCount * 31.2 * 0.25).ToString("F2"));
        GUI.color = Color.white;
        // Puts a new profile holding only this node's guid into MCP.friendAmbassadorProfile, then
        // opens the profile viewer screen.
        if (DoButton(new Rect(popUpRect.width * 0.1f, popUpHeight * 0.7f, popUpWidth * 0.8f, popUpHeight * 0.2f), "View Profile", "MainButton", true))
        {
            MCP.friendAmbassadorProfile = new MCP.AmbassadorProfile();
            MCP.friendAmbassadorProfile.guid = popUpData.guid;
            LoadMenu("MentorProfileViewer_Screen");

        }
        // The close icon is a square 10% of the card's width, placed in its top-right corner.
        if (DoButton(new Rect(popUpWidth * 0.9f, 0, popUpWidth * 0.1f, popUpWidth * 0.1f), popUpCloseIcon, "TransparentButton", true))
        {
            showPopUp = false;
        }

        GUI.EndGroup();
    }
    /// <summary>
    /// Back always loads the named social screen with the legacy Application.LoadLevel.
    /// </summary>
    public override void Back()
    {
        Application.LoadLevel("ZingSocial_Screen");
    }
}
