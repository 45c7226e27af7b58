/*
 * StatLastSponsor holds five strings: a transaction number, a sponsor number and a cashier's
 * table, guid and name. It can be filled from a table row, from module data or from a Packet, and
 * written back to a Packet or to XML attributes, all under the same five field names.
 * StatLoanPayment pairs a date with an amount and has an XML round trip. Its static Mark picks the
 * payment with the earliest date from a list.
 */
using System;
using System.Xml;
using System.Collections;
using Library;
using DataNetModule;
//
namespace MelmeVex
{
	// *************************************************************************
	public class StatLastSponsor
	{
		public string t_number;
		public string s_number;
		public string c_table;
		public string c_guid;
		public string c_name;
		
		// ---------------------------------------------------------------------
		public StatLastSponsor()
		{
			t_number = string.Empty;
			s_number = string.Empty;
    		c_table  = string.Empty;
    		c_guid   = string.Empty;
    		c_name   = string.Empty;
		}
        
		// ---------------------------------------------------------------------
		public StatLastSponsor(TableBasic t)
		{
			t_number  = t["TransNumber"].GetString();
			s_number  = t["SponsorNumber"].GetString();
    		c_table   = t["CashierTable"].GetString();
    		c_guid    = t["CashierGuid"].GetString();
    		c_name    = t["CashierName"].GetString();
		}
        
		// ---------------------------------------------------------------------
		public StatLastSponsor(ModuleData d)
		{
			// Each field value is cast to string, so a field holding any other type throws
			// InvalidCastException.
			t_number  = (string)d.GetField("TransNumber");
			s_number  = (string)d.GetField("SponsorNumber");
    		c_table   = (string)d.GetField("CashierTable");
    		c_guid    = (string)d.GetField("CashierGuid");
    		c_name    = (string)d.GetField("CashierName");
		}
        
		// ---------------------------------------------------------------------
		public StatLastSponsor(Packet p)
		{
			t_number  = p.GetString("TransNumber"); 
			s_number  = p.GetString("SponsorNumber");
    		c_table   = p.GetString("CashierTable");
    		c_guid    = p.GetString("CashierGuid");
    		c_name    = p.GetString("CashierName");
		}
        
		// ---------------------------------------------------------------------
		public Packet GetPacket()
		{
			Packet p = new Packet();
			p["TransNumber"] = t_number;
			p["SponsorNumber"] = s_number;
			p["CashierTable"] = c_table;
			p["CashierGuid"] = c_guid;
			p["CashierName"] = c_name;
			return p;
		}
        
		// ---------------------------------------------------------------------
		public void MarkupOut(XmlElement e)
		{
			// Existing attributes are removed first, so the element ends up with only these five.
			e.Attributes.RemoveAll();
			e.SetAttribute("TransNumber",t_number);
			e.SetAttribute("SponsorNumber",s_number);
			e.SetAttribute("CashierTable",c_table);
			e.SetAttribute("CashierGuid",c_guid);
			e.SetAttribute("CashierName",c_name);
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(XmlElement e)
		{
			// A missing attribute resets its field to empty instead of keeping the old value.
			t_number = e.HasAttribute("TransNumber") ? e.GetAttribute("TransNumber") : string.Empty;
			s_number = e.HasAttribute("SponsorNumber") ? e.GetAttribute("SponsorNumber") : string.Empty;
			c_table  = e.HasAttribute("CashierTable") ? e.GetAttribute("CashierTable") : string.Empty;
			c_guid   = e.HasAttribute("CashierGuid") ? e.GetAttribute("CashierGuid") : string.Empty;
			c_name   = e.HasAttribute("CashierName") ? e.GetAttribute("CashierName") : string.Empty;
		}
	}
	
	// *************************************************************************
	public class StatLoanPayment
	{
		public DateTime date;
		public decimal  amount;
		
		// ---------------------------------------------------------------------
		public StatLoanPayment()
		{
			// Zero ticks stands for "no date" and is paired with the checks in MarkupOut and
			// MarkupIn.
			date = new DateTime(0);
			amount = 0;
		}
        
		// ---------------------------------------------------------------------
		public StatLoanPayment(DateTime date, decimal amount)
		{
			this.date = date;
			this.amount = amount;
		}

		// ---------------------------------------------------------------------
		public void MarkupOut(XmlElement e)
		{
			e.Attributes.RemoveAll();
			// The Date attribute is left out for the zero date, and MarkupIn turns a missing Date
			// back into zero ticks, so the round trip keeps the value.
			if (date.Ticks > 0)
				e.SetAttribute("Date",MyConvert.ToString(date));
			e.SetAttribute("Amount",MyConvert.ToString(amount));
		}
		
		// ---------------------------------------------------------------------
		public void MarkupIn(XmlElement e)
		{
			date   = e.HasAttribute("Date") ? MyConvert.ToDateTime(e.GetAttribute("Date")) : new DateTime(0);
			amount = e.HasAttribute("Amount") ? MyConvert.ToDecimal(e.GetAttribute("Amount")) : 0;
		}
		
		// ---------------------------------------------------------------------
		public static StatLoanPayment Mark(ArrayList list)
		{
			// A null or empty list returns null. Each element must be a StatLoanPayment or the
			// cast throws. Because the comparison is strict, the first of several equal dates
			// wins; for dates of days 5, 2 and 2, the item at index 1 is returned.
			StatLoanPayment c = null;
			if (list != null)
			{
				int count = list.Count;
				for (int i=0; i<count; i++)
				{
					StatLoanPayment l = (StatLoanPayment)list[i];
					if (c == null)
						c = l;
					else if (c.date > l.date)
						c = l;
				}
			}
			return c;
		}
	}
}
