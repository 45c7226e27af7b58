/*
 * Each test adds a row to the in-memory store and copies it into a Packet with a table class's
 * Pull. Where shown, it then writes the packet into a Template's text with ToTemplate and into a
 * SortedList of tokens with ToHash. Pull renames or prefixes some columns, derives values such as
 * an age or joined names, and skips columns that the row's kind, flags or state do not carry; the
 * tests therefore check absent keys with TestValue as well as present ones. ToTemplate replaces
 * $tokens, and a true flag such as $IsIssued becomes empty so that its paired date shows. Tokens
 * with no value are either blanked or left in place, as the expected texts show case by case.
 */
using System;
using System.Collections;
using System.Text;
using Library;
using MelmeVex;
using Xunit;
using static Tests.MelmeVex.Stores;

namespace Tests.MelmeVex
{
	using Canvas = Library.Canvas;

	/// <summary>
	/// Rows read through the store, pulled into packets, and the packets put into documents.
	/// </summary>
	public class RowTests
	{
		/// <summary>
		/// Formats with the current culture's short date, so the expected texts follow whichever
		/// culture runs the tests, as the templates' dates are expected to.
		/// </summary>
		private static string D(int year, int month, int day)
		{
			return new DateTime(year, month, day).ToString("d");
		}

		[Fact]
		public void ContractRowFillsPacketAndDocument()
		{
			UtilityStore store = Stores.New();
			// The birth date falls one day short of 40 years before today, so the expected age is
			// 39.
			TableBasic t = Stores.Add(store, "Contract", null, "Type", "Term", "Class", 2L, "CurrencyCode", "USD",
				"PolicyNumber", "P-7", "DateOpened", new DateTime(2023, 3, 14), "IsIssued", true,
				"DateIssued", new DateTime(2023, 4, 1), "IssuedBy", "Ann", "CompanyName", "Acme", "ProductName", "Life 10",
				"BillAmount", 12.5m, "NotifyPhone", true, "DatePaidTo", new DateTime(2024, 1, 31),
				"DataPerson", Markup("ClientName", "Bo Li", "ClientDOB", DateTime.Today.AddYears(-40).AddDays(1)),
				"DataBeneficiary", Markup("Name", "Cy"), "DataContract", Markup("Face", "1000"));
			Packet p = new Packet();
			// The row's MyGuid is copied as GuidContract, and the client name is lifted out of
			// DataPerson to a top-level key.
			TableContract.Pull(p, t);

			Assert.Equal(t.MyGuid, p["GuidContract"]);
			Assert.Equal(2L, p["Class"]);
			Assert.Equal(12.5m, p["BillAmount"]);
			Assert.Equal(true, p["NotifyPhone"]);
			Assert.Equal(new DateTime(2024, 1, 31), p["DatePaidTo"]);
			Assert.Equal("Ann", p["IssuedBy"]);
			// IsClosed is written as false even though the row has no such column, while the close
			// and pending fields are left out entirely.
			Assert.Equal(false, p["IsClosed"]);
			Assert.False(p.TestValue("DateClosed") || p.TestValue("PendingIssue") || p.TestValue("PendingReinstate"));
			Assert.Equal(39, p.GetPacket("DataPerson").GetInt32("ClientAge"));
			Assert.Equal("Bo Li", p["ClientName"]);
			Assert.Equal("Cy", p.GetPacket("DataBeneficiary").GetString("Name"));
			Assert.Equal("1000", p.GetPacket("DataContract").GetString("Face"));

			// The currency name is derived from the code. $IsIssued turns empty because the
			// contract is issued, while the $IsClosed$DateClosed pair of an unclosed contract is
			// left as written.
			Template doc = new Template("$PolicyNumber $CurrCode ($CurrName) $DateOpened $IsIssued$DateIssued $IsClosed$DateClosed $CompanyName: $ProductName");
			TableContract.ToTemplate(doc, p);
			Assert.Equal("P-7 USD (US Dollar) " + D(2023, 3, 14) + " " + D(2023, 4, 1) + " $IsClosed$DateClosed Acme: Life 10", doc.Text);
			SortedList h = new SortedList();
			TableContract.ToHash(h, p);
			// The hash agrees: an empty string for the true flag and no key for the false one.
			Assert.Equal(string.Empty, h["$IsIssued"]);
			Assert.Equal(D(2023, 4, 1), h["$DateIssued"]);
			Assert.False(h.ContainsKey("$IsClosed"));
			Assert.Equal("US Dollar", h["$CurrName"]);
		}

		[Fact]
		public void ClosedContractBringsItsCloseFieldsAndReadsAClearedPaidToDateAsNone()
		{
			UtilityStore store = Stores.New();
			// Pending-issue and close fields come through because their flags are set. DataPerson
			// has no birth date, so no ClientAge is derived.
			TableBasic t = Stores.Add(store, "Contract", null, "PendingIssue", true, "DatePendingIssue", new DateTime(2023, 2, 1),
				"IsClosed", true, "DateClosed", new DateTime(2024, 5, 6), "ClosedBy", "Ed", "ClosedReason", "Lapse", "ClosedCode", 1L,
				"DataPerson", Markup("ClientName", "Di"), "DataBeneficiary", "<Packet/>", "DataContract", "<Packet/>");
			Packet p = new Packet();
			TableContract.Pull(p, t);

			Assert.Equal(true, p["PendingIssue"]);
			Assert.Equal(new DateTime(2023, 2, 1), p["DatePendingIssue"]);
			Assert.Equal(1L, p["ClosedCode"]);
			Assert.Equal("Lapse", p["ClosedReason"]);
			Assert.Equal(false, p["IsIssued"]);
			Assert.False(p.TestValue("IssuedBy") || p.GetPacket("DataPerson").TestValue("ClientAge"));
			// A row without DatePaidTo yields a zero DateTime rather than a missing key.
			Assert.Equal(new DateTime(0), p["DatePaidTo"]);
			Template doc = new Template("$IsIssued$DateIssued $IsClosed$DateClosed");
			TableContract.ToTemplate(doc, p);
			// The contract is not issued, so that pair stays untouched, while the closed pair
			// collapses to just the close date.
			Assert.Equal("$IsIssued$DateIssued " + D(2024, 5, 6), doc.Text);
		}

		[Fact]
		public void StoredCanvasComesBackAsItsBytes()
		{
			Canvas c = new Canvas();
			// Two pages of text. TextOut returns Base64, which is what TheCanvas stores.
			c.Reset("", 4 * 1440, 3 * 1440);
			c.PutText("Receipt");
			c.NewPage();
			c.PutText("Terms");
			string text = c.TextOut();
			UtilityStore store = Stores.New();
			Packet contract = new Packet(), trans = new Packet(), rebate = new Packet(), none = new Packet();
			// Three different tables read the same stored text, and each is expected to decode it
			// into identical bytes.
			TableContract.PullCanvas(contract, Stores.Add(store, "Contract", null, "TheCanvas", text));
			TableTrans.PullCanvas(trans, Stores.Add(store, "TransItem", null, "TheCanvas", text));
			TableRebate.PullCanvas(rebate, Stores.Add(store, "Rebate", null, "TheCanvas", text));
			// A row without TheCanvas leaves no key.
			TableTrans.PullCanvas(none, Stores.Add(store, "TransItem", null));

			byte[] bytes = Convert.FromBase64String(text);
			Assert.Equal(bytes, contract["TheCanvas"]);
			Assert.Equal(bytes, trans["TheCanvas"]);
			Assert.Equal(bytes, rebate["TheCanvas"]);
			Assert.False(none.TestValue("TheCanvas"));
			Canvas d = new Canvas();
			// Loading the decoded bytes back restores both pages.
			d.DataIn((byte[])trans["TheCanvas"]);
			Assert.Equal(2, d.PageTotal);
		}

		[Fact]
		public void CardPaymentRowFillsPacketAndDocument()
		{
			UtilityStore store = Stores.New();
			// A card payment (Class 1, Method 3) that also carries bank, check and cashier-table
			// columns, which Pull is expected to drop.
			TableBasic t = Stores.Add(store, "TransItem", null, "TransNumber", "T-9", "DateCreated", new DateTime(2024, 6, 3),
				"CreatedBy", "Flo", "Class", 1L, "Method", 3L, "BankName", "Bank", "CheckNumber", "55",
				"CardType", "VISA", "CardNumber", "4111-1111-1111-1234", "CardDateExpire", new DateTime(2027, 4, 1),
				"CardName", "G Ho", "CardSecurity", "123",
				"DataCardholder", Markup("Name", "Gus Ho", "Address", "1 Main St", "NotifyPhone", true),
				"CashierTable", "UserProfile", "ClearedState", 3L, "DateCleared", new DateTime(2024, 6, 5),
				"ClearedBy", "Hal", "ClearedNumber", "C1", "ClearedReason", "Stolen", "Description", "Premium",
				"Amount", -100m, "Net", -97.5m);
			Packet p = new Packet();
			TableTrans.Pull(p, t);

			Assert.Equal(t.MyGuid, p["GuidTrans"]);
			Assert.Equal(3L, p["Method"]);
			Assert.Equal(new DateTime(2027, 4, 1), p["CardDateExpire"]);
			// The holder name comes from DataCardholder, not from CardName.
			Assert.Equal("Gus Ho", p["HolderName"]);
			Assert.Equal(true, p["HolderNotifyPhone"]);
			Assert.False(p.TestValue("BankName") || p.TestValue("CheckNumber") || p.TestValue("CashierTable"));
			// With no DateReceived or CashierName columns, DateCreated and CreatedBy fill those
			// keys.
			Assert.Equal(new DateTime(2024, 6, 3), p["DateReceived"]);
			Assert.Equal("Flo", p["CashierName"]);
			Assert.Equal("Stolen", p["ClearedReason"]);
			// Absent DataFixed and DataExchange columns leave no keys.
			Assert.False(p.TestValue("DataFixed") || p.TestValue("DataExchange"));

			// Expected values: the dashed number is masked to its last four digits and the expiry
			// shows month and two-digit year. The security code prints as asterisks. The amount of
			// -100 and net of -97.50 print as positives, and the fee is their difference, 2.50, so
			// $HasFee turns empty. $HolderPhone and $Lottery have no value and stay as written.
			Template doc = new Template("$TransNumber $DateTrans $CardType $CardNumber $CardDate $CardSecurity $HolderName, $HolderAddress, $HolderPhone $Lottery $DateReceived $CashierName $DateCleared $ClearedNumber $ClearedReason $TransDescribe $Amount $Net $Fee$HasFee $AmountCode");
			TableTrans.ToTemplate(doc, p, "USD");
			Assert.Equal("T-9 " + D(2024, 6, 3) + " Visa **** **** **** 1234 04/27 *** Gus Ho, 1 Main St, $HolderPhone $Lottery " + D(2024, 6, 3) +
				" Flo " + D(2024, 6, 5) + " C1 Stolen Premium $100.00 $97.50 $2.50 USD", doc.Text);
			// The hash carries the fee and an empty $HasFee, and has no key for the phone that was
			// never filled.
			SortedList h = new SortedList();
			TableTrans.ToHash(h, p, "USD");
			Assert.Equal("$2.50", h["$Fee"]);
			Assert.Equal(string.Empty, h["$HasFee"]);
			Assert.Equal("Stolen", h["$ClearedReason"]);
			Assert.False(h.ContainsKey("$HolderPhone"));
		}

		[Fact]
		public void ChargeAndCheckRowsKeepOnlyTheFieldsTheirKindCarries()
		{
			UtilityStore store = Stores.New();
			Packet charge = new Packet(), open = new Packet(), check = new Packet();
			// A posted charge (Class 0) keeps its period, debit list and posting date.
			TableTrans.Pull(charge, Stores.Add(store, "TransItem", null, "Class", 0L, "PeriodDateFrom", new DateTime(2024, 1, 1),
				"PeriodDateTo", new DateTime(2024, 1, 31), "DebitList", "D1", "IsPosted", true, "DatePosted", new DateTime(2024, 2, 1)));
			// The same charge unposted drops its period and debit list, and no Method is written
			// for a charge.
			TableTrans.Pull(open, Stores.Add(store, "TransItem", null, "Class", 0L, "PeriodDateFrom", new DateTime(2024, 1, 1), "DebitList", "D1"));
			// A check (Method 1) keeps its check and cashier columns but drops the card type. At
			// cleared state 2 it also drops the cleared reason, which the state 3 row in the card
			// test keeps.
			TableTrans.Pull(check, Stores.Add(store, "TransItem", null, "Class", 1L, "Method", 1L, "BankName", "Bank",
				"CheckNumber", "55", "CardType", "VISA", "DateReceived", new DateTime(2024, 3, 2), "CashierTable", "UserProfile",
				"CashierGuid", "g1", "CashierName", "Ivy", "ClearedState", 2L, "DateCleared", new DateTime(2024, 3, 9),
				"ClearedNumber", "A1", "ClearedReason", "none"));

			Assert.Equal("D1", charge["DebitList"]);
			Assert.Equal(new DateTime(2024, 2, 1), charge["DatePosted"]);
			Assert.False(open.TestValue("PeriodDateFrom") || open.TestValue("DebitList") || open.TestValue("Method"));
			Assert.Equal("55", check["CheckNumber"]);
			Assert.Equal("g1", check["CashierGuid"]);
			Assert.Equal(new DateTime(2024, 3, 2), check["DateReceived"]);
			Assert.False(check.TestValue("CardType") || check.TestValue("DataCardholder") || check.TestValue("ClearedReason"));

			Template doc = new Template("[$PeriodFrom-$PeriodTo]");
			TableTrans.ToTemplate(doc, charge, "USD");
			Assert.Equal("[" + D(2024, 1, 1) + "-" + D(2024, 1, 31) + "]", doc.Text);
			doc = new Template("[$PeriodFrom-$PeriodTo]");
			TableTrans.ToTemplate(doc, open, "USD");
			// Unlike unfilled tokens elsewhere, the period tokens are blanked when the row has no
			// period.
			Assert.Equal("[-]", doc.Text);
			doc = new Template("$BankName $CheckNumber [$CardType] $DateCleared $ClearedNumber [$ClearedReason] $CashierName");
			TableTrans.ToTemplate(doc, check, "USD");
			// For the check, the card type and cleared reason print empty rather than staying as
			// tokens.
			Assert.Equal("Bank 55 [] " + D(2024, 3, 9) + " A1 [] Ivy", doc.Text);
		}

		[Fact]
		public void FixedLoanAndExchangeFillTheirTokens()
		{
			UtilityStore store = Stores.New();
			// A Class 0 row with fixed terms of 8 payments of 110 against a total of 1200, plus an
			// exchange into EUR of 40 with no fee.
			TableBasic t = Stores.Add(store, "TransItem", null, "Class", 0L, "Amount", 500m, "Net", 500m,
				"DataFixed", Markup("Date", new DateTime(2024, 1, 15), "Count", 8, "Mode", 2, "Payment", 110m, "Total", 1200m),
				"DataExchange", Markup("CodeIn", "EUR", "Amount", 40m, "Net", 40m));
			Packet p = new Packet();
			TableTrans.Pull(p, t);

			Template doc = new Template("$FixedDate-$FixedDateStop $FixedMode2$HasFixed $FixedCount x $FixedPayment = $FixedCost + $FixedInterest | $Amount $AmountCode$HasFee");
			TableTrans.ToTemplate(doc, p, "USD");
			// The stop date lies two years after the start for count 8 and mode 2. Cost is 8 times
			// 110, or 880, and interest is 1200 minus 880, or 320. $FixedMode2 and $HasFixed are
			// both blank, leaving two spaces. The exchange makes EUR the money and the code in
			// place of the USD passed in, and since amount equals net, $HasFee stays as written.
			Assert.Equal(D(2024, 1, 15) + "-" + D(2026, 1, 15) + "  8 x €110.00 = €880.00 + €320.00 | €40.00 EUR$HasFee", doc.Text);
			SortedList h = new SortedList();
			TableTrans.ToHash(h, p, "USD");
			Assert.Equal(string.Empty, h["$FixedMode2"]);
			Assert.Equal("Euro", h["$AmountName"]);
		}

		[Fact]
		public void RebateRowFillsPacketAndDocument()
		{
			UtilityStore store = Stores.New();
			Packet open = new Packet(), closed = new Packet();
			// An open rebate: its keys are prefixed with Rebate, and IsClosed is written as false
			// with no close date.
			TableRebate.Pull(open, Stores.Add(store, "Rebate", null, "RebateIdentity", 4L, "RebateNumber", "R-4", "IsAuto", true,
				"Type", "Loyal", "Name", "Year end", "DateRebate", new DateTime(2024, 12, 31), "Amount", 25m,
				"DateOpened", new DateTime(2024, 1, 2), "Notification", "mail"));
			TableRebate.Pull(closed, Stores.Add(store, "Rebate", null, "IsClosed", true, "DateClosed", new DateTime(2025, 1, 5)));

			Assert.Equal(4L, open["RebateIdentity"]);
			Assert.Equal(true, open["RebateIsAuto"]);
			Assert.Equal("mail", open["RebateNotification"]);
			Assert.Equal(false, open["RebateIsClosed"]);
			Assert.False(open.TestValue("RebateDateClosed"));
			// The closed row has no IsAuto column and reads as false.
			Assert.Equal(false, closed["RebateIsAuto"]);
			Assert.Equal(new DateTime(2025, 1, 5), closed["RebateDateClosed"]);

			string text = "$RebateNumber $RebateType $RebateName $DateRebate $RebateAmount $RebateAmountCode $RebateDateOpened $RebateIsClosed$RebateDateClosed";
			Template doc = new Template(text);
			TableRebate.ToTemplate(doc, open, "USD");
			// The open rebate leaves its close pair as written; the closed one below prints only
			// the date.
			Assert.Equal("R-4 Loyal Year end " + D(2024, 12, 31) + " $25.00 USD " + D(2024, 1, 2) + " $RebateIsClosed$RebateDateClosed", doc.Text);
			doc = new Template("$RebateIsClosed$RebateDateClosed");
			TableRebate.ToTemplate(doc, closed, "USD");
			Assert.Equal(D(2025, 1, 5), doc.Text);
			SortedList h = new SortedList();
			TableRebate.ToHash(h, open, "USD");
			Assert.Equal("$25.00", h["$RebateAmount"]);
			Assert.False(h.ContainsKey("$RebateIsClosed"));
		}

		[Fact]
		public void ServiceRowCopiesApprovalAndProcessingOnlyWhenFlagged()
		{
			UtilityStore store = Stores.New();
			Packet done = new Packet(), approved = new Packet(), asked = new Packet();
			// Approved and processed: the approval and processing fields come through, and
			// FormData is stored as UTF-8 bytes, checked with non-ASCII text. FormState is copied
			// as well.
			TableService.Pull(done, Stores.Add(store, "ServiceForm", null, "CreatedBy", "Jo", "IsApproved", true,
				"DateApproved", new DateTime(2024, 2, 1), "ApprovedBy", "Kim", "DateTarget", new DateTime(2024, 3, 1),
				"IsProcessed", true, "DateProcessed", new DateTime(2024, 2, 20), "ProcessedBy", "Lu",
				"FormName", "Change", "FormData", "Größe", "FormState", true));
			// Approved only: IsProcessed is written as false, and no processing date is copied.
			TableService.Pull(approved, Stores.Add(store, "ServiceForm", null, "IsApproved", true,
				"DateApproved", new DateTime(2024, 2, 1), "DateTarget", new DateTime(2024, 3, 1)));
			// Processed without approval: IsApproved reads false, and neither the target date nor
			// the row's IsProcessed is carried over.
			TableService.Pull(asked, Stores.Add(store, "ServiceForm", null, "IsProcessed", true));

			Assert.Equal("Kim", done["ApprovedBy"]);
			Assert.Equal(new DateTime(2024, 2, 20), done["DateProcessed"]);
			Assert.Equal(Encoding.UTF8.GetBytes("Größe"), done["FormData"]);
			Assert.Equal(true, done["FormState"]);
			Assert.Equal(false, approved["IsProcessed"]);
			Assert.False(approved.TestValue("DateProcessed"));
			Assert.Equal(false, asked["IsApproved"]);
			Assert.False(asked.TestValue("DateTarget") || asked.TestValue("IsProcessed") || asked.TestValue("FormData"));
		}

		[Fact]
		public void ClaimRowCopiesCloseFieldsOnlyWhenClosed()
		{
			UtilityStore store = Stores.New();
			Packet open = new Packet(), closed = new Packet();
			// The open claim has a ClosedBy column, which is not copied because the claim is not
			// closed.
			TableClaim.Pull(open, Stores.Add(store, "Claim", null, "ClaimIdentity", 3L, "ClaimNumber", "C-3",
				"DateOpened", new DateTime(2024, 4, 4), "OpenedBy", "Mo", "ClosedBy", "Ned"));
			TableClaim.Pull(closed, Stores.Add(store, "Claim", null, "IsClosed", true, "DateClosed", new DateTime(2024, 5, 5),
				"ClosedBy", "Ned", "ClosedReason", "Paid"));

			Assert.Equal(3L, open["ClaimIdentity"]);
			Assert.Equal(new DateTime(2024, 4, 4), open["DateOpened"]);
			Assert.Equal(false, open["IsClosed"]);
			Assert.False(open.TestValue("ClosedBy"));
			Assert.Equal(new DateTime(2024, 5, 5), closed["DateClosed"]);
			Assert.Equal("Paid", closed["ClosedReason"]);
		}

		[Fact]
		public void UserRowFillsAgentAndBrokerKeys()
		{
			UtilityStore store = Stores.New();
			TableBasic t = Stores.Add(store, "UserProfile", null, "LicenseNumber", "L1", "ProducerNumber", "P2",
				"NameFirst", "Olga", "NameMiddle", "Mae", "NameLast", "Park", "OfficeName", "North", "OfficeAddress", "2 Elm",
				"OfficeCity", "Reno", "OfficeStateCode", "NV", "OfficeStateName", "Nevada", "OfficeZip", "89501",
				"CompanyName", "Broker Co", "CompanyCity", "Elko", "CompanyStateName", "Nevada");
			Packet p = new Packet();
			// A value already in the packet is kept, since the row has no agent number to write
			// over it.
			p["AgentNumber"] = "kept";
			// Mode 0 builds the agent locale with the state code. With no company state code, the
			// broker locale is just the city. The middle name is cut to an initial in AgentName
			// and kept whole in AgentNameFormal.
			TableUser.Pull(p, t, 0);

			Assert.Equal("L1", p["AgentLicense"]);
			Assert.Equal("P2", p["ProducerNumber"]);
			Assert.Equal("kept", p["AgentNumber"]);
			Assert.False(p.TestValue("AgentServiceList"));
			Assert.Equal("Olga M. Park", p["AgentName"]);
			Assert.Equal("Olga Mae Park", p["AgentNameFormal"]);
			Assert.Equal("Reno, NV, 89501", p["AgentLocale"]);
			Assert.Equal("Broker Co", p["BrokerName"]);
			Assert.Equal("Elko", p["BrokerLocale"]);
			// Mode 1 writes the full address with the state name and adds the state name to the
			// broker locale. Keys from the first pull remain in the packet.
			TableUser.Pull(p, t, 1);
			Assert.Equal("2 Elm, Reno, Nevada, 89501", p["AgentAddFull"]);
			Assert.Equal("Elko, Nevada", p["BrokerLocale"]);

			Template doc = new Template("$AgentName / $AgentNameReverse / $AgentAgency / $AgentAddFull / $AgentLicense");
			TableUser.ToTemplate(doc, p);
			// ToTemplate does not fill $AgentLicense, so it stays as written. The reversed name
			// puts the initial last, and AgentAgency comes from the office name.
			Assert.Equal("Olga M. Park / Park, Olga M. / North / 2 Elm, Reno, Nevada, 89501 / $AgentLicense", doc.Text);
			SortedList h = new SortedList();
			TableUser.ToHash(h, p);
			Assert.Equal("Park, Olga M.", h["$AgentNameReverse"]);
			// ToHash adds exactly four keys for this packet.
			Assert.Equal(4, h.Count);
		}

		[Fact]
		public void SponsorRowFillsPacketAndDocument()
		{
			UtilityStore store = Stores.New();
			// A sponsor with two address lines. Pull joins them into SponsorAddress, and
			// SponsorAddFull adds city, state code and zip.
			TableBasic t = Stores.Add(store, "Sponsor", null, "SponsorIdentity", 12L, "SponsorNumber", "S-12",
				"NameFirst", "Pat", "NameLast", "Quinn", "Address", "3 Oak", "Address2", "Unit 4", "City", "Ely",
				"StateCode", "NV", "Zip", "89301", "Phone", "555-0101", "EMail", "pq@example.org");
			Packet p = new Packet();
			TableSponsor.Pull(p, t, 0);

			Assert.Equal(12L, p["SponsorIdentity"]);
			Assert.Equal("Quinn, Pat", p["SponsorNameReverse"]);
			Assert.Equal("3 Oak, Unit 4", p["SponsorAddress"]);
			Assert.Equal("3 Oak, Unit 4, Ely, NV, 89301", p["SponsorAddFull"]);
			Template doc = new Template("$SponsorNumber $SponsorName, $SponsorAddLine2, $SponsorLocale, $SponsorPhone, $SponsorEMail");
			TableSponsor.ToTemplate(doc, p);
			// SponsorName is the first then last name, and AddLine2 is the second address line
			// alone.
			Assert.Equal("S-12 Pat Quinn, Unit 4, Ely, NV, 89301, 555-0101, pq@example.org", doc.Text);
			SortedList h = new SortedList();
			TableSponsor.ToHash(h, p);
			Assert.Equal("Ely, NV, 89301", h["$SponsorLocale"]);
			// ToHash adds sixteen keys for this packet.
			Assert.Equal(16, h.Count);
		}

		[Fact]
		public void CreditCardRowFillsPacket()
		{
			UtilityStore store = Stores.New();
			TableBasic t = Stores.Add(store, "CreditCard", null, "CardType", "AMEX", "CardNumber", "378282246310005",
				"CardDateExpire", new DateTime(2026, 8, 1), "CardName", "R Sol", "CardSecurity", "4321",
				"DataCardholder", Markup("Name", "Rae Sol", "Zip", "10001"));
			Packet p = new Packet();
			// Pull copies the card number and security code as stored; masking shows up only in
			// template output.
			TableCreditCard.Pull(p, t);

			Assert.Equal("378282246310005", p["CardNumber"]);
			Assert.Equal(new DateTime(2026, 8, 1), p["CardDateExpire"]);
			Assert.Equal("4321", p["CardSecurity"]);
			Assert.Equal("10001", p.GetPacket("DataCardholder").GetString("Zip"));
		}

		[Fact]
		public void MeRowIsReadByItsTable()
		{
			UtilityStore store = Stores.New();
			// A user row with CompanyName set: the office name comes from OfficeName and
			// CompanyName is not used, while CompanyNumber becomes MyNumber.
			TableBasic user = Stores.Add(store, "UserProfile", null, "Node", "sig-u", "NameFirst", "Sam", "NameLast", "Tu",
				"OfficeName", "West", "OfficeCity", "Reno", "OfficeStateName", "Nevada", "OfficePhone", "1", "CompanyNumber", "N7",
				"CompanyName", "Not mine");
			TableBasic provider = Stores.Add(store, "Provider", null, "NameFirst", "Uma", "CompanyName", "Prov Inc",
				"CompanyCity", "Elko", "CompanyPhone", "2", "CompanyNumber", "N8");
			TableBasic alias = Stores.Add(store, "Alias", null, "Node", "sig-a", "NameFirst", "Vic", "OfficePhone", "3");
			Packet p = new Packet();
			// MyTable records the row's table name, and the office locale joins the office city
			// and state name.
			TableMe.Pull(p, user, 1);
			Assert.Equal("UserProfile", p["MyTable"]);
			Assert.Equal(user.MyGuid, p["MyGuid"]);
			Assert.Equal("sig-u", p["MySignature"]);
			Assert.Equal("Sam Tu", p["MyName"]);
			Assert.Equal("West", p["MyOfficeName"]);
			Assert.Equal("Reno, Nevada", p["MyOfficeLocale"]);
			Assert.Equal("N7", p["MyNumber"]);

			// Pulling an alias into the same packet overwrites the keys it has values for and
			// leaves the user's office name in place.
			TableMe.Pull(p, alias, 1);
			Assert.Equal("Alias", p["MyTable"]);
			Assert.Equal("Vic", p["MyName"]);
			Assert.Equal("3", p["MyOfficePhone"]);
			Assert.Equal("West", p["MyOfficeName"]);

			// For a provider, the office name, locale, phone and number come from the company
			// columns.
			TableMe.Pull(p, provider, 1);
			Assert.Equal("Prov Inc", p["MyOfficeName"]);
			Assert.Equal("Elko", p["MyOfficeLocale"]);
			Assert.Equal("2", p["MyOfficePhone"]);
			Assert.Equal("N8", p["MyNumber"]);

			// A sponsor row changes nothing: the packet still holds the provider's table and name.
			TableMe.Pull(p, Stores.Add(store, "Sponsor", null, "NameFirst", "Wes"), 1);
			Assert.Equal("Provider", p["MyTable"]);
			Assert.Equal("Uma", p["MyName"]);
		}
	}
}
