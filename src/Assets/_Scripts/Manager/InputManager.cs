/*
 * Returns the screen position of the first touch that is in the Ended, Moved or Stationary phase;
 * Began touches are ignored. It returns false if that touch is over UI, the game is not playing,
 * or a skill is being dragged, without checking any later touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager
{
	public static bool GetTouchPosition(out Vector3 position)
	{
		Input.simulateMouseWithTouches = true;

		position = new Vector3();
		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary)
			{
				if (EventSystem.current.IsPointerOverGameObject())
					return false;

				if (!GameManager.IsGamePlaying())
					return false;

				if (SkillManager.Instance.IsDragging)
					return false;

				position = Input.GetTouch(i).position;
				return true;
			}
		}
		return false;
	}
}
