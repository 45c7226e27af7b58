/*
 * Builds rows in an in-memory store through the Stores helpers, feeds them to each report result's
 * Append, and checks the tree the result builds. That tree is currency groups sorted by code, then
 * agent or cashier groups, then items, with totals summed at each level. A ReportMyInfo made from
 * the viewing profile is passed to most results and decides which rows count as the viewer's own.
 * Where the tests check it, report is 1 after only the viewer's rows and 2 once another person's
 * rows have been appended. Codes reads the currency codes from any report's group list, so every
 * test checks group order the same way.
 */
using System;
using System.Collections;
using System.Linq;
using Library;
using MelmeVex;
using Xunit;
using static Tests.MelmeVex.Stores;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The report models over rows read from a store: totals, and groups sorted by currency, then
	/// by agent or cashier, then by item; and whose rows they are.
	/// </summary>
	public class ReportTests
	{
		/// <summary>
		/// Two fixed, distinct dates, so each assertion can tell which source column a report field
		/// was filled from.
		/// </summary>
		private static readonly DateTime D1 = new DateTime(2024, 3, 1);
		private static readonly DateTime D2 = new DateTime(2024, 4, 1);

		/// <summary>
		/// Adds a parentless Contract row carrying the currency, product index, a policy number
		/// built from the product, and the client's reversed name inside DataPerson. The reports
		/// group rows by this currency unless a row brings its own exchange currency, and some of
		/// them order items by this product index.
		/// </summary>
		private static TableBasic Contract(UtilityStore store, string currency, string product, string client)
		{
			return Stores.Add(store, "Contract", null, "CurrencyCode", currency, "ProductIndex", product, "PolicyNumber", "P-" + product,
				"DataPerson", Markup("ClientNameReverse", client));
		}

		/// <summary>
		/// The currency codes of a report's groups, in their order.
		/// </summary>
		internal static string[] Codes(ArrayList list)
		{
			// Reflection is used because each report has its own group type, and these types share
			// only the public field c_code. If an element lacks that field, GetField returns null
			// and GetValue then throws.
			return list.Cast<object>().Select(o => (string)o.GetType().GetField("c_code").GetValue(o)).ToArray();
		}

		[Fact]
		public void MyInfoMatchesByNumberElseByNameAndCashierListLeavesOutOthers()
		{
			UtilityStore store = Stores.New();
			TableBasic profile = Profile(store, "A-1", "Al", "Ames");
			// The expected display name is the profile's last name, a comma, then the first name.
			ReportMyInfo me = new ReportMyInfo(profile, 0);
			Assert.Equal("Ames, Al", me.my_name);
			// A matching agent number wins regardless of case or name, and a different non-empty
			// number fails even when the name matches. Only an empty number falls back to a
			// case-insensitive name match.
			Assert.True(me.IsMatch("a-1", "Zed"));
			Assert.False(me.IsMatch("B-2", "Ames, Al"));
			Assert.True(me.IsMatch("", "AMES, AL"));
			// An Alias row parented to the profile takes its signature from Node. As the next
			// check shows, it matches on name even when a different number is given.
			ReportMyInfo alias = new ReportMyInfo(Stores.Add(store, "Alias", profile, "NameFirst", "Al", "NameLast", "Ames", "Node", "sig"), 0);
			Assert.Equal("sig", alias.my_sig);
			Assert.True(alias.IsMatch("B-2", "ames, al"));
			// A plain Person row is expected to match nothing, even with the profile's number and
			// its own name.
			ReportMyInfo person = new ReportMyInfo(Stores.Add(store, "Person", null, "NameFirst", "Al", "NameLast", "Ames"), 0);
			Assert.False(person.IsMatch("A-1", "Ames, Al"));

			ReportCashierList cashiers = new ReportCashierList();
			// An empty cashier list filters nothing, so Contains is true for any guid and name.
			Assert.True(cashiers.Contains("any", "Zed"));
			cashiers.list.Add(new ReportCashierItem(profile));
			// Once the list is filled, guids compare without regard to case. A different non-empty
			// guid is rejected even if the name matches, while an empty guid falls back to a
			// case-insensitive name.
			Assert.True(cashiers.Contains(profile.MyGuid.ToUpper(), "Zed"));
			Assert.False(cashiers.Contains("other", "Ames, Al"));
			Assert.True(cashiers.Contains("", "ames, al"));
			Assert.False(cashiers.Contains("", "Zed"));
		}

		[Fact]
		public void PaymentsGroupByCurrencyTakenThenCashierThenKind()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "", "Ann", "Cash");
			// The viewing cashier has an empty agent number, so rows below that carry only a name
			// are tied to this cashier by name.
			ReportPayResult r = new ReportPayResult(new ReportMyInfo(me, 0));
			TableBasic contract = Contract(store, "USD", "B", "Li, Bo");
			TableBasic account = Stores.Add(store, "Account", contract, "Type", 1L);
			// A cash payment of 100 in the contract's USD. The totals use Amount, not the net of
			// 90, as the later 80 shows.
			r.Append(PayEventType.TransactionPayment, null, null, contract, account, Stores.Add(store, "TransItem", account,
				"TransIdentity", 7L, "Amount", 100m, "Net", 90m, "CashierGuid", me.MyGuid, "CashierName", "Cash, Ann"));
			// A check payment whose DataExchange names EUR. It is filed under EUR with the
			// exchanged amount of 36, not the contract's USD amount of 40.
			r.Append(PayEventType.TransactionPayment, null, null, contract, account, Stores.Add(store, "TransItem", account,
				"TransIdentity", 5L, "Method", 1L, "CheckNumber", "C-12", "Amount", 40m, "CashierGuid", me.MyGuid,
				"DataExchange", Markup("CodeIn", "EUR", "Amount", 36m, "Net", 36m)));
			// Both rows so far are the viewer's own, and report reads 1.
			Assert.Equal(1, r.report);
			// A card payment of 50 by another cashier, shared by the three reservation rows below;
			// those rows differ only in identity and refund data.
			string payment = Markup("MyGuid", "G-Zed", "MyNameReverse", "Zed, Bo", "Method", 3, "CardType", "VISA", "CardNumber", "4111111111111111", "Amount", 50m);
			object[] res = { "DataPerson", Markup("ClientNameReverse", "Ng, Di"), "DataProduct", Markup("ProductIndex", "A"),
				"DataIn", Markup("CurrencyCode", "USD"), "DataPayment", payment };
			r.Append(PayEventType.ReservationPayment, null, Stores.Add(store, "Reservation", null, res.Concat(new object[] { "ResIdentity", 3L }).ToArray()), null, null, null);
			// This refund names the cashier only by a lower-case reversed name. It still lands in
			// the viewer's group and subtracts its 20 from USD.
			r.Append(PayEventType.ReservationRefund, null, Stores.Add(store, "Reservation", null, res.Concat(new object[] { "ResIdentity", 4L,
				"DataRefund", Markup("MyNameReverse", "cash, ann", "Amount", 20m) }).ToArray()), null, null, null);
			// This refund's exchange takes 9 out of EUR: 36 minus 9 gives the EUR total of 27.
			r.Append(PayEventType.ReservationRefund, null, Stores.Add(store, "Reservation", null, res.Concat(new object[] { "ResIdentity", 6L,
				"DataRefund", Markup("MyNameReverse", "cash, ann", "Amount", 10m, "DataExchange", Pack("CodeIn", "EUR", "Amount", 9m, "Net", 9m)) }).ToArray()), null, null, null);
			// A group payment with a lower-case currency and cashier guid still joins the USD
			// group and the other cashier's group. Its two MemberItem elements become the client
			// name "2 Members".
			r.Append(PayEventType.GroupPayment, Stores.Add(store, "GroupPayment", null, "CurrencyCode", "usd", "CashierGuid", "g-zed",
				"CashierName", "Zed, Bo", "Amount", 200m, "MemberList", "<MemberList><MemberItem/><MemberItem/></MemberList>"), null, null, null, null);

			// The other cashier's rows raise report to 2, and TotalCount counts all six appended
			// rows across groups.
			Assert.Equal(2, r.report);
			Assert.Equal(6, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			ReportPayCurrency usd = (ReportPayCurrency)r.list[1];
			Assert.Equal(27m, ((ReportPayCurrency)r.list[0]).TotalAmount);
			// The USD total is 100 cash plus 50 card plus 200 group, minus the 20 refund: 330.
			Assert.Equal(330m, usd.TotalAmount);
			ReportPayCashier ann = (ReportPayCashier)usd.list[0], zed = (ReportPayCashier)usd.list[1];
			Assert.Equal("Cash, Ann", ann.the_name);
			// TotalMethod is indexed by the row's Method. The viewer has 100 minus 20 in slot 0,
			// and the EUR check is absent here. The other cashier has the group's 200 in slot 0
			// and the card's 50 in slot 3.
			Assert.Equal(new[] { 80m, 0m, 0m, 0m }, ann.TotalMethod);
			Assert.Equal(new[] { 200m, 0m, 0m, 50m }, zed.TotalMethod);
			// Within a cashier, the refund is expected before the transaction payment.
			Assert.Equal(new[] { PayEventType.ReservationRefund, PayEventType.TransactionPayment }, ann.list.Cast<ReportPayEvent>().Select(e => e.event_type).ToArray());
			Assert.Equal(new[] { "2 Members", "Ng, Di" }, zed.list.Cast<ReportPayEvent>().Select(e => e.client_name));
			// The card number is masked to its last four digits, in groups of four.
			Assert.Equal("**** **** **** 1111", ((ReportPayEvent)zed.list[1]).pay_detail);
		}

		[Fact]
		public void CommissionsGroupByCurrencyThenAgentNumberOrName()
		{
			UtilityStore store = Stores.New();
			// The viewer has agent number A-1, so rows given that number, in any case, belong to
			// this agent.
			ReportCommResult r = new ReportCommResult(new ReportMyInfo(Profile(store, "A-1", "Al", "Ames"), 0));
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			TableBasic contract = Contract(store, "USD", "B", "Li, Bo");
			TableBasic invoice = Stores.Add(store, "TransItem", contract, "TransIdentity", 9L, "DateCreated", D1, "IsPaid", true, "DatePaid", D2);
			// The last two arguments are tax and net, and gross is their sum: here 10 plus 90.
			r.Append(null, person, contract, invoice, "A-1", "Ames, Al", 10m, 90m);
			Assert.Equal(1, r.report);
			// A Class 1 row with a lower-case number and no name still joins the same agent,
			// adding 1 and 9. The agent totals become gross 110, tax 11 and net 99.
			r.Append(null, person, contract, Stores.Add(store, "TransItem", contract, "TransIdentity", 4L, "Class", 1L,
				"DateCreated", D1, "ClearedState", 2L, "DateCleared", D2), "a-1", "", 1m, 9m);
			// A reservation with no contract gets its currency from the exchange inside
			// DataPayment. It therefore opens the EUR group, under an agent named only by name.
			r.Append(Stores.Add(store, "Reservation", null, "ResIdentity", 2L, "DataPerson", Markup("ClientNameReverse", "Ng, Di"),
				"DataProduct", Markup("ProductIndex", "A"), "DataIn", Markup("CurrencyCode", "USD"),
				"DataPayment", Markup("ClearedState", 3, "DateCleared", D2, "DataExchange", Pack("CodeIn", "EUR"))), null, null, null, "", "Bee, Cy", 0m, 50m);
			// The same agent name in lower case, filed under USD. The USD group keeps this row's
			// spelling, while the EUR group was opened with the capitalised one.
			r.Append(null, person, contract, invoice, "", "bee, cy", 2m, 18m);

			Assert.Equal(2, r.report);
			Assert.Equal(4, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			// The path into the tree is currency group, then agent, then item.
			ReportCommItem res = (ReportCommItem)((ReportCommAgent)((ReportCommCurrency)r.list[0]).list[0]).list[0];
			Assert.Equal(new object[] { "Ng, Di", 2L, D2, 50m }, new object[] { res.client_name, res.res_identity, res.date_cleared, res.comm_gross });
			ReportCommCurrency usd = (ReportCommCurrency)r.list[1];
			Assert.Equal(new[] { "Ames, Al", "bee, cy" }, usd.list.Cast<ReportCommAgent>().Select(a => a.agent_name));
			ReportCommAgent ames = (ReportCommAgent)usd.list[0];
			Assert.Equal(new[] { 110m, 11m, 99m }, new[] { ames.comm_gross, ames.comm_tax, ames.comm_net });
			// The Class 1 row with identity 4 comes first; it reads DateCreated as date received
			// and DateCleared as date cleared. The invoice row reads DateCreated as invoiced and
			// DatePaid as paid. Each row leaves the other kind's dates at zero.
			ReportCommItem paid = (ReportCommItem)ames.list[0], invoiced = (ReportCommItem)ames.list[1];
			Assert.Equal(new[] { D1, D2, new DateTime(0) }, new[] { paid.date_received, paid.date_cleared, paid.date_invoiced });
			Assert.Equal(new[] { D1, D2, new DateTime(0) }, new[] { invoiced.date_invoiced, invoiced.date_paid, invoiced.date_received });
			Assert.Equal("Li, Bo", invoiced.client_name);
		}

		private static TableBasic Service(UtilityStore store, TableBasic contract, string form, decimal amount, DateTime date)
		{
			// An amount of 0 leaves FormData empty rather than writing a zero loan, which the EUR
			// case uses to show a blank form adds nothing.
			string data = amount == 0 ? "" : "<FormData><LoanAmount Value=\"" + amount + "\"/><LoanMonths Value=\"12\"/><LoanPayment Value=\"90\"/></FormData>";
			return Stores.Add(store, "ServiceForm", contract, "FormName", form, "FormTitle", "Cash loan", "FormData", data, "DateCreated", date);
		}

		[Fact]
		public void LoansAskedForGroupByCurrencyThenAgentThenDate()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			ReportLoanInResult r = new ReportLoanInResult(new ReportMyInfo(me, 0));
			TableBasic usd = Contract(store, "USD", "B", "Li, Bo"), eur = Contract(store, "EUR", "A", "Ng, Di");
			// The address form counts in TotalCount but adds nothing to a balance. Only forms
			// named as cash loans add to it, and the name is compared without regard to case, as
			// the mixed-case form shows.
			r.Append(other, usd, Service(store, usd, "SERVICE_ADDRESS", 700m, D1));
			r.Append(me, usd, Service(store, usd, "SERVICE_CASH_LOAN", 1000m, D2));
			r.Append(me, usd, Service(store, usd, "Service_Cash_Loan", 500m, D1));
			r.Append(other, eur, Service(store, eur, "SERVICE_CASH_LOAN", 0m, D1));

			Assert.Equal(2, r.report);
			Assert.Equal(4, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			Assert.Equal(0m, ((ReportLoanInCurrency)r.list[0]).TotalBalance);
			ReportLoanInCurrency dollars = (ReportLoanInCurrency)r.list[1];
			// The USD balance is 1000 plus 500 from the viewer's two cash loans; the 700 address
			// form is left out.
			Assert.Equal(1500m, dollars.TotalBalance);
			Assert.Equal(new[] { "Ames, Al", "Bee, Cy" }, dollars.list.Cast<ReportLoanInUser>().Select(u => u.agent_name));
			// The viewer's earlier form comes first, so items are ordered by submission date. Its
			// count and payment are the 12 and 90 that Service writes into the form data.
			ReportLoanInService first = (ReportLoanInService)((ReportLoanInUser)dollars.list[0]).list[0];
			Assert.Equal(new object[] { D1, 500m, 12, 3, 90m, "Li, Bo" }, new object[] { first.date_submitted, first.balance, first.count, first.mode, first.payment, first.client_name });
			Assert.Equal(0m, ((ReportLoanInUser)dollars.list[1]).TotalBalance);
		}

		[Fact]
		public void LoansPaidOutGroupByCurrencyThenAgentThenProduct()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			ReportLoanOutResult r = new ReportLoanOutResult(new ReportMyInfo(me, 0));
			TableBasic b = Contract(store, "USD", "B", "Li, Bo"), a = Contract(store, "usd", "A", "Ng, Di"), eur = Contract(store, "EUR", "A", "Ox, Ed");
			// Loan payouts are stored as negative amounts and reported as positive, and
			// DateCreated becomes the approval date.
			r.Append(me, b, Stores.Add(store, "TransItem", b, "TransIdentity", 8L, "Amount", -300m, "DateCreated", D1));
			Assert.Equal(1, r.report);
			r.Append(other, b, Stores.Add(store, "TransItem", b, "TransIdentity", 2L, "Amount", -20m));
			// This contract's currency is lower case, yet the row is still filed under USD.
			r.Append(me, a, Stores.Add(store, "TransItem", a, "TransIdentity", 9L, "Amount", -100m));
			r.Append(other, eur, Stores.Add(store, "TransItem", eur, "TransIdentity", 1L, "Amount", -50m));

			Assert.Equal(2, r.report);
			Assert.Equal(4, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			ReportLoanOutCurrency usd = (ReportLoanOutCurrency)r.list[1];
			// USD: 300 plus 20 plus 100 is 420. The viewer's share is 300 plus 100.
			Assert.Equal(420m, usd.TotalAmount);
			ReportLoanOutUser ames = (ReportLoanOutUser)usd.list[0];
			Assert.Equal(400m, ames.TotalAmount);
			// Items are ordered by product index, so the product A contract comes before product
			// B.
			Assert.Equal(new[] { "Ng, Di", "Li, Bo" }, ames.list.Cast<ReportLoanOutTrans>().Select(t => t.client_name));
			Assert.Equal(D1, ((ReportLoanOutTrans)ames.list[1]).date_approved);
			Assert.Equal("Bee, Cy", ((ReportLoanOutUser)usd.list[1]).agent_name);
		}

		[Fact]
		public void LoanAccountsProjectFixedTermsToTodayAndSortByProductPaidToAndPayment()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			ReportLoansResult r = new ReportLoansResult(new ReportMyInfo(me, 0));
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			TableBasic b = Contract(store, "USD", "B", "Li, Bo"), a = Contract(store, "USD", "A", "Ng, Di"), eur = Contract(store, "EUR", "A", "Ox, Ed");
			// Dates are taken relative to today because fixed terms are projected forward to the
			// run date; this keeps the expected figures independent of when the tests run.
			DateTime today = DateTime.Today;
			// Due 14 days ago, with a fixed payment of 10 and a rate of 0. The expected payment
			// now is 70, the due 50 plus 20, and the balance stays 400.
			r.Append(me, person, b, Stores.Add(store, "Account", b, "DatePaidTo", D2, "DueDate", today.AddDays(-14), "DuePayment", 50m, "DueBalance", 400m,
				"LoanMode", 2L, "DataFixed", Markup("Date", D1, "Payment", 10m, "Mode", 4, "Rate", 0m)));
			Assert.Equal(1, r.report);
			// DataFixed that is not readable markup is treated as no fixed terms, leaving payment
			// 60 and balance 400 as stored.
			r.Append(me, person, b, Stores.Add(store, "Account", b, "DatePaidTo", D2, "DuePayment", 60m, "DueBalance", 400m, "DataFixed", "junk"));
			// Paid to the earlier date, so within product B it sorts ahead of the two accounts
			// paid to D2.
			r.Append(me, person, b, Stores.Add(store, "Account", b, "DatePaidTo", D1, "DuePayment", 5m));
			// Due a year ago, with a fixed payment of 10 and a rate of 5. The expected payment is
			// 120, twelve times 10, and the balance is near 1050; the InRange check allows for
			// rounding.
			r.Append(me, person, a, Stores.Add(store, "Account", a, "DueDate", today.AddYears(-1), "DueBalance", 1000m,
				"DataFixed", Markup("Date", D1, "Payment", 10m, "Mode", 3, "Rate", 5m)));
			// The other agent's EUR account only adds to TotalCount and to the EUR group.
			r.Append(other, person, eur, Stores.Add(store, "Account", eur, "DuePayment", 1m));

			Assert.Equal(2, r.report);
			Assert.Equal(5, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			ReportLoansUser ames = (ReportLoansUser)((ReportLoansCurrency)r.list[1]).list[0];
			ReportLoansAccount[] accounts = ames.list.Cast<ReportLoansAccount>().ToArray();
			// Order: product A first. Then, within B, accounts sort by paid-to date, and of the
			// two paid to D2 the payment of 70 comes before 60.
			Assert.Equal(new[] { 120m, 5m, 70m, 60m }, accounts.Select(x => x.now_payment));
			Assert.Equal(LoanMode.Fixed, accounts[2].loan_mode);
			Assert.Equal(400m, accounts[2].now_balance);
			Assert.InRange(accounts[0].now_balance, 1049.99m, 1050.01m);
			Assert.Equal(400m, accounts[3].now_balance);
		}

		[Fact]
		public void ProcessingTotalsByClearedStateWithinCurrency()
		{
			UtilityStore store = Stores.New();
			// This result is built without a viewer, and each appended row is counted.
			ReportProcResult r = new ReportProcResult();
			TableBasic usd = Contract(store, "USD", "B", "Li, Bo"), eur = Contract(store, "EUR", "A", "Ng, Di");
			object[] card = { "Method", 3L, "CardType", "VISA", "CardNumber", "4111111111111111", "CardDateExpire", new DateTime(2027, 4, 30),
				"DataCardholder", Markup("Name", "Bo Li") };
			// Array elements are evaluated left to right, so each row takes identity 9 minus the
			// current state before state increases. Amounts 5, 100, 40 and 25 thus go to states 0
			// to 3, with identities 9 down to 6.
			long state = 0;
			foreach (decimal amount in new[] { 5m, 100m, 40m, 25m })
			{
				r.Append(usd, Stores.Add(store, "TransItem", usd, card.Concat(new object[] { "TransIdentity", 9L - state, "Amount", amount, "ClearedState", state++ }).ToArray()));
			}
			// A row with no identity and cleared state 2, to show that EUR rows stay apart from
			// the USD totals.
			r.Append(eur, Stores.Add(store, "TransItem", eur, card.Concat(new object[] { "Amount", 7m, "ClearedState", 2L }).ToArray()));

			Assert.Equal(5, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, Codes(r.list));
			ReportProcCurrency dollars = (ReportProcCurrency)r.list[1];
			// TotalAmount adds all four amounts, giving 170. States 1, 2 and 3 feed pending,
			// approved and declined, and state 0's 5 appears only in the total.
			Assert.Equal(new[] { 170m, 100m, 40m, 25m }, new[] { dollars.TotalAmount, dollars.TotalPending, dollars.TotalApproved, dollars.TotalDeclined });
			// Items are sorted by ascending identity, the reverse of the order they were appended.
			Assert.Equal(new[] { 6L, 7L, 8L, 9L }, dollars.list.Cast<ReportProcTrans>().Select(t => t.trans_identity));
			ReportProcTrans first = (ReportProcTrans)dollars.list[0];
			// The card type is title-cased, the number masked, and the expiry shown as month and
			// four-digit year.
			Assert.Equal("Visa **** **** **** 1111 04/2027", first.pay_detail);
			Assert.Equal("Bo Li", first.data_cardholder.GetString("Name"));
		}
	}
}
