using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataNetCommon
{
	/// <summary>
	/// Shapes that fill a box, as paths.
	/// </summary>
	public class AutoShape
	{
		/// <summary>
		/// A closed polygon; its points are pairs (x, y) given as fractions of the box.
		/// </summary>
		private static GraphicsPath Polygon(RectangleF r, float[] xy)
		{
			PointF[] points = new PointF[xy.Length / 2];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = new PointF(r.X + xy[2 * i] * r.Width, r.Y + xy[2 * i + 1] * r.Height);
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points);
			return path;
		}

		/// <summary>
		/// An arrow pointing right: a shaft over the left half and a head over the right.
		/// </summary>
		public static GraphicsPath ArrowRight(RectangleF r)
		{
			return Polygon(r, new float[] { 0F, 0.3F, 0.5F, 0.3F, 0.5F, 0F, 1F, 0.5F, 0.5F, 1F, 0.5F, 0.7F, 0F, 0.7F });
		}

		/// <summary>
		/// A cross of two thick diagonal bars (an X).
		/// </summary>
		public static GraphicsPath Cancel(RectangleF r)
		{
			return Polygon(r, new float[] { 0F, 0.2F, 0.2F, 0F, 0.5F, 0.3F, 0.8F, 0F, 1F, 0.2F, 0.7F, 0.5F,
				1F, 0.8F, 0.8F, 1F, 0.5F, 0.7F, 0.2F, 1F, 0F, 0.8F, 0.3F, 0.5F });
		}

		/// <summary>
		/// A tick: a short stroke down to the lower left third, then a long one up to the top right.
		/// </summary>
		public static GraphicsPath Check(RectangleF r)
		{
			return Polygon(r, new float[] { 0F, 0.55F, 0.15F, 0.4F, 0.38F, 0.63F, 0.85F, 0.1F, 1F, 0.25F, 0.38F, 0.93F });
		}

		/// <summary>
		/// The box with its corners rounded to the radius.
		/// </summary>
		public static GraphicsPath RectangleRounded(RectangleF r, int radius)
		{
			float d = 2 * radius;
			GraphicsPath path = new GraphicsPath();
			path.AddArc(r.X, r.Y, d, d, 180F, 90F);
			path.AddArc(r.Right - d, r.Y, d, d, 270F, 90F);
			path.AddArc(r.Right - d, r.Bottom - d, d, d, 0F, 90F);
			path.AddArc(r.X, r.Bottom - d, d, d, 90F, 90F);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// A five-pointed star, one point up.
		/// </summary>
		public static GraphicsPath Star(RectangleF r)
		{
			float[] xy = new float[20];
			for (int i = 0; i < 10; i++)
			{
				double a = System.Math.PI * (i / 5.0 - 0.5);
				double k = i % 2 == 0 ? 0.5 : 0.19;
				xy[2 * i] = (float)(0.5 + k * System.Math.Cos(a));
				xy[2 * i + 1] = (float)(0.5 + k * System.Math.Sin(a));
			}
			return Polygon(r, xy);
		}
	}
}
