// Stand-in for the Unity scene "Init": the objects kept across scenes (managers, loading panel, dialogs, the "Audio" pool), built in code as the scene file holds them.
/* Roots (each kept with DontDestroyOnLoad):
   InitScene, DatabaseManager, DataManager, AudioManager, AudioPool (SpawnPool "Audio"), BgmManager (children Main, Fight: the music),
   NetworkManager (ServerUrl http://127.0.0.1:15001, the rank server stand-in), SdkManager,
   Loading (LoadingPanel: Panel, Panel/Dialog/Hint, Panel/Dialog/Happy, Panel/Dialog/Sad, Panel/Indicator),
   Dialog (Alert/Container/Text, Alert/Container/OkBtn; Confirm/Container/Text, Confirm/Container/OkBtn, Confirm/Container/CancelBtn,
           Confirm/Container/CloseBtn) */
using PathologicalGames;
using UnityEngine;

public static class InitSceneBuilder
{
	public const string RankServerUrl = "http://127.0.0.1:15001";

	public static void Build()
	{
		Persistent("InitScene").AddComponent<InitScene>();
		Persistent("DatabaseManager").AddComponent<DatabaseManager>();
		new GameObject("DataManager").AddComponent<DataManager>();

		AudioManager audio = Persistent("AudioManager").AddComponent<AudioManager>();
		audio.Click = Ui.Sound("Click");
		audio.BossApear = Ui.Sound("BossApear");
		audio.FlashSound = Ui.Sound("Flash");
		audio.CoinCollect = Ui.Sound("CoinCollect");
		Persistent("AudioPool").AddComponent<SpawnPool>().poolName = PoolConst.AUDIO;

		GameObject bgm = Persistent("BgmManager");
		BgmManager music = bgm.AddComponent<BgmManager>();
		music.Main = Music("Main", bgm.transform);
		music.Fight = Music("Fight", bgm.transform);

		Persistent("NetworkManager").AddComponent<NetworkManager>().ServerUrl = RankServerUrl;
		Persistent("SdkManager").AddComponent<SdkManager>();

		BuildLoading();
		BuildDialog();
	}

	static GameObject Persistent(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<PersistentObject>();
		return go;
	}

	static AudioSource Music(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = AudioClip.Create(name, 44100 * 60, 2, 44100, false);
		a.loop = true;
		return a;
	}

	// shown while Init and Cg run; InitScene fades it out once Main is loaded
	static void BuildLoading()
	{
		GameObject root = Ui.Node("Loading", null);
		root.AddComponent<PersistentObject>();
		LoadingPanel loading = root.AddComponent<LoadingPanel>();
		Animator fade = root.AddComponent<Animator>();
		fade.AddState("Idle", 1f);
		fade.AddState("Fade", 1f);
		fade.AddState("FadeIn", 1f);
		loading.Fade = fade;

		loading.PanelBg = Ui.Image("Panel", root.transform);
		loading.PanelBg.color = Color.black;
		loading.Panel = loading.PanelBg.transform;
		Transform dialog = Ui.Node("Dialog", loading.Panel).transform;
		loading.Dialog = dialog;
		loading.Hint = Ui.Label("Hint", dialog, "");
		loading.Happy = Ui.Mark("Happy", dialog, "(happy face)", false);
		loading.Sad = Ui.Mark("Sad", dialog, "(sad face)", false);
		loading.LoadingIndicator = Ui.Mark("Indicator", loading.Panel, "Loading...");
	}

	// Dialog.Awake finds Alert and Confirm and their Container/Text
	static void BuildDialog()
	{
		GameObject root = Ui.Node("Dialog", null);
		root.AddComponent<PersistentObject>();
		Dialog dialog = root.AddComponent<Dialog>();

		Transform alert = Ui.Image("Alert", root.transform).transform;
		Transform box = Ui.Image("Container", alert).transform;
		Ui.Label("Text", box, "");
		Ui.Button("OkBtn", box, "OK", dialog, "OnAlertClose");

		Transform confirm = Ui.Image("Confirm", root.transform).transform;
		box = Ui.Image("Container", confirm).transform;
		Ui.Label("Text", box, "");
		Ui.Button("OkBtn", box, "OK", dialog, "OnConfirmOk");
		Ui.Button("CancelBtn", box, "Cancel", dialog, "OnConfirmCancel");
		Ui.Button("CloseBtn", box, "X", dialog, "OnConfirmClose");
	}
}
