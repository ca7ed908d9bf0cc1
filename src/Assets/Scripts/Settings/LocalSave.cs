/*
 * Stores settings flags in PlayerPrefs as 1 or 0. Both audio flags default to on when unset, the
 * recharged flag defaults to off, and each setter saves at once.
 */
using UnityEngine;

public class LocalSave 
{
	public	const	string	KEY_AUDIO_ON	=	"audioOn";
	public	const	string	KEY_BG_AUDIO_ON	=	"bgAudioOn";

	public	const	string	KEY_RECHARGED	=	"recharged";

	public	static	void	SetAudioOn(	bool	on	)
	{
		PlayerPrefs.SetInt( KEY_AUDIO_ON, (on ? 1 : 0 ));
		PlayerPrefs.Save();
	}
	
	public	static	bool	GetAudioOn()
	{
		int	i = PlayerPrefs.GetInt( KEY_AUDIO_ON, 1 );
		// Any non-zero value reads as on.
		return	!(i==0);
	}
	
	public	static	void	SetBgAudioOn(	bool	on	)
	{
		PlayerPrefs.SetInt( KEY_BG_AUDIO_ON, (on ? 1 : 0 ));
		PlayerPrefs.Save();
	}
	
	public	static	bool	GetBgAudioOn()
	{
		int	i = PlayerPrefs.GetInt( KEY_BG_AUDIO_ON, 1 );
		return	!(i==0);
	}

	public	static	bool	IsFirstRecharge()
	{
		int	i = PlayerPrefs.GetInt( KEY_RECHARGED, 0 );
		return	 (i==0);
	}

	public	static	void	MarkRecharged()
	{
		PlayerPrefs.SetInt( KEY_RECHARGED, 1 );
		PlayerPrefs.Save();
	}
}
