/*
 * Holds data classes for client statements. DebitItem and DebitList turn their contents into XML
 * text and read it back. CloseEvent moves a mode, date and age in and out of a Packet.
 * StatementYear keeps start-of-year and end-of-year packets: AppendTrans adds one day's
 * transactions from a StatementList into the end-of-year packet, and Anniversary carries that
 * packet forward into the start-of-year packet. StatementItem reads per-day values, close events
 * and transactions from the "Day" array of its packet.
 */
using System;
using System.Collections;
using System.Xml;

using System.Windows.Forms;

using Library;

namespace MelmeVex
{
	public class ReportFlexiCashTrans
	{
		public long identity;
		public DateTime date;
		public decimal amount;
        public ReportFlexiCashTrans()
        {
			identity = 0;
			date = new DateTime();
			amount = 0;
        }
 		/// <summary>
 		/// Casts to Table before reading the three columns, so a TableBasic that is not a Table
 		/// throws InvalidCastException.
 		/// </summary>
 		public ReportFlexiCashTrans(TableBasic t_trans)
		{
			identity = ((Table)t_trans)["TransIdentity"].GetInt64();
			date = ((Table)t_trans)["DateCreated"].GetDateTime();
			amount = ((Table)t_trans)["Amount"].GetDecimal();
		}       
	}
	public class AdminRefItem
	{
		public string number;
		public DateTime date;
		public string description;
		public decimal amount;

		public AdminRefItem()
		{
			number = string.Empty;
			date = new DateTime();
			description = string.Empty;
			amount = 0;
		}
		public AdminRefItem(string number, DateTime date, string description, decimal amount)
		{
			this.number = number;
			this.date = date;
			this.description = description;
			this.amount = amount;
		}
	}
	public class DebitItem
	{
		public DateTime bill_date;
		public long bill_mode;
		public decimal bill_amount;

		public DebitItem()
		{
			bill_date = new DateTime();
			bill_mode = 0;
			bill_amount = 0;
		}
		public DebitItem(DateTime bill_date, long bill_mode, decimal bill_amount)
		{
			this.bill_date = bill_date;
			this.bill_mode = bill_mode;
			this.bill_amount = bill_amount;
		}
		/// <summary>
		/// Copies all three value fields, so changing the clone leaves this item untouched.
		/// </summary>
		public DebitItem Clone()
		{
			DebitItem item = new DebitItem();
			item.bill_date = bill_date;
			item.bill_mode = bill_mode;
			item.bill_amount = bill_amount;
			return (item);
		}
		/// <summary>
		/// Only attributes that are present overwrite fields. Missing ones keep their current
		/// values, which are the constructor defaults on a new item.
		/// </summary>
		public void MarkupIn(XmlElement e)
		{
			if (e.HasAttribute("BillDate"))
				bill_date = MyConvert.ToDateTime(e.GetAttribute("BillDate"));
			if (e.HasAttribute("BillMode"))
				bill_mode = MyConvert.ToInt64(e.GetAttribute("BillMode"));
			if (e.HasAttribute("BillAmount"))
				bill_amount = MyConvert.ToDecimal(e.GetAttribute("BillAmount"));
		}
		/// <summary>
		/// Writes a self-closing element whose three attribute names match the ones MarkupIn looks
		/// for, so the output can be read back.
		/// </summary>
		public string MarkupOut()
		{
			string s;
			s = "<DebitItem"
				+ " BillDate=\"" + MyConvert.ToString(bill_date) + "\""
				+ " BillMode=\"" + MyConvert.ToString(bill_mode) + "\""
				+ " BillAmount=\"" + MyConvert.ToString(bill_amount) + "\""
				+ " />";
			return (s);
		}
	}
	public class DebitList
	{
		public ArrayList list;

		public DebitList()
		{
			list = new ArrayList();
		}
		/// <summary>
		/// Text that cannot be parsed leaves the new list empty, because MarkupIn swallows the
		/// exception.
		/// </summary>
		public DebitList(string t)
		{
			list = new ArrayList();
			MarkupIn(t);
		}
		public int Count	
		{ 
			get { return (list.Count); }	
		}
		public DebitItem this[int i]	
		{ 
			get { return ((DebitItem)list[i]); }	
		}
		public void Clear()
		{
			list.Clear();
		}
		public void Add(DebitItem item)
		{
			list.Add(item);
		}
		/// <summary>
		/// Clones each item so that the two lists never share DebitItem objects.
		/// </summary>
		public void Add(DebitList that)
		{
			foreach(DebitItem item in that.list)
				list.Add(item.Clone());
		}
		public DebitList Clone()
		{
			DebitList list = new DebitList();
			foreach(DebitItem item in this.list)
				list.list.Add(item.Clone());
			return(list);
		}
		/// <summary>
		/// Empty text is skipped, and any exception raised while loading or reading is caught and
		/// dropped. Parsed items are appended without clearing the list first.
		/// </summary>
		public void MarkupIn(string t)
		{
			if (t.Length > 0)
			{
				try
				{
					XmlDocument xd = new XmlDocument();
					xd.LoadXml(t);
					this.MarkupIn(xd);
				}
				catch
				{}
			}
		}
		public void MarkupIn(XmlDocument xd)
		{
			XmlElement e0 = xd.DocumentElement;
			// The root name is matched ignoring case, and any other root adds nothing. Child nodes
			// that are not elements, such as whitespace or comments, are skipped.
			if ((e0 != null) && (String.Compare(e0.Name, "DebitList", true) == 0))
			{
				for(int i = 0; i < e0.ChildNodes.Count; i++)
				{
					if ((e0.ChildNodes[i].NodeType == XmlNodeType.Element) 
						&& (String.Compare(e0.ChildNodes[i].Name, "DebitItem", true) == 0))
					{
						XmlElement e = (XmlElement)e0.ChildNodes[i];
						DebitItem item = new DebitItem();
						item.MarkupIn(e);
						list.Add(item);
					}
				}
			}
		}
		/// <summary>
		/// An empty list still produces an opening and a closing DebitList tag.
		/// </summary>
		public string MarkupOut()
		{
			string s = string.Empty;
			s += "<DebitList>\r\n";
			for (int i = 0, w = list.Count; i < w; i++)
			{
				DebitItem item = (DebitItem)list[i];
				s += "\t" + item.MarkupOut() + "\r\n";
			}
			s += "</DebitList>\r\n";
			// collapse first strip redundant carriage return and linefeeds.  
			return (MyXMLText.Collapse(s));
		}
	}
	public class CloseEvent
	{
		public CloseMode mode;
		public DateTime date;
		public int age;

		public CloseEvent()
		{
			mode = CloseMode.None;
			date = new DateTime();
			age = 0;
		}
		/// <summary>
		/// Mode travels as an int under the "Mode" key, so Push and Pull must use the same key
		/// names.
		/// </summary>
		public void Pull(Packet d)
		{
			this.mode = (CloseMode)d.GetInt32("Mode");
			this.date = d.GetDateTime("Date");
			this.age = d.GetInt32("Age");
		}
		public void Push(Packet d)
		{
			d["Mode"] = (int)this.mode;
			d["Date"] = this.date;
			d["Age"] = this.age;
		}
	}
	/// <summary>
	/// Client-side statement structure for one year.
	/// </summary>
	public class StatementYear
	{
		public Packet SOY;
		public Packet EOY;
		
		public StatementYear()
		{
			SOY = new Packet();
			EOY = new Packet();
		}
		/// <summary>
		/// True only when both the SOY and the EOY packets are empty.
		/// </summary>
		public bool IsEmpty
		{
			get 
			{
				if ((!SOY.IsEmpty)||(!EOY.IsEmpty))
					return(false);
				return(true);
			}
		}
		public void Reset()
		{
			SOY.Reset();
			EOY.Reset();
		}
		/// <summary>
		/// Refills this instance's own packets by writing the other year's packets out as text and
		/// parsing that text back in.
		/// </summary>
		public void Reset(StatementYear that)
		{
			SOY.Reset();
			SOY.MarkupIn("<Packet>" + that.SOY.MarkupOut(false) + "</Packet>", "Packet");
			EOY.Reset();
			EOY.MarkupIn("<Packet>" + that.EOY.MarkupOut(false) + "</Packet>", "Packet");
		}
		/// <summary>
		/// d_to is one day after the EOY date, giving an end bound that is not included. If
		/// d_through is the 31st of a month, d_to is the 1st of the next month.
		/// </summary>
		public void GetPeriod(
			ref DateTime d_from, 
			ref DateTime d_through,
			ref DateTime d_to)
		{
			d_from = SOY.GetDateTime("Date");
			d_through = EOY.GetDateTime("Date");
			d_to = d_through.AddDays(1);
		}
 		/// <summary>
 		/// The two arrays are dropped before the copy so that the new SOY does not carry them. EOY
 		/// keeps its other values.
 		/// </summary>
 		public void Anniversary()
		{
			// Dump trans and months lists
			EOY.DropArray("Transactions");
			EOY.DropArray("Month");
			// Copy EOY to SOY
			SOY.Reset();
			SOY.MarkupIn("<Packet>" + EOY.MarkupOut(false) + "</Packet>", "Packet");
		}		
		/// <summary> 
		/// Append transactions to current FCA year.
		/// </summary>
		/// <param name="list">List of transactions normally from History Sweeper.</param>
		/// <param name="i">Index of one day in the list.</param>
		public void AppendTrans(StatementList list, int i)
		{
			// When the day has no transactions, nothing is written and no SOD record exists for
			// that day.
			ArrayList array = list.TransList(i);
			int n = array.Count;
			if (n > 0)
			{
				Packet e = (Packet)array[0];
				// Flag this record as the Start Of Day.
				e["SOD"] = true;
				// Add SOD balances to first transaction of the day.
				e["_GAV"] = list.GetDecimal(AccountType.Universal, i, "_GAV", ListAggregate.Total);
				e["_GSV"] = list.GetDecimal(AccountType.Universal, i, "_GSV", ListAggregate.Total);
				e["_GDB"] = list.GetDecimal(AccountType.Universal, i, "_GDB", ListAggregate.Total);
				e["_SAV"] = list.GetDecimal(AccountType.Saving, i, "_SAV", ListAggregate.Total);
				e["_SSV"] = list.GetDecimal(AccountType.Saving, i, "_SSV", ListAggregate.Total);
				e["_SDB"] = list.GetDecimal(AccountType.Saving, i, "_SDB", ListAggregate.Total);
				e["_LAV"] = list.GetDecimal(AccountType.Loan, i, "_LAV", ListAggregate.Total);

				// get current number of rows 
				int k = 0;
				if (this.EOY.TestArray("Transactions"))
					k = this.EOY.SizeArray("Transactions");
				// add transctions to EOY.
				DateTime d = list.GetDate(i);
				for(int j = 0; j < n; j++)
				{
					// Each packet gets the day's date before it is stored into the EOY
					// Transactions array.
					e = (Packet)array[j];
					// Set transaction date for month sweeper.
					e["Date"] = d;
					this.EOY["Transactions", k++] = (Packet)array[j];
				}
			}
		}
		/// <summary>
		/// Builds an ArrayList from FCAEOY bank data.  
		/// Functional equivalent to List.TransList.
		/// </summary>
		public ArrayList TransList()
		{
			// Returns an empty list when EOY has no Transactions array.
			ArrayList array = new ArrayList();
			if (this.EOY.TestArray("Transactions"))
				array = this.EOY.PullArrayList("Transactions");
			return (array);
		}
	}
	public class StatementItem
	{
		public string guid;
		public AccountType type;
		public string name;
		public DateTime d_open;
		public Packet data;
		
		/// <summary>
		/// data is expected to hold a "Day" array of per-day packets, which the methods below read
		/// by index.
		/// </summary>
		public StatementItem(string guid, AccountType type, string name, DateTime d_open, Packet data)
		{
			this.guid = guid;
			this.type = type;
			this.name = name;
			this.d_open = d_open;
			this.data = data;
		}
		public int GetDays()
		{
			int c = 0;
			if (data.TestArray("Day"))
				c = data.SizeArray("Day");
			return (c);
		}
		public DateTime GetDate(int k)
		{
			// Returns a zero-tick DateTime when there is no Day array or when k is not below the
			// day count.
			DateTime d = new DateTime(0);
			if (data.TestArray("Day"))
			{
				int c = data.SizeArray("Day");
				if (k < c)
					d = data.GetPacket("Day", k).GetDateTime("Date");
			}
			return (d);
		}
		public void GetPeriod(
			ref DateTime d_from, 
			ref DateTime d_through,
			ref DateTime d_to)
		{
			// Takes the dates of the first and last Day entries. When there is no Day array, the
			// ref arguments keep the values the caller passed in.
			if (data.TestArray("Day"))
			{
				int c = data.SizeArray("Day") - 1;
				d_from = data.GetPacket("Day", 0).GetDateTime("Date");
				d_through = data.GetPacket("Day", c).GetDateTime("Date");
				d_to = d_through.AddDays(1);
			}
		}
		/// <summary>
		/// Returns day index corresponding to the specified date.
		/// </summary>
		/// <param name="date">Specified date.</param>
		public int GetIndex(DateTime date)
		{
			// Compares only the date part, returns the first match, and returns -1 when there is
			// no match or no Day array.
			int k = -1;
			if (data.TestArray("Day"))
			{
				for(int i = 0, c = data.SizeArray("Day"); i < c; i++)
				{
					if (data.GetPacket("Day", i).GetDateTime("Date").Date == date.Date)
					{
						k = i;
						break;
					}
				}
			}
			return (k);
		}
		/// <summary>
		/// Returns day close event at day index.
		/// </summary>
		public CloseEvent GetClose(int i)
		{
			// Returns null when the day has no Close value or when its mode is None, so a non-null
			// result always has a real mode.
			CloseEvent close = null;
			Packet p = data.GetPacket("Day", i);
			if (p.TestValue("Close"))
			{
				CloseEvent c = new CloseEvent();
				c.Pull(p.GetPacket("Close"));
				if (c.mode != CloseMode.None)
					close = c;
			}
			return (close);
		}
		/// <summary>
		/// Returns most recent close event.
		/// </summary>
		public CloseEvent GetClose()
		{
			// Works like the per-day overload but reads the Close value at item level rather than
			// from one day.
			CloseEvent close = null;
			if (data.TestValue("Close"))
			{
				CloseEvent c = new CloseEvent();
				c.Pull(data.GetPacket("Close"));
				if (c.mode != CloseMode.None)
					close = c;
			}
			return (close);
		}
		public CloseEvent GetProject()
		{
			// Reads a CloseEvent from the "Project" value using the same null rules as GetClose.
			CloseEvent close = null;
			if (data.TestValue("Project"))
			{
				CloseEvent c = new CloseEvent();
				c.Pull(data.GetPacket("Project"));
				if (c.mode != CloseMode.None)
					close = c;
			}
			return (close);
		}
		public bool GetBoolean(int i, string n)
		{
			// Each typed getter reads the named value from the packet of day i.
			return (data.GetPacket("Day", i).GetBoolean(n));
		}
		public int GetInt32(int i, string n)
		{
			return (data.GetPacket("Day", i).GetInt32(n));
		}
		public decimal GetDecimal(int i, string n)
		{
			return (data.GetPacket("Day", i).GetDecimal(n));
		}
		public DateTime GetDateTime(int i, string n)
		{
			return (data.GetPacket("Day", i).GetDateTime(n));
		}
		public Packet GetPacket(int i, string n)
		{
			return (data.GetPacket("Day", i).GetPacket(n));
		}
		public ArrayList TransList(DateTime date)
		{
			// A date with no matching day gives index -1, which TransList turns into an empty
			// list.
			return(TransList(GetIndex(date)));
		}
		public ArrayList TransList(int i)
		{
			ArrayList array = new ArrayList();
			// An index of -1 returns an empty list instead of reading a day.
			if (i != -1)
			{
				Packet d = this.data.GetPacket("Day", i);
				if (d.TestArray("Transactions"))
					array = d.PullArrayList("Transactions");
			}
			return (array);
		}
	}
}
