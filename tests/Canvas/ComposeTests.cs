/*
 * Checks text layout on a canvas: placeholders, inline commands, flow across two columns onto a
 * second page, and the justify modes. Each test starts from Small, then reads the result back in
 * one of two ways: as PDF page text through Paper, or as ink bounds of page 1 drawn at 96 pixels
 * an inch, 15 twips to a pixel.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class ComposeTests
	{
		/// <summary>
		/// A 4 by 3 inch page with quarter-inch margins and 10 point text.
		/// </summary>
		public static Canvas Small()
		{
			Canvas c = new Canvas();
			// 4 × 1440 twips is 4 inches, 384 pixels when drawn; the 360 twip margins become 24
			// pixels.
			c.Reset("", 4 * 1440, 3 * 1440);
			c.MarginTop = c.MarginBottom = c.MarginLeft = c.MarginRight = 360;
			c.FontName = "DejaVu Sans";
			c.FontSize = 10;
			return c;
		}

		[Fact]
		public void TextFlowsOnWithCommandsAndPlaceholders()
		{
			Canvas c = Small();
			c.ColumnTotal = 2;
			c.DictSet("NAME", "Ann");
			// LATER is set only after this call, yet page 1 must read Bob, so placeholders are
			// expected to be resolved when the page is output.
			c.PutText("Dear <NAME,Sir> and <LATER,xxx> {FontBold,true} {FontSize,14} Big {FontBold,false} {FontSize,10} {NewParagraph}");
			c.DictSet("LATER", "Bob");
			string[] words = Enumerable.Range(1, 150).Select(i => "w" + i).ToArray();
			c.PutText(String.Join(" ", words));

			Assert.Equal(2, c.PageTotal);
			string[] pages = Paper.PdfPages(c);
			Assert.StartsWith("Dear Ann and Bob\nBig\nw1 ", pages[0]);
			string[] flowed = String.Join(" ", pages).Split().Where(w => w.StartsWith("w")).ToArray();
			Assert.Equal(words, flowed);
			Bitmap page1 = c.Draw(1);
			// x 216 to 360 is the right column of page 1 inside the 24 pixel margins, so ink there
			// shows that words filled column two before page 2.
			Assert.NotEqual(Rectangle.Empty, Paper.Ink(page1, new Rectangle(216, 24, 144, 240)));
			Assert.Contains("w150", pages[1]);
		}

		[Fact]
		public void JustifyPlacesLinesAgainstTheIndents()
		{
			Canvas c = Small();
			c.Justify = 2;
			c.PutText("Right");
			c.NewParagraph();
			c.Justify = 1;
			c.PutText("Middle");
			c.NewParagraph();
			c.Justify = 3;
			c.PutText(String.Join(" ", Enumerable.Repeat("aa", 30)));
			c.NewParagraph();
			Bitmap b = c.Draw(1);

			// Line bands sit 16 pixels apart from y 28. Right text should end near x 360. Centred
			// text should have Left + Right near 384. Only the last line of the full-justified
			// paragraph, at y 76, stays short.
			Assert.InRange(Paper.Ink(b, new Rectangle(0, 28, 384, 8)).Right, 355, 361);
			Rectangle middle = Paper.Ink(b, new Rectangle(0, 44, 384, 8));
			Assert.InRange(middle.Left + middle.Right, 378, 390);
			Rectangle spread = Paper.Ink(b, new Rectangle(0, 60, 384, 8));
			Assert.InRange(spread.Left, 24, 27);
			Assert.InRange(spread.Right, 355, 361);
			Assert.InRange(Paper.Ink(b, new Rectangle(0, 76, 384, 8)).Right, 30, 300);
		}
	}
}
