/*
 * Keeps a UI element over a world object. Each frame it projects Target to the screen through
 * gameCam, maps that point back onto this RectTransform's plane through uiCam, and adds randomX to
 * the height.
 */
using UnityEngine;

public class UIFollowTarget : MonoBehaviour {
	public Camera gameCam;
	public Camera uiCam;
	public Transform Target;
	public float randomX = 0;
	//坐标调节
	private RectTransform rect;

	void LateUpdate ()
	{
		// If any reference is missing, the frame is skipped and the element stays where it is.
		if (Target == null || gameCam == null || uiCam == null) { return; }
		if (rect == null) { rect = GetComponent<RectTransform> (); }

		//把hudNode转到屏幕而不归一化
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint (gameCam, Target.position);

		//把screen转到UI上
		Vector3 pos;
		RectTransformUtility.ScreenPointToWorldPointInRectangle (rect, screenPoint, uiCam, out pos);
		transform.position = new Vector3 (pos.x, pos.y + randomX, pos.z);
	}
}
