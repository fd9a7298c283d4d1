// Part of the engine stand-in (UnityEngine): ParticleSystem, inert; it keeps its start colour.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public void Play() { }
	}
}
