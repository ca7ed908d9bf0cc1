/*
 * Starts a local rank server on a free port and points NetworkManager at it, with Post standing in
 * for other players. The ranking panel is then driven through the UI. The flow covers the
 * no-network screen and retry, nickname validation against empty and taken names, paged listing
 * and the "Mine" row, the refresh button's cooldown, and the alert when the server is gone. Each
 * test stops its server in a finally block.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class RankTests
{
	const string R = "Canvas/Rank/Content/";
	/// <summary>
	/// One HttpClient serves every Post.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	[Fact]
	public void RankingTakesANicknameThenListsPagesAndMyRank()
	{
		Game.Boot();
		RankServer server = StartServer();
		try
		{
			// The name "Taken" is registered under another UUID so the game's own attempt to use
			// it is refused.
			Post(server, "NewPlayer", "UUID", "other", "Name", "Taken");
			// Eleven players at levels 1 to 11 are ranked by level, so P11 comes first.
			for (int i = 1; i <= 11; i++)
				Post(server, "GetRank", "UUID", "p" + i, "Name", "P" + i, "Level", i.ToString(), "Star", "3", "CostTime", "9000");
			// Reachability is set by hand, first to none and then back to local network.
			Application.internetReachability = NetworkReachability.NotReachable;
			Game.Run("click Canvas/MainPanel/RankBtn");
			Assert.Contains("\"No network\"", Game.Show(R + "NoNetwork"));
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Game.Run("click " + R + "NoNetwork/RetryBtn");
			Game.Run("click " + R + "FirstTime/OkBtn");
			Assert.Contains("\"Empty nickname is not allowed\"", Game.Show(R + "FirstTime/Error"));
			Game.Run("type " + R + "FirstTime/Name Taken");
			Game.Run("click " + R + "FirstTime/OkBtn");
			Game.Run("wait 1");
			Assert.Contains("\"Duplication nickname\"", Game.Show(R + "FirstTime/Error"));
			Game.Run("type " + R + "FirstTime/Name Me");
			Game.Run("click " + R + "FirstTime/OkBtn");
			Game.Run("wait 1");
			string list = Game.Show(R + "List");
			Assert.Contains("Item0/Name  \"P11\"", list);
			// The player has no win, so they rank twelfth, after all eleven posted players.
			Assert.Contains("Mine/Rank  \"12\"", list);
			Game.Run("click " + R + "List/RightBtn");
			// Twelve rows fill page one with ten, leaving two on page two: P1 as Item0 and Me as
			// Item1. The second right click stays on page two.
			Game.Run("click " + R + "List/RightBtn");	//no third page
			list = Game.Show(R + "List");
			Assert.Contains("Item1/Name  \"Me\"", list);
			Assert.DoesNotContain("Item2/Name", list);
			Game.Run("click " + R + "List/RefreshBtn");
			Game.Run("wait 4.5");
			// After a refresh the button is disabled for about five seconds: still off at 4.5 s
			// and back on by 5.1 s.
			Assert.Contains("[button, not interactable]", Game.Show(R + "List/RefreshBtn"));
			Game.Run("wait 0.6");
			Assert.Contains("RefreshBtn  [button]", Game.Show(R + "List/RefreshBtn"));
			server.Stop();
			// Nulling the field keeps the finally block from stopping the server a second time.
			server = null;
			Game.Run("click " + R + "List/RefreshBtn");
			Game.Run("wait 1");
			Assert.Contains("\"Network error\"", Game.Show("Dialog/Alert"));
		}
		finally
		{
			if (server != null)
				server.Stop();
		}
	}

	//RankPanel.ValidateInput counts the added character
	[Fact]
	public void NicknameIsAtMost16WideWithWideCharactersCountingDouble()
	{
		Game.Boot();
		// Seventeen narrow characters are cut to 16. Nine wide ones, each counting 2, are cut to
		// 8. With 15 narrow characters, a wide one would make 17, so it is refused.
		Assert.Contains("\"abcdefghijklmnop\"", Type("abcdefghijklmnopq"));
		Assert.Contains("\"王王王王王王王王\"", Type("王王王王王王王王王"));
		Assert.Contains("\"abcdefghijklmno\"", Type("abcdefghijklmno王"));
	}

	[Fact]
	public void MyRankIsTheRowWithMyNameAndMyUuidElseNoRank()
	{
		Game.Boot();
		RankServer server = StartServer();
		try
		{
			// With no other players on the server, this record alone fills Item0 and ranks 1.
			DataManager.UpdateRank(12, 2, 61.5f);	//my best win: level 12, 2 stars, 61.5 s
			Type("Me");
			Game.Run("click " + R + "FirstTime/OkBtn");
			Game.Run("wait 1");
			string list = Game.Show(R + "List");
			Assert.Contains("Item0/Level  \"12\"", list);
			// 61.5 s is shown as 1 minute and 1.500 seconds.
			Assert.Contains("Item0/Duration  \"1m1.500s\"", list);
			Assert.Contains("Item0/Star/Star2", list);
			Assert.DoesNotContain("Item0/Star/Star3", list);
			Assert.Contains("Mine/Rank  \"1\"", list);
			//my UUID renamed on the server, my name under another UUID: neither row is mine
			Post(server, "NewPlayer", "UUID", DataManager.GetUUID(), "Name", "Renamed");
			Post(server, "GetRank", "UUID", "other", "Name", "Me", "Level", "1", "Star", "1", "CostTime", "500");
			Game.Run("click " + R + "List/RefreshBtn");
			Game.Run("wait 1");
			list = Game.Show(R + "List");
			// My UUID's row now reads "Renamed" at level 12 and tops the list. The other UUID's
			// "Me" row at level 1 follows, and neither row counts as mine, but the Mine row still
			// shows my local best level.
			Assert.Contains("Item1/Name  \"Me\"", list);
			Assert.Contains("Mine/Rank  \"No rank\"", list);
			Assert.Contains("Mine/Level  \"12\"", list);
		}
		finally
		{
			server.Stop();
		}
	}

	//opens the ranking afresh (an empty nickname field) and types text into it
	static string Type(string text)
	{
		// Closing and reopening the panel shows the first-time nickname field empty. The type
		// command's output is returned for the callers' asserts.
		Game.Run("click " + R + "CloseBtn");
		Game.Run("click Canvas/MainPanel/RankBtn");
		return Game.Run("type " + R + "FirstTime/Name " + text);
	}

	//the rank server stand-in on a free port, the game's NetworkManager pointed at it
	static RankServer StartServer()
	{
		// Binding port 0 lets the OS pick a free port, which is released so the server can take
		// it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new RankServer();
		server.Start(port);
		// Post appends paths straight after Url, while the game gets the address without a
		// trailing slash.
		NetworkManager.Instance.ServerUrl = server.Url.TrimEnd('/');
		return server;
	}

	//another player's request to the server
	static void Post(RankServer server, string path, params string[] fields)
	{
		// Every form starts with fixed Salt and Checksum fields. The params are read as name/value
		// pairs, and a repeated name overwrites the earlier value.
		var form = new Dictionary<string, string> { { "Salt", "7" }, { "Checksum", ((7 + 123) * 235679).ToString() } };
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		// Blocks until the reply arrives and throws if the status is not a success.
		http.PostAsync(server.Url + path, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
	}
}
