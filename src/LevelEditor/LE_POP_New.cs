using UnityEngine;
using System.Collections.Generic;

namespace LevelEditor {
	/// <summary>
	/// Starts a new, empty map: the nodes of the loaded map and their lines go.
	/// </summary>
	public class LE_POP_New : LE_PopUpMenu {
		public LE_POP_New( string title, int width, int height ) : base( title, width, height ) {
		}
		
		protected override void DoContents() {
			GUI.Label( new Rect( 10, 30, width - 20, 50 ), "Clear the map and start a new one?" );
			if ( GUI.Button( new Rect( 5, height - 30, 75, 25 ), "OK" ) ) {
				foreach ( GameObject node in GameObject.FindGameObjectsWithTag( "Node" ) ) {
					Object.Destroy( node );
				}
				LevelEditor.map = new List<LevelEditor.JSON_Map>();
				Close();
			}
		}
	}
}
