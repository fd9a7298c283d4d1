/*
 * On the first draw after opening, lists the .json files of Resources/Map into LevelEditor.info
 * and keeps that list across frames; a missing folder gives an empty list. A click on a file's
 * button loads "Map/" plus its name through LevelEditor.LoadMap.
 */
using UnityEngine;
using System.IO;

namespace LevelEditor {
	/// <summary>
	/// Lists the map files in Resources/Map and loads the one picked.
	/// </summary>
	public class LE_POP_Open : LE_PopUpMenu {
		private Vector2 scroll;
		
		public LE_POP_Open( string title, int width, int height ) : base( title, width, height ) {
		}
		
		protected override void DoContents() {
			if ( LevelEditor.info == null ) {
				LevelEditor.dir = new DirectoryInfo( Application.dataPath + "/Resources/Map" );
				LevelEditor.info = LevelEditor.dir.Exists ? LevelEditor.dir.GetFiles( "*.json" ) : new FileInfo[0];
			}
			
			scroll = GUI.BeginScrollView( new Rect( 5, 25, width - 10, height - 60 ), scroll, new Rect( 0, 0, width - 30, LevelEditor.info.Length * 30 ) );
			for ( int i = 0; i < LevelEditor.info.Length; i++ ) {
				if ( GUI.Button( new Rect( 0, i * 30, width - 30, 25 ), LevelEditor.info[i].Name ) ) {
					LevelEditor.LoadMap( "Map/" + LevelEditor.info[i].Name );
					// Cleared so that the next opening scans the folder again.
					LevelEditor.info = null;
					Close();
					break;
				}
			}
			GUI.EndScrollView();
		}
	}
}
