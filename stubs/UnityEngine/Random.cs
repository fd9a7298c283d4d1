// Part of the engine stand-in (UnityEngine): Random, Unity's static random source; seeded with a fixed default so runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random source = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; source = new System.Random(value); }
		}

		public static float value { get { return (float)source.NextDouble(); } }

		// Both ends may be returned; min above max gives a value between them, as in Unity.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The maximum is excluded; with min above max the result lies in (max, min], as in Unity.
		public static int Range(int min, int max)
		{
			if (min < max) return min + (int)(source.NextDouble() * ((long)max - min));
			if (min > max) return min - (int)(source.NextDouble() * ((long)min - max));
			return min;
		}
	}
}
