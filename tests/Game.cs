// Test helper: boots the game through the player's own scenes and commands, with a fresh save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static string Boot(bool firstPlay = false, string save = null)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		if (save == null)
		{
			save = Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(save);
		}
		PlayerPrefs.Folder = save;
		if (!firstPlay && !File.Exists(Path.Combine(save, "PlayerPrefs.json")))
		{
			PlayerPrefs.SetInt("FirstPlay", 0);
			PlayerPrefs.Save();
		}
		Scenes.RegisterAll();
		Application.LoadLevel("Init");
		Run("wait 3");
		return save;
	}

	public static string Run(string line)
	{
		return Commands.Execute(line);
	}

	public static string Show(string path = null)
	{
		return Commands.Execute(path == null ? "show" : "show " + path);
	}
}
