// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in Folder/PlayerPrefs.json (Folder is a stand-in addition)
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string s_Folder = "save";
		static Dictionary<string, int> s_Ints;
		static Dictionary<string, float> s_Floats;
		static Dictionary<string, string> s_Strings;

		// where PlayerPrefs.json lives; setting it drops what is loaded
		public static string Folder
		{
			get { return s_Folder; }
			set { s_Folder = value; s_Ints = null; s_Floats = null; s_Strings = null; }
		}

		static string FilePath { get { return Path.Combine(Path.GetFullPath(s_Folder), "PlayerPrefs.json"); } }

		static void Load()
		{
			if (s_Ints != null)
				return;
			s_Ints = new Dictionary<string, int>();
			s_Floats = new Dictionary<string, float>();
			s_Strings = new Dictionary<string, string>();
			if (!File.Exists(FilePath))
				return;
			using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				JsonElement root = doc.RootElement, section;
				if (root.TryGetProperty("int", out section))
					foreach (var p in section.EnumerateObject()) s_Ints[p.Name] = p.Value.GetInt32();
				if (root.TryGetProperty("float", out section))
					foreach (var p in section.EnumerateObject()) s_Floats[p.Name] = p.Value.GetSingle();
				if (root.TryGetProperty("string", out section))
					foreach (var p in section.EnumerateObject()) s_Strings[p.Name] = p.Value.GetString();
			}
		}

		/// <summary>
		/// Nothing in this class writes the file except this call, whereas Unity also saves
		/// PlayerPrefs by itself when the application quits.
		/// </summary>
		public static void Save()
		{
			Load();
			Directory.CreateDirectory(Path.GetFullPath(s_Folder));
			var data = new Dictionary<string, object> { { "int", s_Ints }, { "float", s_Floats }, { "string", s_Strings } };
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static bool HasKey(string key)
		{
			Load();
			return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Load();
			s_Ints.Remove(key);
			s_Floats.Remove(key);
			s_Strings.Remove(key);
		}

		public static void SetInt(string key, int value) { DeleteKey(key); s_Ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); s_Floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); s_Strings[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { Load(); int v; return s_Ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { Load(); float v; return s_Floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { Load(); string v; return s_Strings.TryGetValue(key, out v) ? v : defaultValue; }
	}
}
