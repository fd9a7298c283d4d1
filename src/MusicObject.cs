using UnityEngine;

/// <summary>
/// One music slot of the SoundManager: its source, its own volume (scaled by the slot's volume
/// setting) and the clip assigned to it.
/// </summary>
public class MusicObject
{
	public AudioSource source;
	public float volume;
	public AudioClip clip;
}
