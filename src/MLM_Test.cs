/*
 * Reads a nested downstream tree from a JSON text asset with LitJson and draws it as cubes on
 * rings around a spinning centre object, up to four tiers deep. Start first totals each tier, then
 * walks the tree and places one node per qualifying client with the CreateNode overload that
 * spreads a tier's nodes by that total; afterwards it draws extra rings sized by the counters the
 * walk filled in. Every node hangs off centreNode, which Update rotates each frame, and DoGUI
 * places a popup at the screen position of the fifth created node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class MLM_Test : MenuScreen
{
	public class Downstream
	{
		public List<Client> client;
	}

	public class Client
	{
		/// <summary>
		/// Kept as a string; for tiers three and four it is parsed with int.Parse, so a non-numeric
		/// value throws there.
		/// </summary>
		public string tier;
		public string firstname;
		public string lastname;
		public string username;
		public string isMentor;
		/// <summary>
		/// Nested children of this client; null when the JSON omits them, which each level of the
		/// walk checks before descending.
		/// </summary>
		public List<Client> downstream;
	}

	public class RootObject
	{
		public List<Downstream> downstream;
	}

	Rect screenSize;
	float popUpBackgroundScale;
	Texture popUpBackgroundArrow;
	Texture popUpBackgroundArrowFlip;
	Texture avatarImage;
	Texture avatarBackground;
	Texture popUpCloseIcon;
	bool popUpVisible = false;
	public RootObject downstream;
	public TextAsset downstreamJSON;
	int tier1Count = 0;
	int tier2Count = 0;
	int tier3Count = 0;
	int tier4Count = 0;

	void Start()
	{
		Init();
		// centreNode and nodeList must exist before any CreateNode call, since both overloads read
		// centreNode and add to nodeList.
		centreNode = new GameObject();
		centreNode.name = "CortexNode";
		nodeList = new List<GameObject>();
		downstream = JsonMapper.ToObject<RootObject>(downstreamJSON.text);

		Debug.Log(downstreamJSON.text);
		// Each tier's total, counted as the walk below counts its nodes, so that a tier's nodes are
		// spaced 360/total degrees apart.
		List<Client> tier1Clients = downstream.downstream.SelectMany(d => d.client).ToList();
		List<Client> tier2Clients = tier1Clients.Where(c => c.downstream != null).SelectMany(c => c.downstream).ToList();
		List<Client> tier3Clients = tier2Clients.Where(c => c.downstream != null).SelectMany(c => c.downstream).ToList();
		int tier1Total = tier1Clients.Count(c => c.tier != null && c.firstname != null);
		int tier2Total = tier2Clients.Count(c => c.tier != null && c.firstname != null);
		int tier3Total = tier3Clients.Count(c => c.tier != null && int.Parse(c.tier) != 0);
		int tier4Total = tier3Clients.Where(c => c.downstream != null).SelectMany(c => c.downstream).Count(c => c.tier != null && int.Parse(c.tier) != 0);
		// Tier 1 and 2 clients qualify when tier and firstname are set; tiers 3 and 4 qualify when
		// tier parses to a non-zero number. Each qualifying client raises its tier counter and
		// gets one node.
		for(int i = 0; i < downstream.downstream.Count; i++)
		{
			GameObject downstreamNode = new GameObject();
				for(int k = 0; k < downstream.downstream[i].client.Count; k++)
				{
					GameObject tier2 = new GameObject();
					if(downstream.downstream[i].client[k].tier != null && downstream.downstream[i].client[k].firstname != null)
					{
					tier1Count++;
					Debug.Log("Found tier " + downstream.downstream[i].client[k].tier + " Name = " + downstream.downstream[i].client[k].firstname);
					downstreamNode.transform.position = CreateNode(4.712389f, 0, downstreamNode, tier1Total).position;
					}
					if(downstream.downstream[i].client[k].downstream != null)
					{
						for(int j = 0; j < downstream.downstream[i].client[k].downstream.Count;j++)
						{
							GameObject tier3 = new GameObject();
						if(downstream.downstream[i].client[k].downstream[j].tier != null  && downstream.downstream[i].client[k].downstream[j].firstname != null)
						{
							tier2Count++;
							Debug.Log("Found tier " + downstream.downstream[i].client[k].downstream[j].tier + " Name = " + downstream.downstream[i].client[k].downstream[j].firstname);
							tier3.transform.position = CreateNode(7.853982f, 0, tier2, tier2Total).position;
						}

						if(downstream.downstream[i].client[k].downstream[j].downstream != null)
							{
								for(int l = 0; l < downstream.downstream[i].client[k].downstream[j].downstream.Count; l++)
								{
									GameObject tier4 = new GameObject();
								if(downstream.downstream[i].client[k].downstream[j].downstream[l].tier != null && int.Parse(downstream.downstream[i].client[k].downstream[j].downstream[l].tier) != 0)
								{
									tier3Count++;
									tier4.transform.position = CreateNode(10.995575f, 0, tier3, tier3Total).position;
								}
									if(downstream.downstream[i].client[k].downstream[j].downstream[l].downstream != null)
									{
										for(int m = 0; m < downstream.downstream[i].client[k].downstream[j].downstream[l].downstream.Count; m++){
											GameObject tier5 = new GameObject();
										if(downstream.downstream[i].client[k].downstream[j].downstream[l].downstream[m].tier != null &&
										   int.Parse(downstream.downstream[i].client[k].downstream[j].downstream[l].downstream[m].tier) != 0)
										{
											tier4Count++;
											tier5.transform.position = CreateNode(14.137167f, 0, tier4, tier4Total).position;
										}
										}

									}
								}
							}

					}
					}
				}
			}

		popUpBackgroundArrow = Resources.Load("map_popup_triangle") as Texture;
		popUpBackgroundArrowFlip = Resources.Load("map_popup_triangle2") as Texture;
		popUpCloseIcon = Resources.Load("map_popup_close") as Texture;
		centreNode.layer = LayerMask.NameToLayer("Map");

		// A single node (n is 1) near the centre.
		CreateNode(0.31415927f, 0, 1 * n);
		// These loops use the counters filled in by the walk above, so they must run after it.
		for(int j = 0; j < tier1Count; j++){
		CreateNode(4.712389f, 0, centreNode, tier1Count);
		}
		for(int m = 0; m < tier2Count; m++){
		CreateNode(7.853982f, 0, centreNode, tier2Count);
		}
	}

	void Update()
	{
		UpdateScreen();
		// All nodes are children of centreNode, so this turns the whole map 0.2 degrees per frame
		// around each axis.
		centreNode.transform.Rotate(0.2f, 0.2f, 0.2f);
	}

	/// <summary>
	/// Shared by every CreateNode call, so each node starts its rotation where the previous one
	/// ended, whatever tier it belongs to.
	/// </summary>
	float eulerAngle = 0;
	public Camera nodeCam;
	GameObject centreNode;
	List<GameObject> nodeList;
	int n = 1;

	/// <summary>
	/// Builds numNodes spokes, each a hold object carrying a cube at (radius, height, 0) and a line
	/// from the centre to that cube.
	/// </summary>
	public void CreateNode(float radius, float height, int numNodes)
	{
		for(int j = 0; j < numNodes; j++)
		{
			GameObject hold = new GameObject();
			GameObject star = new GameObject();
			star = GameObject.CreatePrimitive(PrimitiveType.Cube);
			// The cube is placed and the line end points set while hold still sits at the origin
			// unrotated, so world and local coordinates agree; rotating hold afterwards swings
			// cube and line together.
			star.transform.localPosition = new Vector3(radius, height, 0);
			star.transform.parent = hold.transform;
			star.GetComponent<Renderer>().material =  new Material(Shader.Find("Unlit/Texture"));
			star.layer = LayerMask.NameToLayer("Map");

			LineRenderer lineRenderer = hold.AddComponent<LineRenderer>();
			lineRenderer.useWorldSpace = false;
			lineRenderer.SetWidth(0.1f, 0.1f);
			lineRenderer.SetPosition(0, centreNode.transform.position); //set the line's origin
			lineRenderer.SetPosition(1, star.transform.position); //set the line's end position
			lineRenderer.GetComponent<Renderer>().material =  new Material(Shader.Find("Unlit/Texture"));
			hold.transform.Rotate(0, eulerAngle, 0);
			// Integer division: with 7 nodes each step is 51 degrees, so seven steps cover 357
			// rather than 360.
			eulerAngle += 360/numNodes;
			hold.transform.parent = centreNode.transform;
			hold.layer = LayerMask.NameToLayer("Map");
			nodeList.Add(star);
		}
	}


	/// <summary>
	/// Same as the other overload for a single node, except the line starts at parentPos; returns
	/// the cube's transform so the caller can copy its position.
	/// </summary>
	public Transform CreateNode(float radius, float height, GameObject parentPos, int totalNodesOnTier)
	{
		GameObject hold = new GameObject();
			GameObject star = new GameObject();
		star = GameObject.CreatePrimitive(PrimitiveType.Cube);
			star.transform.localPosition = new Vector3(radius, height, 0);
			star.transform.parent = hold.transform;
			star.GetComponent<Renderer>().material =  new Material(Shader.Find("Unlit/Texture"));
			star.layer = LayerMask.NameToLayer("Map");

			LineRenderer lineRenderer = hold.AddComponent<LineRenderer>();
			lineRenderer.useWorldSpace = false;
			lineRenderer.SetWidth(0.1f, 0.1f);
			lineRenderer.SetPosition(0, parentPos.transform.position); //set the line's origin
			lineRenderer.SetPosition(1, star.transform.position); //set the line's end position
			lineRenderer.GetComponent<Renderer>().material =  new Material(Shader.Find("Unlit/Texture"));
			hold.transform.Rotate(0, eulerAngle, 0);
			// totalNodesOnTier must be non-zero; the walk calls this only after finding a
			// qualifying client, so that tier's total is at least 1.
			eulerAngle += 360/totalNodesOnTier;
			hold.transform.parent = centreNode.transform;
			hold.layer = LayerMask.NameToLayer("Map");
			nodeList.Add(star);
		return star.transform;
	}

	public override void DoGUI ()
	{

		// Layout is rebuilt on the first frame (width 0) and whenever the screen width changes; at
		// 1920 wide the popup is 576 pixels square.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			popUpBackgroundScale = Screen.width*0.3f;
			Debug.Log("Hit resize");
		}

		if(popUpVisible == true)
		{
			// WorldToScreenPoint measures y from the bottom, hence the Screen.height - y below;
			// nodeList needs at least five entries here.
			Vector2 newMenuPos = nodeCam.WorldToScreenPoint(nodeList[4].transform.position);
			GUI.BeginGroup(new Rect((newMenuPos.x+(popUpBackgroundScale*0.225f*0.45f)), screenSize.height*0.15f, popUpBackgroundScale, popUpBackgroundScale));

				GUI.Label(new Rect(0, 0, popUpBackgroundScale, popUpBackgroundScale), string.Empty, "PopUp_Bg");
			// Without user info the header falls back to a fixed name.
			if(MCP.userInfo != null){
				GUI.Label(new Rect((popUpBackgroundScale*0.1f), (popUpBackgroundScale*0.1f), popUpBackgroundScale -  popUpBackgroundScale*0.2f, popUpBackgroundScale*0.15f), MCP.userInfo.firstName +" "+MCP.userInfo.lastName, "PopOutGizmo_Header");
			}
			else
			{
				GUI.Label(new Rect((popUpBackgroundScale*0.1f), (popUpBackgroundScale*0.1f), popUpBackgroundScale -  popUpBackgroundScale*0.2f, popUpBackgroundScale*0.15f), "Captain Sparkles", "PopOutGizmo_Header");
			}
			DoButton(new Rect(popUpBackgroundScale*0.1f, popUpBackgroundScale - popUpBackgroundScale*0.25f,popUpBackgroundScale -  popUpBackgroundScale*0.2f, popUpBackgroundScale*0.15f), "View Friends", "RedButton", true);
			GUI.EndGroup();

			// The flipped arrow is used when the node's distance from the top is under 0.35 of the
			// screen height plus 0.775*0.45 of the popup size; at 1920x1080 that is 378 + 200.88 =
			// 578.88 pixels, and the arrow then starts at the node instead of ending just above
			// it.
			if(Screen.height - newMenuPos.y < (screenSize.height*0.35f  + (popUpBackgroundScale*0.775f)*0.45f))
			{
				GUI.Label(new Rect(newMenuPos.x, (Screen.height - newMenuPos.y), popUpBackgroundScale*0.225f, popUpBackgroundScale*0.225f), popUpBackgroundArrowFlip);
			}
			else
			{
				GUI.Label(new Rect(newMenuPos.x, (Screen.height - newMenuPos.y) - popUpBackgroundScale*0.225f, popUpBackgroundScale*0.225f, popUpBackgroundScale*0.225f), popUpBackgroundArrow);
			}

			if(DoButton(new Rect(newMenuPos.x+(popUpBackgroundScale*0.925f), screenSize.height*0.15f, popUpBackgroundScale*0.15f, popUpBackgroundScale*0.15f), popUpCloseIcon))
			{
				popUpVisible = false;
			}
		}

	}
}
