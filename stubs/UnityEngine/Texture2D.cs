// Stand-in for the Unity engine's Texture, Texture2D and Sprite (UnityEngine): PNG pixels (decoded with StbImageSharp) read
// with GetPixel like Unity: byte/255f per channel, y = 0 is the bottom row.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		readonly int w, h;
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public Color GetPixel(int x, int y)
		{
			return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		}

		internal static Texture2D FromPng(byte[] data, string name)
		{
			ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			Texture2D t = new Texture2D(image.Width, image.Height) { name = name };
			for (int row = 0; row < image.Height; row++)
				for (int x = 0; x < image.Width; x++)
				{
					int i = (row * image.Width + x) * 4;
					byte[] d = image.Data;
					// PNG rows run top-down; Unity's y = 0 is the bottom row.
					t.pixels[(image.Height - 1 - row) * image.Width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
				}
			return t;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, name = texture == null ? "Sprite" : texture.name };
		}
	}
}
