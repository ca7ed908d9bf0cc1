using UnityEngine;

public class BgmManager : MonoBehaviour
{
	private static BgmManager instance;

	public static BgmManager Instance { get { return instance; } }

	// looping music of the menus and of a fight
	public AudioSource Main;
	public AudioSource Fight;

	private bool isOn;
	private AudioSource current;

	void Awake()
	{
		instance = this;
		isOn = LocalSave.GetBgAudioOn();
	}

	public void PlayMain()
	{
		Switch(Main);
	}

	public void PlayFight()
	{
		Switch(Fight);
	}

	// the music toggle of the settings panel
	public void SetIsOn(bool on)
	{
		isOn = on;
		if (current == null)
			return;

		if (!isOn)
			current.Stop();
		else if (!current.isPlaying)
			current.Play();
	}

	private void Switch(AudioSource music)
	{
		if (current != null && current != music)
			current.Stop();

		current = music;
		if (isOn && !current.isPlaying)
			current.Play();
	}
}
