/*
 * Builds the module's XML-backed lists from markup text, store rows or items set in code, changes
 * them, writes them out and reads new lists from the result. The checks cover each list's lookups,
 * merge, sort order and defaults. Text holding &, <, quotes and line breaks shows it comes back
 * unchanged. The login, sponsor and loan payment stats, the cheque reserve built from a floor
 * packet and billing period steps are covered too.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using DataNetCommon;
using DataNetModule;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The module's XML lists: built as their callers build them, changed, written out and read
	/// back, with each list's own rule.
	/// </summary>
	public class ListTests
	{
		static readonly DateTime Jan = new DateTime(2024, 1, 1);

		[Fact]
		public void CreditLimitListGivesTheLimitInForceOnADate()
		{
			// One item comes from markup with a signature; the other is added in code with notes
			// holding markup characters and a line break.
			CreditLimitList list = new CreditLimitList("<CreditLimitList><CreditLimitItem DateEffective=\"2024-01-01 00:00:00\" Amount=\"500\" Signature=\"ann\" /></CreditLimitList>");
			CreditLimitItem item = new CreditLimitItem();
			item.DateEffective = new DateTime(2024, 6, 1);
			item.Amount = 800.50M;
			item.Notes = "Raised <after> review\r\nby Bob";
			list.Add(item);

			CreditLimitList back = new CreditLimitList(list.MarkupOut().OuterXml);
			Assert.Equal(2, back.Count);
			Assert.Equal("ann", back[0].Signature);
			Assert.Equal(item.Notes, back[1].Notes);
			Assert.Equal(new DateTime(2024, 6, 1), back[1].DateEffective);
			// GetAmount gives the amount of the latest item in force on the date: 0 before any
			// item, 500 in March, and 800.50 from its own effective day.
			Assert.Equal(0M, back.GetAmount(new DateTime(2023, 12, 31)));
			Assert.Equal(500M, back.GetAmount(new DateTime(2024, 3, 15)));
			Assert.Equal(800.50M, back.GetAmount(new DateTime(2024, 6, 1)));
			CreditLimitItem today = new CreditLimitItem();
			today.DateEffective = DateTime.Now;
			today.Amount = 900M;
			back.Add(today);
			// With no argument the current time is used, so an item dated DateTime.Now already
			// applies.
			Assert.Equal(900M, back.GetAmount());
			// Unparsable markup gives an empty list, not an exception.
			Assert.Equal(0, new CreditLimitList("<CreditLimitList><Broken").Count);
		}

		/// <summary>
		/// A contract's issue log, as GetStatus reads it from the contract packet.
		/// </summary>
		static ContractStatus Status(ApprovalList log)
		{
			// GetStatus gets an empty first argument and a packet that holds only the issue log.
			Packet p = new Packet();
			p["LogIssue"] = log.MarkupOut().OuterXml;
			return UtilityContract.GetStatus("", p);
		}

		[Fact]
		public void ApprovalListLocksWhileTheLastRequestIsOpen()
		{
			ApprovalList log = new ApprovalList();
			// An empty log is NotOpen; a resolved request followed by an open one is IssueLock;
			// approving that last one gives NotOpen again.
			Assert.Equal(ContractStatus.NotOpen, Status(log));
			ApprovalItem first = new ApprovalItem();
			first.DateRequested = new DateTime(2024, 3, 3, 17, 0, 0);
			first.DateResolved = new DateTime(2024, 3, 5, 8, 0, 0);
			first.Notes = "Checked\nby <Ann>";
			first.ReviewGuid = "g1";
			log.Add(first);
			log.Add(new ApprovalItem());
			Assert.Equal(ContractStatus.IssueLock, Status(log));

			ApprovalList back = new ApprovalList(log.MarkupOut().OuterXml);
			Assert.Equal(2, back.Count);
			Assert.Equal("Checked\nby <Ann>", back[0].Notes);
			Assert.Equal("g1", back[0].ReviewGuid);
			// Days counts calendar days: from March 3 at 17:00 to March 5 at 08:00 is 39 hours but
			// 2 days; an item with no dates gives 0.
			Assert.Equal(2, back[0].Days);
			Assert.Equal(0, back[1].Days);
			back[1].IsApproved = true;
			Assert.Equal(ContractStatus.NotOpen, Status(back));
		}

		[Fact]
		public void LedgerListMergesLinesOfTheSameAccount()
		{
			// Lines match on Number when one is given; the numberless line R&D with Lab matches
			// r&d with LAB, so these compare without case. A match adds the amounts and takes the
			// incoming name and sub-name, and an unmatched line is appended: 5+3, 2+1 and 4 make
			// 15.
			LedgerList list = new LedgerList("<LedgerList><LedgerItem Number=\"100\" Name=\"Cash\" Amount=\"5\" /><LedgerItem Name=\"R&amp;D\" SubName=\"Lab\" Amount=\"2\" /></LedgerList>");
			LedgerList more = new LedgerList();
			more.list.Add(new LedgerItem("100", "Cash <main>", "", "", 3M));
			more.list.Add(new LedgerItem("", "r&d", "", "LAB", 1M));
			more.list.Add(new LedgerItem("200", "Fees", "1", "Late", 4M));
			list.Merge(more.MarkupOut());

			LedgerList back = new LedgerList(list.MarkupOut());
			Assert.Equal(3, back.Count);
			Assert.Equal(8M, back[0].amount);
			Assert.Equal("Cash <main>", back[0].my_name);
			Assert.Equal(3M, back[1].amount);
			Assert.Equal("LAB", back[1].sub_name);
			Assert.Equal("Late", back[2].sub_name);
			Assert.Equal(15M, back.amount);

			// Clone gives a separate copy, so negating it leaves more as it was; merging back
			// gives 5, 2 and 0, and the zero line stays in the list.
			LedgerList minus = more.Clone();
			minus.Negate();
			back.Merge(minus);
			Assert.Equal(new decimal[] { 5M, 2M, 0M }, new decimal[] { back[0].amount, back[1].amount, back[2].amount });
			Assert.Equal(3M, more[0].amount);
		}

		[Fact]
		public void NotifyListIsBuiltFromEventRows()
		{
			UtilityStore store = Stores.New();
			TableBasic person = Stores.Add(store, "Person", null);
			Stores.Add(store, "NotifyEvent", person, "DateEvent", new DateTime(2024, 2, 1, 10, 30, 0), "Type", "Lapse", "EventReason", "Unpaid & late");
			Stores.Add(store, "NotifyEvent", person, "DateEvent", Jan, "Type", "Letter", "EventReason", "");
			NotifyList list = new NotifyList();
			// Each NotifyEvent child's row becomes one item, in child order.
			foreach (BasicNodeData n in Stores.Node(store, person, "NotifyEvent").my_child)
			{
				list.list.Add(new NotifyItem(n.my_table));
			}

			NotifyList back = new NotifyList(list.MarkupOut());
			Assert.Equal(2, back.Count);
			Assert.Equal(new DateTime(2024, 2, 1, 10, 30, 0), back[0].date);
			Assert.Equal("Unpaid & late", back[0].reason);
			Assert.Equal(list[1].guid, back[1].guid);
			// HasType ignores case.
			Assert.True(back.HasType("LAPSE"));
			Assert.False(back.HasType("Claim"));
		}

		/// <summary>
		/// An agent row as a commission or disbursement list is built from.
		/// </summary>
		static TableBasic Agent(UtilityStore store, string number, string last, string reseller)
		{
			// The names are set so the written Name can be checked: last name, first name, then
			// the middle initial in capitals with a full stop.
			return Stores.Add(store, "UserProfile", null, "CompanyNumber", number, "NameFirst", "Sean", "NameMiddle", "paul", "NameLast", last, "Reseller", reseller);
		}

		[Fact]
		public void CommissionAndDisburseListsComeBackFromAgentRows()
		{
			UtilityStore store = Stores.New();
			TableBasic a = Agent(store, "A&1", "O'Brien", "<Reseller Check=\"true\"/>");
			TableBasic b = Agent(store, "B2", "Smith", "");
			decimal[] rates = new decimal[100];
			rates[0] = 10M;
			rates[4] = 2.5M;
			CommList comm = new CommList();
			comm.List.Add(new CommItem(a, rates));
			comm.List.Add(new CommItem(b, rates));
			// Changing the array after the items are built leaves them as they were, so Rate[0]
			// reads back as 10.
			rates[0] = 99M;
			DisburseList disburse = new DisburseList();
			disburse.List.Add(new DisburseItem(a, 60M));
			disburse.List.Add(new DisburseItem(b, 0M));

			CommList comm_back = new CommList();
			comm_back.MarkupIn(comm.MarkupOut().OuterXml);
			DisburseList disburse_back = new DisburseList(disburse.MarkupOut().OuterXml);
			Assert.Equal("A&1", comm_back[0].Code);
			Assert.Equal("O'Brien, Sean P.", comm_back[0].Name);
			// Check="true" in the reseller markup sets IsReseller; an empty value leaves it false.
			Assert.True(comm_back[0].IsReseller);
			Assert.False(comm_back[1].IsReseller);
			Assert.Equal(10M, comm_back[1].Rate[0]);
			Assert.Equal(2.5M, comm_back[1].Rate[4]);
			Assert.Equal("O'Brien, Sean P.", disburse_back[0].Name);
			Assert.Equal("A&1", disburse_back[0].Code);
			// A zero disbursement is still written, with Rate="0", and adds nothing to Total.
			Assert.Equal("0", disburse.MarkupOut().DocumentElement.ChildNodes[1].Attributes["Rate"].Value);
			Assert.Equal(60M, disburse_back.Total);
		}

		[Fact]
		public void CommissionListReadsTheCompactRateFormAndTotalsEachYear()
		{
			CommList list = new CommList();
			// Element names are read without case, and Other is skipped. RateYear1 fills year one,
			// RateRenew fills every later year, and _n sets year n. A gives 40, then 2, with 3 in
			// year five; B gives 5 in year one and 1 in year 100. The totals are 45, 2, 3 and 3.
			list.MarkupIn("<CommissionList><CommissionItem Code=\"A\" RateYear1=\"40\" RateRenew=\"2\" _5=\"3\" /><commissionitem Code=\"B\" _1=\"5\" _100=\"1\" /><Other /></CommissionList>");
			Assert.Equal(2, list.Count);
			decimal[] total = list.Total;
			Assert.Equal(45M, total[0]);
			Assert.Equal(2M, total[1]);
			Assert.Equal(3M, total[4]);
			Assert.Equal(3M, total[99]);

			// When written out, the renewal rate becomes an explicit _n for each year, so A has
			// _100="2"; zero years are left out, so B has no _2.
			XmlElement e = list.MarkupOut().DocumentElement;
			Assert.Equal("3", ((XmlElement)e.FirstChild).GetAttribute("_5"));
			Assert.Equal("2", ((XmlElement)e.FirstChild).GetAttribute("_100"));
			Assert.False(((XmlElement)e.LastChild).HasAttribute("_2"));
		}

		[Fact]
		public void AgentCertifyAndServiceListsComeBackSortedByName()
		{
			UtilityStore store = Stores.New();
			TableBasic user = Stores.Add(store, "UserProfile", null,
				"CertifyList", "<CertifyList><CertifyItem Code=\"C2\" Name=\"Variable\" /><CertifyItem Code=\"C1\" Name=\"Annuity\" /></CertifyList>",
				"ServiceList", "<ServiceList><ServiceItem Code=\"S1\" Name=\"Tax\" DateExpire=\"2025-01-31 00:00:00\" /><ServiceItem Code=\"s2\" Name=\"Audit\" /></ServiceList>");
			Packet p = new Packet();
			TableUser.Pull(p, user, 0);
			CertifyList certify = new CertifyList(p.GetString("AgentCertifyList"));
			ServiceList service = new ServiceList(p.GetString("AgentServiceList"));
			CertifyItem life = new CertifyItem();
			life.code = "C3";
			life.name = "Life & Health";
			// Add returns the index the item lands at in name order: Annuity, Life & Health,
			// Variable; and Audit, Bond, Tax.
			Assert.Equal(1, certify.Add(life));
			ServiceItem bond = new ServiceItem();
			bond.code = "S3";
			bond.name = "Bond";
			Assert.Equal(1, service.Add(bond));

			CertifyList certify_back = new CertifyList(certify.MarkupOut());
			ServiceList service_back = new ServiceList(service.MarkupOut());
			Assert.Equal(new[] { "C1", "C3", "C2" }, new[] { certify_back.GetAt(0).code, certify_back.GetAt(1).code, certify_back.GetAt(2).code });
			Assert.Equal("Life & Health", certify_back.GetAt(1).name);
			Assert.Equal(new[] { "Audit", "Bond", "Tax" }, new[] { service_back.GetAt(0).name, service_back.GetAt(1).name, service_back.GetAt(2).name });
			// Find matches codes without case; a service with no DateExpire reads back as 0 ticks,
			// and an unknown code gives null.
			Assert.Equal(new DateTime(2025, 1, 31), service_back.Find("s1").d_expire);
			Assert.Equal(0, service_back.Find("S2").d_expire.Ticks);
			Assert.Null(service_back.Find("S9"));
		}

		[Fact]
		public void SortedListsFollowAnItemThatIsReplaced()
		{
			CertifyList list = new CertifyList("<CertifyList><CertifyItem Name=\"B\" /><CertifyItem Name=\"C\" /><CertifyItem Name=\"D\" /></CertifyList>");
			CertifyItem z = new CertifyItem();
			z.name = "Z";
			// SetAt returns the index the item moves to after sorting: Z moves from 0 to 2,
			// bringing C to the front; A moves from 1 to 0, pushing B to 1.
			Assert.Equal(2, list.SetAt(0, z));
			Assert.Equal("C", list.GetAt(0).name);
			ServiceList services = new ServiceList("<ServiceList><ServiceItem Name=\"B\" /><ServiceItem Name=\"C\" /></ServiceList>");
			ServiceItem a = new ServiceItem();
			a.name = "A";
			Assert.Equal(0, services.SetAt(1, a));
			Assert.Equal("B", services.GetAt(1).name);
		}

		[Fact]
		public void PackageListKeepsItsOrderAndLeavesOutEmptyCounts()
		{
			// Packages keep their markup order instead of sorting by name, and Find matches
			// service codes without case.
			PackageList list = new PackageList("<PackageList><PackageItem Name=\"Gold\"><PackageService Code=\"TAX\" Years=\"1\" /><PackageService Code=\"AUD\" Days=\"10\" Months=\"2\" /></PackageItem><PackageItem Name=\"Basic\" /></PackageList>");
			PackageService s = new PackageService();
			s.code = "ADV";
			s.days = 0;
			s.months = -1;
			// A negative month count is not written and reads back as 0; AUD has no Years
			// attribute and reads back 0 as well.
			list[1].Add(s);

			PackageList back = new PackageList(list.MarkupOut());
			Assert.Equal(new[] { "Gold", "Basic" }, new[] { back[0].name, back[1].name });
			Assert.Equal(new[] { "TAX", "AUD" }, new[] { back[0][0].code, back[0][1].code });
			PackageService aud = back[0].Find("aud");
			Assert.Equal(new[] { 10, 2, 0 }, new[] { aud.days, aud.months, aud.years });
			Assert.Equal(0, back[1].Find("ADV").months);
			Assert.DoesNotContain("Months", list[1].MarkupOut());
			Assert.Null(back[1].Find("TAX"));
		}

		[Fact]
		public void StatLoginReplacesTheLastLoginOfTheStats()
		{
			XmlDocument d = new XmlDocument();
			d.LoadXml("<Stats><LastLogin Date=\"2024-01-01 00:00:00\" Venue=\"Old\" Extra=\"x\" /><Other /></Stats>");
			DateTime when = new DateTime(2024, 5, 6, 7, 8, 0);
			// Revise replaces LastLogin as a whole element: its Extra attribute goes, no second
			// LastLogin appears and the Other sibling stays.
			new StatLogin(when, "Desk & 2").Revise(d.DocumentElement);

			XmlDocument back = new XmlDocument();
			back.LoadXml(d.OuterXml);
			Assert.Equal(1, back.DocumentElement.SelectNodes("LastLogin").Count);
			Assert.NotNull(back.DocumentElement["Other"]);
			Assert.False(back.DocumentElement["LastLogin"].HasAttribute("Extra"));
			StatLogin login = new StatLogin();
			login.Pull(back.DocumentElement["LastLogin"]);
			Assert.Equal(when, login.date);
			// Text is the date in the short "g" pattern, a dash and the venue; a zero date gives
			// empty Text.
			Assert.Equal(when.ToString("g") + " - Desk & 2", login.Text);
			Assert.Equal("", new StatLogin(new DateTime(0), "Desk").Text);
		}

		[Fact]
		public void LastSponsorIsKeptInTheAccountStats()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null, "Class", 1L);
			Stores.Add(store, "TransItem", account, "Class", 1L, "SponsorNumber", "S1", "TransNumber", "T1");
			Stores.Add(store, "TransItem", account, "Class", 1L, "SponsorNumber", "S2", "TransNumber", "T2", "CashierTable", "UserProfile", "CashierGuid", "g", "CashierName", "Ann & Bob");
			Stores.Add(store, "TransItem", account, "Class", 1L, "TransNumber", "T3");
			// After Refresh and a fresh read, the account's stats hold the last row with a sponsor
			// number. T3 has none, so T2 and its cashier fields are kept.
			UtilityAccount.Refresh(Stores.Node(store, account, "TransItem"), store);

			store.Read(account);
			ArrayList accounts = new ArrayList();
			accounts.Add(ModuleData.FromTable(account));
			StatLastSponsor sponsor = new StatLastSponsor(StreamAccount.Stats(accounts).GetPacket("LastSponsor"));
			Assert.Equal(new[] { "T2", "S2", "UserProfile", "g", "Ann & Bob" },
				new[] { sponsor.t_number, sponsor.s_number, sponsor.c_table, sponsor.c_guid, sponsor.c_name });
		}

		[Fact]
		public void LoanPaymentStatMarksTheEarliestPaidToDate()
		{
			ArrayList loans = new ArrayList();
			loans.Add(new StatLoanPayment(new DateTime(2024, 5, 1), 20M));
			loans.Add(new StatLoanPayment(new DateTime(2024, 3, 1), 35.5M));
			loans.Add(new StatLoanPayment(new DateTime(2024, 4, 1), 10M));
			// Mark picks the earliest paid-to date, March 1 with 35.5, neither the first nor the
			// last added; an empty list gives null.
			StatLoanPayment mark = StatLoanPayment.Mark(loans);
			XmlDocument d = new XmlDocument();
			d.AppendChild(d.CreateElement("LoanPayment"));
			mark.MarkupOut(d.DocumentElement);
			string stats = DataNetStats.Revise("", "LoanPayment", d);

			XmlDocument s = new XmlDocument();
			s.LoadXml(stats);
			// back starts with other values, so the check shows MarkupIn overwrites both.
			StatLoanPayment back = new StatLoanPayment(Jan, 1M);
			back.MarkupIn(s.DocumentElement["LoanPayment"]);
			Assert.Equal(new DateTime(2024, 3, 1), back.date);
			Assert.Equal(35.5M, back.amount);
			// An item with no date removes the Date attribute.
			new StatLoanPayment().MarkupOut(s.DocumentElement["LoanPayment"]);
			Assert.False(s.DocumentElement["LoanPayment"].HasAttribute("Date"));
			Assert.Null(StatLoanPayment.Mark(new ArrayList()));
		}

		[Fact]
		public void RateAccountReadsItsEntriesInDateOrder()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null, "Type", 2L, "Name", "Flexi & Co");
			// The March entry is added before the January one, but they read back in date order.
			Stores.Rate(store, account, new DateTime(2024, 3, 1), "LOW", 7M, "HIGH", 4.25M);
			Stores.Rate(store, account, Jan, "LOW", 3M);
			RateAccount rates = new RateAccount(account);
			rates.Read(store, account.MyName, account.MyGuid);

			RateAccount back = new RateAccount();
			back.DocumentIn(rates.DocumentOut());
			Assert.Equal(2L, back.type);
			Assert.Equal("Flexi & Co", back.name);
			Assert.Equal(new[] { Jan, new DateTime(2024, 3, 1) }, new[] { back[0].date, back[1].date });
			// Find gives the last entry on or before the date: February 15 gives the January
			// entry, and a date before all entries gives -1.
			Assert.Equal(0, back.Find(new DateTime(2024, 2, 15)));
			Assert.Equal(-1, back.Find(new DateTime(2023, 12, 31)));
			RateEntry march = back.GetEntry(new DateTime(2024, 12, 31));
			// GetRate matches the tag without case and returns its first argument when the tag is
			// absent; a band's title is "Band " followed by its tag.
			Assert.Equal(4.25M, march.GetRate(0M, "high"));
			Assert.Equal("Band HIGH", march[march.Find("HIGH")].title);
			// A date before every entry gives an entry with an empty list, not null.
			Assert.Empty(back.GetEntry(new DateTime(2023, 1, 1)).list);
			back.DocumentIn("<RateBook />");
			// Reading a book with no entries leaves the two entries already read.
			Assert.Equal(2, back.Count);

			MenuBand low = new MenuBand();
			low.tag = "LOW";
			low.rmin = 1M;
			low.rmax = 5M;
			MenuBand mid = new MenuBand();
			mid.tag = "MID";
			mid.rmin = 1M;
			mid.rmax = 5M;
			Assert.Equal(5M, low.Validate(march.GetRate(0M, low.tag)));
			// Validate keeps a rate within rmin and rmax: LOW's 7 comes down to 5, and MID, absent
			// from the March entry, gets the 0 default and goes up to 1.
			Assert.Equal(1M, mid.Validate(march.GetRate(0M, mid.tag)));
		}

		/// <summary>
		/// A transaction row as the floor packet of an account carries it.
		/// </summary>
		static Packet Trans(UtilityStore store, TableBasic account, params object[] values)
		{
			Packet p = new Packet();
			// TableTrans.Pull turns the new row into the packet form a floor day's Transactions
			// carry.
			TableTrans.Pull(p, Stores.Add(store, "TransItem", account, values));
			return p;
		}

		[Fact]
		public void CheckReserveHoldsChequesUntilTheyClear()
		{
			UtilityStore store = Stores.New();
			TableBasic account = Stores.Add(store, "Account", null);
			object[] cheque = { "Class", 1L, "IsAuto", true, "AutoAction", (long)ActionCredit.Payment, "Method", (long)PaymentMethod.Check };
			Packet floor = new Packet();
			Packet day1 = new Packet();
			day1["Date"] = new DateTime(2024, 3, 1, 15, 0, 0);
			day1["Transactions", 0] = Trans(store, account, cheque.Concat(new object[] { "TransNumber", "CK1", "Amount", 100M }).ToArray());
			day1["Transactions", 1] = Trans(store, account, cheque.Concat(new object[] { "TransNumber", "CK1", "Amount", 40M }).ToArray());
			day1["Transactions", 2] = Trans(store, account, "Class", 1L, "IsAuto", true, "Method", (long)PaymentMethod.Cash, "TransNumber", "C1", "Amount", 70M);
			day1["Transactions", 3] = Trans(store, account, cheque.Concat(new object[] { "TransNumber", "CK2", "Amount", 25M }).ToArray());
			floor["Day", 0] = day1;
			Packet day2 = new Packet();
			day2["Date"] = new DateTime(2024, 3, 4);
			day2["Transactions", 0] = Trans(store, account, "Class", 0L, "IsAuto", true, "AutoAction", (long)ActionDebit.Fee, "FeeType", "retcheck", "FeeReference", "ck1");
			floor["Day", 1] = day2;
			floor["Day", 2] = new Packet();
			CheckReserveList list = new CheckReserveList();
			// Only two items are held: the first is CK1 at 100, the second CK1 row adds no item,
			// the cash row is not held, and the empty third day adds nothing.
			list.Add(floor);

			Assert.Equal(2, list.List.Count);
			Assert.Equal(100M, ((CheckReserveItem)list.List[0]).Amount);
			PayCheck hold = new PayCheck();
			hold.funds.days = 5;
			// With a five-day hold from March 1, both cheques, 100 and 25, are still held late on
			// March 5 despite the retcheck fee of March 4 naming ck1; from March 6 nothing is
			// held.
			Assert.Equal(125M, list.GetReserve(hold, new DateTime(2024, 3, 5, 23, 0, 0)));
			Assert.Equal(0M, list.GetReserve(hold, new DateTime(2024, 3, 6)));
		}

		[Fact]
		public void BillingPeriodStepsByModeAndReadsTheModeBack()
		{
			DateTime from = new DateTime(2023, 8, 31);
			DateTime half = BillingPeriod.PeriodDateTo(2023, 8, 31, 1);
			// Mode 1 steps six months, 2 three months, 3 one month and 0 one year, cut to the last
			// day of a shorter month: August 31 gives February 29 and November 30, and February 29
			// gives February 28. Mode 9 returns the start.
			Assert.Equal(new DateTime(2024, 2, 29), half);
			Assert.Equal(new DateTime(2023, 11, 30), BillingPeriod.PeriodDateTo(2023, 8, 31, 2));
			Assert.Equal(new DateTime(2024, 1, 31), BillingPeriod.PeriodDateTo(2023, 12, 31, 3));
			Assert.Equal(new DateTime(2025, 2, 28), BillingPeriod.PeriodDateTo(2024, 2, 29, 0));
			Assert.Equal(from, BillingPeriod.PeriodDateTo(2023, 8, 31, 9));
			// GetMode reads the step from two dates, and still reads 3 with the later date first;
			// a two-month span gives 0, the same as a full year.
			Assert.Equal(1, BillingPeriod.GetMode(from, half));
			Assert.Equal(2, BillingPeriod.GetMode(from, new DateTime(2023, 11, 30)));
			Assert.Equal(3, BillingPeriod.GetMode(new DateTime(2024, 1, 31), new DateTime(2023, 12, 31)));
			Assert.Equal(0, BillingPeriod.GetMode(from, new DateTime(2024, 8, 31)));
			Assert.Equal(0, BillingPeriod.GetMode(from, new DateTime(2023, 10, 31)));
		}
	}
}
