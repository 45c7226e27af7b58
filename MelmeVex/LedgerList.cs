/*
 * Holds ledger entries, each with an account number and name, a sub-account number and name, and
 * an amount, and reads and writes them as XML text. LedgerList parses a LedgerList root and hands
 * each LedgerItem child to a new LedgerItem, which reads that child's attributes; MarkupOut writes
 * the same shape back. Merge folds another list into this one: it adds amounts into an entry whose
 * account and sub-account both match, and appends a copy otherwise. The amount property totals the
 * entries, and Negate flips every sign in place.
 */
using System;
using System.Collections;
using System.Xml;
using Library;
using DataNetCommon;

namespace MelmeVex
{
	public class LedgerItem
	{
		public string my_number;
		public string my_name;
		public string sub_number;
		public string sub_name;
		public decimal amount;
		/// <summary>
		/// Starts every field empty or zero, so attributes that MarkupIn does not find keep these
		/// defaults.
		/// </summary>
		public LedgerItem()
		{
			my_number = String.Empty;
			my_name = String.Empty;
			sub_number = String.Empty;
			sub_name = String.Empty;
			amount = 0;
		}
		public LedgerItem(
			string my_number,
			string my_name,
			string sub_number,
			string sub_name,
			decimal amount)
		{
			this.my_number = my_number;
			this.my_name = my_name;
			this.sub_number = sub_number;
			this.sub_name = sub_name;
			this.amount = amount;
		}
		/// <summary>
		/// Copies each field into a new item; strings are immutable, so changes to the clone never
		/// reach this item.
		/// </summary>
		public LedgerItem Clone()
		{
			LedgerItem r = new LedgerItem();
			r.my_number = this.my_number;
			r.my_name = this.my_name;
			r.sub_number = this.sub_number;
			r.sub_name = this.sub_name;
			r.amount = this.amount;
			return r;
		}
		/// <summary>
		/// Only attributes present on the element overwrite fields; absent ones keep their current
		/// values. Attribute names are matched case-sensitively, unlike the element names that
		/// LedgerList matches.
		/// </summary>
		public void MarkupIn(XmlElement e)
		{
			if (e.HasAttribute("Number"))
			{
				my_number = e.GetAttribute("Number");
			}
			if (e.HasAttribute("Name"))
			{
				my_name = e.GetAttribute("Name");
			}
			if (e.HasAttribute("SubNumber"))
			{
				sub_number = e.GetAttribute("SubNumber");
			}
			if (e.HasAttribute("SubName"))
			{
				sub_name = e.GetAttribute("SubName");
			}
			if (e.HasAttribute("Amount"))
			{
				amount = MyConvert.ToDecimal(e.GetAttribute("Amount"));
			}
		}
		/// <summary>
		/// Always writes all five attributes, empty ones included, under the same names MarkupIn
		/// reads.
		/// </summary>
		public string MarkupOut()
		{
			return
				"<LedgerItem"
				+ " Number=\"" + MyXMLEscape.Out(my_number) + "\""
				+ " Name=\"" + MyXMLEscape.Out(my_name) + "\""
				+ " SubNumber=\"" + MyXMLEscape.Out(sub_number) + "\""
				+ " SubName=\"" + MyXMLEscape.Out(sub_name) + "\""
				+ " Amount=\"" + MyConvert.ToString(amount) + "\""
				+ " />";
		}
	}
	public class LedgerList
	{
		/// <summary>
		/// Every reader here casts each element to LedgerItem, so adding any other type makes those
		/// reads throw InvalidCastException.
		/// </summary>
		public ArrayList list;
		public LedgerList()
		{
			list = new ArrayList();
		}
		public LedgerList(string t)
		{
			list = new ArrayList();
			MarkupIn(t);
		}
		/// <summary>
		/// Recomputed on every read and 0 for an empty list; for example, items of 10.00 and -2.50
		/// give 7.50.
		/// </summary>
		public decimal amount
		{
			get
			{
				decimal r = 0;
				for (int i = 0, icount = list.Count; i < icount; i++)
				{
					LedgerItem item = (LedgerItem) list[i];
					r += item.amount;
				}
				return r;
			}
		}
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		public LedgerItem this[int i]
		{
			get
			{
				return (LedgerItem) list[i];
			}
		}
		public void Clear()
		{
			list.Clear();
		}
		/// <summary>
		/// Deep copy: each item is cloned, so editing amounts in the copy leaves this list
		/// unchanged.
		/// </summary>
		public LedgerList Clone()
		{
			LedgerList r = new LedgerList();
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				LedgerItem item = (LedgerItem) list[i];
				r.list.Add(item.Clone());
			}
			return r;
		}
		/// <summary>
		/// Empty text is skipped, and any load or parse exception is swallowed, so bad text never
		/// throws here. Items already appended before a failure stay. Parsed items are added after
		/// the existing ones rather than replacing them.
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
				// The root and child names are compared ignoring case; any other root is ignored
				// entirely, and non-element or differently named children are skipped.
				if (String.Compare(x.Name, "LedgerList", true) == 0)
				{
					for (int i = 0; i < x.ChildNodes.Count; i++)
					{
						if (x.ChildNodes[i].NodeType == XmlNodeType.Element)
						{
							if (String.Compare(x.ChildNodes[i].Name, "LedgerItem", true) == 0)
							{
								XmlElement xitem = (XmlElement)x.ChildNodes[i];
								LedgerItem item = new LedgerItem();
								item.MarkupIn(xitem);
								list.Add(item);
							}
						}
					}
				}
			}
		}
		public string MarkupOut()
		{
			string r = String.Empty;
			r += "<LedgerList>\r\n";
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				LedgerItem item = (LedgerItem) list[i];
				r += "\t" + item.MarkupOut() + "\r\n";
			}
			r += "</LedgerList>\r\n";
			return MyXMLText.Collapse(r);
		}
		/// <summary>
		/// Text that cannot be parsed produces an empty temporary list, so nothing is merged.
		/// </summary>
		public void Merge(string t)
		{
			LedgerList the_list = new LedgerList();
			the_list.MarkupIn(t);
			Merge(the_list);
		}
		/// <summary>
		/// For each incoming item, the first existing item whose account and sub-account both pass
		/// DataNetAccount.IsMatch absorbs it; for example, an existing 100 plus an incoming 25
		/// leaves 125. An unmatched item is appended, and later incoming items can then match it,
		/// so duplicates within the_list combine as well.
		/// </summary>
		public void Merge(LedgerList the_list)
		{
			foreach (LedgerItem the_item in the_list.list)
			{
				bool find_new = false;
				foreach (LedgerItem item in list)
				{
					bool same_account = DataNetAccount.IsMatch(item.my_number, item.my_name, the_item.my_number, the_item.my_name);
					bool same_sub = DataNetAccount.IsMatch(item.sub_number, item.sub_name, the_item.sub_number, the_item.sub_name);
					if (same_account && same_sub)
					{
						// The matched entry takes the incoming names, while its numbers stay as
						// they were.
						item.my_name = the_item.my_name;
						item.sub_name = the_item.sub_name;
						item.amount += the_item.amount;
						find_new = true;
						break;
					}
				}
				if (!find_new)
				{
					// Appends a new object rather than the incoming one, so later changes to this
					// list do not alter the_list.
					list.Add(
						new LedgerItem(
							the_item.my_number,
							the_item.my_name,
							the_item.sub_number,
							the_item.sub_name,
							the_item.amount));
				}
			}
		}
		/// <summary>
		/// For example, 40 becomes -40; merging a negated list therefore subtracts its amounts.
		/// </summary>
		public void Negate()
		{
			foreach (LedgerItem item in list)
			{
				item.amount *= -1;
			}
		}
	}
}
