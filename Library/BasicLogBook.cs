using System.Collections;
using System.Xml;

namespace Library
{
	/// <summary>
	/// The changes made to a row, as the store records them in its LogBook column:
	/// &lt;LogBook&gt;&lt;Entry Action="Create" Date=".." Signature=".." Text=".."/&gt;..&lt;/LogBook&gt;.
	/// </summary>
	public class BasicLogBook
	{
		private ArrayList entries = new ArrayList();

		public BasicLogBook(string markup)
		{
			if (markup.Length == 0) return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(markup);
			foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Entry"))
			{
				entries.Add(new BasicLogEntry(e.GetAttribute("Action"), e.GetAttribute("Date"), e.GetAttribute("Signature"), e.GetAttribute("Text")));
			}
		}

		public BasicLogEntry this[int index]
		{
			get { return (BasicLogEntry)entries[index]; }
		}

		/// <summary>
		/// The index of the entry that records the row's creation, or -1.
		/// </summary>
		public int IndexCreate
		{
			get
			{
				for (int i = 0; i < entries.Count; i++)
				{
					if (this[i].TheAction == "Create") return i;
				}
				return -1;
			}
		}

		/// <summary>
		/// The markup of a log book with one more entry.
		/// </summary>
		public static string Add(string markup, BasicLogEntry entry)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(markup.Length == 0 ? "<LogBook/>" : markup);
			XmlElement e = doc.CreateElement("Entry");
			e.SetAttribute("Action", entry.TheAction);
			e.SetAttribute("Date", entry.TheDate);
			e.SetAttribute("Signature", entry.TheSignature);
			e.SetAttribute("Text", entry.TheText);
			doc.DocumentElement.AppendChild(e);
			return doc.OuterXml;
		}
	}

	/// <summary>
	/// One change to a row: what was done, when, by whom, and its description.
	/// </summary>
	public class BasicLogEntry
	{
		public string TheAction;
		public string TheDate;
		public string TheSignature;
		public string TheText;

		public BasicLogEntry(string action, string date, string signature, string text)
		{
			TheAction = action;
			TheDate = date;
			TheSignature = signature;
			TheText = text;
		}
	}
}
