using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TargetController : MonoBehaviour {

	public bool clicked;
	public TargetState targetState;
	public GameState gameState;
	public float hitTargetTimer;

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// Unity calls this when the mouse is pressed over this object's collider; nothing in this
	/// class clears clicked, so it stays true afterward.
	/// </summary>
	void OnMouseDown() {
		clicked = true;
	}

	public enum GameState {
		animateWindow,
		animateTarget,
		hitTarget,
		blank
	}

	public enum TargetState {
		empty,
		woman,
		man,
		grandma
	}
}
