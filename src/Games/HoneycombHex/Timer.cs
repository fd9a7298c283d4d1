using UnityEngine;

namespace Games.HoneycombHex
{
	/// <summary>
	/// The on-screen countdown of one running effect (mono, rock-on or freeze). It glides to
	/// requiredPosition, counts its time down unless paused, and at zero leaves the manager's
	/// list and is destroyed. The effects themselves are timed by the manager.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public enum Type
		{
			Mono,
			RockOn,
			Freeze
		}

		public Type type;

		// Where the first timer stands; the others stack below it.
		public Vector3 defaultPosition;

		public Vector3 requiredPosition;

		private float timeLeft;
		private bool counting;
		private bool paused;
		private GameManager manager;

		void Awake ()
		{
			manager = Camera.main.GetComponent<GameManager> ();
		}

		public void Initialize (Color color, Sprite sprite)
		{
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
			if (spriteRenderer != null) {
				spriteRenderer.sprite = sprite;
				spriteRenderer.color = color;
			}
		}

		public void StartCountdown (float time)
		{
			SetCountDown (time);
			counting = true;
		}

		public void SetCountDown (float time)
		{
			timeLeft = time;
		}

		public void PauseCountDown (bool pause)
		{
			paused = pause;
		}

		void Update ()
		{
			Vector3 toGo = requiredPosition - transform.position;
			float step = 20f * Time.deltaTime;
			transform.position = toGo.magnitude <= step ? requiredPosition : transform.position + toGo.normalized * step;

			if (!counting || paused || manager.gamePaused)
				return;

			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0f) {
				counting = false;
				manager.RemoveTimer (this);
				Destroy (gameObject);
			}
		}
	}
}
