// Stand-in for the Unity editor's GameObject > UI menu and the UI art: helpers that make Canvas children (RectTransform objects with Text, Image, Button, Toggle, Slider, InputField) as the scenes hold them; blank sounds for the missing art (images keep no sprite).
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
	// an empty UI object (RectTransform)
	public static GameObject Node(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static Text Label(string name, Transform parent, string text, bool active = true)
	{
		Text t = Node(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, bool active = true)
	{
		return Node(name, parent, active).AddComponent<Image>();
	}

	// a placeholder picture that says what it shows (its Text stands in for the art, so `show` tells it)
	public static Transform Mark(string name, Transform parent, string says, bool active = true)
	{
		Text t = Label(name, parent, says, active);
		t.gameObject.AddComponent<Image>();
		return t.transform;
	}

	// a button with a "Text" child (when label is not null), ClickSound, onClick bound to target.method(arg) as a persistent call
	public static Button Button(string name, Transform parent, string label, Object target, string method, object arg = null, bool active = true)
	{
		GameObject go = Node(name, parent, active);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		go.AddComponent<ClickSound>();
		if (label != null)
			Label("Text", go.transform, label);
		if (target != null)
			Bind(b, target, method, arg);
		return b;
	}

	public static void Bind(Button b, Object target, string method, object arg = null)
	{
		if (arg == null)
			b.onClick.AddPersistentListener(target, method);
		else
			b.onClick.AddPersistentListener(target, method, arg);
	}

	// a toggle with a "Label" child; onValueChanged passes isOn to target.method(bool)
	public static Toggle Toggle(string name, Transform parent, string label, Object target, string method)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		Toggle t = go.AddComponent<Toggle>();
		Label("Label", go.transform, label);
		t.onValueChanged.AddPersistentListener(target, method);
		return t;
	}

	public static Slider Slider(string name, Transform parent, float value)
	{
		GameObject go = Node(name, parent);
		Slider s = go.AddComponent<Slider>();
		s.interactable = false;
		s.value = value;
		Image("Fill", go.transform);
		return s;
	}

	public static InputField Input(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		InputField f = go.AddComponent<InputField>();
		Label("Placeholder", go.transform, "Enter a nickname");
		return f;
	}

	public static Animator Anim(GameObject go, params string[] states)
	{
		Animator a = go.AddComponent<Animator>();
		a.AddState("Idle", 1f);
		foreach (string s in states)
			a.AddState(s, 0.6f);
		return a;
	}

	// a sound prefab: an AudioSource with a short blank clip (AudioManager.SpawnFx plays copies of it from the "Audio" pool)
	public static AudioSource Sound(string name, bool loop = false)
	{
		var go = new GameObject("Sound" + name);
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = AudioClip.Create(name, 22050, 1, 44100, false);
		a.loop = loop;
		Engine.MarkPrefab(go);
		return a;
	}
}
