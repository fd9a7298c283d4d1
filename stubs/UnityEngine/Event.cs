// Part of the engine stand-in (UnityEngine): Event and EventType; Event.current is what the host injected for this frame's OnGUI.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		KeyDown = 4,
		Repaint = 7,
	}

	public class Event
	{
		static readonly Event s_Current = new Event();

		public static Event current { get { return s_Current; } }

		public EventType type = EventType.Repaint;
		public KeyCode keyCode;

		// In the coordinates of the current group, scroll view and GUI.matrix.
		public Vector2 mousePosition { get { return StandInGUI.ToLocal(StandInGUI.MouseScreen); } }
	}
}
