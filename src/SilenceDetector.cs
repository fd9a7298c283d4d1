using UnityEngine;

/// <summary>
/// Added by the SoundManager to its own object. silence is true while none of the object's
/// audio sources is playing at a volume above zero.
/// </summary>
public class SilenceDetector : MonoBehaviour
{
	public bool silence = true;

	void Update()
	{
		silence = true;
		foreach(AudioSource source in GetComponents<AudioSource>())
		{
			if(source.isPlaying && source.volume > 0.0f)
			{
				silence = false;
				break;
			}
		}
	}
}
