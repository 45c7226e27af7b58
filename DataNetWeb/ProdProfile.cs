using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml;
using Library;

namespace DataNetWeb
{
	/// <summary>
	/// A profile of products: typed values under dotted keys ("UL1.Age().IssueMin"), grouped in
	/// records (a product "UL1", and in it "Age()", "State()", "StateSpecific(NY)", …); each
	/// record holds the key "Root". Keys are read within Root, the record the caller has chosen
	/// ("" for the top). In markup a record is &lt;Record Name=".."&gt; and a value an element
	/// named for its type: &lt;String Name=".."&gt;, &lt;Int32&gt;, &lt;Boolean&gt;, &lt;DateTime&gt;, &lt;Decimal&gt;.
	/// </summary>
	public class ProdProfile
	{
		private OrderedDictionary items = new OrderedDictionary();

		public string Root = string.Empty;

		/// <summary>
		/// Adds the products of the markup file whose root element is named root.
		/// </summary>
		public void LoadMarkup(string file, string root)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			if (doc.DocumentElement.Name != root)
			{
				throw new Exception("Profile root \"" + root + "\" expected in \"" + file + "\"");
			}
			MarkupIn(doc.DocumentElement, string.Empty);
		}

		/// <summary>
		/// Adds the products of the markup held in a resource entry, named "file|entry" (ResLoad).
		/// </summary>
		public void LoadResource(string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(new ResLoad().LoadString(name));
			MarkupIn(doc.DocumentElement, string.Empty);
		}

		private void MarkupIn(XmlElement e, string path)
		{
			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement x = n as XmlElement;
				if (x == null) continue;
				string key = path + x.GetAttribute("Name");
				if (x.Name == "Record")
				{
					items[key + ".Root"] = x.GetAttribute("Name");
					MarkupIn(x, key + ".");
				}
				else
				{
					items[key] = Convert.ChangeType(x.InnerText, Type.GetType("System." + x.Name, true), CultureInfo.InvariantCulture);
				}
			}
		}

		private string Full(string key)
		{
			return Root.Length == 0 ? key : key.Length == 0 ? Root : Root + "." + key;
		}

		/// <summary>
		/// The names of the records directly in the record key.
		/// </summary>
		public string[] ListRecord(string key)
		{
			string prefix = Full(key);
			if (prefix.Length > 0) prefix += ".";
			ArrayList names = new ArrayList();
			foreach (string k in items.Keys)
			{
				if (k.Length > prefix.Length + 5 && k.StartsWith(prefix, StringComparison.Ordinal) && k.EndsWith(".Root", StringComparison.Ordinal))
				{
					string name = k.Substring(prefix.Length, k.Length - prefix.Length - 5);
					if (name.IndexOf('.') < 0) names.Add(name);
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// Removes the record key and all it holds.
		/// </summary>
		public void DropRecord(string key)
		{
			string prefix = Full(key) + ".";
			ArrayList drop = new ArrayList();
			foreach (string k in items.Keys)
			{
				if (k.StartsWith(prefix, StringComparison.Ordinal)) drop.Add(k);
			}
			foreach (string k in drop)
			{
				items.Remove(k);
			}
		}

		public bool Exists(string key)
		{
			return items.Contains(Full(key));
		}

		/// <summary>
		/// The value of key as it is typed, or null.
		/// </summary>
		public object GetData(string key)
		{
			return items[Full(key)];
		}

		public string GetString(string key)
		{
			return MyConvert.ToString(GetData(key));
		}

		public int GetInt32(string key)
		{
			return MyConvert.ToInt32(GetData(key));
		}

		public bool GetBoolean(string key)
		{
			return MyConvert.ToBoolean(GetData(key));
		}
	}
}
