// Stand-in for the Unity scene "Cg", the intro cinematic of a first run: art only, so it goes straight on to Main the way InitScene does (loading panel fades, main music plays).
using UnityEngine;

public static class CgSceneBuilder
{
	public static void Build()
	{
		new GameObject("Cg").AddComponent<CgPlayer>();
	}
}

// the cinematic's end: InitScene (kept from Init) loads Main, then fades the loading panel and plays the main music
public class CgPlayer : MonoBehaviour
{
	void Start()
	{
		InitScene.Instance.StartCoroutine(InitScene.Instance.LoadMainScene());
	}
}
