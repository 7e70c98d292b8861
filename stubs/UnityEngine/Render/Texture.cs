// Stand-in for UnityEngine.Texture, Texture2D (pixels in memory, real PNG encoding), TextureFormat, RenderTexture and Sprite.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	/// <summary>
	/// Only four formats exist here, whereas Unity's TextureFormat has many more.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7, DXT1 = 10 }

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		// What the camera "rendered": stays blank, since nothing is drawn.
		internal Color32[] px;
		public RenderTexture(int width, int height, int depth) { w = width; h = height; px = new Color32[w * h]; }
	}

	public class Texture2D : Texture
	{
		Color32[] px;
		public TextureFormat format { get; private set; }
		bool Opaque { get { return format == TextureFormat.RGB24 || format == TextureFormat.RGB565 || format == TextureFormat.DXT1; } }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap flag is ignored: this stub keeps a single level, while Unity allocates a mip
		/// chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height; this.format = format; px = new Color32[w * h];
			if (Opaque) for (int i = 0; i < px.Length; i++) px[i].a = 255;
		}
		internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.px = (Color32[])px.Clone(); return t; }
		// Stored as 8 bits a channel; formats without alpha read back opaque. Coordinates wrap (Repeat), origin bottom-left.
		Color32 Store(Color c) { Color32 p = c; if (Opaque) p.a = 255; return p; }
		int Index(int x, int y) { x %= w; if (x < 0) x += w; y %= h; if (y < 0) y += h; return y * w + x; }
		public void SetPixel(int x, int y, Color color) { px[Index(x, y)] = Store(color); }
		public Color GetPixel(int x, int y) { return px[Index(x, y)]; }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length != blockWidth * blockHeight) { Debug.LogError("SetPixels called with invalid number of pixels in the array"); return; }
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) px[Index(x + i, y + j)] = Store(colors[j * blockWidth + i]);
		}
		public Color[] GetPixels() { var r = new Color[px.Length]; for (int i = 0; i < px.Length; i++) r[i] = px[i]; return r; }
		// Pixels live only in memory, so there is nothing to upload.
		public void Apply() { }
		// Copies a block of RenderTexture.active (or of the blank screen when none is active) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			int x0 = (int)source.x, y0 = (int)source.y;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = x0 + i, sy = y0 + j, dx = destX + i, dy = destY + j;
					// Pixels outside the source or destination are skipped silently here, while
					// Unity logs an error when the read rectangle falls outside the source.
					if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx >= w || dy >= h) continue;
					px[dy * w + dx] = Store(rt != null ? rt.px[sy * sw + sx] : new Color32());
				}
		}

		// PNG: 8-bit RGBA (or RGB for formats without alpha), rows top first, filter 0, zlib-compressed.
		public byte[] EncodeToPNG()
		{
			int ch = Opaque ? 3 : 4;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * ch];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						var p = px[y * w + x];
						int o = 1 + x * ch;
						row[o] = p.r; row[o + 1] = p.g; row[o + 2] = p.b;
						if (ch == 4) row[o + 3] = p.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			var ms = new MemoryStream();
			ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var hdr = new byte[13];
			BE(hdr, 0, w); BE(hdr, 4, h); hdr[8] = 8; hdr[9] = (byte)(ch == 4 ? 6 : 2);
			Chunk(ms, "IHDR", hdr); Chunk(ms, "IDAT", raw.ToArray()); Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; crcTable[n] = c; }
			}
			var buf = new byte[8 + data.Length];
			BE(buf, 0, data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < buf.Length; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
			s.Write(buf, 0, buf.Length);
			var cb = new byte[4];
			BE(cb, 0, (int)~crc);
			s.Write(cb, 0, 4);
		}
	}

	// Only an identity: nothing reads a sprite's texture or layout back.
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The rect and pivot are dropped, so this sprite has no rect, pivot or bounds to read back
		/// as Unity's Sprite has.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}
}
