/*
 * Keeps notification events, each with a date, a type, a reason and an identifier string, stored
 * as NotifyItem elements under a NotifyList root. An item can be built from arguments, from a
 * table row (the DateEvent, Type and EventReason columns plus MyGuid), or from XML attributes
 * through MarkupIn. HasType tells whether any item carries a given type.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using Library;

namespace MelmeVex
{
	public class NotifyItem
	{
		public DateTime date;
		public string type;
		public string reason;
		public string guid;
		public NotifyItem()
		{
			// Tick zero is DateTime.MinValue; the date stays at that value when no Date attribute
			// is read.
			date = new DateTime(0);
			type = String.Empty;
			reason = String.Empty;
			guid = String.Empty;
		}
		public NotifyItem(DateTime date, string type, string reason, string guid)
		{
			this.date = date;
			this.type = type;
			this.reason = reason;
			this.guid = guid;
		}
		/// <summary>
		/// Reads the three columns through the Table indexer after casting t, and takes the
		/// identifier from MyGuid.
		/// </summary>
		public NotifyItem(TableBasic t)
		{
			date = ((Table) t)["DateEvent"].GetDateTime();
			type = ((Table) t)["Type"].GetString();
			reason = ((Table) t)["EventReason"].GetString();
			guid = t.MyGuid;
		}
		/// <summary>
		/// Only attributes that are present overwrite fields; absent ones keep their current
		/// values.
		/// </summary>
		public void MarkupIn(XmlElement e)
		{
			if (e.HasAttribute("Date"))
			{
				date = MyConvert.ToDateTime(e.GetAttribute("Date"));
			}
			if (e.HasAttribute("Type"))
			{
				type = e.GetAttribute("Type");
			}
			if (e.HasAttribute("Reason"))
			{
				reason = e.GetAttribute("Reason");
			}
			if (e.HasAttribute("Guid"))
			{
				guid = e.GetAttribute("Guid");
			}
		}
		public string MarkupOut()
		{
			return
				"<NotifyItem"
				+ " Date=\"" + MyConvert.ToString(date) + "\""
				+ " Type=\"" + MyXMLEscape.Out(type) + "\""
				+ " Reason=\"" + MyXMLEscape.Out(reason) + "\""
				+ " Guid=\"" + MyXMLEscape.Out(guid) + "\""
				+ " />";
		}
	}
	public class NotifyList
	{
		public ArrayList list;
		public NotifyList()
		{
			list = new ArrayList();
		}
		public NotifyList(string t)
		{
			list = new ArrayList();
			MarkupIn(t);
		}
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		public NotifyItem this[int i]
		{
			get
			{
				return (NotifyItem) list[i];
			}
		}
		public void Clear()
		{
			list.Clear();
		}
		/// <summary>
		/// Empty text is skipped and any load or parse exception is swallowed. Parsed items are
		/// appended to the existing ones.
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
				// The root and child names are compared ignoring case; any other root adds
				// nothing.
				if (String.Compare(x.Name, "NotifyList", true) == 0)
				{
					for (int i = 0; i < x.ChildNodes.Count; i++)
					{
						if (x.ChildNodes[i].NodeType == XmlNodeType.Element)
						{
							if (String.Compare(x.ChildNodes[i].Name, "NotifyItem", true) == 0)
							{
								XmlElement xitem = (XmlElement)x.ChildNodes[i];
								NotifyItem item = new NotifyItem();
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
			r += "<NotifyList>\r\n";
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				NotifyItem item = (NotifyItem) list[i];
				r += "\t" + item.MarkupOut() + "\r\n";
			}
			r += "</NotifyList>\r\n";
			return MyXMLText.Collapse(r);
		}
		/// <summary>
		/// Stops at the first item whose type equals the argument ignoring case, so "alert" matches
		/// "ALERT"; returns false for an empty list.
		/// </summary>
		public bool HasType(string type)
		{
			bool r = false;
			for (int i = 0, icount = list.Count; i < icount; i++)
			{
				NotifyItem item = (NotifyItem) list[i];
				if (String.Compare(item.type, type, true) == 0)
				{
					r = true;
					break;
				}
			}
			return r;
		}
	}
}
