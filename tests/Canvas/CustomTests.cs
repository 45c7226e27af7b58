/*
 * Checks that custom images are stamped only on a page marked with their page name. Each
 * CustomCanvas file in RPath gives a page, an image and a place in inches, so X 0.25 with Width
 * 0.5 covers pixels 24 to 72.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class CustomTests
	{
		[Fact]
		public void PageMarkStampsTheCustomImagesOfItsPage()
		{
			string folder = Temp.Folder();
			Paper.Filled(Color.Blue).Save(folder + "blue.png", ImageFormat.Png);
			Paper.Filled(Color.Lime).Save(folder + "green.png", ImageFormat.Png);
			File.WriteAllText(folder + "CustomCanvasA.txt", "Page=Form1\nImage=blue.png\nX=0.25\nY=0.25\nWidth=0.5\nHeight=0.5\nZ=-1\n");
			// A lower case page name and CRLF line ends are still expected to match Form1, as the
			// lime pixel at 120,60 checks.
			File.WriteAllText(folder + "CustomCanvasB.txt", "Page=form1\r\nImage=green.png\r\nX=1\r\nY=0.25\r\nWidth=0.5\r\nHeight=0.5\r\nZ=1\r\n");
			File.WriteAllText(folder + "CustomCanvasC.txt", "Page=Form2\nImage=blue.png\nX=0.25\nY=1\nWidth=0.5\nHeight=0.5\nZ=1\n");
			// A line that is not key=value is expected to keep this file's image off the page, as
			// the white pixel at 120,120 checks.
			File.WriteAllText(folder + "CustomCanvasD.txt", "Page=Form1\nImage=blue.png\nnot a token line\nX=1\nY=1\nWidth=0.5\nHeight=0.5\n");
			Canvas c = ComposeTests.Small();
			c.RPath = folder;
			c.CanCustom = true;
			c.PutText("{PageMark,Form1} Page <Form1_WordCap,xxx> {NewPage} Next");
			Bitmap b = c.Draw(1);

			Assert.True(Paper.Is(b, 60, 60, Color.Blue));
			Assert.True(Paper.Is(b, 120, 60, Color.Lime));
			Assert.True(Paper.Is(b, 48, 120, Color.White));
			Assert.True(Paper.Is(b, 120, 120, Color.White));
			// The placeholder Form1_WordCap is expected to read One, and the second page carries
			// only its own text.
			Assert.Equal(new[] { "Page One", "Next" }, Paper.PdfPages(c));
		}
	}
}
