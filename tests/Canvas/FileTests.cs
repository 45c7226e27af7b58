/*
 * Checks that a two-page canvas survives every save and load path: a file, DataOut/DataIn,
 * TextOut/TextIn and Import. The canvas holds text, two images, a polygon, a signed signature and
 * its date. SameDrawing compares page counts and the pixels of each drawn page.
 */
using System;
using System.Drawing;
using System.IO;
using Library;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class FileTests
	{
		private static Canvas Sample()
		{
			Canvas c = ComposeTests.Small();
			c.PutText("Saved {FontItalic,true} words");
			c.PutImage(360, 1440, 720, 720, Paper.Filled(Color.Red), false);
			c.PutImage(1440, 1440, 720, 720, Paper.Filled(Color.Red), false);
			c.ColorOfFill = Color.Lime;
			c.PutPolygon(new Point[] { new Point(2880, 1440), new Point(3600, 1440), new Point(2880, 2160) }, 15, true, true);
			c.PutSigCap(360, 2880, 1440, 720, "Buyer", false, false);
			// Signing here means the saved canvas must carry the signature bitmap and the date
			// linked in PutSigDate.
			c.SetSigCap("Buyer", new CanvasSigCap { signed = true, bitmap = Paper.Filled(Color.Blue) });
			c.NewPage();
			c.ColorOfText = Color.Green;
			c.PutSigDate("Buyer", "Signed", "yyyy-MM-dd");
			c.PutLine(360, 2880, 2880, 2880, 20);
			return c;
		}

		private static void SameDrawing(Canvas a, Canvas b)
		{
			Assert.Equal(a.PageTotal, b.PageTotal);
			for (int p = 1; p <= a.PageTotal; p++)
			{
				Assert.Equal(Imaging.GetPixels(a.Draw(p)), Imaging.GetPixels(b.Draw(p)));
			}
		}

		[Fact]
		public void SavedCanvasLoadsAndDrawsTheSamePages()
		{
			Canvas c = Sample();
			string file = Temp.Folder() + "sample.canvas";
			c.FileOut(file);
			Canvas d = new Canvas();
			d.FileIn(file);
			SameDrawing(c, d);
			d.DataIn(c.DataOut());
			SameDrawing(c, d);
			d.TextIn(c.TextOut());
			SameDrawing(c, d);
			d.Import(c);
			SameDrawing(c, d);

			// With true, the file is added after the two pages d already holds, so 4 pages result
			// and page 3 must draw like the saved page 1.
			d.FileIn(file, true);
			Assert.Equal(4, d.PageTotal);
			Assert.Equal(Imaging.GetPixels(c.Draw(1)), Imaging.GetPixels(d.Draw(3)));
		}

		[Fact]
		public void FileInRefusesAFileOfAnotherFormat()
		{
			string file = Temp.Folder() + "other.canvas";
			File.WriteAllText(file, "Cartoon\u0001\u0001");
			Exception e = Assert.ThrowsAny<Exception>(() => new Canvas().FileIn(file));
			// A file with another leading tag is expected to be refused with a message that names
			// Canvas.
			Assert.Contains("Canvas", e.Message);
		}
	}
}
