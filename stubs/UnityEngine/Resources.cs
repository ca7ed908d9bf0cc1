// Stand-in for the Unity engine (UnityEngine): Resources.Load of text assets from AppContext.BaseDirectory/Resources, and TextAsset
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() { m_Bytes = new byte[0]; }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		// path is relative to a Resources folder, without the file's (last) extension
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only text assets load here: any type a TextAsset cannot be assigned to gives null,
			// whereas Unity also loads textures, prefabs and other asset types.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string file = Find(path);
			if (file == null)
				return null;
			Object asset;
			if (!s_Loaded.TryGetValue(file, out asset))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = Path.GetFileNameWithoutExtension(file);
				s_Loaded[file] = asset;
			}
			return asset;
		}

		static string Find(string path)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string rel = path.Replace('\\', '/').Trim('/');
			int slash = rel.LastIndexOf('/');
			string dir = slash < 0 ? root : Path.Combine(root, rel.Substring(0, slash));
			string name = slash < 0 ? rel : rel.Substring(slash + 1);
			if (!Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
					&& string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
					return f;
			}
			return null;
		}

		// loaded assets are dropped: the next Load reads the file again
		public static void UnloadUnusedAssets() { s_Loaded.Clear(); }
	}
}
