/*
 * Static helpers that copy one contract record into a Packet and then publish some of its fields
 * as substitution tokens. Pull and PullCanvas taking a TableBasic turn it into ModuleData and
 * delegate to the ModuleData version. Pull copies the main fields and the status groups, parses
 * stored XML blobs into nested Packets, and also merges the person data into the top level.
 * ToTemplate and ToHash read the keys Pull wrote and emit the same token set, one into a Template
 * and one into a SortedList.
 */
using System;
using System.Collections;
//
using Library;
using DataNetModule;
//
namespace MelmeVex
{
	// *************************************************************************
	public class TableContract
	{
		// ---------------------------------------------------------------------
		public static void Pull(Packet p,TableBasic t)
		{
			Pull(p,ModuleData.FromTable(t));
		}
		
		// --------------------------------------------------------------------- 
		public static void Pull(Packet p,ModuleData d)
		{
			// MAIN
			p["GuidContract"]      = d.ID;
			// Direct casts require each field to hold exactly that type; a different type throws
			// InvalidCastException.
			p["Type"]              = (string)d.GetField("Type");
			p["Class"]             = (long)d.GetField("Class");
			string code = (string)d.GetField("CurrencyCode");
			p["CurrencyCode"] = code;
			p["CurrencyName"] = TextForm.GetCurrencyName(code);
			p["PolicyIdentity"]    = (long)d.GetField("PolicyIdentity");
			p["PolicyNumber"]      = (string)d.GetField("PolicyNumber");
			p["DateOpened"]        = (DateTime)d.GetField("DateOpened");
			p["OpenedBy"]          = (string)d.GetField("OpenedBy");
			
			// GetFieldAs converts the flag to bool. PendingIssue and its date are written only
			// when the flag is true, so the key may be missing from the packet.
			if ((bool)d.GetFieldAs("PendingIssue",typeof(bool)))
			{
				p["PendingIssue"]  = true;
				p["DatePendingIssue"] = (DateTime)d.GetField("DatePendingIssue");
			}
			p["LogIssue"]          = (string)d.GetField("LogIssue");
			
			// IsIssued is always written, but DateIssued and IssuedBy only when it is true;
			// readers must test the flag before reading them.
			if ((bool)d.GetFieldAs("IsIssued",typeof(bool)))
			{
				p["IsIssued"]      = true;
				p["DateIssued"]    = (DateTime)d.GetField("DateIssued");
				p["IssuedBy"]      = (string)d.GetField("IssuedBy");
			}
			else 
			{
				p["IsIssued"]      = false;
			}
			
			// When the contract is closed, the date, user, reason and code are copied together;
			// otherwise only IsClosed=false is written.
			if ((bool)d.GetFieldAs("IsClosed",typeof(bool)))
			{
				p ["IsClosed"]     = true;
				p ["DateClosed"]   = (DateTime)d.GetField("DateClosed");
				p ["ClosedBy"]     = (string)d.GetField("ClosedBy");
				p ["ClosedReason"] = (string)d.GetField("ClosedReason");
				p ["ClosedCode"]   = (long)d.GetField("ClosedCode");
			}
			else 
			{
				p["IsClosed"]      = false;
			}

			if ((bool)d.GetFieldAs("PendingReinstate",typeof(bool)))
			{
				p               ["PendingReinstate"]     = true;
				p               ["DatePendingReinstate"] = (DateTime)d.GetField("DatePendingReinstate");
			}
			p["LogReinstate"]  = (string)d.GetField("LogReinstate");
			
			p["IsSigned"]      = (bool)d.GetFieldAs("IsSigned",typeof(bool));
			p["CompanyIndex"]  = (string)d.GetField("CompanyIndex");
			p["CompanyName"]   = (string)d.GetField("CompanyName");
			p["ProductIndex"]  = (string)d.GetField("ProductIndex");
			p["ProductName"]   = (string)d.GetField("ProductName");
			p["BillDate"]      = (DateTime)d.GetField("BillDate");
			p["BillMode"]      = (long)d.GetField("BillMode");
			p["BillAmount"]    = (decimal)d.GetField("BillAmount");

			p["NotifyLetter"]  = (bool)d.GetFieldAs("NotifyLetter",typeof(bool));
			p["NotifyPhone"]   = (bool)d.GetFieldAs("NotifyPhone",typeof(bool));
			p["NotifyEMail"]   = (bool)d.GetFieldAs("NotifyEMail",typeof(bool));
			
			p["CommissionList"]= (string)d.GetField("CommissionList");
			
			// PACKET
			Packet person = new Packet();
			// The person XML is parsed into its own Packet, and ClientAge is derived from
			// ClientDOB only when that value passes TestValue.
			person.MarkupIn((string)d.GetField("DataPerson"),"Packet");
			if (person.TestValue("ClientDOB"))
			{
				DateTime dtBirth = person.GetDateTime("ClientDOB");
				int age = PersonAge.CalcAgeLast(dtBirth);
				person["ClientAge"] = age;
			}
			p["DataPerson"] = person;
			// Person fields are stored nested under DataPerson and also imported into the top
			// level of p, where template tokens can read them directly.
			p.Import(person,true);
			
			// PACK
			Packet benes    = new Packet();
			Packet data     = new Packet();
			benes.MarkupIn((string)d.GetField("DataBeneficiary"),"Packet");
			data.MarkupIn((string)d.GetField("DataContract"),"Packet");
			p["DataBeneficiary"] = benes;
			p["DataContract"]    = data;
			
			// DATETIMES
			p["DateBillTo"]    = (DateTime)d.GetField("DateBillTo");
			// DatePaidTo is read through GetFieldAs with a conversion to DateTime, unlike the
			// direct casts beside it.
			p["DatePaidTo"]    = (DateTime)d.GetFieldAs("DatePaidTo",typeof(DateTime));
			p["DateRebate"]    = (DateTime)d.GetField("DateRebate");
			
			p ["Total"]        = (decimal)d.GetField("Total");
		}

		// ---------------------------------------------------------------------
		public static void PullCanvas(Packet p,TableBasic t)
		{
			PullCanvas(p,ModuleData.FromTable(t));
		}

		// ---------------------------------------------------------------------
		public static void PullCanvas(Packet p,ModuleData d)
		{
			// The stored text is Base64 and is decoded into a byte array; an empty string leaves
			// TheCanvas unset, and text that is not valid Base64 throws FormatException.
			string canvas = (string)d.GetField("TheCanvas");
			if (canvas.Length > 0)
			{
				p["TheCanvas"] = System.Convert.FromBase64String(canvas);
			}
		}
		
		// ---------------------------------------------------------------------
		public static void ToTemplate(Template layout,Packet p)
		{
			// Expects a packet filled by Pull. Dates use the "d" short date pattern of the current
			// culture.
			layout.SubToken("$CurrCode",p.GetString("CurrencyCode"));
			layout.SubToken("$CurrName",p.GetString("CurrencyName"));
			layout.SubToken("$PolicyNumber",p.GetString("PolicyNumber"));
			layout.SubToken("$DateOpened",p.GetDateTime("DateOpened").ToString("d"));
			if (p.GetBoolean("IsIssued"))
			{
				// Flag tokens use the single-argument SubToken and are emitted only when the flag
				// is true, and the same applies to $IsClosed.
				layout.SubToken("$IsIssued");
				layout.SubToken("$DateIssued",p.GetDateTime("DateIssued").ToString("d"));
			}
			if (p.GetBoolean("IsClosed"))
			{
				layout.SubToken("$IsClosed");
				layout.SubToken("$DateClosed",p.GetDateTime("DateClosed").ToString("d"));
			}
			layout.SubToken("$CompanyName",p.GetString("CompanyName"));
			layout.SubToken("$ProductName",p.GetString("ProductName"));
		}

		// ---------------------------------------------------------------------
		public static void ToHash(SortedList h,Packet p)
		{
			// Produces the same tokens as ToTemplate. The indexer overwrites keys already in h,
			// and the flag tokens map to an empty string.
			h["$CurrCode"] = p.GetString("CurrencyCode");
			h["$CurrName"] = p.GetString("CurrencyName");
			h["$PolicyNumber"] = p.GetString("PolicyNumber");
			h["$DateOpened"] = p.GetDateTime("DateOpened").ToString("d");
			if (p.GetBoolean("IsIssued"))
			{
				// The issued and closed keys are added only when their flags are true; if a flag
				// is false, any entry already in h with that key is left unchanged.
				h["$IsIssued"] = string.Empty;
				h["$DateIssued"] = p.GetDateTime("DateIssued").ToString("d");
			}
			if (p.GetBoolean("IsClosed"))
			{
				h["$IsClosed"] = string.Empty;
				h["$DateClosed"] = p.GetDateTime("DateClosed").ToString("d");
			}
			h["$CompanyName"] = p.GetString("CompanyName");
			h["$ProductName"] = p.GetString("ProductName");
		}
	}
}
