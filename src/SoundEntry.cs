using UnityEngine;

/// <summary>
/// A playing sound whose volume, pitch and pan are each moved from a start to a target value over
/// a duration by SoundManager.UpdateSounds.
/// </summary>
public class SoundEntry
{
	public class Fade
	{
		public float progress;
		public float startTime;
		public float duration;
		public float startValue;
		public float targetValue;
		public float currentValue;
	}

	public AudioSource source;
	public Fade volume = new Fade();
	public Fade pitch = new Fade();
	public Fade pan = new Fade();
}
