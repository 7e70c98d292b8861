// Stand-in for Parse.ParseFile: bytes stored in the local Parse server's "files" folder, reachable by a file:// URL.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		readonly byte[] data;
		bool saved;

		// The MIME type only matters to a web server; the local store keeps the bytes as they are.
		public ParseFile(string name, byte[] data, string mimeType = null)
		{
			Name = name;
			this.data = data;
		}

		internal ParseFile(string storedName)
		{
			Name = storedName;
			saved = true;
		}

		// After saving, the stored name, made unique as the real service does.
		public string Name { get; private set; }

		public Uri Url { get { return saved ? new Uri(Path.Combine(ParseStore.Dir, "files", Name)) : null; } }

		public Task SaveAsync()
		{
			if (saved)
				return Task.CompletedTask;
			try
			{
				string dir = Path.Combine(ParseStore.Dir, "files");
				Directory.CreateDirectory(dir);
				string stored = ParseStore.NewId() + "_" + Name;
				File.WriteAllBytes(Path.Combine(dir, stored), data);
				Name = stored;
				saved = true;
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(ParseStore.Wrap(e));
			}
		}
	}
}
