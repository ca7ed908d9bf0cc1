// Stand-in for the Unity player executable: loads the first scene, runs the frames and takes the user's input as typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Init";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--save")
				PlayerPrefs.Folder = args[i + 1];
			if (args[i] == "--scene")
				scene = args[i + 1];
		}
		Scenes.RegisterAll();
		Application.LoadLevel(scene);
		Console.WriteLine(Commands.Usage);
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0)
				Console.WriteLine(Commands.Execute(line));
		}
	}
}
