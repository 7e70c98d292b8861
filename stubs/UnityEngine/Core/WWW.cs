// Stand-in for UnityEngine.WWW: reads file:// URLs and local paths; done from the frame after it was made. No network here.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int frame;
		readonly byte[] data = new byte[0];
		readonly string fail;

		public WWW(string url)
		{
			frame = Time.frameCount;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
			if (url.Contains("://") && !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) fail = "Cannot connect to destination host";
			else if (!File.Exists(path)) fail = "Couldn't open file " + path;
			else data = File.ReadAllBytes(path);
		}

		public bool isDone { get { return Time.frameCount > frame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? fail : null; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}
}
