using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	static string NewFolder()
	{
		// Each test gets a new folder, so no PlayerPrefs.json from another run is found there.
		string dir = Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void FirstPlayGoesThroughCgThenReturningPlayersGoStraightToMainWithMainMusic()
	{
		//the first run, frame by frame as the player starts it
		string save = NewFolder();
		Engine.Reset();
		// This is the same seed Game.Boot uses, so the random parts of the first run repeat from
		// run to run.
		UnityEngine.Random.InitState(7);
		PlayerPrefs.Folder = save;
		Scenes.RegisterAll();
		Application.LoadLevel("Init");
		var scenes = new List<string> { Application.loadedLevelName };
		// A scene is recorded only when it differs from the last one recorded, so this gives the
		// order of scene changes over ten frames.
		for (int i = 0; i < 10; i++)
		{
			Engine.Step(Engine.FrameTime);
			if (scenes[scenes.Count - 1] != Application.loadedLevelName)
				scenes.Add(Application.loadedLevelName);
		}
		Assert.Equal(new[] { "Init", "Cg", "Main" }, scenes);
		Assert.Contains("Loading...", Game.Show("Loading"));
		Game.Run("wait 3");
		Assert.False(LoadingPanel.Instance.gameObject.activeSelf);
		Assert.True(DataManager.GetFirstPlay());
		// This leaves the first run before the same folder is booted again below.
		Game.Run("key escape");
		Game.Run("click Dialog/Confirm/Container/OkBtn");

		// The save now holds PlayerPrefs.json, so Boot treats this player as returning and skips
		// the tutorial steps.
		Game.Boot(save: save);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.False(LoadingPanel.Instance.gameObject.activeSelf);
		Assert.True(BgmManager.Instance.Main.isPlaying);
		Assert.False(BgmManager.Instance.Fight.isPlaying);
		Assert.Contains("\"Level 1\"", Game.Show("Canvas/MainPanel/Chapter/Detail/Level"));
		Assert.Equal("Canvas/Tutorial is not active", Game.Show("Canvas/Tutorial"));
	}

	[Fact]
	public void ExportWritesEachObjectsPngThenHidesIt()
	{
		string old = Directory.GetCurrentDirectory();
		// The export writes its PNGs to the current directory. That directory is process-wide, so
		// it is restored in finally.
		Directory.SetCurrentDirectory(NewFolder());
		try
		{
			Engine.Reset();
			Scenes.RegisterAll();
			Application.LoadLevel("Export");
			Game.Run("wait 0.15");
			// At 0.15 s only the first object has been written and hidden, because objects are
			// exported one after another.
			Assert.True(File.Exists("MachineGun.png"));
			Assert.False(Commands.Find("MachineGun").activeSelf);
			Assert.False(File.Exists("Gatling.png"));
			Assert.True(Commands.Find("Gatling").activeSelf);

			Game.Run("wait 1.5");
			foreach (TurretType t in Enum.GetValues(typeof(TurretType)))
			{
				// 0x89 is the first byte of the PNG signature.
				Assert.Equal(0x89, File.ReadAllBytes(t + ".png")[0]);
				Assert.False(Commands.Find(t.ToString()).activeSelf);
			}
		}
		finally
		{
			Directory.SetCurrentDirectory(old);
		}
	}
}
