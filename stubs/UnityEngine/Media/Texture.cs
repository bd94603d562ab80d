// Stand-in for the engine's textures and sprites: sizes and pixels kept as values; image files are measured, not decoded.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ASTC_RGBA_12x12 = 59 }

	public class Texture : Object
	{
		protected int m_width, m_height;
		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	/// Pixels are a Color[] made when first asked for (white, as the engine's blank texture).
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width); m_height = Math.Max(0, height);
		}

		/// Takes a PNG or JPEG file's size from its header (pixels stay blank); other data leaves the engine's 8x8 error texture and returns false.
		public bool LoadImage(byte[] data)
		{
			m_pixels = null;
			int w, h;
			if (!ImageSize(data, out w, out h)) { m_width = m_height = 8; return false; }
			m_width = w; m_height = h;
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] != 0xFF || d[1] != 0xD8) return false;
			// JPEG: walk the segments to the first start-of-frame marker.
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) return false;
				int m = d[i + 1];
				if (m == 0xFF) { i++; continue; }
				int len = d[i + 2] << 8 | d[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		Color[] Pixels
		{
			get
			{
				if (m_pixels == null) { m_pixels = new Color[m_width * m_height]; Array.Fill(m_pixels, Color.white); }
				return m_pixels;
			}
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_width * m_height) throw new ArgumentException("Array size must be at least width*height");
			m_pixels = (Color[])colors.Clone();
		}
		/// New size; the pixels become undefined (blank here) until set.
		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = null; return true; }
		/// Uploads to the GPU in the engine; nothing to do here.
		public void Apply() { }

		/// The pixels as an 8-bit RGBA PNG file (rows bottom-up in the texture, top-down in the file).
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++)
				{
					Color c = Pixels[y * m_width + x];
					foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255f));
				}
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr, m_width); BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), m_height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", idat.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.AsSpan(4).ToArray().Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(tail, ~crc);
			s.Write(head); s.Write(data); s.Write(tail);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		/// A blank sprite (a missing asset); Create makes one from a texture.
		public Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}
}
