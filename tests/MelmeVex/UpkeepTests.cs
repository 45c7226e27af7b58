/*
 * Sets up contracts in a new store with accounts, transaction rows and statements, runs
 * UtilityContract.Refresh or Reflect over the contract's tree, then reads rows again from the
 * store to check the figures written back. Tree hands over the contract with its live Account and
 * TransItem rows at every level, in the order they were added. Refresh works out totals, paid
 * flags, billing and paid-to dates and sponsor stats from transactions and automatic statements.
 * Reflect copies a statement list's last-day loan figures, and its close or projected events, onto
 * the account and contract rows.
 */
using System;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// A contract's stored figures rewritten from its accounts, transactions and statements.
	/// </summary>
	public class UpkeepTests
	{
		private static readonly DateTime Open = new DateTime(2024, 1, 1);

		/// <summary>
		/// Every child schema shares the same child list, so the tree reaches transaction rows
		/// under each account; only rows with IsDeleted = 0 come in.
		/// </summary>
		private static BasicNodeData Tree(UtilityStore store, TableBasic contract)
		{
			return Stores.Node(store, contract, "Account", "TransItem");
		}

		[Fact]
		public void RefreshWritesAccountAndCreditContractFigures()
		{
			UtilityStore store = Stores.New();
			TableBasic contract = Stores.Add(store, "Contract", null, "Class", 1L, "DateOpened", Open);
			TableBasic term = Stores.Add(store, "Account", contract, "Type", (long)AccountType.Term, "Class", 1L);
			// A 100 invoice on the term account billing from Open through three months; the
			// approved 350 payment after it covers more than that.
			TableBasic invoice = EngineTests.Debit(store, term, ActionDebit.Invoice, 100m, Open, Open.AddMonths(3));
			EngineTests.Credit(store, term, ActionCredit.Payment, 350m, ClearedState.Approved,
				"DateCleared", Open.AddDays(20), "SponsorNumber", "S-7", "CashierName", "Di");
			TableBasic universal = Stores.Add(store, "Account", contract, "Type", (long)AccountType.Universal, "Class", 1L);
			EngineTests.Credit(store, universal, ActionCredit.Payment, 5m, ClearedState.Ignore, "SponsorNumber", "S-9");

			UtilityContract.Refresh(Tree(store, contract), store);
			invoice = Stores.Reread(store, invoice);
			Assert.True(invoice["IsPaid"].GetBoolean());
			// The invoice is marked paid on the payment's DateCleared.
			Assert.Equal(Open.AddDays(20), invoice["DatePaid"].MyData);
			term = Stores.Reread(store, term);
			// Term total is debits less credits, 100 - 350 = -250; the universal account's
			// Ignore-cleared 5 leaves the contract total at -250 too.
			Assert.Equal(-250m, term["Total"].MyData);
			Assert.Contains("SponsorNumber=\"S-7\"", term["Stats"].GetString());
			Assert.Contains("SponsorNumber=\"S-9\"", Stores.Reread(store, universal)["Stats"].GetString());
			contract = Stores.Reread(store, contract);
			Assert.True(contract["HasSponsor"].GetBoolean());
			// LastSponsor takes S-7 from the approved payment, not S-9 from the ignored one,
			// though each account's own stats record its sponsor.
			Assert.Contains("<LastSponsor TransNumber=\"\" SponsorNumber=\"S-7\"", contract["Stats"].GetString());
			Assert.Equal(-250m, contract["Total"].MyData);
			// Bill date, amount and bill-to end come from the invoice; BillMode reads 2.
			Assert.Equal(Open, contract["BillDate"].MyData);
			Assert.Equal(2L, contract["BillMode"].MyData);
			Assert.Equal(100m, contract["BillAmount"].MyData);
			Assert.Equal(Open.AddMonths(3), contract["DateBillTo"].MyData);
			// The 350 paid carries paid-to nine months past Open, beyond the invoice's three-month
			// bill-to.
			Assert.Equal(Open.AddMonths(9), contract["DatePaidTo"].MyData);
		}

		[Fact]
		public void RefreshMovesADebitContractsBillToPastItsLastAutomaticStatement()
		{
			UtilityStore store = Stores.New();
			// A Class 0 contract, opened two weeks after Open.
			TableBasic contract = Stores.Add(store, "Contract", null, "Class", 0L, "DateOpened", Open.AddDays(14));
			TableBasic universal = Stores.Add(store, "Account", contract, "Type", (long)AccountType.Universal);
			// Two automatic statements end the second and third months and the manual one for the
			// fourth is passed over, so DateBillTo lands on the day after the last automatic
			// statement's period end.
			Statement(store, universal, true, new DateTime(2024, 1, 31), new DateTime(2024, 2, 29));
			Statement(store, universal, true, new DateTime(2024, 3, 31));
			Statement(store, universal, false, new DateTime(2024, 4, 30));

			UtilityContract.Refresh(Tree(store, contract), store);
			contract = Stores.Reread(store, contract);
			Assert.Equal(new DateTime(2024, 4, 1), contract["DateBillTo"].MyData);
			Assert.False(contract["HasSponsor"].GetBoolean());
			// No transaction names a sponsor, so HasSponsor is false and Stats stays empty.
			Assert.Equal("", contract["Stats"].MyData);
		}

		/// <summary>
		/// Writes a statement TransItem under the account: each date becomes a Day packet, and the
		/// period runs from the first date to the last; days must hold at least one date or days[0]
		/// throws.
		/// </summary>
		private static void Statement(UtilityStore store, TableBasic account, bool auto, params DateTime[] days)
		{
			Packet p = new Packet();
			for (int i = 0; i < days.Length; i++)
			{
				Packet day = new Packet();
				day["Date"] = days[i];
				p["Day", i] = day;
			}
			Stores.Add(store, "TransItem", account, "Class", 0L, "IsAuto", auto, "AutoAction", (long)ActionDebit.Statement,
				"PeriodDateFrom", days[0], "PeriodDateTo", days[days.Length - 1], "DataStatement", "<Packet>" + p.MarkupOut(false) + "</Packet>");
		}

		/// <summary>
		/// Like the StatementTests helper, but the name is the account type's text.
		/// </summary>
		private static StatementItem Item(string guid, AccountType type, params Packet[] days)
		{
			Packet data = new Packet();
			for (int i = 0; i < days.Length; i++)
			{
				data["Day", i] = days[i];
			}
			return new StatementItem(guid, type, type.ToString(), Open, data);
		}

		/// <summary>
		/// Packs a close event with only mode and date set, through CloseEvent.Push, in the layout
		/// the statement list reads back.
		/// </summary>
		private static Packet Event(CloseMode mode, DateTime date)
		{
			CloseEvent e = new CloseEvent();
			e.mode = mode;
			e.date = date;
			Packet p = new Packet();
			e.Push(p);
			return p;
		}

		[Fact]
		public void ReflectWritesTheLoansStatementFiguresAndTheLapseDate()
		{
			UtilityStore store = Stores.New();
			TableBasic contract = Stores.Add(store, "Contract", null, "DateOpened", Open);
			TableBasic loan = Stores.Add(store, "Account", contract, "Type", (long)AccountType.Loan);
			// The loan's last day points to this row by guid through GFixed, and Reflect copies
			// its DataFixed onto the loan.
			TableBasic fixd = Stores.Add(store, "TransItem", loan, "DataFixed", "<Packet><Value Name=\"Rate\">5</Value></Packet>");
			// A second loan with due figures but no days; Reflect resets it to a DueBalance of 0
			// and a null DueDate.
			TableBasic idle = Stores.Add(store, "Account", contract, "Type", (long)AccountType.Loan,
				"DueBalance", 5m, "DueDate", Open);
			Packet last = new Packet();
			last["Date"] = new DateTime(2024, 6, 30);
			// Paid-to has a time of day; the loan row gets the date alone.
			last["DatePaidTo"] = new DateTime(2024, 5, 31, 10, 0, 0);
			// Figures are rounded to cents: 1234.567 becomes DueBalance 1234.57 and 80.004 becomes
			// DuePayment 80.
			last["LAV_"] = 1234.567m;
			last["DTotal"] = 80.004m;
			last["GFixed"] = fixd.MyGuid;
			StatementList list = new StatementList();
			// This universal has an empty guid and matches no row; its Lapse close still sets the
			// contract's DatePaidTo.
			StatementItem u = Item("", AccountType.Universal, new Packet());
			u.data["Close"] = Event(CloseMode.Lapse, new DateTime(2024, 7, 15));
			list.Add(u);
			list.Add(Item(loan.MyGuid, AccountType.Loan, new Packet(), last));
			list.Add(Item(idle.MyGuid, AccountType.Loan));

			// Reflect gets the list as parsed from markup, as a stored statement reads.
			UtilityContract.Reflect(Tree(store, contract), store, new StatementList(list.MarkupOut()));
			loan = Stores.Reread(store, loan);
			Assert.Equal(new DateTime(2024, 5, 31), loan["DatePaidTo"].MyData);
			Assert.Equal(new DateTime(2024, 6, 30), loan["DueDate"].MyData);
			Assert.Equal(1234.57m, loan["DueBalance"].MyData);
			Assert.Equal(80m, loan["DuePayment"].MyData);
			Assert.Equal(fixd["DataFixed"].MyData, loan["DataFixed"].MyData);
			idle = Stores.Reread(store, idle);
			Assert.Equal(0m, idle["DueBalance"].MyData);
			Assert.True(idle["DueDate"].IsNull);
			contract = Stores.Reread(store, contract);
			Assert.Equal(new DateTime(2024, 7, 15), contract["DatePaidTo"].MyData);
			// Stats records the loan payment with the paid-to date at midnight and the amount at
			// two decimals.
			Assert.Equal("<Stats><LoanPayment Date=\"2024-05-31 00:00:00\" Amount=\"80.00\" /></Stats>", contract["Stats"].MyData);
		}

		[Fact]
		public void ReflectClearsPaidToUnlessTheCloseIsALapseAndRefreshFillsItAgain()
		{
			UtilityStore store = Stores.New();
			TableBasic contract = Stores.Add(store, "Contract", null, "Class", 1L, "DateOpened", Open,
				"DatePaidTo", Open.AddMonths(2));
			StatementItem u = Item("", AccountType.Universal);
			// Only a projected Lapse event at first, and Reflect takes its date for DatePaidTo.
			u.data["Project"] = Event(CloseMode.Lapse, new DateTime(2024, 9, 30));
			StatementList list = new StatementList();
			list.Add(u);

			UtilityContract.Reflect(Tree(store, contract), store, list);
			Assert.Equal(new DateTime(2024, 9, 30), Stores.Reread(store, contract)["DatePaidTo"].MyData);
			// A Close of mode Mature makes Reflect clear DatePaidTo, though the Lapse projection
			// is still there.
			u.data["Close"] = Event(CloseMode.Mature, new DateTime(2024, 8, 31));
			UtilityContract.Reflect(Tree(store, contract), store, list);
			contract = Stores.Reread(store, contract);
			Assert.True(contract["DatePaidTo"].IsNull);

			// Refresh fills DatePaidTo again; with no transactions it comes back as DateOpened.
			UtilityContract.Refresh(Tree(store, contract), store);
			Assert.Equal(Open, Stores.Reread(store, contract)["DatePaidTo"].MyData);
		}
	}
}
