// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem; the player says whether the pointer is over UI (stand-in field pointerOverUI)
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		// stand-in: set by the player while a click or drag happens over a UI object
		public bool pointerOverUI;

		public bool IsPointerOverGameObject() { return pointerOverUI; }

		void OnEnable() { current = this; }

		void OnDisable()
		{
			if (current == this)
				current = null;
		}
	}
}
