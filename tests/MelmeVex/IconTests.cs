/*
 * Loads day thresholds into the billing, loan payment, funding and pending icon lists, either from
 * init text or after a save and reload through a file. It then checks the band FindBand gives for
 * dates on either side of each threshold, with -1 for no band, and the colour and shape of each
 * band. It also checks how thresholds out of range or out of order are corrected.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DataNetCommon;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The list icons: the band a date falls in, from the thresholds of the user's init file,
	/// gives the colour and shape shown beside a row.
	/// </summary>
	public class IconTests
	{
		/// <summary>
		/// The 32 by 32 box every expected shape is drawn in.
		/// </summary>
		static readonly RectangleF Box = new RectangleF(0F, 0F, 32F, 32F);

		static InitFile Init(string text)
		{
			InitFile init = new InitFile();
			init.FileText(text);
			return init;
		}

		/// <summary>
		/// The thresholds as the list saves them to a file and a new init file loads them.
		/// </summary>
		static InitFile Saved(Action<InitFile> set)
		{
			InitFile init = new InitFile();
			set(init);
			// Saving to a temp file and loading it into a new InitFile checks what InitFileSet
			// actually writes.
			string file = Temp.Folder() + "list.ini";
			init.FileSave(file);
			InitFile back = new InitFile();
			back.FileLoad(file);
			return back;
		}

		static void Shown(DataNetIcon icon, Color color, GraphicsPath shape)
		{
			// Colours are compared as ARGB values because Color equality also compares names.
			Assert.Equal(color.ToArgb(), icon.TheColor.ToArgb());
			Assert.Equal(IconRender.Path, icon.TheRender);
			Assert.Equal(shape.PathPoints, icon.ThePath.PathPoints);
		}

		[Fact]
		public void BillingIconShowsOnceADateIsPastItsBand()
		{
			BillingList list = new BillingList();
			list.InitFileGet(Init("Billing0=10\r\nBilling1=95"));
			// Billing counts days past a date and must exceed the threshold: 10 days ago is no
			// band and 11 is band 0. Billing1=95 acts as 90, since 90 days ago is still band 0 and
			// 91 is band 1.
			Assert.Equal(-1, list.FindBand(DateTime.Today.AddDays(-10)));
			Assert.Equal(0, list.FindBand(DateTime.Today.AddDays(-11)));
			Assert.Equal(0, list.FindBand(DateTime.Today.AddDays(-90)));
			int band = list.FindBand(DateTime.Today.AddDays(-91));
			Assert.Equal(1, band);
			// Band 0 is orange and band 1 red, both drawn as a right arrow.
			Shown(list[band], Color.FromArgb(255, 32, 32), AutoShape.ArrowRight(Box));
			Shown(list[0], Color.FromArgb(255, 160, 32), AutoShape.ArrowRight(Box));

			list.InitFileGet(Init("Billing0=-4\r\nBilling1=3"));
			// A negative first threshold becomes 0, and a second threshold below the first is
			// raised to it, so 3 becomes 12.
			list.InitFileGet(Saved(list.InitFileSet));
			Assert.Equal(new[] { 0, 3 }, new[] { list[0].TheBand, list[1].TheBand });
			list.InitFileGet(Init("Billing0=12\r\nBilling1=3"));
			Assert.Equal(12, list[1].TheBand);
		}

		[Fact]
		public void LoanPayIconShowsOnceAPaymentIsPastItsBand()
		{
			LoanPayList list = new LoanPayList();
			// The loan payment list does not read the stray Billing1 key.
			list.InitFileGet(Init("LoanPay0=3\r\nLoanPay1=20\r\nBilling1=1"));
			Assert.Equal(-1, list.FindBand(DateTime.Today.AddDays(-3)));
			Assert.Equal(0, list.FindBand(DateTime.Today.AddDays(-4)));
			int band = list.FindBand(DateTime.Today.AddDays(-21));
			Assert.Equal(1, band);
			Shown(list[band], Color.FromArgb(255, 32, 32), AutoShape.RectangleRounded(Box, 6));

			list.InitFileGet(Saved(list.InitFileSet));
			Assert.Equal(new[] { 3, 20 }, new[] { list[0].TheBand, list[1].TheBand });
			list.InitFileGet(Init("LoanPay0=99\r\nLoanPay1=50"));
			// 99 is capped at 90, and 50 is raised to the first threshold.
			Assert.Equal(new[] { 90, 90 }, new[] { list[0].TheBand, list[1].TheBand });
		}

		[Fact]
		public void FundingIconTightensAsTheDateComesNear()
		{
			FundingList list = new FundingList();
			// Funding counts days ahead: 91 days out is no band, 31 is band 0, and from 30 days
			// out band 1 applies, past dates included.
			list.InitFileGet(Init("Funding0=90\r\nFunding1=30"));
			Assert.Equal(-1, list.FindBand(DateTime.Today.AddDays(91)));
			int band = list.FindBand(DateTime.Today.AddDays(31));
			Assert.Equal(0, band);
			Shown(list[band], Color.FromArgb(255, 160, 32), AutoShape.Cancel(Box));
			Assert.Equal(1, list.FindBand(DateTime.Today.AddDays(30)));
			Assert.Equal(1, list.FindBand(DateTime.Today.AddDays(-5)));
			Shown(list[1], Color.FromArgb(255, 32, 32), AutoShape.Cancel(Box));

			list.InitFileGet(Saved(list.InitFileSet));
			Assert.Equal(new[] { 90, 30 }, new[] { list[0].TheBand, list[1].TheBand });
			list.InitFileGet(Init("Funding0=60\r\nFunding1=100"));
			// The second threshold may not exceed the first, so 100 is lowered to 60.
			Assert.Equal(new[] { 60, 60 }, new[] { list[0].TheBand, list[1].TheBand });
		}

		[Fact]
		public void PendingIconShowsFromTheFirstDayAndTurnsLater()
		{
			PendingList list = new PendingList();
			// The first band starts today whatever Pending0 says, and after 3 days the icon turns
			// orange.
			list.InitFileGet(Init("Pending0=5\r\nPending1=3"));
			Assert.Equal(-1, list.FindBand(DateTime.Today.AddDays(1)));
			int band = list.FindBand(DateTime.Today);
			Assert.Equal(0, band);
			Shown(list[band], Color.FromArgb(32, 255, 32), AutoShape.Star(Box));
			Assert.Equal(0, list.FindBand(DateTime.Today.AddDays(-2)));
			Assert.Equal(1, list.FindBand(DateTime.Today.AddDays(-3)));
			Shown(list[1], Color.FromArgb(255, 160, 32), AutoShape.Star(Box));

			InitFile saved = Saved(list.InitFileSet);
			// The first threshold is not written at all and reloads as 0.
			Assert.False(saved.Exists("Pending0"));
			list.InitFileGet(saved);
			Assert.Equal(new[] { 0, 3 }, new[] { list[0].TheBand, list[1].TheBand });
		}
	}
}
