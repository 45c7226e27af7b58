using System;
using System.Diagnostics;
using System.Drawing;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	/// <summary>
	/// Reads what a canvas makes: a PDF through poppler's tools, a drawn page by its pixels.
	/// </summary>
	public static class Paper
	{
		public static string Run(string program, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(program, args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd();
				string error = p.StandardError.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0 || error.Length > 0) throw new Exception(program + " " + args + ": " + error);
				return output;
			}
		}

		/// <summary>
		/// The text of each page of a PDF file.
		/// </summary>
		public static string[] PdfPages(string pdf)
		{
			string[] pages = Run("pdftotext", "\"" + pdf + "\" -").Split('\f');
			Array.Resize(ref pages, pages.Length - 1);
			for (int i = 0; i < pages.Length; i++) pages[i] = pages[i].Trim().Replace("\n\n", "\n");
			return pages;
		}

		public static string[] PdfPages(Canvas c)
		{
			string pdf = Temp.Folder() + "canvas.pdf";
			c.ExportToPDF(pdf);
			return PdfPages(pdf);
		}

		/// <summary>
		/// The bounds of the pixels in area that are not white, in pixels of the page.
		/// </summary>
		public static Rectangle Ink(Bitmap b, Rectangle area)
		{
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			for (int y = area.Top; y < area.Bottom; y++)
			{
				for (int x = area.Left; x < area.Right; x++)
				{
					Color c = b.GetPixel(x, y);
					if (c.R > 200 && c.G > 200 && c.B > 200) continue;
					left = Math.Min(left, x);
					top = Math.Min(top, y);
					right = Math.Max(right, x + 1);
					bottom = Math.Max(bottom, y + 1);
				}
			}
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right, bottom);
		}

		/// <summary>
		/// Whether the pixel at x, y (1/96 inch) has about the colour c.
		/// </summary>
		public static bool Is(Bitmap b, int x, int y, Color c)
		{
			Color p = b.GetPixel(x, y);
			return Math.Abs(p.R - c.R) < 40 && Math.Abs(p.G - c.G) < 40 && Math.Abs(p.B - c.B) < 40;
		}

		public static Bitmap Filled(Color c)
		{
			Bitmap b = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
			return b;
		}
	}
}
