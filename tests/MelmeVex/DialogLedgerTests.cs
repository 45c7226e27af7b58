/*
 * Drives the ledger split dialog through Ui: the list form's steps are queued with BeginInvoke so
 * they run inside its own loop, each line dialog is told apart by whether its account number is
 * empty (added) or filled (edited), and every form and message box shown is recorded in ui.Seen,
 * whose order the test asserts.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The ledger split: lines added and edited through the line dialog; OK only once the lines sum
	/// to zero. Run in a folder of its own, where the dialogs keep their places.
	/// </summary>
	public class DialogLedgerTests : Dialogs
	{
		[Fact]
		public void OKIsRefusedUntilTheLinesAddedAndEditedSumToZero()
		{
			NumberFormatInfo info = Dollars();
			LedgerList ledger = new LedgerList("<LedgerList><LedgerItem Number=\"1000\" Name=\"Cash\" SubNumber=\"01\" SubName=\"Till\" Amount=\"150\" /></LedgerList>");
			FormLedgerList dialog = new FormLedgerList(1f, info);
			dialog.TheLedger = ledger;
			string[] totals = new string[2];
			Ui ui = new Ui(f =>
			{
				if (f is FormLedgerList)
				{
					CtrlLedger grid = (CtrlLedger)Find(f, "GridLedger");
					f.BeginInvoke((Action)delegate
					{
						// With only the 150 line the sum is not zero, so this OK is refused, as
						// ui.Seen[1] shows.
						Click(f, "PushOK");
						Click(f, "PushAdd");
						// Row 3 is the added line and row 4 carries the sum: 150 + (-100) = 50,
						// still not zero, so the next OK is refused too, as ui.Seen[4] shows.
						totals[0] = grid[5, 4] + " " + grid.SelectedY;
						Click(f, "PushOK");
						Click(f, "PushEdit");
						totals[1] = grid[1, 3] + " " + grid[5, 3] + " " + grid[5, 4];
						Click(f, "PushOK");
					});
					return DialogResult.None;
				}
				if (f is FormLedgerItem)
				{
					TextBox number = (TextBox)Find(f, "TextMyNumber");
					if (number.Text.Length == 0)
					{
						// Added: OK wants an account number.
						Find(f, "TextMyName").Text = "Premium";
						Find(f, "TextAmount").Text = "-100";
						f.BeginInvoke((Action)delegate
						{
							Click(f, "PushOK");
							number.Text = "4000";
							Click(f, "PushOK");
						});
						return DialogResult.None;
					}
					// The parenthesised dollar text is read as a negative amount, so the line
					// becomes -150, the sum 150 - 150 = 0, and it is stored as -150.00.
					Find(f, "TextAmount").Text = "($150.00)";
				}
				return DialogResult.OK;
			});
			DialogResult r = DialogResult.None;
			ui.Run(() => r = dialog.ShowDialog());
			Assert.Equal(DialogResult.OK, r);
			Assert.Equal("$50.00 1", totals[0]);
			Assert.Equal("4000 ($150.00) $0.00", totals[1]);
			Assert.Equal(6, ui.Seen.Count);
			Assert.Contains("| The entries must add up to zero |", ui.Seen[1]);
			Assert.Contains("| Enter the account number |", ui.Seen[3]);
			Assert.Contains("| The entries must add up to zero |", ui.Seen[4]);
			Assert.Equal("<LedgerList><LedgerItem Number=\"1000\" Name=\"Cash\" SubNumber=\"01\" SubName=\"Till\" Amount=\"150\" />"
				+ "<LedgerItem Number=\"4000\" Name=\"Premium\" SubNumber=\"\" SubName=\"\" Amount=\"-150.00\" /></LedgerList>", ledger.MarkupOut());
		}
	}
}
