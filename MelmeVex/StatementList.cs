/*
 * Keeps a list of StatementItem objects plus one StatementYear holding SOY and EOY packets, and
 * reads and writes them as a StatementList XML document. The last item whose type is
 * AccountType.Universal serves as the primary. The day count, date, period, index and close
 * lookups all defer to that item, and return 0, DateTime.MinValue, -1 or null when there is none.
 * The typed getters read a field from the Day packet at index i of each item matching a type or a
 * name. TransList gathers every item's transaction packets for one day and orders them by
 * TransIdentity.
 */
using System;
using System.Collections;
using System.Xml;
using Library;

namespace MelmeVex
{
	public class StatementList
	{
		/// <summary>
		/// Holds StatementItem objects only; the indexer and the other readers cast each element.
		/// </summary>
		public ArrayList list;
		public StatementYear year;
		public StatementList()
		{
			list = new ArrayList();
			year = new StatementYear();
		}
		public StatementList(string t)
		{
			list = new ArrayList();
			year = new StatementYear();
			MarkupIn(t);
		}
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		public StatementItem this[int i]
		{
			get
			{
				return (StatementItem) list[i];
			}
		}
		public void Clear()
		{
			list.Clear();
		}
		public int Add(StatementItem item)
		{
			return list.Add(item);
		}
		/// <summary>
		/// Returns the index of the first item whose guid matches ignoring case, or -1 when none
		/// does.
		/// </summary>
		public int Find(string guid)
		{
			int r = -1;
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				StatementItem item = (StatementItem) list[i];
				if (String.Compare(item.guid, guid, true) == 0)
				{
					r = i;
					break;
				}
			}
			return r;
		}
		/// <summary>
		/// Empty text is skipped and any load or parse exception is swallowed. Items are appended
		/// to the existing ones; year is changed only when a StatementYear element is read.
		/// </summary>
		public void MarkupIn(string t)
		{
			if (t.Length > 0)
			{
				try
				{
					XmlDocument d = new XmlDocument();
					d.LoadXml(t);
					MarkupIn(d);
				}
				catch
				{
				}
			}
		}
		public void MarkupIn(XmlDocument d)
		{
			XmlElement x = d.DocumentElement;
			if (x != null)
			{
				if (String.Compare(x.Name, "StatementList", true) == 0)
				{
					for (int i = 0; i < x.ChildNodes.Count; i++)
					{
						if (x.ChildNodes[i].NodeType == XmlNodeType.Element)
						{
							if (String.Compare(x.ChildNodes[i].Name, "StatementItem", true) == 0)
							{
								XmlElement xitem = (XmlElement)x.ChildNodes[i];
								// A missing attribute leaves its default: an empty guid, type
								// Universal, an empty name, or DateTime.MinValue.
								string g = String.Empty;
								if (xitem.HasAttribute("Guid"))
								{
									g = xitem.GetAttribute("Guid");
								}
								AccountType y = AccountType.Universal;
								if (xitem.HasAttribute("Type"))
								{
									// Type is stored as the enum's integer value, the same form
									// MarkupOut writes.
									y = (AccountType) MyConvert.ToInt32(xitem.GetAttribute("Type"));
								}
								string n = String.Empty;
								if (xitem.HasAttribute("Name"))
								{
									n = xitem.GetAttribute("Name");
								}
								DateTime o = new DateTime(0);
								if (xitem.HasAttribute("DateOpened"))
								{
									o = MyConvert.ToDateTime(xitem.GetAttribute("DateOpened"));
								}
								// The whole StatementItem element, attributes included, is handed
								// to Packet.MarkupIn together with its root name.
								Packet data = new Packet();
								data.MarkupIn(xitem.OuterXml, "StatementItem");
								StatementItem item = new StatementItem(
									g,
									y,
									n,
									o,
									data);
								list.Add(item);
							}
							if (String.Compare(x.ChildNodes[i].Name, "StatementYear", true) == 0)
							{
								XmlElement xyear = (XmlElement)x.ChildNodes[i];
								for (int j = 0; j < xyear.ChildNodes.Count; j++)
								{
									if (xyear.ChildNodes[j].NodeType == XmlNodeType.Element)
									{
										if (String.Compare(xyear.ChildNodes[j].Name, "SOY", true) == 0)
										{
											XmlElement xsoy = (XmlElement)xyear.ChildNodes[j];
											// Each SOY or EOY child resets its packet before
											// loading it, so if several appear, the last one read
											// is what remains.
											year.SOY.Reset();
											year.SOY.MarkupIn(xsoy.OuterXml, "SOY");
										}
										if (String.Compare(xyear.ChildNodes[j].Name, "EOY", true) == 0)
										{
											XmlElement xeoy = (XmlElement)xyear.ChildNodes[j];
											year.EOY.Reset();
											year.EOY.MarkupIn(xeoy.OuterXml, "EOY");
										}
									}
								}
							}
						}
					}
				}
			}
		}
		public string MarkupOut()
		{
			string r = String.Empty;
			r += "<StatementList>\r\n";
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				StatementItem item = (StatementItem) list[i];
				string xadd = String.Empty;
				xadd += " Guid=\"" + MyXMLEscape.Out(item.guid) + "\"";
				// Written as the integer value so that MarkupIn can cast it back to AccountType.
				xadd += " Type=\"" + ((int) item.type).ToString() + "\"";
				xadd += " Name=\"" + MyXMLEscape.Out(item.name) + "\"";
				xadd += " DateOpened=\"" + MyConvert.ToString(item.d_open) + "\"";
				r +=
					"\t<StatementItem"
					+ xadd
					+ ">"
					+ item.data.MarkupOut(false)
					+ "</StatementItem>\r\n";
			}
			// The StatementYear block is always written, even when the list has no items.
			r += "\t<StatementYear>\r\n";
			r += "\t\t<SOY>" + year.SOY.MarkupOut(false) + "</SOY>\r\n";
			r += "\t\t<EOY>" + year.EOY.MarkupOut(false) + "</EOY>\r\n";
			r += "\t</StatementYear>\r\n";
			r += "</StatementList>\r\n";
			return MyXMLText.Collapse(r);
		}
		/// <summary>
		/// For example, with Universal items at indexes 0 and 2, the primary is 2.
		/// </summary>
		public int GetPrimary()
		{
			return GetLast(AccountType.Universal);
		}
		/// <summary>
		/// Scans the whole list and keeps overwriting r, so the last match wins; returns -1 when no
		/// item has the type.
		/// </summary>
		public int GetLast(AccountType type)
		{
			int r = -1;
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				StatementItem item = (StatementItem) list[i];
				if (item.type == type)
				{
					r = i;
				}
			}
			return r;
		}
		/// <summary>
		/// Returns 0 when no Universal item exists.
		/// </summary>
		public int GetDays()
		{
			int r = 0;
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				r = item.GetDays();
			}
			return r;
		}
		public DateTime GetDate(int k)
		{
			DateTime r = new DateTime(0);
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				r = item.GetDate(k);
			}
			return r;
		}
		/// <summary>
		/// When there is no primary, the ref arguments are left untouched, so the caller's starting
		/// values act as defaults.
		/// </summary>
		public void GetPeriod(ref DateTime d_from, ref DateTime d_through, ref DateTime d_to)
		{
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				item.GetPeriod(ref d_from, ref d_through, ref d_to);
			}
		}
		public int GetIndex(DateTime date)
		{
			int r = -1;
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				r = item.GetIndex(date);
			}
			return r;
		}
		public CloseEvent GetClose(int i)
		{
			CloseEvent ce = null;
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				ce = item.GetClose(i);
			}
			return ce;
		}
		public CloseEvent GetClose()
		{
			CloseEvent ce = null;
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				ce = item.GetClose();
			}
			return ce;
		}
		public CloseEvent GetProject()
		{
			CloseEvent ce = null;
			int ip = GetPrimary();
			if (ip != -1)
			{
				StatementItem item = (StatementItem) list[ip];
				ce = item.GetProject();
			}
			return ce;
		}
		/// <summary>
		/// AccountType.All matches every item. Scanning does not stop, so the last matching item's
		/// value is returned, and false when nothing matches.
		/// </summary>
		public bool GetBoolean(AccountType type, int i, string n)
		{
			bool r = false;
			foreach (StatementItem item in list)
			{
				if (type == item.type || type == AccountType.All)
				{
					r = item.data.GetPacket("Day", i).GetBoolean(n);
				}
			}
			return r;
		}
		/// <summary>
		/// Same rule as the type overload, but matches on the item's name ignoring case.
		/// </summary>
		public bool GetBoolean(string name, int i, string n)
		{
			bool r = false;
			foreach (StatementItem item in list)
			{
				if (String.Compare(item.name, name, true) == 0)
				{
					r = item.data.GetPacket("Day", i).GetBoolean(n);
				}
			}
			return r;
		}
		/// <summary>
		/// Last keeps the last match's value. Any other mode sums them, for example 3 and 4
		/// give 7. The sum is not checked for overflow.
		/// </summary>
		public int GetInt32(AccountType type, int i, string n, ListAggregate mode)
		{
			int r = 0;
			foreach (StatementItem item in list)
			{
				if (type == item.type || type == AccountType.All)
				{
					int newinteger = item.data.GetPacket("Day", i).GetInt32(n);
					if (mode == ListAggregate.Last)
					{
						r = newinteger;
					}
					else
					{
						r += newinteger;
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Same as the type overload, but selects items by name ignoring case.
		/// </summary>
		public int GetInt32(string name, int i, string n, ListAggregate mode)
		{
			int r = 0;
			foreach (StatementItem item in list)
			{
				if (String.Compare(item.name, name, true) == 0)
				{
					int newinteger = item.data.GetPacket("Day", i).GetInt32(n);
					if (mode == ListAggregate.Last)
					{
						r = newinteger;
					}
					else
					{
						r += newinteger;
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Same rule as GetInt32: Last takes the last match, other modes add. For example 10.50
		/// and 2.25 give 12.75.
		/// </summary>
		public decimal GetDecimal(AccountType type, int i, string n, ListAggregate mode)
		{
			decimal r = 0;
			foreach (StatementItem item in list)
			{
				if (type == item.type || type == AccountType.All)
				{
					decimal newdecimal = item.data.GetPacket("Day", i).GetDecimal(n);
					if (mode == ListAggregate.Last)
					{
						r = newdecimal;
					}
					else
					{
						r += newdecimal;
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Same as the type overload, but selects items by name ignoring case.
		/// </summary>
		public decimal GetDecimal(string name, int i, string n, ListAggregate mode)
		{
			decimal r = 0;
			foreach (StatementItem item in list)
			{
				if (String.Compare(item.name, name, true) == 0)
				{
					decimal newdecimal = item.data.GetPacket("Day", i).GetDecimal(n);
					if (mode == ListAggregate.Last)
					{
						r = newdecimal;
					}
					else
					{
						r += newdecimal;
					}
				}
			}
			return r;
		}
		/// <summary>
		/// Returns DateTime.MinValue when no item matches; otherwise the last match's value.
		/// </summary>
		public DateTime GetDateTime(AccountType type, int i, string n)
		{
			DateTime r = new DateTime(0);
			foreach (StatementItem item in list)
			{
				if (type == item.type || type == AccountType.All)
				{
					r = item.data.GetPacket("Day", i).GetDateTime(n);
				}
			}
			return r;
		}
		public DateTime GetDateTime(string name, int i, string n)
		{
			DateTime r = new DateTime(0);
			foreach (StatementItem item in list)
			{
				if (String.Compare(item.name, name, true) == 0)
				{
					r = item.data.GetPacket("Day", i).GetDateTime(n);
				}
			}
			return r;
		}
		/// <summary>
		/// Returns a new empty Packet when nothing matches; otherwise the packet read from the last
		/// matching item.
		/// </summary>
		public Packet GetPacket(AccountType type, int i, string n)
		{
			Packet r = new Packet();
			foreach (StatementItem item in list)
			{
				if (type == item.type || type == AccountType.All)
				{
					r = item.data.GetPacket("Day", i).GetPacket(n);
				}
			}
			return r;
		}
		public Packet GetPacket(string name, int i, string n)
		{
			Packet r = new Packet();
			foreach (StatementItem item in list)
			{
				if (String.Compare(item.name, name, true) == 0)
				{
					r = item.data.GetPacket("Day", i).GetPacket(n);
				}
			}
			return r;
		}
		/// <summary>
		/// An index of -1 from GetIndex leads to an empty list.
		/// </summary>
		public ArrayList TransList(DateTime date)
		{
			return TransList(GetIndex(date));
		}
		/// <summary>
		/// Collects the packets in item order, then sorts them. An index of -1 skips collection and
		/// returns an empty list.
		/// </summary>
		public ArrayList TransList(int i)
		{
			ArrayList defs = new ArrayList();
			if (i != -1)
			{
				for (int p = 0, pcount = list.Count; p < pcount; p++)
				{
					StatementItem item = (StatementItem) list[p];
					defs.AddRange(item.TransList(i));
				}
			}
			if (defs.Count > 0)
			{
				// Bubble sort ascending by TransIdentity; for example, 7, 3, 5 becomes 3, 5, 7. It
				// swaps only on strictly greater values, so packets with equal identities keep
				// their gathered order.
				for (int oc = defs.Count - 1; oc > 0; oc--)
				{
					for (int ic = 0; ic < oc; ic++)
					{
						Packet p1 = (Packet) defs[ic];
						Packet p2 = (Packet) defs[ic + 1];
						long n1 = p1.GetInt64("TransIdentity");
						long n2 = p2.GetInt64("TransIdentity");
						if (n1 > n2)
						{
							object pt = defs[ic];
							defs[ic] = defs[ic + 1];
							defs[ic + 1] = pt;
						}
					}
				}
			}
			return defs;
		}
	}
}
