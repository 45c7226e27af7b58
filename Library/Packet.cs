using System;
using System.Collections;
using System.Collections.Specialized;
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

		/// <summary>
		/// An item of the array key; setting one past the end adds it.
		/// </summary>
		public object this[string key, int index]
		{
			get { return TestArray(key) && index >= 0 && index < SizeArray(key) ? ((ArrayList)items[key])[index] : null; }
			set
			{
				if (!TestArray(key)) items[key] = new ArrayList();
				ArrayList list = (ArrayList)items[key];
				while (list.Count <= index) list.Add(null);
				list[index] = value;
			}
		}

		public void Reset()
		{
			items.Clear();
		}

		public bool IsEmpty
		{
			get { return items.Count == 0; }
		}

		public void DropValue(string key)
		{
			items.Remove(key);
		}

		public void DropArray(string key)
		{
			items.Remove(key);
		}

		public bool TestArray(string key)
		{
			return items[key] is ArrayList;
		}

		public int SizeArray(string key)
		{
			return TestArray(key) ? ((ArrayList)items[key]).Count : 0;
		}

		/// <summary>
		/// The items of the array key, or an empty list.
		/// </summary>
		public ArrayList PullArrayList(string key)
		{
			return TestArray(key) ? (ArrayList)items[key] : new ArrayList();
		}

		/// <summary>
		/// The packet under key, or an empty one.
		/// </summary>
		public Packet GetPacket(string key)
		{
			return items[key] as Packet ?? new Packet();
		}

		/// <summary>
		/// The packet at an index of the array key, or an empty one.
		/// </summary>
		public Packet GetPacket(string key, int index)
		{
			return this[key, index] as Packet ?? new Packet();
		}

		/// <summary>
		/// The bytes under key (held as bytes, or as Base64 text once read from markup).
		/// </summary>
		public byte[] GetFile(string key)
		{
			object o = items[key];
			return o is byte[] ? (byte[])o : Convert.FromBase64String(MyConvert.ToString(o));
		}

		/// <summary>
		/// Copies the entries of another packet; with over, they replace entries of the same key.
		/// </summary>
		public void Import(Packet that, bool over)
		{
			foreach (DictionaryEntry de in that.items)
			{
				if (over || !items.Contains(de.Key)) items[de.Key] = de.Value;
			}
		}

		public bool TestValue(string key)
		{
			return items.Contains(key);
		}

		/// <summary>
		/// The value under key as text; a nested packet as its markup, &lt;Packet&gt; root and all.
		/// </summary>
		public string GetString(string key)
		{
			Packet p = items[key] as Packet;
			return p != null ? "<Packet>" + p.MarkupOut(false) + "</Packet>" : MyConvert.ToString(items[key]);
		}

		public bool GetBoolean(string key)
		{
			return MyConvert.ToBoolean(items[key]);
		}

		public DateTime GetDateTime(string key)
		{
			return MyConvert.ToDateTime(items[key]);
		}

		public decimal GetDecimal(string key)
		{
			return MyConvert.ToDecimal(items[key]);
		}

		public int GetInt32(string key)
		{
			return MyConvert.ToInt32(items[key]);
		}

		public long GetInt64(string key)
		{
			return MyConvert.ToInt64(items[key]);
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
			foreach (DictionaryEntry de in items)
			{
				MarkupOut(sb, " Name=\"" + MyXMLEscape.Out((string)de.Key) + "\"", de.Value, tab);
			}
		}

		/// <summary>
		/// One value as an element: Packet, Array (of such elements) or Value (its text).
		/// </summary>
		private static void MarkupOut(StringBuilder sb, string name, object value, string tab)
		{
			string nl = tab == null ? String.Empty : "\r\n";
			string inner = tab == null ? null : tab + "\t";
			if (value is Packet)
			{
				sb.Append(tab + "<Packet" + name + ">" + nl);
				((Packet)value).MarkupOut(sb, inner);
				sb.Append(tab + "</Packet>" + nl);
			}
			else if (value is ArrayList)
			{
				sb.Append(tab + "<Array" + name + ">" + nl);
				foreach (object o in (ArrayList)value)
				{
					MarkupOut(sb, String.Empty, o, inner);
				}
				sb.Append(tab + "</Array>" + nl);
			}
			else
			{
				sb.Append(tab + "<Value" + name + ">" + MyXMLEscape.Out(MyConvert.ToString(value)) + "</Value>" + nl);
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
				if (n is XmlElement)
				{
					items[((XmlElement)n).GetAttribute("Name")] = ValueIn((XmlElement)n);
				}
			}
		}

		private static object ValueIn(XmlElement e)
		{
			switch (e.Name)
			{
				case "Packet":
					Packet p = new Packet();
					p.MarkupIn(e);
					return p;
				case "Array":
					ArrayList list = new ArrayList();
					foreach (XmlNode n in e.ChildNodes)
					{
						if (n is XmlElement) list.Add(ValueIn((XmlElement)n));
					}
					return list;
				default:
					return e.InnerText;
			}
		}
	}
}
