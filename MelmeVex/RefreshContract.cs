/*
 * Recomputes derived contract fields from the contract's account, transaction or rebate streams
 * and writes back only the values that differ. Each check has two overloads. One takes the
 * contract node, wraps its table in a ModuleData, builds the needed stream and calls the other.
 * The second compares old and new values, sets the changed fields and returns true if any changed.
 * These methods take no store; callers OR the results and save the table once.
 */
using System;
using System.Collections;
using Library;
using System.Xml;
using DataNetModule;
using DataNetCommon;

namespace MelmeVex
{
	public class RefreshContract
	{
		public static bool Stats(BasicNodeData n_contract)
		{	// Only checks term
			ModuleData d_contract = ModuleData.FromTable(n_contract.my_table);
			// The input stream is built from the contract's term-type accounts.
			ArrayList s_account = StreamAccount.Make(n_contract,AccountType.Term);
			return Stats(d_contract,s_account);
		}
		public static bool Stats(ModuleData d_contract, ArrayList s_account)
		{
			bool u = false;
			bool old_sponsor = (bool) d_contract.GetFieldAs("HasSponsor",typeof(bool));
			string old_stats = (string) d_contract.GetField("Stats");
			// The presence of LastSponsor in the computed packet alone decides the new HasSponsor
			// value.
			Packet stat_packet = StreamAccount.Stats(s_account);
			bool new_sponsor = old_sponsor;
			string new_stats = old_stats;
	
			if (stat_packet.TestValue("LastSponsor"))
			{
				StatLastSponsor stat_ls = new StatLastSponsor(stat_packet.GetPacket("LastSponsor"));
				// Serialises the sponsor stats under a LastSponsor root element.
				// DataNetStats.Revise merges that element into the section of the same name in the
				// Stats text.
				XmlDocument docs = new XmlDocument();
				XmlElement docs_root = docs.CreateElement("LastSponsor");
				docs.AppendChild(docs_root);
				stat_ls.MarkupOut(docs_root);
				new_stats = DataNetStats.Revise(new_stats,"LastSponsor",docs);
				new_sponsor = true;
			}
			else
			{
				// With no sponsor, the LastSponsor section is revised with an empty document and
				// HasSponsor becomes false.
				XmlDocument doce = new XmlDocument();
				new_stats = DataNetStats.Revise(new_stats,"LastSponsor",doce);
				new_sponsor = false;
			}

			if (old_sponsor != new_sponsor)
			{
				d_contract.SetField("HasSponsor",new_sponsor);
				u = true;
			}
			// Case-insensitive comparison, so a Stats text that differs only in letter case is not
			// written back.
			if (String.Compare(old_stats,new_stats,true) != 0)
			{
				d_contract.SetField("Stats",new_stats);
				u = true;
			}
			return u;
		}
		public static bool Floor(BasicNodeData n_contract)
		{	// Only checks universal
			ModuleData d_contract = ModuleData.FromTable(n_contract.my_table);
			ArrayList s_trans = new ArrayList();
			// Only the last universal account's transactions count; with none, an empty list is
			// passed on.
			BasicNodeData n_account = UtilityContract.GetLastAccount(n_contract,AccountType.Universal);
			if (n_account != null)
			{
				s_trans = StreamTrans.Make(n_account);
			}
			return Floor(d_contract,s_trans);
		}
		public static bool Floor(ModuleData d_contract, ArrayList s_trans)
		{
			bool u = false;
			DateTime s_opened = (DateTime) d_contract.GetField("DateOpened");
			long s_class = (long) d_contract.GetField("Class");
			Packet stat_packet = StreamTrans.Floor(s_opened,s_class,s_trans);
			// Only Debit contracts take the DateBillTo result. Credit and any other class leave
			// the contract untouched and return false.
			switch (s_class)
			{
				case (long) MyClass.Debit:
					DateTime old_datebill_to = (DateTime) d_contract.GetField("DateBillTo");
					DateTime new_datebill_to = stat_packet.GetDateTime("DateBillTo");
					if (old_datebill_to != new_datebill_to)
					{
						d_contract.SetField("DateBillTo",new_datebill_to);
						u = true;
					}
					break;
				case (long) MyClass.Credit:
					break;
			}
			return u;
		}
		public static bool Total(BasicNodeData n_contract)
		{	// Only checks term
			ModuleData d_contract = ModuleData.FromTable(n_contract.my_table);
			ArrayList s_account = StreamAccount.Make(n_contract,AccountType.Term);
			return Total(d_contract,s_account);
		}
		public static bool Total(ModuleData d_contract, ArrayList s_account)
		{
			bool u = false;
			long s_class = (long) d_contract.GetField("Class");
			decimal old_total = (decimal) d_contract.GetField("Total");
			// The total depends on the contract class as well as on the term accounts.
			Packet stat_packet = StreamAccount.Total(s_class,s_account);
			decimal new_total = stat_packet.GetDecimal("Total");
			if (old_total != new_total)
			{
				d_contract.SetField("Total",new_total);
				u = true;
			}
			return u;
		}
		public static bool AutoDate(BasicNodeData n_contract)
		{	// Only checks term
			ModuleData d_contract = ModuleData.FromTable(n_contract.my_table);
			ArrayList s_trans = new ArrayList();
			// Uses the last term account's transactions, or an empty list when the contract has
			// none.
			BasicNodeData n_account = UtilityContract.GetLastAccount(n_contract,AccountType.Term);
			if (n_account != null)
			{
				s_trans = StreamTrans.Make(n_account);
			}
			return AutoDate(d_contract,s_trans);
		}
		public static bool AutoDate(ModuleData d_contract, ArrayList s_trans)
		{
			bool u = false;
			DateTime s_opened = (DateTime) d_contract.GetField("DateOpened");
			long s_class = (long) d_contract.GetField("Class");
			Packet stat_packet = StreamTrans.AutoDate(s_opened,s_class,s_trans);
			// Only Credit contracts are updated here; Debit and other classes return false.
			switch (s_class)
			{
				case (long) MyClass.Debit:
					break;
				case (long) MyClass.Credit:
					// Bill date, mode and amount are compared only when the computed packet offers
					// a BillDate. Otherwise the stored values stay as they are.
					if (stat_packet.TestValue("BillDate"))
					{	// Auto-bill
						DateTime old_billdate = (DateTime) d_contract.GetField("BillDate");
						long old_billmode = (long) d_contract.GetField("BillMode");
						decimal old_billamount = (decimal) d_contract.GetField("BillAmount");
						DateTime new_billdate = stat_packet.GetDateTime("BillDate");
						long new_billmode = stat_packet.GetInt64("BillMode");
						decimal new_billamount = stat_packet.GetDecimal("BillAmount");
						if (old_billdate != new_billdate)
						{
							d_contract.SetField("BillDate",new_billdate);
							u = true;
						}
						if (old_billmode != new_billmode)
						{
							d_contract.SetField("BillMode",new_billmode);
							u = true;
						}
						if (old_billamount != new_billamount)
						{
							d_contract.SetField("BillAmount",new_billamount);
							u = true;
						}
					}
					// DatePaidTo and DateBillTo are compared for every Credit contract, whether or
					// not a bill date was computed.
					DateTime old_datepaid = (DateTime) d_contract.GetFieldAs("DatePaidTo",typeof(DateTime));
					DateTime old_datebill = (DateTime) d_contract.GetField("DateBillTo");
					DateTime new_datepaid = stat_packet.GetDateTime("DatePaidTo");
					DateTime new_datebill = stat_packet.GetDateTime("DateBillTo");
					if (old_datepaid != new_datepaid)
					{
						d_contract.SetField("DatePaidTo",new_datepaid);
						u = true;
					}
					if (old_datebill != new_datebill)
					{
						d_contract.SetField("DateBillTo",new_datebill);
						u = true;
					}
					break;
			}
			return u;
		}
		public static bool Rebate(BasicNodeData n_contract)
		{	// Only checks term
			ModuleData d_contract = ModuleData.FromTable(n_contract.my_table);
			ArrayList s_rebate = StreamRebate.Make(n_contract);
			return Rebate(d_contract,s_rebate);
		}
		public static bool Rebate(ModuleData d_contract, ArrayList s_rebate)
		{
			bool u = false;
			DateTime s_opened = (DateTime) d_contract.GetField("DateOpened");
			// The latest rebate date is derived from the opening date and the contract's rebate
			// stream.
			Packet stat_packet = StreamRebate.DateLast(s_opened,s_rebate);
			DateTime old_daterebate = (DateTime) d_contract.GetField("DateRebate");
			DateTime new_daterebate = stat_packet.GetDateTime("DateRebate");
			if (old_daterebate != new_daterebate)
			{
				d_contract.SetField("DateRebate",new_daterebate);
				u = true;
			}
			return u;
		}
	}
}
