using UnityEngine;

/// <summary>
/// A pop-up window of the map editor, drawn in the middle of the screen while isVisible is set.
/// baseVisible is set while any of them shows, and ZingMapEditor leaves the map alone then.
/// </summary>
public abstract class LE_PopUpMenu {
	public static bool baseVisible = false;
	public bool isVisible = false;
	
	protected string title;
	protected int width;
	protected int height;
	
	public LE_PopUpMenu( string title, int width, int height ) {
		this.title = title;
		this.width = width;
		this.height = height;
	}
	
	public void OnGUI() {
		if ( !isVisible ) {
			return;
		}
		baseVisible = true;
		
		Rect window = new Rect( ( Screen.width - width ) * 0.5f, ( Screen.height - height ) * 0.5f, width, height );
		GUI.Box( window, title );
		GUI.BeginGroup( window );
		DoContents();
		if ( GUI.Button( new Rect( width - 80, height - 30, 75, 25 ), "Cancel" ) ) {
			Close();
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Draws the pop-up's own controls, in coordinates inside the window.
	/// </summary>
	protected abstract void DoContents();
	
	protected void Close() {
		isVisible = false;
		baseVisible = false;
	}
}
