/*
 * Score label that flies from where it spawned to a target spot, easing in with progress squared
 * while its height moves toward the target height. On arrival it adds its score to the shown total
 * through the GameManager, plays the points sound and destroys itself. Awake plays the swap sound
 * and resets the manager's pointAddStep as soon as the label is created.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Games.HoneycombHex
{
	public class ScoreToBeAdded : MonoBehaviour
	{
		public void Initialize (Vector2 targetPosition, float targetHeight, int score, float delay)
		{
			this.targetPosition = targetPosition;
			this.textComponent.text = score.ToString ();
			this.targetHeight = targetHeight;
			this.delay = delay;
			this.score = score;
		}

		public void Awake ()
		{
			this.manager = Camera.main.GetComponent<GameManager> ();
			this.originalPosition = this.transform.localPosition;
			this.textComponent = base.GetComponent<Text> ();
			this.originalHeight = this.textComponent.rectTransform.rect.height;
			this.manager.PlaySwapSound ();
			this.manager.pointAddStep = 0;
		}

		private void Update ()
		{
			// With delay d seconds, progress reaches 1 after about d seconds of game time.
			float num = Time.deltaTime / this.delay;
			this.progress += num;
			if (this.progress < 1f) {
				this.transform.localPosition = Vector2.Lerp (this.originalPosition, this.targetPosition, Mathf.Pow (this.progress, 2f));
				this.textComponent.rectTransform.sizeDelta = new Vector2 (160f, Mathf.Lerp (this.originalHeight, this.targetHeight, Mathf.Pow (this.progress, 2f)));
				// Fading runs only while progress exceeds 1.5 minus the alpha. Each fade step
				// lowers alpha twice as fast as progress rises, so alpha tracks about 1.5 -
				// progress. At progress 0.8 it is near 0.7, and about 0.5 remains on arrival.
				if (this.progress > 1f - this.textComponent.color.a + 0.5f) {
					this.textComponent.color = this.textComponent.color - new Color (0f, 0f, 0f, num * 2f);
				}
			} else {
				this.manager.AddToShownScore (this.score);
				this.manager.PlayPointsAddSound ();
				UnityEngine.Object.Destroy (base.gameObject);
			}
		}

		private float delay;
		private GameManager manager;
		private float originalHeight;
		private Vector2 originalPosition;
		private float progress;
		private int score;
		private float targetHeight;
		private Vector2 targetPosition;
		private Text textComponent;
	}
}
