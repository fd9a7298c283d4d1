/*
 * Runs one inventory slot that holds a stack of smart bombs of a single type. A purchase checks
 * funds and capacity, has the GameManager build a bomb, stacks it over the slot and charges the
 * price. It then runs a cooldown that shrinks a shader overlay while the plus button stays
 * disabled. Bombs take themselves out through Remove when used. Add and Remove both refresh the
 * count label, which stacked bombs are drawn and whether the button can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Games.HoneycombHex
{
	public class InventorySlot : MonoBehaviour
	{
		[HideInInspector]
		public List<SmartBombBase> items;
		public int number;
		/// <summary>
		/// Length of the post-purchase cooldown in real seconds, because ShaderLoading divides each
		/// frame's delta by the time scale.
		/// </summary>
		public float disableDuration;
		private Button plusButton;
		private GameManager manager;
		private GameBaseMenu baseMenu;
		public int maxItems;
		private Text numberOfItemsText;
		public int price;
		[HideInInspector]
		public int pickedColorNumber;
		public bool unlocked;
		private RawImage shaderRawImage;
		public GameManager.SmartBombType type;
		/// <summary>
		/// True whenever no cooldown is running; UpdateButtonDisability keeps the button off while
		/// it is false.
		/// </summary>
		private bool shaderLoadingFinished = true;

		private void Awake ()
		{
			manager = Camera.main.GetComponent<GameManager> ();
			baseMenu = Camera.main.GetComponent<GameBaseMenu> ();
			numberOfItemsText = transform.FindChild ("NumberOfItemsText").GetComponent<Text> ();
			plusButton = transform.FindChild ("PlusButton").GetComponent<Button> ();
			shaderRawImage = transform.FindChild ("ShaderQuad").GetComponent<RawImage> ();
			// Awake runs before Start, which applies the lock again once it knows whether the
			// inventory is enabled.
			Lock (!unlocked);
			GetComponent<SpriteRenderer> ().color = new Color (0.3f, 0.3f, 0.3f);
		}

		private void Lock (bool locked)
		{
			if (locked) {
				GetComponent<SpriteRenderer> ().sprite = manager.lockedInventorySlotSprite;
				numberOfItemsText.gameObject.SetActive (false);
				plusButton.gameObject.SetActive (false);
				shaderRawImage.gameObject.SetActive (false);
				transform.FindChild ("PriceText").gameObject.SetActive (false);

			} else {
				// Indexes the sprite array by the enum value, so the order of SmartBombType must
				// match the order of smartBombSprites.
				GetComponent<SpriteRenderer> ().sprite = manager.smartBombSprites [(int)type];
				numberOfItemsText.gameObject.SetActive (true);
				plusButton.gameObject.SetActive (true);
				shaderRawImage.gameObject.SetActive (true);
				transform.FindChild ("PriceText").gameObject.SetActive (true);
				transform.FindChild ("PriceText").GetComponent<Text> ().text = price.ToString ();
			}
		}

		public void Start ()
		{
			// Without a GameManager on the main camera the slot keeps whatever state Awake gave
			// it.
			if (manager == null) {
				Debug.Log ("NULL:Type: " + type);
				return;
			}
			if (!manager.inventoryEnabled) {
				Lock (true);
				GetComponent<Renderer> ().enabled = false;
			} else {
				// A slot that is not unlocked is left as Awake set it, locked but visible.
				if (unlocked) {
					Lock (false);
				}
				GetComponent<Renderer> ().enabled = true;
			}
		}

		public void Buy ()
		{
			if (!Available ()) {
				return;
			}
			// Available is checked again inside AddSmartBomb, which also returns early when the
			// inventory is disabled.
			AddSmartBomb ();
			StartCoroutine (ShaderLoading ());
		}

		public void AddSmartBomb ()
		{
			if (!manager.inventoryEnabled)
				return;
			if (Available ()) {

				GameObject g = (GameObject)Instantiate (manager.smartBombPrefab);
				SmartBombBase s = manager.NewSmartBomb (g, type);
				// Each new bomb sits 0.001 closer to the camera than the one before: with two
				// bombs already stacked, the third gets z offset -1.002.
				s.transform.position = transform.position + new Vector3 (0.0f, 0.0f, -1.0f - 0.001f * items.Count);
				// Stores the slot index so the bomb can find this slot again through
				// manager.inventory when it is used.
				s.slot = number;

				Add (s);
			}
		}

		public bool Available ()
		{
			// With user info loaded, the price is compared with the parsed balance; without it,
			// only the unlock state and capacity are checked.
			if (MCP.userInfo != null) {
				int num = int.Parse (MCP.userInfo.zingBits);
				if (num < price)
					return false;
			}
			return unlocked && items.Count < maxItems;
		}

		public void Add (SmartBombBase item)
		{
			items.Add (item);
			numberOfItemsText.text = items.Count.ToString ();
			UpdateRenderers ();
			UpdateButtonDisability ();
			// The price is charged on every Add, whether it came through Buy or a direct
			// AddSmartBomb call.
			baseMenu.DeductZingBits (price);
			if (MenuScreen.sndManager != null) {
				MenuScreen.sndManager.PlaySound (MenuScreen.popUpCash, true);
			}
		}

		public void Remove (SmartBombBase item)
		{
			items.Remove (item);
			numberOfItemsText.text = items.Count.ToString ();
			UpdateRenderers ();
			UpdateButtonDisability ();
		}

		public void UpdateRenderers ()
		{
			foreach (SmartBombBase item in items) {
				item.GetComponent<Renderer> ().enabled = true;
			}

			// Hides every bomb resting exactly on the slot's x and y except the last two. With
			// five bombs, indices 0 to 2 are hidden and 3 and 4 stay visible. With two or fewer,
			// the loop does not run.
			for (int i = 0; i < items.Count - 2; i++) {
				if (items [i].transform.position.x == transform.position.x) {
					if (items [i].transform.position.y == transform.position.y) {
						items [i].GetComponent<Renderer> ().enabled = false;
					}
				}
			}
		}

		public void UpdateButtonDisability ()
		{
			if (!unlocked)
				return;

			// The button is also disabled when the count reaches maxItems, and while the game is
			// over or paused.
			if (!shaderLoadingFinished || items.Count == maxItems || manager.gameOver || manager.gamePaused) {
				plusButton.interactable = false;
			} else
				plusButton.interactable = true;

		}

		public void Reset ()
		{
			items.Clear ();
			numberOfItemsText.text = items.Count.ToString ();
			pickedColorNumber = 0;
			shaderRawImage = transform.FindChild ("ShaderQuad").GetComponent<RawImage> ();
			// Collapsing the overlay to zero height clears any cooldown display left from a
			// coroutine that was still running.
			shaderRawImage.rectTransform.sizeDelta = new Vector2 (100.0f, 0.0f);
			shaderLoadingFinished = true;
			UpdateButtonDisability ();
		}

		private System.Collections.IEnumerator ShaderLoading ()
		{
			shaderLoadingFinished = false;
			UpdateButtonDisability ();
			float offset = 0.0f;
			// The overlay height is the share of cooldown left: with disableDuration 2, after 0.5
			// s it is (2 - 0.5) / 2 * 100 = 75. The loop ends early on game over.
			while (offset < this.disableDuration && !this.manager.gameOver) {
				// While paused, the cooldown waits frame by frame without advancing.
				while (this.manager.gamePaused) {
					yield return null;
				}
				offset += Time.deltaTime / Time.timeScale;
				shaderRawImage.rectTransform.sizeDelta = new Vector2 (100.0f, (this.disableDuration - offset) / this.disableDuration * 100.0f);
				yield return null;
			}
			shaderRawImage.rectTransform.sizeDelta = new Vector2 (100.0f, 0.0f);
			shaderLoadingFinished = true;
			UpdateButtonDisability ();
		}
	}
}
