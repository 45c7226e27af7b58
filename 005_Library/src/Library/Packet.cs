using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A bag of named values that travels as XML. A value may be plain data, a nested Packet
	/// or an array of Packets. The typed getters read a missing key as an empty value.
	/// </summary>
	public class Packet
	{
		private OrderedDictionary items = new OrderedDictionary(StringComparer.Ordinal);

		public object this[string key]
		{
			get { return items[key]; }
			set { items[key] = value; }
		}

		public void Reset()
		{
			items.Clear();
		}

		public bool TestValue(string key)
		{
			return items.Contains(key);
		}

		public string GetString(string key)
		{
			return MyConvert.ToString(items[key]);
		}

		public bool GetBoolean(string key)
		{
			return Convert.ToBoolean(Value(key), CultureInfo.InvariantCulture);
		}

		public DateTime GetDateTime(string key)
		{
			return Convert.ToDateTime(Value(key), CultureInfo.InvariantCulture);
		}

		public decimal GetDecimal(string key)
		{
			return Convert.ToDecimal(Value(key), CultureInfo.InvariantCulture);
		}

		public int GetInt32(string key)
		{
			return Convert.ToInt32(Value(key), CultureInfo.InvariantCulture);
		}

		public long GetInt64(string key)
		{
			return Convert.ToInt64(Value(key), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value of a key, or null where it is missing or empty text.
		/// </summary>
		private object Value(string key)
		{
			object o = items[key];
			return o is string && ((string)o).Trim().Length == 0 ? null : o;
		}

		/// <summary>
		/// Adds the entries of text written one "Name=Value" a line; blank lines are passed over,
		/// and any other line without "=" is an error.
		/// </summary>
		public void TextIn(string text)
		{
			foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
			{
				int p = line.IndexOf('=');
				if (p > 0) items[line.Substring(0, p).Trim()] = line.Substring(p + 1).Trim();
				else if (line.Trim().Length > 0) throw new Exception("Packet text line without \"Name=\": " + line);
			}
		}

		/// <summary>
		/// The entries as XML, without the root element: the caller wraps them in its own root.
		/// </summary>
		public string MarkupOut(bool indent)
		{
			StringBuilder sb = new StringBuilder();
			MarkupOut(sb, indent ? "\t" : null);
			return sb.ToString();
		}

		private void MarkupOut(StringBuilder sb, string tab)
		{
			string nl = tab == null ? String.Empty : "\r\n";
			foreach (DictionaryEntry de in items)
			{
				string name = " Name=\"" + MyXMLEscape.Out((string)de.Key) + "\"";
				if (de.Value is Packet)
				{
					sb.Append(tab + "<Packet" + name + ">" + nl);
					((Packet)de.Value).MarkupOut(sb, tab == null ? null : tab + "\t");
					sb.Append(tab + "</Packet>" + nl);
				}
				else if (de.Value is ArrayList)
				{
					sb.Append(tab + "<Array" + name + ">" + nl);
					foreach (Packet p in (ArrayList)de.Value)
					{
						sb.Append(tab + "<Packet>" + nl);
						p.MarkupOut(sb, tab == null ? null : tab + "\t\t");
						sb.Append(tab + "</Packet>" + nl);
					}
					sb.Append(tab + "</Array>" + nl);
				}
				else
				{
					sb.Append(tab + "<Value" + name + ">" + MyXMLEscape.Out(MyConvert.ToString(de.Value)) + "</Value>" + nl);
				}
			}
		}

		/// <summary>
		/// Adds the entries of the XML document whose root element is named root.
		/// </summary>
		public void MarkupIn(string xml, string root)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			if (doc.DocumentElement.Name != root)
			{
				throw new Exception("Packet root \"" + root + "\" expected");
			}
			MarkupIn(doc.DocumentElement);
		}

		private void MarkupIn(XmlElement e)
		{
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c == null) continue;
				string key = c.GetAttribute("Name");
				switch (c.Name)
				{
					case "Value":
						items[key] = c.InnerText;
						break;
					case "Packet":
						Packet p = new Packet();
						p.MarkupIn(c);
						items[key] = p;
						break;
					case "Array":
						ArrayList list = new ArrayList();
						foreach (XmlNode m in c.ChildNodes)
						{
							if (m is XmlElement)
							{
								Packet q = new Packet();
								q.MarkupIn((XmlElement)m);
								list.Add(q);
							}
						}
						items[key] = list;
						break;
				}
			}
		}
	}
}
