using System;
using System.Globalization;
using System.Windows.Forms;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The credit limit log: entries added and edited through the entry dialog, with notes. Run in
	/// a folder of its own, where the dialogs keep their places.
	/// </summary>
	public class DialogCreditLimitTests : Dialogs
	{
		private static string Row(CtrlLedger grid, int y)
		{
			return String.Join("|", grid[1, y], grid[2, y], grid[3, y], grid[4, y]);
		}

		[Fact]
		public void ListAddsAndEditsEntriesWithNotesAndLocksAPastEntry()
		{
			NumberFormatInfo info = Dollars();
			DateTime today = DateTime.Today;
			CreditLimitList list = new CreditLimitList("<CreditLimitList><CreditLimitItem DateEffective=\"2023-01-01 00:00:00\" Amount=\"500\" Signature=\"Ann\">Rmlyc3Q=</CreditLimitItem></CreditLimitList>");
			FormCreditLimitList dialog = new FormCreditLimitList(1f, info, list, "Carol");
			string added = null;
			string[] seen = new string[4];
			Ui ui = new Ui(f =>
			{
				if (f is FormCreditLimitList)
				{
					CtrlLedger grid = (CtrlLedger)Find(f, "GridList");
					f.BeginInvoke((Action)delegate
					{
						// The one entry, of a past date, may not be edited.
						seen[0] = Row(grid, 2) + (Find(f, "PushEdit").Enabled ? " edit" : "");
						Click(f, "PushAdd");
						seen[1] = Row(grid, 3) + " " + grid.SelectedY + (Find(f, "PushEdit").Enabled ? " edit" : "");
						Click(f, "PushEdit");
						seen[2] = Row(grid, 3);
						Click(f, "PushOK");
					});
					return DialogResult.None;
				}
				if (f is FormCreditLimitItem)
				{
					if (list.Count == 1)
					{
						// Added: from today, signed by the user; a date before today is refused, then
						// tomorrow taken.
						added = Find(f, "TextDateEffective").Text + " " + Find(f, "TextSignature").Text;
						Find(f, "TextDateEffective").Text = today.AddDays(-1).ToString("d");
						Find(f, "TextAmount").Text = "750";
						f.BeginInvoke((Action)delegate
						{
							Click(f, "PushNotes");
							Click(f, "PushOK");
							Find(f, "TextDateEffective").Text = today.AddDays(1).ToString("d");
							Click(f, "PushOK");
						});
						return DialogResult.None;
					}
					// Edited: the new entry as added, its notes shown.
					seen[3] = Find(f, "TextDateEffective").Text + " " + Find(f, "TextAmount").Text + " " + Find(f, "PeekNotes").Visible;
					Find(f, "TextAmount").Text = "900";
					f.BeginInvoke((Action)delegate
					{
						Click(f, "PushNotes");
						Click(f, "PushOK");
					});
					return DialogResult.None;
				}
				if (f is FormEditNotes)
				{
					TextBox notes = (TextBox)Find(f, "TextNotes");
					notes.Text = notes.Text == "" ? "Raised" : notes.Text + " twice";
					return DialogResult.OK;
				}
				// The refusal, closed before the date is put right.
				return DialogResult.OK;
			});
			DialogResult r = DialogResult.None;
			ui.Run(() => r = dialog.ShowDialog());
			Assert.Equal(DialogResult.OK, r);
			string next = today.AddDays(1).ToString("d");
			Assert.Equal(today.ToString("d") + " Carol", added);
			Assert.Equal(new string[]
			{
				new DateTime(2023, 1, 1).ToString("d") + "|$500|Ann|View",
				next + "|$750|Carol|View 1 edit",
				next + "|$900|Carol|View",
				next + " $750.00 True"
			}, seen);
			Assert.Contains("FormMessageBox:  | The date may not be before " + today.ToString("d") + " | OK", ui.Seen[3]);
			Assert.Equal("<CreditLimitList><CreditLimitItem DateEffective=\"2023-01-01 00:00:00\" Amount=\"500\" Signature=\"Ann\">Rmlyc3Q=</CreditLimitItem>"
				+ "<CreditLimitItem DateEffective=\"" + MyConvert.ToString(today.AddDays(1)) + "\" Amount=\"900\" Signature=\"Carol\">"
				+ Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Raised twice")) + "</CreditLimitItem></CreditLimitList>", list.MarkupOut().OuterXml);
		}
	}
}
