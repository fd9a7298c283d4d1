// Part of the engine stand-in (UnityEngine): Animator and the legacy Animation; inert, but a played state is current for its length of game time.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string stateName;

		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return stateName == name; }
	}

	public class Animator : Behaviour
	{
		// No controller is loaded: a state has this length, then the default (unnamed) state returns.
		const float StateLength = 1f;

		string state = "";
		float stateStart;

		public float speed { get; set; } = 1f;

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			stateStart = Time.time - normalizedTime * StateLength;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = speed * (Time.time - stateStart) / StateLength;
			if (t >= 1f) state = "";
			return new AnimatorStateInfo { stateName = state, length = StateLength, normalizedTime = state == "" ? 0f : t };
		}

		// Parameters drive the controller's transitions; with no controller they change nothing.
		public void SetBool(string name, bool value) { }
		public void SetTrigger(string name) { }
	}

	// The legacy animation component: it holds no clips, so nothing plays.
	public class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }
		public bool Play() { return false; }
	}
}
