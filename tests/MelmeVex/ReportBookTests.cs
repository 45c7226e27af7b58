/*
 * Checks how report models group and total store rows that a host appends one at a time. Each test
 * builds rows in a fresh store through the Stores helpers, appends them out of order, then reads
 * back the result's group lists, counts and sums. This pins down the nesting each report uses
 * (currency, then agent, then entry) and the sort keys named in each test's title. Currency names
 * come from the code, and the reservation report keeps two users with the same name in separate
 * groups.
 */
using System;
using System.Linq;
using Library;
using MelmeVex;
using Xunit;
using static Tests.MelmeVex.Stores;

namespace Tests.MelmeVex
{
	/// <summary>
	/// Report models filled from store rows as a host appends them: totals and sorted groups.
	/// </summary>
	public class ReportBookTests
	{
		/// <summary>
		/// Adds a UserProfile row with the given first and last name and company number "N-" plus
		/// the last name. Extra name/value pairs follow these and supply the office fields of the
		/// agent header.
		/// </summary>
		private static TableBasic User(UtilityStore store, string first, string last, params object[] values)
		{
			return Stores.Add(store, "UserProfile", null, new object[] { "NameFirst", first, "NameLast", last, "CompanyNumber", "N-" + last }.Concat(values).ToArray());
		}

		/// <summary>
		/// Adds a Contract row with policy number "P-" plus the identity and a client packet whose
		/// reverse name "Li, Bo" the reports show as client_name. The caller's pairs follow the
		/// basic ones.
		/// </summary>
		private static TableBasic Contract(UtilityStore store, string currency, string product, long identity, params object[] values)
		{
			return Stores.Add(store, "Contract", null, new object[] { "CurrencyCode", currency, "ProductIndex", product, "PolicyIdentity", identity,
				"PolicyNumber", "P-" + identity, "DataPerson", Markup("ClientNameReverse", "Li, Bo") }.Concat(values).ToArray());
		}

		[Fact]
		public void RebateGroupsByCurrencyThenAgentThenProductPolicyAndDate()
		{
			UtilityStore store = Stores.New();
			TableBasic zed = User(store, "Ann", "Zed", "OfficeName", "Main", "OfficeAddress", "1 Elm St", "OfficeCity", "Springfield", "OfficeStateCode", "IL",
				"OfficePhone", "555"), abel = User(store, "Cy", "Abel");
			TableBasic usd_b = Contract(store, "USD", "B", 7), usd_a = Contract(store, "USD", "A", 9), eur = Contract(store, "EUR", "A", 3);
			// The report is headed by Zed's info, yet its agent groups still cover both users.
			ReportRebateResult r = new ReportRebateResult(new ReportMyInfo(zed, 0));
			// Stores a Rebate row under the contract and passes the report a packet of its fields,
			// with DateRebate handed over under the name "Date".
			Action<TableBasic, TableBasic, DateTime, decimal> add = (user, contract, date, amount) =>
			{
				TableBasic rebate = Stores.Add(store, "Rebate", contract, "Type", "Cash", "Name", "Yearly", "DateRebate", date, "Amount", amount);
				r.Append(user, contract, Pack("Type", rebate["Type"].MyData, "Name", rebate["Name"].MyData,
					"Date", rebate["DateRebate"].MyData, "Amount", rebate["Amount"].MyData));
			};
			add(zed, usd_b, new DateTime(2024, 3, 1), 10m);
			// A single appended rebate already makes report 1.
			Assert.Equal(1, r.report);
			add(abel, eur, new DateTime(2024, 2, 1), 5m);
			add(zed, usd_b, new DateTime(2024, 1, 1), 20m);
			add(abel, usd_a, new DateTime(2024, 4, 1), 3m);
			add(zed, usd_a, new DateTime(2024, 5, 1), 1m);

			// Five appends across two currencies and two agents give report 2, and TotalCount
			// counts every appended row.
			Assert.Equal(2, r.report);
			Assert.Equal(5, r.TotalCount);
			// Currencies sort by code, so EUR, appended second, comes first. USD adds 10 + 20 + 3
			// + 1 = 34.
			ReportRebateCurrency e = (ReportRebateCurrency)r.list[0], u = (ReportRebateCurrency)r.list[1];
			Assert.Equal("EUR Euro 5 USD US Dollar 34",
				e.c_code + " " + e.c_name + " " + e.TotalAmount + " " + u.c_code + " " + u.c_name + " " + u.TotalAmount);
			// Agents sort by reverse name: Abel holds the 3, Zed holds 10 + 20 + 1 = 31.
			ReportRebateUser a = (ReportRebateUser)u.list[0], z = (ReportRebateUser)u.list[1];
			Assert.Equal("Abel, Cy 3 Zed, Ann 31", a.agent_name + " " + a.TotalAmount + " " + z.agent_name + " " + z.TotalAmount);
			// The header joins the agent's reverse name, company number and the office fields
			// given to Zed only.
			Assert.Equal("Agent: Zed, Ann - N-Zed - Address: Main, 1 Elm St, Springfield, IL - Phone: 555", z.Text(0));
			string order = String.Empty;
			foreach (ReportRebateContract c in z.list)
			{
				order += c.product_index + c.policy_number + " " + c.date_rebate.Month + " " + c.rebate_amount + " " + c.rebate_type
					+ " " + c.client_name + "; ";
			}
			// Rows sort by product, then policy number, then date. A P-9 comes first, then P-7's
			// January 20 ahead of its March 10, even though March was appended first.
			Assert.Equal("AP-9 5 1 Cash Li, Bo; BP-7 1 20 Cash Li, Bo; BP-7 3 10 Cash Li, Bo; ", order);
		}

		[Fact]
		public void OpenReservationsGroupByAgentThenProductAndIdentityWithSponsorAndExchange()
		{
			UtilityStore store = Stores.New();
			TableBasic zed = User(store, "Ann", "Zed"), abel = User(store, "Cy", "Abel");
			TableBasic sponsor = Stores.Add(store, "Sponsor", null, "SponsorNumber", "S-1", "Node", "Rotary", "Phone", "555", "EMail", "s@x");
			ReportResOpenResult r = new ReportResOpenResult(new ReportMyInfo(zed, 0));
			Func<string, long, string, TableBasic> res = (product, identity, payment) => Stores.Add(store, "Reservation", null,
				"ResIdentity", identity, "ResNumber", "R-" + identity, "DateReserved", new DateTime(2024, 6, (int)identity),
				"DataPerson", Markup("ClientNameReverse", "Li, Bo", "ClientPhone", "777"),
				"DataProduct", Markup("ProductIndex", product, "ProductName", "Plan " + product),
				"DataIn", Markup("CurrencyCode", "USD", "TextAmount", "1,000"), "DataPayment", payment);
			// Passing the sponsor row fills the entry's sponsor fields. Passing null leaves them
			// empty, as R-2 shows below.
			r.Append(zed, res("B", 4, Markup("Amount", 100m, "Net", 95m)), sponsor);
			r.Append(abel, res("A", 9, Markup("Amount", 50m, "Net", 45m)), null);
			// R-2's payment carries an exchange packet, so its c_code and amounts come from that
			// packet (EUR 90/85), while currency stays the USD of DataIn.
			r.Append(zed, res("B", 2, Markup("Amount", 100m, "Net", 95m, "DataExchange", Pack("CodeIn", "EUR", "Amount", 90m, "Net", 85m))), null);
			r.Append(zed, res("A", 7, Markup("Amount", 10m, "Net", 9m)), sponsor);
			// A second user row with the same name as Zed but its own guid.
			TableBasic zed2 = User(store, "Ann", "Zed");
			r.Append(zed2, res("A", 1, Markup("Amount", 1m, "Net", 1m)), null);

			// The list holds three agent groups: zed2's row gets its own group despite the shared
			// name, and the tie places it last.
			Assert.Equal(2, r.report);
			Assert.Equal(5, r.TotalCount);
			ReportResOpenUser a = (ReportResOpenUser)r.list[0], z = (ReportResOpenUser)r.list[1];
			Assert.Equal("Abel, Cy 1 Zed, Ann 3 Zed, Ann 1", a.agent_name + " " + a.TotalCount + " " + z.agent_name + " " + z.TotalCount
				+ " " + ((ReportResOpenUser)r.list[2]).agent_name + " " + ((ReportResOpenUser)r.list[2]).TotalCount);
			Assert.Equal(zed2.MyGuid, ((ReportResOpenUser)r.list[2]).guid);
			// Without office fields, the header is just the reseller's name and company number.
			Assert.Equal("Reseller: Zed, Ann - N-Zed", z.Text(0));
			string order = String.Empty;
			foreach (ReportResOpenRes o in z.list)
			{
				order += o.product_index + o.res_number + " " + o.date_reserved.Day + " " + o.client_name + " " + o.client_phone + " " + o.product_name
					+ " " + o.currency + " " + o.text_amount + " " + o.c_code + " " + o.pay_amount + "/" + o.pay_net
					+ " " + o.sponsor_number + o.sponsor_name + o.sponsor_phone + o.sponsor_email + "; ";
			}
			// Within Zed, entries run by product then identity: A R-7, then B R-2 before B R-4.
			// Each reservation's day equals its identity by construction.
			Assert.Equal("AR-7 7 Li, Bo 777 Plan A USD 1,000 USD 10/9 S-1Rotary555s@x; BR-2 2 Li, Bo 777 Plan B USD 1,000 EUR 90/85 ; "
				+ "BR-4 4 Li, Bo 777 Plan B USD 1,000 USD 100/95 S-1Rotary555s@x; ", order);
		}

		[Fact]
		public void LotteryListsDrawsByIdentityWithPayDetailAndExchange()
		{
			UtilityStore store = Stores.New();
			TableBasic contract = Contract(store, "USD", "L", 1, "ProductName", "Draw",
				"DataPerson", Markup("ClientNameReverse", "Li, Bo", "ClientReverse", "Bo Li"));
			TableBasic account = Stores.Add(store, "Account", contract);
			Stores.Add(store, "TransItem", account, "TransIdentity", 9L, "TransNumber", "T-9", "LotteryNumber", "L-9",
				"Method", 3L, "CardType", "VISA", "CardNumber", "4111-1111-1111-1234", "Amount", 20m, "Net", 18m,
				"DataExchange", Markup("CodeIn", "EUR", "Amount", 19m, "Net", 17m));
			Stores.Add(store, "TransItem", account, "TransIdentity", 5L, "TransNumber", "T-5", "LotteryNumber", "L-5",
				"Method", 1L, "CheckNumber", "C-77", "Amount", 10m, "Net", 9m, "DateCreated", new DateTime(2024, 7, 1));
			Stores.Add(store, "TransItem", account, "TransIdentity", 7L, "TransNumber", "T-7", "Method", 2L, "CheckNumber", "C-8", "Amount", 5m, "Net", 5m);
			// The lottery report is built without a user.
			ReportLotteryResult r = new ReportLotteryResult(new ReportMyInfo());
			// Transactions are appended in the account node's child order; the list is then
			// asserted in identity order 5, 7, 9.
			foreach (BasicNodeData n in Stores.Node(store, account, "TransItem").my_child)
			{
				r.Append(contract, n.my_table);
			}

			Assert.Equal(3, r.TotalCount);
			string order = String.Empty;
			foreach (ReportLotteryTrans t in r.list)
			{
				order += t.trans_number + " " + t.lottery_number + " " + t.policy_number + " " + t.product_name + " " + t.client_name
					+ " " + t.pay_method + ":" + t.pay_detail + " " + t.currency + " " + t.c_code + " " + t.pay_amount + "/" + t.pay_net + "; ";
			}
			// Pay detail follows the method. Method 1 shows its check number, method 2 shows none
			// though it has one, and method 3 masks the card to its last four digits. A missing
			// lottery number leaves the field empty, and T-9's exchange packet turns c_code and
			// amounts into EUR 19/17.
			Assert.Equal("T-5 L-5 P-1 Draw Bo Li 1:C-77 USD USD 10/9; T-7  P-1 Draw Bo Li 2: USD USD 5/5; "
				+ "T-9 L-9 P-1 Draw Bo Li 3:**** **** **** 1234 USD EUR 19/17; ", order);
			Assert.Equal(new DateTime(2024, 7, 1), ((ReportLotteryTrans)r.list[0]).date_created);
		}

		[Fact]
		public void LedgerAddsUpEachCurrencysAccountsAndCountsItsLists()
		{
			UtilityStore store = Stores.New();
			ReportLedgerResult r = new ReportLedgerResult();
			// Each call writes the ledger markup into a TransItem row, or empty text when there
			// are no items. It then reads the text back as a new LedgerList and accumulates that
			// under the currency, so the round trip through the store is part of what is checked.
			Action<string, LedgerItem[]> add = (currency, items) =>
			{
				LedgerList ledger = new LedgerList();
				ledger.list.AddRange(items);
				TableBasic t = Stores.Add(store, "TransItem", null, "Ledger", items.Length > 0 ? ledger.MarkupOut() : String.Empty);
				r.Accumulate(currency, new LedgerList(t["Ledger"].GetString()));
			};
			add("USD", new LedgerItem[] { new LedgerItem("1000", "Cash", "", "", 10m), new LedgerItem("2000", "Fees", "01", "Admin", 5m) });
			add("EUR", new LedgerItem[] { new LedgerItem("1000", "Cash", "", "", 7m) });
			// The lowercase code lands in the EUR group. Its unnumbered "cash" line of 3 merges
			// into the 1000 line of 7, which then shows the name cash and 10.
			add("eur", new LedgerItem[] { new LedgerItem("", "cash", "", "", 3m), new LedgerItem("2000", "Fees", "02", "Post", 2m) });
			// An empty ledger still counts: count is 4 for four calls, and USD's count is 2.
			add("USD", new LedgerItem[0]);

			Assert.Equal(4, r.count);
			string text = String.Empty;
			foreach (ReportLedgerCurrency c in r.list)
			{
				text += c.c_code + " " + c.c_name + " " + c.count + ":";
				foreach (DataNetCommon.MyLedgerItem item in c.my_ledger.list)
				{
					text += " " + item.number + " " + item.name + " " + item.sub_number + " " + item.sub_name + " " + item.amount + ";";
				}
				text += " ";
			}
			// Lines of account 2000 stay apart by sub number. Blank sub fields leave the extra
			// spaces seen in the expected text.
			Assert.Equal("EUR Euro 2: 1000 cash   10; 2000 Fees 02 Post 2; USD US Dollar 2: 1000 Cash   10; 2000 Fees 01 Admin 5; ", text);
		}

		[Fact]
		public void FundingGroupsByAgentThenProductPaidToDateAndIdentity()
		{
			UtilityStore store = Stores.New();
			TableBasic zed = User(store, "Ann", "Zed"), abel = User(store, "Cy", "Abel");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			ReportFundingResult r = new ReportFundingResult(new ReportMyInfo(zed, 0));
			DateTime today = DateTime.Today;
			// A paid-to date ten days back gives days 10.
			r.Append(zed, person, Contract(store, "USD", "B", 1, "DatePaidTo", today.AddDays(-10)));
			// Only the date part counts: days is 3, where the time of day would make it 2 days and
			// 9 hours.
			r.Append(zed, person, Contract(store, "USD", "A", 2, "DatePaidTo", today.AddDays(-3).AddHours(15)));
			r.Append(zed, person, Contract(store, "USD", "A", 3, "DatePaidTo", today.AddDays(-10)));
			Assert.Equal(1, r.report);
			r.Append(abel, person, Contract(store, "USD", "C", 4, "DatePaidTo", today.AddDays(2)));

			Assert.Equal(2, r.report);
			Assert.Equal(4, r.TotalCount);
			ReportFundingUser a = (ReportFundingUser)r.list[0], z = (ReportFundingUser)r.list[1];
			Assert.Equal("Abel, Cy 1 Zed, Ann 3", a.agent_name + " " + a.TotalCount + " " + z.agent_name + " " + z.TotalCount);
			Assert.Equal("Agent: Zed, Ann - N-Zed", z.Text(0));
			// A paid-to date two days ahead gives negative days.
			Assert.Equal(-2, ((ReportFundingContract)a.list[0]).days);
			string order = String.Empty;
			foreach (ReportFundingContract c in z.list)
			{
				order += c.product_index + c.policy_number + " " + c.days + " " + c.client_name + "; ";
			}
			// Product A comes first, its contracts by paid-to date (P-3 ten days back before P-2
			// three days back), then product B.
			Assert.Equal("AP-3 10 Li, Bo; AP-2 3 Li, Bo; BP-1 10 Li, Bo; ", order);
		}
	}
}
