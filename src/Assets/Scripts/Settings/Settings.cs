/*
 * Scene singleton that reports mute state as the inverse of LocalSave's audio flags and opens the
 * settings panel.
 */
using UnityEngine;

public class Settings : MonoBehaviour 
{
	private	static	Settings instance;
	public	static	Settings Instance
	{
		get { return instance; }
	}

	private void Awake()
	{
		instance = this;
	}

	public static bool IsMute()
    {
	    return !LocalSave.GetAudioOn();
	}
	
	public static bool IsBgMute()
    {
	    return !LocalSave.GetBgAudioOn();
	}
	
	public void OnOpenSetting()
	{
		SettingPanel.Open();
	}
}
