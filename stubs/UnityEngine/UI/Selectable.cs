// Part of the engine stand-in (UnityEngine.UI): the UI controls Selectable, Button and Toggle; a click is an Invoke of onClick.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		// As in Unity, a control with no target graphic takes the Graphic on its own object.
		protected virtual void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	[RequireComponent(typeof(RectTransform))]
	public class Toggle : Selectable
	{
		public enum ToggleTransition { None = 0, Fade = 1 }

		public bool isOn { get; set; } = true;
		public Graphic graphic { get; set; }
		public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
	}
}
