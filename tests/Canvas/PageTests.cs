/*
 * Checks page editing on a canvas: insert, append, name and delete pages, column geometry, and
 * undoing output between TransStart and TransStop. Page contents are read back as PDF page text.
 */
using System;
using System.Drawing;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class PageTests
	{
		[Fact]
		public void PagesAreAppendedInsertedNamedAndDeleted()
		{
			Canvas c = ComposeTests.Small();
			c.PutText("One {NewPage} Two {NewPage} Three");
			// Insert(2) adds a blank page before page 2, so the text Two moves to page 3, the page
			// named Second.
			c.Insert(2);
			c.SetPageName(3, "Second");
			c.Append();
			Assert.Equal(new[] { "One", "", "Two", "Three", "" }, Paper.PdfPages(c));
			Assert.Equal("Second", c.GetPageName(3));

			c.Delete(2);
			Assert.Equal(new[] { "One", "Two", "Three", "" }, Paper.PdfPages(c));
			// The negative argument is expected to keep only page 2 and drop every other page; the
			// name Second moves with that page to page 1.
			c.Delete(-2);
			Assert.Equal(new[] { "Two" }, Paper.PdfPages(c));
			Assert.Equal("Second", c.GetPageName(1));
		}

		[Fact]
		public void DeleteKeepsTheImagesThatSharedADeletedOne()
		{
			Canvas c = ComposeTests.Small();
			for (int page = 1; page <= 3; page++)
			{
				c.PageNumber = page;
				c.PutImage(1440, 1440, 720, 720, Paper.Filled(Color.Red), false);
			}
			c.Delete(1);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// Each page got its own bitmap; after page 1 is gone and a collection has run, the
			// images of the old pages 2 and 3 must still draw.
			Assert.True(Paper.Is(c.Draw(1), 110, 110, Color.Red));
			Assert.True(Paper.Is(c.Draw(2), 110, 110, Color.Red));
		}

		[Fact]
		public void ColumnWidthAndSpaceChangeOnlyTheirColumn()
		{
			Canvas c = ComposeTests.Small();
			c.ColumnTotal = 3;
			int width = c.GetColWidth(1);
			c.SetColWidth(3, 500);
			c.SetColSpace(3, 0);
			Assert.Equal(width, c.GetColWidth(1));
			// Column 3 starts after two column widths and two gaps of 720 twips, so setting its
			// own space to 0 does not move it; the area spans the full 4320 twip page height.
			Assert.Equal(new Rectangle(360 + 2 * (width + 720), 0, 500, 4320), c.GetColArea(3));
		}

		[Fact]
		public void TransStopRollsBackOrKeepsWhatWasPut()
		{
			Canvas c = ComposeTests.Small();
			c.PutText("Kept");
			c.NewParagraph();
			c.TransStart();
			c.PutText("Gone {NewPage} Lost");
			c.TransStop(false);
			c.TransStart();
			c.PutText("Stays");
			c.TransStop(true);
			// Rolling back also undoes the page break, so PageNumber is 1 again.
			Assert.Equal(1, c.PageNumber);
			Assert.Equal(new[] { "Kept\nStays" }, Paper.PdfPages(c));
		}
	}
}
