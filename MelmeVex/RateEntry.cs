using System;
using System.Collections;
using System.Xml;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// The rates in force from a date: one RateBand for each tag. A RateEntry row keeps the date
	/// in TheDate and the bands, as the markup that rate gives, in TheRate.
	/// </summary>
	public class RateEntry
	{
		public DateTime date;
		public ArrayList list;

		public RateEntry()
		{
			this.date = new DateTime(0);
			this.list = new ArrayList();
		}
		public RateEntry(DateTime date)
		{
			this.date = date;
			this.list = new ArrayList();
		}
		public RateEntry(TableBasic t)
		{
			this.list = new ArrayList();
			string s = t["TheRate"].GetString();
			if ( s.Length > 0 )
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(s);
				this.MarkupIn(doc.DocumentElement);
			}
			this.date = t["TheDate"].GetDateTime();
		}

		public RateBand this[int i] { get { return (RateBand)this.list[i]; } }

		/// <summary>
		/// The entry as a RateEntry document: the text kept in TheRate.
		/// </summary>
		public string rate
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				XmlElement e = doc.CreateElement("RateEntry");
				doc.AppendChild(e);
				this.MarkupOut(e);
				return doc.OuterXml;
			}
		}

		public int Add(RateBand b) { return this.list.Add(b); }

		/// <summary>
		/// The index of the band with the tag, ignoring case, or -1.
		/// </summary>
		public int Find(string tag)
		{
			for ( int i = 0; i < this.list.Count; i++ )
			{
				if ( string.Compare(this[i].tag, tag, true) == 0 )
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The rate of the band with the tag, or the given rate when there is none.
		/// </summary>
		public decimal GetRate(decimal rate, string tag)
		{
			int i = this.Find(tag);
			return i == -1 ? rate : this[i].rate;
		}

		public void MarkupOut(XmlElement e)
		{
			e.SetAttribute("Date", MyConvert.ToString(this.date));
			for ( int i = 0; i < this.list.Count; i++ )
			{
				XmlElement be = e.OwnerDocument.CreateElement("RateBand");
				this[i].MarkupOut(be);
				e.AppendChild(be);
			}
		}
		public void MarkupIn(XmlElement e)
		{
			if ( e.HasAttribute("Date") )
				this.date = MyConvert.ToDateTime(e.GetAttribute("Date"));
			foreach ( XmlNode n in e.ChildNodes )
			{
				if ( n.NodeType == XmlNodeType.Element && string.Compare(n.Name, "RateBand", true) == 0 )
				{
					RateBand b = new RateBand();
					b.MarkupIn((XmlElement)n);
					this.list.Add(b);
				}
			}
		}
	}
}
