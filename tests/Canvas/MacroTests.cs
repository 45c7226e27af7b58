/*
 * Checks that a macro list parsed from XML draws its paths, image, line and nested list inside the
 * box it is put in. Drawn puts the macro at 480 twips with size 1920, so it fills pixels 32 to 160
 * and macro point 0.5 maps to pixel 96.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Library;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class MacroTests
	{
		private static Bitmap Drawn(MacroList macro)
		{
			Canvas c = new Canvas();
			c.Reset("", 2880, 2880);
			c.PutMacro(480, 480, 1920, 1920, macro);
			return c.Draw(1);
		}

		[Fact]
		public void PutMacroDrawsTheItemsOfAMacroReadFromXml()
		{
			MemoryStream png = new MemoryStream();
			Paper.Filled(Color.Red).Save(png, ImageFormat.Png);
			MacroList macro = new MacroList(
				"<MacroList Ratio='1'>" +
				"<MacroPath Color='Lime' Points='0,0 0.5,0 0.5,0.5 0,0.5' Fill='true'/>" +
				"<MacroImage Point='0.5,0' Size='0.5,0.5'>" + Convert.ToBase64String(png.ToArray()) + "</MacroImage>" +
				"<MacroLine Color='#0000FF' Points='0,0.75 0.5,0.75' Wide='0.04'/>" +
				"<MacroSub Point='0.5,0.5' Size='0.5,0.5'><MacroList Ratio='2'>" +
				"<MacroPath Color='#FF00FF' Points='0,0 1,0 1,1 0,1' Fill='true' Draw='true'/></MacroList></MacroSub>" +
				"</MacroList>");
			Bitmap b = Drawn(macro);

			Assert.True(Paper.Is(b, 60, 60, Color.Lime));
			Assert.True(Paper.Is(b, 130, 60, Color.Red));
			// Macro y 0.75 maps to pixel 32 + 96 = 128, the row of the line.
			Assert.True(Paper.Is(b, 60, 128, Color.Blue));
			// 130,104 lies inside the nested list's box, pixels 96 to 160, yet must stay white. So
			// the list with Ratio 2 is expected not to fill its whole square box.
			Assert.True(Paper.Is(b, 130, 104, Color.White));
			Assert.True(Paper.Is(b, 130, 130, Color.Magenta));
			// The macro keeps its picture when the canvas it was put on is collected.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.Equal(Imaging.GetPixels(b), Imaging.GetPixels(Drawn(new MacroList(macro.DocumentOut()))));
		}
	}
}
