using System;
using System.Collections;
using System.Windows.Forms;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The rate history of an account: RateEntry rows of the store added, edited and deleted
	/// through the entry dialog, one a day. Run in a folder of its own, where the dialogs keep
	/// their places.
	/// </summary>
	public class DialogRateTests : Dialogs
	{
		/// <summary>
		/// The text box i of the entry dialog: 0 the date, then the rate of each band.
		/// </summary>
		private static TextBox Box(Form f, int i)
		{
			ArrayList boxes = new ArrayList();
			foreach (Control c in f.Controls)
			{
				if (c is TextBox) boxes.Add(c);
			}
			return (TextBox)boxes[i];
		}

		/// <summary>
		/// The live entries of the account as the store holds them: date (days from today) and
		/// rates.
		/// </summary>
		private static string Rows(UtilityStore store, TableBasic account)
		{
			string s = String.Empty;
			foreach (TableBasic t in Stores.Rows(store, "RateEntry", account.MyGuid, "TheDate"))
			{
				RateEntry r = new RateEntry(t);
				s += (r.date - DateTime.Today).Days + ":" + MyConvert.ToString(r.GetRate(-1, "A")) + "/" + MyConvert.ToString(r.GetRate(-1, "B")) + " ";
			}
			return s;
		}

		[Fact]
		public void AddsEditsAndDeletesEntriesRefusingASecondOnTheSameDate()
		{
			DateTime today = DateTime.Today;
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			Stores.Rate(store, account, today.AddDays(-30), "A", 2.5M, "B", 3.75M);
			Stores.Rate(store, account, today.AddDays(10), "A", 3M, "B", 4M);
			MenuAccount menu = new MenuAccount();
			menu.list.Add(new MenuBand { tag = "A", title = "Low", rmin = 1M, rmax = 5M });
			menu.list.Add(new MenuBand { tag = "B", rmin = 2M, rmax = 6M });
			FormRateAccount dialog = new FormRateAccount(1f, menu, store, account.MyName, account.MyGuid);
			string[] seen = new string[3];
			int entries = 0;
			Ui ui = new Ui(f =>
			{
				if (f is FormRateAccount)
				{
					CtrlLedger grid = (CtrlLedger)Find(f, "GridList");
					seen[0] = grid[1, 1] + "|" + grid[2, 1] + "|" + grid[3, 1] + " " + grid[2, 3] + " " + grid.SelectedY + Find(f, "PushEdit").Enabled;
					f.BeginInvoke((Action)delegate
					{
						Click(f, "PushAdd");
						seen[2] = grid[1, 5] + " " + grid.SelectedY;
						Click(f, "PushEdit");
						grid.SelectedY = 1;
						Click(f, "PushDelete");
						Click(f, "PushClose");
					});
					return DialogResult.None;
				}
				if (f is FormRateEntry && ++entries == 1)
				{
					// Added: from the day after the latest entry, at its rates; that entry's day is
					// refused by the dialog, and a day another user took meanwhile by the store.
					seen[1] = Box(f, 0).Text + " " + Box(f, 1).Text + " " + Box(f, 2).Text;
					Box(f, 0).Text = today.AddDays(10).ToString("d");
					f.BeginInvoke((Action)delegate
					{
						Click(f, "PushOK");
						Box(f, 0).Text = today.AddDays(20).ToString("d");
						Box(f, 1).Text = "9";
						Stores.Rate(store, account, today.AddDays(20), "A", 1M, "B", 2M);
						Click(f, "PushOK");
					});
					return DialogResult.None;
				}
				if (f is FormRateEntry)
				{
					// Shown again after the store's refusal, then the edit.
					Box(f, entries == 2 ? 0 : 2).Text = entries == 2 ? today.AddDays(21).ToString("d") : "4";
				}
				return Ui.TextOf(f).Contains("Delete this entry?") ? DialogResult.Yes : DialogResult.OK;
			});
			DialogResult r = DialogResult.None;
			ui.Run(() => r = dialog.ShowDialog());
			Assert.Equal(DialogResult.OK, r);
			Assert.True(dialog.IsDirty);
			Assert.Equal("Date|Low|Rate " + 0.03M.ToString("P2") + " 1True", seen[0]);
			Assert.Equal(today.AddDays(11).ToString("d") + " " + 3M.ToString("N2") + " " + 4M.ToString("N2"), seen[1]);
			Assert.Equal(today.AddDays(21).ToString("d") + " 3", seen[2]);
			Assert.Equal(7, ui.Seen.Count);
			Assert.Contains("| The date may not be before " + today.AddDays(11).ToString("d") + " |", ui.Seen[2]);
			Assert.Contains("| There is already an entry on this date |", ui.Seen[3]);
			Assert.Contains("| Delete this entry? |", ui.Seen[6]);
			Assert.Equal("-30:2.5/3.75 20:1/2 21:5.00/4 ", Rows(store, account));
		}

		[Fact]
		public void AnEditTheStoreRefusesThenCancelledLeavesTheEntryAsStored()
		{
			DateTime today = DateTime.Today;
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			Stores.Rate(store, account, today.AddDays(10), "A", 3M, "B", 4M);
			MenuAccount menu = new MenuAccount();
			menu.list.Add(new MenuBand { tag = "A", rmin = 1M, rmax = 5M });
			menu.list.Add(new MenuBand { tag = "B", rmin = 2M, rmax = 6M });
			FormRateAccount dialog = new FormRateAccount(1f, menu, store, account.MyName, account.MyGuid);
			string shown = null;
			int entries = 0;
			Ui ui = new Ui(f =>
			{
				if (f is FormRateAccount)
				{
					f.BeginInvoke((Action)delegate
					{
						Click(f, "PushEdit");
						Click(f, "PushEdit");
						Click(f, "PushClose");
					});
					return DialogResult.None;
				}
				if (f is FormRateEntry && ++entries == 1)
				{
					// Another user takes the new day meanwhile, so the store refuses it; the
					// dialog shown again is cancelled, and the entry is edited once more.
					Box(f, 0).Text = today.AddDays(15).ToString("d");
					Stores.Rate(store, account, today.AddDays(15), "A", 1M, "B", 2M);
					f.BeginInvoke((Action)delegate { Click(f, "PushOK"); });
					return DialogResult.None;
				}
				if (f is FormRateEntry && entries == 3)
					shown = Box(f, 0).Text;
				return f is FormRateEntry ? DialogResult.Cancel : DialogResult.OK;
			});
			ui.Run(() => dialog.ShowDialog());
			Assert.Equal(today.AddDays(10).ToString("d"), shown);
			Assert.Equal(5, ui.Seen.Count);
			Assert.Contains("| There is already an entry on this date |", ui.Seen[2]);
			Assert.False(dialog.IsDirty);
			Assert.Equal("10:3/4 15:1/2 ", Rows(store, account));
		}
	}
}
