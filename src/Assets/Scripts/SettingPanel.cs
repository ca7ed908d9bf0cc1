/*
 * Holds the sound and background music settings dialog, loading both toggles from LocalSave when
 * it wakes and writing each change back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour {

	public GameObject contentGo;

	public static SettingPanel Instance { get; private set; }

	void Awake() {
		Instance = this;
		transform.Find("Content/OpenAudio").GetComponent<Toggle>().isOn = LocalSave.GetAudioOn();
		transform.Find("Content/OpenBgAudio").GetComponent<Toggle>().isOn = LocalSave.GetBgAudioOn();
	}

	public static bool IsMute() {
		return !LocalSave.GetAudioOn();
	}

	public bool IsBgAudioMute() {
		return !LocalSave.GetBgAudioOn();
	}

	public void OnClose() {
		contentGo.SetActive(false);
	}

	public void OnCheckMute(bool on) {
		// Reads the toggle's own isOn instead of the argument, so the saved value matches what the
		// toggle shows.
		bool ison = transform.Find("Content/OpenAudio").GetComponent<Toggle>().isOn;
		LocalSave.SetAudioOn(ison);
	}

	public void OnCheckBgAudioMute(bool on) {
		bool ison = transform.Find("Content/OpenBgAudio").GetComponent<Toggle>().isOn;
		LocalSave.SetBgAudioOn(ison);
		// Music is switched live only if a BgmManager exists; otherwise just the saved value
		// changes.
		if (BgmManager.Instance != null) {
			BgmManager.Instance.SetIsOn(ison);
		}
	}

	public static void Open() {
		Instance.contentGo.SetActive(true);
	}

	public static void Close() {
		Instance.contentGo.SetActive(false);
	}
}
