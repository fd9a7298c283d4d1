/*
 * Fades to a named scene through one shared object holding a SceneFade, creating that object only
 * while the static field is null.
 */
using UnityEngine;

public static class SceneFader {
	public static GameObject sceneFader = null;
	public static void Fade(string scene, float time = 0.075f) {
		if (sceneFader == null) {
			sceneFader = new GameObject ();
			sceneFader.name = "sceneFader";
			sceneFader.AddComponent<SceneFade> ();
		}
		SceneFade fader = sceneFader.GetComponent<SceneFade> ();
		// A repeated call reuses the same component and overwrites its settings.
		fader.fadeTime = time;
		fader.fadeScene = scene;
		fader.fadeColor = Color.black;
		fader.start = true;
		fader.startTime = Time.time;
	}
}
