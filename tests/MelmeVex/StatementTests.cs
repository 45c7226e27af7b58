/*
 * Builds a statement list of three accounts in memory, writes it out as markup and parses it back,
 * then checks what the parsed list answers: item lookup, the primary account, day indexes and
 * periods, aggregated figures, close events, per-day transactions and the statement year. Item
 * packs day packets into indexed "Day" entries, and Sample puts the accounts together before the
 * round trip, so both list tests work on a list read from text. WithAccountItem is checked apart
 * from the list, on one day packet shared by three account types.
 */
using System;
using System.Collections;
using Library;
using MelmeVex;
using Xunit;
using static Tests.MelmeVex.Stores;

namespace Tests.MelmeVex
{
	/// <summary>
	/// Statement lists as stored text: items by account, their days, and the statement year.
	/// </summary>
	public class StatementTests
	{
		/// <summary>
		/// Opening day shared by every item; each day offset in these tests counts from it.
		/// </summary>
		private static readonly DateTime Open = new DateTime(2024, 1, 1);

		/// <summary>
		/// Each packet in days goes to index i of the "Day" array, so the first argument is day 0;
		/// the ampersand in the name must come back intact after the markup round trip.
		/// </summary>
		private static StatementItem Item(string guid, AccountType type, params Packet[] days)
		{
			Packet data = new Packet();
			for (int i = 0; i < days.Length; i++)
			{
				data["Day", i] = days[i];
			}
			return new StatementItem(guid, type, "A&B " + guid, Open, data);
		}

		/// <summary>
		/// A list of a universal, a loan and a second universal account (the primary one), over
		/// two days, as stored text read back.
		/// </summary>
		private static StatementList Sample()
		{
			StatementList list = new StatementList();
			list.Add(Item("u1", AccountType.Universal, Pack("Date", Open, "_GAV", 10m, "PNet", 3m), Pack("Date", Open.AddDays(1), "PNet", 4m)));
			StatementItem loan = Item("l1", AccountType.Loan, Pack("Date", Open), Pack("Date", Open.AddDays(1), "_LAV", 7m));
			// Day 1 transactions go in out of identity order, 5 then 2, and u2 adds 3, so the
			// merged day list must sort them into 2, 3, 5.
			loan.data.GetPacket("Day", 1)["Transactions", 0] = Pack("TransIdentity", 5L);
			loan.data.GetPacket("Day", 1)["Transactions", 1] = Pack("TransIdentity", 2L);
			list.Add(loan);
			StatementItem u2 = Item("u2", AccountType.Universal, Pack("Date", Open, "_GAV", 20m), Pack("Date", Open.AddDays(1), "PNet", 6m,
				"Close", Pack("Mode", (int)CloseMode.None)));
			u2.data.GetPacket("Day", 1)["Transactions", 0] = Pack("TransIdentity", 3L);
			// This is the item-level Close that GetClose reports; the Close with Mode None sits
			// inside day 1 and is not the one expected.
			u2.data["Close"] = Pack("Mode", (int)CloseMode.Mature, "Date", Open.AddDays(1), "Age", 65);
			list.Add(u2);
			// The year's EOY is Open plus 364; the year's GetPeriod is expected to end a day
			// later, at Open plus 365.
			list.year.SOY["Date"] = Open;
			list.year.EOY["Date"] = Open.AddDays(364);
			// Parsing the list's own markup means every test reads what a stored list holds, not
			// the objects built above.
			return new StatementList(list.MarkupOut());
		}

		[Fact]
		public void ListReadsBackItsItemsAndAnswersForThePrimaryAccount()
		{
			StatementList list = Sample();
			Assert.Equal(3, list.Count);
			Assert.Equal("A&B l1", list[1].name);
			Assert.Equal(AccountType.Loan, list[1].type);
			Assert.Equal(Open, list[1].d_open);
			// Find matches "L1" to guid "l1", so the lookup ignores case and gives item index 1.
			Assert.Equal(1, list.Find("L1"));
			// The primary account is the later universal, u2 at index 2, not u1.
			Assert.Equal(2, list.GetPrimary());
			Assert.Equal(2, list.GetDays());
			// Any time within day 1 maps to day index 1; a date past both stored days gives -1.
			Assert.Equal(1, list.GetIndex(Open.AddDays(1).AddHours(5)));
			Assert.Equal(-1, list.GetIndex(Open.AddDays(7)));
			DateTime from = DateTime.MinValue, through = DateTime.MinValue, to = DateTime.MinValue;
			list.GetPeriod(ref from, ref through, ref to);
			// The list period runs from the first day through the last one and ends the day after:
			// Open, Open+1, Open+2.
			Assert.Equal(new DateTime[] { Open, Open.AddDays(1), Open.AddDays(2) }, new DateTime[] { from, through, to });
			list.year.GetPeriod(ref from, ref through, ref to);
			Assert.Equal(Open.AddDays(365), to);

			// PNet of universal accounts on day 1: Total adds u1's 4 and u2's 6 to make 10, Last
			// takes the later account's 6; _GAV on day 0 over all accounts is 10 + 20 = 30, since
			// the loan has none.
			Assert.Equal(10m, list.GetDecimal(AccountType.Universal, 1, "PNet", ListAggregate.Total));
			Assert.Equal(6m, list.GetDecimal(AccountType.Universal, 1, "PNet", ListAggregate.Last));
			Assert.Equal(30, list.GetInt32(AccountType.All, 0, "_GAV", ListAggregate.Total));

			CloseEvent close = list.GetClose();
			Assert.Equal(CloseMode.Mature, close.mode);
			Assert.Equal(65, close.age);
			Assert.Null(list.GetClose(1));
			Assert.Null(list.GetProject());
			// Truncated markup still builds a list, and GetClose on it gives null instead of
			// throwing.
			Assert.Null(new StatementList("<StatementList><StatementItem").GetClose());
		}

		[Fact]
		public void DayTransactionsComeInIdentityOrderAndTheYearGathersThem()
		{
			StatementList list = Sample();
			// Day 1 gathers the transactions of every account and orders them by TransIdentity:
			// the loan's 5 and 2 and u2's 3 come out as 2, 3, 5.
			ArrayList day = list.TransList(Open.AddDays(1));
			Assert.Equal(new long[] { 2, 3, 5 }, new long[] { ((Packet)day[0]).GetInt64("TransIdentity"),
				((Packet)day[1]).GetInt64("TransIdentity"), ((Packet)day[2]).GetInt64("TransIdentity") });
			Assert.Empty(list.TransList(Open.AddDays(9)));

			// Appends days 0 and 1 to the year; only day 1 has transactions, so the year holds
			// three entries.
			list.year.AppendTrans(list, 0);
			list.year.AppendTrans(list, 1);
			ArrayList year = list.year.TransList();
			Assert.Equal(3, year.Count);
			// The first entry of a day carries the SOD flag along with that day's values, such as
			// the loan's _LAV of 7 and day 1's Date; the entries after it have no SOD.
			Packet first = (Packet)year[0];
			Assert.True(first.GetBoolean("SOD"));
			Assert.Equal(7m, first["_LAV"]);
			Assert.Equal(Open.AddDays(1), first["Date"]);
			Assert.False(((Packet)year[1]).TestValue("SOD"));

			// Reading the markup again shows the appended year is kept; Anniversary then moves SOY
			// to the old EOY date and drops the transaction arrays from both ends.
			StatementList again = new StatementList(list.MarkupOut());
			again.year.Anniversary();
			Assert.Equal(Open.AddDays(364), again.year.SOY.GetDateTime("Date"));
			Assert.False(again.year.SOY.TestArray("Transactions") || again.year.EOY.TestArray("Transactions"));
		}

		[Fact]
		public void AccountItemTakesTheFiguresOfItsTypeAndTheDaysLimits()
		{
			// One day packet holds figures for every type, and each type picks its own: universal
			// reads GAV_ and GSV_, saving reads SAV_ and SSV_, loan reads LAV_ with a surrender of
			// 0; all three read Reserve.
			Packet day = Pack("GAV_", 100m, "GSV_", 90m, "SAV_", 50m, "SSV_", 45m, "LAV_", 30m, "Reserve", 5m,
				"LimitCashier", Pack("FOut", true, "FOutMin", 10m, "FOutMax", 500m));
			WithAccountItem universal = new WithAccountItem(Item("u", AccountType.Universal, day), 0);
			WithAccountItem saving = new WithAccountItem(Item("s", AccountType.Saving, day), 0);
			WithAccountItem loan = new WithAccountItem(Item("l", AccountType.Loan, day), 0);

			Assert.Equal(new decimal[] { 100m, 90m, 5m }, new decimal[] { universal.Balance, universal.Surrender, universal.Reserve });
			Assert.Equal(new decimal[] { 50m, 45m, 5m }, new decimal[] { saving.Balance, saving.Surrender, saving.Reserve });
			Assert.Equal(new decimal[] { 30m, 0m, 5m }, new decimal[] { loan.Balance, loan.Surrender, loan.Reserve });
			Assert.Equal("l", loan.Guid);
			// Only the cashier limit is given, so the admin limit reads as disabled with a zero
			// minimum.
			Assert.True(loan.Cashier.Enabled);
			Assert.Equal(500m, loan.Cashier.AmountMax);
			Assert.False(loan.Admin.Enabled);
			Assert.Equal(0m, loan.Admin.AmountMin);
		}
	}
}
