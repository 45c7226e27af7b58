/*
 * Builds a sorted tree of payment events for a cashier report. ReportPayResult groups each event
 * by currency, ReportPayCurrency groups by cashier, and ReportPayCashier keeps the individual
 * ReportPayEvent entries. Each Append call takes an event type plus the tables that may hold its
 * data, and the type decides which table supplies the cashier and the currency. Nodes are created
 * on first use and inserted in sorted position, so the lists stay ordered by currency code,
 * cashier name and event order. Counts, amounts and per-method subtotals are summed from the child
 * lists when read.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Root of the payment report. report is 0 when empty, 1 while events belong to the my_info
	/// cashier, and 2 once any other cashier's event has been added.
	/// </summary>
	public class ReportPayResult
	{
		public ReportMyInfo my_info;
		public ArrayList list;
		public int report;

		public ReportPayResult(ReportMyInfo my_info)
		{
			this.my_info = my_info;
			this.list = new ArrayList();
			report = 0;
		}

		public int TotalCount
		{
			get
			{
				int count = 0;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportPayCurrency currency = (ReportPayCurrency)list[loop];
					count += currency.TotalCount;
				}
				return count;
			}
		}

		public void Append(
			PayEventType event_type,
			TableBasic t_g_pay,
			TableBasic t_res,
			TableBasic t_contract,
			TableBasic t_account,
			TableBasic t_trans)
		{
			// Only the tables that match event_type are read. For reservation events, the cashier
			// comes from the payment or refund packet stored on the reservation row. For any type
			// not listed here, both values stay empty.
			string cs_cashier_guid = string.Empty;
			string cs_cashier_name = string.Empty;
			switch (event_type)
			{
				case PayEventType.GroupPayment:
					{
						cs_cashier_guid = t_g_pay["CashierGuid"].GetString();
						cs_cashier_name = t_g_pay["CashierName"].GetString();
					}
					break;
				case PayEventType.ReservationPayment:
				case PayEventType.ReservationRefund:
					{
						Packet pack = new Packet();
						if (event_type == PayEventType.ReservationPayment)
						{
							pack.MarkupIn(t_res["DataPayment"].GetString(), "Packet");
						}
						else
						{
							pack.MarkupIn(t_res["DataRefund"].GetString(), "Packet");
						}
						cs_cashier_guid = pack.GetString("MyGuid");
						cs_cashier_name = pack.GetString("MyNameReverse");
					}
					break;
				case PayEventType.TransactionPayment:
				case PayEventType.TransactionRefund:
				case PayEventType.TransactionWithdrawal:
				case PayEventType.TransactionLoan:
				case PayEventType.TransactionSurrender:
					{
						cs_cashier_guid = t_trans["CashierGuid"].GetString();
						cs_cashier_name = t_trans["CashierName"].GetString();
					}
					break;
			}

			// When the event has a cashier GUID, that GUID alone decides ownership; names are
			// compared, ignoring case, only when there is no GUID.
			bool bool_cashier_lock = false;
			if (cs_cashier_guid.Length > 0)
			{
				if (string.Compare(my_info.my_guid, cs_cashier_guid, true) == 0)
				{
					bool_cashier_lock = true;
				}
			}
			else if (string.Compare(my_info.my_name, cs_cashier_name, true) == 0)
			{
				bool_cashier_lock = true;
			}
			if (bool_cashier_lock)
			{
				this.report = Math.Max(this.report, 1);
			}
			else
			{
				this.report = Math.Max(this.report, 2);
			}

			string s_currency = string.Empty;
			switch (event_type)
			{
				case PayEventType.GroupPayment:
					{
						s_currency = t_g_pay["CurrencyCode"].GetString();
					}
					break;
				case PayEventType.ReservationPayment:
				case PayEventType.ReservationRefund:
					{
						// The currency from DataIn is overridden by the exchange's CodeIn when the
						// payment (or, for a refund, the refund) data carries DataExchange, so
						// converted payments and refunds are grouped under the currency actually taken.
						Packet pack_in = new Packet();
						pack_in.MarkupIn(t_res["DataIn"].GetString(), "Packet");
						s_currency = pack_in.GetString("CurrencyCode");
						Packet pack_pay = new Packet();
						pack_pay.MarkupIn(t_res[event_type == PayEventType.ReservationPayment ? "DataPayment" : "DataRefund"].GetString(), "Packet");
						if (pack_pay.TestValue("DataExchange"))
						{
							Packet pack_pay_ex = pack_pay.GetPacket("DataExchange");
							s_currency = pack_pay_ex.GetString("CodeIn");
						}
					}
					break;
				case PayEventType.TransactionPayment:
				case PayEventType.TransactionRefund:
				case PayEventType.TransactionWithdrawal:
				case PayEventType.TransactionLoan:
				case PayEventType.TransactionSurrender:
					{
						// Transactions default to the contract's currency. A non-empty
						// DataExchange on the transaction replaces it with the exchange's CodeIn,
						// in the same way as for reservations above.
						s_currency = t_contract["CurrencyCode"].GetString();
						string s_trans_exchange = t_trans["DataExchange"].GetString();
						if (s_trans_exchange.Length > 0)
						{
							Packet pack_trans_ex = new Packet();
							pack_trans_ex.MarkupIn(s_trans_exchange, "Packet");
							s_currency = pack_trans_ex.GetString("CodeIn");
						}
					}
					break;
			}

			// Case-insensitive match on currency code. An unmatched code gets a new node, inserted
			// before the first code that sorts after it; for example, EUR goes between CAD and
			// USD.
			bool bool_append = false;
			int list_count = this.list.Count;
			for (int list_i = 0; list_i < list_count; ++list_i)
			{
				ReportPayCurrency currency = (ReportPayCurrency)list[list_i];
				if (string.Compare(s_currency, currency.c_code, true) == 0)
				{
					currency.Append(event_type, t_g_pay, t_res, t_contract, t_account, t_trans);
					bool_append = true;
					break;
				}
			}
			if (!bool_append)
			{
				ReportPayCurrency new_currency = new ReportPayCurrency(s_currency);
				new_currency.Append(event_type, t_g_pay, t_res, t_contract, t_account, t_trans);
				int list_insert = 0;
				for (; list_insert < list_count; ++list_insert)
				{
					if (new_currency.Compare((ReportPayCurrency)list[list_insert]) < 0)
					{
						break;
					}
				}
				list.Insert(list_insert, new_currency);
			}
		}
	}

	/// <summary>
	/// One currency's branch; c_name and form_info come from TextForm for the code, and list holds
	/// ReportPayCashier nodes sorted by cashier name.
	/// </summary>
	public class ReportPayCurrency
	{
		public string c_code;
		public string c_name;
		public NumberFormatInfo form_info;
		public ArrayList list;

		public ReportPayCurrency()
		{
			this.c_code = string.Empty;
			this.c_name = string.Empty;
			this.form_info = TextForm.CurrencyInfoCurrent;
			this.list = new ArrayList();
		}

		public ReportPayCurrency(string currency)
		{
			this.c_code = currency;
			this.c_name = TextForm.GetCurrencyName(currency);
			this.form_info = TextForm.GetCurrencyInfo(currency);
			this.list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				int count = 0;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportPayCashier cashier = (ReportPayCashier)list[loop];
					count += cashier.TotalCount;
				}
				return count;
			}
		}

		/// <summary>
		/// Sum of every event amount in this currency across all cashiers; 0.0m when empty.
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				decimal amount = 0.0m;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportPayCashier cashier = (ReportPayCashier)list[loop];
					amount += cashier.TotalAmount;
				}
				return amount;
			}
		}

		public int Compare(ReportPayCurrency that)
		{
			return string.Compare(this.c_code, that.c_code, true);
		}

		public void Append(
			PayEventType event_type, 
			TableBasic t_g_pay,
			TableBasic t_res,
			TableBasic t_contract,
			TableBasic t_account,
			TableBasic t_trans)
		{
			// The cashier table, GUID and name are read from the same sources the root uses, and
			// the table is also kept so that a new ReportPayCashier carries it.
			string s_cashier_table = string.Empty;
			string s_cashier_guid = string.Empty;
			string s_cashier_name = string.Empty;
			switch (event_type)
			{
				case PayEventType.GroupPayment:
					{
						s_cashier_table = t_g_pay["CashierTable"].GetString();
						s_cashier_guid = t_g_pay["CashierGuid"].GetString();
						s_cashier_name = t_g_pay["CashierName"].GetString();
					}
					break;
				case PayEventType.ReservationPayment:
				case PayEventType.ReservationRefund:
					{
						Packet pack = new Packet();
						if (event_type == PayEventType.ReservationPayment)
						{
							pack.MarkupIn(t_res["DataPayment"].GetString(), "Packet");
						}
						else
						{
							pack.MarkupIn(t_res["DataRefund"].GetString(), "Packet");
						}
						s_cashier_table = pack.GetString("MyTable");
						s_cashier_guid = pack.GetString("MyGuid");
						s_cashier_name = pack.GetString("MyNameReverse");
					}
					break;
				case PayEventType.TransactionPayment:
				case PayEventType.TransactionRefund:
				case PayEventType.TransactionWithdrawal:
				case PayEventType.TransactionLoan:
				case PayEventType.TransactionSurrender:
					{
						s_cashier_table = t_trans["CashierTable"].GetString();
						s_cashier_guid = t_trans["CashierGuid"].GetString();
						s_cashier_name = t_trans["CashierName"].GetString();
					}
					break;
			}

			bool bool_append = false;
			int list_count = this.list.Count;
			for (int list_i = 0; list_i < list_count; ++list_i)
			{
				ReportPayCashier cashier = (ReportPayCashier)list[list_i];
				// Matching mirrors the root's ownership test: by GUID when the event has one,
				// otherwise by name. So two cashiers with the same name but different GUIDs stay
				// apart, and an event without a GUID joins by name only.
				bool bool_compare = false;
				if (s_cashier_guid.Length > 0)
				{
					if (string.Compare(cashier.the_guid, s_cashier_guid, true) == 0)
					{
						bool_compare = true;
					}
				}
				else if (string.Compare(cashier.the_name, s_cashier_name, true) == 0)
				{
					bool_compare = true;
				}
				if (bool_compare)
				{
					cashier.Append(event_type, t_g_pay, t_res, t_contract, t_account, t_trans);
					bool_append = true;
					break;
				}
			}
			if (!bool_append)
			{
				// A new cashier is placed before the first existing one whose name sorts after it;
				// equal names go after the existing entries.
				ReportPayCashier new_cashier = new ReportPayCashier(s_cashier_table, s_cashier_guid, s_cashier_name);
				new_cashier.Append(event_type, t_g_pay, t_res, t_contract, t_account, t_trans);
				int list_insert = 0;
				for (; list_insert < list_count; ++list_insert)
				{
					if (new_cashier.Compare((ReportPayCashier)list[list_insert]) < 0)
					{
						break;
					}
				}
				list.Insert(list_insert, new_cashier);
			}
		}
	}

	/// <summary>
	/// Events for one cashier within one currency, kept in the order given by
	/// ReportPayEvent.Compare.
	/// </summary>
	public class ReportPayCashier
	{
		public string the_table;
		public string the_guid;
		public string the_name;
		public ArrayList list;

		public ReportPayCashier()
		{
			this.the_table = string.Empty;
			this.the_guid = string.Empty;
			this.the_name = string.Empty;
			this.list = new ArrayList();
		}

		public ReportPayCashier(string the_table, string the_guid, string the_name)
		{
			this.the_table = the_table;
			this.the_guid = the_guid;
			this.the_name = the_name;
			this.list = new ArrayList();
		}

		public int TotalCount
		{
			get
			{
				return this.list.Count;
			}
		}

		public decimal TotalAmount
		{
			get
			{
				decimal amount = 0.0m;
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportPayEvent pay_event = (ReportPayEvent)list[loop];
					amount += pay_event.pay_amount;
				}
				return amount;
			}
		}

		/// <summary>
		/// Per-method subtotals in a four-slot array indexed by pay_method, so pay_method must be 0
		/// to 3 or the indexer throws IndexOutOfRangeException. Slots with no events stay 0. For
		/// example, events of 10 with method 0 and 5 with method 2 give 10, 0, 5, 0.
		/// </summary>
		public decimal[] TotalMethod
		{
			get
			{
				decimal[] sub_total = new decimal[4];
				int length = this.list.Count;
				for (int loop = 0; loop < length; ++loop)
				{
					ReportPayEvent pay_event = (ReportPayEvent)list[loop];
					sub_total[pay_event.pay_method] += pay_event.pay_amount;
				}
				return sub_total;
			}
		}

		/// <summary>
		/// Returns Cashier: followed by the name, or an empty string when the name is empty.
		/// </summary>
		public string Text()
		{
			string my_cashier = this.the_name;

			string s_text = string.Empty;
			if (my_cashier.Length > 0)
			{
				if (s_text.Length > 0) s_text += " - ";
				s_text += "Cashier: " + my_cashier;
			}
			return s_text;
		}

		public int Compare(ReportPayCashier that)
		{
			return string.Compare(this.the_name, that.the_name, true);
		}

		/// <summary>
		/// Each call adds a new event without checking for duplicates. It is inserted before the
		/// first event that sorts after it, so ties keep their arrival order.
		/// </summary>
		public void Append(
			PayEventType event_type,
			TableBasic t_g_pay,
			TableBasic t_res,
			TableBasic t_contract,
			TableBasic t_account,
			TableBasic t_trans)
		{
			ReportPayEvent pay_event = new ReportPayEvent(event_type, t_g_pay, t_res, t_contract, t_account, t_trans);
			int list_count = this.list.Count;
			int list_insert = 0;
			for (; list_insert < list_count; ++list_insert)
			{
				if (pay_event.Compare((ReportPayEvent)list[list_insert]) < 0)
				{
					break;
				}
			}
			list.Insert(list_insert, pay_event);
		}
	}
}
