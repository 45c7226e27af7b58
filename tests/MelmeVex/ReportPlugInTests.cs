/*
 * Checks the report models that call the plug-ins in the bin folder, feeding them Plan contracts
 * of one client built by a local helper. The tests append contracts of two agents in mixed
 * currencies, including lowercase codes. They then assert the currency groups, the agent or
 * cashier groups inside them, and the order of contracts in each. They also check the figures the
 * plug-ins derive: reinstate and grace deadlines, gross premiums from billed or applied-for
 * amounts, and, in the last test, transaction counts, fees, taxes, premiums and interest from
 * stored and projected statements.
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
	/// The report models that ask the contract plug-in (stubs/ContractPlan, type "Plan") and the
	/// group plug-in (stubs/UtilityGroup) of the bin folder: totals, and groups sorted by currency,
	/// then by agent or cashier, then by contract.
	/// </summary>
	public class ReportPlugInTests
	{
		/// <summary>
		/// Read once, so every date built and asserted in a test uses the same day.
		/// </summary>
		private static readonly DateTime Today = DateTime.Today;

		/// <summary>
		/// A "Plan" contract of Li, Bo, issued the given number of years ago and billed monthly, that
		/// pays its agents 5% in its first year and 2% later.
		/// </summary>
		private static TableBasic Contract(UtilityStore store, string currency, string product, long identity, decimal face, decimal bill,
			int issued, params object[] values)
		{
			// Client data, bill mode 3 and commission rates are the same for every contract.
			// DateIssued sits a day beyond the whole years, so issued 0 means yesterday.
			object[] basic = { "Type", "Plan", "CurrencyCode", currency, "ProductIndex", product, "PolicyIdentity", identity,
				"PolicyNumber", "P-" + identity, "DataPerson", Markup("ClientNameReverse", "Li, Bo", "ClientSex", 1, "ClientDOB", new DateTime(1970, 5, 6)),
				"DataBeneficiary", "<Packet/>", "DataContract", Markup("Face", face), "BillMode", 3L, "BillAmount", bill,
				"CommissionList", "<CommissionList><CommissionItem RateYear1=\"5\" RateRenew=\"2\" /></CommissionList>",
				"IsIssued", true, "DateIssued", Today.AddYears(-issued).AddDays(-1) };
			// The caller's pairs are appended after the basic ones.
			return Stores.Add(store, "Contract", null, basic.Concat(values).ToArray());
		}

		[Fact]
		public void ReopenAndLapsedListClosedContractsWithTheirReinstateDeadlineAndGrossPremium()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			TableBasic app = Stores.Add(store, "Application", person, "FormData", "");
			// Each contract closed with code 1 the given number of days ago at 9 o'clock and was
			// paid to 31 days before that, so its due date lies days + 31 back.
			Func<string, string, long, decimal, decimal, int, TableBasic> closed = (currency, product, identity, face, bill, days) =>
				Contract(store, currency, product, identity, face, bill, 3, "IsClosed", true, "DateClosed", Today.AddDays(-days).AddHours(9),
					"ClosedCode", 1L, "DatePaidTo", Today.AddDays(-days - 31));
			// USD faces total 50000 + 20000 + 10000 = 80000. The EUR contract closed 800 days ago,
			// so its deadline is already past, yet both reports still list it.
			TableBasic[] rows = { closed("USD", "B", 9, 50000m, 98m, 30), closed("USD", "B", 4, 20000m, 49m, 10), closed("USD", "A", 12, 10000m, 196m, 20),
				closed("EUR", "A", 1, 5000m, 9.8m, 800) };
			// Row i is appended for users[i], so Bee owns only policy 12.
			TableBasic[] users = { me, me, other, me };
			ReportReopenResult reopen = new ReportReopenResult(new ReportMyInfo(me, 0));
			ReportLapsedResult lapsed = new ReportLapsedResult(new ReportMyInfo(me, 0));
			for (int i = 0; i < rows.Length; i++)
			{
				reopen.Append(users[i], person, app, rows[i], Temp.Bin);
				lapsed.Append(users[i], person, app, rows[i], Temp.Bin);
			}

			// Both reports give report 2 and a total count of 4.
			Assert.Equal(new[] { 2, 2 }, new[] { reopen.report, lapsed.report });
			Assert.Equal(new[] { 4, 4 }, new[] { reopen.TotalCount, lapsed.TotalCount });
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(reopen.list));
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(lapsed.list));
			ReportReopenCurrency usd = (ReportReopenCurrency)reopen.list[1];
			Assert.Equal(80000m, usd.TotalBenefit);
			Assert.Equal(new[] { "Ames, Al", "Bee, Cy" }, usd.list.Cast<ReportReopenUser>().Select(u => u.agent_name));
			ReportReopenUser ames = (ReportReopenUser)usd.list[0];
			// Ames holds policies 9 and 4: 50000 + 20000.
			Assert.Equal(70000m, ames.TotalBenefit);
			// Reopened: by due date within a product; lapsed: by policy.
			Assert.Equal(new[] { 9L, 4L }, ames.list.Cast<ReportReopenContract>().Select(c => c.policy_identity));
			ReportLapsedUser lapsed_ames = (ReportLapsedUser)((ReportLapsedCurrency)lapsed.list[1]).list[0];
			// The lapsed report orders the same two contracts by policy, 4 then 9.
			Assert.Equal(new[] { 4L, 9L }, lapsed_ames.list.Cast<ReportLapsedContract>().Select(c => c.policy_identity));
			Assert.Equal(80000m, ((ReportLapsedCurrency)lapsed.list[1]).TotalBenefit);

			ReportReopenContract c9 = (ReportReopenContract)ames.list[0];
			// Client fields come from the person packet and mode 3 from BillMode. The premium
			// shows 100 where the bill is 98; the EUR bill of 9.8 likewise shows 10 below.
			Assert.Equal(new object[] { "Li, Bo", 1, new DateTime(1970, 5, 6), 50000m, 3, 100m },
				new object[] { c9.client_name, c9.client_sex, c9.client_dob, c9.benefit_amount, c9.premium_mode, c9.premium_amount });
			// The due date is the paid-to date, 30 + 31 days back. The deadline is the closing
			// date, with its hour dropped, two years on.
			Assert.Equal(new[] { Today.AddDays(-61), Today.AddDays(-30).AddYears(2) }, new[] { c9.date_due, c9.date_dead });
			// days_left counts whole days from today to that deadline.
			Assert.Equal((Today.AddDays(-30).AddYears(2) - Today).Days, c9.days_left);
			ReportLapsedContract past = (ReportLapsedContract)((ReportLapsedUser)((ReportLapsedCurrency)lapsed.list[0]).list[0]).list[0];
			// For the 800-day lapse, today - 800 days + 2 years is already behind today.
			Assert.Equal(new object[] { Today.AddDays(-800).AddYears(2), 10m }, new object[] { past.date_dead, past.premium_amount });
		}

		[Fact]
		public void GraceListsOpenContractsByProductAndDueDateWithTheirLapseDate()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			// Open contracts paid to the given number of days ago, each carrying a Total that is
			// summed per currency.
			Func<string, string, long, int, decimal, TableBasic> open = (currency, product, identity, days, total) =>
				Contract(store, currency, product, identity, 1000m, 10m, 3, "DatePaidTo", Today.AddDays(-days), "Total", total);
			ReportGraceResult r = new ReportGraceResult(new ReportMyInfo(me, 0));
			r.Append(me, person, open("USD", "B", 3, 5, 100m), Temp.Bin);
			Assert.Equal(1, r.report);
			r.Append(me, person, open("USD", "B", 5, 10, 300m), Temp.Bin);
			// The lowercase "usd" folds into the USD group: 100 + 300 + 50 = 450.
			r.Append(me, person, open("usd", "A", 8, 20, 50m), Temp.Bin);
			r.Append(other, person, open("EUR", "A", 2, 1, 7m), Temp.Bin);

			Assert.Equal(2, r.report);
			Assert.Equal(4, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(r.list));
			ReportGraceCurrency usd = (ReportGraceCurrency)r.list[1];
			Assert.Equal(450m, usd.TotalAmount);
			Assert.Equal("Ames, Al", ((ReportGraceUser)usd.list[0]).agent_name);
			ReportGraceContract[] ames = ((ReportGraceUser)usd.list[0]).list.Cast<ReportGraceContract>().ToArray();
			// Product A's policy 8 comes first, then product B by due date: policy 5, due 10 days
			// back, before policy 3, due 5 days back.
			Assert.Equal(new[] { 8L, 5L, 3L }, ames.Select(c => c.policy_identity));
			// The grace date is the due date plus 31 days: -10 + 31 = day 21 ahead.
			Assert.Equal(new object[] { Today.AddDays(-10), 10, Today.AddDays(21), "Li, Bo" },
				new object[] { ames[1].date_due, ames[1].days_late, ames[1].date_grace, ames[1].client_name });
		}

		[Fact]
		public void IssuedListsNewContractsWithBenefitAndGrossPremiumAsAppliedFor()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			ReportIssuedResult r = new ReportIssuedResult(new ReportMyInfo(me, 0));
			// Benefit, mode and premium come from the application's form data, not from the
			// contract, whose face and bill are both 1.
			Action<TableBasic, string, string, long, decimal, decimal> add = (user, currency, product, identity, face, premium) =>
				r.Append(user, person, Stores.Add(store, "Application", person, "FormData", "<FormData><Face Value=\"" + face
					+ "\" /><PremiumMode Value=\"2\" /><PremiumAmount Value=\"" + premium + "\" /></FormData>"),
					Contract(store, currency, product, identity, 1m, 1m, 0), Temp.Bin);
			add(other, "USD", "B", 7, 100000m, 285m);
			// A single append already makes report 2 here.
			Assert.Equal(2, r.report);
			add(other, "USD", "B", 2, 40000m, 95m);
			add(other, "USD", "A", 9, 10000m, 19m);
			add(me, "USD", "A", 1, 5000m, 9.5m);
			add(me, "EUR", "A", 3, 8000m, 0m);

			Assert.Equal(5, r.TotalCount);
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(r.list));
			ReportIssuedCurrency usd = (ReportIssuedCurrency)r.list[1];
			// The sum of face values from the applications: 100000 + 40000 + 10000 + 5000.
			Assert.Equal(155000m, usd.TotalBenefit);
			Assert.Equal(new[] { "Ames, Al", "Bee, Cy" }, usd.list.Cast<ReportIssuedUser>().Select(u => u.agent_name));
			ReportIssuedContract[] bee = ((ReportIssuedUser)usd.list[1]).list.Cast<ReportIssuedContract>().ToArray();
			// Product A's policy 9 first, then product B by identity: 2, 7.
			Assert.Equal(new[] { 9L, 2L, 7L }, bee.Select(c => c.policy_identity));
			// An applied-for premium of 285 shows as 300. The issue date is yesterday because the
			// contract was issued 0 years and a day ago.
			Assert.Equal(new object[] { 100000m, 2, 300m, Today.AddDays(-1), "Li, Bo" },
				new object[] { bee[2].benefit_amount, bee[2].premium_mode, bee[2].premium_amount, bee[2].date_issued, bee[2].client_name });
			// A zero premium stays zero.
			Assert.Equal(0m, ((ReportIssuedContract)((ReportIssuedUser)((ReportIssuedCurrency)r.list[0]).list[0]).list[0]).premium_amount);
		}

		[Fact]
		public void SponsorAlertGroupsDueContractsByCashierGuidElseNameThenDueDate()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			TableBasic app = Stores.Add(store, "Application", person, "FormData", "");
			TableBasic sponsor = Stores.Add(store, "Sponsor", null, "SponsorIdentity", 44L, "SponsorNumber", "S-44", "Node", "Acme",
				"Phone", "555", "EMail", "pay@acme.test");
			ReportSponsorAlertResult r = new ReportSponsorAlertResult(new ReportMyInfo(me, 0));
			// Each alert passes a cashier as table, guid and name, plus the sponsor and a contract
			// of face 3000 billed 49 and paid to the given number of days ahead.
			Action<string, string, string, long, int> add = (table, guid, name, identity, days) =>
				r.Append(table, guid, name, sponsor, person, app, Contract(store, "USD", "A", identity, 3000m, 49m, 2, "DatePaidTo", Today.AddDays(days)), Temp.Bin);
			// With no table or guid, the cashier is grouped by name.
			add("", "", "ames, al", 1, 9);
			Assert.Equal(1, r.report);
			add("UserProfile", "G-ZED", "Zed, Bo", 2, 3);
			// Ames's own guid in upper case forms a group of its own named "Other Name"; it is not
			// merged with the name group "ames, al".
			add("UserProfile", me.MyGuid.ToUpper(), "Other Name", 3, 5);
			add("", "", "Ames, Al", 4, 1);
			// "g-zed" matches "G-ZED" regardless of case, and the group keeps the first name
			// given, "Zed, Bo".
			add("UserProfile", "g-zed", "", 5, 7);

			Assert.Equal(2, r.report);
			Assert.Equal(5, r.TotalCount);
			ReportSponsorAlertCashier[] cashiers = r.list.Cast<ReportSponsorAlertCashier>().ToArray();
			// Cashiers sort by name regardless of case. The name group keeps the spelling seen
			// first, "ames, al", even though "Ames, Al" matches it.
			Assert.Equal(new[] { "ames, al", "Other Name", "Zed, Bo" }, cashiers.Select(c => c.the_name));
			// Within each cashier, contracts run by due date: 1 day ahead before 9, and 3 before
			// 7.
			Assert.Equal(new[] { 4L, 1L }, cashiers[0].list.Cast<ReportSponsorAlertContract>().Select(c => c.policy_identity));
			Assert.Equal(new[] { 2L, 5L }, cashiers[2].list.Cast<ReportSponsorAlertContract>().Select(c => c.policy_identity));
			ReportSponsorAlertContract c3 = (ReportSponsorAlertContract)cashiers[1].list[0];
			// A bill of 49 shows as premium 50. The sponsor fields are copied from the sponsor
			// row.
			Assert.Equal(new object[] { "Li, Bo", "USD", Today.AddDays(5), 3000m, 50m, 44L, "S-44", "Acme", "555", "pay@acme.test" },
				new object[] { c3.client_name, c3.currency, c3.date_due, c3.benefit_amount, c3.premium_amount, c3.sponsor_identity,
				c3.sponsor_number, c3.sponsor_name, c3.sponsor_phone, c3.sponsor_email });
		}

		private static readonly DateTime From = new DateTime(2024, 1, 1), To = new DateTime(2024, 7, 1);

		/// <summary>
		/// A statement item of an account with a day for each packet of figures.
		/// </summary>
		private static StatementItem Item(AccountType type, params Packet[] days)
		{
			// Each packet is stored under "Day" at its index. The item is named after the account
			// type and starts at From.
			Packet data = new Packet();
			for (int i = 0; i < days.Length; i++)
			{
				data["Day", i] = days[i];
			}
			return new StatementItem(type.ToString(), type, type.ToString(), From, data);
		}

		private static Packet Day(DateTime date, params object[] values)
		{
			// The values are read as Packet markup before Date is set, so a Date among them would
			// be overwritten.
			Packet p = new Packet();
			p.MarkupIn(Markup(values), "Packet");
			p["Date"] = date;
			return p;
		}

		private static RateEntry Rates(string tag, decimal rate, params object[] more)
		{
			// The entry is dated in 2020, before the report range. The first band comes from tag
			// and rate, and each further band from a tag/rate pair in more.
			RateEntry e = new RateEntry(new DateTime(2020, 1, 1));
			e.Add(new RateBand(tag, tag, rate));
			for (int i = 0; i < more.Length; i += 2)
			{
				e.Add(new RateBand((string)more[i], (string)more[i], (decimal)more[i + 1]));
			}
			return e;
		}

		/// <summary>
		/// A contract of the agent, as the host hands it over: its accounts and their
		/// transactions, and its service forms.
		/// </summary>
		private static BasicTreeData Tree(UtilityStore store, TableBasic contract)
		{
			// Copies the children of the contract's node, meaning its accounts with their
			// transactions and its service forms, under a new tree.
			BasicTreeData tree = new BasicTreeData();
			tree.my_child.AddRange(Stores.Node(store, contract, "Account", "TransItem", "ServiceForm").my_child);
			return tree;
		}

		[Fact]
		public void FlexiCashAndUniversalLifeAddAutoTransactionsAndStoredAndProjectedStatements()
		{
			UtilityStore store = Stores.New();
			TableBasic me = Profile(store, "A-1", "Al", "Ames"), other = Profile(store, "", "Cy", "Bee");
			TableBasic person = Stores.Add(store, "Person", null, "NameFirst", "Bo", "NameLast", "Li");
			TableBasic ill = Stores.Add(store, "Illustration", person), app = Stores.Add(store, "Application", person, "FormData", "");
			// Paid to June, billed to April: April and May are projected by the plug-in.
			TableBasic main = Contract(store, "USD", "F", 7, 120000m, 100m, 1, "DateOpened", From, "DateBillTo", new DateTime(2024, 4, 1),
				"DatePaidTo", new DateTime(2024, 6, 1));
			TableBasic universal = Stores.Add(store, "Account", main, "Type", 1L, "Name", "Universal", "Total", 1000m);
			TableBasic saving = Stores.Add(store, "Account", main, "Type", 2L, "Name", "Saving", "Total", 500m, "HasRate", true);
			TableBasic loan = Stores.Add(store, "Account", main, "Type", 3L, "Name", "Loan", "Total", 200m);
			Stores.Add(store, "RateEntry", saving, "TheDate", new DateTime(2020, 1, 1), "TheRate", Rates("Interest", 6m).rate);
			Stores.Add(store, "ServiceForm", main, "FormName", "SERVICE_ADDRESS");
			Stores.Add(store, "GroupPayment", null, "MemberList", "<MemberList><MemberItem Table=\"Contract\" Guid=\"" + main.MyGuid + "\" /></MemberList>");
			// The identity is the amount in whole units, so every transaction below gets a
			// distinct identity, 0 for the zero one.
			Action<TableBasic, long, bool, DateTime, decimal> trans = (account, cls, auto, date, amount) =>
				Stores.Add(store, "TransItem", account, "TransIdentity", (long)amount, "Class", cls, "IsAuto", auto, "DateCreated", date, "Amount", amount);
			trans(universal, 1, true, From.AddDays(40), 300m);
			trans(universal, 1, true, From.AddDays(64), -50m);
			trans(universal, 1, true, From, 0m);
			// Dated To, this -70 stays out of the debit total asserted below.
			trans(universal, 1, true, To, -70m);
			// Neither the non-auto -80 nor the class-0 -90 below reaches the asserted totals.
			trans(universal, 1, false, From.AddDays(9), -80m);
			trans(universal, 0, true, From.AddDays(9), -90m);
			trans(saving, 1, true, From.AddDays(9), 40m);
			trans(loan, 1, true, From.AddDays(9), -25m);
			// The statement kept by the last billing: a day before the report, one in it, one after the paid-to date.
			StatementList stored = new StatementList();
			DateTime[] days = { From.AddMonths(-1), From, new DateTime(2024, 6, 15) };
			Func<object[][], Packet[]> each = figures => days.Select((d, i) => Day(d, figures[i])).ToArray();
			object[] universal_day = { "PGross", 100m, "PNet", 90m, "Fee", 1m, "MNet", 12m, "Tax", 2m, "Stamps", 0.5m, "IAmount", 9m };
			stored.Add(Item(AccountType.Universal, each(new[] { universal_day, universal_day, universal_day })));
			stored.Add(Item(AccountType.Saving, each(new[] { new object[] { "IAmount", 7m }, new object[] { "SGross", 20m, "SNet", 19m, "IAmount", 1.5m },
				new object[] { "IAmount", 1m } })));
			stored.Add(Item(AccountType.Loan, each(new[] { new object[] { "IAmount", 7m }, new object[] { "IAmount", 2m }, new object[] { "IAmount", 3m } })));
			// The statement list is kept as markup on an auto transaction, with action 6, under
			// the universal account.
			Stores.Add(store, "TransItem", universal, "IsAuto", true, "AutoAction", 6L, "StatementList", stored.MarkupOut());

			// Only product F has rates; the product A contracts find none in the book.
			RateProduct product = new RateProduct("F");
			Action<long, RateEntry> rate = (type, entry) =>
			{
				RateAccount a = new RateAccount(type, type.ToString());
				a.Add(entry);
				product.list.Add(a);
			};
			rate(1, Rates("Load", 5m, "Risk", 1.2m, "Interest", 12m));
			rate(2, Rates("Interest", 3m));
			rate(3, Rates("Interest", 12m));
			RateBook book = new RateBook();
			book.list.Add(product);

			ReportFlexiCashResult flexi = new ReportFlexiCashResult(new ReportMyInfo(me, 0));
			ReportUniversalLifeResult life = new ReportUniversalLifeResult(new ReportMyInfo(me, 0));
			Action<TableBasic, TableBasic> add = (user, contract) =>
			{
				// Both reports get the same arguments: the range from From to the day before To,
				// with To passed again.
				flexi.Append(store, book, user, person, ill, app, contract, Tree(store, contract), Temp.Bin, From, To.AddDays(-1), To, 0);
				life.Append(store, book, user, person, ill, app, contract, Tree(store, contract), Temp.Bin, From, To.AddDays(-1), To, 0);
			};
			add(me, main);
			Assert.Equal(new[] { 1, 1 }, new[] { flexi.report, life.report });
			// Bee's lowercase "usd" contract joins the USD group.
			add(other, Contract(store, "usd", "A", 9, 1m, 1m, 1));
			add(me, Contract(store, "USD", "A", 3, 1m, 1m, 1));
			add(me, Contract(store, "EUR", "F", 2, 1m, 1m, 1));

			Assert.Equal(new[] { 2, 2 }, new[] { flexi.report, life.report });
			Assert.Equal(new[] { 3, 3 }, new[] { flexi.Count, life.Count });
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(flexi.list));
			Assert.Equal(new[] { "EUR", "USD" }, ReportTests.Codes(life.list));
			ReportFlexiCashCurrency usd = (ReportFlexiCashCurrency)flexi.list[1];
			Assert.Equal(new[] { "Ames, Al", "Bee, Cy" }, usd.list.Cast<ReportFlexiCashUser>().Select(u => u.agent_name));
			ReportFlexiCashUser ames = (ReportFlexiCashUser)usd.list[0];
			// Ames's contracts sort by product, so A's policy 3 comes before F's policy 7.
			Assert.Equal(new[] { 3L, 7L }, ames.list.Cast<ReportFlexiCashContract>().Select(c => c.policy_identity));
			// Universal debits count 2 but add up to only -50. With the 300, 40 and -25, the total
			// is 300 - 50 + 40 - 25 = 265.
			Assert.Equal(new[] { 1, 2, 1, 0, 0, 1 }, new[] { usd.UniversalCreditCount, usd.UniversalDebitCount, usd.SavingCreditCount,
				usd.SavingDebitCount, usd.LoanCreditCount, usd.LoanDebitCount });
			Assert.Equal(new[] { 300m, -50m, 40m, -25m, 265m }, new[] { usd.UniversalCreditAmount, usd.UniversalDebitAmount, usd.SavingCreditAmount,
				usd.LoanDebitAmount, usd.TotalAmount });
			Assert.Equal(5, usd.TotalCount);
			// Stored: fee 10 + 1 and 1 on savings; projected April and May: premium 100 less 5% load, risk 12, interest 1% a month.
			Assert.Equal(new[] { 22m, 2m, 0.5m, 36m, -31.60m, -7.51m, 9.02m }, new[] { usd.TotalFee, usd.TotalTax, usd.TotalStamps, usd.TotalPremium,
				usd.TotalInterestUniversal, usd.TotalInterestSaving, usd.TotalInterestLoan });

			// The universal life report leaves the saving account out: count 5 - 1 = 4, amount 265
			// - 40 = 225, fee 22 - 1 = 21, and no saving interest total.
			ReportUniversalLifeCurrency dollars = (ReportUniversalLifeCurrency)life.list[1];
			ReportUniversalLifeUser life_ames = (ReportUniversalLifeUser)dollars.list[0];
			Assert.Equal(new[] { "Ames, Al", "Bee, Cy" }, dollars.list.Cast<ReportUniversalLifeUser>().Select(u => u.agent_name));
			Assert.Equal(new[] { 3L, 7L }, life_ames.list.Cast<ReportUniversalLifeContract>().Select(c => c.policy_identity));
			Assert.Equal(new[] { 4m, 225m, 21m, 2m, 0.5m, 36m, -31.60m, 9.02m }, new[] { dollars.TotalCount, dollars.TotalAmount, dollars.TotalFee,
				dollars.TotalTax, dollars.TotalStamps, dollars.TotalPremium, dollars.TotalInterestUniversal, dollars.TotalInterestLoan });
		}
	}
}
