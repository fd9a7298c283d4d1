/*
 * Draws an immediate-mode editor GUI (menu bar, pop-ups, zoom and day controls, info box) and
 * builds a day-by-day map from a JSON list of points. LoadMap reads a Resources text asset, parses
 * it into JSON_Map points and passes them to BuildMap. BuildMap creates one Node-tagged object per
 * point, plus line quads joining each point to the next, and stores the list and layer mask in
 * static fields. ReCalcLines later reuses the stored mask to destroy and redraw those lines from
 * the nodes' current positions. The day counter shown and changed in the GUI is the same tempVar
 * that BuildMap reads as the player's position.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using LitJson;

namespace LevelEditor {
	public class LevelEditor : MonoBehaviour {
		public GUISkin skin;
		
		private static Vector2 mousePos;
		public Camera mapCamera;
		public static DirectoryInfo dir;
		public static FileInfo[] info;
		
		/// <summary>
		/// Last list passed to BuildMap; BuildMap reads map[n] from it to find each segment's end
		/// point.
		/// </summary>
		public static List<JSON_Map> map;
		/// <summary>
		/// Layer given to every node and line object; it is set by BuildMap and reused by
		/// ReCalcLines, so ReCalcLines relies on BuildMap having run first.
		/// </summary>
		public static LayerMask mask;
		
		private topMenu currentMenu;
		private short buttonWidth = 75;
		private short buttonHeight = 25;
		/// <summary>
		/// True while a dropdown from the menu bar is open; the File and Edit buttons set it, and
		/// opening any pop-up clears it, which closes the dropdown.
		/// </summary>
		private bool hasFocus = false;
		private bool mouseClicked = false;
		
		// User Menu 
		private LE_POP_New popUpNew = new LE_POP_New( "New!", 300,200);
		private LE_POP_Open popUpOpen = new LE_POP_Open( "Open!", 300,200);
		private LE_POP_Save popUpSave = new LE_POP_Save( "Save!", 300,200);
		
		private enum topMenu {
			File,
			Edit,
			Test,
			JSON
		};
		
		/// <summary>
		/// One map point; JsonMapper.ToObject fills x and y from each object in the JSON array, in
		/// map-file units that BuildMap scales by 0.00125 when drawing lines.
		/// </summary>
		public class JSON_Map {
			public float x {get;set;}
			public float y {get; set;}
			public JSON_Map() {
			}
		}
		
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		/// <summary>
		/// Loads the map.
		/// </summary>
		/// <param name='fileName'>
		/// the filename of the map to load. NOT relevicant to Unity's loading of 'Resources'. Full name of file with extension
		/// </param>
		public static void LoadMap( string fileName ) {
			Debug.Log( "filenameToLoad = " + fileName );
			// trim extension as Unity doesnt want it
			int length = fileName.LastIndexOf(".");
			if (length>=0)
       			fileName = fileName.Substring(0, length);
			TextAsset contents = Resources.Load( fileName ) as TextAsset;
			Debug.Log("Data: " + contents.text);
			List<JSON_Map> mapToLoad = JsonMapper.ToObject<List<JSON_Map>>( contents.text );
			// Index and counter both start at 0, so the first point is always an insight day;
			// BuildMap advances both by reference, and their final values are not used here.
			int index = 0;
			int insightDayCounter = 0; // reset to 0 and count to 30, then reset
			LayerMask layer = (LayerMask)LayerMask.NameToLayer("Map");
			BuildMap( mapToLoad, layer, ref index, ref insightDayCounter );
		}
		
		/// <summary>
		/// Drawn from OnGUI only while File is the current menu; each button opens its pop-up and
		/// closes the dropdown, and the pop-up then draws itself on later OnGUI passes.
		/// </summary>
		private void FileMenu() {
			if ( hasFocus ) {
				GUI.Box( new Rect( Screen.width * 0.05f, buttonHeight, buttonWidth * 2, 300 ), "File Menu" );

				if (GUI.Button(new Rect(Screen.width * 0.05f , buttonHeight*2, buttonWidth * 2, buttonHeight), "New" )) {
					// Open new screen pop up
					popUpNew.isVisible = true;
					hasFocus = false;
				}
				
				if (GUI.Button(new Rect(Screen.width * 0.05f , buttonHeight*3, buttonWidth * 2, buttonHeight), "Open")) {
					// Open open screen with options
					popUpOpen.isVisible = true;
					hasFocus = false;
				}
				
				if (GUI.Button(new Rect(Screen.width * 0.05f , buttonHeight*4, buttonWidth * 2, buttonHeight), "Save" )) {
					// Open save screen with options
					popUpSave.isVisible = true;
					hasFocus = false;
				}
				
			}
		}
		
		private void EditMenu() {
			if ( hasFocus ) {
				GUI.Box( new Rect( buttonWidth, buttonHeight, buttonWidth * 2, 300 ), "Edit Menu" );
			}
		}
		
		/// <summary>
		/// Runs on every GUI event; pop-ups are drawn first, then the menu bar, then the right-hand
		/// tool group, and last the open dropdown, so the dropdown is drawn over the rest.
		/// </summary>
		void OnGUI() {
			GUI.skin = skin;
			
			popUpNew.OnGUI();
			popUpOpen.OnGUI();
			popUpSave.OnGUI();
			
			if (GUI.Button(new Rect(Screen.width * 0.05f, 0, buttonWidth, buttonHeight ), "File" )) {
				currentMenu = topMenu.File;
				hasFocus = true;
			}
			if (GUI.Button(new Rect(Screen.width * 0.05f + buttonWidth, 0, buttonWidth, buttonHeight ), "Edit" )) {
				currentMenu = topMenu.Edit;
				hasFocus = true;
			}
			if (GUI.Button(new Rect(Screen.width * 0.05f + buttonWidth*2 ,0, buttonWidth, buttonHeight), "Test" )) {
			}
			
			if (GUI.Button(new Rect(Screen.width * 0.05f + buttonWidth*3 ,0, buttonWidth, buttonHeight), "JSON" )) {
			}
			
			// Rects inside this group are relative to its top-left corner at 84% of the screen
			// width, and the group is 15% of the width wide; on a 1000-pixel-wide screen each zoom
			// button is 75 by 75.
			GUI.BeginGroup( new Rect( Screen.width * 0.84f, 0, Screen.width * 0.15f, Screen.height ) );
			if ( GUI.Button( 
			                new Rect( 
				0,
				Screen.height * 0.1f,
				Screen.width * 0.15f * 0.5f,
				Screen.width * 0.15f * 0.5f
				), "Zoom In" 
				) ) {
				// A smaller orthographic size shows less of the world, so subtracting 0.1 zooms in
				// and adding 0.1 zooms out.
				mapCamera.orthographicSize -= 0.1f;
			}
			if ( GUI.Button( 
			                new Rect(
				Screen.width * 0.15f * 0.5f,
				Screen.height * 0.1f,
				Screen.width * 0.15f * 0.5f,
				Screen.width * 0.15f * 0.5f
				), "Zoom Out" 
				) ) {
				mapCamera.orthographicSize += 0.1f;
			}

			if ( GUI.Button( 
			                new Rect( 
				0,
				Screen.height * 0.15f,
				Screen.width * 0.15f * 0.5f,
				Screen.width * 0.15f * 0.5f
				), "Zoom In" 
				) ) {
					// This button and the one below step the ZingMapEditor tempVar shown in the
					// label, which BuildMap reads as the player's current day; existing nodes are
					// not rebuilt here.
					GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().tempVar ++;
			}
			GUI.Label ( new Rect(
			Screen.width * 0.15f * 0.025f,
			Screen.height * 0.15f,
			Screen.width * 0.15f * 0.025f,
			Screen.width * 0.15f * 0.5f 
			), "Zing Day = " + GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().tempVar);
			if ( GUI.Button ( 
			                new Rect(
				Screen.width * 0.15f * 0.5f,
				Screen.height - 275,
				Screen.width * 0.15f * 0.5f,
				Screen.width * 0.15f * 0.5f
				), "Zoom Out" 
				) ) {
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().tempVar --;
			}

			
			// Drawn inside the group, so its box sits at the group's left edge, halfway down the
			// screen.
			InfoBox();
			GUI.EndGroup();
			
			// Only File and Edit have dropdowns, and each draws only while hasFocus is true.
			switch( currentMenu ) {
				case topMenu.File:
					FileMenu();
					break;
				case topMenu.Edit:
					EditMenu();
					break;
				default:
					break;
			}
		}
		
		private void InfoBox() {
			string clicked = "no";
			if ( mouseClicked ) {
				clicked = "yes";
			}
			GUI.Box( new Rect( 0, Screen.height * 0.5f, Screen.width * 0.15f, 200 ), "Info: \n Mouse X: " + mousePos.x + "\n Mouse Y: " + mousePos.y + "\n Clicked: " + clicked  );
		}
		
		public void WasClicked() {
			Debug.Log("Debug tile clicked");
		}
		
		/// <summary>
		/// Creates an unnamed parent object and, for each point in order, a Node-tagged child
		/// holding either the avatar (when index equals tempVar) or a textured quad, followed by
		/// line quads to the next point. The counter makes every 30th day an insight day: at index
		/// 0 it is reset to 0 and the end-of-loop increment makes it 1, so it reaches 30 again at
		/// index 30, then at 60.
		/// </summary>
		public static void BuildMap( List<JSON_Map> mapIn, LayerMask maskIn,  ref int index, ref int insightDayCounter) {
			GameObject nodes = new GameObject();
			int playerPosition = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().tempVar;
			
			map = mapIn;
			mask = maskIn;
			// i indexes the list to find the next point, while index is the day number and starts
			// at the caller's value.
			int i = 0;
			foreach ( JSON_Map ele in map ) {
				GameObject line = new GameObject();
				line.name = "Node";
				line.tag = "Node";
				GameObject mapNode;
				
				ZingMapEditor.ZingDay nodeData = new ZingMapEditor.ZingDay();
				nodeData.ob = line;
				
				// Only the point whose day number equals the player's position gets the avatar
				// prefab; every other point gets a quad.
				if ( index == playerPosition ) {
					nodeData.isCurrentDay = true;
					line.name = "CurrentDay";
					mapNode = (GameObject)Instantiate( GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().avatarPrefab );
					mapNode.AddComponent<MapNode>();
					mapNode.GetComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentDay;
					mapNode.GetComponent<MapNode>().dayIndex = index;
					line.transform.parent = nodes.transform;
					line.layer = (int)mask;
					
					mapNode.transform.parent = line.transform;
					// The avatar is offset to local z -1.5 inside its node, while the current-day
					// node itself sits at z 0.
					mapNode.transform.localPosition = new Vector3(0 , 0, -1.5F );
					mapNode.transform.localScale = new Vector3(line.transform.localScale.x * 1, line.transform.localScale.y * 1, line.transform.localScale.z * 1 );
					line.transform.localPosition = new Vector3( ele.x, ele.y, 0 );
					
					#region SSS Choice
					// With user info but no avatar, no sprite is picked; with no user info, a
					// fixed default sprite is used.
					if( MCP.userInfo != null ) {
						if(MCP.userInfo.myAvatar != null) {
							mapNode.GetComponentInChildren<StaticSpriteSheet>().PickSprite( MCP.userInfo.myAvatar.indexX,
																					  MCP.userInfo.myAvatar.indexY,
																					  MCP.userInfo.myAvatar.indexColor,
																					  MCP.userInfo.myAvatar.sheetIndex);
						}
					}
					else {
						mapNode.GetComponentInChildren<StaticSpriteSheet>().PickSprite(1, 0, 3, 1);
					}
					#endregion
					
					// The current day is marked as insight at index 0 or when the counter is
					// 30, matching the branch for other days.
					if( index == 0 || insightDayCounter == 30 ) {
						mapNode.GetComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.currentInsightDay;
						insightDayCounter = 0;
					}

				}
				else {
					mapNode = GameObject.CreatePrimitive(PrimitiveType.Quad);
					mapNode.GetComponent<Renderer>().sharedMaterial = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().mapIcon;
					mapNode.layer = (int)mask;
					
					// Days after the player's position get the future texture, and earlier days
					// get the completed one; the insight branch below may replace it.
					if ( index > playerPosition ) {
						mapNode.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().stageFuture);
					} else {
						mapNode.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().stageComplete);
					}
					
					if ( insightDayCounter == 30 || index == 0 ) {
						// insight day
						if (index > playerPosition ) {
							// A future insight day keeps the futureDay type but gets the
							// insightFuture texture.
							mapNode.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.futureDay;
						} else {
							mapNode.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.insightDay;
						}
						
						insightDayCounter = 0;
						if (index > playerPosition ) {
							mapNode.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().insightFuture);
						} else {
							mapNode.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().insightComplete);
						}
					}
					else {
						// default day
						if (index > playerPosition ) {
							mapNode.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.futureDay;
						} else {
							mapNode.AddComponent<MapNode>().nodeType = MapNode.ZingMapNodeType.pastDay;
						}
					}
					
					mapNode.transform.parent = line.transform;
					mapNode.GetComponent<MapNode>().dayIndex = index;

					line.transform.parent = nodes.transform;
					line.layer = (int)mask;
					
					
					mapNode.transform.localScale = new Vector3(line.transform.localScale.x * 1, line.transform.localScale.y * 1, line.transform.localScale.z * 1 );
					// Nodes other than the current day sit at z -1 rather than 0.
					line.transform.localPosition = new Vector3( ele.x, ele.y, -1 );
				
				}
				

				// The last point has no next point, so it gets no line; with a single point, no
				// lines are drawn at all.
				int n = i+1;
				if ( n != map.Count ) {
					
					Vector2 start = new Vector2( ele.x, ele.y);
					Vector2 end = new Vector2( map[n].x, map[n].y );
					
					float dist = Vector2.Distance( start, end );
					
					// rotation
					float angle = Vector2.Angle(end - start, -Vector2.right);
					Vector3 cross = Vector3.Cross(end - start, -Vector2.right);
					if ( cross.z > 0 ) {
						angle = 360-angle;
					}
					
					
					// Squigglelines
					GameObject mid = GameObject.CreatePrimitive(PrimitiveType.Quad);
					// Scales map units by 0.00125 and flips y, so a point at (800, 400) becomes
					// (1, -0.5); the distance and angle above were taken before this scaling and
					// flip.
					start.x *= 0.00125f;
					start.y *= -0.00125f; // *-1 to reverse Y axis in map json
					end.x *= 0.00125f;
					end.y *= -0.00125f;
					
					
					mid.tag = "MapLine";
					mid.GetComponent<Renderer>().sharedMaterial = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().mapIcon;
					mid.transform.parent = line.transform;
					// Rotating by -angle turns the quad to follow the segment, and the midpoint is
					// then set in the parent's local space.
					mid.transform.Rotate(new Vector3(0,0,1), -angle);
					mid.transform.localPosition = start + ((end - start) / 2); // aka halfway between points
					mid.name = "midLine";
					mid.layer = (int)mask;
					mid.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineMid);
					// For dist 800, the length is 800 × 0.00125 − 0.1 = 0.9.
					mid.transform.localScale = new Vector3(dist*0.00125f - 0.1f, 0.1f,0.1f); // subtract the start and end quarter tiles
					
					
					GameObject startMarker = GameObject.CreatePrimitive(PrimitiveType.Quad);
					startMarker.tag = "MapLine";
					startMarker.transform.parent = line.transform;
					startMarker.transform.Rotate(new Vector3(0,0,1), -angle);
					startMarker.transform.localPosition = start;
					startMarker.name = "startLine";
					startMarker.layer = (int)mask;
					startMarker.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineEnd);
					startMarker.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
					
					GameObject endMarker = GameObject.CreatePrimitive(PrimitiveType.Quad);
					endMarker.tag = "MapLine";
					endMarker.transform.parent = line.transform;
					endMarker.transform.Rotate(new Vector3(0,0,1), -angle);
					endMarker.transform.localPosition = end;
					endMarker.name = "endLine";
					endMarker.layer = (int)mask;
					endMarker.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineEnd);
					// The negative x scale mirrors the end cap so that it faces the opposite way
					// from the start cap.
					endMarker.transform.localScale = new Vector3(-0.1f,0.1f,0.1f);
				}
				// All three counters advance for every point, including the current day.
				index++;
				insightDayCounter ++;
				i++;
			}
		}
		
		/// <summary>
		/// Destroys every MapLine object, then redraws lines between consecutive Node objects in
		/// the order FindGameObjectsWithTag returns them. It uses the same 0.00125 scale and y flip
		/// as BuildMap. Unity's Destroy takes effect at the end of the frame, so the old lines
		/// still exist while the new ones are made.
		/// </summary>
		public void ReCalcLines() {
			Debug.Log("Recalc called here");
			GameObject[] junk = GameObject.FindGameObjectsWithTag("MapLine"); // clean up all prior lines
			foreach ( GameObject obj in junk ) {
				Destroy(obj);
			}
			
			GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
			int i = 0;
			foreach ( GameObject line in nodes ) {
				int n = i+1;
				if ( n != nodes.Length ) {
					
					// World positions are read here rather than the JSON values, so nodes moved
					// since BuildMap get lines to their new positions.
					Vector2 start = new Vector2( line.transform.position.x, line.transform.position.y);
					Vector2 end = new Vector2( nodes[n].transform.position.x, nodes[n].transform.position.y );
					
					float dist = Vector2.Distance( start, end );
					
					// rotation
					float angle = Vector2.Angle(end - start, -Vector2.right);
					Vector3 cross = Vector3.Cross(end - start, -Vector2.right);
					if ( cross.z > 0 ) {
						angle = 360-angle;
					}


					// Squigglelines
					GameObject mid = GameObject.CreatePrimitive(PrimitiveType.Quad);
					mid.tag = "MapLine";
					start.x *= 0.00125f;
					start.y *= -0.00125f; // *-1 to reverse Y axis in map json
					end.x *= 0.00125f;
					end.y *= -0.00125f;
					
					
					mid.GetComponent<Renderer>().sharedMaterial = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().mapIcon;
					mid.transform.parent = line.transform;
					mid.transform.Rotate(new Vector3(0,0,1), -angle);
					mid.transform.localPosition = start + ((end - start) / 2); // aka halfway between points
					mid.name = "midLine";
					mid.layer = (int)mask;
					mid.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineMid);
					mid.transform.localScale = new Vector3(dist*0.00125f - 0.1f, 0.1f,0.1f); // subtract the start and end quarter tiles
					
					
					GameObject startMarker = GameObject.CreatePrimitive(PrimitiveType.Quad);
					startMarker.tag = "MapLine";
					startMarker.GetComponent<Renderer>().sharedMaterial = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().mapIcon;
					startMarker.transform.parent = line.transform;
					startMarker.transform.Rotate(new Vector3(0,0,1), -angle);
					startMarker.transform.localPosition = start;
					startMarker.name = "startLine";
					startMarker.layer = (int)mask;
					startMarker.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineEnd);
					startMarker.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
					
					GameObject endMarker = GameObject.CreatePrimitive(PrimitiveType.Quad);
					endMarker.tag = "MapLine";
					endMarker.GetComponent<Renderer>().sharedMaterial = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().mapIcon;
					endMarker.transform.parent = line.transform;
					endMarker.transform.Rotate(new Vector3(0,0,1), -angle);
					endMarker.transform.localPosition = end;
					endMarker.name = "endLine";
					endMarker.layer = (int)mask;
					endMarker.GetComponent<Renderer>().material.SetTexture(0, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZingMapEditor>().lineEnd);
					endMarker.transform.localScale = new Vector3(-0.1f,0.1f,0.1f);
				}
				i++;
			
			}

		}
	}
}
