// Stand-in for the Unity player's input and screen: typed commands become frames, touches, clicks, drags and key presses; `show` prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
	public const string Usage = "commands: wait S | click PATH | drag PATH TARGET (PATH or \"X Y\") | tap X Y [S] | key NAME | type PATH TEXT | show [PATH] | quit";

	/// <summary>
	/// Dispatches on the first word and returns the reply text. A known command with too few words,
	/// an unknown word, or a number that fails to parse (the FormatException from Num) all fall
	/// through to the usage text.
	/// </summary>
	public static string Execute(string line)
	{
		List<string> a = Split(line);
		if (a.Count == 0)
			return Usage;
		try
		{
			switch (a[0])
			{
				case "wait":
					if (a.Count < 2)
						break;
					Engine.Run(Num(a[1]));
					return string.Format(CultureInfo.InvariantCulture, "time {0:0.0}", Time.time);
				case "click":
					if (a.Count < 2)
						break;
					return Click(a[1]);
				case "drag":
					// A screen target typed as two bare numbers arrives as two words and is joined
					// back into "X Y", so "drag A 120 340" passes target "120 340", while a quoted
					// path stays one word.
					if (a.Count == 3)
						return Drag(a[1], a[2]);
					if (a.Count == 4)
						return Drag(a[1], a[2] + " " + a[3]);
					break;
				case "tap":
					if (a.Count < 3)
						break;
					return Tap(Num(a[1]), Num(a[2]), a.Count > 3 ? Num(a[3]) : 0f);
				case "key":
					if (a.Count < 2)
						break;
					Input.SimulateKeyUp(a[1]);
					Frame();
					return "key " + a[1];
				case "type":
					// The text comes from the raw line, not from Split, so its blanks survive: for
					// type "Canvas/Name Box" Bob Smith the path is a[1] and the text is "Bob
					// Smith". With no blank after the path the match fails and usage is returned.
					Match typed = Regex.Match(line, "^\\s*type\\s+(?:\"[^\"]*\"|\\S+)\\s(.*)$");
					if (!typed.Success)
						break;
					return Type(a[1], typed.Groups[1].Value);
				case "show":
					return Show(a.Count > 1 ? a[1] : null);
				case "quit":
					Application.Quit();
					return "quit";
			}
		}
		catch (FormatException)
		{
		}
		return Usage;
	}

	// words split on blanks; "double quotes" keep a word with blanks together
	static List<string> Split(string line)
	{
		var words = new List<string>();
		// A quoted group wins over a bare word; "" gives an empty word, and an unclosed quote
		// stays inside a bare word.
		foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
			words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
		return words;
	}

	static float Num(string s)
	{
		// Invariant culture, so "1.5" parses the same on every locale; bad text throws the
		// FormatException that Execute turns into usage.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Frame()
	{
		Engine.Step(Engine.FrameTime);
	}

	static void PointerOverUI(bool over)
	{
		if (EventSystem.current != null)
			EventSystem.current.pointerOverUI = over;
	}

	// the object at a hierarchy path from a live root ("Canvas/MainPanel/StartBtn"), active or not
	public static GameObject Find(string path)
	{
		// Only the first slash splits: the root name, then the rest as a Transform.Find path. If
		// several roots share the name, the first active match wins, else the first inactive
		// match, else null.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject found = null;
		foreach (GameObject root in Engine.RootObjects())
		{
			if (root.name != parts[0])
				continue;
			Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			if (t == null)
				continue;
			if (t.gameObject.activeInHierarchy)
				return t.gameObject;
			if (found == null)
				found = t.gameObject;
		}
		return found;
	}

	static GameObject FindActive(string path, out string error)
	{
		GameObject go = Find(path);
		// The reply tells apart nothing found from found but inactive.
		error = go == null ? "no object at " + path : !go.activeInHierarchy ? path + " is not active" : null;
		return error == null ? go : null;
	}

	static PointerEventData Pointer(Vector2 position)
	{
		return new PointerEventData(EventSystem.current) { position = position, pressPosition = position, button = PointerEventData.InputButton.Left };
	}

	static string Click(string path)
	{
		string error;
		GameObject go = FindActive(path, out error);
		if (go == null)
			return error;
		// Interactability is read from the nearest Selectable up the hierarchy, but the click is
		// sent either way and only the reply notes it.
		Selectable s = go.GetComponentInParent<Selectable>();
		bool interactable = s == null || s.IsInteractable();
		PointerOverUI(true);
		PointerEventData data = Pointer(Vector2.zero);
		data.pointerPress = go;
		data.clickCount = 1;
		// Goes up from go to the first object with a click handler and returns it, or null when
		// none handles the event.
		GameObject handler = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
		Frame();
		PointerOverUI(false);
		if (handler == null)
			return "nothing to click at " + path;
		return interactable ? "clicked " + path : "clicked " + path + " (not interactable)";
	}

	static string Drag(string path, string target)
	{
		string error;
		GameObject go = FindActive(path, out error);
		if (go == null)
			return error;
		GameObject onto = null;
		Vector2 point = Vector2.zero;
		string[] xy = target.Split(' ');
		if (xy.Length == 2)
		{
			point = new Vector2(Num(xy[0]), Num(xy[1]));
		}
		else
		{
			onto = FindActive(target, out error);
			if (onto == null)
				return error;
		}
		PointerOverUI(true);
		PointerEventData data = Pointer(Vector2.zero);
		data.pointerPress = go;
		// The object that handles begin-drag becomes pointerDrag and gets the later drag and
		// end-drag events directly.
		GameObject dragged = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
		if (dragged == null)
		{
			PointerOverUI(false);
			return "nothing to drag at " + path;
		}
		data.pointerDrag = dragged;
		data.dragging = true;
		Frame();
		// Onto an object: the pointer enters it, one drag event fires, a frame runs, then the drop
		// goes up from the target while the pointer stays over UI.
		if (onto != null)
		{
			data.pointerEnter = onto;
			ExecuteEvents.ExecuteHierarchy(onto, data, ExecuteEvents.pointerEnterHandler);
			ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
			Frame();
			ExecuteEvents.ExecuteHierarchy(onto, data, ExecuteEvents.dropHandler);
		}
		else
		{
			// Onto a screen point: the pointer is marked off UI and its position set to the point
			// before the single drag event.
			PointerOverUI(false);
			data.position = point;
			ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
			Frame();
			Frame();
		}
		// End-drag follows for both target kinds, and the pointer is left off UI.
		data.dragging = false;
		ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
		Frame();
		PointerOverUI(false);
		return "dragged " + path + " to " + target;
	}

	static string Tap(float x, float y, float hold)
	{
		PointerOverUI(false);
		string what = "";
		Camera cam = Camera.main;
		RaycastHit hit;
		// The raycast only labels the reply with the first Enemy or Ground collider within 100
		// units; the touch is simulated whether or not anything is hit.
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(new Vector3(x, y, 0)), out hit, 100f, LayerMask.GetMask("Enemy", "Ground")))
			what = string.Format(CultureInfo.InvariantCulture, " -> {0} at ({1:0.0}, {2:0.0})", hit.collider.gameObject.name, hit.point.x, hit.point.z);
		Input.SimulateTouch(new Vector2(x, y), hold);
		// Runs the hold plus two frames, so "tap 400 300" with no hold runs 2 * FrameTime.
		Engine.Run(hold + 2 * Engine.FrameTime);
		return string.Format(CultureInfo.InvariantCulture, "tapped {0} {1} for {2}s{3}", x, y, hold, what);
	}

	static string Type(string path, string text)
	{
		string error;
		GameObject go = FindActive(path, out error);
		if (go == null)
			return error;
		InputField field = go.GetComponent<InputField>();
		if (field == null)
			return "no input field at " + path;
		PointerOverUI(true);
		field.Type(text);
		Frame();
		PointerOverUI(false);
		return "typed, field shows \"" + field.text + "\"";
	}

	static string Show(string path)
	{
		var sb = new StringBuilder();
		if (path != null)
		{
			string error;
			GameObject go = FindActive(path, out error);
			if (go == null)
				return error;
			// With a path only that subtree is listed, prefixed by the path as typed, and enemies
			// are left out.
			ShowUI(go.transform, path, sb);
			return sb.ToString().TrimEnd();
		}
		foreach (GameObject root in Engine.RootObjects())
		{
			if (root.activeInHierarchy)
				ShowUI(root.transform, root.name, sb);
		}
		ShowEnemies(sb);
		return sb.ToString().TrimEnd();
	}

	static string Plain(string text)
	{
		// Strips rich-text tags and joins lines: "<b>Wave</b>\n3" becomes "Wave / 3".
		return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " / ");
	}

	static void ShowUI(Transform t, string path, StringBuilder sb)
	{
		var marks = new List<string>();
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			marks.Add("\"" + Plain(text.text) + "\"");
		Button button = t.GetComponent<Button>();
		if (button != null && button.enabled)
			marks.Add(button.IsInteractable() ? "[button]" : "[button, not interactable]");
		Toggle toggle = t.GetComponent<Toggle>();
		if (toggle != null && toggle.enabled)
			marks.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
		Slider slider = t.GetComponent<Slider>();
		if (slider != null && slider.enabled)
			marks.Add(string.Format(CultureInfo.InvariantCulture, "[slider {0:0.00}]", slider.value));
		InputField input = t.GetComponent<InputField>();
		if (input != null && input.enabled)
			marks.Add("[input \"" + input.text + "\"]");
		Image image = t.GetComponent<Image>();
		// Fill is shown only strictly between 0 and 1, so empty and full images add no mark.
		if (image != null && image.enabled && image.fillAmount > 0f && image.fillAmount < 1f)
			marks.Add(string.Format(CultureInfo.InvariantCulture, "[fill {0:0.00}]", image.fillAmount));
		if (image != null && image.enabled && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
			marks.Add("[" + image.sprite.name + "]");
		// Button and Toggle are click handlers themselves, so the generic drag, click and drop
		// marks are looked for only on objects without them.
		if (button == null && toggle == null)
		{
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			{
				if (mb is IBeginDragHandler)
					marks.Add("[drag]");
				if (mb is IPointerClickHandler)
					marks.Add("[click]");
				if (mb is IDropHandler)
					marks.Add("[drop]");
			}
		}
		// An object prints a line only when it has a mark, but its children are visited either
		// way.
		if (marks.Count > 0)
			sb.Append(path).Append("  ").Append(string.Join(" ", marks)).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			// activeSelf suffices because this object is already active in the hierarchy.
			if (c.gameObject.activeSelf)
				ShowUI(c, path + "/" + c.name, sb);
		}
	}

	static void ShowEnemies(StringBuilder sb)
	{
		Camera cam = Camera.main;
		if (cam == null || !GameManager.IsGameStarted())
			return;
		foreach (EnemyController ec in GameManager.GetAllSpawnedEnemies())
		{
			if (ec == null || ec.IsDead)
				continue;
			EnemyVital v = ec.GetComponent<EnemyVital>();
			// Tapping at the printed screen coordinates casts through the collider's centre; hp
			// below zero prints as 0.
			Vector3 s = cam.WorldToScreenPoint(ec.GetComponent<Collider>().bounds.center);
			sb.AppendFormat(CultureInfo.InvariantCulture, "enemy {0}{1} at screen {2:0} {3:0} (field x {4:0.0} z {5:0.0}) hp {6:0}/{7:0}\n",
				v.Type, v.IsBoss ? " boss" : "", s.x, s.y, ec.transform.position.x, ec.transform.position.z, Mathf.Max(0f, v.Hp), v.MaxHp);
		}
	}
}
