using System;
using System.Collections;
using System.Windows.Forms;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The Yes/No dialogs that list what is about to happen with its total: payments taken by the
	/// cashier, and the accounts of a contract to surrender. Run in a folder of their own, where
	/// they keep their places.
	/// </summary>
	public class DialogConfirmTests : Dialogs
	{
		/// <summary>
		/// Shows the dialog as a host does, reads its grid up to the first empty row (cells 1 to 6
		/// joined by "|") and presses a button.
		/// </summary>
		private static DialogResult Show(Form dialog, string push, ArrayList rows)
		{
			DialogResult r = DialogResult.None;
			new Ui(f =>
			{
				CtrlLedger grid = Find<CtrlLedger>(f, "GridList");
				for (int y = 1; ; y++)
				{
					string row = String.Join("|", grid[1, y], grid[2, y], grid[3, y], grid[4, y], grid[5, y], grid[6, y]);
					if (row == "|||||") break;
					rows.Add(row);
				}
				Click(f, push);
				return f.DialogResult;
			}).Run(() => r = dialog.ShowDialog());
			return r;
		}

		[Fact]
		public void PayConfirmListsEachPaymentUnderItsTypeWithTheirTotal()
		{
			DateTime open = new DateTime(2021, 5, 1);
			ArrayList items = new ArrayList();
			items.Add(new PayConfirmItem(AccountType.Universal, "Main", open, 1250.5m));
			items.Add(new PayConfirmItem(AccountType.Loan, "Repay", new DateTime(0), 49.99m));
			items.Add(new PayConfirmItem((AccountType)7, "Refund", open, -100m));
			ArrayList rows = new ArrayList();
			Assert.Equal(DialogResult.Yes, Show(new FormCashierPayConfirm(1f, Dollars(), items), "PushYes", rows));
			string d = open.ToString("d");
			Assert.Equal(new string[]
			{
				"Type|Name|Opened|Amount||",
				"Universal Life|Main|" + d + "|$1,250.50||",
				"Loan|Repay||$49.99||",
				"|Refund|" + d + "|($100.00)||",
				"Total|||$1,200.49||"
			}, rows.ToArray());
		}

		private static Packet Day(DateTime date, params object[] values)
		{
			Packet p = Stores.Pack(values);
			p["Date"] = date;
			return p;
		}

		/// <summary>
		/// An account whose statement has yesterday (every figure 1) and today.
		/// </summary>
		private static StatementItem Account(AccountType type, string name, params object[] today)
		{
			Packet data = new Packet();
			data["Day", 0] = Day(DateTime.Today.AddDays(-1), "GAV_", 1m, "GSV_", 1m, "SAV_", 1m, "SSV_", 1m, "LAV_", 1m, "Reserve", 1m);
			data["Day", 1] = Day(DateTime.Today, today);
			return new StatementItem(name, type, name, new DateTime(2020, 3, 15), data);
		}

		/// <summary>
		/// The list as the host keeps it, stored as text and read back.
		/// </summary>
		private static StatementList Statements(params StatementItem[] items)
		{
			StatementList list = new StatementList();
			foreach (StatementItem item in items)
			{
				list.Add(item);
			}
			return new StatementList(list.MarkupOut());
		}

		[Fact]
		public void SurrenderListsTodaysBalanceSurrenderValueAndUncashedChecksOfEachAccount()
		{
			StatementList list = Statements(
				Account(AccountType.Universal, "UL", "GAV_", 1200m, "GSV_", 1000m, "Reserve", 40m),
				Account(AccountType.Saving, "Save", "SAV_", 500m, "SSV_", 480m),
				Account(AccountType.Loan, "Owed", "LAV_", 250m, "Reserve", 5m),
				Account(AccountType.Term, "Cover"));
			ArrayList rows = new ArrayList();
			Assert.Equal(DialogResult.No, Show(new FormAdminSurrender(1f, Dollars(), list), "PushNo", rows));
			string d = new DateTime(2020, 3, 15).ToString("d");
			Assert.Equal(new string[]
			{
				"||||Surrender|Outstanding",
				"Type|Name|Opened|Balance|Value|Checks",
				"Universal Life|UL|" + d + "|$1,200.00|$1,000.00|$40.00",
				"Savings|Save|" + d + "|$500.00|$480.00|",
				"Loan|Owed|" + d + "|$250.00|($250.00)|$5.00",
				"Term|Cover|" + d + "|||",
				"Total||||$1,230.00|"
			}, rows.ToArray());
		}

		[Fact]
		public void SurrenderTotalIsNeverBelowZeroAndAnEmptyLoanTakesNothing()
		{
			StatementList list = Statements(
				Account(AccountType.Universal, "UL", "GAV_", 150m, "GSV_", 100m),
				Account(AccountType.Loan, "Big", "LAV_", 300m),
				Account(AccountType.Loan, "Paid", "LAV_", 0m));
			ArrayList rows = new ArrayList();
			Show(new FormAdminSurrender(1f, Dollars(), list), "PushYes", rows);
			string d = new DateTime(2020, 3, 15).ToString("d");
			Assert.Equal("Loan|Paid|" + d + "|$0.00||", rows[4]);
			Assert.Equal("Total||||$0.00|", rows[5]);
		}

		[Fact]
		public void SurrenderOnADayWithoutStatementShowsNoValues()
		{
			StatementItem item = Account(AccountType.Universal, "UL", "GAV_", 150m, "GSV_", 100m);
			item.data.GetPacket("Day", 1)["Date"] = DateTime.Today.AddDays(1);
			ArrayList rows = new ArrayList();
			Show(new FormAdminSurrender(1f, Dollars(), Statements(item)), "PushNo", rows);
			Assert.Equal("Universal Life|UL|" + new DateTime(2020, 3, 15).ToString("d") + "|$0.00|$0.00|", rows[2]);
			Assert.Equal("Total||||$0.00|", rows[3]);
		}
	}
}
