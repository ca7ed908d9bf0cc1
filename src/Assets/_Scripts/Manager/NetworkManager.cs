/*
 * Posts forms to the ranking server with WWW coroutines and reports either success with the
 * response text or failure with the error through the callback. Each request carries the player
 * UUID, a salt taken from the current millisecond (0 to 999), and a checksum derived from that
 * salt.
 */
using UnityEngine;
using System.Collections;

public class NetworkManager : MonoBehaviour
{
	private static NetworkManager instance;
	public static NetworkManager Instance { get { return instance; } }

	public string ServerUrl = "http://ranking.example:15001";

	int nonceInt = 235679;

	void Awake()
	{
		instance = this;
	}

	public static void NewPlayer(string player, System.Action<bool, string> callback)
	{
		if (instance == null)
			return;

		instance.StartCoroutine(instance.GetNewPlayer(player, callback));
	}

	/// <summary>
	/// Example: salt 300 gives 300 % 256 = 44, plus 123 gives 167, then multiplied by nonceInt. The
	/// largest factor is 378, so the product stays within int range.
	/// </summary>
	int GetChecksum(int salt)
	{
		return (salt % 256 + 123) * nonceInt;
	}

	/// <summary>
	/// The callback is invoked without a null check here, so callers must pass one.
	/// </summary>
	IEnumerator GetNewPlayer(string player, System.Action<bool, string> callback)
	{
		WWWForm form = new WWWForm();

		form.AddField("UUID", DataManager.GetUUID());

		form.AddField("Name", player);

		int salt = System.DateTime.Now.Millisecond;

		form.AddField("Salt", salt);
		form.AddField("Checksum", GetChecksum(salt));

		string url = ServerUrl + "/NewPlayer";

		WWW www = new WWW(url, form);

		yield return www;

		if (www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(false, www.error);
			}
			else
			{
				callback(true, www.text);
			}
		}
	}

	public static void GetRank(System.Action<bool, string> callback)
	{
		if (instance == null)
			return;

		instance.StartCoroutine(instance.GetRankRotine(callback));
	}

	/// <summary>
	/// Sends the stored rank name, level, star count and clear time; the callback is optional.
	/// </summary>
	IEnumerator GetRankRotine(System.Action<bool, string> callback)
	{
		WWWForm form = new WWWForm();

		form.AddField("UUID", DataManager.GetUUID());

		form.AddField("Name", DataManager.GetRankName());
		form.AddField("Level", DataManager.GetCurrentRankLevel());
		form.AddField("Star", DataManager.GetCurrentRankLevelStar());
		form.AddField("CostTime", DataManager.GetCurrentRankLevelCost());

		int salt = System.DateTime.Now.Millisecond;

		form.AddField("Salt", salt);
		form.AddField("Checksum", GetChecksum(salt));

		string url = ServerUrl + "/GetRank";

		WWW www = new WWW(url, form);

		yield return www;

		if (www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error) && callback != null)
			{
				callback(false, www.error);
			}
			else if (callback != null)
			{
				callback(true, www.text);
			}
		}
	}
}
