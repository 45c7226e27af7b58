/*
 * Turns one payment event, read from database table rows and from markup packets stored in their
 * columns, into a flat report row of public fields. The constructor first resets every field, then
 * chooses by event kind which tables to read and how. The account property and Compare read those
 * fields afterwards to supply an account label and a sort order for the rows.
 */
using System;

using Library;

namespace MelmeVex
	{
	public class ReportPayEvent
		{
		public ReportPayEvent ()
			{
			// Gives the listed fields defined empty or zero values, so a row built this way reads
			// as an Unknown event with empty text and zero amounts.
			Reset();
			}

		/// <summary>
		/// Each event kind reads only its own tables: group payments touch only t_g_pay,
		/// reservations only t_res, and transactions t_trans, t_account and t_contract.
		/// </summary>
		public ReportPayEvent (PayEventType event_type,
			TableBasic t_g_pay, TableBasic t_res, TableBasic t_contract, TableBasic t_account, TableBasic t_trans)
			{
			// Resetting before the switch means an event type matched by no case keeps the default
			// values set there.
			Reset();
			this.event_type = event_type;
			Packet p_data, p_trans;
			MemberList l;
			string CardType, CardNumber;
			switch (event_type)
				{
				case PayEventType.GroupPayment:
					date_event = t_g_pay["DateReceived"].GetDateTime();
					l = new MemberList(t_g_pay["MemberList"].GetString());
					group_number = l.group_number;
					product_name = l.group_name;
					// Group rows have no single client, so this column holds the member count
					// followed by " Members".
					client_name = TextForm.SetInteger(l.Count) + " Members";
					pay_method = t_g_pay["Method"].GetInt32();
					// Only check and credit payments fill pay_detail; any other method leaves it
					// empty. Credit details pass the number and card type through
					// CreditCardNumber.Display.
					switch (pay_method)
						{
						case (int)PaymentMethod.Check:
							pay_detail = t_g_pay["CheckNumber"].GetString();
							break;
						case (int)PaymentMethod.Credit:
							CardType = t_g_pay["CardType"].GetString();
							CardNumber = t_g_pay["CardNumber"].GetString();
							pay_detail = CreditCardNumber.Display(CardNumber, CardType);
							break;
						}
					pay_amount = t_g_pay["Amount"].GetDecimal();
					break;
				case PayEventType.ReservationPayment:
				case PayEventType.ReservationRefund:
					// A payment is dated when the reservation was made, and a refund when it was
					// closed.
					if (event_type == PayEventType.ReservationPayment)
						date_event = t_res["DateReserved"].GetDateTime();
					else
						date_event = t_res["DateClosed"].GetDateTime();
					res_identity = t_res["ResIdentity"].GetInt64();
					res_number = t_res["ResNumber"].GetString();
					// Each packet column is parsed into a fresh Packet, so values from one column
					// cannot carry over into the next.
					p_data = new Packet();
					p_data.MarkupIn(t_res["DataProduct"].GetString(), "Packet");
					product_index = p_data.GetString("ProductIndex");
					product_name = p_data.GetString("ProductName");
					p_data = new Packet();
					p_data.MarkupIn(t_res["DataPerson"].GetString(), "Packet");
					client_name = p_data.GetString("ClientNameReverse");
					p_trans = new Packet();
					if (event_type == PayEventType.ReservationPayment)
						p_trans.MarkupIn(t_res["DataPayment"].GetString(), "Packet");
					else
						p_trans.MarkupIn(t_res["DataRefund"].GetString(), "Packet");
					pay_method = p_trans.GetInt32("Method");
					switch (pay_method)
						{
						case (int)PaymentMethod.Check:
							pay_detail = p_trans.GetString("CheckNumber");
							break;
						case (int)PaymentMethod.Credit:
							CardType = p_trans.GetString("CardType");
							CardNumber = p_trans.GetString("CardNumber");
							pay_detail = CreditCardNumber.Display(CardNumber, CardType);
							break;
						}
					pay_amount = p_trans.GetDecimal("Amount");
					pay_net = p_trans.GetDecimal("Net");
					// When the payment packet holds a nested exchange packet, its Amount and Net
					// replace the ones read just above.
					if (p_trans.TestValue("DataExchange"))
						{
						Packet p_exchange = p_trans.GetPacket("DataExchange");
						pay_amount = p_exchange.GetDecimal("Amount");
						pay_net = p_exchange.GetDecimal("Net");
						}
					// Reservation refunds are stored positive and negated here, so a refund with
					// Amount 50 and Net 45 shows as -50 and -45.
					if (event_type == PayEventType.ReservationRefund)
						{
						pay_amount *= -1;
						pay_net *= -1;
						}
					break;
				case PayEventType.TransactionPayment:
				case PayEventType.TransactionRefund:
				case PayEventType.TransactionWithdrawal:
				case PayEventType.TransactionLoan:
				case PayEventType.TransactionSurrender:
					date_event = t_trans["DateCreated"].GetDateTime();
					trans_identity = t_trans["TransIdentity"].GetInt64();
					trans_number = t_trans["TransNumber"].GetString();
					account_type = t_account["Type"].GetInt64();
					account_name = t_account["Name"].GetString();
					policy_number = t_contract["PolicyNumber"].GetString();
					product_index = t_contract["ProductIndex"].GetString();
					product_name = t_contract["ProductName"].GetString();
					p_data = new Packet();
					p_data.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");
					// Prefers the ClientReverse value and falls back to ClientNameReverse when it
					// is absent.
					client_name = p_data.TestValue("ClientReverse") ?
						p_data.GetString("ClientReverse") : p_data.GetString("ClientNameReverse");
					pay_method = t_trans["Method"].GetInt32();
					switch (pay_method)
						{
						case (int)PaymentMethod.Check:
							pay_detail = t_trans["CheckNumber"].GetString();
							break;
						case (int)PaymentMethod.Credit:
							CardType = t_trans["CardType"].GetString();
							CardNumber = t_trans["CardNumber"].GetString();
							pay_detail = CreditCardNumber.Display(CardNumber, CardType);
							break;
						}
					pay_amount = t_trans["Amount"].GetDecimal();
					pay_net = t_trans["Net"].GetDecimal();
					string DataExchange = t_trans["DataExchange"].GetString();
					// A non-empty exchange column overrides the transaction's own Amount and Net.
					if (DataExchange.Length > 0)
						{
						p_data = new Packet();
						p_data.MarkupIn(DataExchange, "Packet");
						pay_amount = p_data.GetDecimal("Amount");
						pay_net = p_data.GetDecimal("Net");
						}
					break;
				}
			}

		/// <summary>
		/// Returns the stored account name, or, when that is empty, a label for the Universal,
		/// Saving or Loan type; any other type gives an empty string.
		/// </summary>
		public string account
			{
			get
				{
				string s = account_name;
				if (s.Length == 0)
					{
					switch (account_type)
						{
						case (long)AccountType.Universal: s = "Universal"; break;
						case (long)AccountType.Saving: s = "Saving"; break;
						case (long)AccountType.Loan: s = "Loan"; break;
						}
					}
				return s;
				}
			}

		/// <summary>
		/// Orders rows by event kind first, then within a kind: group payments by date, and
		/// reservations and transactions by product index ignoring case, then by their numeric
		/// identity. The result is negative, zero or positive.
		/// </summary>
		public int Compare (ReportPayEvent that)
			{
			// Math.Sign reduces the enum difference to -1, 0 or 1, so the result shows only which
			// kind comes first.
			int iResult = Math.Sign(this.event_type - that.event_type);
			if (iResult == 0)
				{
				switch (this.event_type)
					{
					case PayEventType.GroupPayment:
						iResult = DateTime.Compare(this.date_event, that.date_event);
						break;
					case PayEventType.ReservationPayment:
					case PayEventType.ReservationRefund:
						iResult = String.Compare(this.product_index, that.product_index, true);
						if (iResult == 0)
							iResult = Math.Sign(this.res_identity - that.res_identity);
						break;
					case PayEventType.TransactionPayment:
					case PayEventType.TransactionRefund:
					case PayEventType.TransactionWithdrawal:
					case PayEventType.TransactionLoan:
					case PayEventType.TransactionSurrender:
						iResult = String.Compare(this.product_index, that.product_index, true);
						if (iResult == 0)
							iResult = Math.Sign(this.trans_identity - that.trans_identity);
						break;
					}
				}
			return iResult;
			}

		public PayEventType event_type;
		public DateTime date_event;
		public string group_number;
		public long res_identity;
		public string res_number;
		public long trans_identity;
		public string trans_number;
		public long account_type;
		public string account_name;
		public string policy_number;
		public string product_index;
		public string product_name;
		public string client_name;
		public int pay_method;
		public string pay_detail;
		public decimal pay_amount;
		public decimal pay_net;

		private void Reset ()
			{
			event_type = PayEventType.Unknown;
			date_event = new DateTime(0);
			res_identity = 0;
			res_number = String.Empty;
			trans_identity = 0;
			trans_number = String.Empty;
			account_type = 0;
			account_name = String.Empty;
			policy_number = String.Empty;
			product_index = String.Empty;
			product_name = String.Empty;
			client_name = String.Empty;
			pay_method = 0;
			pay_detail = String.Empty;
			pay_amount = 0;
			pay_net = 0;
			}
		}
	}
