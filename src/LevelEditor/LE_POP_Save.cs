/*
 * When Save is pressed with a non-empty name, reads every object tagged "Node" and keys its local
 * position by its MapNode's dayIndex in a SortedList. The output therefore follows day order
 * whatever order the scene returns the nodes in. The result becomes LevelEditor.map and is written
 * as JSON, replacing any file of that name.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using LitJson;

namespace LevelEditor {
	/// <summary>
	/// Saves the map's nodes, where they now stand, to Resources/Map/&lt;name&gt;.json, one point a
	/// day in day order.
	/// </summary>
	public class LE_POP_Save : LE_PopUpMenu {
		private string fileName = "CourseMap";
		
		public LE_POP_Save( string title, int width, int height ) : base( title, width, height ) {
		}
		
		protected override void DoContents() {
			GUI.Label( new Rect( 10, 30, width - 20, 25 ), "File name:" );
			fileName = GUI.TextField( new Rect( 10, 55, width - 20, 25 ), fileName );
			if ( GUI.Button( new Rect( 5, height - 30, 75, 25 ), "Save" ) && fileName != string.Empty ) {
				SortedList<int, LevelEditor.JSON_Map> days = new SortedList<int, LevelEditor.JSON_Map>();
				foreach ( GameObject node in GameObject.FindGameObjectsWithTag( "Node" ) ) {
					LevelEditor.JSON_Map point = new LevelEditor.JSON_Map();
					point.x = node.transform.localPosition.x;
					point.y = node.transform.localPosition.y;
					// If two nodes share a dayIndex, only the last one found is kept.
					days[node.GetComponentInChildren<MapNode>().dayIndex] = point;
				}
				LevelEditor.map = new List<LevelEditor.JSON_Map>( days.Values );
				File.WriteAllText( Application.dataPath + "/Resources/Map/" + fileName + ".json", JsonMapper.ToJson( LevelEditor.map ) );
				Close();
			}
		}
	}
}
