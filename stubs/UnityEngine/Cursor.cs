// Part of the engine stand-in (UnityEngine): Cursor, whether the mouse pointer shows.
namespace UnityEngine
{
	public class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
