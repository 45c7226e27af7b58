/*
 * Builds accounts with transaction and rebate rows in a new store from Stores.New, reads them back
 * as a transaction stream and checks what the StreamTrans engines Total, AutoDate, Lapse and
 * Cancel report. It then checks what UtilityAccount.Refresh and RefreshContract.Rebate leave on
 * rows. Debit and Credit fill in the fields of an automatic transaction and then append any
 * further name and value pairs a test passes, such as a ledger or a DebitList.
 */
using System;
using System.Collections;
using System.Linq;
using DataNetCommon;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The transaction engines over an account's transaction rows read from a store.
	/// </summary>
	public class EngineTests
	{
		/// <summary>
		/// A fixed start date, so every expected date is exact whatever day the tests run.
		/// </summary>
		private static readonly DateTime Open = new DateTime(2024, 1, 1);

		/// <summary>
		/// A ledger list of one line.
		/// </summary>
		internal static string Ledger(string number, decimal amount)
		{
			// The number and the amount, written by MyConvert.ToString, go into the markup text as
			// given, so callers pass plain account numbers such as "4000".
			return "<LedgerList><LedgerItem Number=\"" + number + "\" Amount=\"" + MyConvert.ToString(amount) + "\" /></LedgerList>";
		}

		/// <summary>
		/// An automatic debit of the action for the period.
		/// </summary>
		internal static TableBasic Debit(UtilityStore store, TableBasic account, ActionDebit action, decimal net, DateTime from, DateTime to, params object[] more)
		{
			// Class 0 marks a debit, where Credit uses 1; the action is stored as a long, and the
			// pairs in more follow the standard ones.
			object[] values = { "Class", 0L, "IsAuto", true, "AutoAction", (long)action, "Net", net, "PeriodDateFrom", from, "PeriodDateTo", to };
			return Stores.Add(store, "TransItem", account, values.Concat(more).ToArray());
		}

		/// <summary>
		/// A credit of the action in the cleared state.
		/// </summary>
		internal static TableBasic Credit(UtilityStore store, TableBasic account, ActionCredit action, decimal net, ClearedState state, params object[] more)
		{
			// Credits carry a cleared state, stored as a long, in place of a billing period.
			object[] values = { "Class", 1L, "IsAuto", true, "AutoAction", (long)action, "Net", net, "ClearedState", (long)state };
			return Stores.Add(store, "TransItem", account, values.Concat(more).ToArray());
		}

		private static ArrayList Trans(UtilityStore store, TableBasic account)
		{
			// The node holds both TransItem and Rebate children, so each engine sees rebate rows
			// among the transactions.
			return StreamTrans.Make(Stores.Node(store, account, "TransItem", "Rebate"));
		}

		[Fact]
		public void TotalKeepsRunningBalanceInTheSenseOfTheAccountClass()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null, "Class", 1L);
			Stores.Add(store, "TransItem", account, "Class", 0L, "Net", 100m, "DateCreated", Open);
			Stores.Add(store, "Rebate", account, "Amount", 9m);
			Stores.Add(store, "TransItem", account, "Class", 1L, "Net", 30m, "ClearedState", 2L, "DateCreated", Open.AddDays(1));
			Stores.Add(store, "TransItem", account, "Class", 1L, "Net", 50m, "ClearedState", 3L, "DateCreated", Open.AddDays(2));
			Stores.Add(store, "TransItem", account, "Class", 0L, "Net", 20m, "DateCreated", Open.AddDays(3));
			// Trace for this credit-class account: the debit of 100 gives 100, the state 2 credit
			// of 30 gives 70, the state 3 credit of 50 leaves 70, and the debit of 20 gives 90.
			// The rebate row is not counted, so Count is 4 for five rows.
			ArrayList s = Trans(store, account);

			Packet p = StreamTrans.Total((long)MyClass.Credit, s);
			Assert.Equal(4, p.GetInt32("Count"));
			Assert.Equal(new object[] { 100m, 70m, 70m, 90m }, p.PullArrayList("Balance").ToArray());
			// Index 2 is the state 3 credit; it still gets its own Date and Balance entry though
			// it moves nothing.
			Assert.Equal(Open.AddDays(2), p["Date", 2]);
			Assert.Equal(90m, p["Total"]);
			// Read in the debit sense, the same stream gives the total with the opposite sign.
			Assert.Equal(-90m, StreamTrans.Total((long)MyClass.Debit, s)["Total"]);
		}

		[Fact]
		public void AutoDatePaysWholeCyclesBeyondTheBilledPeriod()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			Debit(store, account, ActionDebit.Invoice, 100m, Open, Open.AddMonths(3));
			Credit(store, account, ActionCredit.Payment, 80m, ClearedState.Declined);
			Credit(store, account, ActionCredit.Payment, 350m, ClearedState.Ignore);
			ArrayList s = Trans(store, account);

			// The declined 80 counts for nothing and the Ignore-state 350 counts as paid: it
			// covers the 100 invoice and leaves 250, which buys two whole three-month cycles of
			// 100, so the paid date runs to Open plus nine months and the last 50 buys nothing.
			// BillMode 2 is the three-month step that BillingPeriod uses.
			Packet p = StreamTrans.AutoDate(Open.AddHours(9), (long)MyClass.Credit, s);
			Assert.Equal(Open, p["BillDate"]);
			Assert.Equal(2L, p["BillMode"]);
			Assert.Equal(100m, p["BillAmount"]);
			Assert.Equal(Open.AddMonths(3), p["DateBillTo"]);
			Assert.Equal(Open.AddMonths(9), p["DatePaidTo"]);
			// A debit-class account gets an empty packet.
			Assert.True(StreamTrans.AutoDate(Open, (long)MyClass.Debit, s).IsEmpty);

			// A free first invoice, paid: no cycles bought, the period is paid.
			TableBasic free = Stores.Add(store, "Account", null);
			// With a 0 invoice no cycles are bought, and the paid date stops at the end of the
			// billed month.
			Debit(store, free, ActionDebit.Invoice, 0m, Open, Open.AddMonths(1));
			Assert.Equal(Open.AddMonths(1), StreamTrans.AutoDate(Open, (long)MyClass.Credit, Trans(store, free))["DatePaidTo"]);
		}

		[Fact]
		public void AutoDateTakesTheBillOfADebitListAndALapseEndsTheBilledTime()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			DebitList list = new DebitList();
			// The item's date, mode 3 (the one-month step) and 40 come back as the bill, in place
			// of the invoice's terms.
			list.Add(new DebitItem(Open.AddMonths(1), 3, 40m));
			Debit(store, account, ActionDebit.Invoice, 100m, Open, Open.AddMonths(3));
			Debit(store, account, ActionDebit.Reinstate, 40m, Open.AddMonths(4), Open.AddMonths(5), "DebitList", list.MarkupOut());
			Credit(store, account, ActionCredit.Payment, 140m, ClearedState.Approved);
			Debit(store, account, ActionDebit.Lapse, 0m, Open.AddMonths(6), Open.AddMonths(7));

			// The approved 140 covers the invoice and the reinstatement exactly, so the account is
			// paid to month five; the lapse starting at month six ends the billed time there.
			Packet p = StreamTrans.AutoDate(Open, (long)MyClass.Credit, Trans(store, account));
			Assert.Equal(Open.AddMonths(1), p["BillDate"]);
			Assert.Equal(3L, p["BillMode"]);
			Assert.Equal(40m, p["BillAmount"]);
			Assert.Equal(Open.AddMonths(5), p["DatePaidTo"]);
			Assert.Equal(Open.AddMonths(6), p["DateBillTo"]);
		}

		[Fact]
		public void LapseGathersWhatIsOwedSinceTheLastPaidPeriod()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			Debit(store, account, ActionDebit.Invoice, 100m, Open, Open.AddMonths(3), "Ledger", Ledger("4000", 100m));
			Credit(store, account, ActionCredit.Payment, 100m, ClearedState.Ignore);
			Debit(store, account, ActionDebit.Invoice, 100m, Open.AddMonths(3), Open.AddMonths(6), "Ledger", Ledger("4000", 100m));
			Debit(store, account, ActionDebit.Fee, 10m, Open.AddMonths(3), Open.AddMonths(6), "Ledger", Ledger("4100", 10m));
			Credit(store, account, ActionCredit.Payment, 110m, ClearedState.Declined);
			ArrayList s = Trans(store, account);

			// The Ignore-state payment settles the first period and the declined 110 leaves the
			// second period's invoice and fee owed, so the lapse spans months three to six for
			// 110, with one ledger line per account number: 4000 at 100 and 4100 at 10.
			Packet p = StreamTrans.Lapse(Open, (long)MyClass.Credit, s);
			Assert.Equal(Open.AddMonths(3), p["LapseDateFrom"]);
			Assert.Equal(Open.AddMonths(6), p["LapseDateTo"]);
			Assert.Equal(110m, p["LapseAmount"]);
			LedgerList ledger = new LedgerList(p.GetString("LapseLedger"));
			Assert.Equal(2, ledger.Count);
			Assert.Equal(100m, ledger[0].amount);
			Assert.Equal("4100", ledger[1].my_number);
			Assert.True(StreamTrans.Lapse(Open, (long)MyClass.Debit, s).IsEmpty);
		}

		[Fact]
		public void CancelSplitsCoveredDebitsFromThoseLeftToReverse()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			Debit(store, account, ActionDebit.Invoice, 100m, Open, Open.AddMonths(3), "Ledger", Ledger("4000", 100m));
			Credit(store, account, ActionCredit.Payment, 100m, ClearedState.Approved, "Ledger", Ledger("1000", 100m));
			Debit(store, account, ActionDebit.Invoice, 100m, Open.AddMonths(3), Open.AddMonths(6), "Ledger", Ledger("4000", 100m));
			Credit(store, account, ActionCredit.Refund, 20m, ClearedState.Approved, "Ledger", Ledger("1000", 20m));

			// The payment of 100 covers the first invoice, cancelled over months zero to three;
			// the second invoice is left to reverse over months three to six with its 4000 line.
			// The payment and the refund on ledger 1000 add up, so 120 is paid.
			Packet p = StreamTrans.Cancel(Open, (long)MyClass.Credit, Trans(store, account));
			Assert.Equal(100m, p["TotalCancel"]);
			Assert.Equal(100m, p["TotalReverse"]);
			Assert.Equal(120m, p["TotalPaid"]);
			Assert.Equal(120m, new LedgerList(p.GetString("LedgerPaid")).amount);
			Assert.Equal("4000", new LedgerList(p.GetString("LedgerReverse"))[0].my_number);
			Assert.Equal(Open, p["CancelDateFrom"]);
			Assert.Equal(Open.AddMonths(3), p["CancelDateTo"]);
			Assert.Equal(Open.AddMonths(3), p["ReverseDateFrom"]);
			Assert.Equal(Open.AddMonths(6), p["ReverseDateTo"]);
		}

		[Fact]
		public void IsPaidSettlesChargesUpToTheClearingPaymentAndUnsettlesTheRest()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null, "Class", 1L);
			// AutoBillCode values are cast to ActionDebit, so these rows carry billing codes in
			// AutoAction; b starts marked as paid.
			TableBasic a = Debit(store, account, (ActionDebit)AutoBillCode.BillNone, 100m, Open, Open.AddMonths(1));
			TableBasic b = Debit(store, account, (ActionDebit)AutoBillCode.BillMonthly, 50m, Open.AddMonths(1), Open.AddMonths(2),
				"IsPaid", true, "DatePaid", Open.AddMonths(1));
			Debit(store, account, (ActionDebit)AutoBillCode.Summation, -50m, Open, Open);
			// Only the approved payment, cleared on day 40, settles a; the pending one from day 20
			// is not used. b loses its paid mark and its date.
			Credit(store, account, ActionCredit.Payment, 100m, ClearedState.Pending, "DateCleared", Open.AddDays(20));
			Credit(store, account, ActionCredit.Payment, 100m, ClearedState.Approved, "DateCleared", Open.AddDays(40));

			UtilityAccount.Refresh(Stores.Node(store, account, "TransItem"), store);
			// The rows are read again, so the assertions see what Refresh stored.
			store.Read(a);
			store.Read(b);
			Assert.True(a["IsPaid"].GetBoolean());
			Assert.Equal(Open.AddDays(40), a["DatePaid"].MyData);
			Assert.False(b["IsPaid"].GetBoolean());
			Assert.True(b["DatePaid"].IsNull);
		}

		[Fact]
		public void RebateDateIsTheLastAutomaticRebateInListOrder()
		{
			UtilityStore store = Stores.New();
			// The March automatic rebate comes first, then an Account child, then the February
			// automatic rebate and a manual one in June. The date taken is the last automatic
			// rebate in list order, February, even though March is later, and its time of day is
			// dropped.
			TableBasic contract = Stores.Add(store, "Contract", null, "DateOpened", Open.AddHours(10));
			Stores.Add(store, "Rebate", contract, "IsAuto", true, "DateRebate", new DateTime(2024, 3, 5, 14, 30, 0));
			Stores.Add(store, "Account", contract);
			Stores.Add(store, "Rebate", contract, "IsAuto", true, "DateRebate", new DateTime(2024, 2, 1, 8, 15, 0));
			Stores.Add(store, "Rebate", contract, "DateRebate", new DateTime(2024, 6, 1));
			TableBasic bare = Stores.Add(store, "Contract", null, "DateOpened", Open.AddHours(10));

			Assert.True(RefreshContract.Rebate(Stores.Node(store, contract, "Rebate", "Account")));
			store.Update(contract, null);
			Assert.Equal(new DateTime(2024, 2, 1), contract["DateRebate"].MyData);
			// With no rebates the date is DateOpened without its ten hours; bare is checked
			// without Update, so Rebate sets it on the row itself.
			Assert.True(RefreshContract.Rebate(Stores.Node(store, bare, "Rebate")));
			Assert.Equal(Open, bare["DateRebate"].MyData);
		}
	}
}
