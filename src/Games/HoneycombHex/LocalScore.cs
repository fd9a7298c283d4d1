/*
 * Floating score label that drifts upward 30 units over one second and fades out during the second
 * half, then destroys itself. Awake caches the Text before Initialize places, colours and fills
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
	public class LocalScore : MonoBehaviour
	{
		public void Initialize (Vector2 position, Color color, int score)
		{
			this.transform.localPosition = position;
			this.textComponent.text = score.ToString ();
			this.textComponent.color = color;
		}

		public void Awake ()
		{
			this.textComponent = base.GetComponent<Text> ();
		}

		private void Update ()
		{
			float num = Time.deltaTime / this.delay;
			this.progress += num;
			if (this.progress < 1f) {
				this.transform.localPosition = this.transform.localPosition + (Vector3)Vector2.up * num * this.length;
				if (this.progress > 0.5f) {
					// Alpha drops by twice the progress step, so it falls by a full 1.0 between
					// progress 0.5 and 1.
					this.textComponent.color = this.textComponent.color - new Color (0f, 0f, 0f, num * 2f);
				}
			} else {
				Object.Destroy (base.gameObject);
			}
		}

		private float delay = 1f;
		private float length = 30f;
		private float progress;
		private Text textComponent;
	}
}
