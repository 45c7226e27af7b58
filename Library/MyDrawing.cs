using System;
using System.Drawing;
using System.Globalization;

namespace Library
{
	/// <summary>
	/// Drawing values as text for markup and back. A colour is its name when it has one, else
	/// "#AARRGGBB" (or "#RRGGBB" for an opaque one), and "" when empty; a point is "x,y"; a font
	/// style is its flags by name, as "Bold, Italic".
	/// </summary>
	public class MyDrawing
	{
		public static string ToString(Color c)
		{
			if (c.IsEmpty) return String.Empty;
			if (c.IsNamedColor) return c.Name;
			return "#" + c.ToArgb().ToString("X8");
		}

		public static Color ToColor(string text)
		{
			text = text.Trim();
			if (text.Length == 0) return Color.Empty;
			if (text[0] != '#') return Color.FromName(text);
			int argb = Int32.Parse(text.Substring(1), NumberStyles.HexNumber);
			return Color.FromArgb(text.Length == 7 ? argb | unchecked((int)0xFF000000) : argb);
		}

		public static string ToString(PointF p)
		{
			return MyConvert.ToString(p.X) + "," + MyConvert.ToString(p.Y);
		}

		public static PointF ToPointF(string text)
		{
			string[] xy = text.Split(',');
			return new PointF(MyConvert.ToSingle(xy[0]), MyConvert.ToSingle(xy[1]));
		}

		/// <summary>
		/// Points as "x,y" parted by spaces.
		/// </summary>
		public static string ToString(PointF[] points)
		{
			string[] s = new string[points.Length];
			for (int i = 0; i < points.Length; i++) s[i] = ToString(points[i]);
			return String.Join(" ", s);
		}

		public static PointF[] ToPoints(string text)
		{
			string[] s = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			PointF[] points = new PointF[s.Length];
			for (int i = 0; i < s.Length; i++) points[i] = ToPointF(s[i]);
			return points;
		}

		public static string ToString(FontStyle style)
		{
			return style.ToString();
		}

		public static FontStyle ToFontStyle(string text)
		{
			return (FontStyle)Enum.Parse(typeof(FontStyle), text, true);
		}
	}
}
