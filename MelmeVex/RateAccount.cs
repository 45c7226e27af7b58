/*
 * Keeps a typed, named account with its list of RateEntry items, filled from a store query sorted
 * by date or from XML. Find and GetEntry look up the entry in force on a given date, and both need
 * the list in ascending date order. Read and MarkupIn append to the list and do not clear it, so
 * callers clear it before reloading. DocumentOut and DocumentIn wrap MarkupOut and MarkupIn in a
 * standalone document whose root is RateAccount.
 */
using System;
using Library;
using System.Collections;
using System.Xml;

namespace MelmeVex
{
	public class RateAccount
	{
		#region public

		#region fields

		public long type;
		public string name;
		/// <summary>
		/// Only RateEntry objects belong here, because the indexer casts every item to RateEntry.
		/// </summary>
		public ArrayList list;

		#endregion

		#region x'tor

		public RateAccount()
		{
			this.type = 0;
			this.name = string.Empty;
			this.list = new ArrayList();
		}
		public RateAccount(long type, string name)
		{
			this.type = type;
			this.name = name;
			this.list = new ArrayList();
		}
		public RateAccount(Library.TableBasic t)
		{
			this.type = t["Type"].GetInt64();
			this.name = t["Name"].GetString();
			this.list = new ArrayList();
		}

		#endregion

		#region props

		public int Count { get { return this.list.Count; } }
		public RateEntry this[int i] { get { return (RateEntry)this.list[i]; } }

		#endregion

		#region methods

		public void Clear() { this.list.Clear(); }
		public int Add(RateEntry i) { return this.list.Add(i); }

		/// <summary>
		/// Finds the last entry dated on or before date, and stops at the first later one. For
		/// entries dated Jan 1, Feb 1 and Mar 1, a query for Feb 15 returns 1. An empty list, or a
		/// date before every entry, gives -1.
		/// </summary>
		public int Find(DateTime date)
		{
			int f = -1;
			for ( int n, i = 0; i < (n=this.Count); i++ )
			{
				RateEntry e = this[i];
				if ( e.date > date )
					break;
				f = i;
			}
			return f;
		}

		/// <summary>
		/// Never returns null: when no entry is in force, it returns a new RateEntry built from the
		/// date itself.
		/// </summary>
		public RateEntry GetEntry(DateTime date)
		{
			RateEntry e = new RateEntry(date);
			int i = this.Find(date);
			if ( i != -1 ) e = this[i];
			return e;
		}

		#endregion

		#region database

		public void Read(UtilityStore store, string p_table, string p_guid)
		{
			TableBasic childTable = store.GetTable("RateEntry");
			// Single quotes in the guid are doubled so the value stays inside the quoted literal,
			// and a null guid becomes empty.
			string whereList = "IsDeleted = 0 AND ParentGuid = '" + (p_guid ?? string.Empty).Replace("'", "''") + "'";
			// Sorting by TheDate gives the ascending order that Find relies on.
			string sortList = "TheDate";
			ArrayList qiList = new ArrayList();
			qiList.Add(new QueryItem(childTable, whereList, sortList));
			ArrayList rows = store.Query(qiList);
			for ( int n, i = 0; i < (n=rows.Count); i++ )
			{
				TableBasic t = (TableBasic)rows[i];
				RateEntry l = new RateEntry(t);
				this.list.Add(l);
			}
		}

		#endregion

		#region io

		/// <summary>
		/// Needs e to belong to a document, since child elements are created through OwnerDocument,
		/// one per entry in list order.
		/// </summary>
		public void MarkupOut(XmlElement e)
		{
			e.SetAttribute("Type", MyConvert.ToString(this.type));
			e.SetAttribute("Name", this.name);
			for ( int n, i = 0; i < (n=this.Count); i++ )
			{
				RateEntry l = this[i];
				XmlElement le = e.OwnerDocument.CreateElement("RateEntry");
				l.MarkupOut(le);
				e.AppendChild(le);
			}
		}
		/// <summary>
		/// Missing attributes keep the current values. RateEntry children are matched without
		/// regard to case, and other nodes are skipped.
		/// </summary>
		public void MarkupIn(XmlElement e)
		{
			if ( e.HasAttribute("Type") )
				this.type = MyConvert.ToInt64(e.GetAttribute("Type"));
			if ( e.HasAttribute("Name") )
				this.name = e.GetAttribute("Name");
			foreach ( XmlNode n in e.ChildNodes )
			{
				if ( n.NodeType != XmlNodeType.Element ) continue;
				if ( string.Compare(n.Name, "RateEntry", true) != 0 ) continue;
				XmlElement le = (XmlElement)n;
				RateEntry l = new RateEntry();
				l.MarkupIn(le);
				this.list.Add(l);
			}
		}
		public string DocumentOut()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement e = doc.CreateElement("RateAccount");
			this.MarkupOut(e);
			doc.AppendChild(e);
			return doc.OuterXml;
		}
		/// <summary>
		/// Non-null input is required, because the length check comes before the try. Parse errors
		/// and a wrong root name are caught and ignored. Entries already appended stay in the list.
		/// </summary>
		public void DocumentIn(string t)
		{
			if ( t.Length > 0 )
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, external resources referenced by the XML are not loaded.
					doc.XmlResolver = null;
					doc.LoadXml(t);
					XmlElement e = doc.DocumentElement;
					if ( e != null ) 
					{
						if ( string.Compare(e.Name, "RateAccount", true) == 0 )
						{
							this.MarkupIn(e);
						} else {
							throw new Exception("Invalid document");
						}
					}
				} catch {}
			}
		}
		#endregion

		#endregion
	}
}
