using System;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A form's message texts by key, read from the markup
	/// &lt;StringTable&gt;&lt;ErrHeading Text="Error" /&gt;&lt;/StringTable&gt;: the element name is the
	/// key. A key the table does not hold gives an empty text.
	/// </summary>
	public class StringTable
	{
		private XmlDocument markup = new XmlDocument();

		public StringTable(string markup)
		{
			this.markup.LoadXml(markup);
		}

		public string this[string key]
		{
			get
			{
				XmlElement e = markup.DocumentElement[key];
				return e == null ? String.Empty : e.GetAttribute("Text");
			}
		}

		/// <summary>
		/// The table as its markup.
		/// </summary>
		public override string ToString()
		{
			return markup.OuterXml;
		}
	}
}
