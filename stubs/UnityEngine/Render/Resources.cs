// Stand-in for UnityEngine.Resources and TextAsset: assets are the files under Application.dataPath + "/Resources", typed by extension
// (text files: TextAsset; .prefab: a blank prefab GameObject; .png/.jpg: a blank 1x1 Texture2D, or a Sprite over it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".txt", ".bytes", ".json", ".xml", ".csv", ".lang", ".html", ".htm", ".yaml" };
		// One object per file and asset type, as Unity returns the same asset on every load.
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(Application.dataPath ?? "", "Resources"); } }

		static Type KindOf(string file)
		{
			var ext = Path.GetExtension(file).ToLowerInvariant();
			if (textExt.Contains(ext)) return typeof(TextAsset);
			if (ext == ".prefab") return typeof(GameObject);
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") return typeof(Texture2D);
			return null;
		}
		// The asset of the wanted type made from a file (null if the file cannot give one).
		static Object Make(string file, Type want)
		{
			var kind = KindOf(file);
			if (kind == null) return null;
			bool sprite = kind == typeof(Texture2D) && want == typeof(Sprite);
			if (!sprite && !want.IsAssignableFrom(kind)) return null;
			string key = file + (sprite ? "|sprite" : ""), name = Path.GetFileNameWithoutExtension(file);
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			if (kind == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file)) { name = name };
			else if (kind == typeof(GameObject)) o = EngineHost.CreatePrefab(name);
			else if (sprite) { var t = (Texture2D)Make(file, typeof(Texture2D)); o = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); o.name = name; }
			else o = new Texture2D(1, 1) { name = name };
			cache[key] = o;
			return o;
		}
		static IEnumerable<string> Files(string dir, string name)
		{
			if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
			return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// Path is relative to Resources and has no extension; a missing asset gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			var full = Path.Combine(Root, path);
			foreach (var f in Files(Path.GetDirectoryName(full), Path.GetFileName(full)))
			{
				var o = Make(f, systemTypeInstance);
				if (o != null) return o;
			}
			return null;
		}
		// Every asset of the type in the folder and its subfolders.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Make(f, typeof(T)) as T).Where(o => o != null).ToArray();
		}
	}
}
