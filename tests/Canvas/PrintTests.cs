using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class PrintTests
	{
		/// <summary>
		/// The job number of a file that the CUPS PDF printer wrote.
		/// </summary>
		private static int Job(string file)
		{
			return int.Parse(Regex.Match(file, @"job_(\d+)\.pdf$").Groups[1].Value);
		}

		/// <summary>
		/// The texts of the files that the CUPS PDF printer (DESIGN.md, decision 7) writes for
		/// the next count jobs, in job order.
		/// </summary>
		private static string[][] Printed(int count, Action print)
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
			Directory.CreateDirectory(folder);
			string[] before = Directory.GetFiles(folder, "*.pdf");
			print();
			for (int wait = 0; wait < 600; wait++)
			{
				string[] jobs = Directory.GetFiles(folder, "*.pdf").Except(before).OrderBy(Job).ToArray();
				if (jobs.Length == count)
				{
					try
					{
						return jobs.Select(Paper.PdfPages).ToArray();
					}
					catch (Exception)
					{
					}
				}
				Thread.Sleep(100);
			}
			throw new Exception("The printer wrote no file in 60 s");
		}

		[Fact]
		public void PrintSendsAllPagesOrOneToThePrinter()
		{
			string[][] jobs = Printed(2, () => new Ui(f => DialogResult.OK).Run(() =>
			{
				Canvas c = new Canvas();
				c.Reset("PDF");
				c.PutText("Alpha");
				c.NewPage();
				c.PutText("Beta");
				c.Print("Canvas test");
				c.PrintPage("Canvas page", 2);
			}));

			Assert.Equal(new[] { "Alpha", "Beta" }, jobs[0]);
			Assert.Equal(new[] { "Beta" }, jobs[1]);
		}

		[Fact]
		public void StatusIsTrueForAReadyPrinterAndFalseForAnUnknownOne()
		{
			Canvas c = new Canvas();
			Assert.True(c.Status("PDF"));
			Assert.False(c.Status("NoSuchPrinter"));
		}
	}
}
