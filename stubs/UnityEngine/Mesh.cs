// Part of the engine stand-in (UnityEngine): MeshFilter, which a primitive carries; it holds no geometry, as nothing draws.
namespace UnityEngine
{
	public class MeshFilter : Component { }
}
