using System.Drawing;
using System.Drawing.Drawing2D;

namespace Library
{
	/// <summary>
	/// Small glyphs drawn for labels that act as buttons, width by height grown by grow, on a clear
	/// ground.
	/// </summary>
	public class GlyphDraw
	{
		/// <summary>
		/// A triangle pointing down: a menu opens here.
		/// </summary>
		public static Bitmap Menu(float grow, int width, int height)
		{
			Bitmap b = new Bitmap((int)(width * grow), (int)(height * grow));
			using (Graphics g = Graphics.FromImage(b))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				float w = b.Width * 0.75f;
				float x = (b.Width - w) / 2;
				float y = (b.Height - w / 2) / 2;
				g.FillPolygon(SystemBrushes.ControlText, new PointF[] { new PointF(x, y), new PointF(x + w, y), new PointF(x + w / 2, y + w / 2) });
			}
			return b;
		}

		/// <summary>
		/// A sheet of paper with a folded corner and lines of writing: there are notes.
		/// </summary>
		public static Bitmap Notes(float grow, int width, int height)
		{
			Bitmap b = new Bitmap((int)(width * grow), (int)(height * grow));
			using (Graphics g = Graphics.FromImage(b))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				float w = b.Width - 1;
				float h = b.Height * 0.7f;
				float y = (b.Height - h) / 2;
				float f = w / 3;
				PointF[] sheet = { new PointF(0, y), new PointF(w - f, y), new PointF(w, y + f), new PointF(w, y + h), new PointF(0, y + h) };
				g.FillPolygon(Brushes.White, sheet);
				g.DrawPolygon(SystemPens.ControlText, sheet);
				g.DrawLines(SystemPens.ControlText, new PointF[] { new PointF(w - f, y), new PointF(w - f, y + f), new PointF(w, y + f) });
				for (float line = y + f + h / 6; line < y + h - 1; line += h / 6)
				{
					g.DrawLine(SystemPens.ControlText, w / 6, line, w * 5 / 6, line);
				}
			}
			return b;
		}
	}
}
