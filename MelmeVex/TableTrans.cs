/*
 * Copies transaction records from their stored form into a Packet and from a Packet into display
 * tokens. Pull reads a ModuleData row, or a table wrapped by ModuleData.FromTable, and copies only
 * the fields that fit its class, payment method and posted, paid and cleared flags. Nested markup
 * strings become child packets, and PullCanvas decodes the canvas from Base64 into bytes. Drop
 * removes those keys again. ToTemplate and ToHash read such a packet and fill display tokens, and
 * ToTemplate also derives the fee, loan cost, interest and end date. DefClearedState gives the
 * starting ClearedState for a new payment from its method.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using Library;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
	/// <summary>
	/// Stateless helper; every member is static and works only on the arguments passed in.
	/// </summary>
	public class TableTrans
	{
		/// <summary>Determine a default cleared state when the type of payment is
		/// instantly or semi-immediately reconcilable. Debit and Credit are electronically
		/// cleared after a transaction is accepted; these are still marked as pending
		/// since the "cleared" check would be indistinguishable from a paper check however,
		/// and would likely be cleared ambiguously.</summary>
		public static ClearedState DefClearedState(
			PaymentMethod method
		)
		{
			// Every method except Debit and Credit, Cash and Check included, starts as Ignore, and
			// Pull then leaves ClearedState out of the packet entirely.
			ClearedState cstate = ClearedState.Ignore;
			switch (method)
			{
				case PaymentMethod.Debit: 
				case PaymentMethod.Credit: 
					cstate = ClearedState.Pending;
				break; 
			}
			return cstate;
		}

		//----------------------------------------------------------------
		//  DataSet <-> Packet  (ptrans)
		//----------------------------------------------------------------

		public static void Pull(Packet p, TableBasic t)
		{
			// Wraps the table with ModuleData.FromTable so both overloads share one copy routine.
			Pull(p,ModuleData.FromTable(t));
		}
		/// <summary>
		/// Fills p from d and overwrites any keys of the same name already in p. String fields such
		/// as CashierTable, CashierName, DataFixed and DataExchange are read through Length, so a
		/// null value there throws instead of being skipped.
		/// </summary>
		public static void Pull(Packet p, ModuleData d)
		{
			// The row ID goes under GuidTrans, which Drop does not remove, so the ID survives a
			// later Drop.
			p["GuidTrans"] = d.ID;
			p["TransIdentity"] = (long)d.GetField("TransIdentity");
			p["TransNumber"] = (string)d.GetField("TransNumber");
			p["DateCreated"] = (DateTime)d.GetField("DateCreated");
			p["CreatedBy"] = (string)d.GetField("CreatedBy");
			// The IsAuto, IsPosted and IsPaid groups follow one rule: the flag is always written,
			// but AutoAction, DatePosted with PostedBy, and DatePaid are written only when their
			// flag is true, so readers must test the flag first.
			if ((bool)d.GetFieldAs("IsAuto",typeof(bool)))
			{
				p["IsAuto"] = true;
				p["AutoAction"] = (long)d.GetField("AutoAction");
			}else{
				p["IsAuto"] = false;
			}
			if ((bool)d.GetFieldAs("IsPosted",typeof(bool)))
			{
				p["IsPosted"] = true;
				p["DatePosted"] = (DateTime)d.GetField("DatePosted");
				p["PostedBy"] = (string)d.GetField("PostedBy");
			}else{
				p["IsPosted"] = false;
			}
			if ((bool)d.GetFieldAs("IsPaid",typeof(bool)))
			{
				p["IsPaid"] = true;
				p["DatePaid"] = (DateTime)d.GetField("DatePaid");
			}else{
				p["IsPaid"] = false;
			}
			p["LinkNumber"] = (string)d.GetField("LinkNumber");

			// Only Debit and Credit add class fields. Any other Class value writes no Class key
			// and goes straight to the shared fields below.
			long aclass = (long)d.GetField("Class");
			switch (aclass)
			{
				case (long)MyClass.Debit:
					p["Class"] = (long)MyClass.Debit;
					// The period dates and DebitList are copied only when both period ends are
					// non-null; if either end is missing, all three are left out.
					if (!d.IsNull("PeriodDateFrom")
						&& !d.IsNull("PeriodDateTo"))
					{
						p["PeriodDateFrom"] = (DateTime)d.GetField("PeriodDateFrom");
						p["PeriodDateTo"] = (DateTime)d.GetField("PeriodDateTo");
						p["DebitList"] = (string)d.GetField("DebitList");
					}
				break; 
				case (long)MyClass.Credit:
					p["Class"] = (long)MyClass.Credit;
					long method = (long)d.GetField("Method");
					p["Method"] = method;

					bool use_bank = false;
					bool use_check = false;
					bool use_card = false;
					// The method decides which account groups are copied: Check brings the bank
					// fields plus the check number, Debit brings the bank fields only, Credit
					// brings the card fields, and Cash or any other value brings none.
					switch (method)
					{
						case (long)PaymentMethod.Cash: break; 
						case (long)PaymentMethod.Check:
							use_bank = true;
							use_check = true;
						break; 
						case (long)PaymentMethod.Debit:
							use_bank = true;
						break; 
						case (long)PaymentMethod.Credit:
							use_card = true;
						break; 
					}
					if (use_bank)
					{
						p["BankName"] = (string)d.GetField("BankName");
						p["BankRouting"] = (string)d.GetField("BankRouting");
						p["AccountNumber"] = (string)d.GetField("AccountNumber");
					}
					if (use_check)
					{
						p["CheckNumber"] = (string)d.GetField("CheckNumber");
					}
					if (use_card)
					{
						p["CardType"] = (string)d.GetField("CardType");
						p["CardNumber"] = (string)d.GetField("CardNumber");
						p["CardDateExpire"] = (DateTime)d.GetField("CardDateExpire");
						p["CardName"] = (string)d.GetField("CardName");
						p["CardSecurity"] = (string)d.GetField("CardSecurity");

						// DataCardholder is stored as markup text. It is parsed into a child
						// Packet, kept whole under DataCardholder, and also flattened into
						// Holder-prefixed keys so single values can be read without opening the
						// child.
						Packet p_holder = new Packet();
						p_holder.MarkupIn((string)d.GetField("DataCardholder"),"Packet");
						p["DataCardholder"] = p_holder;

						p["HolderNameFirst"] = p_holder.GetString("NameFirst");
						p["HolderNameMiddle"] = p_holder.GetString("NameMiddle");
						p["HolderNameLast"] = p_holder.GetString("NameLast");
						p["HolderName"] = p_holder.GetString("Name");
						p["HolderAddLine1"] = p_holder.GetString("AddLine1");
						p["HolderAddLine2"] = p_holder.GetString("AddLine2");
						p["HolderAddress"] = p_holder.GetString("Address");
						p["HolderCity"] = p_holder.GetString("City");
						p["HolderStateCode"] = p_holder.GetString("StateCode");
						p["HolderStateName"] = p_holder.GetString("StateName");
						p["HolderCountry"] = p_holder.GetString("Country");
						p["HolderZip"] = p_holder.GetString("Zip");
						p["HolderLocale"] = p_holder.GetString("Locale");
						p["HolderPhone"] = p_holder.GetString("Phone");
						p["HolderEMail"] = p_holder.GetString("EMail");
						p["HolderNotifyLetter"] = p_holder.GetBoolean("NotifyLetter");
						p["HolderNotifyPhone"] = p_holder.GetBoolean("NotifyPhone");
						p["HolderNotifyEMail"] = p_holder.GetBoolean("NotifyEMail");
					}
					p["LotteryNumber"] = (string)d.GetField("LotteryNumber");
					// DateReceived falls back to DateCreated when null, so every Credit packet
					// carries DateReceived, which ToTemplate and ToHash format without testing it.
					DateTime d_received = (DateTime)d.GetField("DateCreated");
					if (!d.IsNull("DateReceived")) d_received = (DateTime)d.GetField("DateReceived");
					p["DateReceived"] = d_received;
					p["ReceivedAt"] = (string)d.GetField("ReceivedAt");

					string cashier_table = (string)d.GetField("CashierTable");
					string cashier_guid = (string)d.GetField("CashierGuid");
					// The cashier link is written only when both table and guid are non-empty; if
					// only one of them is filled, the pair is left out.
					if (cashier_table.Length > 0 && cashier_guid.Length > 0)
					{
						p["CashierTable"] = cashier_table;
						p["CashierGuid"] = cashier_guid;
					}
					string cashier_name = (string)d.GetField("CashierName");
					// An empty cashier name falls back to CreatedBy, so CashierName is empty only
					// when both are empty.
					if (cashier_name.Length == 0) cashier_name = (string)d.GetField("CreatedBy");
					p["CashierName"] = cashier_name;
					long cleared_state = (long)d.GetField("ClearedState");
					// Ignore leaves ClearedState out of the packet entirely. Pending stores only
					// the state. Any settled state also brings the clearing date, user, number and
					// capture, and only Declined adds a reason.
					if (cleared_state != (long)ClearedState.Ignore)
					{
						p["ClearedState"] = cleared_state;
						if (cleared_state != (long)ClearedState.Pending)
						{
							p["DateCleared"] = (DateTime)d.GetField("DateCleared");
							p["ClearedBy"] = (string)d.GetField("ClearedBy");
							p["ClearedNumber"] = (string)d.GetField("ClearedNumber");
							if (cleared_state == (long)ClearedState.Declined)
							{
								p["ClearedReason"] = (string)d.GetField("ClearedReason");
							}
							// ClearedCapture is written for every state other than Ignore and
							// Pending, Declined included, after the optional reason.
							p["ClearedCapture"] = (string)d.GetField("ClearedCapture");
						}
					}
				break; 
			}

			// DataFixed and, below, DataExchange are parsed into child packets only when their
			// markup is non-empty. ToTemplate tests for these keys to decide whether to fill the
			// fixed-payment and exchange-currency tokens.
			string data_fixed = (string)d.GetField("DataFixed");
			if (data_fixed.Length > 0)
			{
				Packet p_fixed = new Packet();
				p_fixed.MarkupIn(data_fixed,"Packet");
				p["DataFixed"] = p_fixed;
			}

			p["Description"] = (string)d.GetField("Description");
			p["FeeType"] = (string)d.GetField("FeeType");
			p["FeeReference"] = (string)d.GetField("FeeReference");
			p["Ledger"] = (string)d.GetField("Ledger");
			// Both Amount and Net are kept because ToTemplate and ToHash derive the fee as their
			// difference.
			p["Amount"] = (decimal)d.GetField("Amount");
			p["Net"] = (decimal)d.GetField("Net");

			string data_exchange = (string)d.GetField("DataExchange");
			if (data_exchange.Length > 0)
			{
				Packet p_exchange = new Packet();
				p_exchange.MarkupIn(data_exchange,"Packet");
				p["DataExchange"] = p_exchange;
			}

			p["Notification"] = (string)d.GetField("Notification");
		}

		public static void PullCanvas(Packet p, TableBasic t)
		{
			PullCanvas(p,ModuleData.FromTable(t));
		}
		public static void PullCanvas(Packet p, ModuleData d)
		{
			// The canvas is held as Base64 text and decoded to a byte array, and an empty string
			// leaves TheCanvas unset. Text that is not valid Base64 makes Convert.FromBase64String
			// throw a FormatException.
			string canvas = (string)d.GetField("TheCanvas");
			if (canvas.Length > 0)
			{
				p["TheCanvas"] = Convert.FromBase64String(canvas);
			}
		}

		/// <summary>
		/// Removes every key that Pull or PullCanvas can set except GuidTrans. Keys that neither
		/// method writes are left in the packet.
		/// </summary>
		public static void Drop(Packet p)
		{
			p.DropValue("TransIdentity");
			p.DropValue("TransNumber");
			p.DropValue("DateCreated");
			p.DropValue("CreatedBy");
			p.DropValue("IsAuto");
			p.DropValue("AutoAction");
			p.DropValue("IsPosted");
			p.DropValue("DatePosted");
			p.DropValue("PostedBy");
			p.DropValue("IsPaid");
			p.DropValue("DatePaid");
			p.DropValue("LinkNumber");
			p.DropValue("TheCanvas");
			p.DropValue("Class");
			p.DropValue("PeriodDateFrom");
			p.DropValue("PeriodDateTo");
			p.DropValue("DebitList");
			p.DropValue("Method");
			p.DropValue("BankName");
			p.DropValue("BankRouting");
			p.DropValue("AccountNumber");
			p.DropValue("CheckNumber");
			p.DropValue("CardType");
			p.DropValue("CardNumber");
			p.DropValue("CardDateExpire");
			p.DropValue("CardName");
			p.DropValue("CardSecurity");
			p.DropValue("DataCardholder");
			p.DropValue("HolderNameFirst");
			p.DropValue("HolderNameMiddle");
			p.DropValue("HolderNameLast");
			p.DropValue("HolderName");
			p.DropValue("HolderAddLine1");
			p.DropValue("HolderAddLine2");
			p.DropValue("HolderAddress");
			p.DropValue("HolderCity");
			p.DropValue("HolderStateCode");
			p.DropValue("HolderStateName");
			p.DropValue("HolderCountry");
			p.DropValue("HolderZip");
			p.DropValue("HolderLocale");
			p.DropValue("HolderPhone");
			p.DropValue("HolderEMail");
			p.DropValue("HolderNotifyLetter");
			p.DropValue("HolderNotifyPhone");
			p.DropValue("HolderNotifyEMail");
			p.DropValue("LotteryNumber");
			p.DropValue("DateReceived");
			p.DropValue("ReceivedAt");
			p.DropValue("CashierTable");
			p.DropValue("CashierGuid");
			p.DropValue("CashierName");
			p.DropValue("ClearedState");
			p.DropValue("DateCleared");
			p.DropValue("ClearedBy");
			p.DropValue("ClearedNumber");
			p.DropValue("ClearedReason");
			p.DropValue("ClearedCapture");
			p.DropValue("DataFixed");
			p.DropValue("Description");
			p.DropValue("FeeType");
			p.DropValue("FeeReference");
			p.DropValue("Ledger");
			p.DropValue("Amount");
			p.DropValue("Net");
			p.DropValue("DataExchange");
			p.DropValue("Notification");
		}

		/// <summary>
		/// Substitutes display tokens in layout from a packet filled by Pull, which always writes
		/// DateCreated, Amount and Net, so those keys are read without testing.
		/// </summary>
		public static void ToTemplate(
			Template layout,
			Packet p,
			string currency
		)
		{
			// ToString("d") uses the current culture's short date pattern here and for every date
			// below.
			layout.SubToken("$TransNumber",p.GetString("TransNumber"));
			layout.SubToken("$DateTrans",
				p.GetDateTime("DateCreated").ToString("d"));

			long aclass = p.GetInt64("Class");
			switch (aclass)
			{
				case (long)MyClass.Debit:
					string str_period_from = string.Empty;
					string str_period_to = string.Empty;
					// Both period tokens are always substituted. They get empty text unless both
					// dates are present, the same both-or-neither rule Pull uses when copying
					// them.
					if (p.TestValue("PeriodDateFrom")
						&& p.TestValue("PeriodDateTo"))
					{
						DateTime d_from = p.GetDateTime("PeriodDateFrom");
						str_period_from = d_from.ToString("d");
						DateTime d_to = p.GetDateTime("PeriodDateTo");
						str_period_to = d_to.ToString("d");
					}
					layout.SubToken("$PeriodFrom",str_period_from);
					layout.SubToken("$PeriodTo",str_period_to);
				break; 
				case (long)MyClass.Credit:
					layout.SubToken("$BankName",p.GetString("BankName"));
					layout.SubToken("$BankRouting",p.GetString("BankRouting"));
					layout.SubToken("$AccountNumber",p.GetString("AccountNumber"));
					layout.SubToken("$CheckNumber",p.GetString("CheckNumber"));

					// The card number and security code are printed through
					// CreditCardNumber.Display and CreditCardSecurity.Display rather than as
					// stored, and the card type code is turned into a type name.
					string str_card_type = p.GetString("CardType");
					string str_type_name = CreditCardNumber.GetTypeName(str_card_type);
					layout.SubToken("$CardType",str_type_name);
					string str_card_number = p.GetString("CardNumber");
					layout.SubToken("$CardNumber",CreditCardNumber.Display(str_card_number,str_card_type));
					string str_date_expire = string.Empty;
					// The expiry date is tested first because Pull writes it only for card
					// payments.
					if (p.TestValue("CardDateExpire"))
					{
						str_date_expire = CreditCardDate.ToString(p.GetDateTime("CardDateExpire"));
					}
					layout.SubToken("$CardDate",str_date_expire);
					string str_card_name = p.GetString("CardName");
					layout.SubToken("$CardName",str_card_name);
					string str_card_sec = p.GetString("CardSecurity");
					layout.SubToken("$CardSecurity",CreditCardSecurity.Display(str_card_sec));

					Packet p_holder = p.GetPacket("DataCardholder");
					layout.SubToken("$HolderNameFirst",p_holder.GetString("NameFirst"));
					layout.SubToken("$HolderNameMiddle",p_holder.GetString("NameMiddle"));
					layout.SubToken("$HolderNameLast",p_holder.GetString("NameLast"));
					layout.SubToken("$HolderName",p_holder.GetString("Name"));
					string str_address = p_holder.GetString("Address");
					string str_addline1 = p_holder.GetString("AddLine1");
					string str_addline2 = p_holder.GetString("AddLine2");
					string str_locale = p_holder.GetString("Locale");
					// Address, locale, phone, email and lottery tokens are substituted only when
					// non-empty, while the four name tokens are always set.
					if (str_address.Length > 0)
					{
						layout.SubToken("$HolderAddress",str_address);
					}
					if (str_addline1.Length > 0)
					{
						layout.SubToken("$HolderAddLine1",str_addline1);
					}
					if (str_addline2.Length > 0)
					{
						layout.SubToken("$HolderAddLine2",str_addline2);
					}
					if (str_locale.Length > 0)
					{
						layout.SubToken("$HolderLocale",str_locale);
					}
					string str_phone = p_holder.GetString("Phone");
					if (str_phone.Length > 0)
					{
						layout.SubToken("$HolderPhone",str_phone);
					}
					string str_email = p_holder.GetString("EMail");
					if (str_email.Length > 0)
					{
						layout.SubToken("$HolderEMail",str_email);
					}
					string str_lottery = p.GetString("LotteryNumber");
					if (str_lottery.Length > 0)
					{
						layout.SubToken("$Lottery",str_lottery);
					}
					layout.SubToken("$DateReceived",
						p.GetDateTime("DateReceived").ToString("d"));
					layout.SubToken("$CashierBranch",p.GetString("ReceivedAt"));
					layout.SubToken("$CashierName",p.GetString("CashierName"));
					long cleared_state = p.GetInt64("ClearedState");
					// Clearing tokens are filled only for Approved or Declined. For an Approved
					// payment, ClearedReason is absent from the packet.
					if (cleared_state == (long)ClearedState.Approved
						|| cleared_state == (long)ClearedState.Declined)
					{
						layout.SubToken("$DateCleared",
							p.GetDateTime("DateCleared").ToString("d"));
						layout.SubToken("$ClearedNumber",p.GetString("ClearedNumber"));
						layout.SubToken("$ClearedReason",p.GetString("ClearedReason"));
					}
				break; 
			}
			layout.SubToken("$TransDescribe",p.GetString("Description"));

			// By default the amounts are in the currency passed in. When DataExchange is present,
			// its CodeIn, Amount and Net replace all three, so every amount token and the currency
			// code come from the exchange packet.
			string amount_code = currency;
			decimal d_amount = p.GetDecimal("Amount");
			decimal d_net = p.GetDecimal("Net");
			if (p.TestValue("DataExchange"))
			{
				Packet p_exchange = p.GetPacket("DataExchange");
				amount_code = p_exchange.GetString("CodeIn");
				d_amount = p_exchange.GetDecimal("Amount");
				d_net = p_exchange.GetDecimal("Net");
			}
			// The fee is taken before signs are dropped, so it keeps the right size for credits.
			// Amount -100 and Net -97 give a fee of -3, and after Math.Abs the tokens print 100,
			// 97 and 3.
			decimal d_fee = d_amount - d_net;

			string amount_name = TextForm.GetCurrencyName(amount_code);
			layout.SubToken("$AmountCode",amount_code);
			layout.SubToken("$AmountName",amount_name);
			NumberFormatInfo format = TextForm.GetCurrencyInfo(amount_code);
			d_amount = Math.Abs(d_amount);
			d_net = Math.Abs(d_net);
			d_fee = Math.Abs(d_fee);
			layout.SubToken("$Amount",TextForm.SetDollar(d_amount,2,format));
			layout.SubToken("$Net",TextForm.SetDollar(d_net,2,format));
			layout.SubToken("$Fee",TextForm.SetDollar(d_fee,2,format));
			// $HasFee is substituted with no replacement text, and only when the fee is non-zero.
			if (d_fee != 0) layout.SubToken("$HasFee");

			if (p.TestValue("DataFixed"))
			{
				Packet p_fixed = p.GetPacket("DataFixed");
				layout.SubToken("$HasFixed");
				// The same fixed date fills both $FixedDate and $FixedDateStart.
				DateTime d_fixed = p_fixed.GetDateTime("Date");
				layout.SubToken("$FixedDate",d_fixed.ToString("d"));
				layout.SubToken("$FixedDateStart",d_fixed.ToString("d"));
				decimal c_balance = p_fixed.GetDecimal("Balance");
				decimal c_amount = p_fixed.GetDecimal("Amount");
				decimal c_total = p_fixed.GetDecimal("Total");
				int c_count = p_fixed.GetInt32("Count");
				int c_mode = p_fixed.GetInt32("Mode");
				decimal d_rate = p_fixed.GetDecimal("Rate");
				decimal c_payment = p_fixed.GetDecimal("Payment");
				layout.SubToken("$FixedBalance",TextForm.SetDollar(c_balance,2,format));
				layout.SubToken("$FixedAmount",TextForm.SetDollar(c_amount,2,format));
				layout.SubToken("$FixedTotal",TextForm.SetDollar(c_total,2,format));
				layout.SubToken("$FixedCount",TextForm.SetInteger(c_count));
				// The mode number becomes part of the token name, so mode 2 sets $FixedMode2 and
				// only the token for the stored mode is set.
				layout.SubToken("$FixedMode"+c_mode.ToString());
				layout.SubToken("$FixedRate",TextForm.SetPercent(d_rate,2,format));
				layout.SubToken("$FixedPayment",TextForm.SetDollar(c_payment,2,format));
				// Cost is payment times count, and interest is the total minus that cost. A
				// payment of 100.00 over 12 counts gives a cost of 1,200.00, and a Total of
				// 1,300.00 then leaves 100.00 of interest.
				decimal c_cost = c_payment * c_count;
				decimal c_interest = c_total - c_cost;
				layout.SubToken("$FixedCost",TextForm.SetDollar(c_cost,2,format));
				layout.SubToken("$FixedInterest",TextForm.SetDollar(c_interest,2,format));
				DateTime d_stop;
				// The end date adds count intervals to the start. Years adds count years,
				// Semiannual adds 6 months per count, Quarterly adds 3 months, Weeks adds 7 days,
				// and Months or any unlisted mode adds count months. So 12 quarterly payments add
				// 36 months.
				switch (c_mode)
				{
					case (int)PaymentInterval.Years: {
						d_stop = d_fixed.AddYears(c_count);
					}break; 
					case (int)PaymentInterval.Semiannual: {
						d_stop = d_fixed.AddMonths(c_count * 6);
					}break; 
					case (int)PaymentInterval.Quarterly: {
						d_stop = d_fixed.AddMonths(c_count * 3);
					}break; 
					default: case (int)PaymentInterval.Months: {
						d_stop = d_fixed.AddMonths(c_count);
					}break; 
					case (int)PaymentInterval.Weeks: {
						d_stop = d_fixed.AddDays(c_count * 7);
					}break; 
				}
				layout.SubToken("$FixedDateStop",d_stop.ToString("d"));
				layout.SubToken("$FixedPurpose",p_fixed.GetString("Purpose"));
				layout.SubToken("$FixedCollateral",p_fixed.GetString("Collateral"));
				layout.SubToken("$FixedPropType",p_fixed.GetString("PropType"));
				layout.SubToken("$FixedPropAddress",p_fixed.GetString("PropAddress"));
				layout.SubToken("$FixedPropLocation",p_fixed.GetString("PropLocation"));
				// The property value is printed with 0 decimal places, while every other amount
				// uses 2.
				layout.SubToken("$FixedPropValue",
					TextForm.SetDollar(p_fixed.GetDecimal("PropValue"),0,format));
			}
		}

		/// <summary>TO BE DISCONTINUED</summary>
		public static void ToHash(
			SortedList h,
			Packet p,
			string currency
		)
		{
			// Writes tokens into a SortedList keyed by token name instead of into a Template, so
			// marker tokens get an empty string as their value. It sets no $FixedDateStart, cost,
			// interest, end date or property tokens.
			h["$TransNumber"] = p.GetString("TransNumber");
			h["$DateTrans"] = p.GetDateTime("DateCreated").ToString("d");

			long aclass = p.GetInt64("Class");
			switch (aclass)
			{
				case (long)MyClass.Debit:
					h["$PeriodFrom"] = p.GetDateTime("PeriodDateFrom").ToString("d");
					h["$PeriodTo"] = p.GetDateTime("PeriodDateTo").ToString("d");
				break; 
				case (long)MyClass.Credit:
					h["$BankName"] = p.GetString("BankName");
					h["$BankRouting"] = p.GetString("BankRouting");
					h["$AccountNumber"] = p.GetString("AccountNumber");
					h["$CheckNumber"] = p.GetString("CheckNumber");

					string str_card_type = p.GetString("CardType");
					string str_type_name = CreditCardNumber.GetTypeName(str_card_type);
					h["$CardType"] = str_type_name;
					string str_card_number = p.GetString("CardNumber");
					h["$CardNumber"] = CreditCardNumber.Display(str_card_number,str_card_type);
					string str_date_expire = string.Empty;
					if (p.TestValue("CardDateExpire"))
					{
						str_date_expire = CreditCardDate.ToString(p.GetDateTime("CardDateExpire"));
					}
					h["$CardDate"] = str_date_expire;
					string str_card_name = p.GetString("CardName");
					h["$CardName"] = str_card_name;
					string str_card_sec = p.GetString("CardSecurity");
					h["$CardSecurity"] = CreditCardSecurity.Display(str_card_sec);

					Packet p_holder = p.GetPacket("DataCardholder");
					h["$HolderNameFirst"] = p_holder.GetString("NameFirst");
					h["$HolderNameMiddle"] = p_holder.GetString("NameMiddle");
					h["$HolderNameLast"] = p_holder.GetString("NameLast");
					h["$HolderName"] = p_holder.GetString("Name");
					string str_address = p_holder.GetString("Address");
					string str_addline1 = p_holder.GetString("AddLine1");
					string str_addline2 = p_holder.GetString("AddLine2");
					string str_locale = p_holder.GetString("Locale");
					if (str_address.Length > 0)
					{
						h["$HolderAddress"] = str_address;
					}
					if (str_addline1.Length > 0)
					{
						h["$HolderAddLine1"] = str_addline1;
					}
					if (str_addline2.Length > 0)
					{
						h["$HolderAddLine2"] = str_addline2;
					}
					if (str_locale.Length > 0)
					{
						h["$HolderLocale"] = str_locale;
					}
					string str_phone = p_holder.GetString("Phone");
					if (str_phone.Length > 0)
					{
						h["$HolderPhone"] = str_phone;
					}
					string str_email = p_holder.GetString("EMail");
					if (str_email.Length > 0)
					{
						h["$HolderEMail"] = str_email;
					}
					string str_lottery = p.GetString("LotteryNumber");
					if (str_lottery.Length > 0)
					{
						h["$Lottery"] = str_lottery;
					}
					h["$DateReceived"] = p.GetDateTime("DateReceived").ToString("d");
					h["$CashierBranch"] = p.GetString("ReceivedAt");
					h["$CashierName"] = p.GetString("CashierName");
					long cleared_state = p.GetInt64("ClearedState");
					if (cleared_state == (long)ClearedState.Approved
						|| cleared_state == (long)ClearedState.Declined)
					{
						h["$DateCleared"] = p.GetDateTime("DateCleared").ToString("d");
						h["$ClearedNumber"] = p.GetString("ClearedNumber");
						h["$ClearedReason"] = p.GetString("ClearedReason");
					}
				break; 
			}
			h["$TransDescribe"] = p.GetString("Description");

			string amount_code = currency;
			decimal d_amount = p.GetDecimal("Amount");
			decimal d_net = p.GetDecimal("Net");
			if (p.TestValue("DataExchange"))
			{
				Packet p_exchange = p.GetPacket("DataExchange");
				amount_code = p_exchange.GetString("CodeIn");
				d_amount = p_exchange.GetDecimal("Amount");
				d_net = p_exchange.GetDecimal("Net");
			}
			decimal d_fee = d_amount - d_net;

			string amount_name = TextForm.GetCurrencyName(amount_code);
			h["$AmountCode"] = amount_code;
			h["$AmountName"] = amount_name;
			NumberFormatInfo format = TextForm.GetCurrencyInfo(amount_code);
			d_amount = Math.Abs(d_amount);
			d_net = Math.Abs(d_net);
			d_fee = Math.Abs(d_fee);
			h["$Amount"] = TextForm.SetDollar(d_amount,2,format);
			h["$Net"] = TextForm.SetDollar(d_net,2,format);
			h["$Fee"] = TextForm.SetDollar(d_fee,2,format);
			// The fee marker is stored as a key with an empty value, where ToTemplate uses the
			// one-argument SubToken.
			if (d_fee != 0) h["$HasFee"] = string.Empty;

			if (p.TestValue("DataFixed"))
			{
				Packet p_fixed = p.GetPacket("DataFixed");
				h["$HasFixed"] = string.Empty;
				h["$FixedDate"] = p_fixed.GetDateTime("Date").ToString("d");
				h["$FixedBalance"] = TextForm.SetDollar(p_fixed.GetDecimal("Balance"),2,format);
				h["$FixedAmount"] = TextForm.SetDollar(p_fixed.GetDecimal("Amount"),2,format);
				h["$FixedTotal"] = TextForm.SetDollar(p_fixed.GetDecimal("Total"),2,format);
				h["$FixedCount"] = TextForm.SetInteger(p_fixed.GetInt32("Count"));
				// As in ToTemplate, the mode number is appended to the token name, and the key's
				// value is empty.
				h["$FixedMode"+p_fixed.GetInt32("Mode").ToString()] = string.Empty;
				h["$FixedRate"] = TextForm.SetPercent(p_fixed.GetDecimal("Rate"),2,format);
				h["$FixedPayment"] = TextForm.SetDollar(p_fixed.GetDecimal("Payment"),2,format);
			}
		}
	}
}
