// Test helper: boots the game through the player's own scenes and commands, with a fresh save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	//a new player starts with the tutorial; a returning one (tutorialSkipped) has skipped it with its own button
	public static string Boot(bool tutorialSkipped = true, string save = null)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		if (save == null)
		{
			save = Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(save);
		}
		// This is checked before any scene runs, since the game may write the file once it starts.
		// It returns the folder so a caller can boot it again.
		bool fresh = !File.Exists(Path.Combine(save, "PlayerPrefs.json"));
		PlayerPrefs.Folder = save;
		Scenes.RegisterAll();
		Application.LoadLevel("Init");
		Run("wait 3");
		// A fresh save waits longer before the tutorial's skip button is clicked.
		if (fresh && tutorialSkipped)
		{
			Run("wait 4");
			Run("click Canvas/Tutorial/SkipBtn");
			Run("click Dialog/Confirm/Container/OkBtn");
			Run("wait 1");
		}
		return save;
	}

	public static string Run(string line)
	{
		// The output is returned so tests can collect or match it.
		return Commands.Execute(line);
	}

	public static string Show(string path = null)
	{
		return Commands.Execute(path == null ? "show" : "show " + path);
	}
}
