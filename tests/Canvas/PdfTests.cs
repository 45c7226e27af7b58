/*
 * Checks the PDF export with poppler's tools: the text of each page, rendering of both pages, the
 * title taken from the file name, and how letters beyond one byte are written.
 */
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class PdfTests
	{
		[Fact]
		public void ExportWritesPagesThatPopplerReads()
		{
			Canvas c = ComposeTests.Small();
			Bitmap stamp = Paper.Filled(Color.Red);
			// Making red transparent leaves one blue pixel, so the export must carry an image with
			// transparent parts.
			stamp.MakeTransparent(Color.Red);
			stamp.SetPixel(5, 5, Color.Blue);
			c.PutText("First page");
			c.PutImage(1440, 1440, 1440, 720, stamp, false);
			c.PutLine(360, 2880, 2880, 2880, 20);
			c.NewPage();
			c.PutText("Second page");
			string folder = Temp.Folder();
			c.ExportToPDF(folder + "doc.pdf");

			Assert.Equal(new[] { "First page", "Second page" }, Paper.PdfPages(folder + "doc.pdf"));
			Paper.Run("pdftoppm", "-r 20 -png \"" + folder + "doc.pdf\" \"" + folder + "page\"");
			Assert.Equal(2, Directory.GetFiles(folder, "page*.png").Length);
			Assert.Contains("/Title (doc.pdf)", File.ReadAllText(folder + "doc.pdf"));
		}

		[Fact]
		public void ExportEscapesLatinLettersAndDropsWiderOnes()
		{
			Canvas c = ComposeTests.Small();
			c.PutText("café Āb (x)");
			string pdf = Temp.Folder() + "text.pdf";
			c.ExportToPDF(pdf);

			Assert.Equal("café b (x)", Paper.PdfPages(pdf)[0]);
			string raw = File.ReadAllText(pdf, Encoding.GetEncoding("iso-8859-1"));
			// Octal escapes \4xx to \7xx stand for codes 256 to 511, which no byte holds. é is
			// 233, octal 351, and may still appear.
			Assert.DoesNotMatch(@"\\[4-7][0-7][0-7]", raw);
		}
	}
}
