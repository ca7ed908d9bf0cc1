// Stand-in for the game's ranking server (plain, in memory): HttpListener on http://127.0.0.1:PORT/ answering /NewPlayer and /GetRank as NetworkManager and RankData expect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class RankServer
{
	class Player
	{
		public string UUID, Name;
		public bool Ranked;
		public int Level, Star, Cost;
	}

	readonly List<Player> players = new List<Player>();
	HttpListener listener;
	Thread thread;

	public string Url { get; private set; }

	public void Start(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		thread = new Thread(Loop) { IsBackground = true };
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
		thread.Join();
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }	// listener closed
			try { Handle(context); }
			catch (Exception e) { Console.Error.WriteLine(e); context.Response.StatusCode = 500; }
			context.Response.Close();
		}
	}

	void Handle(HttpListenerContext context)
	{
		var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
		string path = context.Request.Url.AbsolutePath;
		if (context.Request.HttpMethod != "POST" || (path != "/NewPlayer" && path != "/GetRank"))
		{
			context.Response.StatusCode = 404;
			return;
		}
		int salt, checksum;
		if (!int.TryParse(form["Salt"], out salt) || !int.TryParse(form["Checksum"], out checksum) || checksum != (salt % 256 + 123) * 235679)
		{
			context.Response.StatusCode = 403;
			return;
		}
		string uuid = form["UUID"] ?? "", name = form["Name"] ?? "";
		Player player = players.FirstOrDefault(p => p.UUID == uuid);
		object answer;
		if (path == "/NewPlayer")
		{
			if (players.Any(p => p.Name == name && p.UUID != uuid))
			{
				answer = new { Code = 1 };
			}
			else
			{
				if (player == null)
					players.Add(new Player { UUID = uuid, Name = name });
				else
					player.Name = name;
				answer = new { Code = 0 };
			}
		}
		else
		{
			int level, star, cost;
			if (!int.TryParse(form["Level"], out level) || !int.TryParse(form["Star"], out star) || !int.TryParse(form["CostTime"], out cost))
			{
				context.Response.StatusCode = 400;
				return;
			}
			if (player == null)
				players.Add(player = new Player { UUID = uuid, Name = name });
			if (!player.Ranked || level > player.Level || (level == player.Level && (star > player.Star || (star == player.Star && cost < player.Cost))))
			{
				player.Ranked = true;
				player.Level = level;
				player.Star = star;
				player.Cost = cost;
			}
			answer = players.Where(p => p.Ranked)
				.OrderByDescending(p => p.Level).ThenByDescending(p => p.Star).ThenBy(p => p.Cost)
				.Select(p => new object[] { p.UUID, p.Name, p.Level, p.Cost, p.Star }).ToList();
		}
		byte[] body = JsonSerializer.SerializeToUtf8Bytes(answer);
		context.Response.ContentType = "application/json; charset=utf-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
	}
}

class Program
{
	static void Main(string[] args)
	{
		var server = new RankServer();
		server.Start(args.Length > 0 ? int.Parse(args[0]) : 15001);
		Console.WriteLine("Rank server stand-in listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
