// Part of the engine stand-in (UnityEngine): Space, the frame a Transform rotation or move is given in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
