/*
 * Polls each frame until the database and the player data report that they are initialised, then
 * loads the "Cg" scene on first play or the "Main" scene otherwise. After "Main" loads, it waits
 * one second, hides the loading panel and starts the main music.
 */
using UnityEngine;
using System.Collections;

public class InitScene : MonoBehaviour
{
	private static InitScene instance;
	public static InitScene Instance { get { return instance; } }

	bool isDataReady = false;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Once set, this flag keeps the scene load from starting a second time.
		if (isDataReady)
			return;

		if (DatabaseManager.Instance != null && DatabaseManager.Instance.IsInited() && DataManager.IsInited())
		{
			isDataReady = true;

			if (!DataManager.GetFirstPlay())
			{
				StartCoroutine(LoadMainScene());
			}
			else
			{
				StartCoroutine(LoadCgScene());
			}
		}
	}

	public IEnumerator LoadCgScene()
	{
		AsyncOperation ao = Application.LoadLevelAsync("Cg");
		yield return ao;
	}

	public IEnumerator LoadMainScene()
	{
		AsyncOperation ao = Application.LoadLevelAsync("Main");
		yield return ao;

		yield return new WaitForSeconds(1.0f);

		LoadingPanel.Instance.HideLoadingIndicator();
		LoadingPanel.Instance.FadeOutPanel();

		BgmManager.Instance.PlayMain();

	}
}
