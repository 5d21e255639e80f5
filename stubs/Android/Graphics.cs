// Stand-in for Android.Graphics: colours are kept, nothing is drawn, text is measured at a fixed width per character.
using System;
using System.Globalization;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b, int a) : this() { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

		internal byte A, R, G, B;

		public static Color White { get { return new Color(255, 255, 255, 255); } }
		public static Color Argb(int alpha, int red, int green, int blue) { return new Color(red, green, blue, alpha); }

		// #RGB, #ARGB, #RRGGBB or #AARRGGBB
		internal static Color Parse(string s)
		{
			s = s.TrimStart('#');
			if (s.Length <= 4) s = string.Concat(Array.ConvertAll(s.ToCharArray(), c => new string(c, 2)));
			uint v = uint.Parse(s, NumberStyles.HexNumber);
			if (s.Length == 6) v |= 0xff000000;
			return new Color((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, (int)(v >> 24));
		}
	}

	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;
	}

	public class Paint : Java.Lang.Object
	{
		internal const float CharWidth = 10;

		public bool AntiAlias { get; set; }
		public bool Dither { get; set; }
		public Join StrokeJoin { get; set; }
		public Cap StrokeCap { get; set; }
		public Color Color { get; set; }
		public float StrokeWidth { get; set; }
		/// <summary>
		/// The style is ignored here, while Android's Paint keeps it for later drawing.
		/// </summary>
		public void SetStyle(Style style) { }
		/// <summary>
		/// Android measures the glyphs in the paint's typeface and size, but here each character in
		/// the range counts as 10 px.
		/// </summary>
		public float MeasureText(string text, int start, int end) { return Math.Max(0, end - start) * CharWidth; }

		public sealed class Style : Java.Lang.Object { public static readonly Style FillAndStroke = new Style(); }
		public sealed class Join : Java.Lang.Object { public static readonly Join Round = new Join(); }
		public sealed class Cap : Java.Lang.Object { public static readonly Cap Round = new Cap(); }
	}

	public class TextPaint : Paint { }

	public class Bitmap : Java.Lang.Object
	{
		internal byte[] Data;

		public int Width { get; internal set; }
		public int Height { get; internal set; }
		public void Recycle() { }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0) throw new ArgumentException("width and height must be > 0");
			return new Bitmap { Width = width, Height = height };
		}

		public sealed class Config : Java.Lang.Object { public static readonly Config Argb8888 = new Config(); }
	}

	public static class BitmapFactory
	{
		// Keeps the bytes; the size is read from a PNG or GIF header, other data counts as 1 x 1.
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			if (data == null || length <= 0) return null;
			// Android returns null for bytes it cannot decode, but here any non-empty input gives
			// a bitmap.
			var b = new Bitmap { Data = new byte[length], Width = 1, Height = 1 };
			Array.Copy(data, offset, b.Data, 0, length);
			var d = b.Data;
			if (length >= 24 && d[0] == 0x89 && d[1] == 'P')
			{
				b.Width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				b.Height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
			}
			else if (length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
			{
				b.Width = d[6] | d[7] << 8;
				b.Height = d[8] | d[9] << 8;
			}
			return b;
		}
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas(Bitmap bitmap) { }
		/// <summary>
		/// Nothing is drawn into the bitmap.
		/// </summary>
		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal int Id;
	}
}
