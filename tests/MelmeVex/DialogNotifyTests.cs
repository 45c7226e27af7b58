using System;
using System.Windows.Forms;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The notification channel: the dialog opens on the channel the host gives and returns the one
	/// chosen. Run in a folder of its own, where the dialog keeps its place.
	/// </summary>
	public class DialogNotifyTests : Dialogs
	{
		/// <summary>
		/// Opens the dialog on a channel, notes which radio is checked, checks another and presses
		/// OK; gives the checked radio's name and the channel returned.
		/// </summary>
		private static string Choose(string given, string radio)
		{
			FormNotifyType dialog = new FormNotifyType(1f);
			dialog.TheType = given;
			string open = null;
			new Ui(f =>
			{
				foreach (string name in new string[] { "RadioNotifyLetter", "RadioNotifyPhone", "RadioNotifyEMail" })
				{
					if (Find<RadioButton>(f, name).Checked) open = name;
				}
				Find<RadioButton>(f, radio).PerformClick();
				return DialogResult.OK;
			}).Run(() => Assert.Equal(DialogResult.OK, dialog.ShowDialog()));
			return open + " " + dialog.TheType;
		}

		[Fact]
		public void ReturnsTheChosenChannelOpeningOnTheGivenOneElseEMail()
		{
			Assert.Equal("RadioNotifyPhone Letter", Choose(" phone ", "RadioNotifyLetter"));
			Assert.Equal("RadioNotifyEMail Phone", Choose("", "RadioNotifyPhone"));
			Assert.Equal("RadioNotifyLetter EMail", Choose("LETTER", "RadioNotifyEMail"));
		}
	}
}
