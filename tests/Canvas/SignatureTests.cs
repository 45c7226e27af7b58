/*
 * Checks that signing and unsigning update IsSigned, IsClean, the linked date field and both
 * checksums, and that unsigning brings back the first CRC.
 */
using System;
using System.Drawing;
using Library;
using Xunit;

namespace Tests.Canvas
{
	using Canvas = Library.Canvas;

	public class SignatureTests
	{
		[Fact]
		public void SigningSetsFlagsDatesAndChecksums()
		{
			Canvas c = new Canvas();
			c.Reset("", 2880, 2880);
			c.PutSigCap(360, 360, 1440, 720, "Buyer", false, false);
			c.PutSigCap(360, 1440, 1440, 720, "Office", true, false);
			c.PutSigDate("Buyer", "When", "yyyy-MM-dd");
			Assert.False(c.IsSigned);
			Assert.True(c.IsClean);
			long crc = c.MyCRC;
			byte[] md5 = c.MyMD5Hash;

			c.SetSigCap("Buyer", new CanvasSigCap { signed = true, bitmap = Paper.Filled(Color.Blue) });
			Assert.True(c.IsSigned);
			Assert.False(c.IsClean);
			Assert.True(c.GetSigCap("Buyer").signed);
			// Signing Buyer stamps today on When, the date field linked to it.
			Assert.Equal(DateTime.Today, c.GetSigDate("When").date.Date);
			Assert.NotEqual(crc, c.MyCRC);
			Assert.NotEqual(md5, c.MyMD5Hash);
			Assert.True(Paper.Is(c.Draw(1), 60, 40, Color.Blue));
			// buyer clashes with Buyer, so signature names are expected to compare without case.
			Assert.Throws<Exception>(() => c.PutSigCap(0, 0, 10, 10, "buyer", false, false));

			c.SetSigCap("Buyer", new CanvasSigCap { signed = false });
			Assert.True(c.IsClean);
			// Unsigning resets the linked date to zero ticks.
			Assert.Equal(0, c.GetSigDate("When").date.Ticks);
			Assert.Equal(crc, c.MyCRC);
		}
	}
}
