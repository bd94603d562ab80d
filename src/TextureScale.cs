/*
 * Resizes a texture in place, each new pixel blended from the four nearest source pixels.
 */
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width, h = tex.height;
		if (newWidth <= 0 || newHeight <= 0 || w <= 0 || h <= 0)
		{
			return;
		}
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[newWidth * newHeight];
		// Maps the corners onto the corners, so edge pixels keep their colours.
		float sx = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0f;
		float sy = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0f;
		for (int y = 0; y < newHeight; y++)
		{
			float fy = y * sy;
			int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float fx = x * sx;
				int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
				float tx = fx - x0;
				Color top = Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
				Color bottom = Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
				dst[y * newWidth + x] = Lerp(top, bottom, ty);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}

	private static Color Lerp(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}
