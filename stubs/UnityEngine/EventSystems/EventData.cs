// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData and PointerEventData, filled by the player for a click, drag or drop
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
		public int clickCount { get; set; }
		public InputButton button { get; set; }
		// null for a screen-space overlay canvas, as in Unity
		public Camera pressEventCamera { get; set; }
	}
}
