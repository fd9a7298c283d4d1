// Part of the engine stand-in (UnityEngine): audio clips, sources and the listener; nothing is heard, but a source plays for its clip's length of game time.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1f, oneShotEndsAt = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		float ClipLength { get { return clip != null ? clip.length : 0f; } }

		// Plays for the clip's length of Time.time after Play (for ever when looping).
		bool ClipPlaying { get { return startedAt >= 0f && clip != null && (loop || Time.time < startedAt + ClipLength); } }
		public bool isPlaying { get { return ClipPlaying || Time.time < oneShotEndsAt; } }

		// Seconds into the clip.

		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; oneShotEndsAt = -1f; }
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShotEndsAt = Math.Max(oneShotEndsAt, Time.time + clip.length);
		}

		// Clips hold no sound, so what is playing is silence.
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}

	public class AudioListener : Behaviour { }

	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
}
