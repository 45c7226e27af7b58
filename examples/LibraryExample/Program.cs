using System;
using System.Drawing;
using System.IO;
using Library;

namespace LibraryExample
{
	/// <summary>
	/// Composes a two-page canvas, exports it to PDF (the file named by the argument, else a
	/// temporary file) and prints its page count; then prints the form sizes that FormSize
	/// gives for a minimum and a maximum client size.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			string pdf = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "LibraryExample.pdf");
			Canvas canvas = new Canvas();
			canvas.Reset("", 8 * 1440, 6 * 1440);
			canvas.FontName = "DejaVu Sans";
			canvas.DictSet("CLIENT", "Ann_Smith");
			canvas.PutText("{FontSize,18} {FontBold,true} Statement {FontBold,false} {FontSize,12} {NewParagraph}");
			canvas.PutText("Prepared for <CLIENT,a_client> on " + DateTime.Today.ToString("yyyy-MM-dd") + ".");
			canvas.ColorOfLine = Color.SteelBlue;
			canvas.PutLine(1440, 2400, 6 * 1440 + 1440, 2400, 30);
			canvas.NewPage();
			canvas.PutText("Page two closes the statement.");
			canvas.ExportToPDF(pdf);
			Console.WriteLine("Wrote " + pdf + ": " + canvas.PageTotal + " pages");

			Size min = new Size(400, 300);
			Size max = new Size(1280, 1024);
			Console.WriteLine("FormSize min x1.5: " + new FormSize(FormSizeMode.Min, 1.5f, FormSizeMode.Min, 1.5f).GetSize(min, max));
			Console.WriteLine("FormSize max x0.5: " + new FormSize(FormSizeMode.Max, 0.5f, FormSizeMode.Max, 0.5f).GetSize(min, max));
		}
	}
}
