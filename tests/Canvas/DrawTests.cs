/*
 * Checks that a drawn page shows each kind of item put on it, and that a preview turns signature
 * areas into click targets. A 2880 twip page draws as 192 pixels, 15 twips to a pixel, so each
 * probe point maps back to an item's twips.
 */
using System.Drawing;
using System.Windows.Forms;
using Library;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class DrawTests
	{
		[Fact]
		public void DrawPaintsImagesLinesPolygonsAndText()
		{
			Canvas c = new Canvas();
			c.Reset("", 2880, 2880);
			c.MarginTop = c.MarginBottom = c.MarginLeft = c.MarginRight = 240;
			c.PutImage(1800, 300, 720, 720, Paper.Filled(Color.Red), false);
			c.ColorOfLine = Color.Blue;
			c.PutLine(300, 1800, 2400, 1800, 30);
			c.ColorOfFill = Color.Lime;
			// The triangle's corners land at pixels (20,20), (100,20) and (20,100). Point 40,40 is
			// inside it. Point 90,90 has x + y = 180, past the hypotenuse at 120, so it is
			// outside.
			c.PutPolygon(new Point[] { new Point(300, 300), new Point(1500, 300), new Point(300, 1500) }, 15, false, true);
			c.CursorX = 300;
			c.CursorY = 2200;
			c.PutText("Text");
			Bitmap b = c.Draw(1);

			Assert.Equal(new Size(192, 192), b.Size);
			Assert.True(Paper.Is(b, 144, 44, Color.Red));
			Assert.True(Paper.Is(b, 100, 120, Color.Blue));
			Assert.True(Paper.Is(b, 40, 40, Color.Lime));
			Assert.True(Paper.Is(b, 90, 90, Color.White));
			// The text cursor at 300,2200 twips is pixel 20,146, the top left of the area searched
			// for ink.
			Assert.NotEqual(Rectangle.Empty, Paper.Ink(b, new Rectangle(20, 146, 100, 20)));

			// A picture not found, at its natural size: a gray placeholder.
			c = new Canvas();
			c.Reset("", 2880, 2880);
			c.PutImage(720, 720, 0, 0, Temp.Folder() + "missing.png", false);
			Assert.True(Paper.Is(c.Draw(1), 60, 60, Color.LightGray));
		}

		/// <summary>
		/// A preview that can be clicked at a point of its first page.
		/// </summary>
		private class Probe : CtrlPreview
		{
			public string Clicked;

			public Probe()
			{
				HotSpotClick += (p, tag) => Clicked = tag.name;
			}

			public void Click(int x, int y)
			{
				// Gap is added so that x and y count from the top left of the first page rather
				// than of the control.
				OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, Gap + x, Gap + y, 0));
			}
		}

		[Fact]
		public void PreviewShowsPagesWithClickableSignatureAreas()
		{
			new Ui(f => DialogResult.OK).Run(() =>
			{
				Canvas c = new Canvas();
				c.PutSigCap(1440, 1440, 1440, 720, "Buyer", false, false);
				c.PutSigCap(1440, 4320, 1440, 720, "Office", true, false);
				Form form = new Form();
				Probe open = new Probe();
				Probe locked = new Probe();
				form.Controls.Add(open);
				form.Controls.Add(locked);
				form.Show();
				c.ToPreview(open);
				c.SigLock = true;
				c.ToPreview(locked);

				// At 15 twips a pixel, 100,300 falls in Office's area, put with its flag true, and
				// must not click. 140,110 falls in Buyer's area. Setting SigLock before the second
				// preview makes Buyer unclickable there.
				open.Click(100, 300);
				Assert.Null(open.Clicked);
				open.Click(140, 110);
				Assert.Equal("Buyer", open.Clicked);
				locked.Click(140, 110);
				Assert.Null(locked.Clicked);
				form.Dispose();
			});
		}
	}
}
